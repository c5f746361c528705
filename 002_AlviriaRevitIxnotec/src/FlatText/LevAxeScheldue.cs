/*
 * Holds the @A-LEVAXIS section as LevAxe objects keyed by Number in a SortedDictionary. Parse
 * builds an entry from each remaining line, and AsString writes the accepted entries in ascending
 * Number order under the header. When two lines share a Number, the later line replaces the
 * earlier entry.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class LevAxeScheldue : IScheldueBase
    {
        /// <summary>
        /// Keyed by each entry's Number, so the sorted order is the order of the written lines.
        /// </summary>
        private SortedDictionary<int, LevAxe> items;

        protected LevAxeScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected LevAxeScheldue()
        {
            this.Name = "@A-LEVAXIS";
            this.items = new SortedDictionary<int, LevAxe>();
        }

        /// <summary>
        /// Проверка схемы на пустоту.
        /// </summary>
        /// <returns></returns>
        public override bool IsEmpty()
        {
            return this.items.Count == 0;
        }

        /// <summary>
        /// Строковое представление схемы в плоском текстовом формате.
        /// </summary>
        /// <returns></returns>
        public override string AsString()
        {
            // An empty section yields an empty string, with no header.
            if (this.items.Count == 0)
            {
                return string.Empty;
            }

            // Example: entries 1 and 2 give "\r\n@A-LEVAXIS\r\n", then entry 1's line and entry
            // 2's line, each followed by "\r\n".
            string schStr = string.Format("\r\n{0}\r\n", this.Name);
            foreach (var item in this.items)
            {
                schStr += string.Format("{0}\r\n", item.Value.AsString());
            }

            return schStr;
        }

        /// <summary>
        /// Разобрать схему из строки.
        /// </summary>
        /// <param name="input">Строка с плоским текстом</param>
        /// <returns>В случае успеха true</returns>
        public override bool Parse(string input)
        {
            // A null input makes the StringReader constructor throw ArgumentNullException.
            var reader = new System.IO.StringReader(input);
            string line = string.Empty;
            line = reader.ReadLine();
            while (line != null)
            {
                var trimmedLine = line.Trim();
                // Skips zero-length lines and lines whose trimmed text starts with //.
                if (!trimmedLine.StartsWith("//") && !string.IsNullOrEmpty(line))
                {
                    var obj = LevAxe.Create();
                    obj.Parent = this;
                    // Lines that LevAxe.Parse rejects, such as an unknown custom axis type, are
                    // dropped without notice. The indexer assignment lets the last line with a
                    // given Number win.
                    if (obj.Parse(line.Trim()))
                        this.items[obj.Number] = obj;
                }

                line = reader.ReadLine();
            }

            // Returns true whenever the loop completes, whether or not any entry was accepted.
            return true;
        }

        /// <summary>
        /// Создание объекта со всеми заполнениями
        /// </summary>
        /// <returns></returns>
        public static LevAxeScheldue Create(IxnotecModel parent)
        {
            // Sets Parent to the given model; Create() leaves it unset.
            return new LevAxeScheldue(parent);
        }

        /// <summary>
        /// Создание объекта без заполнений
        /// </summary>
        /// <returns></returns>
        public static LevAxeScheldue Create()
        {
            return new LevAxeScheldue();
        }

        public SortedDictionary<int, LevAxe> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }
    }
}
