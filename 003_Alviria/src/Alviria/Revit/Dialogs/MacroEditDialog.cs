/*
 * A dialog for editing a list of macro variables, each with a variable name, value, title and
 * description. The left list box shows each macro's wrapped variable name, and the right panel
 * edits whichever one is selected. Item i of the list box always stands for _macros[i], and the
 * add, remove and move handlers change both collections together to keep that pairing. Edits are
 * written back when Enter is pressed or when focus leaves an edit box. The caller shows the form,
 * checks DialogResult, and reads the result through GetMacros.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Dialogs
{
    public class MacroEditDialog : Form
    {
        /// <summary>
        /// Working list of macros, kept in the same order as listBoxMacros.Items. A new list is
        /// built from the caller's items, so adding, removing or reordering here leaves the
        /// caller's list unchanged.
        /// </summary>
        List<TMacroItem> _macros;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.ListBox listBoxMacros;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDialogManageButtons;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox groupBoxMacroParams;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMacroParams;
        private System.Windows.Forms.TextBox textBoxMacroDescription;
        private System.Windows.Forms.TextBox textBoxMacroName;
        private System.Windows.Forms.TextBox textBoxVariableValue;
        private System.Windows.Forms.Label labelVariableName;
        private System.Windows.Forms.Label labelVariableValue;
        private System.Windows.Forms.Label labelMacroName;
        private System.Windows.Forms.Label labelMacroDescription;
        private System.Windows.Forms.TextBox textBoxVariableName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMarcroManageButtons;
        private System.Windows.Forms.Button buttonAddMacro;
        private System.Windows.Forms.Button buttonRemoveMacro;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonMacroMoveUp;
        private System.Windows.Forms.Button buttonMacroMoveDown;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// A null or empty input gives an empty list. The first macro is selected, which raises
        /// SelectedIndexChanged and fills the edit boxes.
        /// </summary>
        public MacroEditDialog(List<TMacroItem> initialMacros)
        {
            _macros = null;

            // Localize must come after InitializeComponent, because it overwrites the designer's
            // literal texts on controls that must already exist.
            InitializeComponent();
            Localize();

            if ((initialMacros == null) || (initialMacros.Count == 0))
            {
                _macros = new List<TMacroItem>();
            }
            else
            {
                _macros = new List<TMacroItem>(initialMacros.ToArray());
            }

            foreach (TMacroItem macroItem in _macros)
            {
                String itemText = macroItem.VariableName;

                listBoxMacros.Items.Add(itemText);
            }

            if (listBoxMacros.Items.Count > 0)
                listBoxMacros.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets every caption from StringConstants. The title is the application name and the
        /// dialog title joined by " - ".
        /// </summary>
        protected void Localize()
        {
            groupBoxMacroParams.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_MACRO_PARAMS_GROUPBOX;

            labelVariableName.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_VARIABLE_NAME_LABEL;
            labelMacroName.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_MACRO_NAME_LABEL;
            labelMacroDescription.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_MACRO_DESCRIPTION_LABEL;

            saveButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_SAVE;
            cancelButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL;

            buttonMacroMoveDown.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_MACRO_DOWN_BUTTON;
            buttonRemoveMacro.Text = StringConstants.DIALOGS_COMMON_BUTTONS_REMOVE;
            buttonAddMacro.Text = StringConstants.DIALOGS_COMMON_BUTTONS_CREATE;
            buttonMacroMoveUp.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_MACRO_UP_BUTTON;

            labelVariableValue.Text = StringConstants.DIALOGS_MACRO_EDIT_DIALOG_VARIABLE_VALUE_LABEL;

            Text = string.Format("{0} - {1}",
                StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_MACRO_EDIT_DIALOG_TITLE);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box takes about 26% of the width and the edit group the rest. All four edit
        /// boxes share the same KeyDown and Leave handlers, so the same commit logic runs for every
        /// field.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.listBoxMacros = new System.Windows.Forms.ListBox();
            this.groupBoxMacroParams = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelMacroParams = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxMacroDescription = new System.Windows.Forms.TextBox();
            this.textBoxMacroName = new System.Windows.Forms.TextBox();
            this.textBoxVariableValue = new System.Windows.Forms.TextBox();
            this.labelVariableName = new System.Windows.Forms.Label();
            this.labelVariableValue = new System.Windows.Forms.Label();
            this.labelMacroName = new System.Windows.Forms.Label();
            this.labelMacroDescription = new System.Windows.Forms.Label();
            this.textBoxVariableName = new System.Windows.Forms.TextBox();
            this.tableLayoutPanelDialogManageButtons = new System.Windows.Forms.TableLayoutPanel();
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanelMarcroManageButtons = new System.Windows.Forms.TableLayoutPanel();
            this.buttonMacroMoveDown = new System.Windows.Forms.Button();
            this.buttonRemoveMacro = new System.Windows.Forms.Button();
            this.buttonAddMacro = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonMacroMoveUp = new System.Windows.Forms.Button();
            this.tableLayoutPanelMain.SuspendLayout();
            this.groupBoxMacroParams.SuspendLayout();
            this.tableLayoutPanelMacroParams.SuspendLayout();
            this.tableLayoutPanelDialogManageButtons.SuspendLayout();
            this.tableLayoutPanelMarcroManageButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelMain.ColumnCount = 2;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.4988F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 73.5012F));
            this.tableLayoutPanelMain.Controls.Add(this.listBoxMacros, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxMacroParams, 1, 0);
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 1;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(847, 446);
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // listBoxMacros
            // 
            this.listBoxMacros.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxMacros.FormattingEnabled = true;
            this.listBoxMacros.Location = new System.Drawing.Point(3, 6);
            this.listBoxMacros.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.listBoxMacros.Name = "listBoxMacros";
            this.listBoxMacros.Size = new System.Drawing.Size(218, 433);
            this.listBoxMacros.TabIndex = 0;
            this.listBoxMacros.SelectedIndexChanged += new System.EventHandler(this.listBoxMacros_SelectedIndexChanged);
            // 
            // groupBoxMacroParams
            // 
            this.groupBoxMacroParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMacroParams.Controls.Add(this.tableLayoutPanelMacroParams);
            this.groupBoxMacroParams.Location = new System.Drawing.Point(227, 0);
            this.groupBoxMacroParams.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
            this.groupBoxMacroParams.Name = "groupBoxMacroParams";
            this.groupBoxMacroParams.Size = new System.Drawing.Size(617, 441);
            this.groupBoxMacroParams.TabIndex = 1;
            this.groupBoxMacroParams.TabStop = false;
            this.groupBoxMacroParams.Text = "Редактирование параметров макропеременной";
            // 
            // tableLayoutPanelMacroParams
            // 
            this.tableLayoutPanelMacroParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelMacroParams.ColumnCount = 2;
            this.tableLayoutPanelMacroParams.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.27851F));
            this.tableLayoutPanelMacroParams.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.72149F));
            this.tableLayoutPanelMacroParams.Controls.Add(this.textBoxMacroDescription, 1, 3);
            this.tableLayoutPanelMacroParams.Controls.Add(this.textBoxMacroName, 1, 2);
            this.tableLayoutPanelMacroParams.Controls.Add(this.textBoxVariableValue, 1, 1);
            this.tableLayoutPanelMacroParams.Controls.Add(this.labelVariableName, 0, 0);
            this.tableLayoutPanelMacroParams.Controls.Add(this.labelVariableValue, 0, 1);
            this.tableLayoutPanelMacroParams.Controls.Add(this.labelMacroName, 0, 2);
            this.tableLayoutPanelMacroParams.Controls.Add(this.labelMacroDescription, 0, 3);
            this.tableLayoutPanelMacroParams.Controls.Add(this.textBoxVariableName, 1, 0);
            this.tableLayoutPanelMacroParams.Location = new System.Drawing.Point(6, 19);
            this.tableLayoutPanelMacroParams.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.tableLayoutPanelMacroParams.Name = "tableLayoutPanelMacroParams";
            this.tableLayoutPanelMacroParams.RowCount = 10;
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMacroParams.Size = new System.Drawing.Size(603, 416);
            this.tableLayoutPanelMacroParams.TabIndex = 2;
            // 
            // textBoxMacroDescription
            // 
            this.textBoxMacroDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMacroDescription.Location = new System.Drawing.Point(215, 95);
            this.textBoxMacroDescription.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.textBoxMacroDescription.Name = "textBoxMacroDescription";
            this.textBoxMacroDescription.Size = new System.Drawing.Size(385, 20);
            this.textBoxMacroDescription.TabIndex = 7;
            this.textBoxMacroDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxVariableName_KeyDown);
            this.textBoxMacroDescription.Leave += new System.EventHandler(this.textBoxVariableName_TextChanged);
            // 
            // textBoxMacroName
            // 
            this.textBoxMacroName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMacroName.Location = new System.Drawing.Point(215, 65);
            this.textBoxMacroName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.textBoxMacroName.Name = "textBoxMacroName";
            this.textBoxMacroName.Size = new System.Drawing.Size(385, 20);
            this.textBoxMacroName.TabIndex = 6;
            this.textBoxMacroName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxVariableName_KeyDown);
            this.textBoxMacroName.Leave += new System.EventHandler(this.textBoxVariableName_TextChanged);
            // 
            // textBoxVariableValue
            // 
            this.textBoxVariableValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxVariableValue.Location = new System.Drawing.Point(215, 35);
            this.textBoxVariableValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.textBoxVariableValue.Name = "textBoxVariableValue";
            this.textBoxVariableValue.Size = new System.Drawing.Size(385, 20);
            this.textBoxVariableValue.TabIndex = 5;
            this.textBoxVariableValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxVariableName_KeyDown);
            this.textBoxVariableValue.Leave += new System.EventHandler(this.textBoxVariableName_TextChanged);
            // 
            // labelVariableName
            // 
            this.labelVariableName.AutoSize = true;
            this.labelVariableName.Location = new System.Drawing.Point(3, 7);
            this.labelVariableName.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelVariableName.Name = "labelVariableName";
            this.labelVariableName.Size = new System.Drawing.Size(146, 13);
            this.labelVariableName.TabIndex = 0;
            this.labelVariableName.Text = "Строка имени переменной:";
            // 
            // labelVariableValue
            // 
            this.labelVariableValue.AutoSize = true;
            this.labelVariableValue.Location = new System.Drawing.Point(3, 37);
            this.labelVariableValue.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelVariableValue.Name = "labelVariableValue";
            this.labelVariableValue.Size = new System.Drawing.Size(123, 13);
            this.labelVariableValue.TabIndex = 1;
            this.labelVariableValue.Text = "Значение переменной:";
            // 
            // labelMacroName
            // 
            this.labelMacroName.AutoSize = true;
            this.labelMacroName.Location = new System.Drawing.Point(3, 67);
            this.labelMacroName.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelMacroName.Name = "labelMacroName";
            this.labelMacroName.Size = new System.Drawing.Size(60, 13);
            this.labelMacroName.TabIndex = 2;
            this.labelMacroName.Text = "Название:";
            // 
            // labelMacroDescription
            // 
            this.labelMacroDescription.AutoSize = true;
            this.labelMacroDescription.Location = new System.Drawing.Point(3, 97);
            this.labelMacroDescription.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelMacroDescription.Name = "labelMacroDescription";
            this.labelMacroDescription.Size = new System.Drawing.Size(60, 13);
            this.labelMacroDescription.TabIndex = 3;
            this.labelMacroDescription.Text = "Описание:";
            // 
            // textBoxVariableName
            // 
            this.textBoxVariableName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxVariableName.Location = new System.Drawing.Point(215, 5);
            this.textBoxVariableName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.textBoxVariableName.Name = "textBoxVariableName";
            this.textBoxVariableName.Size = new System.Drawing.Size(385, 20);
            this.textBoxVariableName.TabIndex = 4;
            this.textBoxVariableName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxVariableName_KeyDown);
            this.textBoxVariableName.Leave += new System.EventHandler(this.textBoxVariableName_TextChanged);
            // 
            // tableLayoutPanelDialogManageButtons
            // 
            this.tableLayoutPanelDialogManageButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelDialogManageButtons.ColumnCount = 2;
            this.tableLayoutPanelDialogManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelDialogManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelDialogManageButtons.Controls.Add(this.saveButton, 0, 0);
            this.tableLayoutPanelDialogManageButtons.Controls.Add(this.cancelButton, 1, 0);
            this.tableLayoutPanelDialogManageButtons.Location = new System.Drawing.Point(659, 506);
            this.tableLayoutPanelDialogManageButtons.Name = "tableLayoutPanelDialogManageButtons";
            this.tableLayoutPanelDialogManageButtons.RowCount = 1;
            this.tableLayoutPanelDialogManageButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelDialogManageButtons.Size = new System.Drawing.Size(197, 30);
            this.tableLayoutPanelDialogManageButtons.TabIndex = 2;
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(3, 3);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(94, 23);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.AutoSize = true;
            this.cancelButton.Location = new System.Drawing.Point(103, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(94, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // tableLayoutPanelMarcroManageButtons
            // 
            this.tableLayoutPanelMarcroManageButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanelMarcroManageButtons.ColumnCount = 2;
            this.tableLayoutPanelMarcroManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelMarcroManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelMarcroManageButtons.Controls.Add(this.buttonMacroMoveDown, 1, 0);
            this.tableLayoutPanelMarcroManageButtons.Controls.Add(this.buttonRemoveMacro, 0, 0);
            this.tableLayoutPanelMarcroManageButtons.Location = new System.Drawing.Point(15, 510);
            this.tableLayoutPanelMarcroManageButtons.Name = "tableLayoutPanelMarcroManageButtons";
            this.tableLayoutPanelMarcroManageButtons.RowCount = 1;
            this.tableLayoutPanelMarcroManageButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMarcroManageButtons.Size = new System.Drawing.Size(197, 30);
            this.tableLayoutPanelMarcroManageButtons.TabIndex = 2;
            // 
            // buttonMacroMoveDown
            // 
            this.buttonMacroMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMacroMoveDown.AutoSize = true;
            this.buttonMacroMoveDown.Location = new System.Drawing.Point(103, 3);
            this.buttonMacroMoveDown.Name = "buttonMacroMoveDown";
            this.buttonMacroMoveDown.Size = new System.Drawing.Size(94, 23);
            this.buttonMacroMoveDown.TabIndex = 1;
            this.buttonMacroMoveDown.Text = "Вниз";
            this.buttonMacroMoveDown.UseVisualStyleBackColor = true;
            this.buttonMacroMoveDown.Click += new System.EventHandler(this.buttonMacroMoveDown_Click);
            // 
            // buttonRemoveMacro
            // 
            this.buttonRemoveMacro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoveMacro.AutoSize = true;
            this.buttonRemoveMacro.Location = new System.Drawing.Point(3, 3);
            this.buttonRemoveMacro.Name = "buttonRemoveMacro";
            this.buttonRemoveMacro.Size = new System.Drawing.Size(94, 23);
            this.buttonRemoveMacro.TabIndex = 1;
            this.buttonRemoveMacro.Text = "Удалить";
            this.buttonRemoveMacro.UseVisualStyleBackColor = true;
            this.buttonRemoveMacro.Click += new System.EventHandler(this.buttonRemoveMacro_Click);
            // 
            // buttonAddMacro
            // 
            this.buttonAddMacro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddMacro.Location = new System.Drawing.Point(3, 3);
            this.buttonAddMacro.Name = "buttonAddMacro";
            this.buttonAddMacro.Size = new System.Drawing.Size(94, 23);
            this.buttonAddMacro.TabIndex = 0;
            this.buttonAddMacro.Text = "Создать";
            this.buttonAddMacro.UseVisualStyleBackColor = true;
            this.buttonAddMacro.Click += new System.EventHandler(this.buttonAddMacro_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.Controls.Add(this.buttonAddMacro, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonMacroMoveUp, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(15, 474);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(197, 30);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // buttonMacroMoveUp
            // 
            this.buttonMacroMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMacroMoveUp.Location = new System.Drawing.Point(103, 3);
            this.buttonMacroMoveUp.Name = "buttonMacroMoveUp";
            this.buttonMacroMoveUp.Size = new System.Drawing.Size(94, 23);
            this.buttonMacroMoveUp.TabIndex = 0;
            this.buttonMacroMoveUp.Text = "Вверх";
            this.buttonMacroMoveUp.UseVisualStyleBackColor = true;
            this.buttonMacroMoveUp.Click += new System.EventHandler(this.buttonMacroMoveUp_Click);
            // 
            // MacroEditDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(871, 552);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanelMarcroManageButtons);
            this.Controls.Add(this.tableLayoutPanelDialogManageButtons);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "MacroEditDialog";
            this.Text = "ПРИМЕР:Пиротек - Редактирование макропеременных модели";
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.groupBoxMacroParams.ResumeLayout(false);
            this.tableLayoutPanelMacroParams.ResumeLayout(false);
            this.tableLayoutPanelMacroParams.PerformLayout();
            this.tableLayoutPanelDialogManageButtons.ResumeLayout(false);
            this.tableLayoutPanelDialogManageButtons.PerformLayout();
            this.tableLayoutPanelMarcroManageButtons.ResumeLayout(false);
            this.tableLayoutPanelMarcroManageButtons.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the working list itself, not a copy, so it shows every change made while the
        /// dialog was open.
        /// </summary>
        public IReadOnlyList<TMacroItem> GetMacros()
        {
            return _macros;
        }

        /// <summary>
        /// Removes the two-character prefix and the one-character suffix from the selected text.
        /// For example, "$%testMacro%" has length 12, so Substring(2, 9) gives "testMacro". Text of
        /// three characters or fewer returns null.
        /// </summary>
        public String GetSelectedMacroVariableName()
        {
            if (listBoxMacros.SelectedIndex >= 0)
            {
                String variableName = listBoxMacros.SelectedItem.ToString();
                if (variableName.Length > 3)
                {
                    String result = variableName.Substring(2, variableName.Length - 3);

                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches names by comparing their hash codes and returns the first macro that matches, or
        /// null when none does.
        /// </summary>
        public TMacroItem GetMacro(String variableName)
        {
            foreach (TMacroItem macroItem in _macros)
            {
                if (macroItem.VariableName.GetHashCode() == variableName.GetHashCode())
                {
                    return macroItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Commits the edit boxes to the macro whose name is shown in the selected list row. If no
        /// row is selected or nothing matches, it does nothing.
        /// </summary>
        public void UpdateListBox()
        {
            if (listBoxMacros.SelectedIndex >= 0)
            {
                TMacroItem macroItem = GetMacro(listBoxMacros.SelectedItem.ToString());
                if (macroItem != null)
                {
                    UpdateMacro(macroItem.VariableName);
                }
            }
        }


        public void UpdateMacro(String variableName)
        {
            TMacroItem macroItem = GetMacro(variableName);
            if (macroItem != null)
            {
                // The editor shows the bare name, so the "$%...%" wrapper is added back here
                // before storing. Typing "rate" stores "$%rate%".
                var newVariableName = String.Format("$%{0}%", textBoxVariableName.Text);
                macroItem.VariableName = newVariableName;
                macroItem.VariableValue = textBoxVariableValue.Text;

                macroItem.Name = textBoxMacroName.Text;
                macroItem.Comment = textBoxMacroDescription.Text;

                // Puts the new name into the selected row, so the next lookup by list text finds
                // the renamed macro.
                listBoxMacros.Items[listBoxMacros.SelectedIndex] = macroItem.VariableName;
            }
        }


        private void buttonAddMacro_Click(object sender, EventArgs e)
        {
            // Each new macro starts with these fixed placeholder values. Because of the duplicate
            // check below, a second click does nothing until the first placeholder has been
            // renamed.
            string name = "$%testMacro%";
            string value = "123454321";

            TMacroItem macroItem = TMacroItem.Create(name, value);
            macroItem.Name = "test title";
            macroItem.Comment = "test description";

            if (GetMacro(macroItem.VariableName) == null)
            {
                // With a row selected, the new macro goes just after it in both collections at the
                // same index. Selecting it then raises SelectedIndexChanged, which loads its
                // fields into the editor.
                if (listBoxMacros.SelectedIndex >= 0)
                {
                    _macros.Insert(listBoxMacros.SelectedIndex + 1, macroItem);
                    listBoxMacros.Items.Insert(listBoxMacros.SelectedIndex + 1, macroItem.VariableName);
                    listBoxMacros.SelectedIndex = listBoxMacros.SelectedIndex + 1;
                }
                else
                {
                    _macros.Add(macroItem);
                    listBoxMacros.Items.Add(macroItem.VariableName);
                    listBoxMacros.SelectedIndex = listBoxMacros.Items.Count - 1;
                }
            }
        }

        private void buttonRemoveMacro_Click(object sender, EventArgs e)
        {
            if (listBoxMacros.SelectedIndex >= 0)
            {
                // Removes an entry only when the selected text matches a stored macro. The same
                // index is then removed from both collections to keep them paired.
                TMacroItem selectedItem = GetMacro(listBoxMacros.SelectedItem.ToString());
                if (selectedItem != null)
                {
                    _macros.RemoveAt(listBoxMacros.SelectedIndex);
                    listBoxMacros.Items.RemoveAt(listBoxMacros.SelectedIndex);
                }
            }
        }

        private void buttonMacroMoveUp_Click(object sender, EventArgs e)
        {
            this._MoveSelectedItem(this.listBoxMacros, -1);
        }

        private void buttonMacroMoveDown_Click(object sender, EventArgs e)
        {
            this._MoveSelectedItem(this.listBoxMacros, 1);
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it. The caller then reads GetMacros.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Finds the macro shown in the selected row and copies its fields into the edit boxes,
        /// with the name box getting the unwrapped name.
        /// </summary>
        private void listBoxMacros_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxMacros.SelectedIndex >= 0)
            {
                foreach (var macroItem in _macros)
                {
                    if (macroItem.VariableName.GetHashCode() == listBoxMacros.SelectedItem.ToString().GetHashCode())
                    {
                        textBoxVariableName.Text = GetSelectedMacroVariableName();
                        textBoxVariableValue.Text = macroItem.VariableValue;

                        textBoxMacroName.Text = macroItem.Name;
                        textBoxMacroDescription.Text = macroItem.Comment;

                        break;
                    }
                }
            }
        }


        private void textBoxVariableName_TextChanged(object sender, EventArgs e)
        {
            UpdateListBox();
        }

        /// <summary>
        /// Enter commits the current edits. Space is suppressed only in the variable-name box, so
        /// typing cannot put a space into a name.
        /// </summary>
        private void textBoxVariableName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.UpdateListBox();
            }

            if (sender == this.textBoxVariableName && e.KeyCode == Keys.Space)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void textBoxVariableName_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        public void MoveSelectedItemUp(ListBox listBox)
        {
            this._MoveSelectedItem(listBox, -1);
        }
        public void MoveSelectedItemDown(ListBox listBox)
        {
            this._MoveSelectedItem(listBox, 1);
        }
        /// <summary>
        /// Moves the selected row by direction, which is -1 for up and +1 for down, and does
        /// nothing at either end. For example, with index 2 and direction -1, newIndex is 1:
        /// _macros[2] and _macros[1] are swapped, the row is removed and reinserted at 1, and then
        /// it is selected again.
        /// </summary>
        public void _MoveSelectedItem(ListBox listBox, int direction)
        {
            if (listBox.SelectedItem != null && listBox.SelectedIndex >= 0)
            {
                int newIndex = listBox.SelectedIndex + direction;

                if (newIndex >= 0 && newIndex < listBox.Items.Count)
                {
                    // The indices come from the listBox argument but are applied to _macros, so
                    // this swap depends on that list box mirroring _macros.
                    TMacroItem rejConstItem = _macros[listBox.SelectedIndex];
                    _macros[listBox.SelectedIndex] = _macros[newIndex];
                    _macros[newIndex] = rejConstItem;

                    object selected = listBox.SelectedItem;

                    listBox.Items.Remove(selected);
                    listBox.Items.Insert(newIndex, selected);

                    listBox.SetSelected(newIndex, true);
                }
            }
        }
    }
}
