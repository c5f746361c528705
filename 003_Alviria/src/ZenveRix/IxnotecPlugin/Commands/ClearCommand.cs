/*
 * The clear command: it deletes the analytical objects whose target view was deleted. It also
 * supplies the ribbon metadata: a button code, a localized title and tooltip, and small and large
 * icon paths relative to the add-in folder.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit.Services;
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

        /// <summary>
        /// Deletes every analytical DirectShape whose TargetView no longer exists, in one
        /// transaction, and reports how many were removed.
        /// </summary>
        public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
        {
            if (_CommandData.Application.ActiveUIDocument == null)
                return Result.Failed;
            Document document = _CommandData.Application.ActiveUIDocument.Document;

            List<ElementId> orphans = new List<ElementId>();
            using (var collector = new FilteredElementCollector(document))
            {
                foreach (Element element in collector.OfClass(typeof(DirectShape)).OfCategory(AnalyticalModelElementBase.AnalyticalObjectsBuiltInCategory))
                {
                    int? targetView = AnalyticalModelElementBase.GetIntProperty(element, "TargetView");
                    if (targetView.HasValue && document.GetElement(new ElementId(targetView.Value)) == null)
                        orphans.Add(element.Id);
                }
            }

            if (orphans.Count > 0)
            {
                Transaction transaction = new Transaction(document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CLEAR_UNUSING_ANALYTICAL_ELEMENTS));
                transaction.Start();
                document.Delete(orphans);
                transaction.Commit();
            }

            ServiceProvider.Instance.GetService<MessageService>().ShowMessage(string.Format("{0}: {1}", StringConstants.MESSAGES_ANALYTICAL_MODEL_CLEAR_COMPLETE, orphans.Count));
            return Result.Succeeded;
        }

    }
}
