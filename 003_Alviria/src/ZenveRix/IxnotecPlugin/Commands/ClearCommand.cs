/*
 * Supplies the ribbon metadata for the clear command: a button code, a localized title and
 * tooltip, and small and large icon paths relative to the add-in folder.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Windows.Threading;
using System.Reflection;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;


namespace ZenveRix.IxnotecPlugin.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]

    // Make this public so it can be called via reflection.
    public partial class ClearCommand : IExternalCommand
    {

        public static string Code { get { return "5"; } }
        public static string Title { get { return StringConstants.RIBBON_BUTTON_CLEAR_TITLE; } }
        public static string Tooltip { get { return StringConstants.RIBBON_BUTTON_CLEAR_TOOLTIP; } }
        public static string SmallIconRelativePath { get { return @"Ico\clear-S.png"; } }
        public static string LargeIconRelativePath { get { return @"Ico\clear-L.png"; } }


        /// <summary>
        /// At run time this resolves to ZenveRix.IxnotecPlugin.Commands.ClearCommand, the fully
        /// qualified name a ribbon button uses to locate the command class.
        /// </summary>
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";

    }
}
