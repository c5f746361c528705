/*
 * Holds one "@A-OCLASS" section as OClassItem entries, keyed and ordered by their Number. Parse
 * turns each non-comment line into an item that points back to this schedule. AsString writes the
 * header and then every item in ascending number order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class OClassScheldue : IScheldueBase
    {
        protected OClassScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }

        protected OClassScheldue()
        {
            Name = "@A-OCLASS";
            this.items = new SortedDictionary<int, OClassItem>();
        }

        public override bool IsEmpty()
        {
            return (items.Count == 0);
        }

        public override string AsString()
        {
            // An empty schedule writes nothing, not even its header, so the section drops out of
            // the output.
            if (items.Count == 0)
                return string.Empty;

            var output = string.Format("\r\n{0}\r\n", Name);
            foreach (var pair in items)
            {
                string log = pair.Value.AsString();
                output += string.Format("{0}\r\n", log);
            }
            return output;
        }

        public override bool Parse(string input)
        {
            string line = string.Empty;
            StringReader reader = new StringReader(input);
            line = reader.ReadLine();
            while (line != null)
            {
                string input_data = line.Trim();

                // A line whose trimmed form starts with // is a comment and is skipped.
                if (!input_data.StartsWith("//")
                    && !string.IsNullOrEmpty(line))
                {
                    OClassItem item = OClassItem.Create();
                    item.Parent = this;
                    // A line the item cannot parse is dropped silently, and Parse still returns
                    // true. New items are added to any already held rather than replacing them.
                    if (item.Parse(line.Trim()))
                    {
                        // SortedDictionary.Add throws if two lines yield the same Number.
                        items.Add(item.Number, item);
                    }
                }

                line = reader.ReadLine();
            }

            return true;
        }

        public static OClassScheldue Create(IxnotecModel parent)
        {
            return new OClassScheldue(parent);
        }

        public static OClassScheldue Create()
        {
            return new OClassScheldue();
        }

        public SortedDictionary<int, OClassItem> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        private SortedDictionary<int, OClassItem> items;
    }
}
