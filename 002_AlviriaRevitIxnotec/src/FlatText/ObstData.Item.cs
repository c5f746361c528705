/*
 * Holds one ObstData entry: a Number, a list of ObstCase numbers and a list of Obst numbers. They
 * are written as one text line in which a 0 token separates the two lists. AsString and Parse
 * share that layout, and Existing stays only in memory because neither of them reads or writes it.
 * The equality operators compare only the two lists, by count and distinct values, and ignore
 * Number and Existing.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ObstDataItem: IObjectBase
    {
        #region Protected Members

        protected bool _existing = false;
        protected List<int> _obstCaseNums = null;
        protected List<int> _obstNums = null;

        #endregion

        #region Public Properties

        public bool Existing
        {
            get { return _existing; }
            set { _existing = value; }
        }

        public List<int> ObstCases
        {
            get { return _obstCaseNums; }
            set { _obstCaseNums = value; }
        }

        public List<int> Obsts
        {
            get { return _obstNums; }
            set { _obstNums = value; }
        }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Both lists start empty, so an item made by the parameterless Create can be written and
        /// parsed without null lists.
        /// </summary>
        protected unsafe ObstDataItem()
        {
            _obstCaseNums = new List<int>();
            _obstNums = new List<int>();
        }

        #endregion

        public override string AsString()
        {
            string result = null;
            // The layout is the number, the ObstCase numbers, a literal 0, then the Obst numbers.
            // Number 5 with ObstCases [1, 2] and Obsts [7] writes "5 1 2 0 7", and with both lists
            // empty writes "5 0". Because 0 is the separator, list values must be nonzero to read
            // back into the same list.
            result = string.Format("{0} ", Number);
            foreach (int num in _obstCaseNums)
            {
                string line = string.Format("{0} ", num);
                result += line;
            }
            result += "0 ";
            foreach (int num in _obstNums)
            {
                string line = string.Format("{0} ", num);
                result += line;
            }
            AppendNameComment(ref result);

            GC.KeepAlive(this);

            return result.Trim();
        }

        public override bool Parse(string input)
        {
            ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least four tokens are needed, as in "5 1 0 7". Shorter lines return false without
            // touching the item.
            if (parts.Length >= 4)
            {
                try
                {
                    int i = 0;
                    Number = int.Parse(parts[i++]);
                    // The lists are cleared before reading. If a later token fails int.Parse, the
                    // catch returns false with Number already set and the lists holding only the
                    // values read so far.
                    _obstCaseNums.Clear();
                    _obstNums.Clear();
                    // foundZero stays true until the first 0 is met, so values before it go to
                    // ObstCases and values after it go to Obsts. Every 0 is dropped, and a line
                    // with no 0 puts all its values in ObstCases. For "5 1 2 0 7 8" this gives
                    // Number 5, ObstCases [1, 2] and Obsts [7, 8].
                    bool foundZero = true;
                    while (i < parts.Length)
                    {
                        int val = int.Parse(parts[i]);
                        if (val == 0)
                        {
                            foundZero = false;
                        }
                        else
                        {
                            if (foundZero)
                            {
                                _obstCaseNums.Add(val);
                            }
                            else
                            {
                                _obstNums.Add(val);
                            }
                        }
                        i = i + 1;
                    }

                    GC.KeepAlive(this);

                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// The given lists are stored by reference, not copied, so later changes by the caller show
        /// up in this item and in its AsString output.
        /// </summary>
        public static ObstDataItem Create(bool existing, List<int> obstCaseNums, List<int> obstNums)
        {
            ObstDataItem result = new ObstDataItem();
            result._existing = existing;
            result._obstCaseNums = obstCaseNums;
            result._obstNums = obstNums;

            return result;
        }

        public static ObstDataItem Create()
        {
            ObstDataItem result = new ObstDataItem();

            return result;
        }

        public static bool operator ==(ObstDataItem a, ObstDataItem b)
        {
            // Differing counts settle the result early. After that, each distinct value of either
            // list must appear in both lists. Repeats are checked only through the count, so [1,
            // 1, 2] and [1, 2, 2] compare equal.
            if (a._obstCaseNums.Count != b._obstCaseNums.Count)
            {
                return false;
            }

            if (a._obstNums.Count != b._obstNums.Count)
            {
                return false;
            }

            HashSet<int> hashSet = new HashSet<int>();
            foreach (int num in a._obstCaseNums)
            {
                hashSet.Add(num);
            }
            foreach (int num in b._obstCaseNums)
            {
                hashSet.Add(num);
            }
            foreach (int num in hashSet)
            {
                if (!a._obstCaseNums.Contains(num) || !b._obstCaseNums.Contains(num))
                {
                    return false;
                }
            }

            // The same set is cleared and reused for the Obst lists, with the same
            // count-then-membership rule.
            hashSet.Clear();
            foreach (int num in a._obstNums)
            {
                hashSet.Add(num);
            }
            foreach (int num in b._obstNums)
            {
                hashSet.Add(num);
            }
            foreach (int num in hashSet)
            {
                if (!a._obstNums.Contains(num) || !b._obstNums.Contains(num))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool operator !=(ObstDataItem a, ObstDataItem b)
        {
            return !(a == b);
        }
    }
}
