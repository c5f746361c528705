/*
 * Reads and writes the "@A-MOVCASE" block. MovCaseItem maps a line of six integers, a Number
 * followed by five case numbers, to its fields and back. MovCaseScheldue keeps parsed items keyed
 * by Number and writes them under the header in ascending Number order. MovCaseItem also defines
 * == and != over the five case numbers alone, so items with different Numbers but the same case
 * numbers compare equal.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Описание одной строки расиписания "@A-MOVCASE"
    /// </summary>
    public class MovCaseItem : IObjectBase
    {
        /// <summary>
        /// Номер расчетного случая для группы людей
        /// </summary>
        private int groupNum;

        /// <summary>
        /// Номер расчетного случая движения через выходы наружу
        /// </summary>
        private int outCase;

        /// <summary>
        /// Номер расчетного случая движения через проемы
        /// </summary>
        private int passCase;

        /// <summary>
        /// Номер расчетного случая для препятствий
        /// </summary>
        private int obstCase;

        /// <summary>
        /// Номер расчетного случая параметров движения
        /// </summary>
        private int moveFactorCase;

        #region constructors
        /// <summary>
        /// All five case numbers start at 0.
        /// </summary>
        protected MovCaseItem() : base()
        {
            this.groupNum = 0;
            this.outCase = 0;
            this.passCase = 0;
            this.obstCase = 0;
            this.moveFactorCase = 0;
        }
        #endregion constructors

        public override string AsString()
        {
            string ret = null;

            object[] param;
            param = new object[]{
                this.Number,
                this.groupNum,
                this.outCase,
                this.passCase,
                this.obstCase,
                this.moveFactorCase};

            // Order is Number, groupNum, outCase, passCase, obstCase, moveFactorCase. This format
            // has no trailing space, but Trim still runs after the name comment is appended.
            ret = string.Format("{0} {1} {2} {3} {4} {5}",
                param);

            this.AppendNameComment(ref ret);
            string trimmed = ret.Trim();
            GC.KeepAlive(this);
            return trimmed;
        }

        public override bool Parse(string input)
        {
            // ParseNameComment may change input through the reference before it is split into
            // tokens.
            this.ParseNameComment(ref input);

            string[] args = input.Split(new string[2] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            // Six tokens are required; extra tokens are ignored, and the bare header line is
            // rejected. A non-integer token throws inside the try and makes Parse return false.
            if (args.Length >= 6)
            {
                try
                {
                    int a = 0;
                    this.Number = int.Parse(args[a]);
                    a++;
                    this.groupNum = int.Parse(args[a]);
                    a++;
                    this.outCase = int.Parse(args[a]);
                    a++;
                    this.passCase = int.Parse(args[a]);
                    a++;
                    this.obstCase = int.Parse(args[a]);
                    a++;
                    // For "5 2 1 3 0 4" this gives Number 5, groupNum 2, outCase 1, passCase 3,
                    // obstCase 0 and moveFactorCase 4.
                    this.moveFactorCase = int.Parse(args[a]);

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        #region public static methods
        /// <summary>
        /// Number is not set here, and == does not look at it either.
        /// </summary>
        public static MovCaseItem Create(int groupNum,
            int outCaseNum, int passCaseNum, int obstCaseNum, int moveFactorCaseNum)
        {
            MovCaseItem ret = new MovCaseItem();
            ret.groupNum = groupNum;
            ret.outCase = outCaseNum;
            ret.passCase = passCaseNum;
            ret.obstCase = obstCaseNum;
            ret.moveFactorCase = moveFactorCaseNum;

            return ret;
        }

        public static MovCaseItem Create()
        {
            MovCaseItem ret = new MovCaseItem();
            return ret;
        }
        #endregion
        #region operators
        /// <summary>
        /// Compares only the five case numbers and ignores Number and everything held by the base
        /// object. Items 1 and 7 that both hold 2 1 3 0 4 are equal.
        /// </summary>
        public static bool operator == (MovCaseItem a, MovCaseItem b)
        {
            if (a.outCase == b.outCase &&
                a.groupNum == b.groupNum &&
                a.passCase == b.passCase &&
                a.obstCase == b.obstCase &&
                a.moveFactorCase == b.moveFactorCase)
                return true;
            return false;
        }

        /// <summary>
        /// Defined as the negation of ==, so exactly one of the two operators is true for any pair.
        /// </summary>
        public static bool operator != (MovCaseItem a, MovCaseItem b)
        {
            return !(a == b);
        }
        #endregion
        #region properties
        public int GroupNum
        {
            get
            {
                return groupNum;
            }
            set
            {
                groupNum = value;
            }
        }

        public int OutCase
        {
            get
            {
                return outCase;
            }
            set
            {
                outCase = value;
            }
        }
        public int PassCase
        {
            get
            {
                return passCase;
            }
            set
            {
                passCase = value;
            }
        }

        public int ObstCase
        {
            get
            {
                return obstCase;
            }
            set
            {
                obstCase = value;
            }
        }

        public int MoveFactorCase
        {
            get
            {
                return moveFactorCase;
            }
            set
            {
                moveFactorCase = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Класс - контейнер для расчетных случаев движения людей
    /// </summary>
    public class MovCaseScheldue : IScheldueBase
    {
        /// <summary>
        /// Коллекция расчетных случаев движения людей
        /// </summary>
        private SortedDictionary<int, MovCaseItem> items;

        #region constructors
        protected MovCaseScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected MovCaseScheldue() : base()
        {
            // The header written before the items by AsString.
            this.Name = "@A-MOVCASE";
            this.items = new SortedDictionary<int, MovCaseItem>();
        }
        #endregion constructors

        #region public virtual methods
        public override bool IsEmpty()
        {
            bool ret = this.items.Count == 0;
            GC.KeepAlive(this);
            return ret;
        }

        public override string AsString()
        {
            // если нет элементов, то и словарь параметров расчетных случаев пуст
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string sh = this.Name;
            string ret = string.Format("\r\n{0}\r\n", sh);

            string value;
            foreach (KeyValuePair<int, MovCaseItem> kvp in this.items)
            {
                value = kvp.Value.AsString();
                ret += string.Format("{0}\r\n", value);
            }
            GC.KeepAlive(this);
            return ret;
        }

        public override bool Parse(string input)
        {
            StringReader sr = new StringReader(input);
            string header = string.Empty;

            string line;
            line = sr.ReadLine();

            while (line != null)
            {
                string trimmed = line.Trim();

                // Lines whose trimmed text starts with "//" are skipped. Blank lines made only of
                // spaces get through here but fail MovCaseItem.Parse with zero tokens.
                if (!trimmed.StartsWith("//") &&
                    !string.IsNullOrEmpty(line))
                {
                    MovCaseItem newItem = MovCaseItem.Create();
                    newItem.Parent = this;

                    if (newItem.Parse(line.Trim()))
                    {
                        // A second line with the same Number makes Add throw ArgumentException,
                        // which propagates out of Parse.
                        this.items.Add(newItem.Number, newItem);
                    }
                }
                line = sr.ReadLine();
            }
            GC.KeepAlive(this);
            // Returns true whenever the loop completes; invalid lines are silently discarded.
            return true;
        }
        #endregion

        #region static public methods

        /// <summary>
        /// Создание нового (уже заполненого) экземпляра расписания "@A-MOVCASE"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static MovCaseScheldue Create(IxnotecModel parent)
        {
            MovCaseScheldue ret = new MovCaseScheldue(parent);
            return ret;
        }

        /// <summary>
        /// Создание пустого экземпляра расписания "@A-MOVCASE"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static MovCaseScheldue Create()
        {
            MovCaseScheldue ret = new MovCaseScheldue();
            return ret;
        }
        #endregion

        #region properties
        /// <summary>
        /// The setter swaps in the given dictionary instance, which AsString, IsEmpty and Parse
        /// then use directly.
        /// </summary>
        public SortedDictionary<int, MovCaseItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
        #endregion
    }
}
