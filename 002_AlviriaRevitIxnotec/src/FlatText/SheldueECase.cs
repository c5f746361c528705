/*
 * Reads and writes the "@A-ECASE" block of the flat text model. ECaseItem turns one line of ten
 * whitespace-separated integers into its fields and back, and ECaseScheldue does the same for a
 * whole block. The schedule splits the block into lines, keeps each accepted item in a dictionary
 * keyed by its Number, and writes the items back under the header in ascending Number order. Each
 * item gets its Parent set to the schedule before it is parsed. The token order written by
 * AsString is the order Parse reads, so the two must change together.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Описание одной строки расиписания "@A-ECASE"
    /// </summary>
    public class ECaseItem : IObjectBase
    {
        /// <summary>
        /// Тип эвакуации (ET_SAFE/ET_DANGER)
        /// </summary>
        private EvacuationType evacType = EvacuationType.ET_SAFE;
        /// <summary>
        /// Номер расчетного случая температуры ГО
        /// </summary>
        private int tCaseNum = 1;
        /// <summary>
        /// Номер расчетного случая мощности очага пожара
        /// </summary>
        private int movCaseNum = 1;
        /// <summary>
        /// Отдельный расчетный случай для функций движения людей
        /// </summary>
        private int movFuncCaseNum = 1;
        /// <summary>
        /// Признак включения в расчет во пламя границы ГО (0/1)
        /// </summary>
        private int includeBorderLayer = 0;
        /// <summary>
        /// Номер расчетного случая параметров движения
        /// </summary>
        private int movFactorCaseNum = 0;
        /// <summary>
        /// Тип расчета местоположения
        /// </summary>
        private PeopleLocationType locationType = PeopleLocationType.PLT_UNIFORM;
        /// <summary>
        /// Номер расчетного случая моментов анализа КЭЭ
        /// </summary>
        private int mtCaseNum = 0;
        /// <summary>
        /// Общий номер расчетного случая КЭЭ для сохранения в файл Пирки и дальнейстей подстановки
        /// </summary>
        private int fCaseNum = 0;
        #region constructors
        /// <summary>
        /// Protected, so instances come from Create. The field initialisers give the defaults:
        /// ET_SAFE, 1 for tCaseNum, movCaseNum and movFuncCaseNum, PLT_UNIFORM, and 0 for the rest.
        /// </summary>
        protected ECaseItem() : base()
        {
        }
        #endregion constructors

        public override string AsString()
        {
            string ret = null;

            object[] param;
            // Token order is Number, evacuation type, tCaseNum, movCaseNum, movFuncCaseNum,
            // includeBorderLayer, location type, mtCaseNum, movFactorCaseNum, fCaseNum.
            // movFactorCaseNum goes out ninth although it is declared before locationType. Enums
            // are written as their integer values.
            param = new object[]{
                this.Number,
                (int)this.evacType,

                this.tCaseNum,
                this.movCaseNum,
                this.movFuncCaseNum,
                this.includeBorderLayer,
                (int)this.locationType,
                this.mtCaseNum,
                this.movFactorCaseNum,
                this.fCaseNum};

            // The format leaves a trailing space after the tenth value. The Trim below removes it
            // once AppendNameComment, which gets ret by reference, has extended the line.
            ret = string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} ",
                param);


            this.AppendNameComment(ref ret);
            string trimmed = ret.Trim();
            // KeepAlive only keeps this instance reachable up to here and does not change the
            // returned text.
            GC.KeepAlive(this);
            return trimmed;
        }

        public override bool Parse(string input)
        {
            // ParseNameComment takes input by reference and runs before the split, so only what it
            // leaves in input is tokenised.
            this.ParseNameComment(ref input);

            // With RemoveEmptyEntries, any run of spaces and tabs acts as one separator, so "3
            // 0\t1" gives three tokens.
            string[] args = input.Split(new string[2] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            // Ten tokens are required and any after the tenth are ignored. A shorter line, such as
            // a bare "@A-ECASE" header, returns false without touching the fields.
            if (args.Length >= 10)
            {
                // A non-numeric or out-of-Int32-range token makes int.Parse throw, which is caught
                // and turned into false. Fields assigned before that token keep their new values.
                try
                {
                    int a = 0;
                    this.Number = int.Parse(args[a]);
                    a++;
                    this.evacType = (EvacuationType)int.Parse(args[a]);

                    a++;
                    this.tCaseNum = int.Parse(args[a]);
                    a++;
                    this.movCaseNum = int.Parse(args[a]);
                    a++;
                    this.movFuncCaseNum = int.Parse(args[a]);
                    a++;
                    this.includeBorderLayer = int.Parse(args[a]);

                    a++;
                    this.locationType = (PeopleLocationType)int.Parse(args[a]);
                    a++;
                    this.mtCaseNum = int.Parse(args[a]);

                    a++;
                    this.movFactorCaseNum = int.Parse(args[a]);

                    a++;
                    // For "3 1 2 4 1 0 0 5 6 7" the result is Number 3, tCaseNum 2, movCaseNum 4,
                    // movFuncCaseNum 1, includeBorderLayer 0, mtCaseNum 5, movFactorCaseNum 6 and
                    // fCaseNum 7.
                    this.fCaseNum = int.Parse(args[a]);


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
        /// Sets only the evacuation type and three case numbers; Number and Parent are not set
        /// here. Note that movcaseNum comes before tcaseNum in the argument list.
        /// </summary>
        public static ECaseItem Create(EvacuationType evacType,
            int movcaseNum, int tcaseNum, double fcaseNum)
        {
            ECaseItem ret = new ECaseItem();
            ret.evacType = evacType;

            ret.tCaseNum = tcaseNum;
            ret.movCaseNum = movcaseNum;
            // The cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
            ret.fCaseNum = (int)fcaseNum;

            return ret;
        }

        public static ECaseItem Create()
        {
            ECaseItem ret = new ECaseItem();
            return ret;
        }
        #endregion

        #region properties
        public EvacuationType EvacType
        {
            get
            {
                return evacType;
            }
            set
            {
                evacType = value;
            }
        }

        public int TCaseNum
        {
            get
            {
                return tCaseNum;
            }
            set
            {
                tCaseNum = value;
            }
        }
        public int MovCaseNum
        {
            get
            {
                return movCaseNum;
            }
            set
            {
                movCaseNum = value;
            }
        }

        public int MovFuncCaseNum
        {
            get
            {
                return movFuncCaseNum;
            }
            set
            {
                movFuncCaseNum = value;
            }
        }

        public int IncludeBorderLayer
        {
            get
            {
                return includeBorderLayer;
            }
            set
            {
                includeBorderLayer = value;
            }
        }

        public int MovFactorCaseNum
        {
            get
            {
                return movFactorCaseNum;
            }
            set
            {
                movFactorCaseNum = value;
            }
        }

        public PeopleLocationType LocationType
        {
            get
            {
                return locationType;
            }
            set
            {
                locationType = value;
            }
        }

        public int MTCaseNum
        {
            get
            {
                return mtCaseNum;
            }
            set
            {
                mtCaseNum = value;
            }
        }

        public int FCaseNum
        {
            get
            {
                return fCaseNum;
            }
            set
            {
                fCaseNum = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Класс - контейнер для время-адаптивных(и не только) расчетных случаев КЭЭ
    /// </summary>
    public class ECaseScheldue : IScheldueBase
    {
        /// <summary>
        /// Коллекция расчетных случаев КЭЭ (время-адаптивных)
        /// </summary>
        private SortedDictionary<int, ECaseItem> items;

        #region constructors
        protected ECaseScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected ECaseScheldue() : base()
        {
            this.Name = "@A-ECASE";
            // The sorted dictionary orders items by Number, which fixes the output order of
            // AsString.
            this.items = new SortedDictionary<int, ECaseItem>();
        }
        #endregion constructors

        #region public virtual methods
        public override bool IsEmpty()
        {
            bool ret = this.items.Count == 0;
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Output is CRLF, the header, CRLF, then each item line followed by CRLF. Items 1 and 2
        /// give "\r\n@A-ECASE\r\n&lt;item 1&gt;\r\n&lt;item 2&gt;\r\n".
        /// </summary>
        public override string AsString()
        {
            // если нет элементов, то и словарь параметров расчетных случаев пуст
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                // An empty schedule produces no header either, so the block drops out of the
                // output entirely.
                return string.Empty;
            }

            string sh = this.Name;
            string ret = string.Format("\r\n{0}\r\n", sh);

            string value;
            foreach (KeyValuePair<int, ECaseItem> kvp in this.items)
            {
                value = kvp.Value.AsString();
                ret += string.Format("{0}\r\n", value);
            }
            GC.KeepAlive(this);
            return ret;
        }

        public override bool Parse(string input)
        {
            // Existing items are dropped first, so afterwards the schedule holds only lines from
            // this input.
            this.items.Clear();

            StringReader sr = new StringReader(input);
            string header = string.Empty;

            string line;
            line = sr.ReadLine();

            while (line != null)
            {
                string trimmed = line.Trim();

                // Lines whose trimmed text starts with "//" are skipped. The empty test looks at
                // the untrimmed line, so a whitespace-only line reaches ECaseItem.Parse, gives
                // zero tokens and is rejected there.
                if (!trimmed.StartsWith("//") &&
                    !string.IsNullOrEmpty(line))
                {
                    ECaseItem newItem = ECaseItem.Create();
                    newItem.Parent = this;

                    if (newItem.Parse(line.Trim()))
                    {
                        // Add throws ArgumentException when two lines share a Number. It is not
                        // caught here, so it leaves Parse with the earlier items already stored.
                        this.items.Add(newItem.Number, newItem);
                    }
                }
                line = sr.ReadLine();
            }
            GC.KeepAlive(this);
            // Returns true whenever the loop completes; rejected lines are simply left out.
            return true;
        }
        #endregion

        #region static public methods

        /// <summary>
        /// Создание нового (уже заполненого) экземпляра расписания "@A-ECASE"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static ECaseScheldue Create(IxnotecModel parent)
        {
            ECaseScheldue ret = new ECaseScheldue(parent);
            return ret;
        }

        /// <summary>
        /// Создание пустого экземпляра расписания "@A-ECASE"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static ECaseScheldue Create()
        {
            ECaseScheldue ret = new ECaseScheldue();
            return ret;
        }
        #endregion
        #region properties

        public SortedDictionary<int, ECaseItem> Items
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
