/*
 * Limits interactive picking in Revit to DirectShape elements in the Generic Model category.
 * AllowElement tests the element itself, while AllowReference first resolves the picked reference
 * through the document passed to the constructor and then applies the same test.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

public class RegionSelectionFilter : ISelectionFilter
{
    private Document _doc;

    public RegionSelectionFilter(Document doc)
    {
        _doc = doc;
    }    

    public bool AllowElement(Element element)
    {
        // The exact type comparison rejects subclasses of DirectShape, and the Category null check
        // runs first so that elements without a category are refused rather than throwing.
        if (element.GetType() == typeof(DirectShape) && element.Category != null
            && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
            return true;
        return false;
    }

    public bool AllowReference(Reference refer, XYZ point)
    {
        if (refer != null)
        {
            Element element = _doc.GetElement(refer.ElementId);
            if (element.GetType() == typeof(DirectShape) && element.Category != null
                && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                return true;
        }
        return false;
    }
}
