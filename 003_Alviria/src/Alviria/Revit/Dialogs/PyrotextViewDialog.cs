/*
 * Shows flat-text models read-only, one tab page per text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A form holding one TabControl, to which CreatePage adds a read-only monospace text page per
    /// model; the only button closes the dialog.
    /// </summary>
    public class PyrotextViewDialog : Form
    {
        private TabControl tabControlPages;

        public PyrotextViewDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds a page titled name showing content.
        /// </summary>
        public TabPage CreatePage(string name, string content)
        {
            // An empty or null name falls back to the page's position: with two pages present, the
            // new one is titled "3".
            var page = new TabPage(string.IsNullOrEmpty(name) ? (tabControlPages.TabCount + 1).ToString() : name);
            // Null content is shown as an empty text.
            page.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F), Text = content ?? string.Empty });
            tabControlPages.TabPages.Add(page);
            return page;
        }

        public TabControl.TabPageCollection Pages => tabControlPages.TabPages;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_PYROTEXT_VIEW_DIALOG_TITLE);
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            tabControlPages = new TabControl { Name = "tabControlPages", Dock = DockStyle.Fill };
            Controls.Add(tabControlPages);
            DialogLayout.AddButtons(this, null, StringConstants.DIALOGS_COMMON_BUTTONS_CLOSE);
        }
    }
}
