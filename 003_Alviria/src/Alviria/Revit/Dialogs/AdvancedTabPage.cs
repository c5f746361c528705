/*
 * A tab page holding one text (a model description or the tag list) with its number, name,
 * description and tag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A TabPage split into a fill-docked monospace text box and a top-docked table of name,
    /// description and tag rows built through DialogLayout. Every property reads and writes the
    /// controls directly, so nothing is cached apart from Number. Name and Tag hide the Control
    /// members of the same names and go to the name box and the spinner instead. Number is plain
    /// storage that DescriptionEditDialog uses for captions and for numbering new pages.
    /// </summary>
    public class AdvancedTabPage : TabPage
    {
        private int number_;
        private readonly TableLayoutPanel properties_;
        private readonly TextBox nameTbx_;
        private readonly TextBox descriptionTbx_;
        private readonly NumericUpDown tagNum_;

        public AdvancedTabPage()
        {
            TextBox = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F) };
            properties_ = DialogLayout.CreateTable();
            properties_.Dock = DockStyle.Top;
            nameTbx_ = DialogLayout.AddRow(properties_, StringConstants.DIALOGS_TAB_EDIT_DIALOG_NAME_LABEL, new TextBox());
            descriptionTbx_ = DialogLayout.AddRow(properties_, StringConstants.DIALOGS_TAB_EDIT_DIALOG_DESCRIPTION_LABEL, new TextBox());
            // The spinner spans the whole int range, so the Tag setter accepts any int.
            tagNum_ = DialogLayout.AddRow(properties_, StringConstants.DIALOGS_TAB_EDIT_DIALOG_TAG_LABEL, new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue });
            // The fill box is added before the top-docked table, so WinForms docks the table first
            // and the text takes only the remaining space.
            Controls.Add(TextBox);
            Controls.Add(properties_);
        }

        public TextBox TextBox { get; }

        public int Number
        {
            get => number_;
            set => number_ = value;
        }

        public new string Name
        {
            get => nameTbx_.Text;
            // A null value is stored as an empty string, so the getter never returns null.
            set => nameTbx_.Text = value ?? string.Empty;
        }

        public string Description
        {
            get => descriptionTbx_.Text;
            set => descriptionTbx_.Text = value ?? string.Empty;
        }

        public new int Tag
        {
            get => (int)tagNum_.Value;
            set => tagNum_.Value = value;
        }

        public string Content
        {
            get => TextBox.Text;
            set => TextBox.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Shows or hides the name, description and tag fields.
        /// </summary>
        public bool PropertiesVisible
        {
            get => properties_.Visible;
            set => properties_.Visible = value;
        }
    }
}
