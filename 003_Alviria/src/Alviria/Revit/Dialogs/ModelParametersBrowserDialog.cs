/*
 * Shows a text report (the model's evacuation parameters) read-only, with a close button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A single read-only monospace text box fills the form, with only a close button because
    /// AddButtons gets no OK text. A null report shows as empty.
    /// </summary>
    public class ModelParametersBrowserDialog : Form
    {
        private TextBox textBoxParameters;

        public ModelParametersBrowserDialog(string text)
        {
            InitializeComponent();
            textBoxParameters.Text = text ?? string.Empty;
            // Puts the caret at the start with nothing highlighted.
            textBoxParameters.Select(0, 0);
        }

        public string ParametersText => textBoxParameters.Text;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_MODEL_PARAMETERS_BROWSER_TITLE);
            ClientSize = new Size(700, 500);
            StartPosition = FormStartPosition.CenterScreen;
            textBoxParameters = new TextBox { Name = "textBoxParameters", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F) };
            Controls.Add(textBoxParameters);
            DialogLayout.AddButtons(this, null, StringConstants.DIALOGS_COMMON_BUTTONS_CLOSE);
        }
    }
}
