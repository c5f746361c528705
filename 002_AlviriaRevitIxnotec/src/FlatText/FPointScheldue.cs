/*
 * Holds one design model's point list and converts it to and from a flat text block. Parse turns
 * each data line into a Point and stores it under that point's own Number. AsString writes Name as
 * a header, then one line per point in ascending Number order. ParseName recovers the model number
 * from a header line.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class FPointScheldue : IScheldueBase
    {
        //設計モデリング番号を有します。
        //@D2-FPOINT など
        private int _mdl;
        /// <summary>
        /// Keyed by each point's Number, so output order follows point numbers and not input order.
        /// </summary>
        private SortedDictionary<int, Point> _points;

        protected FPointScheldue(int modeling, IxnotecModel parent) : this()
        {
            Parent = parent;
            _mdl = modeling;
            // The model number is padded to two digits: modeling 2 gives "@D02-FPOINT".
            Name = string.Format("@D{0:00}-FPOINT", modeling);
        }

        protected FPointScheldue()
        {
            _mdl = 1;
            Name = string.Format("@D{0:00}-FPOINT", 1);
            _points = new SortedDictionary<int, Point>();
        }

        #region オーバーライド
        public override bool IsEmpty()
        {
            return _points.Count == 0;
        }

        public override string AsString()
        {
            // An empty schedule writes nothing at all, not even its header line.
            if (_points.Count == 0)
            {
                return string.Empty;
            }
            string str = Name;
            string strW = string.Format("\r\n{0}\r\n", str);

            foreach (var kvp in _points)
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
            Point point = null;

            str = sr.ReadLine();
            while (str != null)
            {
                string str2 = "//";
                // Lines that start with "//" after trimming are skipped, and so are empty lines.
                // Every other line is trimmed before it is parsed.
                if (!str.Trim().StartsWith(str2) && !string.IsNullOrEmpty(str))
                {
                    point = Point.Create();
                    point.Parent = this;
                    if (point.Parse(str.Trim()))
                    {
                        // SortedDictionary.Add throws ArgumentException when two lines give the
                        // same Number, and that exception is not caught here. Lines whose parse
                        // fails are dropped without notice.
                        _points.Add(point.Number, point);
                    }
                }
                str = sr.ReadLine();
            }

            return true;
        }

        public virtual bool ParseName(string input)
        {
            // Name stores the upper-cased input, but the prefix test below uses the input as
            // given. So the model number is read only when the first segment starts with lowercase
            // "@d", and int.Parse throws if the rest of that segment is not numeric.
            Name = input.ToUpper();
            string[] splitted = input.Split(new char[] { '-' });
            if (splitted.Length > 1 && splitted[0].StartsWith("@d"))
            {
                string str = splitted[0];
                _mdl = int.Parse(str.Substring(2));
            }
            return true;
        }
        #endregion
        public static FPointScheldue Create(int caseNum,
            IxnotecModel parent)
        {
            // The argument is stored as the model number.
            return new FPointScheldue(caseNum, parent);
        }

        public static FPointScheldue Create()
        {
            return new FPointScheldue();
        }

        #region プロパティ
        public int Modeling
        {
            get { return _mdl; }
            set { _mdl = value; }
        }

        public SortedDictionary<int, Point> Items
        {
            get { return _points; }
            set { _points = value; }
        }
        #endregion
    }
}
