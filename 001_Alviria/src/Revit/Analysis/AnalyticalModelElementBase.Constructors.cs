/*
 * Sets up the state shared by analytical elements, either as empty defaults or from the integer
 * properties of a stored DirectShape, and hashes the fields that identify what an element was
 * built from.
 */
using System;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract partial class AnalyticalModelElementBase
    {
        /// <summary>
        /// Defaults: no object type, and invalid parent, group and material ids.
        /// </summary>
        protected AnalyticalModelElementBase()
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_None;
            m_ParentId = ElementId.InvalidElementId;
            m_GroupId = ElementId.InvalidElementId;
            m_MaterialId = ElementId.InvalidElementId;
        }

        /// <summary>
        /// Reload path: the defaults apply first, then each key found in the shape's integer
        /// properties overrides one of them; a null property set keeps the defaults.
        /// </summary>
        protected AnalyticalModelElementBase(DirectShape directShape, AnalyticalModel owner) : this()
        {
            _element = directShape;
            _owner = owner;
            m_Document = directShape.Document;
            var ints = GetIntProperties(directShape);
            if (ints == null)
                return;
            if (ints.ContainsKey("Parent")) m_ParentId = new ElementId(ints["Parent"]);
            if (ints.ContainsKey("GroupId")) m_GroupId = new ElementId(ints["GroupId"]);
            if (ints.ContainsKey("ObjectType")) m_AnalyticalType = (AnalyticalObjectType)ints["ObjectType"];
            if (ints.ContainsKey("FacesCount")) _facesCount = ints["FacesCount"];
        }

        // Checksum of what the element was built from: parent, type and face count.
        public int GetHashSumm()
        {
            // unchecked lets the sum wrap on overflow; parent 5, room type 1 and 6 faces give (5 *
            // 31 + 1) * 31 + 6 = 4842.
            unchecked
            {
                int hash = m_ParentId.IntegerValue;
                hash = hash * 31 + (int)m_AnalyticalType;
                return hash * 31 + _facesCount;
            }
        }
    }
}
