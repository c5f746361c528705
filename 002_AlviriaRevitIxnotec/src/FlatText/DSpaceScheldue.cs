/*
 * Converts the @A-DSPACE block between text and objects. DSpaceScheldue keeps DSpaceItem records
 * in a SortedDictionary keyed by Number, writes a header line and one line per item, and parses
 * them back line by line. Each item line is an integer Number followed by a RegionSize double.
 * Both directions use the en-US culture, so the decimal separator is a point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class DSpaceItem : IObjectBase
    {
        protected DSpaceItem()
        {
            // RegionSize is 1.0 for an item made with Create() that is never parsed.
            this.regionSize = 1.0;
        }

        public override string AsString()
        {
            string res = null;
            // The 0.### format keeps at most three decimals, so 2.34567 is written as "2.346" and
            // 2.0 as "2"; precision beyond that is lost on a round trip.
            res = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1:0.###} ", this.Number, this.RegionSize);
            this.AppendNameComment(ref res);

            string val = res.Trim();
            GC.KeepAlive(this);
            return val;
        }

        public override bool Parse(string input)
        {
            this.ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Needs at least the Number and RegionSize tokens; further tokens are ignored.
            if (parts.Length >= 2)
            {
                try
                {
                    int cpi = 0;
                    this.Number = Int32.Parse(parts[cpi]);
                    ++cpi;

                    // NumberStyles.Float accepts a sign, a point and an exponent such as 1e-3, but
                    // not thousands separators. A rejected token falls into the empty catch, and
                    // Parse returns false with Number already set.
                    this.RegionSize = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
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
        /// Only RegionSize is set here; Number is not.
        /// </summary>
        public static DSpaceItem Create(double regionSize)
        {
            DSpaceItem item = new DSpaceItem();
            item.RegionSize = regionSize;
            return item;
        }

        public static DSpaceItem Create()
        {
            return new DSpaceItem();
        }

        // Свойства
        public double RegionSize
        {
            get { return regionSize; }
            set { regionSize = value; }
        }

        double regionSize;
    }



    public class DSpaceScheldue : IScheldueBase
    {
        protected DSpaceScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected DSpaceScheldue()
        {
            this.Name = "@A-DSPACE";
            this.items = new SortedDictionary<int, DSpaceItem>();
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

            // Items come out in ascending Number order, each followed by "\r\n". An empty block
            // writes nothing, not even the header.
            string res = string.Format("\r\n{0}\r\n", this.Name);
            foreach (KeyValuePair<int, DSpaceItem> pair in this.items)
            {
                string s = pair.Value.AsString();
                res += string.Format("{0}\r\n", s);
            }

            GC.KeepAlive(this);
            return res;
        }

        public override bool Parse(string input)
        {
            // Parse replaces the block's contents rather than merging into them.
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
                        DSpaceItem item = DSpaceItem.Create();
                        item.Parent = this;
                        // Add throws ArgumentException on a repeated Number, and nothing here
                        // catches it. Comment lines, the header line and lines that fail to parse
                        // never reach it.
                        if (item.Parse(str.Trim()))
                            this.items.Add(item.Number, item);
                    }

                    str = reader.ReadLine();
                }
                while (str != null);
            }

            GC.KeepAlive(this);
            return true;
        }

        public static DSpaceScheldue Create(IxnotecModel parent)
        {
            return new DSpaceScheldue(parent);
        }

        public static DSpaceScheldue Create()
        {
            return new DSpaceScheldue();
        }

        // Свойства
        public SortedDictionary<int, DSpaceItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        SortedDictionary<int, DSpaceItem> items;
    }
}
