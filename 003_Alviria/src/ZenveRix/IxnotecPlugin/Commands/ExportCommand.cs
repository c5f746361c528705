/*
 * Defines the export ribbon command and its availability check. Execute stamps the document with
 * an identifier storage element, updating it if one exists and creating it otherwise. Because
 * TransactionMode.Manual is used, each change runs in a transaction the command opens itself. It
 * then posts request 1001 to an export external-event handler and raises the event, so the export
 * runs later in Revit's API context instead of inside the command. ExportCommandAvail enables the
 * button only in 3D views whose TypeId marks a fire analytical model.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Utils;
using System.Runtime.CompilerServices;

namespace ZenveRix.IxnotecPlugin.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ExportCommand : IExternalCommand
    {
        public static string Code { get { return "4"; } }

        public static string Title { get { return StringConstants.RIBBON_BUTTON_EXPORT_TITLE; } }

        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_EXPORT_TOOLTIP; } }

        public static string SmallIconRelativePath { get { return @"Ico\export-S.png"; } }

        public static string LargeIconRelativePath { get { return @"Ico\export-L.png"; } }

        /// <summary>
        /// This builds "namespace.type", for example "ZenveRix.IxnotecPlugin.Commands.ExportCommand",
        /// which is the full class name form Revit uses to bind a ribbon button to its command.
        /// </summary>
        public static string FullClassName { get { return string.Format("{0}.{1}", typeof(ExportCommand).Namespace, typeof(ExportCommand).Name); } }

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            Document document = _CommandData.Application.ActiveUIDocument.Document;

            DataStorage documentGuidElement = GuidUtils.GetDocumentGuidElement(document);
            // Both branches write to the document, so each one is wrapped in its own transaction,
            // committed before the export is requested.
            if (documentGuidElement != null)
            {
                Transaction t = new Transaction(document, "ALVIRIA:Ixnotec - Обновление идентификатора проекта");
                t.Start();
                GuidUtils.UpdateDocumentGuidElement(document);
                t.Commit();
            }
            else
            {
                Transaction t = new Transaction(document, "ALVIRIA:Ixnotec - Обновление идентификатора проекта");
                t.Start();
                GuidUtils.CreateDocumentGuidElement(document);
                t.Commit();
            }

            ExportExternalEventHandler handler = null;
            handler = ExternalEventService.Instance.GetEventHandler<ExportExternalEventHandler>();
            // If no handler is registered, the export is skipped silently and the command still
            // reports success.
            if (handler != null)
            {
                handler.Request.Make((int)ExportExternalEventHandler.RequestIds.ExportAsFolder, null);
                handler.Event.Raise();
            }

            // Success here only means the event was raised. Revit runs the external event
            // afterwards, so the export has not happened yet at this point.
            return Result.Succeeded;
        }
    }

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ExportCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName { get { return string.Format("{0}.{1}", typeof(ExportCommandAvail).Namespace, typeof(ExportCommandAvail).Name); } }

        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            // With no open document, for example on the start page, the button is disabled.
            if (uiApp.ActiveUIDocument == null)
                return false;

            View activeView = uiApp.ActiveUIDocument.ActiveView;
            if (activeView == null)
                return false;
            
            // This is an exact type comparison, so only views whose runtime type is View3D itself
            // pass.
            if (activeView.GetType() == typeof(View3D))
            {
                string propertyName = "TypeId";
                int? typeId = Alviria.Revit.Analysis.AnalyticalModel.GetIntProperty(uiApp.ActiveUIDocument.Document.ActiveView,propertyName);
                // When the property is missing, typeId is null and the check fails, so the command
                // stays disabled.
                if (typeId.HasValue && typeId == Alviria.Revit.Analysis.FireAnalyticalModel.FIRE_ANALYTICAL_MODEL_TYPE_ID)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
