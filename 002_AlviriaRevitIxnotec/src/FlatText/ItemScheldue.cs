/*
 * Reads and writes blocks of a line-based text format. FlatRow splits rows into words and parses
 * or prints numbers in en-US form. ItemScheldue turns a block's text into items kept in a sorted
 * dictionary, and turns them back into text. ModelingScheldue adds a block name built from a
 * prefix, a two-digit modeling number, a kind and key numbers. ParamsItem reads and writes one row
 * as a head followed by doubles. When a block is parsed, NewItem creates each item, the item's
 * Parent is set to the block, the item parses its own row, and it is kept under KeyOf only if that
 * succeeds; writing emits one AsString line per item in ascending key order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Alviria.Revit.Ixnotec.FlatText
{
    // Row helpers of the flat text: space separated en-US numbers, then optional "name" and comment.
    public static class FlatRow
    {
        /// <summary>
        /// The fixed en-US culture makes "." the decimal separator whatever the machine's locale,
        /// so text written on one system parses the same way on another.
        /// </summary>
        public static readonly CultureInfo Culture = CultureInfo.CreateSpecificCulture("en-US");
        /// <summary>
        /// Runs of spaces or tabs count as a single separator, and leading or trailing blanks yield
        /// no empty words, so "1  2\t3" gives three words.
        /// </summary>
        public static string[] Words(string s) { return s.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries); }
        public static int I(string s) { return int.Parse(s, NumberStyles.Integer, Culture); }
        public static double D(string s) { return double.Parse(s, NumberStyles.Float, Culture); }
        /// <summary>
        /// Prints at most six decimals and drops trailing zeros: 2.0 prints "2" and 0.1234567
        /// prints "0.123457".
        /// </summary>
        public static string F(double v) { return v.ToString("0.######", Culture); }
        public static string Join(IEnumerable<double> v) { return string.Join(" ", v.Select(F)); }
        public static string Join(IEnumerable<int> v) { return string.Join(" ", v); }
        public static List<double> Doubles(string[] w, int from) { return w.Skip(from).Select(D).ToList(); }
        /// <summary>
        /// Returns fewer than count values when the row has fewer words after from.
        /// </summary>
        public static List<int> Ints(string[] w, int from, int count) { return w.Skip(from).Take(count).Select(I).ToList(); }
    }

    // Base of a block "@NAME" whose rows are items keyed by their number.
    public abstract class ItemScheldue<T> : IScheldueBase where T : IObjectBase
    {
        /// <summary>
        /// Because the dictionary is sorted, AsString emits items in ascending key order no matter
        /// in which order rows were parsed.
        /// </summary>
        private SortedDictionary<int, T> _items = new SortedDictionary<int, T>();

        protected ItemScheldue(string name, IxnotecModel parent)
        {
            Name = name;
            Parent = parent;
        }

        /// <summary>
        /// May return null to make Parse skip the row without error.
        /// </summary>
        protected abstract T NewItem(string row);

        protected virtual int KeyOf(T item) { return item.Number; }

        public SortedDictionary<int, T> Items { get { return _items; } set { _items = value; } }

        public override bool IsEmpty() { return _items.Count == 0; }

        public override string AsString()
        {
            // An empty block yields no text at all, not even its header, so empty blocks vanish
            // from the written file.
            if (_items.Count == 0)
                return string.Empty;
            var sb = new StringBuilder();
            sb.AppendFormat("\r\n{0}\r\n", Name);
            foreach (var pair in _items)
                sb.AppendFormat("{0}\r\n", pair.Value.AsString());
            return sb.ToString();
        }

        public override bool Parse(string input)
        {
            // Parse does not clear _items. Rows merge into the existing contents, and a row whose
            // key is already present replaces the earlier item.
            var reader = new StringReader(input);
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                string row = line.Trim();
                if (row.Length == 0 || row.StartsWith("//"))
                    continue;
                T item = NewItem(row);
                if (item == null)
                    continue;
                // Parent is set before item.Parse, so the item can already reach its block while
                // it parses.
                item.Parent = this;
                if (item.Parse(row))
                    _items[KeyOf(item)] = item;
            }
            // Returns true even when rows were rejected; a failing row is dropped silently.
            return true;
        }

        public int GetFirstFreeNumber()
        {
            // Finds the smallest positive key not in use: keys 1, 2 and 4 give 3, and an empty
            // block gives 1.
            int n = 1;
            while (_items.ContainsKey(n))
                n++;
            return n;
        }
    }

    // Base of a result block "@R01-KIND-n1-n2..." of one modeling: the numbers after the kind are Keys.
    public abstract class ModelingScheldue<T> : ItemScheldue<T> where T : IObjectBase
    {
        private readonly string _kind;
        private readonly char _prefix;
        private int _mdl = 1;
        /// <summary>
        /// Holds the numbers that follow the kind in the name. SetKey and ParseName change them in
        /// place.
        /// </summary>
        protected int[] Keys;

        protected ModelingScheldue(char prefix, string kind, int modeling, IxnotecModel parent, params int[] keys) : base(null, parent)
        {
            _prefix = prefix;
            _kind = kind;
            _mdl = modeling;
            Keys = keys;
            // The base constructor received a null name, so the name exists only after this call.
            UpdateName();
        }

        protected void UpdateName()
        {
            // With prefix 'R', modeling 1, kind "T" and keys 2 and 5 the name is "@R01-T-2-5".
            // {1:00} pads to two digits but does not cut, so modeling 123 gives "123".
            Name = string.Format("@{0}{1:00}-{2}", _prefix, _mdl, _kind) + string.Concat(Keys.Select(k => "-" + k));
        }

        public virtual bool ParseName(string input)
        {
            // Name keeps the given text in upper case and is not rebuilt, and the kind part after
            // the first "-" is never read back.
            Name = input.ToUpper();
            string[] parts = input.Split('-');
            // For "@R03-T-4" the parts are "@R03", "T" and "4", and Substring(2) drops the first
            // two characters, leaving 3. int.Parse throws on non-numeric text.
            if (parts.Length > 1 && parts[0].Length > 2)
                _mdl = int.Parse(parts[0].Substring(2));
            // Numbers beyond Keys.Length are ignored, and keys with no matching part keep their
            // previous values.
            for (int i = 0; i < Keys.Length && i + 2 < parts.Length; i++)
                Keys[i] = int.Parse(parts[i + 2]);
            return true;
        }

        public int Modeling { get { return _mdl; } set { _mdl = value; UpdateName(); } }

        protected void SetKey(int index, int value) { Keys[index] = value; UpdateName(); }
    }

    // Item of a row "number params... "name" comment".
    public abstract class ParamsItem : IObjectBase
    {
        private List<double> _params = new List<double>();

        public List<double> Params { get { return _params; } set { _params = value; } }

        protected virtual string Head() { return Number.ToString(); }

        /// <summary>
        /// Returns the index of the first parameter word, and a negative value rejects the row. An
        /// override must read exactly what Head writes, or rows will not round-trip.
        /// </summary>
        protected virtual int ReadHead(string[] w) { Number = FlatRow.I(w[0]); return 1; }

        public override string AsString()
        {
            string res = Head();
            if (_params.Count > 0)
                res += " " + FlatRow.Join(_params);
            // The spare space separates the numbers from whatever AppendNameComment adds. Trim
            // removes it when nothing is added, so number 3 with params 1.5 and 2 gives "3 1.5 2".
            res += " ";
            AppendNameComment(ref res);
            return res.Trim();
        }

        public override bool Parse(string input)
        {
            // ParseNameComment receives input by ref and runs first, so the words split below come
            // only from the text it leaves.
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            try
            {
                int idx = ReadHead(w);
                if (idx < 0)
                    return false;
                _params = FlatRow.Doubles(w, idx);
                return true;
            }
            catch (Exception)
            {
                // Any exception returns false, for example IndexOutOfRangeException from w[0] when
                // no words remain, or FormatException from a non-numeric word. Number may already
                // have been changed by ReadHead.
                return false;
            }
        }
    }
}
