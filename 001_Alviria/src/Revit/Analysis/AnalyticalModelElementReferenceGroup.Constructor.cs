/*
 * Binds a reference group to its model; the document comes from the model's representation view,
 * or stays null when there is none.
 */
namespace Alviria.Revit.Analysis
{
    public partial class AnalyticalModelElementReferenceGroup
    {
        public AnalyticalModelElementReferenceGroup(AnalyticalModel owner)
        {
            _owner = owner;
            m_Document = owner.Representation != null ? owner.Representation.Document : null;
        }
    }
}
