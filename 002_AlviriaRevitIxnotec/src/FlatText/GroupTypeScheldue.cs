/*
 * Reads and writes group-type lines of the flat text format and the section that holds them. Each
 * line carries Number, style, kind and class, then link-object types up to a 0, then numeric
 * parameters. The section's Parse turns each non-comment line into an item keyed by the Number
 * read from that line. AsString writes the heading and one line per item in key order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class GroupTypeItem : IObjectBase
    {
        private int style_;
        private int kind_;
        private int class_;
        private HashSet<LinkObjectType> objectTypes_;
        private List<double> params_;

        protected GroupTypeItem()
        {
            style_ = 0;
            kind_ = 0;
            class_ = 0;
            objectTypes_ = new HashSet<LinkObjectType>();
            params_ = new List<double>();
        }
        /// <summary>
        /// Writes "Number style kind class" and the type values. Only if parameters exist does it
        /// add a 0 and then each parameter in en-US rounded to three decimals, so 0.12345 becomes
        /// 0.123.
        /// </summary>
        override public string AsString()
        {
            String res = null;
            res = String.Format("{0} {1} {2} {3} ",
                Number, style_, kind_, class_);
            string temp;
            foreach (var item in objectTypes_)
            {
                temp = String.Format("{0} ", (int)item);
                res += temp;
            }
            if (params_.Count > 0)
            {
                res += "0 ";
                foreach (var item in params_)
                {
                    string ti = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", item);
                    res += ti;
                }
            }
            base.AppendNameComment(ref res);
            return res.Trim();
        }
        /// <summary>
        /// The first four tokens are Number, style, kind and class. Later tokens are link-object
        /// types up to a 0, and after that en-US doubles. "7 1 2 3 5 0 1.5" gives Number 7, style
        /// 1, kind 2, class 3, types {5} and parameters [1.5]. An unparsable token returns false
        /// with the earlier fields already set.
        /// </summary>
        override public bool Parse(string input)
        {
            base.ParseNameComment(ref input);
            string[] strparts = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Lines with fewer than four tokens are rejected before any field is touched.
            if (strparts.Length >= 4)
            {
                try
                {
                    int k = 0;
                    this.Number = int.Parse(strparts[k]); ++k;
                    int val = 0;
                    val = int.Parse(strparts[k]); style_ = val;
                    ++k;
                    val = int.Parse(strparts[k]); ; kind_ = val; ++k;
                    val = int.Parse(strparts[k]); class_ = val; ++k;

                    objectTypes_.Clear();
                    while (k < strparts.Length)
                    {
                        val = int.Parse(strparts[k]);; ++k;
                        if (val == 0)
                            break;
                        objectTypes_.Add((LinkObjectType)val); ;
                    }

                    params_.Clear();
                    while (k < strparts.Length)
                    {
                        double v = Double.Parse(strparts[k], NumberStyles.Float,
                            CultureInfo.CreateSpecificCulture("en-US")); ++k;
                        params_.Add(v);
                    }
                    return true;
                }
                catch (Exception ) { }
            }
            return false;
        }
        /// <summary>
        /// The int cast truncates classNum toward zero, so 3.9 becomes 3 and -2.5 becomes -2.
        /// </summary>
        public static GroupTypeItem Create(int styleNum, int kind, double classNum)
        {
            GroupTypeItem res = new GroupTypeItem();
            res.style_ = styleNum;
            res.kind_ = kind;
            res.class_ = (int)classNum;
            return res;
        }
        public static GroupTypeItem Create()
        {
            return new GroupTypeItem();
        }
        public int Style { get { return style_; } set { style_ = value; } }
        public int Kind { get { return kind_; } set { kind_ = value; } }
        public int Class { get { return class_; } set { class_ = value; } }
        public HashSet<LinkObjectType> ObjectTypes { get { return objectTypes_; } set { objectTypes_ = value; } }
        public List<double> Params { get { return params_; } set { params_ = value; } }
    }

    public class GroupTypeScheldue : IScheldueBase
    {
        /// <summary>
        /// Items keyed by the Number each line carries, not by the order of the lines.
        /// </summary>
        private SortedDictionary<int, GroupTypeItem> items_;

        protected GroupTypeScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected GroupTypeScheldue()
        {
            this.Name = "@A-GROUPTYPE";
            items_ = new SortedDictionary<int, GroupTypeItem>();
        }
        override public bool IsEmpty()
        {
            return items_.Count == 0;
        }
        override public string AsString()
        {
            if (items_.Count == 0)
                return String.Empty;
            var headInfo = Name;
            string res = String.Format("\r\n{0}\r\n", headInfo);
            foreach (var item in items_)
            {
                string ps = item.Value.AsString();
                string temp = "{0}\r\n";
                res += String.Format(temp, ps);
            }
            return res;
        }
        /// <summary>
        /// Appends accepted lines, skips comment and empty lines, and always returns true when it
        /// finishes.
        /// </summary>
        override public bool Parse(string input)
        {
            System.IO.StringReader strReader = new System.IO.StringReader(input);

            string line = strReader.ReadLine();
            while (line != null)
            {
                string dl = line.Trim();
                if (false == dl.StartsWith("//") && !String.IsNullOrEmpty(line))
                {
                    var ts = GroupTypeItem.Create();
                    ts.Parent = this;
                    if (ts.Parse(line.Trim()))
                        items_.Add(ts.Number, ts);
                }
                line = strReader.ReadLine();
            }

            return true;
        }
        public static GroupTypeScheldue Create(IxnotecModel parent)
        {
            return new GroupTypeScheldue(parent);
        }
        public static GroupTypeScheldue Create()
        {
            return new GroupTypeScheldue();
        }
        //------------------------ Properties --------------------
        public SortedDictionary<int, GroupTypeItem> Items { get { return items_; } set { items_ = value; } }
    }
}
