/*
 * Reads and writes coefficient lines of the flat text format, each a coefficient followed by
 * component numbers, and the section that holds them under the @A-TNETTO heading. The section's
 * Parse gives each non-comment line to a new TNettoItem and stores the accepted ones by Number.
 * AsString writes them back one per line in key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class TNettoItem : IObjectBase
    {
        private double coef_;
        private List<int> compNums_;
        protected TNettoItem()
        {
            coef_ = 0; compNums_ = new List<int>();
        }
        /// <summary>
        /// Writes the coefficient in en-US with at most three decimals, then each component number,
        /// so 1.25 with [3, 8] gives "1.25 3 8" before the name comment.
        /// </summary>
        override public string AsString()
        {
            String res = null;

            res = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", coef_);

            string temp = null;
            foreach (var item in compNums_)
            {
                temp = String.Format("{0} ", item);
                res += temp;
            }
            base.AppendNameComment(ref res);

            return res.Trim();
        }
        /// <summary>
        /// The first token is the coefficient, read as an en-US double, and every later token is a
        /// component number. A number already in the list is skipped, so "0.5 4 4 7" adds [4, 7].
        /// At least one component token is required.
        /// </summary>
        override public bool Parse(string input)
        {
            base.ParseNameComment(ref input);
            string[] strparts = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (strparts.Length >= 2)
            {
                try
                {
                    int k = 0;
                    coef_ = Double.Parse(strparts[k], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US")); ++k;


                    while (k < strparts.Length)
                    {
                        int val = int.Parse(strparts[k]); ++k;
                        if (!compNums_.Contains(val))
                            compNums_.Add(val);
                    }
                    return true;
                }
                catch (Exception ) { }
            }
            return false;
        }
        /// <summary>
        /// Stores the caller's list object itself, so a change made through either reference shows
        /// in both.
        /// </summary>
        public static TNettoItem Create(double coef, List<int> compNums)
        {
            TNettoItem res = new TNettoItem();
            res.coef_ = coef;
            res.compNums_ = compNums;
            return res;
        }
        public static TNettoItem Create()
        {
            return new TNettoItem();
        }
        public double Coef { get { return coef_; } set { coef_ = value; } }
        public List<int> CompNums { get { return compNums_; } set { compNums_ = value; } }
    }

    public class TNettoScheldue : IScheldueBase
    {
        private SortedDictionary<int, TNettoItem> items_;

        protected TNettoScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected TNettoScheldue()
        {
            this.Name = "@A-TNETTO";
            items_ = new SortedDictionary<int, TNettoItem>();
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
        override public bool Parse(string input)
        {
            System.IO.StringReader strReader = new System.IO.StringReader(input);

            string line = strReader.ReadLine();
            while (line != null)
            {
                string dl = line.Trim();
                if (false == dl.StartsWith("//") && !String.IsNullOrEmpty(line))
                {
                    var ts = TNettoItem.Create();
                    ts.Parent = this;
                    // Parse reads no Number from the line, so the key is whatever Number the new
                    // item already holds; SortedDictionary.Add throws if that key is present.
                    if (ts.Parse(line.Trim()))
                        items_.Add(ts.Number, ts);

                }
                line = strReader.ReadLine();
            }
            return true;
        }
        public static TNettoScheldue Create(IxnotecModel parent)
        {
            return new TNettoScheldue(parent);
        }
        public static TNettoScheldue Create()
        {
            return new TNettoScheldue();
        }
        //------------------------ Properties --------------------
        public SortedDictionary<int, TNettoItem> Items { get { return items_; } set { items_ = value; } }
    }
}
