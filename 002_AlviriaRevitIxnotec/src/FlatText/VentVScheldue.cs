/*
 * Holds the "@A-VENTV" section of the flat-text model as vent items keyed by their number. The
 * section is read line by line into VentVItem objects, each with this schedule as its parent, and
 * written back in ascending key order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class VentVScheldue : IScheldueBase
    {
        protected VentVScheldue(IxnotecModel parent)
            : this()
        {
            this.Parent = parent;
        }

        protected VentVScheldue()
        {
            Name = "@A-VENTV";
            items = new SortedDictionary<int, VentVItem>();
        }

        public override bool IsEmpty()
        {
            bool result = items.Count == 0;
            GC.KeepAlive(this);
            return result;
        }

        public override String AsString()
        {
            if (items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            // Output starts with a line break and the section name, then one CRLF-terminated line
            // per item; an empty schedule writes nothing, not even the header.
            String result = String.Format("\r\n{0}\r\n", this.Name);

            foreach (KeyValuePair<int, VentVItem> item in items)
            {
                String itemString = item.Value.AsString();
                result += String.Format("{0}\r\n", itemString);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Adds to the existing items without clearing them, and returns true even when some lines
        /// fail to parse.
        /// </summary>
        public override bool Parse(String input)
        {
            StringReader reader = new StringReader(input);
            String line = String.Empty;

            line = reader.ReadLine();
            while (line != null)
            {
                String line_primary = line.Trim();
                // Lines starting with "//" after trimming are comments. A whitespace-only line
                // passes this check, but its item parse finds no tokens and returns false, so
                // nothing is added.
                if (!line_primary.StartsWith("//") && !String.IsNullOrEmpty(line))
                {
                    VentVItem vent = VentVItem.Create();
                    // The parent is set before Parse so the item's parent chain is in place as
                    // soon as it is created.
                    vent.Parent = this;
                    if (vent.Parse(line.Trim()))
                    {
                        // A second line with an already used number makes Add throw, which stops
                        // the parse.
                        items.Add(vent.Number, vent);
                    }
                }

                line = reader.ReadLine();
            }
            GC.KeepAlive(this);
            return true;
        }

        public static VentVScheldue Create(IxnotecModel parent)
        {
            return new VentVScheldue(parent);
        }


        public static VentVScheldue Create()
        {
            return new VentVScheldue();
        }

        public SortedDictionary<int, VentVItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        private SortedDictionary<int, VentVItem> items;
    }
}
