/*
 * Reads and writes the "@A-MCOMP" text section, one record per line: a number, a type code and
 * integer component numbers. MCompScheldue.Parse builds an MCompItem from each line that is not
 * blank and not a // comment, sets the schedule as the item's Parent, and keeps each parsed item
 * in a dictionary sorted by Number. AsString writes the header and then each item's line in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>Интегрированный механизм отвода</summary>
    public class MCompItem : IObjectBase
    {
        private int MyType;
        private List<int> MyCompNums;

        protected MCompItem()
        {
            // Type stays -1 until Parse, Create or the Type setter assigns it.
            MyType = -1;
            MyCompNums = new List<int>();
        }

        /// <summary>
        /// Writes Number, type and each component number, separated by spaces, before the inherited
        /// name comment is added. Number 5, type 2 and components 10 and 11 give "5 2 10 11", and
        /// Trim drops the trailing space.
        /// </summary>
        public override string AsString()
        {
            String ret = null;
            ret = string.Format("{0} {1} ", Number, MyType);
            foreach (int num in MyCompNums)
            {
                string s = string.Format("{0} ", num);
                ret += s;
            }
            AppendNameComment(ref ret);
            return ret.Trim();
        }

        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Three tokens are the minimum, so a record needs at least one component number.
            if (parts.Length >= 3)
            {
                // A non-integer token makes int.Parse throw and the method return false. Fields
                // assigned before that token keep their new values.
                try
                {
                    int i = 0;
                    Number = int.Parse(parts[i]);
                    i = 1; MyType = int.Parse(parts[i]);

                    i = 2;
                    // Clearing first means parsing into a reused item replaces the list instead of
                    // extending it.
                    MyCompNums.Clear();
                    while (i < parts.Length)
                    {
                        int num = int.Parse(parts[i]);
                        MyCompNums.Add(num);
                        ++i;
                    }
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public static MCompItem Create(int type, List<int> compNums)
        {
            // The caller's list is stored by reference, so later changes to that list show up in
            // the item. Number is not set here.
            MCompItem ret = new MCompItem();
            ret.MyType = type;
            ret.MyCompNums = compNums;
            return ret;
        }

        public static MCompItem Create()
        {
            return new MCompItem();
        }

        public int Type
        {
            get
            {
                return MyType;
            }
            set
            {
                MyType = value;
            }
        }

        public List<int> CompNums
        {
            get
            {
                return MyCompNums;
            }
            set
            {
                MyCompNums = value;
            }
        }
    }

    public class MCompScheldue : IScheldueBase
    {
        private SortedDictionary<int, MCompItem> MyItems;

        protected MCompScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }
        protected MCompScheldue()
            : base()
        {
            Name = "@A-MCOMP";
            MyItems = new SortedDictionary<int, MCompItem>();
        }

        public override bool IsEmpty()
        {
            return MyItems.Count == 0;
        }

        public override string AsString()
        {
            // An empty schedule writes nothing at all. Otherwise it writes a blank line, the name,
            // and one CRLF-ended line per item.
            if (MyItems.Count == 0) return string.Empty;
            string ret = string.Format("\r\n{0}\r\n", Name);
            foreach (KeyValuePair<int, MCompItem> kvp in MyItems)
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
                // A whitespace-only line passes this test but yields no tokens, so item.Parse
                // rejects it.
                if (!trim_ln.StartsWith("//") && !string.IsNullOrEmpty(ln))
                {
                    MCompItem item = MCompItem.Create();
                    item.Parent = this;
                    // Lines that fail to parse are dropped. A repeated Number makes Dictionary.Add
                    // throw ArgumentException.
                    if (item.Parse(ln.Trim())) MyItems.Add(item.Number, item);
                }
                ln = r.ReadLine();
            }
            return true;
        }

        public static MCompScheldue Create(IxnotecModel parent)
        {
            return new MCompScheldue(parent);
        }

        public static MCompScheldue Create()
        {
            return new MCompScheldue();
        }

        public SortedDictionary<int, MCompItem> Items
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
