/*
 * Creates an empty, visible floor level for a model: elevation 0, empty name, invalid id and no
 * members. The document comes from the owner's representation view, or stays null when there is
 * none.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public partial class AnalyticalModelLevel
    {
        public AnalyticalModelLevel(AnalyticalModel owner)
        {
            _owner = owner;
            m_Document = owner.Representation != null ? owner.Representation.Document : null;
            m_Visible = true;
            m_Elevation = 0;
            m_Type = AnalyticalModelLevelTypes.AMLT_Floor;
            m_Name = string.Empty;
            m_Id = ElementId.InvalidElementId;
            m_Members = new Dictionary<ElementId, AnalyticalModelElementBase>();
        }
    }
}
