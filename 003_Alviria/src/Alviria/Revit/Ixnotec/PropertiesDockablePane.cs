/*
 * Builds a Revit dockable pane entirely in code: the constructor fixes the pane id and title, then
 * InitializeComponent stacks the model-properties, group-tree and export expanders inside a
 * scrolling panel. Buttons and tree checkboxes never touch the model themselves. Each one looks up
 * a handler from ExternalEventService, records a request type and raises the handler's external
 * event, so the Revit-side work runs later inside the handler. Callers push model state in through
 * UpdateModelProperties, UpdateListView and SetGroupsVisible. BlockCheckboxHandlers is the shared
 * flag that stops tree changes made from code from raising visibility requests. Group check states
 * can be saved to, and restored from, a flat VDataItem as index/flag pairs in tree order.
 */
#region Usings

using Ins = StringConstants;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Alviria.Revit.Analysis;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Utils;
using ZenveRix;
using Grid = System.Windows.Controls.Grid;
using TextBox = System.Windows.Controls.TextBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Color = System.Windows.Media.Color;
using Binding = System.Windows.Data.Binding;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

#endregion

namespace Alviria.Revit.Ixnotec {
	/// <summary>
	/// Панель инструментов
	/// </summary>
	public class PropertiesDockablePane : IManagePanel {

		#region Properties

		/// <summary>
		/// While true, OnTreeViewItemChanged raises no UpdateGroupsVisibility request. Set it
		/// around code that changes check states itself, so those changes are not treated as user
		/// edits.
		/// </summary>
		public bool BlockCheckboxHandlers { get; set; }
		public bool Visible { get; set; }
		public bool ClosedByViewChanging { get; set; }

		#endregion

		#region Fields and constructor

		private BitmapImage m_ArrowUpBitmapImage;
		private BitmapImage m_ArrowDownBitmapImage;

		// Panel 

		private ScrollViewer m_MainScroll;
		/// <summary>
		/// Vertical stack that receives each expander in the order the Setup methods run, so the
		/// call order in InitializeComponent fixes the on-screen order of the sections.
		/// </summary>
		private StackPanel m_MainPanel;

		// Model properties

		private RevitStyleExpander m_ModelPropertiesExpander;
		private StackPanel m_ModelPropertiesPanel;
		private Grid m_ModelPropertiesSettingsGrid;
		/// <summary>
		/// The single read-only text box that UpdateModelProperties overwrites as a whole, one
		/// label/value pair per line.
		/// </summary>
		private TextBox m_ModelPropertiesTBX;
		private TextBox m_ModelPropertiesModelTypeTBX;
		private TextBox m_ModelPropertiesObjectsCountTBX;
		private TextBox m_ModelPropertiesFacesCountTBX;
		private TextBox m_ModelPropertiesGroupsCountTBX;

		// Group expander & panel

		private RevitStyleExpander m_GroupExpander;
		private StackPanel m_GroupPanel;
		private ListView m_GroupListView;
		/// <summary>
		/// Shows the GroupTreeViewItem hierarchy. UpdateListView replaces its ItemsSource rather
		/// than editing it, and GetListViewItems reads back from its Items.
		/// </summary>
		private TreeView m_GroupTreeView;

		private Grid m_GroupButtonsGrid;
		private Button m_GroupApplyBTN;
		private Button m_GroupResetBTN;

		// Export expander & panel

		private RevitStyleExpander m_ExportExpander;
		private StackPanel m_ExportPanel;
		private Grid m_ExportButtonsGrid;
		/// <summary>
		/// Each export button sits in its own column of m_ExportButtonsGrid and has its own click
		/// handler, which raises one export request type.
		/// </summary>
		private Button m_ExportBimmlBTN;
		private Button m_ExportTextFileBTN;
		private Button m_ExportTextFolderBTN;
		private Button m_ExportTextArchiveBTN;
		private Button m_ExportGltfBTN;
		private Button m_ExportPdf3dBTN;

		// View expander & panel

		private RevitStyleExpander m_ViewExpander;
		private StackPanel m_ViewPanel;
		private Grid m_ViewSettingsGrid;
		private ComboBox m_ReflectionTypeCBX;
		private Grid m_DiffuseColorScaleGrid;
		private Grid m_DirectColorScaleGrid;
		private Grid m_TotalColorScaleGrid;
		private Grid m_MappingColorScaleGrid;
		private Grid m_FlatsColorScaleGrid;
		private Grid m_RoomTypesColorScaleGrid;
		/// <summary>
		/// GetFlatShellTransparency falls back to 50 while this slider is null.
		/// </summary>
		private Slider m_FlatShellsTransparencySlider;

		private Grid m_ReflectionButtonsGrid;
		private Button m_UpdateBTN;

		// Room mapping expander & panel 

		private RevitStyleExpander m_RoomMappingExpander;
		private StackPanel m_RoomMappingPanel;
		private Grid m_RoomMappingSettingsGrid;
		private TextBox m_RoomMappingTBX;

		private Grid m_RoomMappingButtonsGrid;
		private Button m_RoomMappingApplyBTN;
		private Button m_RoomMappingResetBTN;

		/// <summary>
		/// Every control field starts as null; only the controls built by the Setup methods that
		/// InitializeComponent calls are replaced afterwards.
		/// </summary>
		public PropertiesDockablePane() {

			m_ArrowUpBitmapImage = null;
			m_ArrowDownBitmapImage = null;

			m_MainScroll = null;
			m_MainPanel = null;

			m_ModelPropertiesExpander = null;
			m_ModelPropertiesPanel = null;
			m_ModelPropertiesSettingsGrid = null;
			m_ModelPropertiesTBX = null;
			m_ModelPropertiesModelTypeTBX = null;
			m_ModelPropertiesObjectsCountTBX = null;
			m_ModelPropertiesFacesCountTBX = null;
			m_ModelPropertiesGroupsCountTBX = null;

			m_GroupExpander = null;
			m_GroupPanel = null;
			m_GroupListView = null;
			m_GroupTreeView = null;

			m_GroupButtonsGrid = null;
			m_GroupApplyBTN = null;
			m_GroupResetBTN = null;

			m_ExportExpander = null;
			m_ExportPanel = null;
			m_ExportButtonsGrid = null;
			m_ExportBimmlBTN = null;
			m_ExportTextFileBTN = null;
			m_ExportTextFolderBTN = null;
			m_ExportTextArchiveBTN = null;
			m_ExportGltfBTN = null;
			m_ExportPdf3dBTN = null;

			m_ViewExpander = null;
			m_ViewPanel = null;
			m_ViewSettingsGrid = null;
			m_ReflectionTypeCBX = null;
			m_DiffuseColorScaleGrid = null;
			m_DirectColorScaleGrid = null;
			m_TotalColorScaleGrid = null;
			m_MappingColorScaleGrid = null;
			m_FlatsColorScaleGrid = null;
			m_RoomTypesColorScaleGrid = null;
			m_FlatShellsTransparencySlider = null;
			m_ReflectionButtonsGrid = null;
			m_UpdateBTN = null;

			m_RoomMappingExpander = null;
			m_RoomMappingPanel = null;
			m_RoomMappingSettingsGrid = null;
			m_RoomMappingTBX = null;
			m_RoomMappingButtonsGrid = null;
			m_RoomMappingApplyBTN = null;
			m_RoomMappingResetBTN = null;

			// A fixed Guid gives the pane the same DockablePaneId on every run, and Revit
			// identifies the registered pane by that id; changing the Guid makes it a different
			// pane.
			var id = new Guid("{83B9AF4E-BBBF-4672-B8A8-E3B168D17C8F}");
			m_PaneId = new DockablePaneId(id);
			// The title is the application name and the pane title joined by " - ".
			m_PaneName = (Ins.APPLICATION_NAME + " - " + Ins.PROPERTIES_DOCKABLE_PANE_TITLE);

			// Runs after all fields are reset, so the Setup methods always start from null
			// controls.
			InitializeComponent();

		}

		/// <summary>
		///		Инициализация панели и всех её компонентов
		/// </summary>
		private void InitializeComponent() {

			Visible = false;
			ClosedByViewChanging = false;

			// Main Scroll 
			m_MainScroll = new ScrollViewer();
			m_MainPanel = new StackPanel();

			m_MainPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			// Model properties
			SetupModelPropertiesPanel();

			// Group 
			SetupGroupPanel();

			// Export
			SetupExportPanel();

			m_MainScroll.Content = m_MainPanel;
			base.Content = m_MainScroll;

		}

		#endregion

		#region Getters and event handlers

		/// <summary>
		///		Возвращает выбранный тип отражения
		/// </summary>
		public string GetReflectionType() {
			// Null while the view panel holds no combo box or nothing is selected. Callers get the
			// ToString of that item, so a string item is returned unchanged.
			return m_ReflectionTypeCBX?.SelectedItem?.ToString();
		}

		/// <summary>
		///		Возвращает имя словаря маппинга
		/// </summary>
		public string GetMappingDictName() {
			return m_RoomMappingTBX?.Text;
		}

		/// <summary>
		/// All export handlers follow the same pattern: fetch the shared
		/// ExportExternalEventHandler, record the request, then raise its ExternalEvent so Revit
		/// runs the export later in a valid API context. If no handler is registered, the click
		/// does nothing.
		/// </summary>
		private void OnExportBimmlButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				// The request is recorded before Raise, so it is already in place when Revit calls
				// the handler. The null second argument means no extra data goes with it.
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsBimml, null);
				handler.Event.Raise();
			}

		}

		/// <summary>
		/// Wired to the PDF3D button; it sends (int)ExportExternalEventHandler.RequestIds.ExportAsPDF3d through the same export
		/// handler.
		/// </summary>
		private void OnExportPDFButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsPDF3d, null);
				handler.Event.Raise();
			}

		}

		private void OnExportTextFileButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsFile, null);
				handler.Event.Raise();
			}

		}

		private void OnExportTextFolderButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsFolder, null);
				handler.Event.Raise();
			}

		}

		private void OnExportTextArchiveButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsZipFolder, null);
				handler.Event.Raise();
			}

		}

		private void OnExportGltfButtonClick(object sender, RoutedEventArgs e) {

			ExportExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
			if (handler != null) {
				handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsGltf, null);
				handler.Event.Raise();
			}

		}

		/// <summary>
		/// The Update button and outside callers share one refresh path through UpdateView.
		/// </summary>
		private void OnUpdateButtonClick(object sender, RoutedEventArgs e) {
			UpdateView();
		}

		/// <summary>
		/// Attached to the Checked and Unchecked events of every tree checkbox, so toggling in
		/// either direction raises the same request. The payload is null, which means the new check
		/// state is not sent with the request.
		/// </summary>
		private void OnTreeViewItemChanged(object sender, RoutedEventArgs e) {

			// Skipped while BlockCheckboxHandlers is set, so SetGroupsVisible with blockEvents and
			// UpdateListViewWithEventsBlock do not raise one request per changed checkbox.
			if (!BlockCheckboxHandlers) {
				DockableManagePaneRequestHandler handler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
				if (handler != null) {
					handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.HideGroups, null);
					handler.Event.Raise();
				}
			}

		}

		#endregion

		#region Panel setup and initialize methods

		/// <summary>
		///		Создаёт расширяемую панель свойств модели
		/// </summary>
		private void SetupModelPropertiesPanel() {

			m_ModelPropertiesExpander = new RevitStyleExpander(Ins.PROPERTIES_DOCKABLE_PANE_MODEL_PARAMS_EXPANDER_TITLE, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			// m_ModelPropertiesPanel settings:

			m_ModelPropertiesPanel = new StackPanel();
			m_ModelPropertiesPanel.FlowDirection = FlowDirection.LeftToRight;
			m_ModelPropertiesPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			m_ModelPropertiesTBX = new TextBox();
			m_ModelPropertiesTBX.Background = Brushes.White;
			m_ModelPropertiesTBX.Height = 300;
			m_ModelPropertiesTBX.VerticalContentAlignment = VerticalAlignment.Top;
			m_ModelPropertiesTBX.HorizontalContentAlignment = HorizontalAlignment.Left;
			m_ModelPropertiesTBX = ManagePanelUtils.CreateTextbox();
			m_ModelPropertiesTBX.Text = "";
			// NoWrap keeps each label/value line on one row; lines that are too long scroll
			// sideways instead.
			m_ModelPropertiesTBX.TextWrapping = TextWrapping.NoWrap;
			m_ModelPropertiesTBX.AcceptsReturn = true;
			m_ModelPropertiesTBX.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_ModelPropertiesTBX.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_ModelPropertiesTBX.IsReadOnly = true;
			m_ModelPropertiesTBX.IsReadOnlyCaretVisible = false;
			m_ModelPropertiesTBX.SelectionBrush = Brushes.White;
			// Equal MinHeight and MaxHeight of 300 fix the box height, so a long property list
			// scrolls inside the box instead of stretching the pane.
			m_ModelPropertiesTBX.MinHeight = 300;
			m_ModelPropertiesTBX.MaxHeight = 300;

			m_ModelPropertiesPanel.Children.Add(m_ModelPropertiesTBX);

			m_ModelPropertiesExpander.Children.Add(m_ModelPropertiesPanel);

			// Added first, so it is the top section of m_MainPanel.
			m_MainPanel.Children.Add(m_ModelPropertiesExpander);

		}

		/// <summary>
		///		Создаёт расширяемую панель выбора группы
		/// </summary>
		private void SetupGroupPanel() {

			// Create expander:

			m_GroupExpander = new RevitStyleExpander(Ins.PROPERTIES_DOCKABLE_PANE_VISIBILITY_EXPANDER_TITLE, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			// m_GroupPanel settings:

			m_GroupPanel = new StackPanel();
			// Holds the tree view that SetupTreeView adds; SetupTreeView needs this panel to exist
			// before it runs.
			m_GroupPanel.FlowDirection = FlowDirection.LeftToRight;
			m_GroupPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			// Setup panel's components

			SetupTreeView();

			m_GroupExpander.Children.Add(m_GroupPanel);

			// Second section, below the model properties.
			m_MainPanel.Children.Add(m_GroupExpander);

		}

		/// <summary>
		///		Создает расширяемую панель для сохранения модели
		/// </summary>
		private void SetupExportPanel() {

			// Create expander:

			m_ExportExpander = new RevitStyleExpander(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_EXPANDER_TITLE, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			// m_ExportPanel settings:

			m_ExportPanel = new StackPanel();
			m_ExportPanel.FlowDirection = FlowDirection.LeftToRight;
			m_ExportPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			// Buttons grid:

			m_ExportButtonsGrid = new Grid();
			m_ExportButtonsGrid.Margin = new Thickness(5d, 5d, 5d, 5d);
			// Six equal star columns and one row, one cell per export button; the column indexes 0
			// to 5 given below must stay within this count.
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ExportButtonsGrid.RowDefinitions.Add(new RowDefinition());

			// Bimml button settings:

			m_ExportBimmlBTN = new Button();
			m_ExportBimmlBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_BIMML_BUTTON_TOOLTIP);
			m_ExportBimmlBTN.Click += new RoutedEventHandler(OnExportBimmlButtonClick);
			// The icon is read from the Ico folder next to the add-in assembly. If the file is
			// absent, File.OpenRead throws FileNotFoundException, and that exception leaves the
			// constructor.
			m_ExportBimmlBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/export-bimml-50.png"))), 30, 30);

			Grid.SetRow(m_ExportBimmlBTN, 0);
			Grid.SetColumn(m_ExportBimmlBTN, 0);

			m_ExportButtonsGrid.Children.Add(m_ExportBimmlBTN);

			// Text-file button settings:

			m_ExportTextFileBTN = new Button();
			m_ExportTextFileBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_FILE_BUTTON_TOOLTIP);
			m_ExportTextFileBTN.Click += new RoutedEventHandler(OnExportTextFileButtonClick);
			m_ExportTextFileBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/export-pyrotext-file-50.png"))), 30, 30);

			Grid.SetRow(m_ExportTextFileBTN, 0);
			Grid.SetColumn(m_ExportTextFileBTN, 1);

			m_ExportButtonsGrid.Children.Add(m_ExportTextFileBTN);

			// Text-folder button settings:

			m_ExportTextFolderBTN = new Button();
			m_ExportTextFolderBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_FOLDER_BUTTON_TOOLTIP);
			m_ExportTextFolderBTN.Click += new RoutedEventHandler(OnExportTextFolderButtonClick);
			m_ExportTextFolderBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/export-pyrotext-folder-64.png"))), 30, 30);

			Grid.SetRow(m_ExportTextFolderBTN, 0);
			Grid.SetColumn(m_ExportTextFolderBTN, 2);

			m_ExportButtonsGrid.Children.Add(m_ExportTextFolderBTN);

			// Text-archive button settings:

			m_ExportTextArchiveBTN = new Button();
			m_ExportTextArchiveBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_ARCHIVE_BUTTON_TOOLTIP);
			m_ExportTextArchiveBTN.Click += new RoutedEventHandler(OnExportTextArchiveButtonClick);
			m_ExportTextArchiveBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/export-pyrotext-zip-50.png"))), 30, 30);

			Grid.SetRow(m_ExportTextArchiveBTN, 0);
			Grid.SetColumn(m_ExportTextArchiveBTN, 3);

			m_ExportButtonsGrid.Children.Add(m_ExportTextArchiveBTN);

			// Gltf button settings:

			m_ExportGltfBTN = new Button();
			m_ExportGltfBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_GLTF_BUTTON_TOOLTIP);
			m_ExportGltfBTN.Click += new RoutedEventHandler(OnExportGltfButtonClick);
			m_ExportGltfBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/export-gltf-64.png"))), 30, 30);

			Grid.SetRow(m_ExportGltfBTN, 0);
			Grid.SetColumn(m_ExportGltfBTN, 4);

			m_ExportButtonsGrid.Children.Add(m_ExportGltfBTN);

			// PDF3D button settings:

			m_ExportPdf3dBTN = new Button();
			m_ExportPdf3dBTN.ToolTip = ManagePanelUtils.CreateTooltip(Ins.PROPERTIES_DOCKABLE_PANE_EXPORT_PDF3D_BUTTON_TOOLTIP);
			m_ExportPdf3dBTN.Click += new RoutedEventHandler(OnExportPDFButtonClick);
			// The PDF icon is drawn at 22×22, where the other icons use 30×30.
			m_ExportPdf3dBTN.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/pdf-50.png"))), 22, 22);

			Grid.SetRow(m_ExportPdf3dBTN, 0);
			Grid.SetColumn(m_ExportPdf3dBTN, 5);

			m_ExportButtonsGrid.Children.Add(m_ExportPdf3dBTN);

			m_ExportPanel.Children.Add(m_ExportButtonsGrid);

			m_ExportExpander.Children.Add(m_ExportPanel);

			// Third and last section.
			m_MainPanel.Children.Add(m_ExportExpander);

		}

		/// <summary>
		///		Создаёт раскрывающуюся панель настроек модели
		/// </summary>
		private void SetupViewPanel() {
			return;
		}

		/// <summary>
		///		Создаёт раскрывающуюся панель расчётов спринклерной системы
		/// </summary>
		private void SetupRoomMappingPanel() {
			return;
		}

		#endregion

		#region Helper methods

		/// <summary>
		///		Добавляет контрол для задания параметра в переданный грид (контейнер)
		/// </summary>
		private void AddPropertyToGrid(Grid _TargetGrid, string _PropertyName, Control _PropertyControl) {

			// The current row count is the index of the row about to be added, so each call
			// appends one 21-pixel row. For example, on a grid with 2 rows, the label and the
			// control go into row 2.
			int rowsCount = _TargetGrid.RowDefinitions.Count;
			var lRowDefinition = new RowDefinition();
			lRowDefinition.Height = new GridLength(21);
			_TargetGrid.RowDefinitions.Add(lRowDefinition);

			// The label is a read-only TextBox that cannot take focus, styled to look like plain
			// text. Because it cannot take focus, tabbing skips it and moves straight to the
			// editable control.
			TextBox lTextBlock = CreateTextbox();
			lTextBlock.Text = _PropertyName;
			lTextBlock.IsReadOnly = true;
			lTextBlock.IsReadOnlyCaretVisible = false;
			lTextBlock.Focusable = false;
			lTextBlock.SelectionBrush = Brushes.White;
			lTextBlock.VerticalContentAlignment = VerticalAlignment.Center;
			lTextBlock.HorizontalContentAlignment = HorizontalAlignment.Left;
			lTextBlock.Background = Brushes.White;

			Grid.SetRow(lTextBlock, rowsCount);
			Grid.SetRow(_PropertyControl, rowsCount);
			// The name goes in column 0 and the control in column 1. The target grid needs at
			// least two column definitions; otherwise WPF clamps column 1 into the last existing
			// column.
			Grid.SetColumn(lTextBlock, 0);
			Grid.SetColumn(_PropertyControl, 1);

			_TargetGrid.Children.Add(lTextBlock);
			_TargetGrid.Children.Add(_PropertyControl);

		}

		/// <summary>
		/// A 20-pixel-high white text box used for labels in AddPropertyToGrid. It is a separate
		/// helper from ManagePanelUtils.CreateTextbox.
		/// </summary>
		private TextBox CreateTextbox() {

			TextBox _TextBox = new TextBox();
			_TextBox.Background = Brushes.White;
			_TextBox.Height = 20;
			_TextBox.VerticalContentAlignment = VerticalAlignment.Center;
			_TextBox.HorizontalContentAlignment = HorizontalAlignment.Left;

			return _TextBox;

		}

		/// <summary>
		/// Builds a three-column GridView (checkbox, Id, Name) bound to the IsChecked, Id and Name
		/// properties of each item, and adds it to m_GroupPanel, which must already exist.
		/// </summary>
		private void SetupListView() {

			// Create GridView and Columns

			GridView _GridView = new GridView();
			_GridView.AllowsColumnReorder = true;

			var factoryCheckBox = new FrameworkElementFactory(typeof (CheckBox));
			factoryCheckBox.Name = "aCheckBox";
			// ToggleButton.IsChecked binds two-way by default, so a click writes straight back to
			// the item's IsChecked.
			factoryCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));

			var cellTemplate = new DataTemplate();
			cellTemplate.VisualTree = factoryCheckBox;

			var ChBoxColumn = new GridViewColumn();
			ChBoxColumn.Header = "";
			ChBoxColumn.Width = 30;
			ChBoxColumn.CellTemplate = cellTemplate;
			_GridView.Columns.Add(ChBoxColumn);

			GridViewColumn _IDColumn = new GridViewColumn();
			_IDColumn.Header = "#";
			_IDColumn.Width = 30;
			_IDColumn.DisplayMemberBinding = new Binding("Id");
			_GridView.Columns.Add(_IDColumn);

			GridViewColumn _ReporterColumn = new GridViewColumn();
			_ReporterColumn.Header = "Название";
			_ReporterColumn.DisplayMemberBinding = new Binding("Name");
			_GridView.Columns.Add(_ReporterColumn);

			// Create ListView

			m_GroupListView = new ListView();
			m_GroupListView.Height = 150;
			m_GroupListView.View = _GridView;

			m_GroupPanel.Children.Add(m_GroupListView);

		}

		/// <summary>
		/// Each node is a horizontal StackPanel holding a checkbox and a name. The template reuses
		/// itself for children, so the tree goes as deep as the items' Children collections do.
		/// </summary>
		private void SetupTreeView() {

			// Create TreeView

			m_GroupTreeView = new TreeView();
			m_GroupTreeView.MinHeight = 250;

			var groupItemTemplate = new HierarchicalDataTemplate();
			// Binding ItemsSource to Children is what makes the template apply again at every
			// level of nesting.
			groupItemTemplate.ItemsSource = new Binding("Children");

			// Create the 'StackPanel' by adding 'CheckBox' and 'TextBlock'. 
			var factoryStackPanel = new FrameworkElementFactory(typeof (StackPanel));
			factoryStackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
			//--------------------------------------------------
			var factoryCheckBox = new FrameworkElementFactory(typeof (CheckBox));
			factoryCheckBox.Name = "aCheckBox";
			// Two-way by default, so toggling a node updates that GroupTreeViewItem.IsChecked,
			// which GetListViewItems and GetTreeViewAsVData later read.
			factoryCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));
			// The checkbox cannot take keyboard focus, so clicking it leaves focus with the
			// TreeView.
			factoryCheckBox.SetValue(UIElement.FocusableProperty, false);
			factoryCheckBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			factoryCheckBox.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(OnTreeViewItemChanged));
			factoryCheckBox.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(OnTreeViewItemChanged));

			//--------------------------------------------------
			var factoryTextBlock = new FrameworkElementFactory(typeof (TextBlock));
			factoryTextBlock.Name = "aTextBlock";

			// The 5-pixel left margin separates the name from the checkbox.
			factoryTextBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 1, 0, 1));

			var nameBinding = new Binding("Name");
			factoryTextBlock.SetBinding(TextBlock.TextProperty, nameBinding);

			//--------------------------------------------------
			factoryStackPanel.AppendChild(factoryCheckBox);
			factoryStackPanel.AppendChild(factoryTextBlock);

			//--------------------------------------------------

			groupItemTemplate.VisualTree = factoryStackPanel;
			m_GroupTreeView.ItemTemplate = groupItemTemplate;

			//--------------------------------------------------

			var groups = new ObservableCollection<GroupTreeViewItem>();

			// The tree starts with an empty collection; UpdateListView later swaps in a newly
			// built one.
			m_GroupTreeView.ItemsSource = groups;

			m_GroupPanel.Children.Add(m_GroupTreeView);

		}

		/// <summary>
		///		Создает представление шкалы цветов, на вход принимает имя шкалы и добавленные цвета
		/// </summary>
		private Grid CreateColorBar(string name, Dictionary<string, System.Windows.Media.Color> colors) {

			// Outer grid: the caption goes in row 0, and row 1 holds a colour column with its
			// labels beside it.
			Grid lPanel = new Grid();
			lPanel.Margin = new Thickness(5, 5, 5, 5);
			lPanel.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lPanel.RowDefinitions.Add(new RowDefinition());
			lPanel.RowDefinitions.Add(new RowDefinition());

			Label lLabel = new Label();
			lLabel.Content = name;
			lLabel.HorizontalAlignment = HorizontalAlignment.Center;
			AddGridChild(lPanel, lLabel, 0, 0);

			Grid lContentPanel = new Grid();
			lContentPanel.Margin = new Thickness(5, 5, 5, 5);
			lContentPanel.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lContentPanel.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lContentPanel.RowDefinitions.Add(new RowDefinition());
			lContentPanel.HorizontalAlignment = HorizontalAlignment.Center;
			lContentPanel.Height = 150;

			// создание канвы с цветом

			Grid colorCanvas = new Grid();
			colorCanvas.ColumnDefinitions.Add(new ColumnDefinition());

			int index = 0;
			// Rows follow the dictionary's enumeration order from top to bottom, with one equal
			// star row per entry.
			foreach (var kvp in colors) {
				RowDefinition row = new RowDefinition();
				row.Height = new GridLength(1, GridUnitType.Star);
				colorCanvas.RowDefinitions.Add(row);

				Canvas d = new Canvas();
				d.Width = 35;
				// Integer division: with 4 entries each cell is 37 pixels, filling 148 of the 150.
				// With more than 150 entries the height becomes 0. The loop body only runs when
				// Count is at least 1, so it never divides by zero.
				d.Height = 150 / colors.Count;
				System.Windows.Media.Color c = kvp.Value;
				d.Background = new SolidColorBrush(c);

				AddGridChild(colorCanvas, d, index, 0);
				index++;
			}

			AddGridChild(lContentPanel, colorCanvas, 0, 0);

			// Создание меток (надпись для значения)

			Grid labelsPanel = new Grid();
			labelsPanel.Margin = new Thickness(5, 0, 0, 0);
			labelsPanel.ColumnDefinitions.Add(new ColumnDefinition());
			// The labels grid uses the same 150-pixel height and one star row per entry, so each
			// label row lines up with its colour row.
			labelsPanel.Height = lContentPanel.Height;

			index = 0;
			foreach (var kvp in colors) {
				RowDefinition row = new RowDefinition();
				row.Height = new GridLength(1, GridUnitType.Star);
				labelsPanel.RowDefinitions.Add(row);

				TextBlock block = new TextBlock();
				block.Text = kvp.Key;
				block.FontSize = 10;
				block.HorizontalAlignment = HorizontalAlignment.Center;

				// The first label is top-aligned, the last bottom-aligned and the rest centred, so
				// the end labels sit at the edges of the bar. With a single entry, index 0 matches
				// first and takes Top.
				if (index == 0) {
					block.VerticalAlignment = VerticalAlignment.Top;
				} else if (index == colors.Count - 1) {
					block.VerticalAlignment = VerticalAlignment.Bottom;
				} else {
					block.VerticalAlignment = VerticalAlignment.Center;
				}

				AddGridChild(labelsPanel, block, index, 0);
				index++;
			}

			// добавление меток в окончательную конструкцию

			AddGridChild(lContentPanel, labelsPanel, 0, 1);

			// добавление всей конструкции в окончательную

			AddGridChild(lPanel, lContentPanel, 1, 0);

			return lPanel;

		}

		/// <summary>
		/// solid false draws one continuous gradient, and true draws separate blocks as in the
		/// string overload. In both cases the labels are the numeric keys.
		/// </summary>
		private Grid CreateColorBar(string name, Dictionary<double, System.Windows.Media.Color> colors, bool solid) {

			Grid lPanel = new Grid();
			lPanel.Margin = new Thickness(5, 5, 5, 5);
			lPanel.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lPanel.RowDefinitions.Add(new RowDefinition());
			lPanel.RowDefinitions.Add(new RowDefinition());

			// Add label

			Label lLabel = new Label();
			lLabel.Content = name;
			lLabel.HorizontalAlignment = HorizontalAlignment.Center;
			AddGridChild(lPanel, lLabel, 0, 0);

			// Create content grid

			Grid lContentGrid = new Grid();
			lContentGrid.Margin = new Thickness(5, 5, 5, 5);
			lContentGrid.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lContentGrid.ColumnDefinitions.Add(new ColumnDefinition() {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			lContentGrid.RowDefinitions.Add(new RowDefinition());
			lContentGrid.HorizontalAlignment = HorizontalAlignment.Center;
			lContentGrid.Height = 150;

			// Создание канвы с цветом

			if (!solid) {

				Canvas colorCanvas = new Canvas();
				colorCanvas.Width = 35;
				colorCanvas.Height = lContentGrid.Height;

				// Create gradient

				LinearGradientBrush gradient = new LinearGradientBrush();

				// Set direction (Top To Bottom)

				gradient.StartPoint = new System.Windows.Point(0, 0);
				// (0,0) to (0,1) in relative coordinates runs the gradient from the top to the
				// bottom of the canvas, whatever its size.
				gradient.EndPoint = new System.Windows.Point(0, 1);

				SolidColorBrush brush = new SolidColorBrush();

				int index = 0;
				foreach (KeyValuePair<double, System.Windows.Media.Color> kvp in colors) {

					GradientStop gradientStop = new GradientStop();
					System.Windows.Media.Color c = kvp.Value;
					gradientStop.Color = c;
					// Offsets are index/Count, so 4 colours get 0, 0.25, 0.5 and 0.75. The brush's
					// default Pad spread then fills the last quarter with the last colour.
					gradientStop.Offset = (double)index / (double)colors.Count;

					// Add to gradient
					gradient.GradientStops.Add(gradientStop);
					index++;
				}

				colorCanvas.Background = gradient;

				AddGridChild(lContentGrid, colorCanvas, 0, 0);

			} else {

				Grid d = new Grid();
				d.ColumnDefinitions.Add(new ColumnDefinition());

				int index = 0;
				foreach (var kvp in colors) {
					RowDefinition row = new RowDefinition();
					row.Height = new GridLength(1, GridUnitType.Star);
					d.RowDefinitions.Add(row);

					Canvas cell = new Canvas();
					cell.Width = 35;
					cell.Height = 150 / colors.Count;
					System.Windows.Media.Color c = kvp.Value;
					cell.Background = new SolidColorBrush(c);

					AddGridChild(d, cell, index, 0);
					index++;
				}

				AddGridChild(lContentGrid, d, 0, 0);

			}

			// Создание меток (надпись для значения)

			Grid labelsGrid = new Grid();
			labelsGrid.Margin = new Thickness(5, 0, 0, 0);
			labelsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			labelsGrid.Height = lContentGrid.Height;

			int index2 = 0;
			foreach (var kvp in colors) {
				RowDefinition row = new RowDefinition();
				row.Height = new GridLength(1, GridUnitType.Star);
				labelsGrid.RowDefinitions.Add(row);

				TextBlock block = new TextBlock();
				double key = kvp.Key;
				// double.ToString uses the current culture, so 0.5 can appear as "0,5" under a
				// culture that uses a comma as the decimal separator.
				block.Text = key.ToString();
				block.FontSize = 10;
				block.HorizontalAlignment = HorizontalAlignment.Center;

				if (index2 == 0) {
					block.VerticalAlignment = VerticalAlignment.Top;
				} else if (index2 == colors.Count - 1) {
					block.VerticalAlignment = VerticalAlignment.Bottom;
				} else {
					block.VerticalAlignment = VerticalAlignment.Center;
				}

				AddGridChild(labelsGrid, block, index2, 0);
				index2++;
			}

			// Добавление меток в окончательную конструкцию

			AddGridChild(lContentGrid, labelsGrid, 0, 1);

			// Добавление всей конструкции в окончательную

			AddGridChild(lPanel, lContentGrid, 1, 0);

			return lPanel;

		}

		/// <summary>
		/// Sets the attached Row and Column, then adds the element. Indexes beyond the grid's
		/// definitions are clamped by WPF to the last row or column.
		/// </summary>
		private static void AddGridChild(Grid grid, UIElement uiElement, int row, int column) {

			Grid.SetRow(uiElement, row);
			Grid.SetColumn(uiElement, column);
			grid.Children.Add(uiElement);

		}

		/// <summary>
		///		Возвращает значение прозрачности, указанное в панели пользователя
		/// </summary>
		public int GetFlatShellTransparency() {

			Slider lSlider = m_FlatShellsTransparencySlider;
			if (lSlider != null) {
				// The cast truncates toward zero, so a slider value of 49.9 is returned as 49.
				return (int) lSlider.Value;
			}

			return 50;

		}

		/// <summary>
		/// The flag is set only when blockEvents is true. Afterwards it is set to false, not back
		/// to its earlier value; with blockEvents false the flag is left untouched.
		/// </summary>
		public void SetGroupsVisible(AnalyticalModel analyticalView, List<AnalyticalModelElementReferenceGroup.GroupType> groupTypesToShow, bool blockEvents) {

			if (blockEvents == true) {
				BlockCheckboxHandlers = true;
			}

			SetGroupsVisible(analyticalView, groupTypesToShow);

			if (blockEvents == true) {
				BlockCheckboxHandlers = false;
			}

		}

		/// <summary>
		/// Sets each group's Visible flag to whether its AnalyticalType is in the list, so
		/// [Equipment] shows only Equipment groups and an empty list hides every group.
		/// analyticalView and groupTypesToShow are dereferenced and must not be null.
		/// </summary>
		public void SetGroupsVisible(AnalyticalModel analyticalView, List<AnalyticalModelElementReferenceGroup.GroupType> groupTypesToShow) {

			foreach (var kvp in analyticalView.GetGroups()) {
				if (groupTypesToShow.Contains(kvp.Value.AnalyticalType)) {
					kvp.Value.Visible = true;
				} else {
					kvp.Value.Visible = false;
				}
			}

			// The tree is rebuilt after the Visible flags change, so it is built from the updated
			// groups.
			UpdateListView(analyticalView);

		}

		public void UpdateView() {
		}

		/// <summary>
		/// A null model, or any model that is not exactly FireAnalyticalModel, leaves the text
		/// empty, and the box is then cleared.
		/// </summary>
		public void UpdateModelProperties(AnalyticalModel analyticalView) {

			string text = string.Empty;
			if (analyticalView != null) {

				// This is an exact type comparison, so classes derived from FireAnalyticalModel
				// take the empty-text path.
				if (analyticalView.GetType() == typeof(FireAnalyticalModel)) {

					FireAnalyticalModel model = (FireAnalyticalModel)analyticalView;
					AnalyticalModelElementReferenceGroup group;

					text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_MODELTYPE}: {model.GetTypeName(string.Empty)}\r\n";
					text += "\r\n";

					// A parent view that is null, or whose IsValidObject is false (for example,
					// because the element was deleted), is shown as absent from the project.
					if (analyticalView.ParentView != null) {
						if (analyticalView.ParentView.IsValidObject) {
							text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_PARENTVIEW}: {analyticalView.ParentView.Name}\r\n";
						} else {
							text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_PARENTVIEW}: Отсутствует в проекте\r\n";
						}
					} else {
						text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_PARENTVIEW}: Отсутствует в проекте\r\n";
					}

					text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_CREATIONDATETIME}: {analyticalView.GetParameters().CreationDatetime}\r\n";
					text += "\r\n";

					// The object total comes from GetElements; the lines that follow break it down
					// for the known group types.
					var objectsCount = analyticalView.GetElements().Count;
					text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_OBJECTSCOUNT}: {objectsCount}, {Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_FROM_THEM}:\r\n";

					// Each group type is listed with its member count only if the model has a
					// group of that type, and always in this fixed order.
					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.BoundingElementUndergroundRT);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.BoundingElementResidentialRT);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.VerticalBoundingElementRT);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.Equipment);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.EquipmentWithHoles);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.RoomsRT);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.RTOther);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.RTFireRupture);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.RTUndefined);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.RTFrame);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					group = model.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.OriginalLF);
					if (group != null) {
						text += $"\t{group.Name}: {group.Members.Count}\r\n";
					}

					// Each top-level group counts itself plus the size of what GetChilds returns
					// for it. For example, top groups whose GetChilds lists hold 2, 0 and 1 items
					// give (2+1) + (0+1) + (1+1) = 6.
					var groupsCount = 0;
					foreach (var vd in analyticalView.GetGroups()) {
						groupsCount += (AnalyticalModelElementReferenceGroup.GetChilds(vd.Value).Count + 1);
					}

					// The face total is the sum of FacesCount over every element returned by
					// GetElements.
					var facesCount = 0;
					foreach (var vd in analyticalView.GetElements()) {
						facesCount += vd.Value.FacesCount;
					}

					text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_GROUPSCOUNT}: {groupsCount}\r\n";
					text += $"{Ins.PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_FACESCOUNT}: {facesCount}\r\n";

				}

			}

			// Assigned even when the text is empty, so old content never stays behind.
			m_ModelPropertiesTBX.Text = text;

		}

		/// <summary>
		/// Always builds a new collection. A null model or one that is not FireAnalyticalModel
		/// yields an empty tree, and groups for which CreateTreeViewItem returns null are left out.
		/// </summary>
		public void UpdateListView(AnalyticalModel analyticalView) {

			var groups = new ObservableCollection<GroupTreeViewItem>();

			if (analyticalView != null) {

				if (analyticalView.GetType() == typeof(FireAnalyticalModel)) {

					foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> elem in analyticalView.GetGroups()) {

						GroupTreeViewItem group = Module1.CreateTreeViewItem(elem.Value, null);

						if (group != null) {
							groups.Add(group);
						}

					}

				}

			}

			// Replacing ItemsSource discards the old item containers, and WPF generates new ones
			// for the new collection.
			m_GroupTreeView.ItemsSource = groups;

		}

		/// <summary>
		/// Handler requests are suppressed while UpdateListView runs, and the flag is cleared right
		/// after.
		/// </summary>
		public void UpdateListViewWithEventsBlock(AnalyticalModel analyticalView) {

			BlockCheckboxHandlers = true;
			UpdateListView(analyticalView);
			BlockCheckboxHandlers = false;

		}

		public void UpdateMapping(string dictName) {
			return;
		}

		/// <summary>
		/// Flattens the tree: roots in Items order, each followed by what
		/// GetTreeViewItemsRecursively returns for it. This order defines the indexes used by
		/// GetTreeViewAsVData and InitTreeViewWithVData.
		/// </summary>
		public List<GroupTreeViewItem> GetListViewItems() {

			List<GroupTreeViewItem> lResult = new List<GroupTreeViewItem>();

			// Items is enumerated without generics and each item is cast, so a
			// non-GroupTreeViewItem entry throws InvalidCastException.
			var enumator = ((System.Collections.IEnumerable) m_GroupTreeView.Items).GetEnumerator();
			while (enumator.MoveNext()) {
				GroupTreeViewItem item = (GroupTreeViewItem) enumator.Current;
				lResult.AddRange(Module1.GetTreeViewItemsRecursively(item));
			}

			return lResult;

		}

		/// <summary>
		/// Params holds flat (index, flag) pairs in flattened tree order. For example, items that
		/// are checked, unchecked and checked give 0,1,1,0,2,1.
		/// </summary>
		public Ixnotec.FlatText.VDataItem GetTreeViewAsVData() {

			Ixnotec.FlatText.VDataItem vData = Ixnotec.FlatText.VDataItem.Create();
			vData.DataType = VDataType.DT_GROUPS;
			vData.Comment = "Groups";

			int index = 0;
			foreach (GroupTreeViewItem item in GetListViewItems()) {

				vData.Params.Add(index);
				vData.Params.Add(item.IsChecked ? (uint) 1 : (uint) 0);

				index++;

			}

			return vData;

		}

		public void InitTreeViewWithVData(Ixnotec.FlatText.VDataItem vdata) {

			Dictionary<int, bool> savedStates = new Dictionary<int, bool>();

			// Reads Params two at a time; the Count - 1 bound drops a trailing unpaired value, so
			// 5 params give pairs (0,1) and (2,3). Any nonzero flag means checked. A repeated
			// index makes Dictionary.Add throw ArgumentException.
			for (int i = 0; i < vdata.Params.Count - 1; i += 2) {
				savedStates.Add((int) vdata.Params[i], vdata.Params[i + 1] != 0);
			}

			// BlockCheckboxHandlers is true only while the saved states are assigned below.
			BlockCheckboxHandlers = true;

			int index = 0;
			foreach (GroupTreeViewItem item in GetListViewItems()) {

				// Items with no saved index keep their state, and saved indexes beyond the number
				// of items are ignored. The restore is only correct if the tree's flattened order
				// matches the order at save time.
				if (savedStates.ContainsKey(index)) {
					item.IsChecked = savedStates[index];
				}

				index++;

			}

			BlockCheckboxHandlers = false;

		}

		/// <summary>
		/// Raises UpdateFireModel through DockableManagePaneRequestHandler with no payload; nothing
		/// happens if that handler is not registered.
		/// </summary>
		public override void Notify() {

			DockableManagePaneRequestHandler handler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
			if (handler != null) {
				handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.OnPropertiesManagePanelUpdate, null);
				handler.Event.Raise();
			}

		}

		#endregion

	}
}
