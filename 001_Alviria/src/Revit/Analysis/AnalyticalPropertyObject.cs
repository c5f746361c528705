/*
 * Sets up the analytical object that carries the model's properties, either by drawing a fresh
 * marker shape or by wrapping a stored DirectShape; both paths fix the type to AOT_PropertyObject
 * and assign the material.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    // Virtual object that carries the model's properties (comment, saved model data) on a small marker shape.
    public abstract class AnalyticalPropertyObject : AnalyticalModelElementBase
    {
        /// <summary>
        /// The marker is three unit lines from the origin along X, Y and Z. The owner must already
        /// have a representation view, because its document is read here.
        /// </summary>
        public AnalyticalPropertyObject(AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_PropertyObject;
            m_Document = owner.Representation.Document;
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;

            List<GeometryObject> marker = new List<GeometryObject>();
            marker.Add(Line.CreateBound(XYZ.Zero, XYZ.BasisX));
            marker.Add(Line.CreateBound(XYZ.Zero, XYZ.BasisY));
            marker.Add(Line.CreateBound(XYZ.Zero, XYZ.BasisZ));
            CreateDirectShape(marker);
            SetMaterial();
        }

        /// <summary>
        /// Reload path: the base reads the stored parent, group and face count, then the type is
        /// forced back to property object whatever ObjectType held.
        /// </summary>
        public AnalyticalPropertyObject(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_PropertyObject;
            SetMaterial();
        }
    }
}
