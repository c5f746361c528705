/*
 * Edits the model's identification (@A-TITUL): id description, title and language code, version
 * and subversion. OK writes them into the model's Titul items, adding the missing ones.
 */
using System.Drawing;
using System.Windows.Forms;
using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Dialogs
{
    public class TitulEditDialog : Form
    {
        /// <summary>
        /// May be null. Find then returns null, the fields stay empty, and OnFormClosing writes
        /// nothing.
        /// </summary>
        private readonly IxnotecModel model_;
        private TextBox textBoxDescription;
        private TextBox textBoxTitle;
        private TextBox textBoxLangCode;
        private NumericUpDown numericVersion;
        private NumericUpDown numericSubversion;

        public TitulEditDialog(IxnotecModel model)
        {
            model_ = model;
            InitializeComponent();
            var id = Find<IdTitulItem>();
            var name = Find<NameTitulItem>();
            var version = Find<VersionTitulItem>();
            // Fields without a matching item keep their empty defaults, and null strings become
            // empty text.
            if (id != null) textBoxDescription.Text = id.Comment ?? string.Empty;
            if (name != null) { textBoxTitle.Text = name.Title ?? string.Empty; textBoxLangCode.Text = name.LangCode ?? string.Empty; }
            if (version != null) { numericVersion.Value = version.Version; numericSubversion.Value = version.SubVersion; }
        }

        /// <summary>
        /// Returns the first value in Titul.Items whose runtime type is T or derives from T, or
        /// null. When several items match, only the first one found is read and edited.
        /// </summary>
        private T Find<T>() where T : TitulItem
        {
            if (model_ == null || model_.Titul == null) return null;
            foreach (var item in model_.Titul.Items.Values)
            {
                if (item is T t) return t;
            }
            return null;
        }

        /// <summary>
        /// The created instance is used only when no item of type T exists, and is discarded
        /// otherwise. A new item gets the lowest free positive key as both key and Number. With
        /// keys 1, 2 and 4, it gets 3.
        /// </summary>
        private T GetOrAdd<T>(T created, TitulItemType type) where T : TitulItem
        {
            T item = Find<T>();
            if (item == null)
            {
                item = created;
                item.Type = type;
                int number = 1;
                while (model_.Titul.Items.ContainsKey(number)) number++;
                item.Number = number;
                model_.Titul.Items.Add(number, item);
            }
            return item;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The Titul itself must already exist. This dialog adds items to it but never creates
            // it.
            if (DialogResult == DialogResult.OK && model_ != null && model_.Titul != null)
            {
                // Each Create call runs before GetOrAdd, even when an item already exists. OK on a
                // model lacking all three items adds three new items with consecutive free keys.
                GetOrAdd(IdTitulItem.Create(), TitulItemType.FT_TTT_ID).Comment = textBoxDescription.Text;
                var name = GetOrAdd(NameTitulItem.Create(), TitulItemType.FT_TTT_NAME);
                name.Title = textBoxTitle.Text;
                name.LangCode = textBoxLangCode.Text;
                var version = GetOrAdd(VersionTitulItem.Create(), TitulItemType.FT_TTT_VERSION);
                version.Version = (int)numericVersion.Value;
                version.SubVersion = (int)numericSubversion.Value;
            }
            base.OnFormClosing(e);
        }

        public TextBox DescriptionBox => textBoxDescription;
        public TextBox TitleBox => textBoxTitle;
        public TextBox LangCodeBox => textBoxLangCode;
        public NumericUpDown VersionBox => numericVersion;
        public NumericUpDown SubversionBox => numericSubversion;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_TITLE);
            ClientSize = new Size(460, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            var identity = new GroupBox { Text = StringConstants.DIALOGS_TITUL_EDIT_DIALOG_IDENTITY_GROUPBOX, Dock = DockStyle.Top, Height = 130 };
            var identityTable = DialogLayout.CreateTable();
            textBoxTitle = DialogLayout.AddRow(identityTable, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_TITLE_LABEL, new TextBox { Name = "textBoxTitle" });
            textBoxDescription = DialogLayout.AddRow(identityTable, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_DESCRIPTION_LABEL, new TextBox { Name = "textBoxDescription" });
            textBoxLangCode = DialogLayout.AddRow(identityTable, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_LANGCODE_LABEL, new TextBox { Name = "textBoxLangCode" });
            identity.Controls.Add(identityTable);

            var versionGroup = new GroupBox { Text = StringConstants.DIALOGS_TITUL_EDIT_DIALOG_VERSION_GROUPBOX, Dock = DockStyle.Fill };
            var versionTable = DialogLayout.CreateTable();
            numericVersion = DialogLayout.AddRow(versionTable, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_VERSION_LABEL, new NumericUpDown { Name = "numericVersion", Maximum = int.MaxValue });
            numericSubversion = DialogLayout.AddRow(versionTable, StringConstants.DIALOGS_TITUL_EDIT_DIALOG_SUBVERSION_LABEL, new NumericUpDown { Name = "numericSubversion", Maximum = int.MaxValue });
            versionGroup.Controls.Add(versionTable);

            Controls.Add(versionGroup);
            Controls.Add(identity);
            DialogLayout.AddButtons(this, StringConstants.DIALOGS_COMMON_BUTTONS_OK, StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL);
        }
    }
}
