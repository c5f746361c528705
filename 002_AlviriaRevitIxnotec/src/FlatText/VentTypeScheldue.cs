/*
 * Reads and writes the "@A-VENTTYPE" text section as VentTypeItem records kept in a dictionary
 * sorted by item Number. Parse builds an item from each line that is not blank and not a //
 * comment, with the schedule as its Parent. AsString writes the header and each item's line in
 * ascending Number order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>Вытяжка</summary>
    public class VentTypeScheldue : IScheldueBase
    {
        private SortedDictionary<int, VentTypeItem> MyItems;

        protected VentTypeScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }
        protected VentTypeScheldue()
            : base()
        {
            Name = "@A-VENTTYPE";
            MyItems = new SortedDictionary<int, VentTypeItem>();
        }

        public override bool IsEmpty()
        {
            return MyItems.Count == 0;
        }

        public override string AsString()
        {
            // With no items the section is left out entirely. Otherwise it writes a blank line,
            // the name, and one CRLF-ended line per item.
            if (MyItems.Count == 0) return string.Empty;
            string ret = string.Format("\r\n{0}\r\n", Name);
            foreach (KeyValuePair<int, VentTypeItem> kvp in MyItems)
            {
                string s = kvp.Value.AsString();
                ret += string.Format("{0}\r\n", s);
            }
            return ret;
        }

        public override bool Parse(string input)
        {
            StringReader r = new StringReader(input);
            string ln = r.ReadLine();
            while (ln != null)
            {
                string trim_ln = ln.Trim();
                // Whitespace-only lines pass this test and are left to VentTypeItem.Parse to
                // accept or reject.
                if (!trim_ln.StartsWith("//") && !string.IsNullOrEmpty(ln))
                {
                    VentTypeItem item = VentTypeItem.Create();
                    item.Parent = this;
                    // Unparsed lines are dropped, and a repeated Number makes Dictionary.Add throw
                    // ArgumentException.
                    if (item.Parse(ln.Trim())) MyItems.Add(item.Number, item);
                }
                ln = r.ReadLine();
            }
            // Returns true whatever the lines contained.
            return true;
        }

        public static VentTypeScheldue Create(IxnotecModel parent)
        {
            return new VentTypeScheldue(parent);
        }

        public static VentTypeScheldue Create()
        {
            return new VentTypeScheldue();
        }

        public SortedDictionary<int, VentTypeItem> Items
        {
            get
            {
                return MyItems;
            }
            set
            {
                MyItems = value;
            }
        }
    }
}
