/*
 * Converts the @A-DSOLV block of a flat text model between text and objects. DSolvScheldue holds
 * DSolvItem records keyed by their Number in a SortedDictionary. It writes them as a header line
 * followed by one line per item, and rebuilds them line by line in Parse. Each item line carries
 * five space-separated integers in this order: Number, DSpaceNum, DTimeNum,
 * SpaceMultiplicityOfResult and TimeMultiplicityOfResult, and AsString and Parse must keep that
 * order in step. The scheldue sets itself as each item's Parent before the item parses.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class DSolvItem : IObjectBase
    {
        /// <summary>
        /// All four values start at 1, so an item made with Create() and never parsed writes its
        /// Number followed by "1 1 1 1".
        /// </summary>
        protected DSolvItem()
        {
            this.spaceNum = 1;
            this.timeNum = 1;
            this.spaceMultiplicity = 1;
            this.timeMultiplicity = 1;
        }


        /// <summary>
        /// Writes the five integers with a trailing space, lets AppendNameComment add to the text,
        /// then trims both ends. For Number 3, DSpaceNum 2, DTimeNum 1 and multiplicities 1 and 4,
        /// the numeric part is "3 2 1 1 4".
        /// </summary>
        public override string AsString()
        {
            string res = null;
            res = string.Format("{0} {1} {2} {3} {4} ", this.Number, this.DSpaceNum, this.DTimeNum,
                                                        this.SpaceMultiplicityOfResult, this.TimeMultiplicityOfResult);
            this.AppendNameComment(ref res);
            string val = res.Trim();
            GC.KeepAlive(this);
            return val;
        }

        public override bool Parse(string input)
        {
            // ParseNameComment takes the input by reference, so the split below works on whatever
            // text it leaves.
            this.ParseNameComment(ref input);

            // A run of spaces or tabs counts as one separator. Tokens after the fifth are ignored,
            // and fewer than five makes Parse return false.
            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 5)
            {
                // A token that Int32.Parse rejects or that overflows an int lands in the empty
                // catch and returns false, but fields read before it stay set on this item.
                try
                {
                    int cpi = 0;
                    this.Number = Int32.Parse(parts[cpi]);
                    ++cpi;

                    this.DSpaceNum = Int32.Parse(parts[cpi]);
                    ++cpi;

                    this.DTimeNum = Int32.Parse(parts[cpi]);
                    ++cpi;

                    this.SpaceMultiplicityOfResult = Int32.Parse(parts[cpi]);
                    ++cpi;

                    this.TimeMultiplicityOfResult = Int32.Parse(parts[cpi]);
                    ++cpi;

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Only the four values are set here; Number is not.
        /// </summary>
        public static DSolvItem Create(int DSpaceNum, int DTimeNum,
                                       int spaceMultiplicityOfResult, int timeMultiplicityOfResult)
        {
            DSolvItem item = new DSolvItem();
            item.DSpaceNum = DSpaceNum;
            item.DTimeNum = DTimeNum;
            item.TimeMultiplicityOfResult = timeMultiplicityOfResult;
            item.SpaceMultiplicityOfResult = spaceMultiplicityOfResult;
            return item;
        }

        public static DSolvItem Create()
        {
            return new DSolvItem();
        }

        /// <summary>
        /// Items are equal when all four values match; Number is not compared, so items 1 and 2
        /// with the same values are ==. Two nulls are equal, and one null is not.
        /// </summary>
        public static bool operator ==(DSolvItem a, DSolvItem b)
        {
            if (object.ReferenceEquals(a, b))
                return true;
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
                return false;
            return a.DSpaceNum == b.DSpaceNum && a.DTimeNum == b.DTimeNum &&
                   a.SpaceMultiplicityOfResult == b.SpaceMultiplicityOfResult && a.TimeMultiplicityOfResult == b.TimeMultiplicityOfResult;
        }

        public static bool operator !=(DSolvItem a, DSolvItem b)
        {
            return !(a == b);
        }

        // Свойства
        public int DSpaceNum
        {
            get { return spaceNum; }
            set { spaceNum = value; }
        }

        public int DTimeNum
        {
            get { return timeNum; }
            set { timeNum = value; }
        }

        public int SpaceMultiplicityOfResult
        {
            get { return spaceMultiplicity; }
            set { spaceMultiplicity = value; }
        }

        public int TimeMultiplicityOfResult
        {
            get { return timeMultiplicity; }
            set { timeMultiplicity = value; }
        }

        int spaceNum;
        int timeNum;
        int spaceMultiplicity;
        int timeMultiplicity;
    }



    public class DSolvScheldue : IScheldueBase
    {
        protected DSolvScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected DSolvScheldue()
        {
            // AsString writes this name as the block's header line.
            this.Name = "@A-DSOLV";
            this.items = new SortedDictionary<int, DSolvItem>();
        }

        public override bool IsEmpty()
        {
            bool val = this.items.Count == 0;
            GC.KeepAlive(this);
            return val;
        }

        /// <summary>
        /// An empty block gives an empty string with no header. Otherwise the result is
        /// "\r\n@A-DSOLV\r\n" followed by each item line plus "\r\n", in ascending Number order
        /// from the SortedDictionary.
        /// </summary>
        public override string AsString()
        {
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string res = string.Format("\r\n{0}\r\n", this.Name);
            foreach (KeyValuePair<int, DSolvItem> pair in this.items)
            {
                string s = pair.Value.AsString();
                res += string.Format("{0}\r\n", s);
            }

            GC.KeepAlive(this);
            return res;
        }

        public override bool Parse(string input)
        {
            // Parse replaces the whole block, so earlier items are dropped first.
            this.items.Clear();

            StringReader reader = new StringReader(input);
            string str = string.Empty;

            str = reader.ReadLine();
            if (str != null)
            {
                do
                {
                    string tstr = str.Trim();

                    // Lines whose trimmed text starts with "//" are skipped. A whitespace-only
                    // line passes this test but yields no tokens, and a header line such as
                    // "@A-DSOLV" has too few tokens, so both fail item parsing and are dropped.
                    if (!tstr.StartsWith("//") && !string.IsNullOrEmpty(str))
                    {
                        DSolvItem item = DSolvItem.Create();
                        item.Parent = this;
                        // Add throws ArgumentException when a later line reuses a Number already
                        // stored. That exception is outside the item's try, so it leaves Parse.
                        if (item.Parse(str.Trim()))
                            this.items.Add(item.Number, item);
                    }

                    str = reader.ReadLine();
                }
                while (str != null);
            }

            // Returns true however many lines were dropped, so the result says nothing about how
            // many items were read.
            GC.KeepAlive(this);
            return true;
        }

        public static DSolvScheldue Create(IxnotecModel parent)
        {
            return new DSolvScheldue(parent);
        }

        public static DSolvScheldue Create()
        {
            return new DSolvScheldue();
        }

        // Свойства
        public SortedDictionary<int, DSolvItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        SortedDictionary<int, DSolvItem> items;
    }
}
