/*
 * Holds the VSHOT section of the flat text format: a heading built from a prefix and an alias, and
 * VShotItem entries keyed by their Number. Parse turns each non-comment line into an item, and
 * AsString writes the heading and each item line in key order.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class VShotScheldue : IScheldueBase
    {
        private string alias_ = "VSHOT";
        private string prefix_ = "A";
        private SortedDictionary<int, VShotItem> items_;
        protected VShotScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected VShotScheldue()
        {
            // Field initializers run before the constructor body, so prefix_ and alias_ are
            // already set here and the name comes out as @A-VSHOT.
            this.Name = String.Format("@{0}-{1}", prefix_, alias_);
            items_ = new SortedDictionary<int, VShotItem>();
        }
        override public bool IsEmpty()
        {
            return items_.Count == 0;
        }
        override public string AsString()
        {
            if (IsEmpty())
                return String.Empty;
            var headInfo = Name;
            string res = String.Format("\r\n{0}\r\n", headInfo);
            foreach (var item in items_)
            {
                string ps = item.Value.AsString();
                string temp = "{0}\r\n";
                res += String.Format(temp, ps);
            }
            return res;
        }
        override public bool Parse(string input)
        {
            System.IO.StringReader strReader = new System.IO.StringReader(input);

            string line = strReader.ReadLine();
            while (line != null)
            {
                string dl = line.Trim();
                if (false == dl.StartsWith("//") &&
                    !String.IsNullOrEmpty(line))
                {
                    var vs = VShotItem.Create();
                    vs.Parent = this;

                    if (vs.Parse(line.Trim()))
                        items_[vs.Number] = vs;

                }
                line = strReader.ReadLine();
            }
            return true;
        }
        public static VShotScheldue Create(IxnotecModel parent)
        {
            return new VShotScheldue(parent);
        }
        public static VShotScheldue Create()
        {
            return new VShotScheldue();
        }
        //------------------------ Properties --------------------
        public SortedDictionary<int, VShotItem> Items { get { return items_; } set { items_ = value; } }
    }
}
