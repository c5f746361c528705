/*
 * Holds the "@A-TENANTS" block as TenantItem objects keyed by their Number. Parse passes each
 * non-comment line to TenantItem.Parse and keeps the lines it accepts. AsString writes the header
 * and then each item's text in ascending Number order, or nothing at all when there are no items.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Класс - коллекция параметров квартиросьемщиков
    /// </summary>
    public class TenantScheldue : IScheldueBase
    {
        /// <summary>
        /// Коллекция элементов
        /// </summary>
        private SortedDictionary<int, TenantItem> items;

        #region constructors
        protected TenantScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected TenantScheldue() : base()
        {
            this.Name = "@A-TENANTS";
            this.items = new SortedDictionary<int, TenantItem>();
        }
        #endregion constructors

        #region public virtual methods
        public override bool IsEmpty()
        {
            bool ret = this.items.Count == 0;
            GC.KeepAlive(this);
            return ret;
        }

        public override string AsString()
        {
            // если нет элементов, то и словарь параметров расчетных случаев пуст
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                // With no items even the header is omitted, so the block disappears from the
                // output.
                return string.Empty;
            }

            string sh = this.Name;
            string ret = string.Format("\r\n{0}\r\n", sh);

            string value;
            foreach (KeyValuePair<int, TenantItem> kvp in this.items)
            {
                value = kvp.Value.AsString();
                ret += string.Format("{0}\r\n", value);
            }
            GC.KeepAlive(this);
            return ret;
        }

        public override bool Parse(string input)
        {
            StringReader sr = new StringReader(input);
            string header = string.Empty;

            string line;
            line = sr.ReadLine();

            while (line != null)
            {
                string trimmed = line.Trim();

                // Lines whose trimmed text starts with "//" are skipped. A whitespace-only line
                // passes this test, since the empty check uses the untrimmed line, and is handed
                // to TenantItem.Parse as an empty string.
                if (!trimmed.StartsWith("//") &&
                    !string.IsNullOrEmpty(line))
                {
                    TenantItem newItem = TenantItem.Create();
                    newItem.Parent = this;

                    if (newItem.Parse(line.Trim()))
                    {
                        // Two accepted lines with the same Number make Add throw
                        // ArgumentException, which is not caught here.
                        this.items.Add(newItem.Number, newItem);
                    }
                }
                line = sr.ReadLine();
            }
            GC.KeepAlive(this);
            // Returns true whenever the loop completes; lines TenantItem.Parse rejects are left
            // out.
            return true;
        }
        #endregion

        #region static public methods

        /// <summary>
        /// Создание нового (уже заполненого) экземпляра расписания "@A-TENANTS"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static TenantScheldue Create(IxnotecModel parent)
        {
            TenantScheldue ret = new TenantScheldue(parent);
            return ret;
        }

        /// <summary>
        /// Создание пустого экземпляра расписания "@A-TENANTS"
        /// </summary>
        /// <returns>экземпляр расписания</returns>
        public static TenantScheldue Create()
        {
            TenantScheldue ret = new TenantScheldue();
            return ret;
        }
        #endregion
        #region properties

        public SortedDictionary<int, TenantItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
        #endregion
    }
}
