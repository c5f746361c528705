/*
 * Starts creation of the fire analysis model from the ribbon by raising an external event instead
 * of doing the work inside the command. Execute fetches the model-creation handler from the shared
 * ExternalEventService, records the model-creation request on it and raises its event, so the work
 * runs later when Revit invokes the handler.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;

namespace ZenveRix.IxnotecPlugin.Commands
{

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateCommand : IExternalCommand
    {
        public static string Code { get { return "1"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_CREATE_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_CREATE_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\create-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\create-L.png"; } }

        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            ModelCreationExternalEventHandler _eventhandler = ExternalEventService.Instance.GetEventHandler<ModelCreationExternalEventHandler>();
            // If no handler is registered, the command does nothing and still reports success, so
            // Revit shows no error.
            if (_eventhandler != null)
            {
                // The request is set before Raise so the handler knows which action to perform
                // when it runs.
                _eventhandler.Request.Make((int)ModelCreationExternalEventHandler.RequestIds.CreateModel);
                _eventhandler.Event.Raise();
            }
            return Result.Succeeded;
        }
    }
}
