internal partial class StringConstants
{
    public static string APPLICATION_NAME = "ALVIRIA:Ixnotec";
    /// <summary>
    /// Ribbon tab name
    /// </summary>
    public static string RIBBON_TAB_TITLE = "Ixnotec";
    /// <summary>
    /// Ribbon group name
    /// </summary>
    public static string RIBBON_GROUP_TITLE = "Model";
    /// <summary>
    /// Ribbon group name
    /// </summary>
    public static string RIBBON_ANALYSIS_GROUP_TITLE = "Analysis";
    /// <summary>
    /// Ribbon button named "Create"
    /// </summary>
    public static string RIBBON_BUTTON_CREATE_TITLE = "Create";
    /// <summary>
    /// Ribbon button named "Create" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_CREATE_TOOLTIP = "Creating a new fire safety model from an active 3D view";
    /// <summary>
    /// Ribbon button named "Update"
    /// </summary>
    public static string RIBBON_BUTTON_UPDATE_TITLE = "Update";
    /// <summary>
    /// Ribbon button named "Update" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_UPDATE_TOOLTIP = "Updating the active fire safety model";
    /// <summary>
    /// Ribbon button named "Properties"
    /// </summary>
    public static string RIBBON_BUTTON_PROPERTIES_TITLE = "Properties";
    /// <summary>
    /// Ribbon button named "Properties" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_PROPERTIES_TOOLTIP = "Open the fire safety model properties panel";
    /// <summary>
    /// Ribbon button named "Export"
    /// </summary>
    public static string RIBBON_BUTTON_EXPORT_TITLE = "Export";
    /// <summary>
    /// Ribbon button named "Export" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_EXPORT_TOOLTIP = "Export active fire safety model to BimML";
    /// <summary>
    /// Ribbon button named "Clear"
    /// </summary>
    public static string RIBBON_BUTTON_CLEAR_TITLE = "Clear";
    /// <summary>
    /// Ribbon button named "Clear" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_CLEAR_TOOLTIP = "Deleting analytic objects whose target view was deleted.";
    /// <summary>
    /// Ribbon button named "Import"
    /// </summary>
    public static string RIBBON_BUTTON_IMPORT_TITLE = "Import";
    /// <summary>
    /// Ribbon button named "Import" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_IMPORT_TOOLTIP = "Creating a fire safety model from pyrotext file.";

    /// <summary>
    /// Ribbon button named "Text" 
    /// </summary>
    public static string RIBBON_BUTTON_TEXT_TITLE = "Text";
    /// <summary>
    /// Ribbon button named "Text" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_TEXT_TOOLTIP = "Text";

    /// <summary>
    /// Ribbon button named "Preprocessor"
    /// </summary>
    public static string RIBBON_BUTTON_PREPROCESSOR_TITLE = "Preprocessor";
    /// <summary>
    /// Ribbon button named "Preprocessor" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_PREPROCESSOR_TOOLTIP =
        "Open the preprocessor script control panel to create test analytical models for specified keys";
    /// <summary>
    /// Ribbon button named "Results"
    /// </summary>
    public static string RIBBON_BUTTON_CALCULATION_TITLE = "Results";
    /// <summary>
    /// Ribbon button named "Results" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_CALCULATION_TOOLTIP =
        "Open the control panel for calculation and control of display of the received calculation results";
    /// <summary>
    /// Ribbon button named "Source data" 
    /// </summary>
    public static string RIBBON_BUTTON_SOURCE_DATA_TITLE = "Source data";
    /// <summary>
    /// Ribbon button named "Source data" tooltip
    /// </summary>
    public static string RIBBON_BUTTON_SOURCE_DATA_TOOLTIP = "Open the control panel to work with the source data";

    public static string MAPPING_DEFAULT_DICTIONARY_NAME = "Default";
    /// <summary>
    /// Dockable pane named "Model properties"
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_TITLE = "Model properties";
    /// <summary>
    /// Model parameters expander
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODEL_PARAMS_EXPANDER_TITLE = "Model parameters";
    /// <summary>
    /// Model display control modes expander
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_VISIBILITY_EXPANDER_TITLE = "Display control";
    /// <summary>
    /// Export expander
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_EXPANDER_TITLE = "Export";
    /// <summary>
    /// Export BimML button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_BIMML_BUTTON_TOOLTIP = "Export as BimML";
    /// <summary>
    /// Export Pyrotext (file) button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_FILE_BUTTON_TOOLTIP = "Export as Pyrotext (file)";
    /// <summary>
    /// Export Pyrotext (folder) button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_FOLDER_BUTTON_TOOLTIP = "Export as Pyrotext (folder)";
    /// <summary>
    /// Export Pyrotext (zip) button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_TEXT_ARCHIVE_BUTTON_TOOLTIP = "Export as Pyrotext (zip)";
    /// <summary>
    /// Export GLTF button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_GLTF_BUTTON_TOOLTIP = "Export as GLTF";
    /// <summary>
    /// Export PDF3D button tooltip
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_EXPORT_PDF3D_BUTTON_TOOLTIP = "Export as PDF3D";
    /// <summary>
    /// TextBox: Model type
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_MODELTYPE = "Model type";
    /// <summary>
    /// TextBox: Prent view
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_PARENTVIEW = "Prent view";
    /// <summary>
    /// TextBox: Creation date/time
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_CREATIONDATETIME = "Creation date/time";
    /// <summary>
    /// TextBox: Objects
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_OBJECTSCOUNT = "Objects";
    /// <summary>
    /// TextBox: from them
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_FROM_THEM = "from them";
    /// <summary>
    /// TextBox: Doors
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_DOORSCOUNT = "Doors";
    /// <summary>
    /// TextBox: Doorways
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_DOORFRAMESCOUNT = "Doorways";
    /// <summary>
    /// TextBox: Rooms
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_ROOMSCOUNT = "Rooms";
    /// <summary>
    /// TextBox: Room shells
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_ROOMSHELLSCOUNT = "Room shells";
    /// <summary>
    /// TextBox: Stairs
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_STAIRS_RUNS_COUNT = "Stairs";
    /// <summary>
    /// TextBox: Stairs
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_STAIRS_LANDINGS_COUNT = "Stairs";
    /// <summary>
    /// TextBox: Openings
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_OPENINGSCOUNT = "Openings";
    /// <summary>
    /// TextBox: Windows
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_WINDOWSCOUNT = "Windows";
    /// <summary>
    /// TextBox: Window openings
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_WINDOWFRAMESCOUNT = "Window openings";
    /// <summary>
    /// TextBox: Forms
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_FORMSCOUNT = "Forms";
    /// <summary>
    /// TextBox: Groups
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_GROUPSCOUNT = "Groups";
    /// <summary>
    /// TextBox: Faces
    /// </summary>
    public static string PROPERTIES_DOCKABLE_PANE_MODELINFO_TEXTBOX_FACESCOUNT = "Faces";
    /// <summary>
    /// Calculation panel's title
    /// </summary>
    public static string CALCULATION_MANAGE_PANEL_TITLE = "ALVIRIA:Ixnotec - Analysis: Calculation results";
    /// <summary>
    /// Source data panel's title
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_TITLE = "ALVIRIA:Ixnotec - Analysis: Source data";
    /// <summary>
    /// Label: Login
    /// </summary>
    public static string CALC_MANAGE_PANEL_LOGIN_PROP_LABEL = "Login";
    /// <summary>
    /// Label: Tokens
    /// </summary>
    public static string CALC_MANAGE_PANEL_TOKENS_PROP_LABEL = "Tokens";
    /// <summary>
    /// Label: Host
    /// </summary>
    public static string CALC_MANAGE_PANEL_SERVER_PROP_LABEL = "Host";
    /// <summary>
    /// Label: Task
    /// </summary>
    public static string CALC_MANAGE_PANEL_TASK_PROP_LABEL = "Task";
    /// <summary>
    /// Label: Typetext file
    /// </summary>
    public static string CALC_MANAGE_PANEL_TYPETEXT_PROP_LABEL = "Typetext file";
    /// <summary>
    /// Label: Scale
    /// </summary>
    public static string CALC_MANAGE_PANEL_PALETTE_PROP_LABEL = "Scale";
    /// <summary>
    /// Tooltip: Open host control dialog
    /// </summary>
    public static string CALC_MANAGE_PANEL_SERVER_BTN_TOOLTIP = "Open host control dialog";
    /// <summary>
    /// Tooltip: Open task control dialog
    /// </summary>
    public static string CALC_MANAGE_PANEL_TASK_BTN_TOOLTIP = "Open task control dialog";
    /// <summary>
    /// Tooltip: Starting a calculation task
    /// </summary>
    public static string CALC_MANAGE_PANEL_CALC_RESULTS_BTN_TOOLTIP = "Starting a calculation task";
    /// <summary>
    /// Tooltip: Export as BimML
    /// </summary>
    public static string CALC_MANAGE_PANEL_EXPORT_BIMML_BTN_TOOLTIP = "Export as BimML";
    /// <summary>
    /// Tooltip: Export as Pyrotext
    /// </summary>
    public static string CALC_MANAGE_PANEL_EXPORT_FEMDF_BTN_TOOLTIP = "Export as Pyrotext";
    /// <summary>
    /// Tooltip: Calculation results import
    /// </summary>
    public static string CALC_MANAGE_PANEL_IMPORT_BTN_TOOLTIP = "Calculation results import";
    /// <summary>
    /// Tooltip: Browse data
    /// </summary>
    public static string CALC_MANAGE_PANEL_BROWSE_DATA_BTN_TOOLTIP = "Browse data";
    /// <summary>
    /// Tooltip: Save view
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_SAVE_VIEW_BTN_TOOLTIP = "Save view";
    /// <summary>
    /// Tooltip: Add view
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_APPEND_VIEW_BTN_TOOLTIP = "Add view";
    /// <summary>
    /// Tooltip: Browse view
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_SHOW_VIEW_BTN_TOOLTIP = "Browse view";
    /// <summary>
    /// Tooltip: Description
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_EDIT_DESCRIPTION_BTN_TOOLTIP = "Description";
    /// <summary>
    /// Tooltip: Image import
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_IMPORT_IMAGE_BTN_TOOLTIP = "Image import";
    /// <summary>
    /// Tooltip: Macro
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_MACRO_BTN_TOOLTIP = "Macro";
    /// <summary>
    /// Tooltip: Tags list
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_TAG_BTN_TOOLTIP = "Tags list";
    /// <summary>
    /// Tooltip: Building structure
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_LAYOUT_BTN_TOOLTIP = "Building structure";
    /// <summary>
    /// Tooltip: Copy model structure
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_COPY_STRUCTURE_BTN_TOOLTIP = "Copy model structure";
    /// <summary>
    /// Tooltip: Editing model identification and designation
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODEL_EXPANDER_EDIT_TITUL_BTN_TOOLTIP = "Editing model identification and designation";
    /// <summary>
    /// Tooltip: Open calculation log
    /// </summary>
    public static string CALC_MANAGE_PANEL_LOG_BTN_TOOLTIP = "Open calculation log";
    /// <summary>
    /// Tooltip: Load results package 
    /// </summary>
    public static string CALC_MANAGE_PANEL_LOAD_BTN_TOOLTIP = "Load results package";
    /// <summary>
    /// Label: Modelling type
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODELING_TYPE_MENU_LABEL = "Modelling type";
    /// <summary>
    /// Label: Calculation
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODELING_MENU_LABEL = "Calculation";
    /// <summary>
    /// Label: Case
    /// </summary>
    public static string CALC_MANAGE_PANEL_CASE_MENU_LABEL = "Case";
    /// <summary>
    /// Label: Model view
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_TYPE_MENU_LABEL = "Model view";
    /// <summary>
    /// Label: Display type
    /// </summary>
    public static string CALC_MANAGE_PANEL_DISPLAY_STYLE_MENU_LABEL = "Display type";
    /// <summary>
    /// Label: Region view
    /// </summary>
    public static string CALC_MANAGE_PANEL_REGION_TYPE_MENU_LABEL = "Region view";
    /// <summary>
    /// Label: Region size
    /// </summary>
    public static string CALC_MANAGE_PANEL_REGION_SIZE_MENU_LABEL = "Region size";
    /// <summary>
    /// Label: Data type
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_MENU_LABEL = "Data type";
    /// <summary>
    /// Label: View type
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEWTYPE_MENU_LABEL = "View type";
    /// <summary>
    /// Label: Value
    /// </summary>
    public static string CALC_MANAGE_PANEL_VALUETYPE_MENU_LABEL = "Value";
    /// <summary>
    /// Label: View options
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_OPTION_MENU_LABEL = "View options";
    /// <summary>
    /// Label: Units
    /// </summary>
    public static string CALC_MANAGE_PANEL_UNITS_MENU_LABEL = "Units";
    /// <summary>
    /// Label: Unit vector
    /// </summary>
    public static string CALC_MANAGE_PANEL_UNIT_VECTOR_MENU_LABEL = "Unit vector";
    /// <summary>
    /// Label: Dimension of value
    /// </summary>
    public static string CALC_MANAGE_PANEL_UNIT_MENU_LABEL = "Dimension of value";
    /// <summary>
    /// Label: Objects group
    /// </summary>
    public static string CALC_MANAGE_PANEL_OBJECTS_GROUP_MENU_LABEL = "Objects group";
    /// <summary>
    /// Label: Time
    /// </summary>
    public static string CALC_MANAGE_PANEL_SLIDER_VALUE_LABEL = "Time";
    /// <summary>
    /// Label: Time step
    /// </summary>
    public static string CALC_MANAGE_PANEL_SLIDER_VALUE_TIME_STEP_LABEL = "Time step";
    /// <summary>
    /// Label: Animation delay
    /// </summary>
    public static string CALC_MANAGE_PANEL_SLIDER_VALUE_ANIMATION_DELAY_LABEL = "Animation delay";
    /// <summary>
    /// Tooltip: Refresh results
    /// </summary>
    public static string CALC_MANAGE_PANEL_REFRESH_BTN_TOOLTIP = "Refresh results";
    /// <summary>
    /// Tooltip: Select region
    /// </summary>
    public static string CALC_MANAGE_PANEL_SELECT_REGION_BTN_TOOLTIP = "Select region";
    /// <summary>
    /// Tooltip: Reset region view
    /// </summary>
    public static string CALC_MANAGE_PANEL_RESET_REGION_VIEW_BTN_TOOLTIP = "Reset region view";
    /// <summary>
    /// Tooltip: View calculated values
    /// </summary>
    public static string CALC_MANAGE_PANEL_SHOW_MVALUE_BTN_TOOLTIP = "View calculated values";
    /// <summary>
    /// Tooltip: View Pyrotext
    /// </summary>
    public static string CALC_MANAGE_PANEL_SHOW_PYROTEXT_BTN_TOOLTIP = "View Pyrotext";
    /// <summary>
    /// Tooltip: Load typetext file
    /// </summary>
    public static string CALC_MANAGE_PANEL_LOAD_TYPETEXT_BTN_TOOLTIP = "Load typetext file";
    /// <summary>
    /// Tooltip: Slice
    /// </summary>
    public static string CALC_MANAGE_PANEL_SLICES_BTN_TOOLTIP = "Slice";
    /// <summary>
    /// Label: Slice numver
    /// </summary>
    public static string CTD_SLICE_NUMBER_LABEL = "Slice numver";
    /// <summary>
    /// Label: Display
    /// </summary>
    public static string CTD_SLICE_VIEW_LABEL = "Display";
    /// <summary>
    /// Label: Slice type
    /// </summary>
    public static string CTD_SLICE_TYPE_LABEL = "Slice type";
    /// <summary>
    /// Label: Data
    /// </summary>
    public static string CTD_SLICE_VALUE_LABEL = "Data";
    /// <summary>
    /// Label: Section
    /// </summary>
    public static string CTD_SLICE_SECTION_LABEL = "Section";
    /// <summary>
    /// Label: Section coordinate
    /// </summary>
    public static string CTD_SLICE_COORD_LABEL = "Section coordinate";
    /// <summary>
    /// Tooltip: Add 
    /// </summary>
    public static string CTD_ADD_SLICE_BTN_TOOLTIP = "Add";
    /// <summary>
    /// Tooltip: Remove
    /// </summary>
    public static string CTD_DELETE_SLICE_BTN_TOOLTIP = "Remove";
    /// <summary>
    /// Label: Yes
    /// </summary>
    public static string CTD_SLICE_CB_VIEW_YES = "Yes";
    /// <summary>
    /// Label: No
    /// </summary>
    public static string CTD_SLICE_CB_VIEW_NO = "No";
    /// <summary>
    /// Label: Global
    /// </summary>
    public static string CTD_SLICE_CB_TYPE_GLOBAL = "Global";
    /// <summary>
    /// Label: Local
    /// </summary>
    public static string CTD_SLICE_CB_TYPE_LOCAL = "Local";
    /// <summary>
    /// Label: Nearest
    /// </summary>
    public static string CTD_SLICE_CB_VALUE_PROJECTION = "Nearest";
    /// <summary>
    /// Label: Approximation
    /// </summary>
    public static string CTD_SLICE_CB_VALUE_APPROXIMATION = "Approximation";
    /// <summary>
    /// Tooltip: Save and draw
    /// </summary>
    public static string CTD_SLICE_SAVE_BTN_TOOLTIP = "Save and draw";
    /// <summary>
    /// Label: ALVIRIA:Ixnotec - Slices
    /// </summary>
    public static string CTD_SLICE_TITLE = "ALVIRIA:Ixnotec - Slices";
    /// <summary>
    /// Label: Transparency
    /// </summary>
    public static string CTD_SLICE_TRANSPARENCY_LABEL = "Transparency";
    /// <summary>
    /// Label: Auto cell
    /// </summary>
    public static string CTD_SLICE_AUTOCELL_LABEL = "Auto cell";
    /// <summary>
    /// Label: Visualization
    /// </summary>
    public static string CTD_SLICE_VISUALMETHOD_LABEL = "Visualization";
    /// <summary>
    /// Label: Meshes
    /// </summary>
    public static string CTD_SLICE_MESHES_BTN = "Meshes";
    /// <summary>
    /// Label: Fill color
    /// </summary>
    public static string CTD_SLICE_FILLCOLOR_CB = "Fill color";
    /// <summary>
    /// Label: Slice contour
    /// </summary>
    public static string CTD_SLICE_SLICECONTOUR_CB = "Slice contour";
    /// <summary>
    /// Label: Mesh contour
    /// </summary>
    public static string CTD_SLICE_MESHCONTOUR_CB = "Mesh contour";
    /// <summary>
    /// Property/label: Model ID
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_LKID_PROPERTY_TITLE = "Model ID";
    /// <summary>
    /// Property/label: Case
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_SESSION_PROPERTY_TITLE = "Case";
    /// <summary>
    /// Property/label: Handler
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_HANDLER_PROPERTY_TITLE = "Handler";
    /// <summary>
    /// Property/label: Time
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_DATETIME_PROPERTY_TITLE = "Time";
    /// <summary>
    /// Property/label: Data type
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_STORAGE_TYPE_PROPERTY_TITLE = "Data type";
    /// <summary>
    /// Property/label: Size
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_SIZE_PROPERTY_TITLE = "Size";
    /// <summary>
    /// Label: New case
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_NEW_CASE_BTN_TOOLTIP = "New case";
    /// <summary>
    /// Label: Remove case
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_REMOVE_BTN_TOOLTIP = "Remove case";
    /// <summary>
    /// Label: Export
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_EXPORT_BTN_TOOLTIP = "Export";
    /// <summary>
    /// Label: Import
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_IMPORT_BTN_TOOLTIP = "Import";
    /// <summary>
    /// Label: Open case folder
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_OPEN_CASE_FOLDER_BTN_TOOLTIP = "Open case folder";
    /// <summary>
    /// Label: Width
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH = "Width";
    /// <summary>
    /// Width-value: By window
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_0 = "By window";
    /// <summary>
    /// Label: 200
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_200 = "200";
    /// <summary>
    /// Label: 300
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_300 = "300";
    /// <summary>
    /// Label: 400
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_400 = "400";
    /// <summary>
    /// Label: 500
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_500 = "500";
    /// <summary>
    /// Label: 700
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_700 = "700";
    /// <summary>
    /// Label: 800
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_800 = "800";
    /// <summary>
    /// Label: 1000
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_WIDTH_VALUE_1000 = "1000";
    /// <summary>
    /// Label: Frames
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY = "Frames";
    /// <summary>
    /// Label: 1 : 1
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_1 = "1 : 1";
    /// <summary>
    /// Label: 1 : 2
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_2 = "1 : 2";
    /// <summary>
    /// Label: 1 : 3
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_3 = "1 : 3";
    /// <summary>
    /// Label: 1 : 5
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_FRAMESMULTIPLICITY_VALUE_1_TO_5 = "1 : 5";
    /// <summary>
    /// Label: Looped
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_ISLOOPED = "Looped";
    /// <summary>
    /// Label: Yes
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_ISLOOPED_VALUE_YES = "Yes";
    /// <summary>
    /// Label: No
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_ISLOOPED_VALUE_NO = "No";
    /// <summary>
    /// Label: Pause
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_PAUSETIME = "Pause";
    /// <summary>
    /// Label: 0
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_0 = "0";
    /// <summary>
    /// Label: 1
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_1 = "1";
    /// <summary>
    /// Label: 2
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_2 = "2";
    /// <summary>
    /// Label: 3
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_PAUSETIME_VALUE_3 = "3";
    /// <summary>
    /// Label: Save
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_SAVETYPE = "Save";
    /// <summary>
    /// Label: Auto
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_SAVETYPE_VALUE_AUTO = "Auto";
    /// <summary>
    /// Label: By request
    /// </summary>
    public static string CALC_MANAGE_PANEL_ANIMATION_SAVETYPE_VALUE_REQUEST = "By request";
    /// <summary>
    /// Label: Documentator
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_SOLVER = "Documentator";
    /// <summary>
    /// Label: Report view
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_VIEW = "Report view";
    /// <summary>
    /// Label: Template
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_TEMPLATE = "Template";
    /// <summary>
    /// Label: Template code
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_PROP_TEMPLATE_CODE = "Template code";
    /// <summary>
    /// Tooltip: Create report
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_CREATE = "Create report";
    /// <summary>
    /// Tooltip: View report
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_SHOW = "View report";
    /// <summary>
    /// Tooltip: Template import
    /// </summary>
    public static string CALC_MANAGE_PANEL_REPORT_EXPANDER_BUTTON_TOOLTIP_IMPORT_TEMPLATE = "Template import";
    /// <summary>
    /// A
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_A = "A";
    /// <summary>
    /// D
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_D = "D";
    /// <summary>
    /// R
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_R = "R";
    /// <summary>
    /// J
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SAVETYPE_J = "J";
    /// <summary>
    /// 3D Model
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_3D = "3D Model";
    /// <summary>
    /// Floor
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_FLOOR = "Floor";
    /// <summary>
    /// Section
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_SECTION = "Section";
    /// <summary>
    /// Drawing
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_IMAGETYPE_SHEET = "Drawing";
    /// <summary>
    /// Yes
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SCALE_YES = "Yes";
    /// <summary>
    /// NO
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_SCALE_NO = "No";
    /// <summary>
    /// Undefined
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_TAG_NAME_UNDEFINED = "Undefined";
    /// <summary>
    /// New case
    /// </summary>
    public static string DIALOGS_CASE_CREATION_TITLE = "New case";
    /// <summary>
    /// Case title
    /// </summary>
    public static string DIALOGS_CASE_CREATION_CASE_NAME_TITLE = "Case title";
    /// <summary>
    /// Data storage type
    /// </summary>
    public static string DIALOGS_CASE_CREATION_DATA_STORING_TYPE_TITLE = "Data storage type";
    /// <summary>
    /// Hard drive
    /// </summary>
    public static string DIALOGS_CASE_CREATION_DATA_STORING_TYPE_HDD = "Hard drive";
    /// <summary>
    /// Project
    /// </summary>
    public static string DIALOGS_CASE_CREATION_DATA_STORING_TYPE_PROJECT = "Project";
    /// <summary>
    /// OK
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_OK = "OK";
    /// <summary>
    /// Cancel
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_CANCEL = "Cancel";
    /// <summary>
    /// Create
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_CREATE = "Create";
    /// <summary>
    /// Open
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_OPEN = "Open";
    /// <summary>
    /// Save
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_SAVE = "Save";
    /// <summary>
    /// Save as..
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_SAVE_AS = "Save as..";
    /// <summary>
    /// Type of saving: Save in project
    /// </summary>
    public static string CALC_MANAGE_PANEL_SAVE_RESULTS_TYPE_ENTITY = "Save in project";
    /// <summary>
    /// Type of saving: Save in file
    /// </summary>
    public static string CALC_MANAGE_PANEL_SAVE_RESULTS_TYPE_FILE = "Save in file";
    /// <summary>
    /// Labels of modeling types: Evacuation
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE = "Evacuation";
    /// <summary>
    /// Labels of modeling types: Fire hazards
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE = "Fire hazards";
    /// <summary>
    /// Labels of modeling types: Classification
    /// </summary>
    public static string CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_CLASSIFICATION_TYPE = "Classification";
    /// <summary>
    /// Population grouping: All groups 
    /// </summary>
    public static string CALC_MANAGE_PANEL_POPULATION_GROUPS_ALL = "All groups";
    /// <summary>
    /// Label: None
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_NONE = "None";
    /// <summary>
    /// Label: Object
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_OBJECT_TYPE = "Object";
    /// <summary>
    /// Label: Element
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_TYPE_ITEM_ELEMENT_TYPE = "Element";
    /// <summary>
    /// Label: None
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_NONE = "None";
    /// <summary>
    /// Label: Along the X axis
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_ALONG_X_AXIZ = "Along the X axis";
    /// <summary>
    /// Label: Along the Y axis
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_OPTIONS_ITEM_ALONG_Y_AXIZ = "Along the Y axis";
    /// <summary>
    /// Label: Markers
    /// </summary>
    public static string CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_MARKERS_TYPE = "Markers";
    /// <summary>
    /// Label: Gradient
    /// </summary>
    public static string CALC_MANAGE_PANEL_DISPLAY_TYPE_ITEM_GRADIENT_TYPE = "Gradient";
    /// <summary>
    /// Label: Static
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_STATIC = "Static";
    /// <summary>
    /// Label: Dynamic
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_DYNAMIC = "Dynamic";
    /// <summary>
    /// Label: Path graph
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_GRAPH = "Path graph";
    /// <summary>
    /// Label: Vector field
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_VECTORS_FIELD = "Vector field";
    /// <summary>
    /// Label: Epura
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_EPIURE = "Epura";
    /// <summary>
    /// Label: Epura-2
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_EPIURE_2 = "Epura-2";
    /// <summary>
    /// Label: Diagram
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_DIAGRAM = "Diagram";
    /// <summary>
    /// Label: Zones by room height
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_ZONE = "Zones by room height";
    /// <summary>
    /// Label: Slice (gradient)
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_GRAD = "Slice (gradient)";
    /// <summary>
    /// Label: Slice (markers)
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_MARKERS = "Slice (markers)";
    /// <summary>
    /// Label: Slice (vectors)
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATATYPE_ITEM_SLICE_VECTORS = "Slice (vectors)";
    /// <summary>
    /// Label: Custom
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEWTYPE_ITEM_CUSTOM = "Custom";
    /// <summary>
    /// Label: Interrelated
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEWTYPE_ITEM_CONNECTED = "Interrelated";
    /// <summary>
    /// Preprocessing panel's title
    /// </summary>
    public static string PREPROCESSOR_MANAGE_PANEL_TITLE = "ALVIRIA:Ixnotec - Preprocessor";
    /// <summary>
    /// Label: Script
    /// </summary>
    public static string MANAGE_PANEL_SCRIPT_PROP_LABEL = "Script";
    /// <summary>
    /// Label: Keys
    /// </summary>
    public static string PREPROCESSOR_MANAGE_PACKAGE_KEYS_PROP_LABEL = "Keys";
    /// <summary>
    /// Tooltip: Start calculation
    /// </summary>
    public static string CALC_MANAGE_PANEL_CALC_BTN_TOOLTIP = "Start calculation";
    /// <summary>
    /// Expander: Model
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_MODEL = "Model";
    /// <summary>
    /// Expander: User
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_USER = "User";
    /// <summary>
    /// Expander: Calculation
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_PARAMETERS = "Calculation";
    /// <summary>
    /// Expander: Report
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_REPORT = "Report";
    /// <summary>
    /// Expander: Calculation
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_BUTTONS = "Calculation";
    /// <summary>
    /// Expander: Log
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_LOG = "Log";
    /// <summary>
    /// Expander: Progress
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_PROGRESS = "Progress";
    /// <summary>
    /// Expander: Options
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_OPTIONS = "Options";
    /// <summary>
    /// Expander: View
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_RESULTS_VIEW = "View";
    /// <summary>
    /// Expander: Value-1
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_RESULTS = "Value-1";
    /// <summary>
    /// Expander: Value-2
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_RESULTS_2 = "Value-2";
    /// <summary>
    /// Expander: Scale
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_PALETTE = "Scale";
    /// <summary>
    /// Expander: Animation player
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION = "Animation player";
    /// <summary>
    /// Expander: Cases
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_DATA = "Cases";
    /// <summary>
    /// Animation player start button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_START_BTN_TITLE = "Start";
    /// <summary>
    /// Animation player stop button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_STOP_BTN_TITLE = "Stop";
    /// <summary>
    /// Animation player pause button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_PAUSE_BTN_TITLE = "Pause";
    /// <summary>
    /// Animation player record button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_RECORD_BTN_TITLE = "Record";
    /// <summary>
    /// Animation player append button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_APPEND_BTN_TITLE = "Appending";
    /// <summary>
    /// Animation player rewind forward button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_REWIND_FORWARD_BTN_TITLE = "Rewind forward";
    /// <summary>
    /// Animation player rewind backward button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_REWIND_BACKWARD_BTN_TITLE = "Rewind backward";
    /// <summary>
    /// Animation player parameters button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_PARAMETERS_BTN_TITLE = "Parameters";
    /// <summary>
    /// Animation player append image button tooltip
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_APPEND_IMAGE_BTN_TITLE = "Append image";
    /// <summary>
    /// Animation player save image button tooltop
    /// </summary>
    public static string MANAGE_PANEL_EXPANDERS_ANIMATION_SAVE_IMAGE_BTN_TITLE = "Save image";
    /// <summary>
    /// Tooltip: Save view
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_SAVE_VIEW_BTN_TOOLTIP = "Save view";
    /// <summary>
    /// Tooltip: Save view (Scale)
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_SAVE_VIEW_WITH_SCALE_BTN_TOOLTIP = "Save view (Scale)";
    /// <summary>
    /// Tooltip: Append view
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_APPEND_VIEW_BTN_TOOLTIP = "Append view";
    /// <summary>
    /// Tooltip: Show view
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_SHOW_VIEW_BTN_TOOLTIP = "Show view";
    /// <summary>
    /// Tooltip: Load source data
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_LOAD_SOURCE_DATA_BTN_TOOLTIP = "Load source data";
    /// <summary>
    /// Tooltip: Make value screenshots
    /// </summary>
    public static string CALC_MANAGE_PANEL_VIEW_EXPANDER_MAKE_SOURCE_DATA_SCREENSHOTS_BTN_TOOLTIP =
        "Make value screenshots";

    /// <summary>
    /// Label: The selected host is not available.
    /// </summary>
    public static string MESSAGES_HOST_IS_NOT_AVAIL = "The selected host is not available.";
    /// <summary>
    /// Label: Could not find local solver. Path:
    /// </summary>
    public static string MESSAGES_UNABLE_TO_FIND_LOCAL_SOLVER = "Could not find local solver. Path:";
    /// <summary>
    /// Label: The active view is not an analytical model.
    /// </summary>
    public static string MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL = "The active view is not an analytical model.";
    /// <summary>
    /// Label: The active view is not a 3D view.
    /// </summary>
    public static string MESSAGES_ACTIVE_VIEW_IS_NOT_3D = "The active view is not a 3D view.";
    /// <summary>
    /// Label: The selected server was not found in the configuration file calc_cfg.txt
    /// </summary>
    public static string MESSAGES_SELECTED_SOLVER_MISSING = "The selected server was not found in the configuration file calc_cfg.txt";
    /// <summary>
    /// Label: The selected problem is not supported by the selected solver.
    /// </summary>
    public static string MESSAGES_SELECTED_TASK_NOT_AVAIL_FOR_SELECTED_SOLVER = "The selected problem is not supported by the selected solver.";
    /// <summary>
    /// Label: Before creating a report, you need to export the model.
    /// </summary>
    public static string MESSAGES_NEED_EXPORT_MODEL_BEFOR_REPORT_CREATION = "Before creating a report, you need to export the model.";
    /// <summary>
    /// Label: The model has been modified since the previous export. You must export the model again before creating a report.
    /// </summary>
    public static string MESSAGES_MODEL_WAS_CHANGED = "The model has been modified since the previous export. You must export the model again before creating a report.";
    /// <summary>
    /// Label: There must be at least one case to work with the model. Deletion is not possible.
    /// </summary>
    public static string MESSAGES_CANNOT_DELETE_LAST_EXISTING_CASE =
        "There must be at least one case to work with the model. Deletion is not possible.";
    /// <summary>
    /// Label: Layer height
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_LAYER_HEIGHT = "Layer height";
    /// <summary>
    /// Label: Temperature
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_TEMPERATURE = "Temperature";
    /// <summary>
    /// Label: Optical density
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_OPTICAL_DENSITY = "Optical density";
    /// <summary>
    /// Label: CO concentration
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_CO_CONCENTRATION = "CO concentration";
    /// <summary>
    /// Label: HCl concentration
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_HCL_CONCENTRATION = "HCl concentration";
    /// <summary>
    /// Label: Time to evacuate people
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_EVAC_TIME = "Time to evacuate people";
    /// <summary>
    /// Label: Exit of all people
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_ALL_PEOPLE_EXIT = "Exit of all people";
    /// <summary>
    /// Label: Number of evacuees
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_EVACUATED_PEOPLE_COUNT = "Number of evacuees";
    /// <summary>
    /// Label: Maximum density
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_MAX_DENSITY = "Maximum density";
    /// <summary>
    /// Label: Maximum accumulation time
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_MAX_ACCUMULATION_TIME = "Maximum accumulation time";
    /// <summary>
    /// Label: Presence of unacceptable accumulation (>6 min)
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_PRESENCE_OF_UNACCEPTABLE_ACCUMULATION = "Presence of unacceptable accumulation (>6 min)";
    /// <summary>
    /// Label: Population density
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_POPULATION_DENSITY = "Population density";
    /// <summary>
    /// Label: Speed ??of movement of the flow of people
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_SPEED_OF_HUMAN_TRAFFIC = "Speed ??of movement of the flow of people";
    /// <summary>
    /// Label: Intensity of human traffic flow
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_INTENSITY_OF_HUMAN_TRAFFIC = "Intensity of human traffic flow";
    /// <summary>
    /// Label: Time of accumulation
    /// </summary>
    public static string FLAT_TEXT_VALUETYPE_ACCUMULATION_TIME = "Time of accumulation";
    
    /// <summary>
    /// Label: Multiple levels with the same elevation were found. Only one was exported.
    /// </summary>
    public static string LOG_MESSAGE_MULTIPLE_LEVELS_WITH_SAME_ELEVATION = "Multiple levels with the same elevation were found. Only one was exported.";
    /// <summary>
    /// Label: Model
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_PROP_VALUE_MODEL = "Model";
    /// <summary>
    /// Label: Full case
    /// </summary>
    public static string CALC_MANAGE_PANEL_DATA_PROP_VALUE_FULL_CASE = "Full case";
    /// <summary>
    /// Calls types: In project
    /// </summary>
    public static string CALC_MANAGE_PANEL_CASE_STORING_TYPE_PROJECT = "In project";
    /// <summary>
    /// Calls types: External file
    /// </summary>
    public static string CALC_MANAGE_PANEL_CASE_STORING_TYPE_EXTERNAL = "External file";
    /// <summary>
    /// Model creating progress windows title
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_PROGRESS_TITLE = "Model creation";
    /// <summary>
    /// Button named "Abort"
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_PROGRESS_BUTTON_ABORT_TEXT1 = "Abort";
    /// <summary>
    /// Button named "Close"
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_PROGRESS_BUTTON_ABORT_TEXT2 = "Close";
    /// <summary>
    /// Label: of
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_PROGRESS_LABEL_OF_WORD = "of";
    /// <summary>
    /// Label: Stage
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_PROGRESS_LABEL_STAGE_WORD = "Stage";
    /// <summary>
    /// Model parameters setting balloon title
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_TITLE = "ALVIRIA:Ixnotec-Revit Model - Model creation";
    /// <summary>
    /// Label: Creation of stairs
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_STAIRS_CREATION = "Creation of stairs";
    /// <summary>
    /// Label: Creation of windows
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_WINDOWS_CREATION = "Creation of windows";
    /// <summary>
    /// Label: Volumetric geometry of external passages
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_COMPLEX_GEOMETRY_OF_EXTERNAL_PASSES = "Volumetric geometry of external passages";
    /// <summary>
    /// Label: Volumetric geometry of external openings
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_COMPLEX_GEOMETRY_OF_EXTERNAL_VENTS = "Volumetric geometry of external openings";
    /// <summary>
    /// Label: Parameters of fire safety properties
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS = "Parameters of fire safety properties";
    /// <summary>
    /// Label: Type of property setting
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS_TYPE_PROP = "Type of property setting";
    /// <summary>
    /// Parameter's value & label: Mapping
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS_TYPE_PROP_VALUE_MAPPING = "Mapping";
    /// <summary>
    /// Parameter's value & label: Text normalization
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS_TYPE_PROP_VALUE_NORMALIZING = "Text normalization";
    /// <summary>
    /// Label: File
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS_FILE_PROP = "File";
    /// <summary>
    /// Label: Index
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_FIRE_CALC_PARAMS_INDEX_PROP = "Index";
    /// <summary>
    /// Label: Data
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA = "Data";
    /// <summary>
    /// Label: Model
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_MODEL = "Model";
    /// <summary>
    /// Label: Copy data from another model
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_COPY_FROM_OTHER_MODEL = "Copy data from another model";
    /// <summary>
    /// Label: Copy macro variables
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_COPY_MACRO_FROM_OTHER_MODEL = "Copy macro variables";
    /// <summary>
    /// Label: Copy templates
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_COPY_TEMPLATES_FROM_OTHER_MODEL = "Copy templates";
    /// <summary>
    /// Label: Copy cameras
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_COPY_CAMERAS_FROM_OTHER_MODEL = "Copy cameras";
    /// <summary>
    /// Label: Copy descriptions
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_DATA_COPY_DESCRIPTIONS_FROM_OTHER_MODEL = "Copy descriptions";
    /// <summary>
    /// Parameters of the analytical model view
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_VIEW_PARAMS = "Parameters of the analytical model view";
    /// <summary>
    /// Create openings in walls
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_VIEW_PARAMS_CREATE_WALL_OPENINGS_PROP =
        "Create openings in walls";
    /// <summary>
    /// Parameters for creating an analytical model
    /// </summary>
    public static string DIALOGS_MODEL_CREATION_OPTIONS_GROUP_ANALYTICAL_MODEL_PARAMS = "Parameters for creating an analytical model";
    /// <summary>
    /// Prop-label: Data view
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATAVIEW_PROPERTY_LABEL = "Data view";
    /// <summary>
    /// Prop-label: Data type
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_LABEL = "Data type";
    /// <summary>
    /// Prop-label: Data group
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATAGROUP_PROPERTY_LABEL = "Data group";
    /// <summary>
    /// Prop-value: Population
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_POPULATION = "Population";
    /// <summary>
    /// Prop-value: Passes
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_PASSES = "Passes";
    /// <summary>
    /// Prop-value: Wayouts
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_EXITS = "Wayouts";
    /// <summary>
    /// Prop-value: Fire load
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_FIRE_LOAD = "Fire load";
    /// <summary>
    /// Prop-value: Fires
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_BURNS = "Fires";
    /// <summary>
    /// Prop-value: Classes
    /// </summary>
    public static string SOURCE_DATA_MANAGE_PANEL_DATATYPE_PROPERTY_VALUE_CLASSES = "Classes";
    /// <summary>
    /// Image appending dialog title
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_TITLE = "Image appending parameters";
    /// <summary>
    /// Label: Tag name
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TAG_NAME = "Tag name";
    /// <summary>
    /// Label: Tag
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TAG = "Tag";
    /// <summary>
    /// Label: Image number
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_NUMBER = "Image number";
    /// <summary>
    /// Label: Image description
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_DESCRIPTION = "Image description";
    /// <summary>
    /// Label: Image title
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TITLE = "Image title";
    /// <summary>
    /// Label: Image type
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_TYPE = "Image type";
    /// <summary>
    /// Label: Saving type
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_IMAGE_SAVING_TYPE = "Saving type";
    /// <summary>
    /// Label: Scale
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_LABEL_SCALE = "Scale";
    /// <summary>
    /// Label: New case
    /// </summary>
    public static string DIALOGS_CASE_CREATION_DEFAULT_CASE_NAME = "New case";
    /// <summary>
    /// Label: Case
    /// </summary>
    public static string DIALOGS_CASE_CREATION_DEFAULT_CASE_GROUPBOX_NAME = "Case";
    /// <summary>
    /// Label: Case
    /// </summary>
    public static string DIALOGS_TEXT_EDIT_DIALOG = "Case";
    /// <summary>
    /// Label: Remove
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_REMOVE = "Remove";
    /// <summary>
    /// Label: Rename
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_RENAME = "Rename";
    /// <summary>
    /// Label: Copy
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_COPY = "Copy";
    /// <summary>
    /// Label: Editing of pyrotext model description
    /// </summary>
    public static string DIALOGS_FLAT_TEXT_MODEL_DESCRIPTION_EDIT_DIALOG_TITLE = "Editing of pyrotext model description";
    /// <summary>
    /// Label: Editing tags
    /// </summary>
    public static string DIALOGS_FLAT_TEXT_MODEL_TAGS_EDIT_DIALOG_TITLE = "Editing tags";
    /// <summary>
    /// Label: Not implemented.
    /// </summary>
    public static string MESSAGES_FUNCTION_NOT_IMPLEMENTED = "Not implemented.";
    /// <summary>
    /// Label: Case not selected.
    /// </summary>
    public static string MESSAGES_CASE_NOT_SELECTED = "Case not selected.";
    /// <summary>
    /// Label: Clearing complete. Elements removed
    /// </summary>
    public static string MESSAGES_ANALYTICAL_MODEL_CLEAR_COMPLETE = "Clearing complete. Elements removed";
    /// <summary>
    /// Label: Tab with same name is already exists
    /// </summary>
    public static string MESSAGES_TAB_WITH_SAME_NAME_ALREADY_EXISTS = "Tab with same name is already exists";
    /// <summary>
    /// Label: Image with same number is already exists. Rewrite?
    /// </summary>
    public static string MESSAGES_IMAGE_WITH_SAME_NUMBER_ALREADY_EXISTS = "Image with same number is already exists. Rewrite?";
    /// <summary>
    /// Label: Remove unusing analytical elements
    /// </summary>
    public static string TRANSACTIONS_CLEAR_UNUSING_ANALYTICAL_ELEMENTS = "Remove unusing analytical elements";
    /// <summary>
    /// Label: Image browser
    /// </summary>
    public static string DIALOGS_IMAGES_BROWSE_DIALOG_TITLE = "Image browser";
    /// <summary>
    /// Label: Building structure creation
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_TITLE = "Building structure creation";
    /// <summary>
    /// Label: Dimensions
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_DIMENSIONS_LABEL = "Dimensions";
    /// <summary>
    /// Label: Number
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_NUMBER_LABEL = "Number";
    /// <summary>
    /// Label: Description
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_DESCRIPTION_LABEL = "Description";
    /// <summary>
    /// Label: Name
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_NAME_LABEL = "Name";
    /// <summary>
    /// Label: Structure element type
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_STRUCTURE_ELEMENT_TYPE_LABEL = "Structure element type";
    /// <summary>
    /// Group-box: Properties
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_PROPERTIES_GROUPBOX = "Properties";
    /// <summary>
    /// Label: Left X Axis
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_X_LEFT_LABEL = "Left X Axis";
    /// <summary>
    /// Label: Right X Axis
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_X_RIGHT_LABEL = "Right X Axis";
    /// <summary>
    /// Label: Left Y Axis
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_Y_LEFT_LABEL = "Left Y Axis";
    /// <summary>
    /// Label: Right Y Axis
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_AXIS_Y_RIGHT_LABEL = "Right Y Axis";
    /// <summary>
    /// Label: Upper level
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_UPPER_LEVEL_LABEL = "Upper level";
    /// <summary>
    /// Label: Lower level
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_LOWER_LEVEL_LABEL = "Lower level";
    /// <summary>
    /// Label: Floor
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FLOOR = "Floor";
    /// <summary>
    /// Label: Section
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_SECTION = "Section";
    /// <summary>
    /// Label: Fire compartment
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FIRE_COMPARTMENT = "Fire compartment";
    /// <summary>
    /// Label: Functional part
    /// </summary>
    public static string DIALOGS_LAYOUT_CREATION_DIALOG_ELEMENT_TYPE_ITEM_FUNCTIONAL_PART = "Functional part";
    /// <summary>
    /// Label: Editing macro
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_TITLE = "Editing macro";
    /// <summary>
    /// Label: Variable value
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_VARIABLE_VALUE_LABEL = "Variable value";
    /// <summary>
    /// Label: Variable name string
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_VARIABLE_NAME_LABEL = "Variable name string";
    /// <summary>
    /// Label: Name
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_MACRO_NAME_LABEL = "Name";
    /// <summary>
    /// Label: Description
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_MACRO_DESCRIPTION_LABEL = "Description";
    /// <summary>
    /// Button: Up
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_MACRO_UP_BUTTON = "Up";
    /// <summary>
    /// Button: Down
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_MACRO_DOWN_BUTTON = "Down";
    /// <summary>
    /// Group-box: Macro parameters
    /// </summary>
    public static string DIALOGS_MACRO_EDIT_DIALOG_MACRO_PARAMS_GROUPBOX = "Macro parameters";
    /// <summary>
    /// Label: Copy data structure
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_TITLE = "Copy data structure";
    /// <summary>
    /// Label:  Copy cameras
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_CAMERAS_LABEL = "Copy cameras";
    /// <summary>
    /// Label:  Copy descriptions
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_DESCRIPTIONS_LABEL = "Copy descriptions";
    /// <summary>
    /// Label:  Copy templates
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_TEMPLATES_LABEL = "Copy templates";
    /// <summary>
    /// Label:  Copy macros
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_MACROS_LABEL = "Copy macros";
    /// <summary>
    /// Label:  Source
    /// </summary>
    public static string DIALOGS_COPY_MODEL_DATA_STRUCTURE_DIALOG_SOURCE_LABEL = "Source";
    /// <summary>
    /// Label: Viewing pyrotext
    /// </summary>
    public static string DIALOGS_PYROTEXT_VIEW_DIALOG_TITLE = "Viewing pyrotext";
    /// <summary>
    /// Label: Animation properties
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_TITLE = "Animation properties";
    /// <summary>
    /// Label: Frames
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_FRAMES_LABEL = "Frames";
    /// <summary>
    /// Label: Looped
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_LOOPED_LABEL = "Looped";
    /// <summary>
    /// Label: Pause (s)
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_PAUSE_LABEL = "Pause (s)";
    /// <summary>
    /// Label: Saving type
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_SAVING_TYPE_LABEL = "Saving type";
    /// <summary>
    /// Label: Frame delay (ms)
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_FRAME_DELAY_LABEL = "Frame delay (ms)";
    /// <summary>
    /// Label: Width
    /// </summary>
    public static string DIALOGS_SETUP_ANIMATION_DIALOG_WIDTH_LABEL = "Width";
    /// <summary>
    /// Label: Calculated values of the model
    /// </summary>
    public static string DIALOGS_MVALUE_SHOW_DIALOG_TITLE = "Calculated values of the model";
    /// <summary>
    /// Label: Name
    /// </summary>
    public static string DIALOGS_MVALUE_SHOW_DIALOG_NAME_COULUMN_TITLE = "Name";
    /// <summary>
    /// Label: Code
    /// </summary>
    public static string DIALOGS_MVALUE_SHOW_DIALOG_CODE_COULUMN_TITLE = "Code";
    /// <summary>
    /// Label: Value
    /// </summary>
    public static string DIALOGS_MVALUE_SHOW_DIALOG_VALUE_COULUMN_TITLE = "Value";
    /// <summary>
    /// Label: Editing tab
    /// </summary>
    public static string DIALOGS_TAB_EDIT_DIALOG_TITLE = "Editing tab";
    /// <summary>
    /// Label: Number
    /// </summary>
    public static string DIALOGS_TAB_EDIT_DIALOG_NUMBER_LABEL = "Number";
    /// <summary>
    /// Label: Tag
    /// </summary>
    public static string DIALOGS_TAB_EDIT_DIALOG_TAG_LABEL = "Tag";
    /// <summary>
    /// Label: Name
    /// </summary>
    public static string DIALOGS_TAB_EDIT_DIALOG_NAME_LABEL = "Name";
    /// <summary>
    /// Label: Description
    /// </summary>
    public static string DIALOGS_TAB_EDIT_DIALOG_DESCRIPTION_LABEL = "Description";
    /// <summary>
    /// Label: Identification and model designation
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_TITLE = "Identification and model designation";
    /// <summary>
    /// Label: Version
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_VERSION_LABEL = "Version";
    /// <summary>
    /// Label: Subversion
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_SUBVERSION_LABEL = "Subversion";
    /// <summary>
    /// Label: Description
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_DESCRIPTION_LABEL = "Description";
    /// <summary>
    /// Label: Title
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_TITLE_LABEL = "Title";
    /// <summary>
    /// Label: Language code
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_LANGCODE_LABEL = "Language code";
    /// <summary>
    /// Label: Version
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_VERSION_GROUPBOX = "Version";
    /// <summary>
    /// Label: Identity
    /// </summary>
    public static string DIALOGS_TITUL_EDIT_DIALOG_IDENTITY_GROUPBOX = "Identity";
    /// <summary>
    /// Label: Imported image
    /// </summary>
    public static string DIALOGS_IMAGE_APPENDING_DIALOG_IMPORTED_IMAGE_DESCRIPTION = "Imported image";
    /// <summary>
    /// Label: Image
    /// </summary>
    public static string DIALOGS_SAVE_IMAGE_DIALOG_DEFAULT_FILENAME = "Image";

    /// <summary>
    /// Label: The active document is a family document. Export is not available.
    /// </summary>
    public static string MSG_ACTIVE_DOCUMENT_IS_A_FAMILY = "The active document is a family document. Export is not available.";
    /// <summary>
    /// Label: Created by
    /// </summary>
    public static string FLAT_TEXT_MODEL_INFO_CREATED_BY = "Created by";
    /// <summary>
    /// Label: Project
    /// </summary>
    public static string FLAT_TEXT_MODEL_INFO_PROJECT_TITLE = "Project";
    /// <summary>
    /// Label: Creation date/time
    /// </summary>
    public static string FLAT_TEXT_MODEL_INFO_CREATION_DATETIME = "Creation date/time";
    /// <summary>
    /// Label: Model
    /// </summary>
    public static string FLAT_TEXT_MODEL_INFO_MODEL_TITLE = "Model";
    /// <summary>
    /// Label: Topology
    /// </summary>
    public static string FLAT_TEXT_VALUE_TYPES_TOPOLOGY = "Topology";
    /// <summary>
    /// Label: Model parameters browser
    /// </summary>
    public static string DIALOGS_MODEL_PARAMETERS_BROWSER_TITLE = "Model parameters browser";
    /// <summary>
    /// Label: Close
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_CLOSE = "Close";
    /// <summary>
    /// Label: Export
    /// </summary>
    public static string DIALOGS_COMMON_BUTTONS_EXPORT = "Export";
    /// <summary>
    /// Tooltip: Browse calculation parameters
    /// </summary>
    public static string CALC_MANAGE_PANEL_BROWSE_CALC_PARAMS_BTN_TOOLTIP = "Browse calculation parameters";
    /// <summary>
    /// Label: SRL100 Errors occurred during the solvers operation
    /// </summary>
    public static string MSG_SRL_100_P1 = "SRL100 Errors occurred during the solvers operation";
    /// <summary>
    /// Label: More detailed information can be found in the log file.
    /// </summary>
    public static string MSG_SRL_100_P2 = "More detailed information can be found in the log file";
    /// <summary>
    /// Label: Path to log file:
    /// </summary>
    public static string MSG_SRL_100_P3 = "Path to log file";
    /// <summary>
    /// Label: SRL101 Error starting calculation
    /// </summary>
    public static string MSG_SRL_101 = "SRL101 Error starting calculation";
    /// <summary>
    /// Label: SRL102 Error sending data for calculation
    /// </summary>
    public static string MSG_SRL_102 = "SRL102 Error sending data for calculation";
    /// <summary>
    /// Label: SRL103 Service request failed
    /// </summary>
    public static string MSG_SRL_103 = "SRL103 Service request failed";
    /// <summary>
    /// Label: SRL104 Error creating session
    /// </summary>
    public static string MSG_SRL_104 = "SRL104 Error creating session"; 
    /// <summary>
    /// Label: SRL105 The SolverRestLib version of the solver does not match the SolverRestLib version of the plugin.
    /// </summary>
    public static string MSG_SRL_105 = "SRL105 The SolverRestLib version of the solver does not match the SolverRestLib version of the plugin.";
    /// <summary>
    /// Label: SRL106 SolverRestLib version check error
    /// </summary>
    public static string MSG_SRL_106 = "SRL106 SolverRestLib version check error";
    /// <summary>
    /// Label: SRL107 Error starting solver. Code:
    /// </summary>
    public static string MSG_SRL_107 = "SRL107 Error starting solver. Code";
    /// <summary>
    /// Label: SRL108 The selected solver cannot be found at the given path. Path
    /// </summary>
    public static string MSG_SRL_108 = "SRL108 The selected solver cannot be found at the given path. Path";
    /// <summary>
    /// Label: SRL109 Failed to create session
    /// </summary>
    public static string MSG_SRL_109 = "SRL109 Failed to create session"; 
    /// <summary>
    /// Label: SRL110 SIMPLEX request error
    /// </summary>
    public static string MSG_SRL_110 = "SRL110 SIMPLEX request error"; 
    /// <summary>
    /// Label: SRL111 FILE request error
    /// </summary>
    public static string MSG_SRL_111 = "SRL111 FILE request error"; 
    /// <summary>
    /// Label: SRL112 START request error
    /// </summary>
    public static string MSG_SRL_112 = "SRL112 START request error"; 
    /// <summary>
    /// Label: SRL113 STOP request error
    /// </summary>
    public static string MSG_SRL_113 = "SRL113 STOP request error";
    /// <summary>
    /// Label: SRL114 TRACK request error
    /// </summary>
    public static string MSG_SRL_114 = "SRL114 TRACK request error";
    /// <summary>
    /// Label: SRL115 Failed to get task status
    /// </summary>
    public static string MSG_SRL_115 = "SRL115 Failed to get task status";
    /// <summary>
    /// Label: SRL116 FILE request error
    /// </summary>
    public static string MSG_SRL_116 = "SRL116 FILE request error";
    /// <summary>
    /// Label: Objects hiding
    /// </summary>
    public static string TRANSACTIONS_OBJECTS_HIDING = "Objects hiding";
    /// <summary>
    /// Label: Objects unhiding
    /// </summary>
    public static string TRANSACTIONS_OBJECTS_UNHIDING = "Objects unhiding";
    /// <summary>
    /// Label: Case creation
    /// </summary>
    public static string TRANSACTIONS_CASE_CREATION = "Case creation";
    /// <summary>
    /// Label: Case removing
    /// </summary>
    public static string TRANSACTIONS_CASE_REMOVING = "Case removing";
    /// <summary>
    /// Label: Update case data
    /// </summary>
    public static string TRANSACTIONS_CASE_UPDATE_DATA = "Update case data";
    /// <summary>
    /// Label: Loading results data
    /// </summary>
    public static string TRANSACTIONS_LOADING_RESULTS_DATA = "Loading results data";
    /// <summary>
    /// Label: ELC Not enough parameters to create a record.
    /// </summary>
    public static string ERR_LAYOUT_CREATION_100 = "ELC100 Not enough parameters to create a record.";
    /// <summary>
    /// Label: ELC A record with this number already exists. File: @A-LAYOUT. Number:
    /// </summary>
    public static string ERR_LAYOUT_CREATION_101 = "ELC101 A record with this number already exists. File: @A-LAYOUT. Number";
}
