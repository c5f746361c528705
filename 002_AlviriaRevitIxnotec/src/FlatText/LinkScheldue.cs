/*
 * Holds a link section as Link objects keyed by a sequential number. When the section is built
 * with a model, its header includes that model's Id. Because link lines carry no Number, Parse
 * numbers accepted links 1, 2, 3 in the order they appear, and AsString writes them back in that
 * order under the header.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class LinkScheldue : IScheldueBase
    {
        private SortedDictionary<int, Link> items;

        protected LinkScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;

            // Runs after the parameterless constructor and replaces its plain @A-LINK name; a
            // model with Id 7 gives @A-LINK-7. A null parent throws NullReferenceException here.
            this.Name = string.Format("@A-LINK-{0}", this.Parent.Id);
        }

        protected LinkScheldue()
        {
            this.Name = "@A-LINK";
            this.items = new SortedDictionary<int, Link>();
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
            if (this.items.Count == 0)
            {
                return string.Empty;
            }

            // Example: two links give "\r\n@A-LINK-7\r\n", then link 1's line and link 2's line,
            // each followed by "\r\n".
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
                    var obj = Link.Create();
                    obj.Parent = this;
                    if (obj.Parse(line.Trim()))
                    {
                        // Each number is the current count plus one. Starting from an empty
                        // dictionary, the first accepted line gets 1 and the next gets 2. Skipped
                        // or rejected lines do not use up a number.
                        obj.Number = this.items.Count + 1;
                        this.items.Add(obj.Number, obj);
                    }
                }

                line = reader.ReadLine();
            }

            // Returns true whenever the loop completes.
            return true;
        }

        /// <summary>
        /// Создание объекта со всеми заполнениями
        /// </summary>
        /// <returns></returns>
        public static LinkScheldue Create(IxnotecModel parent)
        {
            // Besides setting Parent, this overload also puts the model's Id into the section
            // name.
            return new LinkScheldue(parent);
        }

        /// <summary>
        /// Создание объекта без заполнений
        /// </summary>
        /// <returns></returns>
        public static LinkScheldue Create()
        {
            return new LinkScheldue();
        }

        public SortedDictionary<int, Link> Items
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
