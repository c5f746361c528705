/*
 * Shows the Calculation pane and asks the pane request handler to refill its list of calculation
 * sessions for the model in the active view.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec;

namespace ZenveRix.IxnotecPlugin.Commands
{
    /// <summary>
    /// With manual transaction mode Revit opens none for this command; any model change happens in
    /// the request handler.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CalculationCommand : IExternalCommand
    {
        /// <summary>
        /// Static ribbon data: code, title, tooltip and relative icon paths, readable without an
        /// instance.
        /// </summary>
        public static string Code { get { return "8"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_CALCULATION_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_CALCULATION_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\calc-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\calc-L.png"; } }

        /// <summary>
        /// DeclaringType resolves to this class, giving its namespace-qualified name.
        /// </summary>
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            // Shown before the handler lookup, so the pane still opens when no handler is
            // registered.
            _CommandData.Application.GetDockablePane(ManagePanelHolder.Instance.Calculation.PaneGUID).Show();

            // A null result skips the refresh; the command still succeeds.
            DockableManagePaneRequestHandler _eventhandler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
            if (_eventhandler != null)
            {
                // The request id must be stored before Raise, because Revit runs the handler
                // later, after this command returns.
                _eventhandler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.UpdateCasesList);
                _eventhandler.Event.Raise();
            }
            return Result.Succeeded;
        }
    }
}
