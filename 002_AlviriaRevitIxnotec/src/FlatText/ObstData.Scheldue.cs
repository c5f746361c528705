/*
 * Keeps the ObstData entries of the @A-OBSTDATA text section in a SortedDictionary keyed by each
 * entry's Number, so they are written in ascending number order. AsString emits the section name
 * line, then one ObstDataItem line per entry. Parse splits text into lines, hands each to
 * ObstDataItem.Parse and stores the ones it accepts with this schedule as their Parent. Create
 * builds the schedule with or without a parent model.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ObstDataScheldue: IScheldueBase
    {
        #region Protected Members

        protected SortedDictionary<int, ObstDataItem> _items = null;

        #endregion

        #region Public Properties

        public SortedDictionary<int, ObstDataItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        #endregion

        #region Construction and Destruction

        protected ObstDataScheldue(IxnotecModel parent) :
            this()
        {
            Parent = parent;
        }
   
        /// <summary>
        /// The parent-taking constructor chains here first, so Name and the empty dictionary exist
        /// before Parent is assigned.
        /// </summary>
        protected ObstDataScheldue()
        {
            Name = "@A-OBSTDATA";

            _items = new SortedDictionary<int, ObstDataItem>();
        }

        #endregion

        public override bool IsEmpty()
        {
            bool result = (_items.Count == 0);

            GC.KeepAlive(this);

            return result;
        }

        public override string AsString()
        {
            // With no entries, nothing is emitted for this section, not even its name.
            if (_items.Count == 0)
            {
                GC.KeepAlive(this);

                return string.Empty;
            }

            // For example, entry 2 with ObstCases [1] and Obsts [3] and no name comment gives
            // CRLF, @A-OBSTDATA, CRLF, then "2 1 0 3" and CRLF.
            string result = $"\r\n{Name}\r\n";
            foreach (var item in _items)
            {
                string line = item.Value.AsString();
                result += string.Format("{0}\r\n", line);
            }

            GC.KeepAlive(this);

            return result;
        }

        public override bool Parse(string input)
        {
            StringReader sr = new StringReader(input);
            string line = string.Empty;

            line = sr.ReadLine();
            if (line != null)
            {
                do
                {
                    // Comment lines and empty lines are skipped here. Whitespace-only lines, the
                    // section name and lines with fewer than four tokens reach ObstDataItem.Parse,
                    // fail there and are dropped.
                    if (!(line.Trim().StartsWith("//")) && !string.IsNullOrEmpty(line))
                    {
                        ObstDataItem item = ObstDataItem.Create();
                        item.Parent = this;
                        if (item.Parse(line.Trim()))
                        {
                            // Earlier entries are kept. A repeated Number makes
                            // SortedDictionary.Add throw ArgumentException, which propagates out
                            // of Parse.
                            _items.Add(item.Number, item);
                        }
                    }
                    line = sr.ReadLine();
                }
                while (line != null);
            }

            GC.KeepAlive(this);

            // The result is true even when no line parses.
            return true;
        }

        public static ObstDataScheldue Create(IxnotecModel parent)
        {
            ObstDataScheldue result = new ObstDataScheldue(parent);

            return result;
        }

        public static ObstDataScheldue Create()
        {
            ObstDataScheldue result = new ObstDataScheldue();

            return result;
        }
    }
}
