/*
 * Holds one ObstCase entry identified only by its integer Number, turns it into a single text line
 * and back, and compares entries by that number. Instances come from Create because the
 * constructor is protected.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ObstCaseItem: IObjectBase
    {
        protected unsafe ObstCaseItem() { }

        public override string AsString()
        {
            string result = null;
            // The trailing space separates the number from whatever AppendNameComment adds. The
            // final Trim removes it when nothing is appended, so Number 12 alone yields "12".
            result = String.Format("{0} ", Number);
            AppendNameComment(ref result);

            GC.KeepAlive(this);

            return result.Trim();
        }

        public override bool Parse(string input)
        {
            // This runs before splitting, so the tokens come from whatever input is left after
            // ParseNameComment.
            ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Only the first token is read and extra tokens are ignored. A non-numeric or
            // out-of-range first token makes int.Parse throw; the exception is caught and Parse
            // returns false.
            if (parts.Length >= 1)
            {
                try
                {
                    int i = 0;
                    Number = int.Parse(parts[i++]);

                    GC.KeepAlive(this);

                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        public static ObstCaseItem Create()
        {
            ObstCaseItem result = new ObstCaseItem();

            return result;
        }

        public static bool operator ==(ObstCaseItem a, ObstCaseItem b)
        {
            // The same instance, or two nulls, counts as equal, and a single null side does not.
            // Otherwise only Number is compared.
            if (object.ReferenceEquals(a, b)) return true;
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null)) return false;
            return a.Number == b.Number;
        }

        public static bool operator !=(ObstCaseItem a, ObstCaseItem b)
        {
            return !(a == b);
        }
    }
}
