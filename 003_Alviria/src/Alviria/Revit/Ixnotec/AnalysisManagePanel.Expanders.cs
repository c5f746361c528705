/*
 * Builds the panel's stacked sections of controls. Each Init method configures controls held in
 * fields, places labelled rows into a two-column property grid through
 * ManagePanelUtils.AddPropertyToGrid, nests that grid in a panel and the panel in its expander
 * container, and then appends the expander to ContentPanel. ContentPanel's children therefore
 * appear in the order the Init methods are called. Button icons are read from files under
 * MainCfg.Instance.AssemblyFolder when the section is built. The calc and report sections fill
 * their combo boxes through UpdateCalcParams and UpdateDocParams, and button and selection events
 * are wired to handlers defined elsewhere in the class.
 */
using System.IO;
using System.Web;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Xceed.Wpf.Toolkit;
using Newtonsoft.Json;
using WF = System.Windows.Forms;

namespace Alviria.Revit.Ixnotec
{
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        /// <summary>
        /// Builds the user section with two editable rows, login and token package, and appends it
        /// to ContentPanel. The nesting is grid inside m_UserParamsPanel, panel inside
        /// m_UserParamsExpander, expander inside ContentPanel. A WPF element can have only one
        /// parent, so calling this a second time would try to re-add the same controls and WPF
        /// would reject them.
        /// </summary>
        protected void InitUserParamsExpander()
        {
            m_UserParamsPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            m_UserParamsPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            // WPF gives a new ColumnDefinition a width of one star by default, so these two
            // columns split the grid's width evenly.
            m_UserParamsPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            m_UserParamsPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());

            // The login box starts with a default value that the user can overwrite, while the
            // token box starts empty.
            m_LoginTbx.Text = "user1";
            m_LoginTbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_UserParamsPropertyGrid, StringConstants.CALC_MANAGE_PANEL_LOGIN_PROP_LABEL, m_LoginTbx);

            m_TokensPackageTbx.Text = string.Empty;
            m_TokensPackageTbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_UserParamsPropertyGrid, StringConstants.CALC_MANAGE_PANEL_TOKENS_PROP_LABEL, m_TokensPackageTbx);

            m_UserParamsPanel.Children.Add(m_UserParamsPropertyGrid);

            m_UserParamsExpander.Children.Add(m_UserParamsPanel);

            ContentPanel.Children.Add(m_UserParamsExpander);
        }

        /// <summary>
        /// Builds the calculation section in four stacked parts: a property grid with server, task
        /// and data rows, a row of result-saving checkboxes, and a row of two buttons. It then
        /// appends the whole section to ContentPanel.
        /// </summary>
        protected void InitCalcParamsExpander()
        {
            m_CalcParamsPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            m_CalcParamsPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            m_CalcParamsPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            m_CalcParamsPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());

            m_ServerCbx.Background = Brushes.White;
            // The report solver combo in InitReportExpander uses this same handler, so
            // OnSelectionChanged is raised by either combo box.
            m_ServerCbx.SelectionChanged += OnSelectionChanged;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_CalcParamsPropertyGrid, StringConstants.CALC_MANAGE_PANEL_SERVER_PROP_LABEL, m_ServerCbx);

            m_TaskCbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_CalcParamsPropertyGrid, StringConstants.CALC_MANAGE_PANEL_TASK_PROP_LABEL, m_TaskCbx);

            // UpdateCalcParams runs after both combo boxes exist and the server handler is
            // attached. If it changes the server selection, OnSelectionChanged is therefore raised
            // during initialization.
            this.UpdateCalcParams();

            m_DataCbx.Background = Brushes.White;
            // The data combo holds exactly two fixed entries. Index 0 selects the first one, the
            // model entry, as the default.
            m_DataCbx.Items.Add(StringConstants.CALC_MANAGE_PANEL_DATA_PROP_VALUE_MODEL);
            m_DataCbx.Items.Add(StringConstants.CALC_MANAGE_PANEL_DATA_PROP_VALUE_FULL_CASE);
            m_DataCbx.SelectedIndex = 0;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_CalcParamsPropertyGrid, StringConstants.CTD_SLICE_VALUE_LABEL, m_DataCbx);

            m_CalcParamsPanel.Children.Add(m_CalcParamsPropertyGrid);


            // One row and two equal columns place the two checkboxes side by side. The native
            // results box goes in column 0 and the file results box in column 1.
            Grid resultsSaveGrid = new Grid();
            resultsSaveGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            resultsSaveGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            resultsSaveGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());

            // These are independent checkboxes, not a radio group, so the user can tick both or
            // neither. The initial state is native results on and file results off.
            m_NativeRevitResultsChbx.IsChecked = true;
            m_NativeRevitResultsChbx.Margin = new System.Windows.Thickness(2, 2, 2, 2);
            m_NativeRevitResultsChbx.VerticalAlignment = VerticalAlignment.Center;
            m_NativeRevitResultsChbx.HorizontalAlignment = HorizontalAlignment.Center;
            m_NativeRevitResultsChbx.Content = StringConstants.CALC_MANAGE_PANEL_SAVE_RESULTS_TYPE_ENTITY;
            Grid.SetRow(m_NativeRevitResultsChbx, 0);
            Grid.SetColumn(m_NativeRevitResultsChbx, 0);
            resultsSaveGrid.Children.Add(m_NativeRevitResultsChbx);

            m_StructuralApiResultsChbx.IsChecked = false;
            m_StructuralApiResultsChbx.Margin = new System.Windows.Thickness(2, 2, 2, 2);
            m_StructuralApiResultsChbx.VerticalAlignment = VerticalAlignment.Center;
            m_StructuralApiResultsChbx.HorizontalAlignment = HorizontalAlignment.Center;
            m_StructuralApiResultsChbx.Content = StringConstants.CALC_MANAGE_PANEL_SAVE_RESULTS_TYPE_FILE;
            Grid.SetRow(m_StructuralApiResultsChbx, 0);
            Grid.SetColumn(m_StructuralApiResultsChbx, 1);
            resultsSaveGrid.Children.Add(m_StructuralApiResultsChbx);

            m_CalcParamsPanel.Children.Add(resultsSaveGrid);


            // The icon path is relative and is combined with the assembly folder. If the file is
            // missing, File.OpenRead throws, and the exception ends this method before the section
            // is added to ContentPanel. The opened stream is passed to CreateBitmapImageInstance
            // and is not closed in this method.
            string calcRunBitmapImagePath = @"Ico/calc-results-50.png";
            m_CalcBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, calcRunBitmapImagePath))), 22.0, 22.0);
            m_CalcBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_CALC_BTN_TOOLTIP);
            // The icon reuses the same WhiteSmoke-panel look as the other sections and is scaled
            // to 22 by 22 units, which matches every other button built here.
            m_CalcBtn.Click += new System.Windows.RoutedEventHandler(OnCalcButtonClick);
            m_CalcBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            string browseParamsPanelImagePath = @"Ico/model-properties-60.png";
            m_BrowseCalcParamsBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, browseParamsPanelImagePath))), 22.0, 22.0);
            m_BrowseCalcParamsBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.DIALOGS_MODEL_PARAMETERS_BROWSER_TITLE);
            m_BrowseCalcParamsBtn.Click += new System.Windows.RoutedEventHandler(OnCalculateModelEvacuationParamsButton_Click);
            m_BrowseCalcParamsBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            // The two buttons go into a grid built by ManagePanelUtils. That grid stays local
            // because this method keeps no reference to it.
            System.Windows.Controls.Button[] array = { m_CalcBtn, m_BrowseCalcParamsBtn };
            Grid controlButtonsGrid = Utils.ManagePanelUtils.CreateButtonsGrid(array);
            m_CalcParamsPanel.Children.Add(controlButtonsGrid);

            m_CalcParamsExpander.Children.Add(m_CalcParamsPanel);

            ContentPanel.Children.Add(m_CalcParamsExpander);
        }

        /// <summary>
        /// Builds the data section: a read-only property grid describing the selected session, a
        /// session selector, and five action buttons. Unlike the other sections, the panel is
        /// created here with new, so any earlier m_DataPanel instance is replaced rather than
        /// reused.
        /// </summary>
        protected void InitDataExpander()
        {
            m_DataPanel = new StackPanel();
            m_DataPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            m_DataPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            m_DataPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            m_DataPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());

            // Each text box comes from ManagePanelUtils.CreateTextbox and is stored in its field.
            // The fields are then set read-only, so their content can change only through code and
            // not by typing.
            System.Windows.Controls.TextBox lkidTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_LkidTbx = lkidTbx;
            m_LkidTbx.Text = "AAAA";
            m_LkidTbx.IsReadOnly = true;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_DataPropertyGrid, StringConstants.CALC_MANAGE_PANEL_DATA_LKID_PROPERTY_TITLE, m_LkidTbx);

            m_SessionCbx.Background = Brushes.White;
            // Changing the session raises OnSessionSelectionChanged. Because the handler is
            // attached before the combo has any items, the first items added and selected later
            // also raise it.
            m_SessionCbx.SelectionChanged += OnSessionSelectionChanged;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_DataPropertyGrid, StringConstants.CALC_MANAGE_PANEL_DATA_SESSION_PROPERTY_TITLE, m_SessionCbx);

            System.Windows.Controls.TextBox handlerTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_DataHandlerTbx = handlerTbx;
            m_DataHandlerTbx.Text = @"";
            m_DataHandlerTbx.IsReadOnly = true;

            // The time, storage type and size boxes start empty and read-only.
            System.Windows.Controls.TextBox timeTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_DataTimeTbx = timeTbx;
            m_DataTimeTbx.Text = @"";
            m_DataTimeTbx.IsReadOnly = true;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_DataPropertyGrid, StringConstants.CALC_MANAGE_PANEL_DATA_DATETIME_PROPERTY_TITLE, m_DataTimeTbx);

            System.Windows.Controls.TextBox storageTypeTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_DataStoringTypeTbx = storageTypeTbx;
            m_DataStoringTypeTbx.Text = @"";
            m_DataStoringTypeTbx.IsReadOnly = true;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_DataPropertyGrid, StringConstants.CALC_MANAGE_PANEL_DATA_STORAGE_TYPE_PROPERTY_TITLE, m_DataStoringTypeTbx);

            System.Windows.Controls.TextBox sizeTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_DataSizeTbx = sizeTbx;
            m_DataSizeTbx.Text = @"";
            m_DataSizeTbx.IsReadOnly = true;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_DataPropertyGrid, StringConstants.CALC_MANAGE_PANEL_DATA_SIZE_PROPERTY_TITLE, m_DataSizeTbx);

            m_DataPanel.Children.Add(m_DataPropertyGrid);

            // Every icon below is loaded the same way as in InitCalcParamsExpander. A missing file
            // throws at that button, and the buttons grid and the expander are then never added.
            string newDataCaseBitmapImagePath = @"Ico/new-case-60.png";
            m_NewDataCaseBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, newDataCaseBitmapImagePath))), 22.0, 22.0);
            m_NewDataCaseBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_DATA_NEW_CASE_BTN_TOOLTIP);
            m_NewDataCaseBtn.Click += new System.Windows.RoutedEventHandler(OnCreateSessionButton_Click);
            m_NewDataCaseBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            string removeDataBitmapImagePath = @"Ico/remove-session-50.png";
            m_RemoveDataBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, removeDataBitmapImagePath))), 22.0, 22.0);
            m_RemoveDataBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_DATA_REMOVE_BTN_TOOLTIP);
            m_RemoveDataBtn.Click += new System.Windows.RoutedEventHandler(OnRemoveSessionButton_Click);
            m_RemoveDataBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            string exportDataBitmapImagePath = @"Ico/export-session-50.png";
            m_ExportDataBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, exportDataBitmapImagePath))), 22.0, 22.0);
            m_ExportDataBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_DATA_EXPORT_BTN_TOOLTIP);
            m_ExportDataBtn.Click += new System.Windows.RoutedEventHandler(OnExportSessionButton_Click);
            m_ExportDataBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            string importDataBitmapImagePath = @"Ico/import-L.png";
            m_ImportDataBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, importDataBitmapImagePath))), 22.0, 22.0);
            m_ImportDataBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_DATA_IMPORT_BTN_TOOLTIP);
            m_ImportDataBtn.Click += new System.Windows.RoutedEventHandler(OnImportButtonClick);
            m_ImportDataBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            string caseFolderBitmapImagePath = @"Ico/open-case-folder-50.png";
            m_OpenCaseFolderBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, caseFolderBitmapImagePath))), 22.0, 22.0);
            m_OpenCaseFolderBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_DATA_OPEN_CASE_FOLDER_BTN_TOOLTIP);
            m_OpenCaseFolderBtn.Click += new System.Windows.RoutedEventHandler(OnOpenCaseFolderButtonClick);
            m_OpenCaseFolderBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            // The five buttons are passed in this order. The resulting grid is kept in
            // m_DataButtonsGrid, unlike the local grid in the calc section.
            System.Windows.Controls.Button[] array = { m_NewDataCaseBtn, m_RemoveDataBtn, m_ExportDataBtn, m_ImportDataBtn, m_OpenCaseFolderBtn };
            m_DataButtonsGrid = Utils.ManagePanelUtils.CreateButtonsGrid(array);
            m_DataPanel.Children.Add(m_DataButtonsGrid);

            m_DataExpander.Children.Add(m_DataPanel);

            ContentPanel.Children.Add(m_DataExpander);
        }

        /// <summary>
        /// Builds the report section with solver, task, view and template rows, plus create, show
        /// and template-import buttons, and appends it to ContentPanel.
        /// </summary>
        protected void InitReportExpander()
        {
            m_ReportPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            m_ReportPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            m_ReportPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            m_ReportPropertyGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());


            // UpdateDocParams runs before any report combo box is configured or given a handler.
            // Any selection it sets on m_ReportSolverCbx therefore does not raise
            // OnSelectionChanged at that moment, unlike UpdateCalcParams in the calc section.
            UpdateDocParams();

            m_ReportSolverCbx.Background = Brushes.White;
            // This is the same handler as the server combo, so both selections lead to
            // OnSelectionChanged.
            m_ReportSolverCbx.SelectionChanged += OnSelectionChanged;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ReportPropertyGrid, StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_SOLVER, m_ReportSolverCbx);

            // The task row reuses the calc section's task label constant for its caption.
            m_ReportTaskCbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ReportPropertyGrid, StringConstants.CALC_MANAGE_PANEL_TASK_PROP_LABEL, m_ReportTaskCbx);

            m_ReportViewCbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ReportPropertyGrid, StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_VIEW, m_ReportViewCbx);

            m_ReportTemplateCbx.Background = Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ReportPropertyGrid, StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_TEMPLATE, m_ReportTemplateCbx);

            m_ReportPanel.Children.Add(m_ReportPropertyGrid);


            string reportCreateImagePath = @"Ico/report-creation-50.png";
            m_ReportCreateBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, reportCreateImagePath))), 22.0, 22.0);
            m_ReportCreateBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_CREATE);
            m_ReportCreateBtn.Click += new System.Windows.RoutedEventHandler(OnReportCreateButtonClick);
            m_ReportCreateBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);


            string reportShowImagePath = @"Ico/report-view-50.png";
            m_ReportShowBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, reportShowImagePath))), 22.0, 22.0);
            m_ReportShowBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_SHOW);
            m_ReportShowBtn.Click += new System.Windows.RoutedEventHandler(OnReportShowButtonClick);
            m_ReportShowBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);


            string reportTemplateImportImagePath = @"Ico/report-template-import-50.png";
            m_ReportImportTemplateBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(System.IO.Path.Combine(MainCfg.Instance.AssemblyFolder, reportTemplateImportImagePath))), 22.0, 22.0);
            m_ReportImportTemplateBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_IMPORT_TEMPLATE);
            m_ReportImportTemplateBtn.Click += new System.Windows.RoutedEventHandler(OnReportTemplateImportButtonClick);
            m_ReportImportTemplateBtn.Margin = new System.Windows.Thickness(2.0, 2.0, 2.0, 2.0);

            // The three report buttons are passed in this order. The grid is kept in
            // m_ReportButtonsGrid.
            System.Windows.Controls.Button[] array = { m_ReportCreateBtn, m_ReportShowBtn, m_ReportImportTemplateBtn };
            m_ReportButtonsGrid = Utils.ManagePanelUtils.CreateButtonsGrid(array);
            m_ReportPanel.Children.Add(m_ReportButtonsGrid);

            m_ReportExpander.Children.Add(m_ReportPanel);

            ContentPanel.Children.Add(m_ReportExpander);
        }

        /// <summary>
        /// The progress section is not built here. The control comes ready-made from
        /// progressControlsHolder_, which must already be set when this runs, and it is appended at
        /// whatever position ContentPanel has reached.
        /// </summary>
        protected void InitCalcProgressExpander()
        {
            ContentPanel.Children.Add(progressControlsHolder_.Control); // CalcProgressExpander
        }

        /// <summary>
        /// The log section is likewise the prebuilt control of logControlsHolder_. It is appended
        /// after whatever sections were added before this call.
        /// </summary>
        protected void InitLogExpander()
        {
            ContentPanel.Children.Add(logControlsHolder_.Control); // LogExpander
        }
    }
}
