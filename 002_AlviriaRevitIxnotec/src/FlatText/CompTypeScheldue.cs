/*
 * Holds the @A-COMPTYPE section as CompType objects keyed by Number in a SortedDictionary.
 * AsString writes them in ascending Number order under the header, and Parse fills the dictionary
 * from the section text one line at a time. When two lines share a Number, the later line replaces
 * the earlier object rather than causing an error.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class CompTypeScheldue : IScheldueBase
    {
        /// <summary>
        /// Keyed by each item's Number. SortedDictionary enumeration returns ascending keys, and
        /// that order fixes the output order.
        /// </summary>
        private SortedDictionary<int, CompType> items;

        protected CompTypeScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected CompTypeScheldue()
        {
            this.Name = "@A-COMPTYPE";
            this.items = new SortedDictionary<int, CompType>();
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
            // With no items the result is an empty string, not a bare header.
            if (this.items.Count == 0)
            {
                return string.Empty;
            }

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
                    var obj = CompType.Create();
                    obj.Parent = this;
                    // A line that CompType.Parse rejects is dropped without notice. The indexer
                    // assignment means the last accepted line with a given Number wins.
                    if (obj.Parse(line.Trim()))
                        this.items[obj.Number] = obj;
                }

                line = reader.ReadLine();
            }

            // Returns true whenever the loop completes; a failure on a single line never shows up
            // here.
            return true;
        }

        /// <summary>
        /// Создание объекта со всеми заполнениями
        /// </summary>
        /// <returns></returns>
        public static CompTypeScheldue Create(IxnotecModel parent)
        {
            // Sets Parent to the given model, which is the only difference from Create().
            return new CompTypeScheldue(parent);
        }

        /// <summary>
        /// Создание объекта без заполнений
        /// </summary>
        /// <returns></returns>
        public static CompTypeScheldue Create()
        {
            return new CompTypeScheldue();
        }

        public SortedDictionary<int, CompType> Items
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
