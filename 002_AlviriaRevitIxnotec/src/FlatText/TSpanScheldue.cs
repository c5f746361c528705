/*
 * Converts the @A-TSPAN block between text and objects. TSpanScheldue keeps TSpanItem records
 * keyed by Number in a SortedDictionary, writes them under a header line and reads them back line
 * by line. Each item line holds Number, the span type as an integer, and then any number of
 * doubles kept in Params, formatted with the en-US culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class TSpanItem : IObjectBase
    {
        protected TSpanItem()
        {
            // A new item has type TST_ALL_TIME and no parameters, so it writes only Number and
            // that type's integer value.
            this.spanType = TSpanType.TST_ALL_TIME;
            this.parameters = new List<double>();
        }

        public override string AsString()
        {
            string res = null;
            // Number 2, type 1 and Params 0.5 and 12.25 give "2 1 0.5 12.25", plus whatever
            // AppendNameComment adds before the trim. Each parameter keeps at most three decimals.
            res = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} ", this.Number, (int)this.Type);
            foreach (double v in this.Params)
            {
                string val = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", v);
                res += val;
            }
            this.AppendNameComment(ref res);

            string sval = res.Trim();
            GC.KeepAlive(this);
            return sval;
        }

        public override bool Parse(string input)
        {
            this.ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Number and type are required, and every further token must parse as a double.
            if (parts.Length >= 2)
            {
                try
                {
                    int cpi = 0;
                    this.Number = Int32.Parse(parts[cpi]);
                    ++cpi;

                    // The cast accepts any integer, whether or not it is a defined TSpanType
                    // member.
                    TSpanType type = (TSpanType)Int32.Parse(parts[cpi]);
                    this.Type = type;
                    ++cpi;

                    // Params grows from its current contents rather than being reset. A token that
                    // fails returns false after Number, Type and the earlier parameters were
                    // already set.
                    while (cpi < parts.Length)
                    {
                        double v = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        this.Params.Add(v);
                        ++cpi;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        public static TSpanItem Create()
        {
            return new TSpanItem();
        }

        // Свойства
        public TSpanType Type
        {
            get { return spanType; }
            set { spanType = value; }
        }

        public List<double> Params
        {
            get { return parameters; }
            set { parameters = value; }
        }

        TSpanType spanType;
        List<double> parameters;
    }



    public class TSpanScheldue : IScheldueBase
    {
        protected TSpanScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected TSpanScheldue()
        {
            this.Name = "@A-TSPAN";
            this.items = new SortedDictionary<int, TSpanItem>();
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

            // Items are written in ascending Number order. An empty block yields an empty string,
            // with no header.
            string res = string.Format("\r\n{0}\r\n", this.Name);
            foreach (KeyValuePair<int, TSpanItem> pair in this.items)
            {
                string s = pair.Value.AsString();
                res += string.Format("{0}\r\n", s);
            }

            GC.KeepAlive(this);
            return res;
        }

        public override bool Parse(string input)
        {
            // Items already held are not cleared, so this Parse adds to the block.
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
                        TSpanItem item = TSpanItem.Create();
                        item.Parent = this;
                        // Add throws ArgumentException when the Number is already present, from
                        // this input or an earlier call, and the exception leaves Parse uncaught.
                        if (item.Parse(str.Trim()))
                            this.items.Add(item.Number, item);
                    }

                    str = reader.ReadLine();
                }
                while (str != null);
            }

            // Returns true even when lines were dropped as comments or failed to parse.
            GC.KeepAlive(this);
            return true;
        }

        public static TSpanScheldue Create(IxnotecModel parent)
        {
            return new TSpanScheldue(parent);
        }

        public static TSpanScheldue Create()
        {
            return new TSpanScheldue();
        }

        // Свойства
        public SortedDictionary<int, TSpanItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        SortedDictionary<int, TSpanItem> items;
    }
}
