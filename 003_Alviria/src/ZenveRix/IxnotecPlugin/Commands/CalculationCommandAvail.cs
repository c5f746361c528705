/*
 * Enables the calculation command whenever a document is open in the UI, whatever the active view
 * or selected categories.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit;

namespace ZenveRix.IxnotecPlugin.Commands
{
    //Command availability handler

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CalculationCommandAvail : IExternalCommandAvailability
    {
        /// <summary>
        /// Reflection builds the namespace-qualified name, here
        /// ZenveRix.IxnotecPlugin.Commands.CalculationCommandAvail, which is the form a ribbon
        /// button needs to name its availability class.
        /// </summary>
        public static string FullClassName { get { return $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}"; } }

        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            return (uiApp.ActiveUIDocument != null);
        }
    }
}
