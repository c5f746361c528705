/*
 * Creates a building-structure record (@A-LAYOUT): element type (list index = LayoutElementType), number,
 * name, description and the dimensions (X axes, Y axes, lower and upper level); a functional part has one
 * property value. OK adds the LayoutItem to the model's Layout; ELC100 when a value is missing, ELC101 when
 * the number is taken (the dialog then stays open).
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// A dialog whose constructor proposes the first free number in the model's Layout;
    /// OnFormClosing does all checking and saving when the dialog closes with OK. The six dimension
    /// boxes are read in build order (X left, X right, Y left, Y right, lower level, upper level)
    /// into DefinitionParams. The property box is enabled only for the functional-part entry, and
    /// its value is required and stored only for that type. A null model or Layout skips the checks
    /// and adds nothing.
    /// </summary>
    public class LayoutCreationDialog : Form
    {
        private readonly IxnotecModel model_;
        private ComboBox comboBoxElementType;
        private NumericUpDown numericNumber;
        private TextBox textBoxName;
        private TextBox textBoxDescription;
        private readonly List<TextBox> dimensionBoxes_ = new List<TextBox>();
        private TextBox textBoxProperty;

        public LayoutCreationDialog(IxnotecModel model)
        {
            model_ = model;
            InitializeComponent();
            // Counts up from 1 past the used keys: with keys 1, 2 and 4 the proposal is 3.
            int number = 1;
            while (model_ != null && model_.Layout != null && model_.Layout.Items.ContainsKey(number)) number++;
            numericNumber.Value = number;
        }

        private static bool TryRead(TextBox box, out double value)
        {
            // Commas become dots before invariant parsing, so "2,5" and "2.5" both give 2.5, while
            // "1,000.5" turns into "1.000.5" and fails.
            return double.TryParse(box.Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && model_ != null && model_.Layout != null)
            {
                var type = (LayoutElementType)comboBoxElementType.SelectedIndex;
                var dims = new List<double>();
                double value, property = 0;
                // Boxes that do not parse are skipped, so a count lower than the box count shows
                // that a value is missing.
                foreach (TextBox box in dimensionBoxes_)
                    if (TryRead(box, out value)) dims.Add(value);
                int number = (int)numericNumber.Value;
                string error = null;
                // A missing value is reported before a duplicate number, and a negative index is
                // caught here before the enum cast is used.
                if (comboBoxElementType.SelectedIndex < 0 || dims.Count < dimensionBoxes_.Count
                    || (type == LayoutElementType.FT_LET_FUNCTIONAL_PART && !TryRead(textBoxProperty, out property)))
                    error = StringConstants.ERR_LAYOUT_CREATION_100;
                else if (model_.Layout.Items.ContainsKey(number))
                    error = string.Format("{0}: {1}", StringConstants.ERR_LAYOUT_CREATION_101, number);
                if (error != null)
                {
                    ServiceProvider.Instance.GetService<MessageService>().ShowMessage(error);
                    // Cancelling the close and resetting DialogResult to None keeps the modal form
                    // open for correction.
                    e.Cancel = true;
                    DialogResult = DialogResult.None;
                    return;
                }
                // The item is created with the dimensions definition type; its number is then
                // assigned again and the name and description are trimmed.
                var item = LayoutItem.Create(type, number, LayoutElementDefinitionType.FT_LEDT_DIMENSIONS);
                item.Number = number;
                item.Name = textBoxName.Text.Trim();
                item.Comment = textBoxDescription.Text.Trim();
                item.DefinitionParams = dims;
                if (type == LayoutElementType.FT_LET_FUNCTIONAL_PART) item.Params.Add(property);
                // The parent is linked before the item joins Items under its number, which the
                // earlier ContainsKey check has shown to be free.
                item.Parent = model_.Layout;
                model_.Layout.Items.Add(number, item);
            }
            // Runs for both successful OK and non-OK closes, so the base FormClosing handlers see
            // the final Cancel value.
            base.OnFormClosing(e);
        }

        public ComboBox ElementTypeComboBox => comboBoxElementType;
        public NumericUpDown NumberBox => numericNumber;
        public TextBox NameBox => textBoxName;
        public TextBox DescriptionBox => textBoxDescription;
        public IList<TextBox> DimensionBoxes => dimensionBoxes_;
        public TextBox PropertyBox => textBoxProperty;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_TITLE);
            ClientSize = new Size(460, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            var main = new GroupBox { Dock = DockStyle.Top, Height = 140 };
            var mainTable = DialogLayout.CreateTable();
            comboBoxElementType = DialogLayout.AddRow(mainTable, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_STRUCTURE_ELEMENT_TYPE_LABEL,
                DialogLayout.CreateList(StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FLOOR, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_SECTION,
                    StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FIRE_COMPARTMENT, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FUNCTIONAL_PART));
            comboBoxElementType.Name = "comboBoxElementType";
            comboBoxElementType.SelectedIndex = 0;
            numericNumber = DialogLayout.AddRow(mainTable, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_NUMBER_LABEL, new NumericUpDown { Name = "numericNumber", Minimum = 1, Maximum = int.MaxValue });
            textBoxName = DialogLayout.AddRow(mainTable, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_NAME_LABEL, new TextBox { Name = "textBoxName" });
            textBoxDescription = DialogLayout.AddRow(mainTable, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_DESCRIPTION_LABEL, new TextBox { Name = "textBoxDescription" });
            main.Controls.Add(mainTable);

            var dimensions = new GroupBox { Text = StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_DIMENSIONS_LABEL, Dock = DockStyle.Fill };
            var dimTable = DialogLayout.CreateTable();
            foreach (string label in new[] { StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_X_LEFT_LABEL, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_X_RIGHT_LABEL,
                StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_Y_LEFT_LABEL, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_Y_RIGHT_LABEL,
                StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_LOWER_LEVEL_LABEL, StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_UPPER_LEVEL_LABEL })
                dimensionBoxes_.Add(DialogLayout.AddRow(dimTable, label, new TextBox { Name = "textBoxDimension" + dimensionBoxes_.Count }));
            dimensions.Controls.Add(dimTable);

            var properties = new GroupBox { Text = StringConstants.DIALOGS_LAYOUT_CREATION_DIALOG_PROPERTIES_GROUPBOX, Dock = DockStyle.Bottom, Height = 60 };
            textBoxProperty = new TextBox { Name = "textBoxProperty", Dock = DockStyle.Top, Enabled = false };
            comboBoxElementType.SelectedIndexChanged += (s, a) => textBoxProperty.Enabled = (LayoutElementType)comboBoxElementType.SelectedIndex == LayoutElementType.FT_LET_FUNCTIONAL_PART;
            properties.Controls.Add(textBoxProperty);

            Controls.Add(dimensions);
            Controls.Add(properties);
            Controls.Add(main);
            DialogLayout.AddButtons(this, StringConstants.DIALOGS_COMMON_BUTTONS_OK, StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL);
        }
    }
}
