/*
 * Builds and resets a WPF side panel that Revit hosts for analysis results. Init takes an
 * IxnotecModel and empties every selection list. It then sets the previous-selection indices to -1
 * and the view types to RVT_NONE, and drops the mesh element list. Last, it refills the modeling
 * types from the model's case collections and the modelings from its simulation numbers.
 * InitializeComponent only creates controls. InitModelExpander then fills the model expander with
 * icon buttons and their handlers and adds it to ContentPanel, so it must run after
 * InitializeComponent, which creates ContentPanel, the expander, m_ModelPanel and most of the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Autodesk.Revit.DB;
using Grid = System.Windows.Controls.Grid;

using ZenveRix;

using Alviria.Revit.Utils;
using Alviria.Revit;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
namespace Alviria.Revit.Ixnotec
{
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        public bool ModifiedSlice;
        public bool DrawMeshes_check;
        protected List<ElementId> regionObjects_;

        protected Thread m_SliderThread;

        protected Tuple<double, double> minMaxValue_;
        protected Tuple<double, double> minMaxValue2_;
        protected double backgroundValue_;
        protected IxnotecModel importedResults_;

        /// <summary>
        /// Init passes -1 to the matching SetPrevious setters for each of these indices, so code
        /// that reads them must allow for a negative value.
        /// </summary>
        protected int prevModeling_;
        protected int prevCase_;
        protected int prevValue_;
        protected int prevValue2_;
        protected int prevGroup_;

        /// <summary>
        /// Init resets both previous view types to ResultsViewType.RVT_NONE through
        /// SetPreviousViewType and SetPreviousViewType2.
        /// </summary>
        protected ResultsViewType prevViewType_;
        protected ResultsViewType prevViewType2_;

        protected Dictionary<string, List<string>> serversMap_;

        #region Disposables

        protected List<SliceInfo> SLICES;
        protected bool DrawSlice;
        protected Dictionary<string, int> valueTypesMap_;
        protected Dictionary<string, int> valueTypesMap2_;
        protected LogControlsHolder logControlsHolder_;
        protected ProgressControlsHolder progressControlsHolder_;

        #endregion

        #region Controls

        #region Model

        /// <summary>
        /// InitModelExpander fills this expander with a grid of icon buttons followed by
        /// m_ModelPanel, then adds it to ContentPanel.
        /// </summary>
        protected RevitStyleExpander m_ModelExpander;
        protected StackPanel m_ModelPanel;
        protected Button m_TypeTextBtn;
        protected Button m_BrowseDBBtn;
        protected Button m_SaveViewBtn;
        protected Button m_AppendViewBtn;
        protected Button m_ShowViewBtn;
        protected Button m_EditDescriptionBtn;
        protected Button m_ImportImageBtn;
        protected Button m_MacroButton;
        protected Button m_TagButton;
        protected Button m_LayoutButton;
        protected Button m_CopyStructureButton;
        protected Button m_EditTitulButton;

        #endregion

        #region UserParams

        protected RevitStyleExpander m_UserParamsExpander;
        protected StackPanel m_UserParamsPanel;
        protected Grid m_UserParamsPropertyGrid;

        protected TextBox m_LoginTbx;
        protected TextBox m_TokensPackageTbx;

        #endregion

        #region CalcParams

        protected RevitStyleExpander m_CalcParamsExpander;
        protected StackPanel m_CalcParamsPanel;
        protected Grid m_CalcParamsPropertyGrid;
        protected ComboBox m_ServerCbx;
        protected ComboBox m_TaskCbx;
        protected ComboBox m_DataCbx;
        protected CheckBox m_NativeRevitResultsChbx;
        protected CheckBox m_StructuralApiResultsChbx;
        protected Button m_CalcBtn;
        protected Button m_BrowseCalcParamsBtn;

        #endregion

        #region Report

        protected RevitStyleExpander m_ReportExpander;
        protected StackPanel m_ReportPanel;
        protected Grid m_ReportPropertyGrid;
        protected ComboBox m_ReportSolverCbx;
        protected ComboBox m_ReportTaskCbx;
        protected ComboBox m_ReportViewCbx;
        protected ComboBox m_ReportTemplateCbx;
        protected Grid m_ReportButtonsGrid;
        protected Button m_ReportCreateBtn;
        protected Button m_ReportShowBtn;
        protected Button m_ReportImportTemplateBtn;

        #endregion

        #region Analysis

        /// <summary>
        /// Created in InitializeComponent with this panel as owner and a title string from
        /// StringConstants, alongside the other control holders.
        /// </summary>
        protected PaletteControlsHolder paletteControlsHolder_;
        protected ResultControlsHolder resultViewControlsHolder_;

        #endregion

        #region Data

        protected RevitStyleExpander m_DataExpander;
        protected StackPanel m_DataPanel;
        protected Grid m_DataPropertyGrid;
        protected TextBox m_LkidTbx;
        protected ComboBox m_SessionCbx;
        protected TextBox m_DataHandlerTbx;
        protected TextBox m_DataTimeTbx;
        protected TextBox m_DataStoringTypeTbx;
        protected TextBox m_DataSizeTbx;
        protected Grid m_DataButtonsGrid;
        protected Button m_NewDataCaseBtn;
        protected Button m_RemoveDataBtn;
        protected Button m_ExportDataBtn;
        protected Button m_ImportDataBtn;
        protected Button m_OpenCaseFolderBtn;

        #endregion
        #endregion

        #region IManagePanel

        /// <summary>
        /// Resets the panel to a given model; a null model is accepted and leaves every list empty.
        /// Previous selections go back to -1 and RVT_NONE before the lists are rebuilt, so stale
        /// indices are never matched against the new lists.
        /// </summary>
        public void Init(IxnotecModel model)
        {
            importedResults_ = model;

            // The lists are emptied first, so whatever the model holds, nothing from an earlier
            // model survives.
            SetModelings(new List<string>());
            SetModelingTypes(new List<string>());

            SetCases(new List<string>());
            SetTypes(new List<VNameItem>());

            SetPreviousModeling(-1);
            SetPreviousCase(-1);
            SetPreviousValue(-1);
            SetPreviousValue2(-1);
            SetPreviousGroup(-1);
            SetPreviousViewType(ResultsViewType.RVT_NONE);
            SetPreviousViewType2(ResultsViewType.RVT_NONE);

            SetPopulationGroups(new List<int>());

            SetViewType(ResultsViewType.RVT_NONE);

            // The list is read once into a local and cleared there, then the property is set to
            // null. Any other holder of the same list object also sees it emptied.
            List<ElementId> meshesWrapper = this.MESHES;
            if (meshesWrapper != null)
            {
                meshesWrapper.Clear();
                this.MESHES = null;
            }

            List<string> SVALUES_temp;

            // One entry is added per non-empty case collection: the evacuation entry when ECase
            // has items and the fire entry when FireCase has items. For example, a model with only
            // FireCase items yields a single fire entry, and a null model yields an empty list.
            var modelingTypes = new List<string>();
            if (model != null)
            {
                if (model.ECase.Items.Count > 0)
                {
                    modelingTypes.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE);
                }

                if (model.FireCase.Items.Count > 0)
                {
                    modelingTypes.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE);
                }
            }
            SetModelingTypes(modelingTypes);

            #region svalues

            // Collects each simulation's Number as a string, keeping only the first occurrence.
            // Numbers 1, 1, 2 give "1", "2", in the order the items are enumerated.
            SVALUES_temp = new List<string>();

            if (model != null)
            {
                foreach (var s in model.SSims.Items)
                {
                    var name = s.Value.Number.ToString();
                    if (!SVALUES_temp.Contains(name))
                    {
                        SVALUES_temp.Add(name);
                    }
                }
                // Only reached for a non-null model; otherwise the empty list set at the start of
                // Init stays in place.
                SetModelings(SVALUES_temp);
            }

            #endregion
        }

        /// <summary>
        /// Does nothing, so notifications cause no refresh of this panel.
        /// </summary>
        public override void Notify()
        {
        }
        #endregion

        #region Init

        /// <summary>
        /// Only instantiates the scroll viewer, content panel, expanders, grids, text boxes, combo
        /// boxes, buttons and control holders. Images, tooltips, click handlers and layout are set
        /// later by the InitXxx methods, such as InitModelExpander, which expect these fields to be
        /// non-null.
        /// </summary>
        protected void InitializeComponent()
        {
            //General scrollViewer
            this.ContentScroller = new System.Windows.Controls.ScrollViewer();

            #region General stack panel

            this.ContentPanel = new StackPanel();
            this.ContentPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            #endregion

            #region Model (interaction)
            this.m_ModelExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_MODEL, ArrowUpBitmap, ArrowDownBitmap);
            this.m_ModelPanel = new StackPanel();

            this.m_TypeTextBtn = new Button();
            this.m_BrowseDBBtn = new Button();
            this.m_SaveViewBtn = new Button();
            this.m_AppendViewBtn = new Button();
            this.m_ShowViewBtn = new Button();
            this.m_EditDescriptionBtn = new Button();
            this.m_ImportImageBtn = new Button();
            this.m_MacroButton = new Button();
            this.m_TagButton = new Button();
            this.m_CopyStructureButton = new Button();

            #endregion

            #region UserParams

            this.m_UserParamsExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_USER, ArrowUpBitmap, ArrowDownBitmap);
            this.m_UserParamsPanel = new StackPanel();

            //Property grid
            this.m_UserParamsPropertyGrid = new Grid();

            this.m_LoginTbx = ManagePanelUtils.CreateTextbox();
            this.m_TokensPackageTbx = ManagePanelUtils.CreateTextbox();

            #endregion

            #region Params

            this.m_CalcParamsExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_PARAMETERS, ArrowUpBitmap, ArrowDownBitmap);
            this.m_CalcParamsPanel = new StackPanel();

            this.m_CalcParamsPropertyGrid = new Grid();

            this.m_ServerCbx = ManagePanelUtils.CreateCombobox();
            this.m_TaskCbx = ManagePanelUtils.CreateCombobox();
            this.m_DataCbx = ManagePanelUtils.CreateCombobox();

            this.m_CalcBtn = new Button();
            this.m_BrowseCalcParamsBtn = new Button();
            this.m_NativeRevitResultsChbx = new CheckBox();
            this.m_StructuralApiResultsChbx = new CheckBox();
            #endregion

            #region Report

            this.m_ReportExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_REPORT, ArrowUpBitmap, ArrowDownBitmap);
            this.m_ReportPanel = new StackPanel();

            this.m_ReportPropertyGrid = new Grid();
            this.m_ReportButtonsGrid = new Grid();

            this.m_ReportSolverCbx = ManagePanelUtils.CreateCombobox();
            this.m_ReportTaskCbx = ManagePanelUtils.CreateCombobox();
            this.m_ReportViewCbx = ManagePanelUtils.CreateCombobox();
            this.m_ReportTemplateCbx = ManagePanelUtils.CreateCombobox();

            this.m_ReportCreateBtn = new Button();
            this.m_ReportShowBtn = new Button();
            this.m_ReportImportTemplateBtn = new Button();
            #endregion


            this.progressControlsHolder_ = new ProgressControlsHolder(this);
            this.logControlsHolder_ = new LogControlsHolder(this);
            this.resultControlsHolder_ = new ResultControlsHolder(this, StringConstants.MANAGE_PANEL_EXPANDERS_RESULTS);
            this.resultControlsHolder2_ = new ResultControlsHolder(this, StringConstants.MANAGE_PANEL_EXPANDERS_RESULTS_2);
            this.resultViewControlsHolder_ = new ResultControlsHolder(this, StringConstants.MANAGE_PANEL_EXPANDERS_RESULTS_VIEW);
            this.animationControlsHolder_ = new AnimationControlsHolder(this, StringConstants.MANAGE_PANEL_EXPANDERS_ANIMATION);
            this.paletteControlsHolder_ = new PaletteControlsHolder(this, StringConstants.MANAGE_PANEL_EXPANDERS_PALETTE);

            #region Data

            this.m_DataExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_DATA, ArrowUpBitmap, ArrowDownBitmap);
            this.m_DataPanel = new StackPanel();

            this.m_DataPropertyGrid = new Grid();
            this.m_LkidTbx = ManagePanelUtils.CreateTextbox();
            this.m_SessionCbx = ManagePanelUtils.CreateCombobox();
            this.m_DataHandlerTbx = ManagePanelUtils.CreateTextbox();
            this.m_DataTimeTbx = ManagePanelUtils.CreateTextbox();
            this.m_DataSizeTbx = ManagePanelUtils.CreateTextbox();

            this.m_DataButtonsGrid = new Grid();
            this.m_NewDataCaseBtn = new Button();
            this.m_ExportDataBtn = new Button();
            this.m_RemoveDataBtn = new Button();
            this.m_ImportDataBtn = new Button();
            this.m_OpenCaseFolderBtn = new Button();

            #endregion
        }

        /// <summary>
        /// Gives each model button a 22x22 icon, a tooltip, a click handler and a 2-unit margin. It
        /// then puts the buttons in a grid inside the model expander and adds the expander to
        /// ContentPanel. A second call would attach every Click handler again and add the same
        /// expander to ContentPanel twice, which WPF rejects for an element that already has a
        /// parent.
        /// </summary>
        protected void InitModelExpander()
        {
            this.m_ModelPanel.FlowDirection = FlowDirection.LeftToRight;
            var modelPanel = this.m_ModelPanel;
            modelPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            #region TypeText

            // Each icon is read from a file under the Ico folder next to the assembly through
            // File.OpenRead. A missing file throws, which stops the method before the expander is
            // added to ContentPanel.
            this.m_TypeTextBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                    File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/type-text-50.png"))), 22.0, 22.0);

            this.m_TypeTextBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_LOAD_TYPETEXT_BTN_TOOLTIP);
            this.m_TypeTextBtn.Click += this.OnTypeTextButtonClick;
            this.m_TypeTextBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);
            #endregion

            #region Browse DB button
            this.m_BrowseDBBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                    File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/browse-db-50.png"))), 22.0, 22.0);

            this.m_BrowseDBBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_BROWSE_DATA_BTN_TOOLTIP);
            // Browse DB is wired to the shared OnDefaultButton_Click handler rather than to a
            // handler of its own.
            this.m_BrowseDBBtn.Click += this.OnDefaultButton_Click;
            this.m_BrowseDBBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);
            #endregion

            #region Save view button

            this.m_SaveViewBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                   File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/save_image-48.png"))), 22.0, 22.0);

            this.m_SaveViewBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_SAVE_VIEW_BTN_TOOLTIP);
            this.m_SaveViewBtn.Click += this.OnModelSaveViewButton_Click;
            this.m_SaveViewBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Append view button

            this.m_AppendViewBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                   File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/append-image-60.png"))), 22.0, 22.0);

            this.m_AppendViewBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_APPEND_VIEW_BTN_TOOLTIP);
            this.m_AppendViewBtn.Click += this.OnModelAppendViewButton_Click;
            this.m_AppendViewBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Show images button

            this.m_ShowViewBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                   File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/show-images-50.png"))), 22.0, 22.0);

            this.m_ShowViewBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_SHOW_VIEW_BTN_TOOLTIP);
            this.m_ShowViewBtn.Click += this.OnModelShowViewButton_Click;
            this.m_ShowViewBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Edit Description Button

            this.m_EditDescriptionBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                    File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/edit-description-64.png"))), 22.0, 22.0);

            this.m_EditDescriptionBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_EDIT_DESCRIPTION_BTN_TOOLTIP);
            this.m_EditDescriptionBtn.Click += this.OnModelEditDescriptionButton_Click;
            this.m_EditDescriptionBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Import image button

            // A new button is created here, so from this point the field holds this instance and
            // the one made in InitializeComponent is no longer referenced by it.
            this.m_ImportImageBtn = new Button();

            this.m_ImportImageBtn.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                  File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/import-image-48.png"))), 22.0, 22.0);

            this.m_ImportImageBtn.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_IMPORT_IMAGE_BTN_TOOLTIP);
            this.m_ImportImageBtn.Click += this.OnImportImageButtonClick;
            this.m_ImportImageBtn.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Macro Button

            // As with the import image button, the field is reassigned to a fresh button before it
            // is configured.
            this.m_MacroButton = new Button();

            this.m_MacroButton.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                  File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/macro-50.png"))), 22.0, 22.0);

            this.m_MacroButton.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_MACRO_BTN_TOOLTIP);
            this.m_MacroButton.Click += this.OnMacroButtonClick;
            this.m_MacroButton.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Tag Button

            // Another fresh button replaces the one made in InitializeComponent before it is
            // configured.
            this.m_TagButton = new Button();

            this.m_TagButton.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                  File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/tag-64.png"))), 22.0, 22.0);

            this.m_TagButton.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_TAG_BTN_TOOLTIP);
            this.m_TagButton.Click += this.OnTagButtonClick;
            this.m_TagButton.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Layout

            // InitializeComponent creates no layout button, so this field stays null until this
            // method has run.
            this.m_LayoutButton = new Button();

            this.m_LayoutButton.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                  File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/layout-50.png"))), 22.0, 22.0);

            this.m_LayoutButton.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_LAYOUT_BTN_TOOLTIP);
            this.m_LayoutButton.Click += this.OnLayoutButtonClick;
            this.m_LayoutButton.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Copy structure button

            // Reassigned to a new Button, as with the import image, macro and tag buttons above.
            this.m_CopyStructureButton = new System.Windows.Controls.Button();

            this.m_CopyStructureButton.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                   File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/copy_structure-48.png"))), 22.0, 22.0);

            this.m_CopyStructureButton.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_COPY_STRUCTURE_BTN_TOOLTIP);
            this.m_CopyStructureButton.Click += this.OnCopyStructureButtonClick;
            this.m_CopyStructureButton.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            #region Edit titul button

            // Like the layout button, the title edit button is created only here and is null
            // before this method runs.
            this.m_EditTitulButton = new Button();

            this.m_EditTitulButton.Content = ManagePanelUtils.CreateImage(ManagePanelUtils.CreateBitmapImageInstance(
                   File.OpenRead(Path.Combine(MainCfg.Instance.AssemblyFolder, "Ico/titul-edit-64.png"))), 22.0, 22.0);

            this.m_EditTitulButton.ToolTip = ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_MODEL_EXPANDER_EDIT_TITUL_BTN_TOOLTIP);
            this.m_EditTitulButton.Click += this.OnEditTitulButtonClick;
            this.m_EditTitulButton.Margin = new Thickness(2.0, 2.0, 2.0, 2.0);

            #endregion

            // The array order decides the order passed to CreateButtonsGrid. Import image comes
            // before show view here, unlike the order of the fields. Every one of the twelve
            // buttons must already be non-null at this point.
            var buttons = new Button[] {
                m_TypeTextBtn, m_BrowseDBBtn, m_SaveViewBtn, m_AppendViewBtn, m_ImportImageBtn, m_ShowViewBtn, m_EditDescriptionBtn, m_MacroButton, m_TagButton, m_LayoutButton, m_CopyStructureButton, m_EditTitulButton
            };

            Grid buttonsGrid = ManagePanelUtils.CreateButtonsGrid(buttons);

            // The button grid is added to the expander before m_ModelPanel, so the buttons come
            // first among its children.
            this.m_ModelExpander.Children.Add(buttonsGrid);
            this.m_ModelExpander.Children.Add(this.m_ModelPanel);

            // The expander becomes visible only once added here; ContentPanel must already exist
            // from InitializeComponent.
            this.ContentPanel.Children.Add(this.m_ModelExpander);
        }
        #endregion
    }
}
