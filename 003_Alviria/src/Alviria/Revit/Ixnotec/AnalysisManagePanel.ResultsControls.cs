/*
 * The results panes' selector filling, previous-selection bookkeeping, slider control and the
 * builders of the results, results-view, animation and palette expanders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec
{
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        /// <summary>
        /// Fills the results panes' combo boxes from imported results, configuration singletons and
        /// fixed lists. It stores the previous selections and min/max values for other code to
        /// read, drives the animation slider, and builds the controls of the results, second
        /// results, results-view, animation and palette expanders. The builders register each
        /// control in a holder under a string key. The fillers and UpdateOptionsList later find the
        /// control by that same key through GetProperty, so they only act once the matching Init
        /// method has run. Worker threads reach the UI only through InvokeMethod.
        /// </summary>
        public ComboBox TaskComboBox => m_TaskCbx;

        #region Selectors

        /// <summary>
        /// Replaces the items of a holder's combo box and selects the first one.
        /// </summary>
        private static void FillCombobox(ResultControlsHolder holder, string name, IEnumerable<string> items)
        {
            // The pattern check skips a null holder and any lookup result that is not a ComboBox,
            // so a fill before the expander is built does nothing.
            if (holder != null && holder.GetProperty(name) is ComboBox cb)
            {
                // Clearing first makes each call a full replacement. An empty sequence leaves the
                // box with no items, and this method selects nothing.
                cb.Items.Clear();
                foreach (var item in items)
                {
                    cb.Items.Add(item);
                }
                if (cb.Items.Count > 0)
                {
                    // Setting the index raises SelectionChanged, so a handler attached in
                    // CreateSelector, such as OnModelingSelectionChanged, runs as part of the
                    // fill.
                    cb.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The keys here must match those registered in InitResultsExpander. A misspelt key
        /// silently fills nothing.
        /// </summary>
        public void SetModelings(List<string> items)
        {
            FillCombobox(resultControlsHolder_, "selected_modeling", items);
        }

        public void SetModelingTypes(List<string> items)
        {
            FillCombobox(resultControlsHolder_, "selected_modeling_type", items);
        }

        public void SetCases(List<string> items)
        {
            FillCombobox(resultControlsHolder_, "selected_case", items);
        }

        /// <summary>
        /// The value names of the current modeling, for both value selectors; the maps keep the
        /// value type code of each name.
        /// </summary>
        public void SetTypes(List<VNameItem> types)
        {
            // Both maps are rebuilt from the same list, so the two panes start with the same value
            // names and codes.
            valueTypesMap_.Clear();
            valueTypesMap2_.Clear();
            foreach (var t in types)
            {
                // Items with a null Comment are dropped, and only the first item for a repeated
                // Comment is kept: ("Temp", 1) then ("Temp", 4) yields a single "Temp" mapped to
                // 1.
                if (t.Comment != null && !valueTypesMap_.ContainsKey(t.Comment))
                {
                    valueTypesMap_.Add(t.Comment, t.ValueType);
                    valueTypesMap2_.Add(t.Comment, t.ValueType);
                }
            }
            FillCombobox(resultControlsHolder_, "selected_value_type", valueTypesMap_.Keys);
            FillCombobox(resultControlsHolder2_, "selected_value_type", valueTypesMap2_.Keys);
        }

        /// <summary>
        /// Fills the map with the value names of the selected modeling (all its VName items; no
        /// value list without results or with no view) and refills the value box of the holder the
        /// map belongs to.
        /// </summary>
        protected virtual void UpdateValuesList(int dataType, ResultsViewType viewType, Dictionary<string, int> valueTypesMap)
        {
            // The map is cleared unconditionally, so the box ends up empty without imported
            // results, with RVT_NONE, or with a dataType of zero or less.
            valueTypesMap.Clear();
            if (importedResults_ != null && viewType != ResultsViewType.RVT_NONE && dataType > 0)
            {
                // The schedule is looked up for the modeling returned by GetModeling, so the
                // modeling selector decides which names appear.
                VNameScheldue vns = importedResults_.GetVNameScheldue(GetModeling());
                if (vns != null)
                {
                    foreach (KeyValuePair<int, VNameItem> i in vns.Items)
                    {
                        // This applies the same rule as SetTypes: null comments are skipped and
                        // the first code for a repeated name wins.
                        if (i.Value.Comment != null && !valueTypesMap.ContainsKey(i.Value.Comment))
                        {
                            valueTypesMap.Add(i.Value.Comment, i.Value.ValueType);
                        }
                    }
                }
            }
            // The target pane is chosen by reference identity. Only the valueTypesMap2_ instance
            // fills the second pane, and any other dictionary, even one with equal contents, fills
            // the first.
            FillCombobox(valueTypesMap == valueTypesMap2_ ? resultControlsHolder2_ : resultControlsHolder_, "selected_value_type", new List<string>(valueTypesMap.Keys));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The view options apply to epiures and diagrams, the unit vector to vector views.
        /// </summary>
        protected void UpdateOptionsList()
        {
            ResultsViewType rvt = GetViewType();
            // Only the first pane's controls are toggled here. The second pane's unit-vector box
            // is never enabled or disabled by this method.
            if (resultControlsHolder_.GetProperty("selected_view_options") is ComboBox options)
            {
                options.IsEnabled = rvt == ResultsViewType.RVT_EPIURE || rvt == ResultsViewType.RVT_DIAGRAM;
                if (!options.IsEnabled)
                {
                    // Index 0 is the "none" option listed first in InitResultsExpander, so a
                    // disabled box does not keep an axis choice.
                    options.SelectedIndex = 0;
                }
            }
            if (resultControlsHolder_.GetProperty("selected_unit_vector") is TextBox unitVector)
            {
                // Only the enabled state changes, so the typed unit length survives switching to a
                // non-vector view and back.
                unitVector.IsEnabled = rvt == ResultsViewType.RVT_VECTOR_FIELD || rvt == ResultsViewType.RVT_SLICE_VECTORS;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// These setters only store values. They raise no events and refresh nothing.
        /// </summary>
        public void SetPreviousModeling(int val) { prevModeling_ = val; }
        public void SetPreviousCase(int val) { prevCase_ = val; }
        public void SetPreviousValue(int val) { prevValue_ = val; }
        public void SetPreviousValue2(int val) { prevValue2_ = val; }
        public void SetPreviousGroup(int val) { prevGroup_ = val; }
        public void SetPreviousViewType(ResultsViewType val) { prevViewType_ = val; }
        public void SetPreviousViewType2(ResultsViewType val) { prevViewType2_ = val; }
        public void SetMinMaxValues(Tuple<double, double> val) { minMaxValue_ = val; }
        public void SetMinMaxValues2(Tuple<double, double> val) { minMaxValue2_ = val; }

        /// <summary>
        /// Lists the configured calculation servers (keeping the selected one when it is still
        /// there) and remembers each server's task labels.
        /// </summary>
        public void UpdateCalcParams()
        {
            // The selection is read before the items are cleared, because clearing the box drops
            // it.
            string selected = m_ServerCbx.SelectedItem as string;
            serversMap_.Clear();
            m_ServerCbx.Items.Clear();
            foreach (ServerEntry se in CalculationCfg.Instance.Servers)
            {
                var tasks = new List<string>();
                foreach (TaskEntry te in se.Tasks)
                {
                    // Each task label is "Comment (Name)". For example, comment "Heat" and name
                    // "h1" give "Heat (h1)".
                    tasks.Add(string.Format("{0} ({1})", te.Comment, te.Name));
                }
                // Indexer assignment means a repeated server name overwrites the earlier task
                // list, while the name is still added to the box a second time.
                serversMap_[se.Name] = tasks;
                m_ServerCbx.Items.Add(se.Name);
            }
            // The previous server is restored by string equality when it is still configured;
            // otherwise the first server is chosen.
            if (selected != null && m_ServerCbx.Items.Contains(selected))
            {
                m_ServerCbx.SelectedItem = selected;
            }
            else if (m_ServerCbx.Items.Count > 0)
            {
                m_ServerCbx.SelectedIndex = 0;
            }
            else
            {
                // With no servers configured, the task box is emptied so it does not keep tasks of
                // a server that is no longer listed.
                m_TaskCbx.Items.Clear();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills the report selectors from the report configuration: documentators with their
        /// tasks, the two report views (RF 2 and 3) and the templates.
        /// </summary>
        public void UpdateDocParams()
        {
            m_ReportSolverCbx.Items.Clear();
            // The task box is refilled by OnReportSolverSelectionChanged once a solver is selected
            // below.
            m_ReportTaskCbx.Items.Clear();
            foreach (ServerEntry se in ReportCfg.Instance.Servers)
            {
                m_ReportSolverCbx.Items.Add(se.Name);
            }
            // Removing the handler before adding it keeps a single subscription however often this
            // runs. Without the removal, the handler would run once for every earlier call.
            m_ReportSolverCbx.SelectionChanged -= OnReportSolverSelectionChanged;
            m_ReportSolverCbx.SelectionChanged += OnReportSolverSelectionChanged;
            if (m_ReportSolverCbx.Items.Count > 0)
            {
                // The handler is attached before this selection, so choosing the first solver also
                // fills the report task box.
                m_ReportSolverCbx.SelectedIndex = 0;
            }

            m_ReportViewCbx.Items.Clear();
            // The two view labels are the same view caption followed by 1 and 2.
            m_ReportViewCbx.Items.Add(string.Format("{0} {1}", StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_VIEW, 1));
            m_ReportViewCbx.Items.Add(string.Format("{0} {1}", StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_VIEW, 2));
            m_ReportViewCbx.SelectedIndex = 0;

            m_ReportTemplateCbx.Items.Clear();
            foreach (TemplateEntry te in ReportCfg.Instance.Templates)
            {
                m_ReportTemplateCbx.Items.Add(te.Name);
            }
            if (m_ReportTemplateCbx.Items.Count > 0)
            {
                m_ReportTemplateCbx.SelectedIndex = 0;
            }
            GC.KeepAlive(this);
        }

        private void OnReportSolverSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_ReportTaskCbx.Items.Clear();
            // If the selection is cleared, SelectedItem is null and the as cast yields null. When
            // no server is found, the task box stays empty.
            ServerEntry se = ReportCfg.Instance.GetServerByName(m_ReportSolverCbx.SelectedItem as string);
            if (se != null)
            {
                foreach (TaskEntry te in se.Tasks)
                {
                    m_ReportTaskCbx.Items.Add(string.Format("{0} ({1})", te.Comment, te.Name));
                }
            }
            if (m_ReportTaskCbx.Items.Count > 0)
            {
                m_ReportTaskCbx.SelectedIndex = 0;
            }
        }

        #endregion

        #region Slider

        /// <summary>
        /// Sets the time range and step of the player; the slider goes back to the start.
        /// </summary>
        public void SetSlider(double min, double max, double step)
        {
            // The holder and slider are used without null checks, so this must only run after the
            // animation expander exists.
            Slider slider = animationControlsHolder_.GetSlider();
            slider.Minimum = min;
            slider.Maximum = max;
            slider.SmallChange = step;
            slider.LargeChange = step;
            slider.TickFrequency = step;
            // The value is set after the new range, so the slider always restarts at min.
            slider.Value = min;
            animationControlsHolder_.GetTimeStepTextbox().Value = step;
            // The en-US culture fixes a period as the decimal separator. For example, 0.5 shows as
            // "0.5" even under cultures that write "0,5".
            animationControlsHolder_.GetCurrentSliderValueTextbox().Text = min.ToString(CultureInfo.CreateSpecificCulture("en-US"));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Moves the slider (kept within its range) and redraws the results for that time.
        /// </summary>
        public void ChangeSliderValue(double value)
        {
            Slider slider = animationControlsHolder_.GetSlider();
            // The value is clamped into the slider range. With a range of 0 to 10, 12 becomes 10
            // and -1 becomes 0.
            slider.Value = Math.Max(slider.Minimum, Math.Min(slider.Maximum, value));
            animationControlsHolder_.GetCurrentSliderValueTextbox().Text = slider.Value.ToString(CultureInfo.CreateSpecificCulture("en-US"));
            // The redraw is requested through the external event rather than done here. The
            // request records RefreshResults with this panel, and raising the event lets the
            // handler run later. If no handler is registered, the slider moves without a redraw.
            var handler = ExternalEventService.Instance.GetEventHandler<ResultsDisplayExternalEventHandler>();
            if (handler != null)
            {
                handler.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, this);
                handler.Event.Raise();
            }
            GC.KeepAlive(this);
        }

        public void ChangePlayButtonIco(bool paused)
        {
            animationControlsHolder_.SetPlayButtonImage(paused);
        }

        /// <summary>
        /// Runs a method on the pane's UI thread (the animation worker and config watcher call
        /// from other threads) and returns its result.
        /// </summary>
        public object InvokeMethod(Delegate d, params object[] argv)
        {
            // Dispatcher.Invoke is synchronous, so the calling thread waits until d has run on the
            // panel's dispatcher thread and then receives its return value.
            object result = Dispatcher.Invoke(d, argv);
            GC.KeepAlive(this);
            return result;
        }

        #endregion

        #region Expanders

        private Button CreateIconButton(string icon, string tooltip, RoutedEventHandler click)
        {
            var button = new Button();
            // The icon path is relative to the assembly folder. A missing file makes File.OpenRead
            // throw, which aborts building the whole expander. Icons are drawn at 22 by 22.
            button.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, icon))), 22.0, 22.0);
            button.ToolTip = ManagePanelUtils.CreateTooltip(tooltip);
            button.Click += click;
            button.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);
            return button;
        }

        private ComboBox CreateSelector(ResultControlsHolder holder, string name, string title, IEnumerable<string> items, SelectionChangedEventHandler changed)
        {
            var cbx = ManagePanelUtils.CreateCombobox();
            cbx.Background = Brushes.White;
            // A null items list leaves the box empty for FillCombobox to fill later.
            if (items != null)
            {
                foreach (var item in items)
                {
                    cbx.Items.Add(item);
                }
                if (cbx.Items.Count > 0)
                {
                    // The first item is selected before the change handler is attached, so this
                    // initial selection does not run the handler.
                    cbx.SelectedIndex = 0;
                }
            }
            if (changed != null)
            {
                cbx.SelectionChanged += changed;
            }
            // The name is the key that GetProperty and FillCombobox later use to find this box in
            // the holder.
            holder.AddProperty(name, title, cbx);
            return cbx;
        }

        /// <summary>
        /// View types in ResultsViewType order (the box index is the view type).
        /// </summary>
        private static string[] ViewTypeItems()
        {
            // There are thirteen labels, and the array position is the view type. For example,
            // position 7 is the epiure label, so inserting a label shifts every later type.
            return new[] {
                StringConstants.CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_NONE, StringConstants.CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_OBJECT_TYPE,
                StringConstants.CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_ELEMENT_TYPE, StringConstants.CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_GRADIENT_TYPE,
                StringConstants.CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_MARKERS_TYPE, StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_GRAPH,
                StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_VECTORS_FIELD, StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_EPIURE,
                StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_DIAGRAM, StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_ZONE,
                StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_GRAD, StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_MARKERS,
                StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_VECTORS };
        }

        /// <summary>
        /// Data types in ResultDisplayDataType order from 1 (the box index + 1 is the data type).
        /// </summary>
        private static string[] DataTypeItems()
        {
            // By the index-plus-one rule, index 0 (static) is data type 1 and index 1 (dynamic) is
            // 2. A cleared box at index -1 gives 0, which UpdateValuesList treats as no value
            // list.
            return new[] { StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_STATIC, StringConstants.CALC_MANAGE_PANEL_DATATYPE_ITEM_DYNAMIC };
        }

        private static List<string> PaletteItems()
        {
            // The scale names are listed in configuration order. Each call builds a new list, so
            // every palette box gets its own snapshot, and later configuration changes do not
            // reach it.
            var items = new List<string>();
            foreach (Scale scale in ScalesCfg.Instance.Scales)
            {
                items.Add(scale.Name);
            }
            return items;
        }

        private TextBox CreateUnitVectorBox(ResultControlsHolder holder)
        {
            TextBox tbx = ManagePanelUtils.CreateTextbox();
            tbx.Background = Brushes.White;
            // The default 0.05 uses a period separator, and OnDoubleValuedTbx_TextInput filters
            // what is typed. Both panes use the same key, since each holder keeps its own keys.
            tbx.Text = "0.05";
            tbx.PreviewTextInput += OnDoubleValuedTbx_TextInput;
            holder.AddProperty("selected_unit_vector", StringConstants.CALC_MANAGE_PANEL_UNIT_VECTOR_MENU_LABEL, tbx);
            return tbx;
        }

        protected void InitResultsViewExpander()
        {
            // Region sizes 1 to 5 are plain strings with no handler; "1" starts selected.
            CreateSelector(resultViewControlsHolder_, "selected_region_size", StringConstants.CALC_MANAGE_PANEL_REGION_SIZE_MENU_LABEL,
                new[] { "1", "2", "3", "4", "5" }, null);

            // The array order is the order passed to CreateButtonsGrid.
            Button[] buttons = {
                CreateIconButton("Ico/refresh-50.png", StringConstants.CALC_MANAGE_PANEL_REFRESH_BTN_TOOLTIP, OnRefreshButtonClick),
                CreateIconButton("Ico/load-results-50.png", StringConstants.CALC_MANAGE_PANEL_LOAD_BTN_TOOLTIP, OnLoadResultsButtonClick),
                CreateIconButton("Ico/select-region-50.png", StringConstants.CALC_MANAGE_PANEL_SELECT_REGION_BTN_TOOLTIP, OnSelectRegionButtonClick),
                CreateIconButton("Ico/reset-region-50.png", StringConstants.CALC_MANAGE_PANEL_RESET_REGION_VIEW_BTN_TOOLTIP, OnResetRegionViewButtonClick),
                CreateIconButton("Ico/show-mvalues-50.png", StringConstants.CALC_MANAGE_PANEL_SHOW_MVALUE_BTN_TOOLTIP, OnShowMValuesButtonClick),
                CreateIconButton("Ico/show-pyrotext-50.png", StringConstants.CALC_MANAGE_PANEL_SHOW_PYROTEXT_BTN_TOOLTIP, OnShowPyrotextButtonClick),
                CreateIconButton("Ico/slices-50.png", StringConstants.CALC_MANAGE_PANEL_SLICES_BTN_TOOLTIP, OpenSlicesTable),
                CreateIconButton("Ico/save_image-48.png", StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_SAVE_VIEW_BTN_TOOLTIP, OnSaveImageButtonClick),
                CreateIconButton("Ico/save-image-scale-48.png", StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_SAVE_VIEW_WITH_SCALE_BTN_TOOLTIP, OnSaveImageWithScaleButtonClick),
                CreateIconButton("Ico/append-image-60.png", StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_APPEND_VIEW_BTN_TOOLTIP, OnAppendImageButtonClick),
                CreateIconButton("Ico/show-images-50.png", StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_SHOW_VIEW_BTN_TOOLTIP, OnShowViewButtonClick),
            };
            resultViewControlsHolder_.AddControl("buttons_grid", ManagePanelUtils.CreateButtonsGrid(buttons));

            // Children.Add appends, so the order in which the Init methods run is the order of the
            // expanders in ContentPanel.
            ContentPanel.Children.Add(resultViewControlsHolder_.Control);
            GC.KeepAlive(this);
        }

        protected virtual void InitResultsExpander()
        {
            ResultControlsHolder h = resultControlsHolder_;
            CreateSelector(h, "selected_modeling_type", StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_MENU_LABEL, null, OnModelingTypesSelectionChanged);
            CreateSelector(h, "selected_modeling", StringConstants.CALC_MANAGE_PANEL_MODELING_MENU_LABEL, null, OnModelingSelectionChanged);
            // The case box shares OnModelingSelectionChanged, so changing the case runs the same
            // handler as changing the modeling.
            CreateSelector(h, "selected_case", StringConstants.CALC_MANAGE_PANEL_CASE_MENU_LABEL, null, OnModelingSelectionChanged);
            // The data-type and view-type boxes are prefilled, and their first items are selected
            // before the handlers are attached, so no handler runs during construction.
            CreateSelector(h, "selected_data_type", StringConstants.CALC_MANAGE_PANEL_DATATYPE_MENU_LABEL, DataTypeItems(), OnDataTypeSelectionChanged);
            CreateSelector(h, "selected_view_type", StringConstants.CALC_MANAGE_PANEL_VIEW_TYPE_MENU_LABEL, ViewTypeItems(), OnViewTypeSelectionChanged);
            CreateSelector(h, "selected_view_options", StringConstants.CALC_MANAGE_PANEL_VIEW_OPTION_MENU_LABEL,
                new[] { StringConstants.CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_NONE, StringConstants.CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_ALONG_X_AXIZ, StringConstants.CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_ALONG_Y_AXIZ }, null);
            CreateSelector(h, "selected_value_type", StringConstants.CALC_MANAGE_PANEL_VALUETYPE_MENU_LABEL, null, OnValueTypeSelectionChanged);
            CreateSelector(h, "selected_objects_group", StringConstants.CALC_MANAGE_PANEL_OBJECTS_GROUP_MENU_LABEL, null, null);
            CreateUnitVectorBox(h);
            ComboBox palette = CreateSelector(h, "selected_palette", StringConstants.CALC_MANAGE_PANEL_PALETTE_PROP_LABEL, PaletteItems(), OnPaletteSelectionChanged);
            // The two palette boxes share OnPaletteSelectionChanged and are given different names,
            // "selected_palette" here and "selected_palette2" in the second pane.
            palette.Name = "selected_palette";
            // This runs after the view-options and unit-vector controls are registered, because
            // UpdateOptionsList finds them by key.
            UpdateOptionsList();

            ContentPanel.Children.Add(h.Control);
            GC.KeepAlive(this);
        }

        protected void InitResultsExpander2()
        {
            ResultControlsHolder h = resultControlsHolder2_;
            // The second pane has no modeling or case selectors. Its data-type and view-type
            // changes go to the handlers ending in 2.
            CreateSelector(h, "selected_data_type", StringConstants.CALC_MANAGE_PANEL_DATATYPE_MENU_LABEL, DataTypeItems(), OnDataTypeSelectionChanged2);
            CreateSelector(h, "selected_view_type", StringConstants.CALC_MANAGE_PANEL_VIEW_TYPE_MENU_LABEL, ViewTypeItems(), OnViewTypeSelectionChanged2);
            CreateSelector(h, "selected_display_style2", StringConstants.CALC_MANAGE_PANEL_DISPLAY_STYLE_MENU_LABEL,
                new[] { StringConstants.CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_MARKERS_TYPE, StringConstants.CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_GRADIENT_TYPE }, OnDisplayStyleSelectionChanged);
            // The second value box gets no change handler and is filled through valueTypesMap2_.
            CreateSelector(h, "selected_value_type", StringConstants.CALC_MANAGE_PANEL_VALUETYPE_MENU_LABEL, null, null);
            CreateUnitVectorBox(h);
            ComboBox palette = CreateSelector(h, "selected_palette", StringConstants.CALC_MANAGE_PANEL_PALETTE_PROP_LABEL, PaletteItems(), OnPaletteSelectionChanged);
            palette.Name = "selected_palette2";

            ContentPanel.Children.Add(h.Control);
            GC.KeepAlive(this);
        }

        protected void InitAnimationExpander()
        {
            AnimationControlsHolder a = animationControlsHolder_;
            // Each handler is added on every call, so running this twice would make each button
            // fire its handler twice.
            a.GetButton("rewind_left").Click += OnRewindLeftButtonClick;
            a.GetButton("play").Click += OnPlayButtonClick;
            a.GetButton("stop").Click += OnStopButtonClick;
            a.GetButton("rewind_right").Click += OnRewindRightButtonClick;
            a.GetButton("record").Click += OnRecordButtonClick;
            a.GetButton("append").Click += OnAppendAnimationButtonClick;
            a.GetButton("parameters").Click += OnAnimationParametersButtonClick;
            // PreviewMouseUp handles a slider move once the mouse is released, not on every value
            // change while dragging.
            a.GetSlider().PreviewMouseUp += OnSliderPreviewMouseUp;
            // KeyUp and LostFocus both route a typed slider value to the handlers, so it applies
            // on a key press or when focus leaves the box.
            a.GetCurrentSliderValueTextbox().KeyUp += OnSliderStepTextBox_KeyUp;
            a.GetCurrentSliderValueTextbox().LostFocus += OnSliderStepTextBox_LostFocus;
            a.GetCurrentSliderValueTextbox().PreviewTextInput += OnDoubleValuedTbx_TextInput;

            ContentPanel.Children.Add(a.Control);
            GC.KeepAlive(this);
        }

        protected void InitPaletteExpander()
        {
            // The palette controls are prebuilt by their holder. This method only appends them to
            // the panel.
            ContentPanel.Children.Add(paletteControlsHolder_.Control);
            GC.KeepAlive(this);
        }

        #endregion
    }
}
