/*
 * Converts the @A-DTIME block between text and objects. DTimeScheldue holds DTimeItem records
 * keyed by Number in a SortedDictionary, writes them under a header line and reads them back one
 * line at a time. Each line holds an integer Number and a Step double, formatted and parsed with
 * the en-US culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class DTimeItem : IObjectBase
    {
        protected DTimeItem()
        {
            // Step is 0.3 for an item created without a value and never parsed.
            this.step = 0.3;
        }


        public override string AsString()
        {
            string res = null;
            // With Number 4 and Step 0.25, the numeric part is "4 0.25". The 0.### format drops
            // trailing zeros and rounds to three decimals, so 0.3333 becomes "0.333".
            res = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1:0.###} ", this.Number, this.Step);
            this.AppendNameComment(ref res);

            string val = res.Trim();
            GC.KeepAlive(this);
            return val;
        }

        public override bool Parse(string input)
        {
            this.ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than two tokens returns false; tokens after Step are ignored.
            if (parts.Length >= 2)
            {
                try
                {
                    int cpi = 0;
                    this.Number = Int32.Parse(parts[cpi]);
                    ++cpi;

                    // Under the en-US culture "0,5" is not accepted by NumberStyles.Float. It
                    // throws into the empty catch, and Parse returns false while Number stays set.
                    this.Step = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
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
        /// Only Step is set here; Number is not.
        /// </summary>
        public static DTimeItem Create(double timeStep)
        {
            DTimeItem item = new DTimeItem();
            item.Step = timeStep;
            return item;
        }

        public static DTimeItem Create()
        {
            return new DTimeItem();
        }

        // Свойства
        public double Step
        {
            get { return step; }
            set { step = value; }
        }

        double step;
    }



    public class DTimeScheldue : IScheldueBase
    {
        protected DTimeScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected DTimeScheldue()
        {
            this.Name = "@A-DTIME";
            this.items = new SortedDictionary<int, DTimeItem>();
        }

        public override bool IsEmpty()
        {
            bool val = this.items.Count == 0;
            GC.KeepAlive(this);
            return val;
        }

        public override string AsString()
        {
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            // Writes the header, then one line per item in ascending Number order, each ending in
            // "\r\n".
            string res = string.Format("\r\n{0}\r\n", this.Name);
            foreach (KeyValuePair<int, DTimeItem> pair in this.items)
            {
                string s = pair.Value.AsString();
                res += string.Format("{0}\r\n", s);
            }

            GC.KeepAlive(this);
            return res;
        }

        public override bool Parse(string input)
        {
            // Parse starts from an empty block, so it replaces rather than merges.
            this.items.Clear();

            StringReader reader = new StringReader(input);
            string str = string.Empty;

            str = reader.ReadLine();
            if (str != null)
            {
                do
                {
                    string tstr = str.Trim();

                    if (!tstr.StartsWith("//") && !string.IsNullOrEmpty(str))
                    {
                        DTimeItem item = DTimeItem.Create();
                        item.Parent = this;
                        // The indexer stores the item, so when two lines share a Number the later
                        // line replaces the earlier one instead of throwing.
                        if (item.Parse(str.Trim()))
                            this.items[item.Number] = item;
                    }

                    str = reader.ReadLine();
                }
                while (str != null);
            }
            GC.KeepAlive(this);
            return true;
        }

        public static DTimeScheldue Create(IxnotecModel parent)
        {
            return new DTimeScheldue(parent);
        }

        public static DTimeScheldue Create()
        {
            return new DTimeScheldue();
        }

        // Свойства
        public SortedDictionary<int, DTimeItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        SortedDictionary<int, DTimeItem> items;
    }
}
