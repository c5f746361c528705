/*
 * Keeps sections of the flat text format whose layout has no dedicated type. Each line is held as
 * a plain list of en-US doubles, and the section can carry any heading name. The section's Parse
 * numbers accepted lines from 1 in order, and AsString writes the heading and each line back in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class UndefinedItem : IObjectBase
    {

        private List<double> params_;
        protected UndefinedItem()
        {
            params_ = new List<double>();
        }
        /// <summary>
        /// Each value uses the default numeric format under en-US with no rounding, so 1.23456
        /// stays 1.23456. An item with no values gives an empty string or only the name comment.
        /// </summary>
        override public string AsString()
        {
            String res = null;
            res = String.Empty;
            String temp = null;
            foreach (var item in params_)
            {
                temp = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} ", item);
                res += temp;
            }
            base.AppendNameComment(ref res);
            return res.Trim();
        }
        /// <summary>
        /// Every token must parse as an en-US double under NumberStyles.Float. One bad token makes
        /// the whole line return false, though the values before it are already in params_.
        /// </summary>
        override public bool Parse(string input)
        {
            base.ParseNameComment(ref input);
            string[] strparts = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (strparts.Length > 0)
            {
                try
                {
                    int k = 0;
                    params_.Clear();
                    while (k < strparts.Length)
                    {
                        double val = Double.Parse(strparts[k], NumberStyles.Float,
                            CultureInfo.CreateSpecificCulture("en-US"));
                        params_.Add(val); ++k;
                    }
                    return true;
                }
                catch (Exception ) { }
            }
            return false;
        }
        public static UndefinedItem Create()
        {
            return new UndefinedItem();
        }
        public List<double> Params { get { return params_; } set { params_ = value; } }
    }

    public class UndefinedScheldue : IScheldueBase
    {
        private SortedDictionary<int, UndefinedItem> items_;

        protected UndefinedScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected UndefinedScheldue()
        {
            this.Name = "@A-UNDF";
            items_ = new SortedDictionary<int, UndefinedItem>();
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

            string line = null;
            try
            {
                // Comment and empty lines are skipped, and each accepted line gets Count + 1, so
                // rejected lines leave no gap in the numbering.
                while ((line = strReader.ReadLine()) != null)
                {
                    string dl = line.Trim();
                    if (dl.StartsWith("//"))
                        continue;
                    if (String.IsNullOrEmpty(line))
                        continue; 
                    var ss = UndefinedItem.Create();
                    ss.Parent = this;
                    ss.Number = items_.Count + 1;
                    if (ss.Parse(line.Trim()))
                        items_.Add(ss.Number, ss);
                }
            }
            catch (Exception ) { return false; }

            return true;
        }
        public static UndefinedScheldue Create(String name,
            IxnotecModel parent)
        {
            var res = new UndefinedScheldue(parent);
            res.Name = name;
            return res;
        }
        public static UndefinedScheldue Create(
            IxnotecModel parent)
        {
            return new UndefinedScheldue(parent);
        }
        //------------------------ Properties --------------------
        public SortedDictionary<int, UndefinedItem> Items { get { return items_; } set { items_ = value; } }
    }
}
