/*
 * Rebuilds a fire-safety analytical model shown in a 3D view, and decides when the ribbon button
 * for it is enabled. UpdateCommand reads the model's Parent property. When Parent names a live
 * view, it optionally loads a mapping classifier and regenerates the analytical objects from that
 * view. It then converts them into a flat-text ixnotec model, recreates passes, vents, stairs,
 * compartments and railings inside transactions, stores the model properties and opens a
 * calculation session keyed by the refreshed LKID. When the parent element is gone, it instead
 * runs the Python script named by the model's Script property from the preprocessor folder.
 */
namespace ZenveRix.IxnotecPlugin.Commands
{
  using System;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.Attributes;

  using Alviria.Revit;
  using Alviria.Revit.Analysis;
  using StringConstants = global::StringConstants;
  using Alviria.Revit.Services;

  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class UpdateCommand : IExternalCommand
  {
    static public string Code { get { return "2"; } }
    static public string Title { get { return StringConstants.RIBBON_BUTTON_UPDATE_TITLE; } }
    static public string Tooltip { get { return StringConstants.RIBBON_BUTTON_UPDATE_TOOLTIP; } }
    static public string SmallIconRelativePath { get { return "Ico\\update-S.png"; } }
    static public string LargeIconRelativePath { get { return "Ico\\update-L.png"; } }
    /// <summary>
    /// Builds the fully qualified name from reflection, giving
    /// "ZenveRix.IxnotecPlugin.Commands.UpdateCommand" for this class.
    /// </summary>
    static public string FullClassName
    {
      get
      {
        string nameSpace = typeof(UpdateCommand).Namespace;
        string className = typeof(UpdateCommand).Name;
        return string.Format("{0}.{1}", nameSpace, className);
      }
    }

    /// <summary>
    /// Returns Succeeded after a full rebuild, or the script's own result when the fallback script
    /// runs; every other path ends in Failed.
    /// </summary>
    public virtual Result Execute(
      ExternalCommandData _CommandData,
      ref string _Message,
      ElementSet _Elements
    )
    {
      Document document = _CommandData.Application.ActiveUIDocument.Document;
      // The active view is captured first, because the rebuild later switches the active view to
      // the parent.
      View viewForUpdate = document.ActiveView;

      UIApplication uiApp = _CommandData.Application;

      //-----------------------------------------------------------------------
      // Вызываем Python-скрипт только для обновления аналитической модели

      if (AnalyticalModel.IsAnalytical(viewForUpdate))
      {
        // The cast relies on the analytical view being a View3D, which UpdateCommandAvail also
        // requires before the button is enabled.
        FireAnalyticalModel analyticalModel = new FireAnalyticalModel((View3D)viewForUpdate);

        if (analyticalModel.IsValid())
        {
          // Parent holds the integer id of the view the model was built from. Example: with Parent
          // = 123456 and that element deleted, GetElement returns null and control falls to the
          // script branch after this block. If the Parent property is absent, both branches are
          // skipped and the command returns Failed.
          var parentValue = analyticalModel.GetIntProperty("Parent");
          if (parentValue.HasValue)
          {
            ElementId parentId = new ElementId(parentValue.Value);
            var parentElement = document.GetElement(parentId);
            if (parentElement != null && parentElement.IsValidObject)
            {
              //-----------------------------------------------------------------------
              // Делаем установку сервиса перед пересозданием аналитической модели
              Alviria.Revit.Analysis.FireModelParameters fireParams = analyticalModel.GetParameters();
              // The classifier is set up only when parameters come from a file and a mapping file
              // name is given; the same condition gates Release further down, so setup and
              // teardown stay paired.
              if (fireParams.CalculationParametersType == CalculationParametersType.CPT_FILE)
              {
                if (!string.IsNullOrEmpty(fireParams.TextMapping))
                {
                  try
                  {
                    MappingService mappingService = ServiceProvider.Instance.GetService<MappingService>();

                    var classificatorFilename = fireParams.TextMapping;
                    // Priority "1" is used both to load and to activate, so the classifier loaded
                    // here is the one made active.
                    var autoSelectRuleString = "comment";
                    var autoSelectValueString = "test";
                    var priority = "1";

                    string appFunctionality = Alviria.Revit.Ixnotec.MainCfg.Instance.MappingFolder;
                    // Failure of Initialize or of loading, and any exception (which is only
                    // logged), leave no classifier active; the rebuild still continues.
                    if (mappingService.Initialize(appFunctionality, "IxnotecPlugin"))
                    {
                      bool res = mappingService.LoadClassificatorFile(priority, autoSelectValueString, autoSelectRuleString, classificatorFilename);
                      if (res)
                        mappingService.ActivateClassificator(priority);
                    }
                  }
                  catch (Exception ex)
                  {
                    Alviria.Revit.Ixnotec.Debug.Logger.Instance.Print(ex.Message);
                  }
                }
              }

              //-----------------------------------------------------------------------

              analyticalModel.Clear();

              //-----------------------------------------------------------------------
              // Активируем родительский вид
              uiApp.ActiveUIDocument.ActiveView = (View)parentElement;

              //------------------------------------------------------
              analyticalModel.CreateAnalyticalObjects();

              // These steps run with the parent view active, since the switch happens just before
              // CreateAnalyticalObjects.
              analyticalModel.HideObjectsFromAnotherViews();

              //------------------------------------------------------

              // Plug-in custom logic

              Alviria.Revit.Ixnotec.FlatText.IxnotecModel ixnotec = Alviria.Revit.Ixnotec.FlatText.IxnotecModel.Create();
              // Initialize reads the regenerated analytical model into the flat-text model; if it
              // fails the command stops with Failed.
              if (!ixnotec.Initialize(analyticalModel, false))
              {
                if (fireParams.CalculationParametersType == CalculationParametersType.CPT_FILE && !string.IsNullOrEmpty(fireParams.TextMapping))
                {
                  try
                  {
                    ServiceProvider.Instance.GetService<MappingService>().Release();
                  }
                  catch (Exception ex)
                  {
                    Alviria.Revit.Ixnotec.Debug.Logger.Instance.Print(ex.Message);
                  }
                }
                return Result.Failed;
              }

              // The analytical view becomes active once Initialize has read the doors and windows visible in the parent view.
              analyticalModel.Activate(uiApp);

              // Four description lines are appended in this order: creator with build version,
              // project title, creation time in the current culture's default format, and the
              // representation's title.
              ixnotec.Info.AppendDescriptionString(
                string.Format(
                  "{0}: {1} {2}",
                  StringConstants.FLAT_TEXT_MODEL_INFO_CREATED_BY,
                  StringConstants.APPLICATION_NAME,
                  ZenveRix.Ixnotec.Plugin_Ixnotec.BuildVersion
                )
              );

              ixnotec.Info.AppendDescriptionString(
                string.Format(
                  "{0}: {1}",
                  StringConstants.FLAT_TEXT_MODEL_INFO_PROJECT_TITLE,
                  uiApp.ActiveUIDocument.Document.Title
                )
              );

              ixnotec.Info.AppendDescriptionString(
                string.Format(
                  "{0}: {1}",
                  StringConstants.FLAT_TEXT_MODEL_INFO_CREATION_DATETIME,
                  System.DateTime.Now.ToString()
                )
              );

              ixnotec.Info.AppendDescriptionString(
                string.Format(
                  "{0}: {1}",
                  StringConstants.FLAT_TEXT_MODEL_INFO_MODEL_TITLE,
                  analyticalModel.Representation.Title
                )
              );

              // UpdateLKID runs before the session is created below, so the session is keyed by
              // the new LKID.
              ixnotec.UpdateLKID();

              // The analytical model is cleared again once ixnotec has captured it; the
              // transaction below recreates the objects from ixnotec's collections.
              analyticalModel.Clear();

              // One transaction covers the groups and every converted object, with
              // CreateAnalyticalGroups run ahead of all ToRevitObject calls.
              Transaction transaction = new Transaction(document, "ObjectsCreation");
              transaction.Start();
              {
                analyticalModel.CreateAnalyticalGroups();

                // Passes get the doors geometry option, and both vertical and horizontal vents get
                // the windows option; stairs, compartments and railings take only the model. Only
                // dictionary values are used.
                foreach (var pair in ixnotec.Passes.Items)
                {
                  var pass = pair.Value;
                  pass.ToRevitObject(analyticalModel, fireParams.UnusualDoorsGeometry);
                }

                foreach (var pair in ixnotec.VentsV.Items)
                {
                  var vent = pair.Value;
                  vent.ToRevitObject(analyticalModel, fireParams.UnusualWindowsGeometry);
                }

                foreach (var pair in ixnotec.VentsH.Items)
                {
                  var vent = pair.Value;
                  vent.ToRevitObject(analyticalModel, fireParams.UnusualWindowsGeometry);
                }

                foreach (var pair in ixnotec.Stairs.Items)
                {
                  var stair = pair.Value;
                  stair.ToRevitObject(analyticalModel);
                }

                foreach (var pair in ixnotec.Comps.Items)
                {
                  var comp = pair.Value;
                  comp.ToRevitObject(analyticalModel);
                }

                foreach (var pair in ixnotec.Railings.Items)
                {
                  var railing = pair.Value;
                  railing.ToRevitObject(analyticalModel);
                }
              }
              transaction.Commit();

              {
                // A second transaction creates the property object and crop box after the objects
                // transaction has committed; its property element is fetched again below and
                // handed to ixnotec.
                Transaction propertyTransaction = new Transaction(document, "PropertyObjectCreation");
                propertyTransaction.Start();
                analyticalModel.CreatePropertyObject();
                analyticalModel.CreateCropBoxObject(5.0, 5.0, 5.0);
                analyticalModel.GetModelPropertyElement();
                propertyTransaction.Commit();
              }

              ixnotec.saveToModelPropertyObject(analyticalModel.GetModelPropertyElement());

              analyticalModel.HideAnalyticalObjectsInAnotherViews();

              //-----------------------------------------------------------------------
              // Сбрасываем сервис после пересоздания аналитической модели
              if (fireParams.CalculationParametersType == CalculationParametersType.CPT_FILE)
              {
                // Same condition as the setup above; release errors are logged, not thrown.
                if (!string.IsNullOrEmpty(fireParams.TextMapping))
                {
                  try
                  {
                    MappingService mappingService = ServiceProvider.Instance.GetService<MappingService>();
                    mappingService.Release();
                  }
                  catch (Exception ex)
                  {
                    Alviria.Revit.Ixnotec.Debug.Logger.Instance.Print(ex.Message);
                  }
                }
              }

              //
              // Добавляем объекты, созданные плагином, в группу со ссылками на кейсы.
              //
              Transaction transactionGroup = new Transaction(
                document,
                string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_CREATION)
              );
              // The session is created and selected inside one transaction named after the
              // application; the number CreateSession returns is passed back with the same LKID to
              // select the new session.
              transactionGroup.Start();

              int sessionCount = Alviria.Revit.Sessions.SessionManager.Instance.CreateSession(
                document,
                ixnotec.LKID,
                StringConstants.APPLICATION_NAME,
                Alviria.Revit.Sessions.SessionDataStoringType.SDST_PROJECT
              );
              Alviria.Revit.Sessions.SessionManager.Instance.SelectSession(ixnotec.LKID, sessionCount);

              transactionGroup.Commit();

              return Result.Succeeded;
            }
            //-----------------------------------------------------------------------

            analyticalModel.Clear();

            //-----------------------------------------------------------------------
            {
              // Fallback when Parent points to a missing or invalid element: the model is cleared,
              // then the script named by Script, if any, runs with ScriptKeys passed on as its
              // keys variable.
              string script = analyticalModel.GetStringProperty("Script");
              // Пробуем запустить скрипт
              string scriptKeys = analyticalModel.GetStringProperty("ScriptKeys");

              if (!string.IsNullOrEmpty(script))
              {
                string preprocessorDir = Alviria.Revit.Ixnotec.MainCfg.Instance.PreprocessorFolder;
                if (System.IO.Directory.Exists(preprocessorDir))
                {
                  // Path.Combine returns a rooted script value unchanged, and a value with ..
                  // segments can leave the folder; IsInsideFolder resolves both before the file
                  // check.
                  string scriptPath = System.IO.Path.Combine(preprocessorDir, script);
                  if (IsInsideFolder(preprocessorDir, scriptPath) && System.IO.File.Exists(scriptPath))
                  {
                    Alviria.Revit.Ixnotec.PythonScriptExecutor exe = new Alviria.Revit.Ixnotec.PythonScriptExecutor();
                    // The script's mapped result becomes the command result; no rebuild happens in
                    // this branch.
                    Result res = exe.Execute(uiApp, ZenveRix.Ixnotec.Plugin_Ixnotec.ControlledApplication, scriptPath, scriptKeys);
                    GC.KeepAlive(this);

                    return res;
                  }
                }
              }
              //-----------------------------------------------------------------------          
            }
          }
        }
      }

      // Reached when the view is not analytical, the model is invalid, Parent is missing, or the
      // script is empty, absent or outside the preprocessor folder.
      return Result.Failed;
    }

    /// <summary>
    /// Both paths are made absolute and the base gets a trailing separator, so the prefix test
    /// matches whole folder names, ignoring case. Example: folder C:\pre gives prefix C:\pre\, so
    /// C:\pre\a.py is true, C:\prefix\a.py is false, and C:\pre\..\x.py resolves to C:\x.py and is
    /// false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
      string basePath = System.IO.Path.GetFullPath(folder);
      if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
        basePath += System.IO.Path.DirectorySeparatorChar;
      string fullPath = System.IO.Path.GetFullPath(path);
      return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }
  } // class UpdateCommand

  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class UpdateCommandAvail : IExternalCommandAvailability
  {
    static public string FullClassName
    {
      get
      {
        string nameSpace = typeof(UpdateCommandAvail).Namespace;
        string className = typeof(UpdateCommandAvail).Name;
        return string.Format("{0}.{1}", nameSpace, className);
      }
    }

    /// <summary>
    /// Enabled only for an open document whose active view is exactly View3D and whose TypeId
    /// property equals FIRE_ANALYTICAL_MODEL_TYPE_ID; a view without that property yields no value
    /// and false.
    /// </summary>
    public virtual bool IsCommandAvailable(
      UIApplication uiApp,
      CategorySet selectedCategories
    )
    {
      if (uiApp.ActiveUIDocument == null) return false;
      if (uiApp.ActiveUIDocument.ActiveView == null) return false;
      // GetType is compared for equality, so a type derived from View3D would not pass.
      if (uiApp.ActiveUIDocument.ActiveView.GetType() !=
          typeof(Autodesk.Revit.DB.View3D)) return false;

      string typeProp = "TypeId";

      var val = Alviria.Revit.Analysis.AnalyticalModel.GetIntProperty(
        uiApp.ActiveUIDocument.Document.ActiveView,
        typeProp
      );

      if (val.HasValue)
      {
        if (val.Value == FireAnalyticalModel.FIRE_ANALYTICAL_MODEL_TYPE_ID)
        {
          return true;
        }
      }

      return false;
    }
  } // UpdateCommandAvail
} // namespace ZenveRix.IxnotecPlugin.Commands
