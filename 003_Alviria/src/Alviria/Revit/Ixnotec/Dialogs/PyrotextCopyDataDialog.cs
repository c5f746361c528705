/*
 * Modal dialog that lists the titles of the document's analytical 3D views and offers four copy
 * options as checkboxes. The constructor must build the controls first, then overwrite the
 * designer text with localized strings, then replace the combo's placeholder items with real view
 * titles. The caller shows the dialog and checks the DialogResult set by the two buttons. It then
 * reads DataSourceViewTitle and the NeedCopy properties, which read the controls' current state
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using FilteredElementCollector = Autodesk.Revit.DB.FilteredElementCollector;
using Alviria.Revit.Analysis;

namespace Alviria.Revit.Ixnotec.Dialogs
{
    public class PyrotextCopyDataDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Revit document whose 3D views are scanned when the combo box is filled.
        /// </summary>
        private Autodesk.Revit.DB.Document _document;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox checkBoxCopyMacros;
        private System.Windows.Forms.Label labelCopyMacros;
        private System.Windows.Forms.Label labelModelAsCopySource;
        private System.Windows.Forms.CheckBox checkBoxCopyTemplates;
        private System.Windows.Forms.ComboBox comboBoxModelAsCopySource;
        private System.Windows.Forms.Label labelCopyTemplates;
        private System.Windows.Forms.Label labelCopyCameras;
        private System.Windows.Forms.CheckBox checkBoxCopyDocs;
        private System.Windows.Forms.CheckBox checkBoxCopyCameras;
        private System.Windows.Forms.Label labelCopyDocs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDialogManageButtons;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button cancelButton;
        /// <summary>Конструктор</summary>
        public PyrotextCopyDataDialog(Document document)
        {
            _document = document;
            // If any setup step throws, the half-built form disposes itself before rethrowing,
            // because the caller never receives a reference it could dispose.
            try
            {
                this.InitializeComponent();
                this.Localize();
                this.InitializeComboBoxModelAsCopySource();
            }
            catch
            {
                this.Dispose(true);
                throw;
            }
        }
        public string DataSourceViewTitle
        {
            get
            {
                // Returns an empty string when nothing is selected, for example when the document
                // has no analytical view and the list stays empty, so callers must treat empty as
                // no source.
                if (this.comboBoxModelAsCopySource.SelectedIndex >= 0)
                    return this.comboBoxModelAsCopySource.SelectedItem.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// All four checkboxes start checked in the designer, so each option reads true unless the
        /// user unticks it.
        /// </summary>
        public bool NeedCopyCamerasData
        {
            get { return this.checkBoxCopyCameras.Checked; }
        }
        public bool NeedCopyDocsData
        {
            get { return this.checkBoxCopyDocs.Checked; }
        }
        public bool NeedCopyTemplatesData
        {
            get { return this.checkBoxCopyTemplates.Checked; }
        }
        public bool NeedCopyMacrosData
        {
            get { return this.checkBoxCopyMacros.Checked; }
        }

        /// <summary>Передача имени модели в качестве донора в комбо-бокс</summary>
        protected void InitializeComboBoxModelAsCopySource()
        {
            // Removes the designer's placeholder entries so that only real view titles remain
            // selectable.
            this.comboBoxModelAsCopySource.Items.Clear();
            IEnumerator<Element> iterator;
            // The collector can be disposed straight away because ToElements copies the matches
            // into a list, and the enumerator over that list is disposed separately below.
            using (FilteredElementCollector collector =
               new FilteredElementCollector(_document))
            {
                iterator = collector.OfClass(typeof(View3D)).
                    WhereElementIsNotElementType().ToElements().GetEnumerator();
            }
            using (iterator)
            {
                while (iterator.MoveNext())
                {
                    View3D view = (Autodesk.Revit.DB.View3D)iterator.Current;
                    // Only views that AnalyticalModel.IsAnalytical accepts are listed, in
                    // collector order. Titles are not deduplicated, so two views with the same
                    // title appear twice and the returned title cannot tell them apart.
                    if (AnalyticalModel.IsAnalytical(view))
                        comboBoxModelAsCopySource.Items.Add(view.Title);
                }
            }
            // Preselects the first entry so the source title is non-empty whenever at least one
            // analytical view exists.
            if (this.comboBoxModelAsCopySource.Items.Count > 0)
                comboBoxModelAsCopySource.SelectedIndex = 0;
        }

        /// <summary>Локализация диалога</summary>
        protected void Localize()
        {
            this.labelCopyCameras.Text = StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_CAMERAS_LABEL;
            this.labelCopyDocs.Text = StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_DESCRIPTIONS_LABEL;
            this.labelCopyTemplates.Text = StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_TEMPLATES_LABEL;
            this.labelCopyMacros.Text = StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_MACROS_LABEL;
            this.labelModelAsCopySource.Text = StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_SOURCE_LABEL;
            this.saveButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_COPY;
            this.cancelButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL;
            // The window title is composed as application name, a dash, then the dialog title.
            this.Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_TITLE);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelModelAsCopySource = new System.Windows.Forms.Label();
            this.comboBoxModelAsCopySource = new System.Windows.Forms.ComboBox();
            this.labelCopyCameras = new System.Windows.Forms.Label();
            this.checkBoxCopyCameras = new System.Windows.Forms.CheckBox();
            this.labelCopyDocs = new System.Windows.Forms.Label();
            this.checkBoxCopyDocs = new System.Windows.Forms.CheckBox();
            this.labelCopyTemplates = new System.Windows.Forms.Label();
            this.checkBoxCopyTemplates = new System.Windows.Forms.CheckBox();
            this.labelCopyMacros = new System.Windows.Forms.Label();
            this.checkBoxCopyMacros = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanelDialogManageButtons = new System.Windows.Forms.TableLayoutPanel();
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanelDialogManageButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.labelModelAsCopySource, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxModelAsCopySource, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCopyCameras, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCopyCameras, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelCopyDocs, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCopyDocs, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelCopyTemplates, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCopyTemplates, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelCopyMacros, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCopyMacros, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(434, 174);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // labelModelAsCopySource
            // 
            this.labelModelAsCopySource.AutoSize = true;
            this.labelModelAsCopySource.Enabled = true;
            this.labelModelAsCopySource.Location = new System.Drawing.Point(3, 0);
            this.labelModelAsCopySource.Name = "labelModelAsCopySource";
            this.labelModelAsCopySource.Size = new System.Drawing.Size(46, 13);
            this.labelModelAsCopySource.TabIndex = 8;
            this.labelModelAsCopySource.Text = "Модель";
            // 
            // comboBoxModelAsCopySource
            // 
            this.comboBoxModelAsCopySource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxModelAsCopySource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModelAsCopySource.Enabled = true;
            this.comboBoxModelAsCopySource.FormattingEnabled = true;
            this.comboBoxModelAsCopySource.Items.AddRange(new object[] {
            "Маппинг",
            "Текстовая нормализация"});
            this.comboBoxModelAsCopySource.Location = new System.Drawing.Point(220, 3);
            this.comboBoxModelAsCopySource.Name = "comboBoxModelAsCopySource";
            this.comboBoxModelAsCopySource.Size = new System.Drawing.Size(211, 21);
            this.comboBoxModelAsCopySource.TabIndex = 9;
            this.comboBoxModelAsCopySource.DropDown += new System.EventHandler(this.comboBoxModelAsCopySource_DropDown);
            // 
            // labelCopyCameras
            // 
            this.labelCopyCameras.AutoSize = true;
            this.labelCopyCameras.Enabled = true;
            this.labelCopyCameras.Location = new System.Drawing.Point(3, 25);
            this.labelCopyCameras.Name = "labelCopyCameras";
            this.labelCopyCameras.Size = new System.Drawing.Size(110, 13);
            this.labelCopyCameras.TabIndex = 8;
            this.labelCopyCameras.Text = "Копировать камеры";
            // 
            // checkBoxCopyCameras
            // 
            this.checkBoxCopyCameras.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxCopyCameras.AutoSize = true;
            this.checkBoxCopyCameras.Checked = true;
            this.checkBoxCopyCameras.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCopyCameras.Enabled = true;
            this.checkBoxCopyCameras.Location = new System.Drawing.Point(416, 28);
            this.checkBoxCopyCameras.Name = "checkBoxCopyCameras";
            this.checkBoxCopyCameras.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCopyCameras.TabIndex = 11;
            this.checkBoxCopyCameras.UseVisualStyleBackColor = true;
            // 
            // labelCopyDocs
            // 
            this.labelCopyDocs.AutoSize = true;
            this.labelCopyDocs.Enabled = true;
            this.labelCopyDocs.Location = new System.Drawing.Point(3, 50);
            this.labelCopyDocs.Name = "labelCopyDocs";
            this.labelCopyDocs.Size = new System.Drawing.Size(118, 13);
            this.labelCopyDocs.TabIndex = 8;
            this.labelCopyDocs.Text = "Копировать описания";
            // 
            // checkBoxCopyDocs
            // 
            this.checkBoxCopyDocs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxCopyDocs.AutoSize = true;
            this.checkBoxCopyDocs.Checked = true;
            this.checkBoxCopyDocs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCopyDocs.Enabled = true;
            this.checkBoxCopyDocs.Location = new System.Drawing.Point(416, 53);
            this.checkBoxCopyDocs.Name = "checkBoxCopyDocs";
            this.checkBoxCopyDocs.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCopyDocs.TabIndex = 11;
            this.checkBoxCopyDocs.UseVisualStyleBackColor = true;
            // 
            // labelCopyTemplates
            // 
            this.labelCopyTemplates.AutoSize = true;
            this.labelCopyTemplates.Enabled = true;
            this.labelCopyTemplates.Location = new System.Drawing.Point(3, 75);
            this.labelCopyTemplates.Name = "labelCopyTemplates";
            this.labelCopyTemplates.Size = new System.Drawing.Size(116, 13);
            this.labelCopyTemplates.TabIndex = 8;
            this.labelCopyTemplates.Text = "Копировать шаблоны";
            // 
            // checkBoxCopyTemplates
            // 
            this.checkBoxCopyTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxCopyTemplates.AutoSize = true;
            this.checkBoxCopyTemplates.Checked = true;
            this.checkBoxCopyTemplates.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCopyTemplates.Enabled = true;
            this.checkBoxCopyTemplates.Location = new System.Drawing.Point(416, 78);
            this.checkBoxCopyTemplates.Name = "checkBoxCopyTemplates";
            this.checkBoxCopyTemplates.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCopyTemplates.TabIndex = 11;
            this.checkBoxCopyTemplates.UseVisualStyleBackColor = true;
            // 
            // labelCopyMacros
            // 
            this.labelCopyMacros.AutoSize = true;
            this.labelCopyMacros.Enabled = true;
            this.labelCopyMacros.Location = new System.Drawing.Point(3, 100);
            this.labelCopyMacros.Name = "labelCopyMacros";
            this.labelCopyMacros.Size = new System.Drawing.Size(166, 13);
            this.labelCopyMacros.TabIndex = 8;
            this.labelCopyMacros.Text = "Копировать макропеременные";
            // 
            // checkBoxCopyMacros
            // 
            this.checkBoxCopyMacros.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxCopyMacros.AutoSize = true;
            this.checkBoxCopyMacros.Checked = true;
            this.checkBoxCopyMacros.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCopyMacros.Enabled = true;
            this.checkBoxCopyMacros.Location = new System.Drawing.Point(416, 103);
            this.checkBoxCopyMacros.Name = "checkBoxCopyMacros";
            this.checkBoxCopyMacros.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCopyMacros.TabIndex = 11;
            this.checkBoxCopyMacros.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelDialogManageButtons
            // 
            this.tableLayoutPanelDialogManageButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelDialogManageButtons.ColumnCount = 2;
            this.tableLayoutPanelDialogManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelDialogManageButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelDialogManageButtons.Controls.Add(this.saveButton, 0, 0);
            this.tableLayoutPanelDialogManageButtons.Controls.Add(this.cancelButton, 1, 0);
            this.tableLayoutPanelDialogManageButtons.Location = new System.Drawing.Point(249, 192);
            this.tableLayoutPanelDialogManageButtons.Name = "tableLayoutPanelDialogManageButtons";
            this.tableLayoutPanelDialogManageButtons.RowCount = 1;
            this.tableLayoutPanelDialogManageButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelDialogManageButtons.Size = new System.Drawing.Size(197, 30);
            this.tableLayoutPanelDialogManageButtons.TabIndex = 14;
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(3, 3);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(94, 23);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Копировать";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.buttonOk_Click);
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
            this.cancelButton.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // PyrotextCopyDataDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 234);
            this.Controls.Add(this.tableLayoutPanelDialogManageButtons);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "PyrotextCopyDataDialog";
            this.Text = "Альфа:Пиротек - Копирование струкрур данных";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanelDialogManageButtons.ResumeLayout(false);
            this.tableLayoutPanelDialogManageButtons.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Widens the drop-down list to the widest item text, measured with the combo's own font,
        /// so long view titles are not cut off. For example, a widest measurement of 300.7 sets
        /// DropDownWidth to 300 because the cast truncates. With no items, or all widths zero, the
        /// previous width is kept.
        /// </summary>
        private void comboBoxModelAsCopySource_DropDown(object sender, EventArgs e)
        {
            ComboBox senderComboBox = (ComboBox)sender;
            float maxWidth = 0;
            using (System.Drawing.Graphics g = senderComboBox.CreateGraphics())
            {
                if (0 < senderComboBox.Items.Count)
                {
                    for (int i = 0; i < senderComboBox.Items.Count; ++i)
                    {
                        System.Drawing.Font font = senderComboBox.Font;
                        var str = senderComboBox.Items[i].ToString();
                        var sizeF = g.MeasureString(str, font); 
                        if (sizeF.Width > maxWidth)
                            maxWidth = sizeF.Width;
                    }
                    if (maxWidth > 0)
                        senderComboBox.DropDownWidth = (int)maxWidth;
                }
            }
        }

        /// <summary>
        /// Setting DialogResult before Close makes ShowDialog return OK to the caller, which then
        /// reads the selections.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Returns Cancel, telling the caller to ignore the selections.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
