/*
 * Reads and writes the "@A-REF" block, whose lines vary in length. RefItem reads four leading
 * integers, then a run of non-zero value-type codes ended by a 0, then five more integers, then
 * any number of floating-point control values. It writes them back in the same layout, inserting
 * the 0 terminator itself. RefScheldue splits a block into lines, keeps accepted items keyed by
 * Number, and writes them back under the header in ascending Number order. Numbers are formatted
 * and parsed with the en-US culture.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Описание одной строки расиписания "@A-REF"
    /// </summary>
    public class RefItem : IObjectBase
    {
        #region private attributes
        /// <summary>
        /// Тип ссылочной точки
        /// </summary>
        private ReferenceType type;

        /// <summary>
        /// Тип расчета пожара
        /// </summary>
        private FireCalculationType fireType;

        /// <summary>
        /// Расчетный случай
        /// </summary>
        private int fcase;

        /// <summary>
        /// Перечень параметров в посл.месте (CP/CD/Tings)
        /// </summary>
        private List<int> valueTypes;

        /// <summary>
        /// Тип расчета объема
        /// </summary>
        private VolumeCalculationType volumeType;

        /// <summary>
        /// Тип расчета времени
        /// </summary>
        private TimeCalculationType timeType;

        /// <summary>
        /// Номер точки для записи в базу
        /// </summary>
        private int punkt;

        /// <summary>
        /// Временной период
        /// </summary>
        private int timePeriod;

        /// <summary>
        /// Символ параметра при задании задачи на определения времени достижения погасания
        /// </summary>
        private int controlValueSymbol;

        /// <summary>
        /// Значения при задании задачи на определения времени достижения погасания
        /// </summary>
        private List<double> controlValues;
        #endregion

        #region constructors
        /// <summary>
        /// punkt, timePeriod and controlValueSymbol start at -1, and both lists start empty.
        /// </summary>
        protected RefItem() : base()
        {
            this.type = ReferenceType.RT_NO_CONTROL_VALUE_ONE;
            this.fireType = FireCalculationType.FCT_FIRE_FACTOR_DYNAMIC;
            this.fcase = 0;
            this.valueTypes = new List<int>();
            this.volumeType = VolumeCalculationType.VCT_AVERAGE;
            this.timeType = TimeCalculationType.TCT_AVERAGE;
            this.punkt = -1;
            this.timePeriod = -1;
            this.controlValueSymbol = -1;
            this.controlValues = new List<double>();
        }
        #endregion constructors

        public override string AsString()
        {
            string ret = null;
            object[] param;
            param = new object[]{
                this.Number,
                (int)this.type,
                (int)this.fireType,
                this.fcase};
            // Number, reference type, fire calculation type and fcase come first, each followed by
            // a space.
            ret = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} {2} {3} ", param);

            // A value-type code of 0 would be read back as the terminator written after this loop,
            // so only non-zero codes survive writing and reading back.
            foreach (int n in this.valueTypes)
            {
                string subparam;
                subparam = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} ", n);
                ret += subparam;
            }
            param = new object[]{
            (int)this.volumeType,
            (int)this.timeType,
            this.punkt,
            this.timePeriod,
            this.controlValueSymbol,
            };
            // The literal 0 closes the value-type list; Parse depends on it to know where the list
            // ends and the volume type begins.
            ret += string.Format(CultureInfo.CreateSpecificCulture("en-US"), "0 {0} {1} {2} {3} {4} ", param);
            foreach (double dbl in this.controlValues)
            {
                string subparam;
                // Control values keep at most three decimals, so 12.34567 is written as "12.346"
                // and 20.0 as "20".
                subparam = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", dbl);
                ret += subparam;
            }

            this.AppendNameComment(ref ret);
            string trimmed = ret.Trim();
            GC.KeepAlive(this);
            return trimmed;
        }

        public override bool Parse(string input)
        {
            // ParseNameComment may change input through the reference before the numeric tokens
            // are split.
            this.ParseNameComment(ref input);

            string[] args = input.Split(new string[2] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            // The shortest line that completes has ten tokens: four leading values, the 0, and
            // five more. A nine-token line passes this check but runs out of tokens inside the try
            // and returns false.
            if (args.Length >= 9)
            {
                try
                {
                    int a = 0;
                    this.Number = int.Parse(args[a]);
                    a++;
                    this.type = (ReferenceType)int.Parse(args[a]);
                    a++;
                    this.fireType = (FireCalculationType)int.Parse(args[a]);
                    a++;
                    this.fcase = int.Parse(args[a]);
                    a++;

                    this.valueTypes.Clear();
                    // Codes are read until the first 0 or the end of the tokens. A non-integer
                    // token throws here and makes Parse return false.
                    while (a < args.Length && int.Parse(args[a]) != 0)
                    {
                        this.valueTypes.Add(int.Parse(args[a]));
                        a++;
                    }
                    // When no 0 was found, a now points past the last token, so the next int.Parse
                    // throws and the line is rejected.
                    a++; // the 0 after the value types

                    this.volumeType = (VolumeCalculationType)int.Parse(args[a]); a++;
                    this.timeType = (TimeCalculationType)int.Parse(args[a]); a++;
                    this.punkt = int.Parse(args[a]); a++;
                    this.timePeriod = int.Parse(args[a]); a++;
                    // For "2 1 0 5 3 4 0 1 0 7 -1 -1 20.5 30" the result is Number 2, fcase 5,
                    // value types 3 and 4, punkt 7, timePeriod -1, controlValueSymbol -1 and
                    // control values 20.5 and 30.
                    this.controlValueSymbol = int.Parse(args[a]); a++;

                    // Every remaining token is a control value; NumberStyles.Float accepts a sign,
                    // a decimal point and an exponent, but not thousands separators.
                    while (a < args.Length)
                    {
                        this.controlValues.Add(double.Parse(args[a], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US")));
                        a++;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Создание нового пустого(уже заполенного) экземпляра задачи раиписания "@A-REF"
        /// </summary>
        /// <returns>экземпляр задачи</returns>
        public static RefItem Create()
        {
            // The item carries the constructor defaults; its Number and Parent are set later, as
            // RefScheldue.Parse does.
            RefItem ret = new RefItem();
            return ret;
        }
        #region properties

        public ReferenceType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public FireCalculationType FireType
        {
            get
            {
                return fireType;
            }
            set
            {
                fireType = value;
            }
        }

        public int Case
        {
            get
            {
                return fcase;
            }
            set
            {
                fcase = value;
            }
        }
        /// <summary>
        /// The setter stores the given list instance. AsString writes each entry before the 0
        /// terminator.
        /// </summary>
        public List<int> ValueTypes
        {
            get
            {
                return valueTypes;
            }
            set
            {
                valueTypes = value;
            }
        }
        public VolumeCalculationType VolumeType
        {
            get
            {
                return volumeType;
            }
            set
            {
                volumeType = value;
            }
        }

        public TimeCalculationType TimeType
        {
            get
            {
                return timeType;
            }
            set
            {
                timeType = value;
            }
        }

        public int Punkt
        {
            get
            {
                return punkt;
            }
            set
            {
                punkt = value;
            }
        }

        public int TimePeriod
        {
            get
            {
                return timePeriod;
            }
            set
            {
                timePeriod = value;
            }
        }

        public int ControlValueSymbol
        {
            get
            {
                return controlValueSymbol;
            }
            set
            {
                controlValueSymbol = value;
            }
        }


        public List<double> ControlValues
        {
            get
            {
                return controlValues;
            }
            set
            {
                controlValues = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Класс - контейнер для объектов с параметрами Исходных данных проекта IXNOTEC
    /// </summary>
    public class RefScheldue : IScheldueBase
    {
        /// <summary>
        /// Коллекция параметров исходных данных IXNOTEC
        /// </summary>
        private SortedDictionary<int, RefItem> items;

        #region constructors
        protected RefScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected RefScheldue() : base()
        {
            this.Name = "@A-REF";
            this.items = new SortedDictionary<int, RefItem>();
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
            // если нет элементов, то и словарь задачт пустой
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string sh = this.Name;
            string ret = string.Format("\r\n{0}\r\n", sh);

            string value;
            foreach (KeyValuePair<int, RefItem> kvp in this.items)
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

                // Lines whose trimmed text starts with "//" are skipped. Whitespace-only lines
                // reach RefItem.Parse and are rejected there with zero tokens, as is the header
                // line.
                if (!trimmed.StartsWith("//") &&
                    !string.IsNullOrEmpty(line))
                {
                    RefItem newItem = RefItem.Create();
                    newItem.Parent = this;

                    if (newItem.Parse(line.Trim()))
                    {
                        // Items are keyed by the parsed Number. A repeated Number makes Add throw
                        // ArgumentException, which leaves Parse uncaught.
                        this.items.Add(newItem.Number, newItem);
                    }
                }
                line = sr.ReadLine();
            }
            GC.KeepAlive(this);
            // Returns true whenever the loop completes; lines RefItem.Parse rejects are dropped.
            return true;
        }
        #endregion

        #region static public methods

        /// <summary>
        /// Создание нового (уже заполненого) экземпляра расписания "@A-REF"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static RefScheldue Create(IxnotecModel parent)
        {
            RefScheldue ret = new RefScheldue(parent);
            return ret;
        }

        /// <summary>
        /// Создание пустого экземпляра расписания "@A-REF"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static RefScheldue Create()
        {
            RefScheldue ret = new RefScheldue();
            return ret;
        }
        #endregion
        #region properties

        public SortedDictionary<int, RefItem> Items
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
