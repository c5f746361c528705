/*
 * Abstract analytical model element that exposes the inherited _element as a DataStorage when it
 * is one.
 */
using Autodesk.Revit.DB.ExtensibleStorage;
using Alviria.Revit.Analysis;

namespace Alviria.Revit.Analysis
{
    public abstract class IAnalyticalModelVirtualElement : IAnalyticalModelElement
    {
        /// <summary>
        /// Yields null when _element is null or of any other type.
        /// </summary>
        public DataStorage DataStorage => _element is DataStorage ? (DataStorage)_element : null;

        public IAnalyticalModelVirtualElement()
        {
        }
    }
}
