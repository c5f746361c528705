/*
 * Enables model creation only when the active view is a plain 3D view that is not itself an
 * analytical view. Analytical views are detected by probing the view for a TypeId integer property
 * through AnalyticalModel.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Reflection;
using Autodesk.Revit.DB.Analysis;
using Alviria.Revit.Analysis;

namespace ZenveRix.IxnotecPlugin.Commands
{
    //define a command availability class implementing IExternalCommandAvailability
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateCommandAvail : IExternalCommandAvailability
    {
        public static string FullClassName => $"{MethodBase.GetCurrentMethod().DeclaringType.Namespace}.{MethodBase.GetCurrentMethod().DeclaringType.Name}";


        public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
        {
            //1. check if active view is  3D view:
            if (uiApp.ActiveUIDocument == null) return false;
            // Each null check returns false before the next dereference, so having no open
            // document or no active view simply disables the button.
            if (uiApp.ActiveUIDocument.ActiveView == null) return false;
            var t = typeof(View3D);
            // This compares exact runtime types, so only a view whose type is exactly View3D
            // passes; plans, sections and sheets are rejected.
            if (uiApp.ActiveUIDocument.ActiveView.GetType() != t) return false;
            //2. check if acitve view is not an analytic view: 
            //VolumeCalculationType isnt relyable for this because it is also set for views which arent analytic views
            string analyticalType_propertyName = "TypeId";
            var activeAnalyticalView = AnalyticalModel.GetIntProperty(uiApp.ActiveUIDocument.Document.ActiveView, analyticalType_propertyName);
            // A null result means the view carries no TypeId value and is taken as an ordinary 3D
            // view. Any value, even zero, marks an analytical view and disables the command.
            if (activeAnalyticalView == null) return true;
            return false;
        }
    }
}
