/*
 * Sets up a Revit add-in that builds a Ixnotec tab with model and analysis ribbon panels. It
 * registers shared services and keeps dockable side panels in step as views and documents change.
 * When a fire analytical view is exported as flat text, it wraps each room's shapes in a named
 * group. OnStartup must run first: the event handlers read the observable and services that it
 * creates. The static properties expose state to other parts of the add-in: the controlled
 * application, the build version and a scenario map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ZenveRix.Ixnotec
{
  using Autodesk.Revit.Attributes;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.ApplicationServices;
  using Autodesk.Revit.UI.Events;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Events;
  using Autodesk.Revit.DB.Analysis;

  using Alviria.Revit.Analysis;
  using Alviria.Revit.Services;
  using Alviria.Revit.Sessions;
  using Alviria.Revit.ExternalEvents.Services;
  using Alviria.Revit.ExternalEvents.Handlers;
  using Alviria.Revit.Ixnotec;
  using Alviria.Revit.Utils;

  [Transaction(TransactionMode.Manual)]
  public class Plugin_Ixnotec : Autodesk.Revit.UI.IExternalApplication
  {
    #region Events

    /// <summary>
    /// Returns Failed for any Revit version not listed, or once the year check trips. On success it
    /// builds both panels, hooks the events and creates the observer list.
    /// </summary>
    public virtual Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
    {
      // Stored before anything else, so the static ControlledApplication property is set even when
      // startup later fails.
      s_ControlledApplication = application;

      string s = "cfg.txt";
      Alviria.Revit.Utils.Configuration.Init(Path.Combine(MainCfg.Instance.AssemblyFolder, s));

      global::StringConstants.Localize(Alviria.Revit.Ixnotec.MainCfg.Instance.AssemblyFolder);
      
      // Services are registered before the version check because both failure branches need the
      // MessageService to show their message.
      RegisterServices();

      if (new string[] { "2023", "2024", "2025" }.Contains(application.ControlledApplication.VersionNumber))
      {
        var now = System.DateTime.Now;

        // Once the current year reaches the value in the code, startup fails here before any panel
        // or handler exists, so none of the plug-in's events ever fire.
        if (now.Year >= 2025)
        {
          ServiceProvider.Instance.GetService<MessageService>().ShowMessage("LC100 The license has expired.");
          GC.KeepAlive(this);
          return Result.Failed;
        }

        Alviria.Revit.Ixnotec.ManagePanelHolder.Instance.Init(application);

        Alviria.Revit.Analysis.AnalyticalModelElementBase.InitSchema();

        // Overwrites the field's initial value, so BuildVersion reports this string from here on.
        s_BuildVersion = "11.0.40912";
        {
          // The version is appended to the static panel titles before SetupModelPanel and
          // SetupAnalysisPanel read them, so both ribbon panels show it.
          string strVersion = string.Format(" {0}", ZenveRix.Ixnotec.Plugin_Ixnotec.BuildVersion);
          global::StringConstants.RIBBON_GROUP_TITLE += strVersion;
        }
        {
          string strVersion = string.Format(" {0}", ZenveRix.Ixnotec.Plugin_Ixnotec.BuildVersion);
          global::StringConstants.RIBBON_ANALYSIS_GROUP_TITLE += strVersion;
        }

        // The tab must exist before either panel can be created under RIBBON_TAB_TITLE.
        RibbonUtils.TryCreateRibbonTab(application, global::StringConstants.RIBBON_TAB_TITLE);

        // A failed panel leaves the handlers unhooked and _observable null, and startup returns
        // Failed.
        if (!SetupModelPanel(application))
          return Autodesk.Revit.UI.Result.Failed;

        if (!SetupAnalysisPanel(application))
          return Autodesk.Revit.UI.Result.Failed;

        // Handlers are hooked before _observable is assigned. This is harmless because Revit
        // raises these events only after OnStartup has returned.
        SetupEventHandlers(application);

        _observable = new Alviria.Revit.Ixnotec.ConcreteObservable();
        // The Properties panel of the holder is read only after Init has run. It is the only
        // observer, so OnViewActivated notifies just that panel.
        _observable.AddObserver(Alviria.Revit.Ixnotec.ManagePanelHolder.Instance.Properties);

        // FileExporting is hooked here rather than in SetupEventHandlers. It still runs only on
        // the success path.
        application.ControlledApplication.FileExporting += OnDocumentExporting;

        GC.KeepAlive(this);
        return Autodesk.Revit.UI.Result.Succeeded;
      }
      else
      {
        ServiceProvider.Instance.GetService<MessageService>().ShowMessage("LC101 The plugin is not designed for the current version of Revit.");

        GC.KeepAlive(this);
        return Autodesk.Revit.UI.Result.Failed;
      }
    }

    /// <summary>
    /// Unhooks nothing and frees nothing; it always reports success.
    /// </summary>
    public virtual Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
    {
      return Autodesk.Revit.UI.Result.Succeeded;
    }

    //--------------------------------------------

    public virtual void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
    {      
      // Observers are notified first, before the session check, so the properties panel refreshes
      // on every view change.
      _observable.NotifyObservers();

      // Sessions
      DocumentVersion dvPrevious = e.PreviousActiveView != null ? Document.GetDocumentVersion(e.PreviousActiveView.Document) : null;
      // The session is reset when either side has no view or the two version GUIDs differ. For
      // example, the first activation after startup has no previous view, so Init runs. Switching
      // between two views whose document versions match keeps the current session.
      DocumentVersion dvCurrent = e.CurrentActiveView != null ? Document.GetDocumentVersion(e.CurrentActiveView.Document) : null;
      if (dvPrevious == null || dvCurrent == null || dvPrevious.VersionGUID != dvCurrent.VersionGUID)
        SessionManager.Instance.Init(e.Document);

      // The sync is sent through an external event rather than done here. The handler runs later,
      // when Revit grants an API context, and nothing is done if no handler of that type is
      // registered.
      DockableManagePaneRequestHandler current = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
      if (current != null)
      {
        current.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.UpdateCasesList);
        current.Event.Raise();
      }

      GC.KeepAlive(this); // Keep self, may otherwise be killed if no references, since garbage collecting is not necessarily done immediately
    }

    //--------------------------------------------

    /// <summary>
    /// Handle the event that the visibility of a dockable frame changes.
    /// </summary>
    public virtual void OnDockableFrameVisibilityChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
    {
      // Every observer is cast to IManagePanel, and the cast throws if one is not. Only the first
      // panel whose PaneGUID matches is notified; the loop then stops.
      foreach (IObserver observer in _observable.Observers)
      {
        Alviria.Revit.Ixnotec.IManagePanel manage = (Alviria.Revit.Ixnotec.IManagePanel)observer;
        if (e.PaneId == manage.PaneGUID)
        {
          manage.Notify();
          break;
        }
      }

      GC.KeepAlive(this);
    }

    //--------------------------------------------

    public virtual void OnDocumentOpened(object sender, Autodesk.Revit.DB.Events.DocumentOpenedEventArgs e)
    {
    }

    //--------------------------------------------

    public virtual void OnDocumentSavingAs(object sender, Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs e)
    {
    }

    //--------------------------------------------
    public virtual void OnDocumentExporting(object sender, Autodesk.Revit.DB.Events.FileExportingEventArgs e)
    {
      // Every other export format passes through untouched.
      if (e.Format == ImportExportFileFormat.FlatText)
      {
        Autodesk.Revit.DB.Document document = e.Document;

        // The cast to View3D relies on an analytical active view always being a 3D view. An
        // invalid model makes no changes at all.
        if (Alviria.Revit.Analysis.AnalyticalModel.IsAnalytical(document.ActiveView))
        {
          Alviria.Revit.Analysis.FireAnalyticalModel fireAnalyticalModel = new Alviria.Revit.Analysis.FireAnalyticalModel((View3D)document.ActiveView);

          if (fireAnalyticalModel.IsValid())
          {

            Alviria.Revit.Ixnotec.FlatText.IxnotecModel model = Alviria.Revit.Ixnotec.FlatText.IxnotecModel.Create(fireAnalyticalModel);
            // The model's properties are loaded before its Groups and GroupTypes are read in the
            // second loop.
            model.loadFromModelPropertyObject(fireAnalyticalModel.GetModelPropertyElement());

            // Create GroupType for each room
            foreach (Autodesk.Revit.DB.ElementId id in fireAnalyticalModel.Database.Get<Alviria.Revit.Analysis.FireAnalyticalModelRoom>())
            {
              // Ids the database cannot resolve return null and are skipped.
              Alviria.Revit.Analysis.IAnalyticalModelElement analyticalObject = fireAnalyticalModel.Database.Get(id);
              if (analyticalObject != null)
              {
                {
                  ICollection<ElementId> directShapeElementIds = new List<ElementId>();

                  Alviria.Revit.Analysis.FireAnalyticalModelRoom actual = (Alviria.Revit.Analysis.FireAnalyticalModelRoom)analyticalObject;

                  // Each room group always holds its DirectShape. The ceiling and shell are added
                  // only when their ids are valid, so a room with neither gives a one-element
                  // group.
                  directShapeElementIds.Add(actual.DirectShape.Id);
                  ElementId invalidElementId1 = ElementId.InvalidElementId;
                  if (actual.CeilingId != invalidElementId1)
                    directShapeElementIds.Add(actual.CeilingId);

                  ElementId invalidElementId2 = ElementId.InvalidElementId;
                  if (actual.ShellId != invalidElementId2)
                    directShapeElementIds.Add(actual.ShellId);


                  // The new group's type takes the DirectShape's name, so each room shows up in
                  // the export under its own group type name.
                  GroupType groupType = document.Create.NewGroup(directShapeElementIds).GroupType;
                  string name = actual.DirectShape.Name;
                  groupType.Name = name;
                }
              }
            }

            // Create GroupType
            foreach (var ixnotecModelGroupItem in model.Groups.Items)
            {
              // Groups whose type is missing from GroupTypes, or whose Kind is not 2, are skipped.
              Alviria.Revit.Ixnotec.FlatText.GroupTypeItem groupTypeItem = model.GroupTypes.Items.ContainsKey(ixnotecModelGroupItem.Value.GroupType) ? model.GroupTypes.Items[ixnotecModelGroupItem.Value.GroupType] : null;
              if (groupTypeItem != null && groupTypeItem.Kind == 2)
              {
                ICollection<ElementId> directShapeElementList = new List<ElementId>();

                // Create list of objects for GroupType
                foreach (var link in ixnotecModelGroupItem.Value.Objects)
                {
                  foreach (var objectId in link.Value)
                  {
                    // Each (link key, object id) pair is resolved through GetLink to a Revit
                    // element id. An id listed under two links is added once, and ids with no
                    // element in the document are dropped. For example, the ids {7, 7, 99}, where
                    // 99 has no element, give the list [7].
                    ElementId directShapeId = new ElementId(model.GetLink(objectId, link.Key)?.ObjectId ?? -1);
                    // Element must exists in Revit document.
                    if ((document.GetElement(directShapeId) != null) && (directShapeElementList.Contains(directShapeId) == false))
                      directShapeElementList.Add(directShapeId);
                  }
                }


                // NewGroup is not called with an empty list; a group whose objects all failed to
                // resolve makes no group.
                if (directShapeElementList.Count > 0)
                {
                  // Create GroupType
                  Autodesk.Revit.DB.Group directShapeGroup = document.Create.NewGroup(directShapeElementList);

                  // Set name
                  if (string.IsNullOrEmpty(ixnotecModelGroupItem.Value.Name) == false)
                  {
                    // An unnamed group keeps the default type name Revit assigns.
                    string name = ixnotecModelGroupItem.Value.Name;
                    directShapeGroup.GroupType.Name = name;
                  }
                }

              }
            }

            // Regenerates once after all the groups are created, so the document is up to date
            // before the export goes on.
            document.Regenerate();
          }
        }
      }

      GC.KeepAlive(this);
    }

    #endregion

    #region Internal processing

    /// <summary>
    /// Always returns true. The caption is set right after MessageService is added, so every later
    /// message, including the startup failures, uses the application name.
    /// </summary>
    private bool RegisterServices()
    {
      ServiceProvider.Instance.AddService(new ResultsDisplayService());
      ServiceProvider.Instance.AddService(new MappingService());
      ServiceProvider.Instance.AddService(new CalculationService());
      ServiceProvider.Instance.AddService(new ImagingService());
      ServiceProvider.Instance.AddService(new MessageService());
      string s = global::StringConstants.APPLICATION_NAME;
      ServiceProvider.Instance.GetService<MessageService>().SetCaption(s);

      GC.KeepAlive(this);
      return true;
    }

    /// <summary>
    /// Returns false only when the panel cannot be created. The buttons are added in call order,
    /// each with an id string, small and large icon paths, the command class and its availability
    /// class.
    /// </summary>
    private bool SetupModelPanel(Autodesk.Revit.UI.UIControlledApplication application)
    {
      this.ribbonModelPanel_ = RibbonUtils.TryCreateRibbonPanel(application, global::StringConstants.RIBBON_TAB_TITLE, global::StringConstants.RIBBON_GROUP_TITLE);
      if (this.ribbonModelPanel_ == null)
        return false;

      // All buttons share s_Name and s_AssemblyPath, so every command class must live in this
      // plug-in's assembly.
      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "1",
        global::StringConstants.RIBBON_BUTTON_CREATE_TITLE,
        global::StringConstants.RIBBON_BUTTON_CREATE_TOOLTIP,
        "Ico\\create-S.png", "Ico\\create-L.png",
        ZenveRix.IxnotecPlugin.Commands.CreateCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.CreateCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "2",
        global::StringConstants.RIBBON_BUTTON_UPDATE_TITLE,
        global::StringConstants.RIBBON_BUTTON_UPDATE_TOOLTIP,
        "Ico\\update-S.png", "Ico\\update-L.png",
        ZenveRix.IxnotecPlugin.Commands.UpdateCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.UpdateCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "5",
        global::StringConstants.RIBBON_BUTTON_CLEAR_TITLE,
        global::StringConstants.RIBBON_BUTTON_CLEAR_TOOLTIP,
        "Ico\\clear-S.png", "Ico\\clear-L.png",
        ZenveRix.IxnotecPlugin.Commands.ClearCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.ClearCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "3",
        global::StringConstants.RIBBON_BUTTON_PROPERTIES_TITLE,
        global::StringConstants.RIBBON_BUTTON_PROPERTIES_TOOLTIP,
        "Ico\\properties-S.png", "Ico\\properties-L.png",
        ZenveRix.IxnotecPlugin.Commands.PropertiesCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.PropertiesCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "6",
        global::StringConstants.RIBBON_BUTTON_IMPORT_TITLE,
        global::StringConstants.RIBBON_BUTTON_IMPORT_TOOLTIP,
        "Ico\\import-S.png", "Ico\\import-L.png",
        ZenveRix.IxnotecPlugin.Commands.ImportCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.ImportCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonModelPanel_, s_Name, s_AssemblyPath, "11",
        global::StringConstants.RIBBON_BUTTON_PREPROCESSOR_TITLE,
        global::StringConstants.RIBBON_BUTTON_PREPROCESSOR_TOOLTIP,
        "Ico\\preproc-24.png", "Ico\\preproc-32.png",
        ZenveRix.IxnotecPlugin.Commands.PreprocessorCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.PreprocessorCommandAvail.FullClassName);

      GC.KeepAlive(this);
      return true;
    }

    /// <summary>
    /// Same pattern as SetupModelPanel for the analysis panel, with the source data and calculation
    /// buttons.
    /// </summary>
    private bool SetupAnalysisPanel(Autodesk.Revit.UI.UIControlledApplication application)
    {
      this.ribbonAnalysisPanel_ = RibbonUtils.TryCreateRibbonPanel(application, global::StringConstants.RIBBON_TAB_TITLE, global::StringConstants.RIBBON_ANALYSIS_GROUP_TITLE);
      if (this.ribbonAnalysisPanel_ == null)
        return false;

      RibbonUtils.AddButton(this.ribbonAnalysisPanel_, s_Name, s_AssemblyPath, "12",
        global::StringConstants.RIBBON_BUTTON_SOURCE_DATA_TITLE,
        global::StringConstants.RIBBON_BUTTON_SOURCE_DATA_TOOLTIP,
        "Ico\\source-data-S.png", "Ico\\source-data-L.png",
        ZenveRix.IxnotecPlugin.Commands.SourceDataCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.SourceDataCommandAvail.FullClassName);

      RibbonUtils.AddButton(this.ribbonAnalysisPanel_, s_Name, s_AssemblyPath, "8",
        global::StringConstants.RIBBON_BUTTON_CALCULATION_TITLE,
        global::StringConstants.RIBBON_BUTTON_CALCULATION_TOOLTIP,
        "Ico\\calc-S.png", "Ico\\calc-L.png",
        ZenveRix.IxnotecPlugin.Commands.CalculationCommand.FullClassName,
        ZenveRix.IxnotecPlugin.Commands.CalculationCommandAvail.FullClassName);

      GC.KeepAlive(this);
      return true;
    }

    /// <summary>
    /// Hooks only the view and dockable-frame events, which feed the session and panel sync, and
    /// the document opened and saving-as events, whose handlers are empty.
    /// </summary>
    private void SetupEventHandlers(UIControlledApplication application)
    {
      application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(OnViewActivated);
      application.DockableFrameVisibilityChanged += new EventHandler<DockableFrameVisibilityChangedEventArgs>(OnDockableFrameVisibilityChanged);

      application.ControlledApplication.DocumentOpened += new EventHandler<DocumentOpenedEventArgs>(OnDocumentOpened);
      application.ControlledApplication.DocumentSavingAs += new EventHandler<DocumentSavingAsEventArgs>(OnDocumentSavingAs);

      GC.KeepAlive(this);
    }

    #endregion

    #region Public

    /// <summary>
    /// Returns the one static dictionary itself, so callers that add or remove entries change the
    /// map every other caller sees. No code here fills it.
    /// </summary>
    public static System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.List<int>> AnalyticalViewScenariosMap
    {
      get
      {
        return s_AnalyticalViewScenariosMap;
      }
    }

    /// <summary>
    /// The setter is private; OnStartup writes the backing field directly.
    /// </summary>
    public static Autodesk.Revit.UI.UIControlledApplication ControlledApplication
    {
      get
      {
        return s_ControlledApplication;
      }
      private set
      {
        s_ControlledApplication = value;
      }
    }

    /// <summary>
    /// Holds the field's initial value until OnStartup overwrites it on a supported Revit version.
    /// </summary>
    public static string BuildVersion
    {
      get
      {
        return s_BuildVersion;
      }
    }

    #endregion

    #region Internal declarations

    /// <summary>
    /// Initial build string, replaced during startup.
    /// </summary>
    private static string s_BuildVersion = "11.0.40229";
    private static Autodesk.Revit.UI.UIControlledApplication s_ControlledApplication = null;
    /// <summary>
    /// Location of the assembly that holds this class; every ribbon button is bound to it.
    /// </summary>
    private static string s_AssemblyPath = (typeof(ZenveRix.Ixnotec.Plugin_Ixnotec)).Assembly.Location;
    private static string s_AssemblyDirectory = Path.GetDirectoryName(s_AssemblyPath);
    /// <summary>
    /// The simple class name, passed to each AddButton call.
    /// </summary>
    private static string s_Name = (typeof(ZenveRix.Ixnotec.Plugin_Ixnotec)).Name;

    /// <summary>
    /// Static, so one map outlives any single instance of the class.
    /// </summary>
    private static System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.List<int>> s_AnalyticalViewScenariosMap = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.List<int>>();


    // --------------------------------------------

    private AssemblyResolver assemblyResolver_ = new AssemblyResolver();
    /// <summary>
    /// Set by SetupModelPanel; it stays null if panel creation fails.
    /// </summary>
    private Autodesk.Revit.UI.RibbonPanel ribbonModelPanel_ = null;
    private Autodesk.Revit.UI.RibbonPanel ribbonAnalysisPanel_ = null;

    /// <summary>
    /// Null until OnStartup succeeds. The view and dockable-frame handlers dereference it, since
    /// Revit raises them only after a successful startup.
    /// </summary>
    private Alviria.Revit.Ixnotec.ConcreteObservable _observable = null;
    #endregion
  }

}
