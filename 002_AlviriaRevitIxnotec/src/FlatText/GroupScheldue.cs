/*
 * Reads and writes three record types of a whitespace-separated flat text format. The first is a
 * group line that lists member numbers for each link-object type, and the second is the section
 * that collects such lines. The third is a class line with a tag, a set of link-object types and
 * optional numeric parameters. Each item's Parse turns one trimmed line into fields, and its
 * AsString turns them back into a single line. The section's Parse gives every non-comment line to
 * a fresh GroupItem and keeps the ones that parse, and its AsString writes a heading and then one
 * item line per entry in ascending key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class GroupItem : IObjectBase
    {
        private int groupType_;
        /// <summary>
        /// Member numbers keyed by link-object type; each list keeps insertion order, and AddMember
        /// keeps repeats out of it.
        /// </summary>
        private Dictionary<LinkObjectType, List<int>> objects_;

        protected GroupItem()
        {
            groupType_ = 0;
            objects_ = new Dictionary<LinkObjectType, List<int>>();
        }
        /// <summary>
        /// Adds the object's Number under its link-object type, creating the list on first use.
        /// Returns false for null, for LOT_UNKNOWN and for a number already listed, so adding the
        /// same object twice leaves one entry.
        /// </summary>
        public bool AddMember(IObjectBase @object)
        {
            if (@object != null && (@object.GetLinkObjectType() != LinkObjectType.LOT_UNKNOWN))
            {
                LinkObjectType lot = @object.GetLinkObjectType();
                if (!objects_.ContainsKey(lot))
                    objects_.Add(lot, new List<int>());
                if (!objects_[lot].Contains(@object.Number))
                {
                    objects_[lot].Add(@object.Number);
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Writes the group type, then for each link-object type its integer value followed by its
        /// member numbers. A 0 goes between consecutive blocks but not after the last, so groupType
        /// 5 with {2: [10, 11], 3: [7]} gives "5 2 10 11 0 3 7" before the name comment. A group
        /// with no blocks yields an empty string, not a line holding only the group type.
        /// </summary>
        override public string AsString()
        {
            string res = null;
            if (objects_.Count == 0)
                return String.Empty;

            res = String.Format("{0} ", groupType_);
            int counter = 0;
            foreach (var item in objects_)
            {
                string temp = String.Format("{0} ", (int)item.Key);
                res += temp;
                foreach (var item1 in item.Value)
                {
                    string temp1 = String.Format("{0} ", item1);
                    res += temp1;
                }
                // counter holds the block index so the separator goes only between blocks; the
                // final Trim removes the trailing space.
                if (objects_.Count > 1 && counter < objects_.Count - 1)
                    res += "0 ";
                ++counter;
            }
            base.AppendNameComment(ref res);
            return res.Trim();
        }
        /// <summary>
        /// Reverses AsString. The first token is the group type, and the next token opens a block
        /// as a link-object type. Tokens after that are members until a 0 closes the block, and the
        /// token after a 0 opens the next block. "5 2 10 11 0 3 7" gives type 5 with {2: [10, 11],
        /// 3: [7]}.
        /// </summary>
        override public bool Parse(string input)
        {
            // ParseNameComment takes input by ref and runs first, so the tokens come from input as
            // it leaves it.
            base.ParseNameComment(ref input);
            string[] strparts = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (strparts.Length >= 3)
            {
                try
                {
                    int k = 0;
                    groupType_ = int.Parse(strparts[k]); ++k;
                    // The clear happens before the loop, so a later token that fails to parse
                    // leaves groupType_ and the blocks read so far in place while Parse returns
                    // false.
                    objects_.Clear();
                    int val = 0;
                    bool newLOT = true;
                    LinkObjectType lot = LinkObjectType.LOT_UNKNOWN;
                    while (k < strparts.Length)
                    {
                        val = int.Parse(strparts[k]); ++k;
                        if (newLOT)
                        {
                            lot = (LinkObjectType)val;
                            // A link-object type that appears again after a 0 adds to its existing
                            // list rather than replacing it.
                            if (!objects_.ContainsKey((LinkObjectType)val))
                                objects_.Add((LinkObjectType)val, new List<int>());
                            newLOT = false;
                        }
                        else
                        {
                            // A 0 never becomes a member; it only makes the next token a
                            // link-object type again.
                            if (val == 0)
                                newLOT = true;
                            else
                            {
                                objects_[lot].Add(val);
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ) { }
            }
            return false;
        }
        public static GroupItem Create(int groupType)
        {
            GroupItem res = new GroupItem();
            res.groupType_ = groupType;
            return res;
        }
        public static GroupItem Create()
        {
            return new GroupItem();
        }

        public int GroupType { get { return groupType_; } set { groupType_ = value; } }
        public Dictionary<LinkObjectType, List<int>> Objects { get { return objects_; } set { objects_ = value; } }
    }

    public class GroupScheldue : IScheldueBase
    {
        /// <summary>
        /// Groups keyed by the sequence number that Parse assigns, so output follows that order.
        /// </summary>
        private SortedDictionary<int, GroupItem> items_;

        protected GroupScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected GroupScheldue()
        {
            this.Name = "@A-GROUP";
            items_ = new SortedDictionary<int, GroupItem>();
        }
        override public bool IsEmpty()
        {
            return items_.Count == 0;
        }
        /// <summary>
        /// Output is a blank line, the section name, then one CRLF-terminated line per group; an
        /// empty section returns an empty string and so adds nothing.
        /// </summary>
        override public string AsString()
        {
            if (items_.Count == 0)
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
        /// <summary>
        /// Appends to the existing items without clearing them, and always returns true, even when
        /// every line is rejected.
        /// </summary>
        override public bool Parse(string input)
        {
            System.IO.StringReader strReader = new System.IO.StringReader(input);

            string line = strReader.ReadLine();
            while (line != null)
            {
                string dl = line.Trim();
                // Lines whose trimmed text starts with // and empty lines are skipped. A line of
                // only spaces still reaches GroupItem.Parse and is rejected there with zero
                // tokens.
                if (false == dl.StartsWith("//") && !String.IsNullOrEmpty(line))
                {
                    var ts = GroupItem.Create();
                    ts.Parent = this;
                    // Numbers come from the current count, so only accepted lines use one: if the
                    // second of three lines fails, the other two get 1 and 2.
                    ts.Number = items_.Count + 1;
                    if (ts.Parse(line.Trim()))
                        items_.Add(ts.Number, ts);
                }
                line = strReader.ReadLine();
            }

            return true;
        }
        public static GroupScheldue Create(IxnotecModel parent)
        {
            return new GroupScheldue(parent);
        }
        public static GroupScheldue Create()
        {
            return new GroupScheldue();
        }
        public SortedDictionary<int, GroupItem> Items { get { return items_; } set { items_ = value; } }
    }

    public class OClassItem : IObjectBase
    {
        private int tag_;
        private HashSet<LinkObjectType> objectTypes_;
        private List<double> params_;

        protected OClassItem()
        {
            tag_ = 0;
            objectTypes_ = new HashSet<LinkObjectType>();
            params_ = new List<double>();
        }
        /// <summary>
        /// Writes Number and tag, then the link-object type values. Only when parameters exist does
        /// it add a 0 and each parameter in en-US with at most three decimals, so 1.23456 becomes
        /// 1.235 and 2.0 becomes 2. With no parameters no 0 is written, and Parse then reads types
        /// to the end of the line.
        /// </summary>
        override public string AsString()
        {
            String res = null;
            res = String.Format("{0} {1} ",
                Number, tag_);
            string temp;
            foreach (var item in objectTypes_)
            {
                temp = String.Format("{0} ", (int)item);
                res += temp;
            }
            if (params_.Count > 0)
            {
                res += "0 ";
                foreach (var item in params_)
                {
                    string ti = String.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", item);
                    res += ti;
                }
            }
            base.AppendNameComment(ref res);
            return res.Trim();
        }
        /// <summary>
        /// Needs at least Number and tag. Tokens after them are link-object types up to the first
        /// 0, and every token after that 0 is read as an en-US double. "4 9 1 2 0 0.5 3" gives
        /// Number 4, tag 9, types {1, 2} and parameters [0.5, 3]. A token that fails to parse gives
        /// false, with the fields read before it already changed.
        /// </summary>
        override public bool Parse(string input)
        {
            base.ParseNameComment(ref input);
            string[] strparts = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (strparts.Length >= 2)
            {
                try
                {
                    int k = 0;
                    this.Number = int.Parse(strparts[k]); ++k;
                    int val = 0;
                    val = int.Parse(strparts[k]); tag_ = val;
                    ++k;
                    objectTypes_.Clear();
                    while (k < strparts.Length)
                    {
                        val = int.Parse(strparts[k]);; ++k;
                        if (val == 0)
                            break;
                        // The HashSet drops repeated types, and any non-zero integer is cast to
                        // LinkObjectType as it stands.
                        objectTypes_.Add((LinkObjectType)val); ;
                    }

                    params_.Clear();
                    while (k < strparts.Length)
                    {
                        double v = Double.Parse(strparts[k], NumberStyles.Float,
                            CultureInfo.CreateSpecificCulture("en-US")); ++k;
                        params_.Add(v);
                    }
                    return true;
                }
                catch (Exception ) { }
            }
            return false;
        }
        /// <summary>
        /// Sets only the tag; the other fields keep their constructor defaults until they are set
        /// or parsed.
        /// </summary>
        public static OClassItem Create(int tag)
        {
            OClassItem res = new OClassItem();
            res.tag_ = tag;
            return res;
        }
        public static OClassItem Create()
        {
            return new OClassItem();
        }
        public int Tag { get { return tag_; } set { tag_ = value; } }
        public HashSet<LinkObjectType> ObjectTypes { get { return objectTypes_; } set { objectTypes_ = value; } }
        public List<double> Params { get { return params_; } set { params_ = value; } }
    }
}
