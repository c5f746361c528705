/*
 * Reads and writes the @A-LCASE section, where each LCaseItem line carries only an item number
 * plus whatever name data AppendNameComment and ParseNameComment handle. LCaseScheldue stores the
 * items in a SortedDictionary keyed by that number and writes them in ascending order after the
 * section name. Its Parse turns each non-comment line back into an item.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Alviria.Revit.Utils;

///
/// сценарии состояния конструкций (А.1.5)
///

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// сценарий состояния конструкций
    /// </summary>
    public class LCaseItem : IObjectBase
    {
        protected LCaseItem() : base() { }

        public override string AsString()
        {
            string result = null;
            // Only the number is written; the trailing space is trimmed after the name comment is
            // appended.
            result = string.Format("{0} ", Number);
            AppendNameComment(ref result);
            string returnValue = result.Trim();
            GC.KeepAlive(this);
            return returnValue;
        }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] seps = { " ", "\t" };
            string[] words = input.Split(seps, StringSplitOptions.RemoveEmptyEntries);
            // A single integer token is enough and any further tokens are ignored, so '4 7 9'
            // yields item 4.
            if (words.Length >= 1)
            {
                try
                {
                    int i = 0;
                    this.Number = int.Parse(words[i++]);
                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) { }
            }
            // Returned when no token remains or the first token is not an integer.
            return false;
        }

        public static LCaseItem Create()
        {
            return new LCaseItem();
        }
        /// <summary>
        /// Equality looks at Number alone.
        /// </summary>
        public static bool operator ==(LCaseItem a, LCaseItem b)
        {
            return (a.Number == b.Number);
        }
        public static bool operator !=(LCaseItem a, LCaseItem b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// Расписание сценариев состояния конструкций (А.1.5)
    /// </summary>
    public class LCaseScheldue : IScheldueBase
    {
        private SortedDictionary<int, LCaseItem> m_items;

        protected LCaseScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }
        protected LCaseScheldue() : base()
        {
            Name = "@A-LCASE";
            m_items = new SortedDictionary<int, LCaseItem>();
        }

        public override bool IsEmpty()
        {
            bool returnValue = (m_items.Count == 0);
            GC.KeepAlive(this);
            return returnValue;
        }
        public override string AsString()
        {
            // No items means an empty string with no section header.
            if (m_items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }
            string result = string.Format("\r\n{0}\r\n", Name);
            foreach (KeyValuePair<int, LCaseItem> pair in m_items)
            {
                string word = pair.Value.AsString();
                result += string.Format("{0}\r\n", word);
            }
            GC.KeepAlive(this);
            return result;
        }
        public override bool Parse(string input)
        {
            // StringReader используется для разбора строк
            StringReader reader = new StringReader(input);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Trimmed lines starting with // are skipped. Other non-empty lines, including the
                // section name itself, go to LCaseItem.Parse and are kept only if their first
                // token is an integer.
                if (!line.Trim().StartsWith("//"))
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        LCaseItem item = LCaseItem.Create();
                        item.Parent = this;
                        if (item.Parse(line.Trim()))
                        {
                            // A repeated number throws ArgumentException from Add, and it is not
                            // caught here.
                            m_items.Add(item.Number, item);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        public static LCaseScheldue Create(IxnotecModel parent)
        {
            return new LCaseScheldue(parent);
        }
        public static LCaseScheldue Create()
        {
            return new LCaseScheldue();
        }

        public SortedDictionary<int, LCaseItem> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }
    }

}
