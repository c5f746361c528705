/*
 * Represents one line of the @A-COMPTYPE section: a Number followed by seven integer codes for
 * style, outline, border, wall, floor slab, ceiling slab and volume. AsString and Parse use the
 * same eight-token order, so a line that is parsed and then written back carries the same numbers.
 * AppendNameComment and ParseNameComment handle the name comment around those tokens. The ==
 * operator compares only the seven codes, so two objects with different Numbers but the same codes
 * compare equal.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class CompType : IObjectBase
    {
        /// <summary>
        /// All seven codes are zero after construction. Only the Create overload with arguments or
        /// the property setters change them.
        /// </summary>
        private int style;
        private int outlineType;
        private int borderType;
        private int wallType;
        private int floorSlabType;
        private int ceilingSlabType;
        private int volumeType;

        protected CompType()
        {
            this.style = 0;
            this.outlineType = 0;
            this.ceilingSlabType = 0;
            this.floorSlabType = 0;
            this.borderType = 0;
            this.wallType = 0;
            this.volumeType = 0;
        }

        /// <summary>
        /// Writes the eight values separated by single spaces, plus a trailing space, then lets
        /// AppendNameComment extend the line and trims the result. For Number 3 and codes 1 0 0 2 0
        /// 0 5, the text before the name comment is "3 1 0 0 2 0 0 5 ".
        /// </summary>
        public override string AsString()
        {
            string line = null;
            line = string.Format(
                "{0} {1} {2} {3} {4} {5} {6} {7} ",
                this.Number,
                this.style,
                this.outlineType,
                this.borderType,
                this.wallType,
                this.floorSlabType,
                this.ceilingSlabType,
                this.volumeType);
            this.AppendNameComment(ref line);

            // The Trim removes the trailing space from the format when nothing is appended after
            // it.
            return line.Trim();
        }

        public override bool Parse(string input)
        {
            // ParseNameComment receives the input by reference and may change it, so the split
            // below works on whatever it leaves.
            this.ParseNameComment(ref input);
            string[] args;
            var delimeters = new string[] { " ", "\t" };
            args = input.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
            // Exactly eight tokens are required. Seven or nine tokens make Parse return false
            // without touching any field.
            if (args.Length == 8) {
                // int.Parse throws FormatException or OverflowException on a bad token, and the
                // catch turns that into false. Fields already assigned from earlier tokens keep
                // their new values.
                try
                {
                    int curArg = 0;
                    // Tokens are read in the same order that AsString writes them, with Number
                    // first.
                    this.Number = int.Parse(args[curArg]);
                    curArg++;
                    int type = int.Parse(args[curArg]);

                    this.style = type;
                    curArg++;
                    int es = int.Parse(args[curArg]);
                    this.outlineType = es;
                    curArg++;

                    int et = int.Parse(args[curArg]);
                    this.borderType = et;
                    curArg++;

                    int rt = int.Parse(args[curArg]);
                    this.wallType = rt;
                    curArg++;


                    int pt = int.Parse(args[curArg]);
                    this.floorSlabType = pt;
                    curArg++;


                    int mt = int.Parse(args[curArg]);
                    this.ceilingSlabType = mt;
                    curArg++;

                    int ht = int.Parse(args[curArg]);
                    this.volumeType = ht;
                    curArg++;

                    return true;
                } catch (Exception)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <returns></returns>
        public static CompType Create(int style, int outlineType, int borderType, int wallType, int floorSlabType, int ceilingSlabType, int volumeType)
        {
            // Number is not assigned here; only the seven codes come from the arguments.
            var newINst = new CompType();
            newINst.style = style;
            newINst.outlineType = outlineType;
            newINst.borderType = borderType;
            newINst.wallType = wallType;
            newINst.floorSlabType = floorSlabType;
            newINst.ceilingSlabType = ceilingSlabType;
            newINst.volumeType = volumeType;

            return newINst;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <returns></returns>
        public static CompType Create()
        {
            return new CompType();
        }

        /// <summary>
        /// Two nulls or the same instance compare equal, and one null against a non-null is
        /// unequal. Otherwise all seven codes must match, and Number and Parent are not compared.
        /// </summary>
        public static bool operator ==(CompType a, CompType b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return (
                a.style == b.style &&
                a.outlineType == b.outlineType &&
                a.borderType == b.borderType &&
                a.wallType == b.wallType &&
                a.floorSlabType == b.floorSlabType &&
                a.ceilingSlabType == b.ceilingSlabType &&
                a.volumeType == b.volumeType
                );
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators never disagree.
        /// </summary>
        public static bool operator !=(CompType a, CompType b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Each property reads or writes its field directly, with no range check.
        /// </summary>
        public int Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public int OutlineType
        {
            get
            {
                return this.outlineType;
            }
            set
            {
                this.outlineType = value;
            }
        }

        public int BorderType
        {
            get
            {
                return this.borderType;
            }
            set
            {
                this.borderType = value;
            }
        }

        public int WallType
        {
            get
            {
                return this.wallType;
            }
            set
            {
                this.wallType = value;
            }
        }

        public int FloorSlabType
        {
            get
            {
                return this.floorSlabType;
            }
            set
            {
                this.floorSlabType = value;
            }
        }

        public int CeilingSlabType
        {
            get
            {
                return this.ceilingSlabType;
            }
            set
            {
                this.ceilingSlabType = value;
            }
        }

        public int VolumeType
        {
            get
            {
                return this.volumeType;
            }
            set
            {
                this.volumeType = value;
            }
        }
    }
}
