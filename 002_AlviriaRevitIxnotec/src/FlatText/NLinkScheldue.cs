/*
 * Reads and writes the link records of one case as flat text. Each NLinkItem line holds a link
 * type, an object number and groups of neighbour numbers keyed by type, and NLinkScheldue gathers
 * such lines under a header name built from a modeling number and a case number. Writing runs from
 * NLinkScheldue.AsString, which emits the header and then each item's AsString in ascending key
 * order. Reading runs the other way: Parse splits a block into lines and hands each non-comment
 * line to a new NLinkItem. ParseName recovers the two numbers from a header name, and lookups by
 * type and object number scan the items one by one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class NLinkItem : IObjectBase
    {
        LinkObjectType type;						// Typ der Verknüpfung
        int objectNum;								// Nummer des verknüpften Objekts
        /// <summary>
        /// Each key is a neighbour type and its list holds the object numbers of that type; the
        /// sorted keys fix the order in which groups are written.
        /// </summary>
        SortedDictionary<LinkObjectType, List<int>> neighbours;	// [Typ, Nummern]

        #region Construction

        /// <summary>
        /// Starts as an unknown type with object number -1 and no neighbour groups until Create,
        /// Parse or the setters fill it.
        /// </summary>
        protected NLinkItem()
        {
            type	    = LinkObjectType.LOT_UNKNOWN;
            objectNum	    = -1;
            neighbours     = new SortedDictionary<LinkObjectType, List<int>>();
        }

        #endregion // Construction

        #region Operations

        /// <summary>
        /// Erzeugt eine einzeilige Zeichenkette mit den relevanten Informationen
        /// </summary>
        /// <returns>Einzeilige Zeichenkette</returns>
        public override String AsString()
        {
            String str	= null;

            // Line layout is type and object number, then for each neighbour group its type
            // followed by its numbers, with groups separated by a single 0. Example: type 2,
            // number 15, neighbours {3: [4, 5], 6: [8]} gives "2 15 3 4 5 0 6 8" ahead of the name
            // comment.
            str		= String.Format("{0} {1} ", (Int32)type, objectNum);

            int i = 0;
            foreach(KeyValuePair<LinkObjectType, List<int>> kv in neighbours)
            {
                string tmp	= String.Format("{0} ", (Int32)kv.Key);
                str += tmp;

                foreach(var val in  kv.Value)
                {
                    string value = String.Format("{0} ", val);
                    str += value;
                }

                // The 0 separator goes after every group but the last; Parse relies on it to read
                // the next number as a type again.
                if(neighbours.Count > 1 && i < neighbours.Count - 1)
                {
                    string lastStep = String.Format("{0} ", 0);
                    str += lastStep;
                }
                ++i;
            }


            AppendNameComment(ref str);

            var result = str.Trim();
            GC.KeepAlive(obj: this);
            return result;
        }

        /// <summary>
        /// Übernimmt die Werte aus einer einzeiligen Zeichenkette
        /// </summary>
        /// <param name="input">Zeichenkette</param>
        /// <returns>Erfolg</returns>
        public override Boolean Parse(String input)
        {
            // ParseNameComment gets the input by reference and runs before the split, so the split
            // works on whatever string it leaves.
            ParseNameComment(ref input);

            string[] split	= input.Split(separator: new string[] { " ", "\t" }, options: StringSplitOptions.RemoveEmptyEntries);
            // At least three tokens are needed, so a line holding only type and object number is
            // rejected.
            if (split.Length > 2)
            {
                try
                {
                    int i = 0;
                    // Type and ObjectNum are assigned as soon as each token parses, so a bad token
                    // later on leaves them changed even though the method returns false.
                    LinkObjectType linkType	= (LinkObjectType)int.Parse(s: split[0]); Type	= linkType; i = 1;
                    int k	= int.Parse(s: split[1]); ObjectNum= k; i = 2;

                    LinkObjectType curType	    = LinkObjectType.LOT_UNKNOWN;

                    // Old groups are dropped only after both leading numbers have parsed; if a
                    // later token fails, the groups read so far stay in place.
                    neighbours.Clear();
                    while(i < split.Length)
                    {
                        int value = int.Parse(s: split[i]); ++i;
                        // A 0 closes the current group so the next token is read as a type; for
                        // that reason a neighbour number 0 cannot be stored.
                        if (value == 0)
                        {
                            curType = LinkObjectType.LOT_UNKNOWN;
                        }
                        else if (curType == LinkObjectType.LOT_UNKNOWN)
                        {
                            // The first token after the object number or after a separator opens a
                            // group; a type seen again reuses its existing list instead of adding
                            // a second one.
                            curType = (LinkObjectType)value;
                            if (neighbours.ContainsKey(key: (LinkObjectType)value) == false)
                            {
                                neighbours.Add(key: (LinkObjectType)value, value: new List<int>());
                            }
                        }
                        else if(neighbours[key: curType].Contains(item: value) == false)
                        {
                            neighbours[key: curType].Add(item: value);
                        }
                    }

                    GC.KeepAlive(obj: this);
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;		// Satz nicht verarbeitet
        }

        /// <summary>
        /// Stores the caller's dictionary itself, so later changes made through either reference
        /// show up in both.
        /// </summary>
        public static NLinkItem Create(LinkObjectType type, int objNum, SortedDictionary<LinkObjectType, List<int> > neighbours)
        {
            NLinkItem obj	= new NLinkItem();
            obj.type	    = type;
            obj.objectNum	    = objNum;
            obj.neighbours	    = neighbours;
            return obj;
        }

        public static NLinkItem Create()
        {
            return new NLinkItem();
        }
        #endregion // Operations

        #region Properties

        /// <summary>
        /// Typ der Verknüpfung
        /// </summary>
        public LinkObjectType Type
        {
            get { return type; }
            set { type	= value; }
        }


        /// <summary>
        /// Nummer des verknüpften Objekts
        /// </summary>
        public Int32 ObjectNum
        {
            get { return objectNum; }
            set { objectNum	= value; }
        }

        /// <summary>
        /// Liste der betroffenen Elemente
        /// </summary>
        public SortedDictionary<LinkObjectType, List<int>> Neighbours
        {
            get { return neighbours; }
            set { neighbours	= value; }
        }
        #endregion // Properties

        #region Vergleich
        public override bool Equals(object obj)
        {
            // Only an object whose runtime type is exactly NLinkItem can be equal; an instance of
            // a derived type compares unequal even with matching values.
            return obj != null && obj.GetType() == typeof(NLinkItem) && Equals((NLinkItem)obj);
        }

        public virtual bool Equals(NLinkItem other)
        {
            return this == other;
        }

        public static bool operator !=(NLinkItem a, NLinkItem b)
        {
            return !(a == b);
        }

        public static bool operator ==(NLinkItem a, NLinkItem b)
        {
            // Equality looks at type and object number only, so two items with the same pair but
            // different neighbour groups are equal.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.type == b.type && a.objectNum == b.objectNum;
        }
        #endregion Vergleich
    }

    /// <summary>
    /// Verknüpfungen eines Falles
    /// Verknüpfung (Neighbours)
    /// </summary>
    public class NLinkScheldue : IScheldueBase
    {
        int modeling;							    // Nummer der Ermittlung
        int caseNum;								// Nummer des Falles
        SortedDictionary<Int32, NLinkItem>	items;// Liste der Verknüpfungen


        #region Construction

        protected NLinkScheldue(Int32 modeling, Int32 caseNum, IxnotecModel parent)
            : this()
        {
            Parent	= parent;
            this.modeling		= modeling;
            this.caseNum		= caseNum;
            Name	= String.Format(format: "@R{0:00}-NLINK-{1}", arg0: modeling, arg1: caseNum);
        }
        protected NLinkScheldue()
        {
            modeling		= 1;
            caseNum		= 1;
            Name	= String.Format(format: "@R{0:00}-NLINK-{1}", arg0: 1, arg1: 1);
            items	    = new SortedDictionary<Int32, NLinkItem>();
        }

        #endregion // Construction

        #region Attributes

        /// <summary>
        /// Sucht die Verknüpfung zu einem Link
        /// </summary>
        /// <param name="link">Link mit Typ und Nummer des gesuchten Objekts</param>
        /// <returns>Gefundenes Element oder null</returns>
        public virtual NLinkItem GetNLink(Link link)
        {
            if (link != null)
            {
                LinkObjectType objType = link.Type;
                int objNum	    = link.ObjectNum;
                NLinkItem obj   = GetNLink(objNum: objNum, objType: objType);
                GC.KeepAlive(obj: this);
                return obj;
            }

            GC.KeepAlive(obj: this);
            return null;
        }
        /// <summary>
        /// Walks the items in key order and returns the first one with the same object number and
        /// type, or null when none matches.
        /// </summary>
        public virtual NLinkItem GetNLink(int objNum, LinkObjectType objType)
        {
            foreach (var kvp in items)
            {
                if (kvp.Value.ObjectNum	== objNum && kvp.Value.Type == objType)
                {
                    var res = kvp.Value;
                    GC.KeepAlive(obj: this);
                    return res;
                }
            }

            GC.KeepAlive(obj: this);
            return null;
        }
        #endregion // Attributes

        #region Operations

        /// <summary>
        /// Gibt Auskunft, ob die Liste leer ist
        /// </summary>
        /// <returns>'true', wenn keine Verknüpfungen existieren</returns>
        public override Boolean IsEmpty()
        {
            bool res = items.Count == 0;
            GC.KeepAlive(obj: this);
            return res;
        }

        /// <summary>
        /// Gibt eine mehrzeilige Zeichenkette zurück, welche alle Verknüpfungen beinhaltet
        /// </summary>
        /// <returns>Zeichenkette mit allen Verknüpfungen</returns>
        public override String AsString()
        {
            // An empty schedule writes nothing at all, not even its header name.
            if (items.Count == 0)
            {
                GC.KeepAlive(obj: this);
                return String.Empty;
            }

            String str	= null;
            String tmp, line;

            String name = Name;

            KeyValuePair<Int32, NLinkItem> item;

            // Output is a blank line, the header name, then one line per item in ascending key
            // order, each line ending in CRLF.
            str		= String.Format("\r\n{0}\r\n", name);

            foreach (var item1 in items)
            {
				item	= item1;
                line	= item.Value.AsString();
                tmp		= "{0}\r\n";
                str		+=String.Format(tmp, line);
            }
            GC.KeepAlive(obj: this);
            return str;
        }

        /// <summary>
        /// Übernimmt die Werte aus einer mehrzeiligen Zeichenkette
        /// </summary>
        /// <param name="input">Zeichenkette mit Verknüpfungen</param>
        /// <returns>Erfolg</returns>
        public override Boolean Parse(String input)
        {
            String line;
            NLinkItem item;
            StringReader strReader	= new StringReader(s: input);

            line = strReader.ReadLine();
            while (line != null)
            {
                String trimmed	= line.Trim();

                // Lines that start with // once trimmed are skipped, as are empty lines; a
                // whitespace-only line reaches item.Parse and is rejected there for lack of
                // tokens.
                if (!trimmed.StartsWith(value: "//") && !String.IsNullOrEmpty(value: line))
                {
                    item            = NLinkItem.Create();
                    item.Parent	    = this;
                    if (item.Parse(input: line.Trim()))
                    {
						// Only lines that parse receive a number, so keys keep counting on from
						// the current count without gaps; existing items are not cleared and new
						// ones are appended.
						item.Number	= items.Count + 1;
                        items.Add(key: item.Number, value: item);
                    }
                }
                line = strReader.ReadLine();
            }
            GC.KeepAlive(obj: this);
            // Returns true even when no line could be parsed; rejected lines are dropped without
            // notice.
            return true;
        }

        /// <summary>
        /// Übernimmt den Namen der Ermittlungsart aus einer Zeichenkette
        /// </summary>
        /// <param name="input">Zeichenkette mit Namen der Ermittlungsart</param>
        /// <returns>Erfolg</returns>
        public virtual Boolean ParseName(String input)
        {
            // Name keeps the uppercased input, while the checks below work on the input as given.
            Name			= input.ToUpper();

            String[] split	= input.Split('-');
            // The modeling number is read only when the first part begins with lowercase "@r":
            // "@r03-nlink-7" sets modeling to 3 and case to 7. A non-numeric part makes
            // Int32.Parse throw, and nothing here catches it.
            if (split.Length > 1 && split[0].StartsWith(value: "@r"))
            {
                var str = split[0];
                modeling				= Int32.Parse(s: str.Substring(startIndex: 2)); }//R01
            if (split.Length >= 3)
            {
                caseNum				= Int32.Parse(s: split[2]);
            }

            GC.KeepAlive(obj: this);
            return true;
        }

        public static NLinkScheldue Create(int modeling, int caseNum, IxnotecModel parent) { return new NLinkScheldue(modeling: modeling, caseNum: caseNum, parent: parent); }
        public static NLinkScheldue Create() { return new NLinkScheldue(); }
        #endregion // Operations

        #region Properties

        /// <summary>
        /// Nummer der Ermittlung
        /// </summary>
        public Int32 Modeling
        {
            get { return modeling; }
            set { modeling	= value; }
        }


        /// <summary>
        /// Nummer des Falles
        /// </summary>
        public Int32 Case
        {
            get { return caseNum; }
            set { caseNum	= value; }
        }

        /// <summary>
        /// Liste der Verknüpfungen
        /// </summary>
        public SortedDictionary<int, NLinkItem> Items
        {
            get { return items; }
            set { items	= value; }
        }

        #endregion // Properties
    }
}
