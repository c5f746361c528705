/*
 * Shows the Properties pane: the group tree and properties of the model in the active analytical
 * view, with its export buttons. The pane is refilled from the active view.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Ixnotec;

namespace ZenveRix.IxnotecPlugin.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class PropertiesCommand : IExternalCommand
    {
        public static string Code { get { return "3"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_PROPERTIES_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_PROPERTIES_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\properties-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\properties-L.png"; } }

        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            // Notify asks the pane handler to refill the pane from the active view.
            _CommandData.Application.GetDockablePane(ManagePanelHolder.Instance.Properties.PaneGUID).Show();
            ManagePanelHolder.Instance.Properties.Notify();
            return Result.Succeeded;
        }
    }

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class PropertiesCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            return (uiApp.ActiveUIDocument != null);
        }
    }
}
