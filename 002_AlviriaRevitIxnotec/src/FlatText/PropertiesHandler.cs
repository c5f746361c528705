/*
 * Pulls name(value, ...) tokens out of an object's comment and gives typed access to their values.
 * Parse finds each token with one regex, splits its argument list with a second, and stores a
 * PropertyItem of PropertyItemParam values that callers look up by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Alviria.Revit.Ixnotec.FlatText
{
    // One value of a comment token: text, read as an integer, a double (en-US) or a string.
    public class PropertyItemParam
    {
        public PropertyItemParam(string value) { ValueString = value ?? string.Empty; }

        public string ValueString { get; set; }

        public int? AsInteger()
        {
            int v;
            // Invariant culture keeps the result independent of the machine's locale; text that
            // does not parse gives null.
            return int.TryParse(ValueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int?)null;
        }

        public double? AsDouble()
        {
            double v;
            return double.TryParse(ValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
        }

        public string AsString() { return ValueString; }
    }

    // A comment token "name(p1, p2, ...)" or "name_index(...)"; params are separated by ',' or ';', strings may be quoted.
    public class PropertyItem
    {
        public PropertyItem(string name, string index)
        {
            Name = name.ToLower();
            Index = index ?? string.Empty;
            Params = new List<PropertyItemParam>();
        }

        public string Name { get; private set; }
        public string Index { get; private set; }
        public List<PropertyItemParam> Params { get; private set; }

        public List<PropertyItemParam> GetSortedParams()
        {
            // Sorts ascending by numeric value and puts non-numbers last; OrderBy keeps ties in
            // order, so "3", "x", "1" become "1", "3", "x".
            return Params.OrderBy(p => p.AsDouble() ?? double.MaxValue).ToList();
        }
    }

    // Reads the property tokens (mref, oref, tenant, netto, fload, fire, msc, cpass, cway, rway, ...) of an object's comment.
    public class PropertiesHandler
    {
        /// <summary>
        /// Matches letters, an optional _index, then an argument list without inner parentheses:
        /// "tenant_2(5, 6)" gives name tenant, index 2 and arguments "5, 6".
        /// </summary>
        private static readonly Regex Token = new Regex(@"([A-Za-z]+)(?:_(\w*))?\s*\(([^()]*)\)");
        private static readonly Regex Value = new Regex("\\s*(\"[^\"]*\"|[^,;]*)\\s*(?:[,;]|$)");
        private readonly List<PropertyItem> _items = new List<PropertyItem>();

        public List<PropertyItem> Items { get { return _items; } }

        public bool Parse(string comment)
        {
            _items.Clear();
            if (string.IsNullOrEmpty(comment))
                return false;
            foreach (Match m in Token.Matches(comment))
            {
                var item = new PropertyItem(m.Groups[1].Value, m.Groups[2].Value);
                string args = m.Groups[3].Value;
                if (args.Trim().Length > 0)
                    foreach (Match v in Value.Matches(args))
                    {
                        // The value pattern can match empty text at the end; that match is
                        // dropped, so a trailing separator adds no value.
                        if (v.Index >= args.Length && v.Length == 0)
                            break;
                        item.Params.Add(new PropertyItemParam(v.Groups[1].Value.Trim().Trim('"')));
                    }
                _items.Add(item);
            }
            return _items.Count > 0;
        }

        public List<PropertyItem> GetItemsByName(string name)
        {
            // Names are lowercased on creation, so the lookup ignores the case of the name asked
            // for.
            return _items.Where(i => i.Name == name.ToLower()).ToList();
        }
    }
}
