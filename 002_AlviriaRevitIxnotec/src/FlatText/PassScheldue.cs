/*
 * Holds the passes of one model, keyed and sorted by pass number, and reads and writes them as one
 * text section. AsString writes a blank line, the section name and then one line per pass in
 * ascending number order. Parse reads lines, skips comments and blanks, builds each pass with
 * Parent set to this schedule and keeps it when its own Parse succeeds. Passes reach the model
 * through this schedule's Parent, so the IxnotecModel overload of Create is the one whose passes
 * can build geometry.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class PassScheldue : IScheldueBase
    {
        /// <summary>
        /// list of passes
        /// </summary>
        SortedDictionary<int, Pass> PItems;
        /// <summary>
        /// items sorted by number
        /// </summary>
        public SortedDictionary<int, Pass> Items { get { return PItems; } set { PItems = value; } }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="parent">parent model</param>
        protected PassScheldue(IxnotecModel parent) : this()
        {
            // The passes' geometry methods go through this Parent to reach the model's points,
            // links and pass types.
            Parent = parent;
        }
        /// <summary>
        /// default
        /// </summary>
        protected PassScheldue() : base()
        {
            // AsString writes this name as the section header.
            Name = @"@A-PASS";
            PItems = new SortedDictionary<int, Pass>();
        }
        /// <summary>
        /// empty
        /// </summary>
        /// <returns>empty</returns>
        public override bool IsEmpty()
        {
            bool b = PItems.Count == 0;
            GC.KeepAlive(this);
            return b;
        }
        /// <summary>
        /// as data string for .txt
        /// </summary>
        /// <returns>data string</returns>
        public override string AsString()
        {
            // An empty schedule writes nothing, not even its header.
            if (PItems.Count == 0)
            {
                GC.KeepAlive(this);
                return String.Empty;
            }
            string lString = "";
            // Each line, the header included, ends in CRLF.
            lString = string.Format("\r\n{0}\r\n", Name);
            foreach (KeyValuePair<int, Pass> i in PItems)
            {
                string s = i.Value.AsString();
                lString += string.Format("{0}\r\n", s);
            }
            GC.KeepAlive(this);
            return lString;
        }
        /// <summary>
        /// change self from string as data
        /// </summary>
        /// <param name="input">string as data</param>
        /// <returns>always true</returns>
        public override bool Parse(string input)
        {
            StringReader str = new StringReader(input);
            string lLine = string.Empty;
            lLine = str.ReadLine();
            while (lLine != null)
            {
                string lTrim = lLine.Trim();
                // Lines starting with // and empty lines are skipped. Whitespace-only lines still
                // reach Pass.Parse, where an empty token list fails the three-token check.
                if (!lTrim.StartsWith(@"//") && !string.IsNullOrEmpty(lLine))
                {
                    // Parent is set before parsing so the pass can reach this schedule and its
                    // model.
                    Pass lPassage = Pass.Create();
                    lPassage.Parent = this;
                    // Items already present are kept. A repeated pass number makes
                    // SortedDictionary.Add throw ArgumentException.
                    if (lPassage.Parse(lLine.Trim()))
                        PItems.Add(lPassage.Number, lPassage);
                }
                lLine = str.ReadLine();
            }

            GC.KeepAlive(this);
            // The result is true even when some lines were rejected.
            return true;
        }

        public static PassScheldue Create(
            IxnotecModel parent
        )
        {
            return new PassScheldue(parent);
        }

        public static PassScheldue Create()
        {
            return new PassScheldue();
        }

    }
}
