/*
 * Edits the shared animation export options (AnimationCfg): image width, frames multiplicity,
 * looping, pause, save type and frame delay. OK writes them back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Alviria.Revit.Imaging;
using Alviria.Revit.Ixnotec;

namespace Alviria.Revit.Dialogs
{
    public class SetupAnimationDialog : Form
    {
        /// <summary>
        /// The order of each array must match the item order of its combo box in
        /// InitializeComponent, because a selected index is used as an array position in both
        /// directions. For example, width index 3 maps to 400.
        /// </summary>
        private static readonly int[] Widths = { 0, 200, 300, 400, 500, 700, 800, 1000 };
        private static readonly int[] Multiplicities = { 1, 2, 3, 5 };
        private static readonly int[] Pauses = { 0, 1, 2, 3 };

        private ComboBox comboBoxWidth;
        private ComboBox comboBoxFrames;
        private ComboBox comboBoxLooped;
        private ComboBox comboBoxPause;
        private ComboBox comboBoxSavingType;
        private NumericUpDown numericFrameDelay;

        public SetupAnimationDialog()
        {
            InitializeComponent();
            AnimationCfg cfg = AnimationCfg.Instance;
            // A stored value missing from the array gives IndexOf -1, which Math.Max turns into
            // index 0. For example, a width of 600 shows as the first item and is saved as 0 on
            // OK.
            comboBoxWidth.SelectedIndex = Math.Max(0, Array.IndexOf(Widths, cfg.ImageWidth));
            comboBoxFrames.SelectedIndex = Math.Max(0, Array.IndexOf(Multiplicities, cfg.FramesMultiplicity));
            // Index 0 is the first item of the looped list and index 1 the second, matching the
            // CreateList order below.
            comboBoxLooped.SelectedIndex = cfg.IsLooped ? 0 : 1;
            comboBoxPause.SelectedIndex = Math.Max(0, Array.IndexOf(Pauses, cfg.PauseTime));
            // The SaveType enum value is used directly as the item index, and is cast back the
            // same way on OK.
            comboBoxSavingType.SelectedIndex = (int)cfg.SaveType;
            // The value is clamped into 10..10000, because NumericUpDown throws on a Value outside
            // Minimum and Maximum. For example, a stored delay of 5 shows as 10.
            numericFrameDelay.Value = Math.Max(numericFrameDelay.Minimum, Math.Min(numericFrameDelay.Maximum, cfg.FramesDelay));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancel or the title-bar close leaves AnimationCfg unchanged.
            if (DialogResult == DialogResult.OK)
            {
                AnimationCfg cfg = AnimationCfg.Instance;
                // The config is written before base.OnFormClosing raises FormClosing, so
                // FormClosing subscribers already see the new values.
                cfg.ImageWidth = Widths[comboBoxWidth.SelectedIndex];
                cfg.FramesMultiplicity = Multiplicities[comboBoxFrames.SelectedIndex];
                cfg.IsLooped = comboBoxLooped.SelectedIndex == 0;
                cfg.PauseTime = Pauses[comboBoxPause.SelectedIndex];
                cfg.SaveType = (GifSaveType)comboBoxSavingType.SelectedIndex;
                cfg.FramesDelay = (int)numericFrameDelay.Value;
            }
            base.OnFormClosing(e);
        }

        public ComboBox WidthComboBox => comboBoxWidth;
        public ComboBox FramesComboBox => comboBoxFrames;
        public ComboBox LoopedComboBox => comboBoxLooped;
        public ComboBox PauseComboBox => comboBoxPause;
        public ComboBox SavingTypeComboBox => comboBoxSavingType;
        public NumericUpDown FrameDelayBox => numericFrameDelay;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_TITLE);
            ClientSize = new Size(380, 230);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            var table = DialogLayout.CreateTable();
            comboBoxWidth = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_WIDTH_LABEL, DialogLayout.CreateList(
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_0, StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_200,
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_300, StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_400,
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_500, StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_700,
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_800, StringConstants.CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_1000));
            comboBoxFrames = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_FRAMES_LABEL, DialogLayout.CreateList(
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_1, StringConstants.CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_2,
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_3, StringConstants.CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_5));
            comboBoxLooped = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_LOOPED_LABEL, DialogLayout.CreateList(
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_ISLOOPED_VALUE_YES, StringConstants.CALC_MANAGE_PANEL_ANIMATION_ISLOOPED_VALUE_NO));
            comboBoxPause = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_PAUSE_LABEL, DialogLayout.CreateList(
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_0, StringConstants.CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_1,
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_2, StringConstants.CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_3));
            comboBoxSavingType = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_SAVING_TYPE_LABEL, DialogLayout.CreateList(
                StringConstants.CALC_MANAGE_PANEL_ANIMATION_SAVETYPE_VALUE_AUTO, StringConstants.CALC_MANAGE_PANEL_ANIMATION_SAVETYPE_VALUE_REQUEST));
            numericFrameDelay = DialogLayout.AddRow(table, StringConstants.DIALOGS_SETUP_ANIMATION_DIALOG_FRAME_DELAY_LABEL, new NumericUpDown { Minimum = 10, Maximum = 10000, Increment = 10 });
            Controls.Add(table);
            DialogLayout.AddButtons(this, StringConstants.DIALOGS_COMMON_BUTTONS_OK, StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL);
        }
    }
}
