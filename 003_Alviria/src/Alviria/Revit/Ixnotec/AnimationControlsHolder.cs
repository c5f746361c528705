/*
 * The animation player section of a results pane: the time slider with its current value box,
 * the time step and frame delay inputs, and the player buttons. The owning pane wires the
 * buttons and boxes to its handlers through GetButton and the getters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Alviria.Revit.Utils;
using Xceed.Wpf.Toolkit;
using ZenveRix;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Builds its WPF controls once, in the constructor, and hands them out through getters. The
    /// pane adds Control to its layout and attaches its own handlers to the returned buttons,
    /// slider and boxes.
    /// </summary>
    public class AnimationControlsHolder
    {
        /// <summary>
        /// The parent supplies the expander arrow images and the text-input handler shared by both
        /// numeric boxes.
        /// </summary>
        private IManagePanel parent_;
        private string title_;
        private RevitStyleExpander m_Expander;
        private StackPanel m_Panel;
        private Grid m_PropertiesGrid;
        private Slider m_Slider;
        private TextBox m_SliderValueTbx;
        private DoubleUpDown m_TimeStepTbx;
        private DoubleUpDown m_AnimationDelayTbx;
        /// <summary>
        /// Keyed by the first entry of each ButtonsDef row. Filled in Setup and read by GetButton
        /// and SetPlayButtonImage.
        /// </summary>
        private Dictionary<string, Button> buttons_ = new Dictionary<string, Button>();

        /// <summary>
        /// Button names with their icon and tooltip, in on-screen order.
        /// </summary>
        private static readonly string[][] ButtonsDef =
        {
            new[] { "rewind_left", "Ico/rewind-left-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_REWIND_BACKWARD_BTN_TITLE },
            new[] { "play", "Ico/play-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_START_BTN_TITLE },
            new[] { "stop", "Ico/stop-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_STOP_BTN_TITLE },
            new[] { "rewind_right", "Ico/rewind-right-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_REWIND_FORWARD_BTN_TITLE },
            new[] { "record", "Ico/record-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_RECORD_BTN_TITLE },
            new[] { "append", "Ico/append-animation-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_APPEND_BTN_TITLE },
            new[] { "parameters", "Ico/animation-parameters-50.png", StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_PARAMETERS_BTN_TITLE },
        };

        /// <summary>
        /// InitializeComponent must run before Setup, because Setup configures and lays out the
        /// controls that InitializeComponent creates.
        /// </summary>
        public AnimationControlsHolder(IManagePanel parent, string title)
        {
            parent_ = parent;
            title_ = title;
            InitializeComponent();
            Setup();
        }

        private void InitializeComponent()
        {
            m_Expander = new RevitStyleExpander(title_, parent_.ArrowUpImage, parent_.ArrowDownImage);
            m_Panel = new StackPanel();
            m_PropertiesGrid = new Grid();
            m_Slider = new Slider();
            m_SliderValueTbx = ManagePanelUtils.CreateTextbox();
            m_TimeStepTbx = new DoubleUpDown();
            m_AnimationDelayTbx = new DoubleUpDown();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Stacks three things inside the expander: the two-column grid of labelled inputs (current
        /// value, time step, frame delay), then the slider, then one row of buttons.
        /// </summary>
        private void Setup()
        {
            m_Panel.FlowDirection = FlowDirection.LeftToRight;
            m_Panel.Background = new SolidColorBrush(Colors.WhiteSmoke);
            m_PropertiesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            m_PropertiesGrid.ColumnDefinitions.Add(new ColumnDefinition());

            m_SliderValueTbx.Background = Brushes.White;
            // Starts at "0" to match the slider's initial value. After that, only the slider's
            // ValueChanged handler rewrites it.
            m_SliderValueTbx.Text = "0";
            ManagePanelUtils.AddPropertyToGrid(m_PropertiesGrid, StringConstants.CALC_MANAGE_PANEL_SLIDER_VALUE_LABEL, m_SliderValueTbx);

            m_TimeStepTbx.Minimum = 0.0;
            m_TimeStepTbx.Increment = 0.1;
            m_TimeStepTbx.Value = 1.0;
            m_TimeStepTbx.Margin = new Thickness(2.0);
            // The parent's PreviewTextInput handler sees typed text before the DoubleUpDown does,
            // so it can reject input character by character.
            m_TimeStepTbx.PreviewTextInput += parent_.OnDoubleValuedTbx_TextInput;
            ManagePanelUtils.AddPropertyToGrid(m_PropertiesGrid, StringConstants.CALC_MANAGE_PANEL_SLIDER_VALUE_TIME_STEP_LABEL, m_TimeStepTbx);

            m_AnimationDelayTbx.Minimum = 0.0;
            m_AnimationDelayTbx.Increment = 50.0;
            m_AnimationDelayTbx.Value = 200.0;
            m_AnimationDelayTbx.Margin = new Thickness(2.0);
            m_AnimationDelayTbx.PreviewTextInput += parent_.OnDoubleValuedTbx_TextInput;
            ManagePanelUtils.AddPropertyToGrid(m_PropertiesGrid, StringConstants.CALC_MANAGE_PANEL_SLIDER_VALUE_ANIMATION_DELAY_LABEL, m_AnimationDelayTbx);

            m_Panel.Children.Add(m_PropertiesGrid);

            // The slider runs from 0 to 60 in steps of 1. Owners that need another range must
            // reset Maximum through GetSlider.
            m_Slider.Minimum = 0.0;
            m_Slider.Maximum = 60.0;
            m_Slider.Value = 0.0;
            m_Slider.SmallChange = 1.0;
            m_Slider.TickFrequency = 1.0;
            m_Slider.Margin = new Thickness(2.0, 5.0, 2.0, 5.0);
            // Formats with the en-US culture, so 12.5 is shown as "12.5" even under a culture that
            // uses a comma decimal separator.
            m_Slider.ValueChanged += (s, e) => m_SliderValueTbx.Text = e.NewValue.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            m_Panel.Children.Add(m_Slider);

            var buttons = new List<Button>();
            foreach (var def in ButtonsDef)
            {
                var button = new Button();
                // Each icon is loaded from the assembly folder plus the relative path in the row's
                // second entry.
                button.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                    File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, def[1]))), 22.0, 22.0);
                button.ToolTip = ManagePanelUtils.CreateTooltip(def[2]);
                button.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);
                // Dictionary.Add throws on a duplicate key, so every name in ButtonsDef must be
                // distinct.
                buttons_.Add(def[0], button);
                buttons.Add(button);
            }
            // The list keeps ButtonsDef order, which becomes the left-to-right order of the
            // buttons.
            m_Panel.Children.Add(ManagePanelUtils.CreateButtonsGrid(buttons.ToArray()));

            m_Expander.Children.Add(m_Panel);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Shows the play icon while paused or stopped and the pause icon while playing.
        /// </summary>
        public void SetPlayButtonImage(bool paused)
        {
            string path = paused ? "Ico/play-50.png" : "Ico/pause-50.png";
            // The indexer would throw for a missing key, but Setup always registers "play".
            Button play = buttons_["play"];
            play.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, path))), 22.0, 22.0);
            play.ToolTip = ManagePanelUtils.CreateTooltip(paused ? StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_START_BTN_TITLE : StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION_PAUSE_BTN_TITLE);
            GC.KeepAlive(this);
        }

        public Button GetButton(string name)
        {
            // Returns null for an unknown name instead of throwing, so callers must check the
            // result.
            return buttons_.ContainsKey(name) ? buttons_[name] : null;
        }

        public Slider GetSlider() => m_Slider;

        public TextBox GetCurrentSliderValueTextbox() => m_SliderValueTbx;

        public DoubleUpDown GetTimeStepTextbox() => m_TimeStepTbx;

        public DoubleUpDown GetAnimationDelayTextbox() => m_AnimationDelayTbx;

        /// <summary>
        /// The root element the owning pane places in its layout; every other control sits inside
        /// it.
        /// </summary>
        public RevitStyleExpander Control => m_Expander;
    }
}
