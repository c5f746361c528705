/*
 * Shows a modal Windows Forms dialog that collects the settings for adding an image: save type,
 * image number, tag number and tag name, image type, title, scale and description. The
 * constructors build the controls and replace the designer captions with StringConstants text.
 * They then fill the combo boxes from constants and from the model's tag list. Selection handlers
 * keep the number fields in step with the model: a save-type change loads the matching set's first
 * free number, and a tag-name change copies that tag's number or finds an unused one. Callers read
 * the results through the Get methods once the Save or Cancel button has set DialogResult.
 */
using System;
using System.Windows.Forms;
using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Dialogs
{
    public class ImageAppendingDialog : Form
    {
        /// <summary>
        /// Source of free image numbers and of the tag dictionary that the event handlers read.
        /// </summary>
        private IxnotecModel _model = null;
        private Label labelImageTagName;
        private ComboBox comboBoxImageTagName;
        private System.ComponentModel.Container components;
        private SplitContainer propertiesSplitContainer;
        private TableLayoutPanel propertyLabelsTableLayoutPanel;
        private Label labelSaveType;
        private TableLayoutPanel propertiesTableLayoutPanel;
        private ComboBox comboBoxSaveType;
        private ComboBox comboBoxImageType;
        private Label labelImageType;
        private TableLayoutPanel buttonsTableLayoutPanel;
        private Button saveButton;
        private Label labelTitle;
        private TextBox textBoxTitle;
        private TextBox textBoxDescription;
        private Label labelScale;
        private ComboBox comboBoxScale;
        private Label labelDescription;
        private Label labelImageNumber;
        private NumericUpDown numericUpDownImageNumber;
        private Label labelImageTag;
        private NumericUpDown numericUpDownImageTag;
        private Button cancelButton;

        /// <summary>
        /// Для использования в клонированных документах
        /// </summary>
        public ImageAppendingDialog(IxnotecModel model,
                                    string title,
                                    string description,
                                    bool isDataTypeSelectable)
            : this(model, isDataTypeSelectable)
        {
            // Becomes true only after every step succeeds, so the finally block disposes a
            // half-built form before the exception leaves the constructor. The chained constructor
            // has already run by this point.
            bool flowControl = false;
            try
            {
                // A null or empty argument becomes string.Empty.
                this.textBoxTitle.Text = string.IsNullOrEmpty(title) ? string.Empty : title;
                this.textBoxDescription.Text = string.IsNullOrEmpty(description) ? string.Empty : description;

                // Keeps this instance reachable until this point.
                GC.KeepAlive(this);
                flowControl = true;
            }
            finally
            {
                if (!flowControl)
                    ((IDisposable)this).Dispose();
            }//finally
        }

        /// <summary>
        /// Для использования в штатном функционале
        /// </summary>
        public ImageAppendingDialog(IxnotecModel model,
                                    bool isDataTypeSelectable)
        {
            bool flowControl = false;
            try
            {
                this._isDataTypeSelectable = isDataTypeSelectable;
                this._model = model;
                // Must come first because it creates the controls and wires their handlers.
                // Localize then overwrites the designer's hard-coded captions, and the Initialize
                // methods rely on those handlers firing.
                this.InitializeComponent();
                this.Localize();

                this.InitializeSaveType();
                this.InitializeImageType();
                this.InitializeScale();
                this.InitializeTagNames();

                // When the type is not selectable, the combo stays locked on index 0, chosen by
                // InitializeSaveType.
                this.comboBoxSaveType.Enabled = isDataTypeSelectable;

                GC.KeepAlive(this);
                flowControl = true;
            }
            finally
            {
                // Releases the partly built form through the base Form disposal before the
                // exception propagates.
                if (!flowControl)
                    base.Dispose(true);
            }//finally
        }

        /// <summary>
        /// Public, so the captions can be reapplied later. The window title reads "application name
        /// - dialog title".
        /// </summary>
        public void Localize()
        {
            this.labelSaveType.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_SAVING_TYPE;
            this.labelImageType.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TYPE;
            this.labelTitle.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TITLE;
            this.labelScale.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_SCALE;
            this.labelDescription.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_DESCRIPTION;
            this.labelImageNumber.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_NUMBER;
            this.labelImageTag.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TAG;

            this.labelImageTagName.Text = StringConstants.DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TAG_NAME;

            this.saveButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_SAVE;
            this.cancelButton.Text = StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL;

            this.Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_IMAGE_APPENDING_TITLE);

            GC.KeepAlive(this);
        }

        private bool _isDataTypeSelectable = true;

        /// <summary>
        /// Called from Dispose(true) and disposes the designer container only when one exists.
        /// </summary>
        private void DisposeComponents()
        {
            if (components != null)
            {
                ((IDisposable)components).Dispose();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds a split container with labels on the left and inputs on the right. Each side is a
        /// 9-row table with matching row heights (40 px, and 80 px for the description row), so
        /// label row n lines up with input row n. The rows are 0 save type, 1 number, 2 tag, 3 tag
        /// name, 4 image type, 5 title, 6 scale and 7 description. The image number runs from 1 to
        /// 10000 and the tag from 0 to 10000.
        /// </summary>
        private void InitializeComponent()
        {
            propertiesSplitContainer = new SplitContainer();
            propertyLabelsTableLayoutPanel = new TableLayoutPanel();
            labelSaveType = new Label();
            labelImageType = new Label();
            labelTitle = new Label();
            labelScale = new Label();
            labelDescription = new Label();
            labelImageNumber = new Label();
            labelImageTag = new Label();
            labelImageTagName = new Label();
            propertiesTableLayoutPanel = new TableLayoutPanel();
            comboBoxSaveType = new ComboBox();
            comboBoxImageType = new ComboBox();
            textBoxTitle = new TextBox();
            textBoxDescription = new TextBox();
            comboBoxScale = new ComboBox();
            numericUpDownImageNumber = new NumericUpDown();
            numericUpDownImageTag = new NumericUpDown();
            comboBoxImageTagName = new ComboBox();
            buttonsTableLayoutPanel = new TableLayoutPanel();
            saveButton = new Button();
            cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)propertiesSplitContainer).BeginInit();
            propertiesSplitContainer.Panel1.SuspendLayout();
            propertiesSplitContainer.Panel2.SuspendLayout();
            propertiesSplitContainer.SuspendLayout();
            propertyLabelsTableLayoutPanel.SuspendLayout();
            propertiesTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImageNumber).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImageTag).BeginInit();
            buttonsTableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // propertiesSplitContainer
            // 
            propertiesSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertiesSplitContainer.IsSplitterFixed = true;
            propertiesSplitContainer.Location = new System.Drawing.Point(12, 12);
            propertiesSplitContainer.Name = "propertiesSplitContainer";
            // 
            // propertiesSplitContainer.Panel1
            // 
            propertiesSplitContainer.Panel1.Controls.Add(propertyLabelsTableLayoutPanel);
            // 
            // propertiesSplitContainer.Panel2
            // 
            propertiesSplitContainer.Panel2.Controls.Add(propertiesTableLayoutPanel);
            propertiesSplitContainer.Size = new System.Drawing.Size(755, 427);
            propertiesSplitContainer.SplitterDistance = 134;
            propertiesSplitContainer.TabIndex = 0;
            propertiesSplitContainer.TabStop = false;
            // 
            // propertyLabelsTableLayoutPanel
            // 
            propertyLabelsTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyLabelsTableLayoutPanel.ColumnCount = 1;
            propertyLabelsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            propertyLabelsTableLayoutPanel.Controls.Add(labelSaveType, 0, 0);
            propertyLabelsTableLayoutPanel.Controls.Add(labelImageType, 0, 4);
            propertyLabelsTableLayoutPanel.Controls.Add(labelTitle, 0, 5);
            propertyLabelsTableLayoutPanel.Controls.Add(labelScale, 0, 6);
            propertyLabelsTableLayoutPanel.Controls.Add(labelDescription, 0, 7);
            propertyLabelsTableLayoutPanel.Controls.Add(labelImageNumber, 0, 1);
            propertyLabelsTableLayoutPanel.Controls.Add(labelImageTag, 0, 2);
            propertyLabelsTableLayoutPanel.Controls.Add(labelImageTagName, 0, 3);
            propertyLabelsTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            propertyLabelsTableLayoutPanel.Name = "propertyLabelsTableLayoutPanel";
            propertyLabelsTableLayoutPanel.RowCount = 9;
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            propertyLabelsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertyLabelsTableLayoutPanel.Size = new System.Drawing.Size(128, 421);
            propertyLabelsTableLayoutPanel.TabIndex = 0;
            // 
            // labelSaveType
            // 
            labelSaveType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelSaveType.AutoSize = true;
            labelSaveType.Location = new System.Drawing.Point(3, 0);
            labelSaveType.Name = "labelSaveType";
            labelSaveType.Size = new System.Drawing.Size(122, 13);
            labelSaveType.TabIndex = 1;
            labelSaveType.Text = "Тип сохранения";
            labelSaveType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelImageType
            // 
            labelImageType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelImageType.AutoSize = true;
            labelImageType.Location = new System.Drawing.Point(3, 160);
            labelImageType.Name = "labelImageType";
            labelImageType.Size = new System.Drawing.Size(122, 13);
            labelImageType.TabIndex = 2;
            labelImageType.Text = "Тип изображения";
            labelImageType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTitle
            // 
            labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelTitle.AutoSize = true;
            labelTitle.Location = new System.Drawing.Point(3, 200);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new System.Drawing.Size(122, 13);
            labelTitle.TabIndex = 6;
            labelTitle.Text = "Название";
            labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelScale
            // 
            labelScale.AutoSize = true;
            labelScale.Location = new System.Drawing.Point(3, 240);
            labelScale.Name = "labelScale";
            labelScale.Size = new System.Drawing.Size(40, 13);
            labelScale.TabIndex = 7;
            labelScale.Text = "Шкала";
            // 
            // labelDescription
            // 
            labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelDescription.AutoSize = true;
            labelDescription.Location = new System.Drawing.Point(3, 280);
            labelDescription.Name = "labelDescription";
            labelDescription.Size = new System.Drawing.Size(122, 13);
            labelDescription.TabIndex = 8;
            labelDescription.Text = "Описание";
            // 
            // labelImageNumber
            // 
            labelImageNumber.AutoSize = true;
            labelImageNumber.Location = new System.Drawing.Point(3, 40);
            labelImageNumber.Name = "labelImageNumber";
            labelImageNumber.Size = new System.Drawing.Size(112, 13);
            labelImageNumber.TabIndex = 9;
            labelImageNumber.Text = "Номер изображения";
            // 
            // labelImageTag
            // 
            labelImageTag.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelImageTag.AutoSize = true;
            labelImageTag.Location = new System.Drawing.Point(3, 80);
            labelImageTag.Name = "labelImageTag";
            labelImageTag.Size = new System.Drawing.Size(122, 13);
            labelImageTag.TabIndex = 2;
            labelImageTag.Text = "Тег";
            labelImageTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelImageTagName
            // 
            labelImageTagName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelImageTagName.AutoSize = true;
            labelImageTagName.Location = new System.Drawing.Point(3, 120);
            labelImageTagName.Name = "labelImageTagName";
            labelImageTagName.Size = new System.Drawing.Size(122, 13);
            labelImageTagName.TabIndex = 2;
            labelImageTagName.Text = "Название тега";
            labelImageTagName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propertiesTableLayoutPanel
            // 
            propertiesTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertiesTableLayoutPanel.ColumnCount = 1;
            propertiesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            propertiesTableLayoutPanel.Controls.Add(comboBoxSaveType, 0, 0);
            propertiesTableLayoutPanel.Controls.Add(comboBoxImageType, 0, 4);
            propertiesTableLayoutPanel.Controls.Add(textBoxTitle, 0, 5);
            propertiesTableLayoutPanel.Controls.Add(textBoxDescription, 0, 7);
            propertiesTableLayoutPanel.Controls.Add(comboBoxScale, 0, 6);
            propertiesTableLayoutPanel.Controls.Add(numericUpDownImageNumber, 0, 1);
            propertiesTableLayoutPanel.Controls.Add(numericUpDownImageTag, 0, 2);
            propertiesTableLayoutPanel.Controls.Add(comboBoxImageTagName, 0, 3);
            propertiesTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            propertiesTableLayoutPanel.Name = "propertiesTableLayoutPanel";
            propertiesTableLayoutPanel.RowCount = 9;
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            propertiesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            propertiesTableLayoutPanel.Size = new System.Drawing.Size(611, 421);
            propertiesTableLayoutPanel.TabIndex = 0;
            // 
            // comboBoxSaveType
            // 
            comboBoxSaveType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxSaveType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSaveType.FormattingEnabled = true;
            comboBoxSaveType.Location = new System.Drawing.Point(3, 9);
            comboBoxSaveType.Name = "comboBoxSaveType";
            comboBoxSaveType.Size = new System.Drawing.Size(605, 21);
            comboBoxSaveType.TabIndex = 2;
            comboBoxSaveType.SelectedIndexChanged += comboBoxSaveType_SelectedIndexChanged;
            // 
            // comboBoxImageType
            // 
            comboBoxImageType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxImageType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxImageType.FormattingEnabled = true;
            comboBoxImageType.Location = new System.Drawing.Point(3, 169);
            comboBoxImageType.Name = "comboBoxImageType";
            comboBoxImageType.Size = new System.Drawing.Size(605, 21);
            comboBoxImageType.TabIndex = 4;
            // 
            // textBoxTitle
            // 
            textBoxTitle.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textBoxTitle.Location = new System.Drawing.Point(3, 210);
            textBoxTitle.Name = "textBoxTitle";
            textBoxTitle.Size = new System.Drawing.Size(605, 20);
            textBoxTitle.TabIndex = 5;
            // 
            // textBoxDescription
            // 
            textBoxDescription.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textBoxDescription.Location = new System.Drawing.Point(3, 283);
            textBoxDescription.Multiline = true;
            textBoxDescription.Name = "textBoxDescription";
            textBoxDescription.ScrollBars = ScrollBars.Both;
            textBoxDescription.Size = new System.Drawing.Size(605, 74);
            textBoxDescription.TabIndex = 6;
            textBoxDescription.WordWrap = false;
            // 
            // comboBoxScale
            // 
            comboBoxScale.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxScale.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxScale.FormattingEnabled = true;
            comboBoxScale.Location = new System.Drawing.Point(3, 249);
            comboBoxScale.Name = "comboBoxScale";
            comboBoxScale.Size = new System.Drawing.Size(605, 21);
            comboBoxScale.TabIndex = 7;
            // 
            // numericUpDownImageNumber
            // 
            numericUpDownImageNumber.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            numericUpDownImageNumber.Location = new System.Drawing.Point(3, 50);
            numericUpDownImageNumber.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownImageNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownImageNumber.Name = "numericUpDownImageNumber";
            numericUpDownImageNumber.Size = new System.Drawing.Size(605, 20);
            numericUpDownImageNumber.TabIndex = 8;
            numericUpDownImageNumber.TextAlign = HorizontalAlignment.Right;
            numericUpDownImageNumber.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // numericUpDownImageTag
            // 
            numericUpDownImageTag.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            numericUpDownImageTag.Location = new System.Drawing.Point(3, 90);
            numericUpDownImageTag.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownImageTag.Name = "numericUpDownImageTag";
            numericUpDownImageTag.Size = new System.Drawing.Size(605, 20);
            numericUpDownImageTag.TabIndex = 8;
            numericUpDownImageTag.TextAlign = HorizontalAlignment.Right;
            numericUpDownImageTag.Validated += numericUpDownImageTag_Validated;
            // 
            // comboBoxImageTagName
            // 
            comboBoxImageTagName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxImageTagName.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxImageTagName.FormattingEnabled = true;
            comboBoxImageTagName.Location = new System.Drawing.Point(3, 129);
            comboBoxImageTagName.Name = "comboBoxImageTagName";
            comboBoxImageTagName.Size = new System.Drawing.Size(605, 21);
            comboBoxImageTagName.TabIndex = 4;
            comboBoxImageTagName.SelectedIndexChanged += comboBoxImageTagName_SelectedIndexChanged;
            // 
            // buttonsTableLayoutPanel
            // 
            buttonsTableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonsTableLayoutPanel.ColumnCount = 2;
            buttonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            buttonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            buttonsTableLayoutPanel.Controls.Add(saveButton, 0, 0);
            buttonsTableLayoutPanel.Controls.Add(cancelButton, 1, 0);
            buttonsTableLayoutPanel.Location = new System.Drawing.Point(570, 445);
            buttonsTableLayoutPanel.Name = "buttonsTableLayoutPanel";
            buttonsTableLayoutPanel.RowCount = 1;
            buttonsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            buttonsTableLayoutPanel.Size = new System.Drawing.Size(197, 30);
            buttonsTableLayoutPanel.TabIndex = 1;
            // 
            // saveButton
            // 
            saveButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            saveButton.Location = new System.Drawing.Point(3, 3);
            saveButton.Name = "saveButton";
            saveButton.Size = new System.Drawing.Size(94, 23);
            saveButton.TabIndex = 0;
            saveButton.Text = "Сохранить";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += saveButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cancelButton.AutoSize = true;
            cancelButton.Location = new System.Drawing.Point(103, 3);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(94, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            // 
            // ImageAppendingDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(779, 478);
            Controls.Add(buttonsTableLayoutPanel);
            Controls.Add(propertiesSplitContainer);
            Name = "ImageAppendingDialog";
            Text = "Астра:Пиротек - Параметры добавления изображения";
            propertiesSplitContainer.Panel1.ResumeLayout(false);
            propertiesSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)propertiesSplitContainer).EndInit();
            propertiesSplitContainer.ResumeLayout(false);
            propertyLabelsTableLayoutPanel.ResumeLayout(false);
            propertyLabelsTableLayoutPanel.PerformLayout();
            propertiesTableLayoutPanel.ResumeLayout(false);
            propertiesTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImageNumber).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImageTag).EndInit();
            buttonsTableLayoutPanel.ResumeLayout(false);
            buttonsTableLayoutPanel.PerformLayout();
            ResumeLayout(false);

        }
        /// <summary>
        /// The item order matters: GetSaveType returns the raw index, and the handler maps 0..3 to
        /// the A, D, R and J image sets. Moving SelectedIndex from -1 to 0 raises
        /// SelectedIndexChanged, so the image number starts at the A set's first free number.
        /// </summary>
        private void InitializeSaveType()
        {
            this.comboBoxSaveType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_A);
            this.comboBoxSaveType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_D);
            this.comboBoxSaveType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_R);
            this.comboBoxSaveType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_J);
            this.comboBoxSaveType.SelectedIndex = 0;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// GetImageType returns the index in this order, 0..3.
        /// </summary>
        private void InitializeImageType()
        {
            this.comboBoxImageType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_3D);
            this.comboBoxImageType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_FLOOR);
            this.comboBoxImageType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_SECTION);
            this.comboBoxImageType.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_SHEET);
            this.comboBoxImageType.SelectedIndex = 0;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Yes is placed at index 0 because GetScale treats index 0 as true.
        /// </summary>
        private void InitializeScale()
        {
            this.comboBoxScale.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SCALE_YES);
            this.comboBoxScale.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_SCALE_NO);
            this.comboBoxScale.SelectedIndex = 0;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Index 0 is the undefined placeholder, and tag names follow in dictionary order. _model
        /// must be non-null here. Selecting index 0 raises the tag-name handler, which enables the
        /// tag field and fills in the lowest unused tag number.
        /// </summary>
        private void InitializeTagNames()
        {
            this.comboBoxImageTagName.Items.Add(StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_TAG_NAME_UNDEFINED);

            foreach (var tagItem in this._model.Tags.Items)
            {
                this.comboBoxImageTagName.Items.Add(tagItem.Value.Name);
            }

            this.comboBoxImageTagName.SelectedIndex = 0;
            GC.KeepAlive(this);

        }
        public int GetSaveType()
        {
            int a = this.comboBoxSaveType.SelectedIndex;
            GC.KeepAlive(this);
            return a;
        }

        public int GetImageType()
        {
            int a = this.comboBoxImageType.SelectedIndex;
            GC.KeepAlive(this);
            return a;
        }

        public int GetImageNumber()
        {
            // Decimal to int is safe because the control limits the value to 1..10000.
            int a = (int)this.numericUpDownImageNumber.Value;
            GC.KeepAlive(this);
            return a;
        }

        public string GetName()
        {
            string a = this.textBoxTitle.Text;
            GC.KeepAlive(this);
            return a;
        }

        public string GetDescription()
        {
            string a = this.textBoxDescription.Text;
            GC.KeepAlive(this);
            return a;
        }

        public bool GetScale()
        {
            bool a = this.comboBoxScale.SelectedIndex == 0;
            GC.KeepAlive(this);
            return a;
        }

        public int GetTag()
        {
            // The control limits the value to 0..10000.
            int a =(int)this.numericUpDownImageTag.Value;
            GC.KeepAlive(this);
            return a;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return this
            // value.
            this.DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void comboBoxSaveType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._model != null)
            {
                // Each index reads the first free number of its own set; for example, index 2
                // reads RImageSet. NumericUpDown throws if the returned number falls outside
                // 1..10000.
                if (this.comboBoxSaveType.SelectedIndex == 0)
                {
                    this.numericUpDownImageNumber.Value = _model.AImageSet.GetFirstFreeNumber();
                }
                else
                if (this.comboBoxSaveType.SelectedIndex == 1)
                {
                    this.numericUpDownImageNumber.Value = _model.DImageSet.GetFirstFreeNumber();
                }
                else
                if (this.comboBoxSaveType.SelectedIndex == 2)
                {
                    this.numericUpDownImageNumber.Value = _model.RImageSet.GetFirstFreeNumber();
                }
                else
                if (this.comboBoxSaveType.SelectedIndex == 3)
                {
                    this.numericUpDownImageNumber.Value = _model.JImageSet.GetFirstFreeNumber();
                }
            }
            GC.KeepAlive(this);
        }

        private void comboBoxImageTagName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A named tag is selected. The loop finds the tag whose name matches the selected text
            // case-insensitively, copies its Number and locks manual entry. If no name matches,
            // the current value stays but the field is still locked.
            if (this.comboBoxImageTagName.SelectedIndex > 0)
            {
                foreach (var tagItem in this._model.Tags.Items)
                {
                    string tmp = tagItem.Value.Name.ToLower(); 
                    if (this.comboBoxImageTagName.SelectedItem.ToString().ToLower() == tmp)
                    {
                        this.numericUpDownImageTag.Value = tagItem.Value.Number;
                        break;
                    }
                }

                this.numericUpDownImageTag.Enabled = false;
            }
            else
            {
                // The undefined entry is selected. The loop scans from 1 up to Maximum - 1 (9999)
                // for the first key missing from Tags.Items. For example, keys {1,2,4} give 3. If
                // every key in that range is used, the value is left unchanged.
                this.numericUpDownImageTag.Enabled = true;

                int maxValue = (int)this.numericUpDownImageTag.Maximum;
                int minValue = 1;
                int i = minValue;

                while (i < maxValue)
                {
                    if (!this._model.Tags.Items.ContainsKey(i))
                    {
                        this.numericUpDownImageTag.Value = i;
                        break;
                    }
                    i++;
                }
            }
                GC.KeepAlive(this);
        }

        private void numericUpDownImageTag_Validated(object sender, EventArgs e)
        {
            // Applies only to the undefined entry. If the typed number is already a tag key, it
            // adds one and validates again recursively until the number is free; for example, keys
            // {5,6} and a typed 5 give 6, then 7. The foreach body runs only when Tags is
            // non-empty, and break stops it after the first pass.
            if (this.comboBoxImageTagName.SelectedIndex == 0)
            {
                foreach (var tagItem in this._model.Tags.Items)
                {
                    if (this._model.Tags.Items.ContainsKey((int)this.numericUpDownImageTag.Value))
                    {
                        this.numericUpDownImageTag.Value = (int)this.numericUpDownImageTag.Value + 1;

                        this.numericUpDownImageTag_Validated(sender, e);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The base disposal sits in finally, so it still runs if disposing the components throws.
        /// Finalizer-path calls (disposing false) go straight to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
