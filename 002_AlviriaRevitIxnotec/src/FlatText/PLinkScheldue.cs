/*
 * Reads and writes link blocks whose header is "@D" plus the model number, "PLINK", the case and
 * an optional graph number. Parse creates one PLinkItem per data line and numbers the accepted
 * items 1, 2, 3 in file order. AsString writes the header and then each item. ParseName fills in
 * the model, case and graph from a header. The two lookup methods scan the items in key order and
 * return the first match.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class PLinkScheldue : IScheldueBase
    {
        //設計モデリング番号と設計ケースを有します
        //@D2-PLINK-2 など
        private int _mdl;
        private int _case;
        /// <summary>
        /// 0 means no graph segment. Only a graph greater than zero adds a suffix to Name.
        /// </summary>
        private int _graph;
        private SortedDictionary<int, PLinkItem> _items;

        protected PLinkScheldue(int modeling,
            int caseNum, int graphNum, IxnotecModel parent) : this()
        {
            Parent = parent;
            _mdl = modeling;
            _case = caseNum;
            _graph = graphNum;
            // For example, modeling 2, case 3 and graph 4 give "@D02-PLINK-3-4", while graph 0
            // gives "@D02-PLINK-3".
            Name = string.Format("@D{0:00}-PLINK-{1}",
                modeling, caseNum);
            if (_graph > 0)
            {
                string suffix = string.Format("-{0}", _graph);
                Name = Name + suffix;
            }

        }

        protected PLinkScheldue()
        {
            _mdl = 1;
            _case = 1;
            _graph = 0;
            Name = string.Format("@D{0:00}-PLINK-{1}",
                1, 1);
            _items = new SortedDictionary<int, PLinkItem>();
        }

        public PLinkItem GetPLinkByRegionNum(int regionNum)
        {
            // This is a linear scan over the items in ascending Number order. If several items
            // list the region, the one with the lowest Number is returned, and null is returned
            // when none does.
            foreach (var kvp in _items)
            {
                if (kvp.Value.PathRegs.Contains(regionNum))
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        public PLinkItem GetPLinkByObjectTypeAndNum(int objectNum, LinkObjectType objectType)
        {
            foreach (var kvp in _items)
            {
                // Both the object number and the type must match. A missing match returns null
                // rather than throwing.
                if (kvp.Value.ObjectNum == objectNum &&
                    kvp.Value.Type == objectType)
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
            // An empty schedule writes nothing, not even the header.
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
            PLinkItem item = null;

            str = sr.ReadLine();
            while (str != null) {
                string str2 = "//";
                // Trimmed lines starting with "//" and empty lines are skipped.
                if (!str.Trim().StartsWith(str2) && !string.IsNullOrEmpty(str))
                {
                    item = PLinkItem.Create();
                    item.Parent = this;
                    if (item.Parse(str.Trim()))
                    {
                        // The key is assigned here from the count of accepted items, so keys run
                        // 1..n without gaps even when some lines fail to parse.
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
            // Only a prefix starting with lowercase "@d" sets the model number. A header of only
            // three segments leaves the graph number unchanged, and a non-numeric segment makes
            // int.Parse throw.
            if (strArrays.Length > 1 && strArrays[0].StartsWith("@d"))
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
                _graph = int.Parse(strArrays[3]);
            }
            return true;
        }
        #endregion

        public static PLinkScheldue Create(int modeling, int caseNum, int graphNum,
            IxnotecModel parent)
        {
            return new PLinkScheldue(modeling, caseNum, graphNum, parent);
        }
        public static PLinkScheldue Create()
        {
            return new PLinkScheldue();
        }

        #region プロパティ
        public int Modeling
        {
            get { return _mdl; }
            set { _mdl = value; }
        }

        public int Case
        {
            get { return _case; }
            set { _case = value; }
        }

        public int Graph
        {
            get { return _graph; }
            set { _graph = value; }
        }

        public SortedDictionary<int, PLinkItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        #endregion
    }
}
