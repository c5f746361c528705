/*
 * Reads and writes value blocks whose header is "@R" plus the model number, "PVALUE", the case and
 * the type. Each data line becomes a PValueItem holding a path-region number, a time and a row of
 * floating-point values. PValueScheldue.Parse numbers the accepted items 1, 2, 3 in file order,
 * and AsString writes them back under the Name header. Lookups find an item by its path-region
 * number, and GetMinMax gives the value range across all items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class PValueItem : IObjectBase
    {
        //延焼経路番号
        private int _pathReg;
        //温度判定に使用する時間
        private int _time;
        //各温度値
        private List<double> _values;

        protected PValueItem()
        {
            // -1 marks an item that has not been filled by Parse or Create.
            _pathReg = -1;
            _time = -1;
            _values = new List<double>();
        }

        #region オーバーライド
        public override string AsString()
        {
            string str = null;

            // The line is written as "pathReg time v1 v2 ..." with en-US formatting, so decimals
            // always use a dot. The name comment is appended before the final trim.
            str = string.Format("{0} {1} ", _pathReg, _time);
            foreach (double str2 in _values)
            {
                string str3 = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} ", str2);
                str = str + str3;
            }
            AppendNameComment(ref str);

            return str.Trim();
        }

        public override bool Parse(string input)
        {
            // The name comment is removed first, so the split below sees only the numeric tokens.
            ParseNameComment(ref input);

            int num = 0;
            string[] strArrays = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least one value is required. For example, "7 30 95.5" gives pathReg 7, time 30
            // and values [95.5], while a line of two tokens returns false.
            if (strArrays.Length > 2)
            {
                try
                {
                    num = 0;
                    // A parse failure on any token is caught and the method returns false. Fields
                    // set before that token keep their new values.
                    _pathReg = int.Parse(strArrays[0]);
                    num = 1;
                    _time = int.Parse(strArrays[1]);
                    num = 2;
                    _values.Clear();
                    while (num < strArrays.Length)
                    {
                        // Parsed with en-US to match the format AsString writes.
                        _values.Add(double.Parse(strArrays[num], CultureInfo.CreateSpecificCulture("en-US")));
                        num = num + 1;
                    }
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }
        #endregion

        public static PValueItem Create(int pathReg, int time, List<double> values)
        {
            // The caller's list is stored without copying, so it stays shared with the caller.
            return new PValueItem()
            {
                _pathReg = pathReg,
                _time = time,
                _values = values
            };
        }

        public static PValueItem Create()
        {
            return new PValueItem();
        }

        #region プロパティ
        public int PathReg
        {
            get { return _pathReg; }
            set { _pathReg = value; }
        }

        public int Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public List<double> Values
        {
            get { return _values; }
            set { _values = value; }
        }
        #endregion
    }
    public class PValueScheldue : IScheldueBase
    {
        //ケース
        private int _case;
        //設計モデリング番号を有します。
        private int _mdl;
        //目的：耐火？コーナーロス？避難安全？
        private int _type;

        private SortedDictionary<int, PValueItem> _items;

        #region コンストラクタ
        protected PValueScheldue(int modeling, int caseNum, int type,
            IxnotecModel parent) : this()
        {
            Parent = parent;
            _mdl = modeling;
            _case = caseNum;
            _type = type;
            // For example, modeling 2, case 1 and type 3 give "@R02-PVALUE-1-3".
            Name = string.Format("@R{0:00}-PVALUE-{1}-{2}",
                modeling, caseNum, type);
        }

        protected PValueScheldue() : base()
        {
            _mdl = 1;
            _case = 1;
            _type = 1;
            Name = string.Format("@R{0:00}-PVALUE-{1}-{2}",
                1, 1, 1);
            _items = new SortedDictionary<int, PValueItem>();
        }
        #endregion

        public PValueItem GetPValueByPathRegNum(int num)
        {
            // Returns the first item in ascending Number order whose PathReg matches, or null.
            // Path-region numbers are not forced to be unique, so later duplicates cannot be
            // reached here.
            foreach (var kvp in _items)
            {
                if (kvp.Value.PathReg == num)
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        #region オーバーライド
        public override bool IsEmpty()
        {
            return _items.Count == 0;
        }

        public override string AsString()
        {
            if (_items.Count == 0)
            {
                return string.Empty;
            }
            string str = Name;
            string strW = string.Format("\r\n{0}\r\n", str);

            foreach (var kvp in _items)
            {
                string strX = kvp.Value.AsString();
                string strY = "{0}\r\n";
                strW = strW + string.Format(strY, strX);
            }

            return strW;
        }

        public override bool Parse(string input)
        {
            StringReader sr = new StringReader(input);
            string str = null;
            PValueItem item = null;

            str = sr.ReadLine();
            while (str != null)
            {
                string str2 = "//";
                if (!str.Trim().StartsWith(str2) && !string.IsNullOrEmpty(str))
                {
                    item = PValueItem.Create();
                    item.Parent = this;
                    if (item.Parse(str.Trim()))
                    {
                        // Keys are assigned from the running count, so they run 1..n regardless of
                        // the path-region numbers in the text.
                        item.Number = _items.Count + 1;
                        _items.Add(item.Number, item);
                    }
                }
                str = sr.ReadLine();
            }

            return true;
        }

        public virtual bool ParseName(string input)
        {
            Name = input.ToUpper();
            string[] strArrays = input.Split(new char[] { '-' });
            string str;
            // The header splits on '-' into prefix, "PVALUE", case and type. Only a lowercase "@r"
            // prefix sets the model number, missing segments leave the current values unchanged,
            // and a non-numeric segment makes int.Parse throw.
            if (strArrays.Length > 1 && strArrays[0].StartsWith("@r"))
            {
                str = strArrays[0];
                _mdl = int.Parse(str.Substring(2));
            }
            if (strArrays.Length >= 3)
            {
                _case = int.Parse(strArrays[2]);
            }
            if (strArrays.Length >= 4)
            {
                _type = int.Parse(strArrays[3]);
            }
            return true;

        }

        #endregion

        #region その他メソッド
        public Tuple<double, double> GetMinMax()
        {
            // If there are no values at all, the pair stays (double.MaxValue, double.MinValue), so
            // callers see min greater than max.
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (var kvp in _items)
            {
                foreach (double val in kvp.Value.Values)
                {
                    if (min > val) { min = val; }
                    if (max < val) { max = val; }
                }
            }

            return Tuple.Create<double, double>(min, max);
        }

        public List<double> GetRegionValues(int regionNum)
        {
            PValueItem item = GetPValueByPathRegNum(regionNum);
            if (item == null)
            {
                // A missing region gives a new empty list instead of null, so callers can iterate
                // without a null check.
                return new List<double>();
            }
            // This is the item's own list, so changes made to it alter the stored values.
            return item.Values;
        }
        #endregion

        public static PValueScheldue Create(int modeling, int caseNum, int type,
            IxnotecModel parent)
        {
            return new PValueScheldue(modeling, caseNum, type, parent);
        }

        public static PValueScheldue Create()
        {
            return new PValueScheldue();
        }

        #region プロパティ
        public int Case
        {
            get { return _case; }
            set { _case = value; }
        }

        public int Modeling
        {
            get { return _mdl; }
            set { _mdl = value; }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public SortedDictionary<int, PValueItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        #endregion
    }

}
