/*
 * Exposes the wrapped element as a DirectShape, returning null when no element is set or its
 * runtime type is not exactly DirectShape.
 */
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract class IAnalyticalModelPhysicalElement : IAnalyticalModelElement
    {
        public DirectShape DirectShape
        {
            get
            {
                if (_element != null && _element.GetType() == typeof(DirectShape))
                {
                    return (DirectShape)_element;
                }

                return null;
            }
        }
    }
}
