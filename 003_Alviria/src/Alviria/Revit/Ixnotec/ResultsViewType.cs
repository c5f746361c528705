/*
 * Lists the result view kinds, starting from zero for no results.
 */
namespace Alviria.Revit.Ixnotec
{
    public enum ResultsViewType
    {
        RVT_NONE = 0,
        /// <summary>
        /// Alias sharing value 0 with RVT_NONE, so both names compare equal and RVT_OBJECT gets 1.
        /// </summary>
        RVT_NO_RESULTS = RVT_NONE,
        RVT_OBJECT,
        RVT_ELEMENT,
        RVT_GRADIENT,
        RVT_MARKERS,
        RVT_PATH_GRAPH,
        RVT_VECTOR_FIELD,
        RVT_EPIURE,
        RVT_DIAGRAM,
        RVT_LAYERS,
        RVT_SLICE_GRADIENT,
        RVT_SLICE_MARKERS,
        RVT_SLICE_VECTORS
    }
}
