/*
 * Reads and writes value blocks whose header is "@R" plus the model number, then "OVALUE", then
 * case, object type and type. Each data line becomes an OValueItem holding an object number, a
 * time and a row of floating-point values. OValueScheldue.Parse splits its block into lines and
 * delegates each line to OValueItem.Parse, numbering accepted items 1, 2, 3 in file order.
 * AsString reverses this: a header line from Name, then each item's line. GetMinMax scans every
 * value of every item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class OValueItem : IObjectBase
    {
        //評価対象物番号
        private int _No;

        //温度判定に使用する時間
        private int _time;

        //各温度値
        private List<double> _values;

        protected OValueItem()
        {
            // -1 marks an item that has not been filled by Parse or Create.
            _No = -1;
            _time = -1;
            _values = new List<double>();
        }

        #region オーバーライド
        /// <summary>
        /// Output has the form "No time v1 v2 ..." with values in en-US format, so the decimal
        /// separator is a dot whatever the current culture. The name comment is appended before the
        /// trailing space is trimmed.
        /// </summary>
        public override string AsString()
        {
            string strW = null;

            strW = string.Format("{0} {1} ", _No, _time);
            foreach (double val in _values)
            {
                string strX = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} ", val);
                strW = strW + strX;
            }
            AppendNameComment(ref strW);

            return strW.Trim();
        }

        public override bool Parse(string input)
        {
            // The name comment is stripped from the input first, so only numeric tokens remain for
            // the split.
            ParseNameComment(ref input);

            int num = 0;
            string[] strArrays = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least three tokens are needed, meaning one or more values. For example, "3 60
            // 120.5 130" gives No 3, time 60 and values [120.5, 130], while "3 60" returns false.
            if (strArrays.Length > 2)
            {
                try
                {
                    num = 0;
                    // If a token fails to parse, the catch returns false. Fields assigned before
                    // the failing token keep their new values.
                    _No = int.Parse(strArrays[0]);
                    num = 1;
                    _time = int.Parse(strArrays[1]);
                    num = 2;
                    _values.Clear();
                    while (num < strArrays.Length)
                    {
                        // The values are read with the same en-US culture that AsString writes
                        // with, so the text round-trips.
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

        public static OValueItem Create(int objectNum, int time, List<double> values)
        {
            // The given list is stored as is, so later changes made by the caller show up in this
            // item.
            return new OValueItem()
            {
                _No = objectNum,
                _time = time,
                _values = values
            };

        }

        public static OValueItem Create()
        {
            return new OValueItem();
        }

        #region プロパティ
        public int ObjectNum
        {
            get { return _No; }
            set { _No = value; }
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

    public class OValueScheldue : IScheldueBase
    {
        //設計モデリング番号を有します
        //@D2-OVALUE-1-1 など
        private int _mdl;
        //物体タイプ
        private int _objType;
        //ケース
        private int _case;
        //目的：耐火？コーナーロス？避難安全？
        private int _type;
        //パターン（避難安全のアスキー地図パターン）
        private int _ptn;

        private SortedDictionary<int, OValueItem> _items;


        #region コンストラクタ
        protected OValueScheldue(int modeling, int objType, int caseNum, int type,
            IxnotecModel parent) : this()
        {
            Parent = parent;
            _mdl = modeling;
            _case = caseNum;
            _objType = objType;
            _type = type;
            // The arguments are passed as modeling, case, type, objType, but the placeholders
            // print objType before type. For example, modeling 2, objType 5, case 1 and type 3
            // give "@R02-OVALUE-1-5-3". The pattern number is not part of the name.
            Name = string.Format("@R{0:00}-OVALUE-{1}-{3}-{2}",
                            modeling, _case, _type, _objType);
        }

        protected OValueScheldue() : base()
        {
            _mdl = 1;
            _case = 1;
            _objType = 1;
            _type = 1;
            // -1 means no pattern has been read. The parameterised constructor keeps this value
            // through this().
            _ptn = -1;
            Name = string.Format("@R{0:00}-OVALUE-{1}-{3}-{2}",
                            1, _case, _type, _objType);
            _items = new SortedDictionary<int, OValueItem>();
        }
        #endregion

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
            OValueItem item = null;

            str = sr.ReadLine();

            while (str != null)
            {
                string str2 = "//";
                if (!str.Trim().StartsWith(str2) && !string.IsNullOrEmpty(str))
                {
                    item = OValueItem.Create();
                    item.Parent = this;
                    if (item.Parse(str.Trim()))
                    {
                        // Items are renumbered 1..n in the order they are accepted, so the
                        // dictionary keys never collide and any number written in the text is not
                        // used as the key.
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
            // The header splits on '-' into prefix, "OVALUE", case, object type and type. Only a
            // prefix starting with lowercase "@r" sets the model number, and every int.Parse here
            // throws on a non-numeric segment.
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
                _objType = int.Parse(strArrays[3]);
            }
            if (strArrays.Length >= 5)
            {
                str = strArrays[4].Trim();
                // A last segment longer than four characters holds a three-digit type followed by
                // the pattern. For example, "10012" gives type 100 and pattern 12, while "3" gives
                // type 3 and leaves the pattern unchanged.
                if (str.Length > 4)
                {
                    _type = int.Parse(str.Substring(0, 3));
                    _ptn = int.Parse(str.Substring(3));
                }
                else
                {
                    _type = int.Parse(str);
                }
            }
            return true;
        }
        #endregion

        #region その他メソッド
        public Tuple<double, double> GetMinMax()
        {
            // With no items, or no values in any item, the result is (double.MaxValue,
            // double.MinValue), so min is greater than max.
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
        #endregion

        public static OValueScheldue Create(int modeling, int objType, int caseNum, int type,
            IxnotecModel parent)
        {
            return new OValueScheldue(modeling, objType, caseNum, type, parent);
        }

        public static OValueScheldue Create()
        {
            return new OValueScheldue();
        }

        #region プロパティ
        public int Modeling
        {
            get { return _mdl; }
            set { _mdl = value; }
        }

        public int ObjectType
        {
            get { return _objType; }
            set { _objType = value; }
        }

        public int Case
        {
            get { return _case; }
            set { _case = value; }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int NumberInGroup
        {
            get { return _ptn; }
            set { _ptn = value; }
        }

        public SortedDictionary<int, OValueItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        #endregion
    }
}
