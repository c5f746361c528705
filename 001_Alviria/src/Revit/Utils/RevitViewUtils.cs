/*
 * Finds or creates named 3D views. CreateRevitView3D first looks the name up with FindViewByName,
 * and only when nothing matches does it create an isometric view of the type that
 * Get3dViewFamilyType returns.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Utils
{
    class RevitViewUtils
    {
        public static View3D FindViewByName(Document document, string viewName)
        {
            // Search for a view to match viewName:
            foreach (View3D exisitingView in new FilteredElementCollector(document).OfClass(typeof(View3D)).ToElements())
            {
                // The comparison is exact and case-sensitive, and the first match in collector
                // order wins.
                if (exisitingView.Name == viewName)
                {
                    return exisitingView;
                }
            }
            return null;
        }

        public static View3D CreateRevitView3D(Document document, string viewName)
        {
            // A null or empty name is replaced, so lookup and naming always use a real name.
            if (string.IsNullOrEmpty(viewName))
            {
                viewName = "Default";
            }

            View3D thisView = FindViewByName(document, viewName);
            // Creating the view changes the document, so the caller needs an open transaction. If
            // no 3D view type exists, the result stays null.
            if (null == thisView)
            {
                ViewFamilyType viewFamilyType = Get3dViewFamilyType(document);
                if (null != viewFamilyType)
                {
                    thisView = View3D.CreateIsometric(document, viewFamilyType.Id);

                    // These settings apply only to a newly created view. A view found by name is
                    // returned as it is.
                    thisView.Name = viewName;
                    thisView.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set((int)(ViewDetailLevel.Medium));
                    thisView.get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE).Set(7);
                }
            }

            return thisView;
        }

        public static ViewFamilyType Get3dViewFamilyType(Document document)
        {
            foreach (Element elem in new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType)).ToElements())
            {
                ViewFamilyType viewFamilyType = elem as ViewFamilyType;
                // Returns the first view family type in collector order whose family is
                // three-dimensional, or null if there is none.
                if (viewFamilyType.ViewFamily == ViewFamily.ThreeDimensional)
                {
                    return viewFamilyType;
                }
            }
            return null;
        }
    }
}
