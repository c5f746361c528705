/*
 * Shows the Preprocessor pane, where a script of the preprocessor folder is picked and run with
 * its keys.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Ixnotec;

namespace ZenveRix.IxnotecPlugin.Commands
{
    /// <summary>
    /// Manual mode: Revit starts no transaction, and this command needs none, since it only shows a
    /// pane.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class PreprocessorCommand : IExternalCommand
    {
        /// <summary>
        /// Static ribbon data (code, title, tooltip, icon paths) that can be read without creating
        /// the command.
        /// </summary>
        public static string Code { get { return "11"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_PREPROCESSOR_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_PREPROCESSOR_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\preproc-24.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\preproc-32.png"; } }

        /// <summary>
        /// Built from the declaring type, giving the namespace-qualified name of
        /// PreprocessorCommand.
        /// </summary>
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            // The pane fills itself from the active view; showing it is all the command does.
            _CommandData.Application.GetDockablePane(ManagePanelHolder.Instance.Preprocessor.PaneGUID).Show();
            // Succeeds unconditionally; nothing is requested from the pane's handler.
            return Result.Succeeded;
        }
    }

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class PreprocessorCommandAvail : IExternalCommandAvailability
    {
        /// <summary>
        /// Gives the namespace-qualified name of the availability class, built the same way as for
        /// the command.
        /// </summary>
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            // Enabled whenever a document is active, whatever the view or document kind;
            // ImportCommandAvail additionally rejects family documents.
            return (uiApp.ActiveUIDocument != null);
        }
    }
}
