/*
 * Source-data dockable pane that shows imported model values by modeling type, case, data type,
 * value type and object group. The constructor builds the expanders and appends two buttons to the
 * results-view grid; each button queues an external-event request. SetImportedResults stores the
 * model and fills the modeling-type, case and group lists. A case or group change rebuilds the
 * lists below it and calls UpdateValuesList, which lists only value codes that the schedule
 * defines and the results contain. Changing the modeling type refills the data-type list to match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Alviria.Revit.Utils;
using Alviria.Revit.Dialogs;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.ExternalEvents.Handlers;
using Autodesk.Revit.DB;
using Grid = System.Windows.Controls.Grid;
using ComboBox = System.Windows.Controls.ComboBox;
using Brushes = System.Windows.Media.Brushes;

namespace Alviria.Revit.Ixnotec
{
    public class SourceDataManagePanel :
        AnalysisManagePanel
    {
        public SourceDataManagePanel() :
        base()
        {

            //Панель управления исходными данными
            System.Guid uiADynamicPanel1Id = new System.Guid("{9376D8D5-E76E-4CD2-875E-F720201E2495}");
            // A fixed GUID gives this pane a stable DockablePaneId, distinct from the calculation
            // pane's.
            m_PaneId = new DockablePaneId(uiADynamicPanel1Id);
            m_PaneName = System.String.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.SOURCE_DATA_MANAGE_PANEL_TITLE);

            regionObjects_ = new List<ElementId>();
            InitializeComponent();
            InitModelExpander();
            InitReportExpander();
            InitResultsViewExpander();
            InitResultsExpander();
            InitPaletteExpander();

            // The two extra buttons are added only when "buttons_grid" exists and its exact type
            // is Grid; otherwise the pane has neither the load button nor the screenshot button.
            var control = resultViewControlsHolder_.GetControl("buttons_grid");
            if (control != null && control.GetType() == typeof(Grid))
            {
                var grid = (Grid)control;
                // Each button gets its own Auto-width column appended to the grid and is placed in
                // the last column of row 0. With three existing columns, the load button lands in
                // column 3 and the screenshot button in column 4.
                var m3 = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) };
                grid.ColumnDefinitions.Add(m3);
                var loadSourceDataBtn = new Button();
                var s5 = "Ico/load-source-data-64.png";
                // The icon is read from the Ico folder under MainCfg's AssemblyFolder and shown at
                // 22×22.
                var img7 = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, s5))), 22, 22);
                loadSourceDataBtn.Content = img7;
                loadSourceDataBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_LOAD_SOURCE_DATA_BTN_TOOLTIP);
                var borderlessThickness6 = new Thickness(2, 2, 2, 2);
                loadSourceDataBtn.Margin = borderlessThickness6;
                // Clicking queues LoadSourceModelResults through the results display handler.
                loadSourceDataBtn.Click += new RoutedEventHandler(OnLoadSourceModelResultsButton_Click);
                Grid.SetRow(loadSourceDataBtn, 0);
                Grid.SetColumn(loadSourceDataBtn, grid.ColumnDefinitions.Count - 1);
                grid.Children.Add(loadSourceDataBtn);

                var m4 = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) };
                grid.ColumnDefinitions.Add(m4);
                var tenantLayoutBtn = new Button();
                var s6 = "Ico/value-screenshot-64.png";
                var img8 = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, s6))), 22, 22);
                tenantLayoutBtn.Content = img8;
                tenantLayoutBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_VIEW_EXPANDER_MAKE_SOURCE_DATA_SCREENSHOTS_BTN_TOOLTIP);
                var borderlessThickness7 = new Thickness(2, 2, 2, 2);
                tenantLayoutBtn.Margin = borderlessThickness7;
                // Clicking queues MakeTenantScreenshots and passes this panel with the request.
                tenantLayoutBtn.Click += new RoutedEventHandler(OnMakeTenantScreenshotsButton_Click);
                Grid.SetRow(tenantLayoutBtn, 0);
                Grid.SetColumn(tenantLayoutBtn, grid.ColumnDefinitions.Count - 1);
                grid.Children.Add(tenantLayoutBtn);
            }



            // ContentPanel, now holding the expanders, is nested in ContentScroller, which becomes
            // the pane content.
            ContentScroller.Content = ContentPanel;
            Content = ContentScroller;
        }

        public override int GetModeling()
        {
            return 1; // MODELING_VELOCITIES
        }

        public override ResultsViewType GetViewType()
        {
            // A fixed object view type; the selection handlers pass it on to UpdateValuesList.
            return ResultsViewType.RVT_OBJECT;
        }

        /// <summary>
        /// Precondition for the case and group handlers: they read importedResults_ directly, and
        /// this is the method that sets it.
        /// </summary>
        public override void SetImportedResults(IxnotecModel model)
        {
            // --- запись результатов
            this.importedResults_ = model;

            // --- установка выбора дял "вида моделирования"
            var items = new List<string>();
            // Three modeling-type entries in a fixed order; the data-type and value lists later
            // branch on GetModelingType() values 1, 2 and 3.
            items.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE);
            items.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE);
            items.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_CLASSIFICATION_TYPE);
            SetModelingTypes(items);

            // --- установка "номера сценария"
            var cases = new List<string>();
            // Gathers the distinct case numbers as strings, in the order first met: cases 2, 1, 2
            // give "2", "1". With no values the list is empty.
            if (importedResults_.OValues.Count > 0)
            {
                foreach (var value in importedResults_.OValues)
                {
                    if (!cases.Contains(value.Case.ToString()))
                        cases.Add(value.Case.ToString());
                }
            }
            SetCases(cases);

            // --- установка списка групп объектов
            var groups = new List<int>();
            // Group 0 always comes first; the rest are the distinct NumberInGroup values of the
            // selected case, read after SetCases has replaced the case list. Example: selected
            // case 1 with values in groups 3, 5, 3 gives 0, 3, 5.
            groups.Add(0);
            if (importedResults_.OValues.Count > 0)
            {
                foreach (var value in importedResults_.OValues)
                {
                    if (value.Case == GetCase()) // выбрана группа только по сценарию, но не по типу моделирования потому что типов моделирования меньше количества сценариев
                    {
                        if (!groups.Contains(value.NumberInGroup))
                            groups.Add(value.NumberInGroup);
                    }
                }
            }
            SetPopulationGroups(groups);
        }

        protected override void InitResultsExpander()
        {
            // Each box is registered under a key such as "selected_modeling_type",
            // "selected_data_type" or "selected_value_type"; the other methods find the boxes by
            // these keys through GetProperty.
            var cbx = ManagePanelUtils.CreateCombobox();
            cbx.Background = Brushes.White;
            cbx.SelectionChanged += new SelectionChangedEventHandler(OnModelingTypesSelectionChanged);
            // The modeling-type box starts with the single item 1, selected; its handler is
            // attached before that selection is made.
            cbx.Items.Add(1);
            cbx.SelectedIndex = 0;
            resultControlsHolder_.AddProperty("selected_modeling_type", StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_MENU_LABEL, cbx);

            var cbx2 = ManagePanelUtils.CreateCombobox();
            cbx2.Background = Brushes.White;
            cbx2.SelectionChanged += new SelectionChangedEventHandler(OnCaseSelectionChanged);
            resultControlsHolder_.AddProperty("selected_case", StringConstants.CALC_MANAGE_PANEL_CASE_MENU_LABEL, cbx2);

            var cbx4 = ManagePanelUtils.CreateCombobox();
            cbx4.Background = Brushes.White;
            cbx4.SelectionChanged += new SelectionChangedEventHandler(OnDataTypeSelectionChanged);
            resultControlsHolder_.AddProperty("selected_data_type", StringConstants.SOURCE_DATA_MANAGE_PANEL_DATAVIEW_PROPERTY_LABEL, cbx4);

            // The value-type box has no selection handler of its own; UpdateValuesList clears and
            // refills it.
            var cbx5 = ManagePanelUtils.CreateCombobox();
            cbx5.Background = Brushes.White;
            resultControlsHolder_.AddProperty("selected_value_type", StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_LABEL, cbx5);

            var cbx6 = ManagePanelUtils.CreateCombobox();
            cbx6.Background = Brushes.White;
            cbx6.SelectionChanged += new SelectionChangedEventHandler(OnGroupSelectionChanged);
            resultControlsHolder_.AddProperty("selected_objects_group", StringConstants.SOURCE_DATA_MANAGE_PANEL_DATAGROUP_PROPERTY_LABEL, cbx6);

            var cbx3 = ManagePanelUtils.CreateCombobox();
            cbx3.Background = Brushes.White;
            cbx3.Name = "selected_palette";
            // Palette entries come from ScalesCfg in order. The first is selected before the
            // handler is attached, so that initial selection does not run
            // OnPaletteSelectionChanged. With no scales the box stays empty and unselected.
            foreach (Scale scale in ScalesCfg.Instance.Scales)
            {
                cbx3.Items.Add(scale.Name);
            }
            if (cbx3.Items.Count > 0)
                cbx3.SelectedIndex = 0;
            cbx3.SelectionChanged += new SelectionChangedEventHandler(OnPaletteSelectionChanged);
            resultControlsHolder_.AddProperty("selected_palette", StringConstants.CALC_MANAGE_PANEL_PALETTE_PROP_LABEL, cbx3);

            // The holder's control goes into ContentPanel once all its properties have been added.
            ContentPanel.Children.Add(resultControlsHolder_.Control);
            GC.KeepAlive(this);
        }

        protected override void UpdateValuesList(int dataType, ResultsViewType viewType, Dictionary<string, int> valueTypesMap)
        {
            // --- получение объекта расчетных данных
            var modeling = GetModeling();
            var cazus = GetCase();
            int group = 0;
            group = GetPopulationGroup();
            group = GetPopulationGroup();

            // The passed map is cleared, then refilled as Comment → ValueType for the current
            // modeling, case and group.
            valueTypesMap.Clear();
            // If there is no schedule for this modeling, the map stays empty and the value-type
            // box ends up cleared.
            var vItem = importedResults_.GetVNameScheldue(modeling);
            if (vItem != null)
            {
                // Each code is added only when the schedule defines it and GetOValueScheldue finds
                // a value for it in the current modeling, case and group. Modeling type 1 with
                // data type 1 checks eight codes; data types 2 and 3 check one each; modeling type
                // 3 with data type 1 checks one. Any other pair, such as modeling type 2, adds
                // nothing.
                if (GetModelingType() == 1 && dataType == 1)
                {
                    var vItemEndTime2 = vItem.Get(8100);
                    if (vItemEndTime2 != null && importedResults_.GetOValueScheldue(modeling, cazus, 8100, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime2.Comment, vItemEndTime2.ValueType);
                    var vItemEndTime3 = vItem.Get(8101);
                    if (vItemEndTime3 != null && importedResults_.GetOValueScheldue(modeling, cazus, 8101, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime3.Comment, vItemEndTime3.ValueType);
                    var vItemEndTime4 = vItem.Get(8102);
                    if (vItemEndTime4 != null && importedResults_.GetOValueScheldue(modeling, cazus, 8102, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime4.Comment, vItemEndTime4.ValueType);
                    var vItemEndTime5 = vItem.Get(8103);
                    if (vItemEndTime5 != null && importedResults_.GetOValueScheldue(modeling, cazus, 8103, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime5.Comment, vItemEndTime5.ValueType);
                    var vItemEndTime6 = vItem.Get(81011);
                    if (vItemEndTime6 != null && importedResults_.GetOValueScheldue(modeling, cazus, 81011, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime6.Comment, vItemEndTime6.ValueType);
                    var vItemEndTime7 = vItem.Get(81021);
                    if (vItemEndTime7 != null && importedResults_.GetOValueScheldue(modeling, cazus, 81021, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime7.Comment, vItemEndTime7.ValueType);
                    var vItemEndTime8 = vItem.Get(81015);
                    if (vItemEndTime8 != null && importedResults_.GetOValueScheldue(modeling, cazus, 81015, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime8.Comment, vItemEndTime8.ValueType);
                    var vItemEndTime9 = vItem.Get(81025);
                    if (vItemEndTime9 != null && importedResults_.GetOValueScheldue(modeling, cazus, 81025, 1, group) != null)
                        valueTypesMap.Add(vItemEndTime9.Comment, vItemEndTime9.ValueType);
                }
                else if (GetModelingType() == 1 && dataType == 2)
                {
                    var burnsItem = vItem.Get(8107);
                    if (burnsItem != null && importedResults_.GetOValueScheldue(modeling, cazus, 8107, 2, group) != null)
                        valueTypesMap.Add(burnsItem.Comment, burnsItem.ValueType);
                }
                else if (GetModelingType() == 1 && dataType == 3)
                {
                    var fireLoadItem = vItem.Get(8106);
                    if (fireLoadItem != null && importedResults_.GetOValueScheldue(modeling, cazus, 8106, 2, group) != null)
                        valueTypesMap.Add(fireLoadItem.Comment, fireLoadItem.ValueType);
                }
                else if (GetModelingType() == 3 && dataType == 1)
                {
                    var fhStates = vItem.Get(8108);
                    if (fhStates != null && importedResults_.GetOValueScheldue(modeling, cazus, 8108, 1, group) != null)
                        valueTypesMap.Add(fhStates.Comment, fhStates.ValueType);
                }
            }

            // The box is filled from the field valueTypesMap_. The handlers here pass that same
            // field as valueTypesMap, so the box lists the keys just added, with the first
            // selected when there are any.
            var control = resultControlsHolder_.GetProperty("selected_value_type");
            if (control != null)
            {
                var valueTypesControl = (ComboBox)control;
                valueTypesControl.Items.Clear();
                foreach (var pair in valueTypesMap_)
                    valueTypesControl.Items.Add(pair.Key);
                if (valueTypesControl.Items.Count > 0)
                    valueTypesControl.SelectedIndex = 0;
            }

            GC.KeepAlive(this);
        }

        protected void OnCaseSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // --- установка списка групп объектов
            var groups = new List<int>();
            // The same group rebuild as in SetImportedResults, now for the newly selected case, so
            // the group list follows the case.
            groups.Add(0);
            if (importedResults_.OValues.Count > 0)
            {
                foreach (var value in importedResults_.OValues)
                {
                    if (value.Case == GetCase()) // выбрана группа только по сценарию, но не по типу моделирования потому что типов моделирования меньше количества сценариев
                    {
                        if (!groups.Contains(value.NumberInGroup))
                            groups.Add(value.NumberInGroup);
                    }
                }
            }
            SetPopulationGroups(groups);

            // Refreshes the value list for the current view and data type, refilling the shared
            // valueTypesMap_.
            var _valueTypesMap = valueTypesMap_;
            var _viewType = GetViewType();
            var _dataType = GetDataType();

            UpdateValuesList(_dataType, _viewType, _valueTypesMap);
        }

        protected void OnGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A group change alters which codes have values, so the value list is rebuilt for the
            // new group.
            var _valueTypesMap = valueTypesMap_;
            var _viewType = GetViewType();
            var _dataType = GetDataType();

            UpdateValuesList(_dataType, _viewType, _valueTypesMap);
        }

        protected void OnLoadSourceModelResultsButton_Click(object sender, RoutedEventArgs e)
        {
            // Only queues work: the request id is set on the handler, then its event is raised.
            // Without a registered handler, the click does nothing.
            var eventHandler = ExternalEventService.Instance.GetEventHandler<ResultsDisplayExternalEventHandler>();
            if (eventHandler != null)
            {
                eventHandler.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.LoadSourceModelResults);
                eventHandler.Event.Raise();
            }
            GC.KeepAlive(this);
        }

        protected void OnMakeTenantScreenshotsButton_Click(object sender, RoutedEventArgs e)
        {
            var eventHandler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
            if (eventHandler != null)
            {
                eventHandler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.MakeTenantScreenshots, this);
                eventHandler.Event.Raise();
            }
            GC.KeepAlive(this);
        }

        protected override void OnModelingTypesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The base handling runs first, then the data-type list is rebuilt for the new
            // modeling type.
            base.OnModelingTypesSelectionChanged(sender, e);

            var control = resultControlsHolder_.GetProperty("selected_data_type");
            if (control != null)
            {
                var dataTypeControl = (ComboBox)control;
                // Type 1 offers three data types, type 2 two and type 3 one; each branch selects
                // the first entry, which raises the data-type box's SelectionChanged. Any other
                // type leaves the list empty.
                dataTypeControl.Items.Clear();
                if (GetModelingType() == 1)
                {
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_POPULATION);
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_PASSES);
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_EXITS);
                    dataTypeControl.SelectedIndex = 0;
                }
                else if (GetModelingType() == 2)
                {
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_FIRE_LOAD);
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_BURNS);
                    dataTypeControl.SelectedIndex = 0;
                }
                else if (GetModelingType() == 3)
                {
                    dataTypeControl.Items.Add(StringConstants.SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_CLASSES);
                    dataTypeControl.SelectedIndex = 0;
                }
            }

            GC.KeepAlive(this);
        }
    }
}
