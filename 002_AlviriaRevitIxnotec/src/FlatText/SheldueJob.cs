/*
 * Reads and writes the "@P-JOB" block. Job holds one line made of a Number, a dump mode, a job
 * type and any number of floating-point parameters. JobScheldue collects parsed Jobs keyed by
 * Number and writes them back under the header in ascending Number order. Doubles are read and
 * written with the en-US culture, so the decimal separator is a point regardless of the machine's
 * regional settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Описание одной строки расиписания "@P-JOB"
    /// </summary>
    public class Job : IObjectBase
    {
        /// <summary>
        /// Режим осреднения при выводе множественных результатов расчета
        /// </summary>
        private JobDumpType dumpType;

        /// <summary>
        /// Тип задачи
        /// </summary>
        private JobType type;

        /// <summary>
        /// Параметры (состоит из последовательности чисел плавающей точкой)
        /// </summary>
        private List<double> data;

        #region constructors
        protected Job() : base()
        {
            // Defaults are the average-results dump mode, the default job type and an empty
            // parameter list.
            this.dumpType = JobDumpType.JDT_AVERAGE_RESULTS;
            this.type = JobType.JT_DEFAULT;
            this.data = new List<double>();
        }
        #endregion constructors

        public override string AsString()
        {
            string ret = null;
            // The three integers come first; each parameter then adds its value and a space, and
            // the final Trim removes the last space.
            ret = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} {2} ", this.Number, (int)this.dumpType, (int)this.type);
            foreach (double dbl in this.data)
            {
                string param;
                // The 0.### format keeps at most three decimals and drops trailing zeros: 2.5
                // gives "2.5", 3.0 gives "3", and 1.23456 gives "1.235". A value read back from
                // this output can therefore differ from the stored one.
                param = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", dbl);
                ret += param;
            }

            this.AppendNameComment(ref ret);
            string trimmed = ret.Trim();
            GC.KeepAlive(this);
            return trimmed;
        }

        public override bool Parse(string input)
        {
            this.ParseNameComment(ref input);

            string[] args = input.Split(new string[2] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

            // At least three tokens are needed. Exactly three parse as a job with no parameters,
            // while a lone "@P-JOB" header is rejected.
            if (args.Length > 2)
            {
                try
                {
                    int a = 0;
                    this.Number = int.Parse(args[a]);
                    a++;

                    this.dumpType = (JobDumpType)int.Parse(args[a]);
                    a++;
                    this.type = (JobType)int.Parse(args[a]);
                    a++;

                    // Every token after the third is a parameter. For "4 0 1 2.5 1e3" the
                    // parameters are 2.5 and 1000, because NumberStyles.Float accepts exponents.
                    // "1,000" has a thousands separator that Float does not allow, so it throws
                    // and Parse returns false.
                    int size = args.Length - a;
                    for (int i = 0; i < size; i++)
                    {
                        this.data.Add(double.Parse(args[a], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US")));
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

        #region public static methods
        public static Job Create(JobDumpType dumpType,
            JobType type, List<double> @params)
        {
            Job ret = new Job();
            ret.dumpType = dumpType;
            ret.type = type;
            // The caller's list is stored as the same instance, so later changes to it show up in
            // AsString.
            ret.data = @params;
            return ret;
        }

        /// <summary>
        /// The parameter list stays as the empty one made by the constructor.
        /// </summary>
        public static Job Create(JobDumpType dumpType, JobType type)
        {
            Job ret = new Job();
            ret.dumpType = dumpType;
            ret.type = type;
            return ret;
        }

        public static Job Create()
        {
            Job ret = new Job();
            return ret;
        }
        #endregion

        #region properties

        public JobDumpType DumpType
        {
            get
            {
                return dumpType;
            }
            set
            {
                dumpType = value;
            }
        }

        public JobType Type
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

        public List<double> Params
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Класс - контейнер для объектов с параметрами задач IXNOTEC
    /// </summary>
    public class JobScheldue : IScheldueBase
    {
        /// <summary>
        /// Коллекция параметров задач IXNOTEC с параметрами
        /// </summary>
        private SortedDictionary<int, Job> items;

        #region constructors
        protected JobScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected JobScheldue() : base()
        {
            this.Name = "@P-JOB";
            this.items = new SortedDictionary<int, Job>();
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
            // если нет элементов, то и словарь параметров задач пуст
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            string sh = this.Name;
            string ret = string.Format("\r\n{0}\r\n", sh);

            string value;
            foreach (KeyValuePair<int, Job> kvp in this.items)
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

                // Comment lines starting with "//" are skipped. Whitespace-only lines pass this
                // test but give no tokens and are rejected by Job.Parse.
                if (!trimmed.StartsWith("//") &&
                    !string.IsNullOrEmpty(line))
                {
                    Job newItem = Job.Create();
                    newItem.Parent = this;

                    if (newItem.Parse(line.Trim()))
                    {
                        // A repeated Number makes Add throw ArgumentException, which is not caught
                        // in this method.
                        this.items.Add(newItem.Number, newItem);
                    }
                }
                line = sr.ReadLine();
            }
            GC.KeepAlive(this);
            // Returns true whenever the loop completes; lines that fail to parse are dropped
            // without affecting the result.
            return true;
        }
        #endregion

        #region static public methods

        /// <summary>
        /// Создание нового (уже заполненого) экземпляра расписания "@P-JOB"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static JobScheldue Create(IxnotecModel parent)
        {
            JobScheldue ret = new JobScheldue(parent);
            return ret;
        }

        /// <summary>
        /// Создание пустого экземпляра расписания "@P-JOB"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static JobScheldue Create()
        {
            JobScheldue ret = new JobScheldue();
            return ret;
        }
        #endregion
        #region properties

        public SortedDictionary<int, Job> Items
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
