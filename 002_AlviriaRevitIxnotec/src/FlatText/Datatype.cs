/*
 * Represents a schedule block whose name line is fixed at construction and whose remaining lines
 * form its comment text. It serializes as a blank line, the name line and the comment, and parsing
 * reads that layout back.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class Datatype : IScheldueBase
    {
        protected Datatype()
        {
            this.Name = "@_datatype-FSEPT-037";
        }

        public override bool IsEmpty()
        {
            return false;
        }

        public override string AsString()
        {
            var comment = this.Comment;
            var name = this.Name;
            var result = string.Format("\r\n" + "{0}\r\n" + "{1}\r\n", name, comment);

            GC.KeepAlive(this);
            return result;
        }

        public override bool Parse(string input)
        {
            // Blank lines are dropped. The first remaining line becomes the name, and each later
            // line is trimmed and appended with CRLF to the existing Comment. Comment is not
            // cleared first, so parsing twice doubles the text.
            var tokens = input.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (ulong i = 0; i < (ulong)tokens.Length; ++i)
            {
                if (i == 0)
                {
                    this.Name = tokens[0].Trim();
                }
                else
                {
                    string temp = tokens[(int)i].Trim();
                    this.Comment += string.Format("{0}\r\n", temp);
                }
            }

            GC.KeepAlive(this);
            return true;
        }

        public static Datatype Create(string content)
        {
            var result = new Datatype();
            result.Comment = content;

            return result;
        }

        public static Datatype Create()
        {
            return new Datatype();
        }
    }
}
