/*
 * Reads and writes the program list as flat text. Each ProgItem line holds a program number, a
 * code and a version, and ProgScheldue gathers these lines under the fixed header "@P-PROG".
 * AsString on the schedule writes the header and then each item's own AsString in ascending key
 * order. Parse splits a block into lines, skips comments and empty lines, and lets a new ProgItem
 * parse each remaining line. Items are keyed by a running number that only successfully parsed
 * lines keep.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ProgItem : IObjectBase
    {
        int programNum;
        int programCode;
        int programVersion;

        #region Construction

        /// <summary>
        /// All three numbers stay at -1 until Create, Parse or the setters change them.
        /// </summary>
        protected ProgItem()
        {
            programNum	= -1;
            programCode	= -1;
            programVersion	= -1;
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
            int i, j;

            i	= ProgramNum;
            j	= ProgramCode;
            var version = ProgramVersion;
            // Writes "number code version", so 4, 120 and 2 give "4 120 2" followed by the name
            // comment.
            str	= String.Format("{0} {1} {2} ", i, j, version);

            AppendNameComment(ref str);

            var parsedString = str.Trim();
            GC.KeepAlive(obj: this);

            return parsedString;
        }

        /// <summary>
        /// Übernimmt die Werte aus einer einzeiligen Zeichenkette
        /// </summary>
        /// <param name="input">Zeichenkette</param>
        /// <returns>Erfolg</returns>
        public override Boolean Parse(String input)
        {
            ParseNameComment(ref input);

            string[] split	= input.Split(separator: new string[] { " ", "\t" }, options: StringSplitOptions.RemoveEmptyEntries);
            // Three tokens are required, and any tokens after the third are ignored.
            if (split.Length >= 3)
            {
                try
                {
                    int i = 0;
                    // Each field is set as soon as its token parses, so when a later token fails,
                    // the earlier fields keep their new values while the method returns false.
                    int n	= int.Parse(s: split[0]); ProgramNum	= n; i = 1;
                    int k	= int.Parse(s: split[1]); ProgramCode	= k; i = 2;
                    int v	= int.Parse(s: split[2]); ProgramVersion= v; i = 3;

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
        /// The code arrives as a double and the int cast drops the fraction toward zero: 12.9
        /// becomes 12 and -3.7 becomes -3.
        /// </summary>
        public static ProgItem Create(int programNum, double programCode, int programVersion)
        {
            ProgItem obj	= new ProgItem();
            obj.ProgramNum	= programNum;
            obj.ProgramCode	= (int)programCode;
            obj.ProgramVersion = programVersion;
            return obj;
        }

        public static ProgItem Create()
        {
            return new ProgItem();
        }

        #endregion // Operations

        #region Properties
        /// <summary>
        /// Nummer des Programms
        /// </summary>
        public int ProgramNum
        {
            get { return programNum; }
            set { programNum	= value; }
        }


        /// <summary>
        /// Code des Programms
        /// </summary>
        public Int32 ProgramCode
        {
            get { return programCode; }
            set { programCode	= value; }
        }


        /// <summary>
        /// Version des Programms
        /// </summary>
        public Int32 ProgramVersion
        {
            get { return programVersion; }
            set { programVersion	= value; }
        }


        #endregion // Properties
    }

    /// <summary>
    /// Liste der Programmeinträge
    /// Programm-ID, Program-Code, Program-Version
    /// </summary>
    public class ProgScheldue : IScheldueBase
    {
        SortedDictionary<Int32, ProgItem>	items;		// Liste der Programmeinträge


        #region Construction

        protected ProgScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }
        protected ProgScheldue()
        {
            // The header name is fixed and, unlike the link schedule's, carries no modeling or
            // case number.
            Name	= "@P-PROG";
            items		= new SortedDictionary<Int32, ProgItem>();
        }

        #endregion // Construction

        #region Operations

        /// <summary>
        /// Gibt Auskunft, ob die Liste leer ist
        /// </summary>
        /// <returns>'true', wenn keine Einträge existieren</returns>
        public override Boolean IsEmpty()
        {
            bool res = items.Count == 0;
            GC.KeepAlive(obj: this);
            return res;
        }

        /// <summary>
        /// Gibt eine mehrzeilige Zeichenkette zurück, welche alle Einträge beinhaltet
        /// </summary>
        /// <returns>Zeichenkette mit allen Einträgen</returns>
        public override String AsString()
        {
            // An empty list writes nothing, not even the header.
            if (items.Count == 0)
            {
                GC.KeepAlive(obj: this);
                return String.Empty;
            }

            String str	= null;
            String tmp, line;

            String name = Name;

            KeyValuePair<Int32, ProgItem> item;

            // Output is a blank line, the header, then one CRLF-terminated line per item in key
            // order.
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
        /// <param name="input">Zeichenkette mit Einträgen</param>
        /// <returns>Erfolg</returns>
        public override Boolean Parse(String input)
        {
            String line;
            ProgItem item;
            StringReader strReader	= new StringReader(s: input);

            line = strReader.ReadLine();
            while (line != null)
            {
                String trimmed	= line.Trim();

                // Lines that start with // once trimmed are skipped, as are empty lines;
                // whitespace-only lines reach item.Parse and fail there.
                if (!trimmed.StartsWith(value: "//") && !String.IsNullOrEmpty(value: line))
                {
                    item            = ProgItem.Create();
                    item.Parent	    = this;
                    // The number is assigned before parsing, but a rejected item is not added, so
                    // the next line gets the same number and keys stay without gaps; existing
                    // items are kept and new ones appended.
                    item.Number	    = items.Count + 1;
                    if (item.Parse(input: line.Trim()))
                    {
                        items.Add(key: item.Number, value: item);
                    }
                }
                line = strReader.ReadLine();
            }
            GC.KeepAlive(obj: this);
            // Returns true however many lines were rejected.
            return true;
        }

        public static ProgScheldue Create(IxnotecModel parent)
        {
            return new ProgScheldue(parent: parent);
        }

        public static ProgScheldue Create()
        {
            return new ProgScheldue();
        }
        #endregion // Operations

        #region Properties

        /// <summary>
        /// Liste der Programmeinträge
        /// </summary>
        public SortedDictionary<int, ProgItem> Items
        {
            get { return items; }
            set { items	= value; }
        }

        #endregion // Properties
    }
}
