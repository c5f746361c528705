/*
 * Reads and writes the @A-LCASEDATA section, in which each line lists a type number, a run of case
 * numbers, a 0 separator and a run of component numbers. LCaseDataItem does the per-line
 * conversion. LCaseDataScheldue keeps the items in a SortedDictionary and numbers them itself,
 * because the line format carries no item number. Parse assigns numbers in the order lines are
 * accepted, and AsString writes the items back in ascending number order after the section name.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Alviria.Revit.Utils;

///
/// типы сценариев состояния конструкций в пожаре
///

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// типы сценария состояния конструкций в пожаре
    /// </summary>
    public class LCaseDataItem : IObjectBase
    {
        /// <summary>
        /// Type number, written first on the line; -1 until set or parsed.
        /// </summary>
        private int m_typeNum;
        /// <summary>
        /// Values written before the 0 separator.
        /// </summary>
        private List<int> m_cases;
        /// <summary>
        /// Values written after the 0 separator.
        /// </summary>
        private List<int> m_compNums;

        protected LCaseDataItem() : base()
        {
            m_typeNum = -1;
            m_cases = new List<int>();
            m_compNums = new List<int>();
        }
        public override string AsString()
        {
            string result = null;
            // Layout is type, cases, a literal 0, then component numbers; type 5 with cases [1,2]
            // and components [7] gives '5 1 2 0 7'.
            result = string.Format("{0} ", m_typeNum);
            foreach (int n in this.m_cases)
                result += string.Format("{0} ", n);
            // The 0 is written even when both lists are empty, giving for example '5 0'.
            result += "0 ";
            foreach (int n in this.m_compNums)
                result += string.Format("{0} ", n);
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
            // At least three tokens are required, such as a type, one case and the separator.
            if (words.Length > 2)
            {
                try
                {
                    int i = 0;
                    m_typeNum = int.Parse(words[i++]);
                    bool readCases = true;
                    while (i < words.Length)
                    {
                        int t = int.Parse(words[i++]);
                        // Every 0 token switches reading to component numbers, and later zeros are
                        // dropped, so a zero is never stored in either list. For example, '5 1 0 7
                        // 0 8' gives cases [1] and components [7,8].
                        if (t == 0)
                            readCases = false;
                        else
                        {
                            // Values are appended in token order.
                            if (readCases) m_cases.Add(t);
                            else m_compNums.Add(t);
                        }
                    }
                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) { }
            }
            // Returned for fewer than three tokens or any non-integer token; values read before
            // the failure remain in the item.
            return false;
        }

        /// <summary>
        /// The given lists are stored by reference, not copied, so later changes by the caller show
        /// up in the item.
        /// </summary>
        public static LCaseDataItem Create(int typeNum, List<int> cases, List<int> compNums)
        {
            LCaseDataItem item = new LCaseDataItem();
            item.m_typeNum = typeNum;
            item.m_cases = cases;
            item.m_compNums = compNums;
            return item;
        }
        public static LCaseDataItem Create()
        {
            return new LCaseDataItem();
        }
        /// <summary>
        /// Two nulls or the same instance are equal, and one null against a non-null is not.
        /// Otherwise type, cases and component numbers must match in length and element order,
        /// while Number is ignored.
        /// </summary>
        public static bool operator ==(LCaseDataItem a, LCaseDataItem b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            bool value = (a.m_typeNum == b.m_typeNum);
            if (a.m_cases.Count != b.m_cases.Count) return false;
            for (int i = 0; i < a.m_cases.Count; ++i)
                value = value && (a.m_cases[i] == b.m_cases[i]);
            if (a.m_compNums.Count != b.m_compNums.Count) return false;
            for (int i = 0; i < a.m_compNums.Count; ++i)
                value = value && (a.m_compNums[i] == b.m_compNums[i]);
            return value;
        }
        public static bool operator !=(LCaseDataItem a, LCaseDataItem b)
        {
            return !(a == b);
        }

        public int Type
        {
            get { return m_typeNum; }
            set { m_typeNum = value; }
        }
        public List<int> Cases
        {
            get { return m_cases; }
            set { m_cases = value; }
        }
        public List<int> CompNums
        {
            get { return m_compNums; }
            set { m_compNums = value; }
        }

    }

    /// <summary>
    /// Расписание типов сценариев состояния конструкций в пожаре
    /// </summary>
    public class LCaseDataScheldue : IScheldueBase
    {
        private SortedDictionary<int, LCaseDataItem> m_items;

        protected LCaseDataScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }
        protected LCaseDataScheldue() : base()
        {
            Name = "@A-LCASEDATA";
            m_items = new SortedDictionary<int, LCaseDataItem>();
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
            foreach (KeyValuePair<int, LCaseDataItem> pair in m_items)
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
                // Comment lines beginning with // and empty lines are skipped. Other lines,
                // including the section name, are handed to the item parser and kept only if it
                // succeeds.
                if (!line.Trim().StartsWith("//"))
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        LCaseDataItem item = LCaseDataItem.Create();
                        item.Parent = this;
                        // The line format has no item number, so each item gets Items.Count + 1
                        // before parsing. The third accepted line is numbered 3, and a rejected
                        // line does not advance the count, so the next line reuses its number.
                        item.Number = this.Items.Count + 1;
                        if (item.Parse(line.Trim()))
                        {
                            m_items.Add(item.Number, item);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            // Always returns true; rejected lines are silently dropped.
            return true;
        }

        public static LCaseDataScheldue Create(IxnotecModel parent)
        {
            return new LCaseDataScheldue(parent);
        }
        public static LCaseDataScheldue Create()
        {
            return new LCaseDataScheldue();
        }

        public SortedDictionary<int, LCaseDataItem> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }
    }
}
