/*
 * Edits a set of texts as tab pages (model descriptions @A-DOC-n, the tag list). Pages can be
 * added and removed when pagesEditable; their name, description and tag are shown when
 * pagePropertiesEditable. Page captions are TabPrefix-number.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A form around one TabControl of AdvancedTabPage pages. The two flags are stored before
    /// InitializeComponent so the add and remove buttons are built visible or hidden, and AddPage
    /// applies the properties flag to each page. Captions come from TabPrefix and the page Number,
    /// so TabPrefix needs setting before pages are added. Removing a page only takes it out of the
    /// control; GetTabPages reports whatever remains.
    /// </summary>
    public class DescriptionEditDialog : Form
    {
        private readonly bool pagesEditable_;
        private readonly bool pagePropertiesEditable_;
        private TabControl tabControlPages;
        private Button buttonAddPage;
        private Button buttonRemovePage;

        public DescriptionEditDialog(string title, bool pagesEditable, bool pagePropertiesEditable)
        {
            pagesEditable_ = pagesEditable;
            pagePropertiesEditable_ = pagePropertiesEditable;
            InitializeComponent();
            Text = title;
        }

        public string TabPrefix { get; set; } = string.Empty;

        public void AddPage(AdvancedTabPage page)
        {
            // With prefix "DOC" and number 3 the caption is "DOC-3"; an empty prefix gives "-3".
            page.Text = string.Format("{0}-{1}", TabPrefix, page.Number);
            page.PropertiesVisible = pagePropertiesEditable_;
            tabControlPages.TabPages.Add(page);
        }

        /// <summary>
        /// Adds a page with the next free number, captioned name, holding content.
        /// </summary>
        public AdvancedTabPage CreatePage(string name, string content)
        {
            // Number is set before AddPage because the caption is built from it there.
            var page = new AdvancedTabPage { Number = NextNumber(), Content = content };
            AddPage(page);
            // A non-empty name replaces the prefix-number caption that AddPage just set.
            if (!string.IsNullOrEmpty(name)) page.Text = name;
            return page;
        }

        public List<AdvancedTabPage> GetTabPages()
        {
            var pages = new List<AdvancedTabPage>();
            foreach (TabPage page in tabControlPages.TabPages)
            {
                // Tabs that are not AdvancedTabPage are skipped.
                if (page is AdvancedTabPage p) pages.Add(p);
            }
            return pages;
        }

        public TabControl Pages => tabControlPages;

        private int NextNumber()
        {
            // Starting at 0 gives the first page number 1. With numbers 1 and 4 present the next
            // is 5, so gaps left by removed pages are not reused.
            int number = 0;
            foreach (var p in GetTabPages())
            {
                if (p.Number > number) number = p.Number;
            }
            return number + 1;
        }

        private void OnAddPageClick(object sender, System.EventArgs e)
        {
            // The new empty page is also selected, so it opens ready for typing.
            tabControlPages.SelectedTab = CreatePage(null, string.Empty);
        }

        private void OnRemovePageClick(object sender, System.EventArgs e)
        {
            // Pressing Remove with no pages does nothing.
            if (tabControlPages.SelectedTab != null)
            {
                tabControlPages.TabPages.Remove(tabControlPages.SelectedTab);
            }
        }

        private void InitializeComponent()
        {
            ClientSize = new Size(760, 560);
            StartPosition = FormStartPosition.CenterScreen;
            tabControlPages = new TabControl { Name = "tabControlPages", Dock = DockStyle.Fill };
            Controls.Add(tabControlPages);
            FlowLayoutPanel buttons = DialogLayout.AddButtons(this, StringConstants.DIALOGS_COMMON_BUTTONS_OK, StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL);
            buttonRemovePage = new Button { Name = "buttonRemovePage", Text = StringConstants.DIALOGS_COMMON_BUTTONS_REMOVE, AutoSize = true, Visible = pagesEditable_ };
            buttonRemovePage.Click += OnRemovePageClick;
            buttonAddPage = new Button { Name = "buttonAddPage", Text = StringConstants.DIALOGS_COMMON_BUTTONS_CREATE, AutoSize = true, Visible = pagesEditable_ };
            buttonAddPage.Click += OnAddPageClick;
            buttons.Controls.Add(buttonRemovePage);
            buttons.Controls.Add(buttonAddPage);
        }
    }
}
