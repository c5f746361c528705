/*
 * Keeps the clear command enabled in every context, including when no document is open, because it
 * never looks at the application or the selection.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Reflection;

namespace ZenveRix.IxnotecPlugin.Commands
{
    //Command availability handler, optional. You only need to define it if you
    //want to make the commands availabe only  under certain context. And this 
    //context can be captured either by uiapplication, or by selected elements
    //for more information, see 
    //http://thebuildingcoder.typepad.com/blog/2015/01/implementing-nine-ribbon-buttons.html#13

    //define a command availability class implementing IExternalCommandAvailability
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ClearCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";


        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            // Unlike the create and calculation handlers, this one consults neither the active
            // document nor the selected categories, so Revit never greys out the button.
            return true;
        }
    }
}
