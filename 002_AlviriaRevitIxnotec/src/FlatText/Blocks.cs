/*
 * Reads and writes three kinds of type records (border, wall and volume) as single text lines, and
 * groups each kind in a schedule keyed by record number. A record's AsString writes its number,
 * its symbol as an integer and its fixed measurements using en-US formatting with at most three
 * decimals, then its extra parameters. Its Parse splits a line on spaces and tabs and reads the
 * same fields back in the same order. A schedule's AsString writes a header line holding its Name,
 * then one line per record in ascending number order. A schedule's Parse gives each non-comment
 * line to a fresh record and keeps only the records that parse; records and schedules are built
 * through the static Create methods because their constructors are protected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    //===================================
    public class BorderType : IObjectBase
    //===================================
    {
        private BorderSymbol _type;
        private double _elevation;
        private double _height;
        private double _thickness;
        /// <summary>
        /// Trailing values of any count that follow the fixed fields in the text line; Parse adds
        /// to this list with Add rather than replacing it.
        /// </summary>
        private List<double> _params;

        //==========================
        protected BorderType() : base()
        //==========================
        {
            {
                _type = BorderSymbol.BS_WALL;
                _elevation = 0;
                // Default height is 2100 / 1000.0 = 2.1; the 1000.0 literal makes this
                // floating-point division, so the result is not truncated to 2.
                _height = 2100 / 1000.0;
                _thickness = 0;

                _params = new List<double>();
            }
        }

        //==========================
        public override string AsString()
        //==========================
        {
            // The en-US culture fixes '.' as the decimal separator whatever the machine's culture
            // is, so Parse can read the text back. '0.###' keeps at most three decimals and drops
            // trailing zeros, so the defaults elevation 0, height 2.1 and thickness 0 are written
            // as "0 2.1 0".
            string res = null;

            //Setup number/type
            res = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} {2:0.###} {3:0.###} {4:0.###}", Number, (int) _type, _elevation, _height, _thickness);

            // Each parameter is rounded to three decimals and followed by one space; the Trim
            // after the name comment removes leading and trailing whitespace from the finished
            // line.
            foreach (double v in _params)
            {
                var str = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", v as ValueType);
                res += str;
            }

            // AppendNameComment, from the base class, changes the line by reference before
            // trimming; Parse calls ParseNameComment on its input to match.
            AppendNameComment(ref res);
            var retVal = res.Trim();
            GC.KeepAlive(this);
            return retVal;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // ParseNameComment changes the input by reference before the split, so the split below
            // sees only the text that it leaves.
            ParseNameComment(ref input);

            // RemoveEmptyEntries means runs of spaces or tabs produce no empty words, so "1  0\t0"
            // yields exactly three words.
            string[] words = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            //Just not blank
            if (words.Length > 2)
            {
                // A failed int or double parse lands in the catch below and makes Parse return
                // false. So does a three- or four-word line, which passes the length check but
                // runs past the end of words at a fixed field.
                try
                {
                    int idx = 0;

                    //Number/Type of building
                    Number = int.Parse(words[idx]);
                    idx++;

                    // The integer is cast to BorderSymbol without a range check, so a value with
                    // no named member is still accepted.
                    _type = (BorderSymbol) int.Parse(words[idx]);
                    idx++;

                    _elevation = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    idx++;

                    _height = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    idx++;

                    _thickness = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    idx++;

                    // Every word after the five fixed fields is a parameter; a seven-word line
                    // gives count 2, and words[5] and words[6] are appended in that order.
                    int count = words.Length - idx;
                    for (int i = 0; i < count; ++i)
                    {
                        double param = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        _params.Add(param);
                        idx++;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) {; }
            }
            // Reached for lines of two words or fewer and for any line whose parse threw.
            return false;
        }

        //===============================================================================================
        public static BorderType Create(BorderSymbol type, double elevation, double height, double thickness, List<double> @params)
        //===============================================================================================
        {
            // The caller's list is stored as is, not copied, so later changes made through either
            // reference are seen by both the caller and the record.
            var res = Create(type, elevation, height, thickness);
            res._params = @params;
            return res;
        }

        //===================================================================================
        public static BorderType Create(BorderSymbol type, double elevation, double height, double thickness)
        //===================================================================================
        {
            var res = new BorderType();
            res._type = type;
            res._elevation = elevation;
            res._height = height;
            res._thickness = thickness;
            return res;
        }

        //============================
        public static BorderType Create()
        //============================
        {
            // Returns a record holding the constructor defaults: BS_WALL, elevation 0, height 2.1,
            // thickness 0 and an empty parameter list.
            return new BorderType();
        }

        //========================================================
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool op_Equality(BorderType a, BorderType b)
        //========================================================
        {
            // The symbol is compared exactly, while elevation, thickness and height only need to
            // be within 0.001, so 2.1 and 2.1005 match. Number, name and Params are not compared,
            // and both arguments are dereferenced, so a null argument throws
            // NullReferenceException.
            if ((a._type == b._type) && (Math.Abs(a._elevation - b._elevation) < 0.001) && (Math.Abs(a._thickness - b._thickness) < 0.001) && (Math.Abs(a._height - b._height) < 0.001))
                return true;
            return false;
        }

        //===========================================
        public BorderSymbol Type
        //===========================================
        {
            get { return _type; }
            set { _type = value; }
        }

        //===========================================
        public double Elevation
        //===========================================
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        //===========================================
        public double Height
        //===========================================
        {
            get { return _height; }
            set { _height = value; }
        }

        //===========================================
        public double Thickness
        //===========================================
        {
            get { return _thickness; }
            set { _thickness = value; }
        }

        //===========================================
        public List<double> Params
        //===========================================
        {
            // The getter returns the record's live list, so callers change the record's parameters
            // in place.
            get { return _params; }
            set { _params = value; }
        }

    }

    //===================================
    public class BorderTypeScheldue : IScheldueBase
    //===================================
    {
        /// <summary>
        /// Records keyed by their Number; the sorted dictionary makes AsString write them in
        /// ascending number order.
        /// </summary>
        private SortedDictionary<int, BorderType> _items;

        //==================================================
        protected BorderTypeScheldue(IxnotecModel parent) : this()
        //==================================================
        {
            // Parent is assigned after the chained parameterless constructor has set Name and
            // created the empty dictionary.
            Parent = parent;
        }


        //========================
        protected BorderTypeScheldue() : base()
        //========================
        {
            // AsString writes this as the block's header line. Parse never looks for it: a header
            // is a single word, fails the record's more-than-two-words check and is skipped.
            Name = "@A-BOARDERTYPE";
            _items = new SortedDictionary<int, BorderType>();
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool IsEmpty()
        //==============================================
        {
            bool retVal = Items.Count == 0;
            GC.KeepAlive(this);
            return retVal;
        }


        //==========================
        public override string AsString()
        //==========================
        {
            // An empty schedule writes nothing at all, not even its header.
            if (Items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            // The block opens with a line break before the header, which separates it from
            // preceding text; two records give a line break, "@A-BOARDERTYPE", then each record
            // line, each line ending in "\r\n".
            string res = string.Format("\r\n{0}\r\n", Name);

            foreach (var pair in Items)
            {
                var str = pair.Value.AsString();
                res += string.Format("{0}\r\n", str);
            }
            GC.KeepAlive(this);
            return res;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // Parses a whole block line by line and returns true whatever the individual lines
            // contain.
            StringReader sr = new StringReader(input);

            string ln = sr.ReadLine();
            while (ln != null)
            {
                string check = ln.Trim();
                // Lines whose trimmed text starts with "//" are skipped as comments. The empty
                // check looks at the untrimmed line, so a whitespace-only line still reaches
                // Parse, splits into no words and is dropped.
                if (false == check.StartsWith("//"))
                    if (String.IsNullOrEmpty(ln) == false)
                    {
                        BorderType building = BorderType.Create();
                        // Parent is set before Parse, so every record kept in Items points back to
                        // this schedule.
                        building.Parent = this;
                        // Only records that parse are added. SortedDictionary.Add throws when the
                        // Number is already present, and that exception is not caught in this
                        // loop.
                        if (building.Parse(ln.Trim()))
                            Items.Add(building.Number, building);
                    }

                ln = sr.ReadLine();
            }
            GC.KeepAlive(this);
            return true;
        }

        //========================================================================
        public static BorderTypeScheldue Create(IxnotecModel parent)
        //========================================================================
        {
            return new BorderTypeScheldue(parent);
        }

        //========================================================================
        public static BorderTypeScheldue Create()
        //========================================================================
        {
            return new BorderTypeScheldue();
        }

        //==========================================================================
        public SortedDictionary<int, BorderType> Items
        //==========================================================================
        {
            get { return _items; }
            set { _items = value; }
        }

    }

    //===================================
    public class WallType : IObjectBase
    //===================================
    {
        private WallSymbol _type;
        private double _elevation;
        private double _height;
        /// <summary>
        /// Values after elevation and height, of any count; Parse adds to this list with Add rather
        /// than replacing it.
        /// </summary>
        private List<double> _params;

        //==========================
        protected WallType() : base()
        //==========================
        {
            {
                _type = WallSymbol.WS_CUSTOM_WALL;
                _elevation = 0;
                // Same 2.1 default height as BorderType; this record has no thickness field.
                _height = 2100 / 1000.0;

                _params = new List<double>();
            }
        }

        //==========================
        public override string AsString()
        //==========================
        {
            // Four fixed fields, each followed by a space, then the parameters. A record numbered
            // 3 with elevation 0.5, height 2.1 and one parameter 0.2 gives "3", the symbol's
            // integer, then "0.5 2.1 0.2", before the name comment and the Trim.
            string res = null;

            //Setup number/type
            res = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} {2:0.###} {3:0.###} ", Number, (int) _type, _elevation, _height);

            foreach (double v in _params)
            {
                var str = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", v as ValueType);
                res += str;
            }

            AppendNameComment(ref res);
            var retVal = res.Trim();
            GC.KeepAlive(this);
            return retVal;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // ParseNameComment changes the input by reference before the split, matching
            // AppendNameComment in AsString.
            ParseNameComment(ref input);

            string[] words = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            //Just not blank
            if (words.Length > 2)
            {
                // Four fixed words are needed. A three-word line passes the length check but
                // throws when the height is read, and the catch makes Parse return false.
                try
                {
                    int idx = 0;

                    //Number/Type of building
                    Number = int.Parse(words[idx]);
                    idx++;

                    // An unchecked cast: any integer becomes a WallSymbol value, even one with no
                    // named member.
                    _type = (WallSymbol) int.Parse(words[idx]);
                    idx++;

                    _elevation = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    idx++;

                    _height = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    idx++;

                    // Words from index 4 onward become parameters, in line order.
                    int count = words.Length - idx;
                    for (int i = 0; i < count; ++i)
                    {
                        double param = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        _params.Add(param);
                        idx++;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) {; }
            }
            return false;
        }

        //===============================================================================================
        public static WallType Create(WallSymbol type, double elevation, double height, List<double> @params)
        //===============================================================================================
        {
            // The caller's list replaces the constructor's empty list and is shared, not copied.
            var res = Create(type, elevation, height);
            res._params = @params;
            return res;
        }

        //===================================================================================
        public static WallType Create(WallSymbol type, double elevation, double height)
        //===================================================================================
        {
            var res = new WallType();
            res._type = type;
            res._elevation = elevation;
            res._height = height;
            return res;
        }

        //============================
        public static WallType Create()
        //============================
        {
            return new WallType();
        }

        //========================================================
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool op_Equality(WallType a, WallType b)
        //========================================================
        {
            // Matches on the symbol exactly and on elevation and height within 0.001; Number and
            // Params are ignored, and a null argument throws.
            if ((a._type == b._type) && (Math.Abs(a._elevation - b._elevation) < 0.001) && (Math.Abs(a._height - b._height) < 0.001))
                return true;
            return false;
        }



        //===========================================
        public WallSymbol Type
        //===========================================
        {
            get { return _type; }
            set { _type = value; }
        }

        //===========================================
        public double Elevation
        //===========================================
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        //===========================================
        public double Height
        //===========================================
        {
            get { return _height; }
            set { _height = value; }
        }

        //===========================================
        public List<double> Params
        //===========================================
        {
            get { return _params; }
            set { _params = value; }
        }

    }

    //===================================
    public class WallTypeScheldue : IScheldueBase
    //===================================
    {
        /// <summary>
        /// Wall records keyed by Number, kept in ascending order for output.
        /// </summary>
        private SortedDictionary<int, WallType> _items;

        //==================================================
        protected WallTypeScheldue(IxnotecModel parent) : this()
        //==================================================
        {
            Parent = parent;
        }

        //========================
        protected WallTypeScheldue() : base()
        //========================
        {
            // Header written by AsString; a one-word line fails WallType.Parse, so a header read
            // back as a record line is skipped.
            Name = "@A-WALLTYPE";
            _items = new SortedDictionary<int, WallType>();
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool IsEmpty()
        //==============================================
        {
            bool retVal = Items.Count == 0;
            GC.KeepAlive(this);
            return retVal;
        }

        //==========================
        public override string AsString()
        //==========================
        {
            // Nothing, not even the header, is written for an empty schedule.
            if (Items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string res = string.Format("\r\n{0}\r\n", Name);

            foreach (var pair in Items)
            {
                var str = pair.Value.AsString();
                res += string.Format("{0}\r\n", str);
            }
            GC.KeepAlive(this);
            return res;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // Reads the block line by line; a line that fails to parse is dropped silently, and
            // the method always returns true.
            StringReader sr = new StringReader(input);

            string ln = sr.ReadLine();
            while (ln != null)
            {
                string check = ln.Trim();
                // A comment line is detected on the trimmed text. A whitespace-only line passes
                // the untrimmed empty check and then fails to parse.
                if (false == check.StartsWith("//"))
                    if (String.IsNullOrEmpty(ln) == false)
                    {
                        WallType building = WallType.Create();
                        building.Parent = this;
                        // A Number already in Items makes Add throw, and this loop does not catch
                        // it.
                        if (building.Parse(ln.Trim()))
                            Items.Add(building.Number, building);
                    }

                ln = sr.ReadLine();
            }
            GC.KeepAlive(this);
            return true;
        }

        //========================================================================
        public static WallTypeScheldue Create(IxnotecModel parent)
        //========================================================================
        {
            return new WallTypeScheldue(parent);
        }

        //========================================================================
        public static WallTypeScheldue Create()
        //========================================================================
        {
            return new WallTypeScheldue();
        }


        //==========================================================================
        public SortedDictionary<int, WallType> Items
        //==========================================================================
        {
            get { return _items; }
            set { _items = value; }
        }

    }

    //===================================
    public class VolumeType : IObjectBase
    //===================================
    {
        /// <summary>
        /// Written and parsed as its integer value; defaults to VS_COEF.
        /// </summary>
        private VolumeSymbol _type;

        /// <summary>
        /// All numeric content of a volume record sits here, since it has no fixed measurements.
        /// </summary>
        private List<double> _params;

        //==========================
        protected VolumeType() : base()
        //==========================
        {
            _type = VolumeSymbol.VS_COEF;

            _params = new List<double>();
        }

        //==========================
        public override string AsString()
        //==========================
        {
            // Only number and symbol are fixed, each followed by a space; the parameters come
            // after them.
            string res = null;

            //Setup number/type
            res = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} ", Number, (int) _type);

            foreach (double v in _params)
            {
                var str = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", v as ValueType);
                res += str;
            }

            AppendNameComment(ref res);
            var retVal = res.Trim();
            GC.KeepAlive(this);
            return retVal;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // ParseNameComment runs on the input by reference first, mirroring AppendNameComment.
            ParseNameComment(ref input);

            string[] words = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            //Just not blank
            if (words.Length > 1)
            {
                // Two words are enough here: number and symbol, with no measurements required, so
                // "4 1" is a valid record with no parameters.
                try
                {
                    int idx = 0;

                    //Number/Type of building
                    Number = int.Parse(words[idx]);
                    idx++;

                    _type = (VolumeSymbol) int.Parse(words[idx]);
                    idx++;

                    // Every word from index 2 onward is a parameter.
                    int count = words.Length - idx;
                    for (int i = 0; i < count; ++i)
                    {
                        double param = double.Parse(words[idx], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        _params.Add(param);
                        idx++;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) {; }
            }
            // Reached for one-word or empty lines and for any line whose number parsing threw.
            return false;
        }

        //===============================================================================================
        public static VolumeType Create(VolumeSymbol type, List<double> @params)
        //===============================================================================================
        {
            // Builds the record directly rather than chaining to Create(type), replacing the
            // constructor's empty list with the caller's list, which is stored without copying.
            var res = new VolumeType();
            res._type = type;
            res._params = @params;
            return res;
        }

        //===================================================================================
        public static VolumeType Create(VolumeSymbol type)
        //===================================================================================
        {
            // Keeps the constructor's new empty parameter list.
            var res = new VolumeType();
            res._type = type;
            return res;
        }

        //============================
        public static VolumeType Create()
        //============================
        {
            return new VolumeType();
        }

        //========================================================
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool op_Equality(VolumeType a, VolumeType b)
        //========================================================
        {
            // Equality depends only on the symbol, so two volume types with different parameters
            // or numbers compare equal; a null argument throws.
            if (a._type == b._type)
                return true;
            return false;
        }

        //===========================================
        public VolumeSymbol Type
        //===========================================
        {
            get { return _type; }
            set { _type = value; }
        }

        //===========================================
        public List<double> Params
        //===========================================
        {
            get { return _params; }
            set { _params = value; }
        }

    }

    //===================================
    public class VolumeTypeScheldue : IScheldueBase
    //===================================
    {
        /// <summary>
        /// Volume records keyed by Number, written in ascending order.
        /// </summary>
        private SortedDictionary<int, VolumeType> _items;

        //==================================================
        protected VolumeTypeScheldue(IxnotecModel parent) : this()
        //==================================================
        {
            Parent = parent;
        }

        //========================
        protected VolumeTypeScheldue() : base()
        //========================
        {
            // Header line for the block; being a single word, it fails VolumeType.Parse, which
            // needs at least two words.
            Name = "@A-VOLTYPE";
            _items = new SortedDictionary<int, VolumeType>();
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool IsEmpty()
        //==============================================
        {
            bool retVal = Items.Count == 0;
            GC.KeepAlive(this);
            return retVal;
        }

        //==========================
        public override string AsString()
        //==========================
        {
            // An empty schedule contributes no text at all.
            if (Items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string res = string.Format("\r\n{0}\r\n", Name);

            foreach (var pair in Items)
            {
                var str = pair.Value.AsString();
                res += string.Format("{0}\r\n", str);
            }
            GC.KeepAlive(this);
            return res;
        }

        //==============================================
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Parse(string input)
        //==============================================
        {
            // Each non-comment line becomes a VolumeType when it parses; failures are skipped, and
            // the method returns true regardless.
            StringReader sr = new StringReader(input);

            string ln = sr.ReadLine();
            while (ln != null)
            {
                string check = ln.Trim();
                if (false == check.StartsWith("//"))
                    if (String.IsNullOrEmpty(ln) == false)
                    {
                        VolumeType building = VolumeType.Create();
                        building.Parent = this;
                        // Duplicate Numbers make SortedDictionary.Add throw, and the exception is
                        // not caught here.
                        if (building.Parse(ln.Trim()))
                            Items.Add(building.Number, building);
                    }

                ln = sr.ReadLine();
            }
            GC.KeepAlive(this);
            return true;
        }

        //========================================================================
        public static VolumeTypeScheldue Create(IxnotecModel parent)
        //========================================================================
        {
            return new VolumeTypeScheldue(parent);
        }

        //========================================================================
        public static VolumeTypeScheldue Create()
        //========================================================================
        {
            return new VolumeTypeScheldue();
        }


        //==========================================================================
        public SortedDictionary<int, VolumeType> Items
        //==========================================================================
        {
            get { return _items; }
            set { _items = value; }
        }

    }
}
