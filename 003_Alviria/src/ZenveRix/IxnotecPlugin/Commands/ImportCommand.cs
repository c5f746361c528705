/*
 * Imports a flat-text model file into a new analytical view. Execute posts the import request to
 * the pane request handler and raises its event; the handler asks for the file and runs
 * FlatTextImporter when Revit invokes it.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;

namespace ZenveRix.IxnotecPlugin.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ImportCommand : IExternalCommand
    {
        public static string Code { get { return "6"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_IMPORT_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_IMPORT_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\import-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\import-L.png"; } }

        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            DockableManagePaneRequestHandler _eventhandler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
            if (_eventhandler != null)
            {
                _eventhandler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ImportGeometry);
                _eventhandler.Event.Raise();
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Enabled for an open project document; the import makes its own view.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ImportCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            if (uiApp.ActiveUIDocument == null) return false;
            return !uiApp.ActiveUIDocument.Document.IsFamilyDocument;
        }
    }
}
