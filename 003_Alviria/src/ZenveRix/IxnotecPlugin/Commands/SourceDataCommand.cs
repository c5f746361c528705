/*
 * Shows the Source data pane, which loads and displays the source data results of the model.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Ixnotec;

namespace ZenveRix.IxnotecPlugin.Commands
{
    /// <summary>
    /// Manual mode: Revit opens no transaction, and none is used, because the command only displays
    /// a pane.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class SourceDataCommand : IExternalCommand
    {
        /// <summary>
        /// Static ribbon metadata, readable without instantiating the command.
        /// </summary>
        public static string Code { get { return "12"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_SOURCE_DATA_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_SOURCE_DATA_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\source-data-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\source-data-L.png"; } }

        /// <summary>
        /// Uses the declaring type of the getter, yielding the namespace-qualified name of
        /// SourceDataCommand.
        /// </summary>
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        /// <summary>
        /// Unlike CalculationCommand, no request is posted to the pane handler.
        /// </summary>
        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            // The pane fills itself from the active view; showing it is all the command does.
            _CommandData.Application.GetDockablePane(ManagePanelHolder.Instance.SourceData.PaneGUID).Show();
            return Result.Succeeded;
        }
    }

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class SourceDataCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        /// <summary>
        /// Any active document enables the button; neither the view type nor whether it is a family
        /// document is checked.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            return (uiApp.ActiveUIDocument != null);
        }
    }
}
