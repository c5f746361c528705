/*
 * Asks for the name of a new calculation case and where its data is stored (the list index is
 * the SessionDataStoringType: project, hard drive).
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A fixed-size dialog with a case name box prefilled with a default and a two-entry storage
    /// list preselected to its first entry. OK and Cancel come from DialogLayout.AddButtons, and
    /// callers read the results through the getters.
    /// </summary>
    public class CaseCreationDialog : Form
    {
        private TextBox textBoxCaseName;
        private ComboBox comboBoxDataStoringType;

        public CaseCreationDialog()
        {
            InitializeComponent();
        }

        public string GetCaseName()
        {
            // The name is trimmed, so one made only of spaces comes back empty.
            return textBoxCaseName.Text.Trim();
        }

        public int GetDataStoringType()
        {
            // A cleared selection (-1) reads as 0, the first entry.
            return comboBoxDataStoringType.SelectedIndex < 0 ? 0 : comboBoxDataStoringType.SelectedIndex;
        }

        public TextBox CaseNameTextBox => textBoxCaseName;
        public ComboBox DataStoringTypeComboBox => comboBoxDataStoringType;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_CASE_CREATION_TITLE);
            ClientSize = new Size(420, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            var group = new GroupBox { Text = StringConstants.DIALOGS_CASE_CREATION_DEFAULT_CASE_GROUPBOX_NAME, Dock = DockStyle.Fill };
            var table = DialogLayout.CreateTable();
            textBoxCaseName = DialogLayout.AddRow(table, StringConstants.DIALOGS_CASE_CREATION_CASE_NAME_TITLE, new TextBox { Name = "textBoxCaseName", Text = StringConstants.DIALOGS_CASE_CREATION_DEFAULT_CASE_NAME });
            comboBoxDataStoringType = DialogLayout.AddRow(table, StringConstants.DIALOGS_CASE_CREATION_DATA_STORING_TYPE_TITLE,
                DialogLayout.CreateList(StringConstants.DIALOGS_CASE_CREATION_DATA_STORING_TYPE_PROJECT, StringConstants.DIALOGS_CASE_CREATION_DATA_STORING_TYPE_HDD));
            comboBoxDataStoringType.Name = "comboBoxDataStoringType";
            comboBoxDataStoringType.SelectedIndex = 0;
            group.Controls.Add(table);
            Controls.Add(group);
            DialogLayout.AddButtons(this, StringConstants.DIALOGS_COMMON_BUTTONS_CREATE, StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL);
        }
    }
}
