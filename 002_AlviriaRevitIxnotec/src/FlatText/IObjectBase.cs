/*
 * Base for text-file objects that carry a number, a name, a comment and a parent, and that convert
 * to and from one text line. The two protected helpers write and read the trailing quoted name and
 * comment part of such a line. GetNeighbourIds follows the parent chain up to the model and walks
 * its neighbour link tables, using the overridable link type to find this object's entry.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public abstract class IObjectBase
    {
        private int _number;
        private string _name;
        private string _comment;
        private object _parent;

        public abstract string AsString();

        public abstract bool Parse(System.String input);

        public IObjectBase()
        {
            // -1 marks an object with no number assigned. The number is the key used to look this
            // object up in the neighbour tables.
            _number = -1;
            _name = string.Empty;
            _comment = string.Empty;
            _parent = null;
        }

        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public object Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        protected void AppendNameComment(ref System.String result)
        {
            // Appends the quoted name and then the comment, each followed by a space; for example,
            // name Wall and comment note give "\"Wall\" note ". With no name but a comment, an
            // empty pair of quotes is written so the comment still follows a quoted field.
            if (!string.IsNullOrEmpty(_name))
            {
                string value = _name;
                result += string.Format("\"{0}\" ", value);
            }
            else if (!string.IsNullOrEmpty(_comment))
            {
                result += string.Format("\"\" ");
            }

            if (!string.IsNullOrEmpty(_comment))
            {
                string value = _comment;
                result += string.Format("{0} ", value);
            }

            GC.KeepAlive(this);
        }

        protected void ParseNameComment(ref System.String input)
        {
            // コメント
            var cmtIndex = input.IndexOf("//");
            // Text from the first "//" onwards is discarded rather than kept as the comment.
            if (cmtIndex >= 0)
            {
                input = input.Substring(0, cmtIndex).Trim();
            }

            // ""付きコメント
            var commentStartIndex = input.LastIndexOf("\"");
            // Everything after the last quote becomes the comment, and the input is cut back to
            // end at that quote. For example, `10 "Wall" note // x` becomes `10 "Wall" note`,
            // which gives comment "note" and leaves input `10 "Wall"`.
            if (commentStartIndex >= 0)
            {
                this._comment = input.Substring(commentStartIndex + 1).Trim();
                input = input.Substring(0, commentStartIndex + 1).Trim();
            }

            // 名称
            if (input.IndexOf("\"") > 0)
            {
                var tempVal = input;

                var nameStartIndex = tempVal.IndexOf("\"") + 1;
                var temp1 = tempVal.Substring(nameStartIndex);

                this._name = temp1.Substring(0, temp1.IndexOf("\""));

                var temp2 = input;
                var valTemp = temp2;
                var nameEndIndex = temp2.IndexOf("\"");
                input = valTemp.Substring(0, nameEndIndex).Trim();
            }

            GC.KeepAlive(this);
        }

        public virtual LinkObjectType GetLinkObjectType()
        {
            // Subclasses override this to choose the link type passed to GetNLink; the base
            // returns the unknown type.
            return LinkObjectType.LOT_UNKNOWN;
        }

        public virtual List<int> GetNeighbourIds(int range, int caseNum, int simNum)
        {
            // The list stays empty unless the parent is a schedule whose own parent is the model.
            var result = new List<int>();

            if (Common.IsInstance(_parent, typeof(IScheldueBase)))
            {
                IScheldueBase scheldue = (IScheldueBase)_parent;
                if (Common.IsInstance(scheldue.Parent, typeof(IxnotecModel)))
                {

                    IxnotecModel model = scheldue.Parent;

                    foreach (var curr in model.NLinks)
                    {
                        // Only link tables for the requested case and simulation numbers are
                        // searched.
                        if (curr.Case == caseNum && curr.Modeling == simNum)
                        {
                            var linkObjectType = GetLinkObjectType();
                            NLinkItem nLink = curr.GetNLink(_number, linkObjectType);
                            if (nLink != null)
                            {
                                foreach (var currTypeLink in nLink.Neighbours)
                                {
                                    foreach (var neighbourID in currTypeLink.Value)
                                    {
                                        // Each neighbour id is resolved together with its link
                                        // type key, and the result holds the link's ObjectId, not
                                        // the neighbour id itself.
                                        Link linkItem = model.GetLink(neighbourID, currTypeLink.Key);
                                        if (linkItem != null)
                                        {
                                            result.Add(linkItem.ObjectId);

                                            // Any range above 1 adds exactly one more hop,
                                            // starting from each found link's own entry, so values
                                            // beyond 2 go no further. There is no de-duplication,
                                            // so an object reached by several paths appears
                                            // several times.
                                            if (range > 1)
                                            {
                                                NLinkItem nextItem = curr.GetNLink(linkItem);
                                                if (nextItem != null)
                                                {
                                                    foreach (var currNextTypeLink in nextItem.Neighbours)
                                                    {
                                                        foreach (var nextID in currNextTypeLink.Value)
                                                        {
                                                            Link nextLinkItem = model.GetLink(nextID, currNextTypeLink.Key);
                                                            if (nextLinkItem != null)
                                                            {
                                                                result.Add(nextLinkItem.ObjectId);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                }
            }
            GC.KeepAlive(this);
            return result;
        }
    }
}
