/*
 * Reads and writes the @A-BURN section of a flat text model. Each BCaseItem is one line holding a
 * number, a linked object type and number, a time, X and Y, a burning type and any count of
 * trailing numeric parameters. BCaseScheldue owns the items in a SortedDictionary keyed by item
 * Number, so AsString emits them in ascending number order after the section name. Parse goes the
 * other way: it splits the text into lines and hands each non-comment line to a fresh BCaseItem.
 * Numbers are written and read with the en-US culture, so '.' is the decimal separator whatever
 * the thread culture is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

using Alviria.Revit.Utils;

///
/// сценарии состояния конструкций в пожаре
///

namespace Alviria.Revit.Ixnotec.FlatText
{

    /// <summary>
    /// сценарий состояния конструкций в пожаре
    /// </summary>
    public class BCaseItem : IObjectBase
    {
        private LinkObjectType m_linkObjectType;
        private int m_objectNum;
        private double m_time;
        private double m_x;
        private double m_y;
        private BurningType m_type;
        /// <summary>
        /// Trailing parameters, written after the burning type in list order; their count is not
        /// fixed.
        /// </summary>
        private List<double> m_param;

        /// <summary>
        /// Defaults mark an unlinked item: unknown object type, object number -1, zero time and
        /// position, and no parameters.
        /// </summary>
        protected BCaseItem() : base()
        {
            m_linkObjectType = LinkObjectType.LOT_UNKNOWN;
            m_objectNum = -1;
            m_time = 0;
            m_x = 0;
            m_y = 0;
            m_type = BurningType.FT_BT_FORM_INDEPENDENT;
            m_param = new List<double>();
        }
        public override string AsString()
        {
            string result = null;
            // This fixed order of the first seven fields is what Parse expects back. The three
            // doubles are rounded to at most three decimals, so 12.34567 is written as 12.346 and
            // 2.5 stays 2.5.
            result = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                "{0} {1} {2} {3:0.###} {4:0.###} {5:0.###} {6} ",
                this.Number, (int)this.m_linkObjectType, this.m_objectNum, this.m_time, this.m_x, this.m_y, (int)this.m_type);
            // Each parameter is followed by a space; the trailing space is removed by the Trim
            // below, after the name comment is appended.
            foreach (double value in this.m_param)
                result += string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                    "{0:0.###} ", value);
            AppendNameComment(ref result);
            string returnValue = result.Trim();
            GC.KeepAlive(this);
            return returnValue;
        }
        public override bool Parse(string input)
        {
            // ParseNameComment receives input by reference, so the split below works on whatever
            // text it leaves.
            ParseNameComment(ref input);
            string[] seps = { " ", "\t" };
            string[] words = input.Split(seps, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than seven tokens means a required field is missing and the line is rejected.
            // For example, '3 1 12 30 0 0 2' is the shortest accepted form, with no parameters.
            if (words.Length >= 7)
            {
                try
                {
                    int i = 0;
                    this.Number = int.Parse(words[i++]);
                    this.m_linkObjectType = (LinkObjectType)int.Parse(words[i++]);
                    this.m_objectNum = int.Parse(words[i++]);
                    this.m_time = double.Parse(words[i++],
                        NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    this.m_x = double.Parse(words[i++],
                        NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    this.m_y = double.Parse(words[i++],
                        NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    // Enum values are cast from the integer without any range check.
                    this.m_type = (BurningType)int.Parse(words[i++]);
                    // Parameters are cleared so a reparsed item does not keep values from an
                    // earlier parse; every token after the seventh becomes a parameter.
                    this.m_param.Clear();
                    while (i < words.Length)
                    {
                        double t = double.Parse(words[i++],
                            NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        this.m_param.Add(t);
                    }
                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) { }
            }
            // Reached on too few tokens or on any parse exception; fields assigned before the
            // failing token keep their new values.
            return false;
        }

        /// <summary>
        /// Number and Params are not set here, so the item keeps the constructor's empty parameter
        /// list.
        /// </summary>
        public static BCaseItem Create(LinkObjectType objectType, int objectNum, double time, double x, double y, BurningType burningType)
        {
            BCaseItem item = new BCaseItem();
            item.m_linkObjectType = objectType;
            item.m_objectNum = objectNum;
            item.m_time = time;
            item.m_x = x;
            item.m_y = y;
            item.m_type = burningType;
            return item;
        }
        public static BCaseItem Create()
        {
            return new BCaseItem();
        }
        /// <summary>
        /// Compares every field except Number and the name data, using exact double equality.
        /// Parameter lists must have the same length and equal values at each index.
        /// </summary>
        public static bool operator ==(BCaseItem a, BCaseItem b)
        {
            bool value = (a.m_linkObjectType == b.m_linkObjectType) &&
                   (a.m_objectNum == b.m_objectNum) &&
                   (a.m_time == b.m_time) &&
                   (a.m_x == b.m_x) &&
                   (a.m_y == b.m_y) &&
                   (a.m_type == b.m_type);
            if (a.m_param.Count != b.m_param.Count) return false;
            for (int i = 0; i < a.m_param.Count; ++i)
                value = value && (a.m_param[i] == b.m_param[i]);
            return value;
        }
        public static bool operator !=(BCaseItem a, BCaseItem b)
        {
            return !(a == b);
        }

        public LinkObjectType ObjectType
        {
            get { return m_linkObjectType; }
            set { m_linkObjectType = value; }
        }
        public int ObjectNum
        {
            get { return m_objectNum; }
            set { m_objectNum = value; }
        }
        public double Time
        {
            get { return m_time; }
            set { m_time = value; }
        }
        public double X
        {
            get { return m_x; }
            set { m_x = value; }
        }
        public double Y
        {
            get { return m_y; }
            set { m_y = value; }
        }
        public BurningType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        /// <summary>
        /// Returns the live list, so changes made through it show up in the next AsString.
        /// </summary>
        public List<double> Params
        {
            get { return m_param; }
            set { m_param = value; }
        }

    }

    /// <summary>
    /// Расписание сценариев состояния конструкций в пожаре
    /// </summary>
    public class BCaseScheldue : IScheldueBase
    {
        /// <summary>
        /// Keyed by item Number; SortedDictionary keeps ascending key order for AsString.
        /// </summary>
        private SortedDictionary<int, BCaseItem> m_items;

        protected BCaseScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }
        protected BCaseScheldue() : base()
        {
            Name = "@A-BURN";
            m_items = new SortedDictionary<int, BCaseItem>();
        }

        public override bool IsEmpty()
        {
            bool returnValue = (m_items.Count == 0);
            GC.KeepAlive(this);
            return returnValue;
        }
        public override string AsString()
        {
            // An empty schedule writes nothing, not even its section name.
            if (m_items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }
            // Output starts with a blank line and the section name, then one CRLF-terminated line
            // per item, e.g. "\r\n@A-BURN\r\n1 ...\r\n2 ...\r\n".
            string result = string.Format("\r\n{0}\r\n", Name);
            foreach (KeyValuePair<int, BCaseItem> pair in m_items)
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
                // Lines whose trimmed text begins with // are comments. A whitespace-only line
                // passes the empty check but then fails item parsing, as does the section name
                // line, so both are dropped.
                if (!line.Trim().StartsWith("//"))
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        BCaseItem item = BCaseItem.Create();
                        item.Parent = this;
                        if (item.Parse(line.Trim()))
                        {
                            // A second line with the same Number makes SortedDictionary.Add throw
                            // ArgumentException, which this method does not catch.
                            m_items.Add(item.Number, item);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            // Returns true even when lines were rejected; rejected lines leave no trace.
            return true;
        }

        public static BCaseScheldue Create(IxnotecModel parent)
        {
            return new BCaseScheldue(parent);
        }
        public static BCaseScheldue Create()
        {
            return new BCaseScheldue();
        }

        public SortedDictionary<int, BCaseItem> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }
    }
}
