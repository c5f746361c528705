/*
 * Builds fire analytical models in the Revit document. CreateModel converts the active plain 3D
 * view into a flat-text IxnotecModel, converts that into a FireAnalyticalModel view, activates it
 * and opens a session. UpdateModel works on an active analytical 3D view. If the stored parent
 * view still exists, it calls Rebuild, which recreates objects from the parent, builds a new
 * flat-text model from them, writes Revit objects and a property object in two transactions, and
 * opens a session. If the parent is gone, UpdateModel clears the model and runs its stored script.
 * AppendDescription must run before OpenSession on both paths, because it sets the LKID that the
 * session is keyed on.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit.Converters;
using Alviria.Revit.Dialogs;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Sessions;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    public partial class ModelCreationExternalEventHandler
    {
        /// <summary>
        /// 5000: turns the active plain 3D view into a flat-text model and a fire analytical view
        /// (tolerances of MainCfg) with the converter, while the progress dialog shows its stages.
        /// </summary>
        private void CreateModel(UIApplication uiapp)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            View3D view = document.ActiveView as View3D;
            // Analytical views and views that are not 3D are skipped silently, so a model is only
            // created from a plain 3D view.
            if (view == null || AnalyticalModel.IsAnalytical(view))
                return;

            MainCfg cfg = MainCfg.Instance;
            FireModelParameters parameters = new FireModelParameters();
            parameters.ParentViewId = view.Id;
            // SubTypeId is read from the freshly created parameters object, so the name is built
            // from its default value.
            parameters.Name = FireAnalyticalModel.CreateViewName(view, parameters.SubTypeId);
            parameters.IgnoreUnplacedRooms = cfg.IgnoreUnplacedRooms;
            parameters.IgnoreUnboundedRooms = cfg.IgnoreUnboundedRooms;
            parameters.RoomsIntersectionAreaTolerance = cfg.RoomAreaIntersectionTolerance;
            parameters.RoomsIntersectionVolumeTolerance = cfg.RoomVolumeIntersectionTolerance;
            parameters.OpeningsTolerance = cfg.DoorsMagneticTolerance;
            parameters.StairsTolerance = cfg.StairsMagneticTolerance;
            parameters.CreationPhaseId = view.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId().IntegerValue;

            // The dialog is shown modelessly. Its progress provider feeds both conversion stages,
            // and it is closed whether or not a model was produced.
            ModelCreationProgressDialog dialog = new ModelCreationProgressDialog(0);
            dialog.Show();
            RevitToFlatTextConverter converter = new RevitToFlatTextConverter(document);
            IxnotecModel ixnotec = converter.Convert(view, dialog.GetProgressProvider());
            // A null result means the first conversion produced no model, so no view is created
            // and no session is opened.
            if (ixnotec != null)
            {
                // The description and LKID are set before the second conversion and before
                // OpenSession, which creates and selects the session by the model's LKID.
                AppendDescription(ixnotec, document, parameters.Name);
                FireAnalyticalModel model = converter.Convert(ixnotec, parameters, dialog.GetProgressProvider());
                model.Activate(uiapp);
                OpenSession(document, ixnotec);
            }
            dialog.Close();
            // Keeps this handler reachable until the end of the method. It has no other effect.
            GC.KeepAlive(this);
        }

        // The description lines of a new flat-text model and its new LKID.
        private static void AppendDescription(IxnotecModel ixnotec, Document document, string title)
        {
            // Appends four lines in a fixed order: creator with build version, project title,
            // creation time in the current culture's default format, and model title.
            ixnotec.Info.AppendDescriptionString(string.Format("{0}: {1} {2}", StringConstants.FLAT_TEXT_MODEL_INFO_CREATED_BY, StringConstants.APPLICATION_NAME, ZenveRix.Ixnotec.Plugin_Ixnotec.BuildVersion));
            ixnotec.Info.AppendDescriptionString(string.Format("{0}: {1}", StringConstants.FLAT_TEXT_MODEL_INFO_PROJECT_TITLE, document.Title));
            ixnotec.Info.AppendDescriptionString(string.Format("{0}: {1}", StringConstants.FLAT_TEXT_MODEL_INFO_CREATION_DATETIME, DateTime.Now.ToString()));
            ixnotec.Info.AppendDescriptionString(string.Format("{0}: {1}", StringConstants.FLAT_TEXT_MODEL_INFO_MODEL_TITLE, title));
            // This must follow the appends, because OpenSession reads the LKID afterwards.
            ixnotec.UpdateLKID();
        }

        // Opens the model's session and selects it.
        private static void OpenSession(Document document, IxnotecModel ixnotec)
        {
            // Session creation and selection share one transaction and commit together.
            Transaction transaction = new Transaction(document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_CREATION));
            transaction.Start();
            int sessionId = SessionManager.Instance.CreateSession(document, ixnotec.LKID, StringConstants.APPLICATION_NAME, SessionDataStoringType.SDST_PROJECT);
            SessionManager.Instance.SelectSession(ixnotec.LKID, sessionId);
            transaction.Commit();
        }

        /// <summary>
        /// 5001: rebuilds the model of the active analytical view from its parent view; when the
        /// parent is gone, runs the model's script from the preprocessor folder instead.
        /// </summary>
        private void UpdateModel(UIApplication uiapp)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            // Only an analytical 3D view is handled. Any other active view returns without action.
            if (!AnalyticalModel.IsAnalytical(document.ActiveView) || !(document.ActiveView is View3D))
                return;
            FireAnalyticalModel model = new FireAnalyticalModel((View3D)document.ActiveView);
            // The parent view id is a stored integer property. Without it, or when the model is
            // invalid, nothing happens.
            int? parentId = model.GetIntProperty("Parent");
            if (!model.IsValid() || !parentId.HasValue)
                return;

            // A deleted parent makes GetElement return null, which selects the script path below.
            View parent = document.GetElement(new ElementId(parentId.Value)) as View;
            if (parent != null && parent.IsValidObject)
            {
                Rebuild(uiapp, model, parent);
                return;
            }

            // The model's objects are cleared before the script lookup, even when no script is
            // found afterwards.
            model.Clear();
            string script = model.GetStringProperty("Script");
            string folder = MainCfg.Instance.PreprocessorFolder;
            if (!string.IsNullOrEmpty(script) && Directory.Exists(folder))
            {
                // The path is normalised and must stay inside the preprocessor folder, compared
                // without case. With folder pre, the script a.py resolves to pre\a.py and runs,
                // while ..\b.py resolves outside the folder and is skipped.
                string path = Path.GetFullPath(Path.Combine(folder, script));
                if (path.StartsWith(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) && File.Exists(path))
                    new PythonScriptExecutor().Execute(uiapp, ZenveRix.Ixnotec.Plugin_Ixnotec.ControlledApplication, path, model.GetStringProperty("ScriptKeys"));
            }
        }

        /// <summary>
        /// Builds the analytical objects from the parent view, turns them into the flat-text model,
        /// recreates its objects, stores the model on the property object and opens a session.
        /// </summary>
        private void Rebuild(UIApplication uiapp, FireAnalyticalModel model, View parent)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            FireModelParameters fireParams = model.GetParameters();
            // Mapping applies only to file-based calculation parameters with non-empty mapping
            // text.
            bool mapping = fireParams.CalculationParametersType == CalculationParametersType.CPT_FILE && !string.IsNullOrEmpty(fireParams.TextMapping);
            MappingService mappingService = ServiceProvider.Instance.GetService<MappingService>();
            // The classificator is activated only if both initialization and loading succeed. The
            // later Release calls depend on the mapping flag alone.
            if (mapping && mappingService.Initialize(MainCfg.Instance.MappingFolder, "IxnotecPlugin")
                && mappingService.LoadClassificatorFile("1", "test", "comment", fireParams.TextMapping))
                mappingService.ActivateClassificator("1");

            model.Clear();
            // The parent view is made active before CreateAnalyticalObjects runs. The analytical
            // view becomes active again through model.Activate once the flat-text model is built.
            uiapp.ActiveUIDocument.ActiveView = parent;
            model.CreateAnalyticalObjects();
            model.HideObjectsFromAnotherViews();

            IxnotecModel ixnotec = IxnotecModel.Create();
            // If Initialize fails, the method returns with the model cleared and the parent view
            // still active.
            if (!ixnotec.Initialize(model, false))
            {
                if (mapping)
                    mappingService.Release();
                return;
            }
            model.Activate(uiapp);
            AppendDescription(ixnotec, document, model.Representation.Title);
            // Removes the objects created from the parent before the flat-text items are written
            // back as Revit objects below.
            model.Clear();

            Transaction transaction = new Transaction(document, "ObjectsCreation");
            transaction.Start();
            model.CreateAnalyticalGroups();
            // Doors and both vent kinds take a geometry flag from the parameters. Stairs,
            // compartments and railings are written without one.
            foreach (var pair in ixnotec.Passes.Items) pair.Value.ToRevitObject(model, fireParams.UnusualDoorsGeometry);
            foreach (var pair in ixnotec.VentsV.Items) pair.Value.ToRevitObject(model, fireParams.UnusualWindowsGeometry);
            foreach (var pair in ixnotec.VentsH.Items) pair.Value.ToRevitObject(model, fireParams.UnusualWindowsGeometry);
            foreach (var pair in ixnotec.Stairs.Items) pair.Value.ToRevitObject(model);
            foreach (var pair in ixnotec.Comps.Items) pair.Value.ToRevitObject(model);
            foreach (var pair in ixnotec.Railings.Items) pair.Value.ToRevitObject(model);
            transaction.Commit();

            // The property object gets its own transaction, which starts after the objects
            // transaction has committed.
            transaction = new Transaction(document, "PropertyObjectCreation");
            transaction.Start();
            model.CreatePropertyObject();
            model.CreateCropBoxObject(5.0, 5.0, 5.0);
            transaction.Commit();

            // Runs after CreatePropertyObject has committed, so the property element it is saved
            // to exists.
            ixnotec.saveToModelPropertyObject(model.GetModelPropertyElement());
            model.HideAnalyticalObjectsInAnotherViews();
            if (mapping)
                mappingService.Release();

            // The session is opened last, after the mapping has been released.
            OpenSession(document, ixnotec);
            GC.KeepAlive(this);
        }
    }
}
