/*
 * Builds a wireframe box around every valid element of an analytical model, widened by per-axis
 * offsets, and turns it into a DirectShape with a material and view-specific line overrides. The
 * main constructor stores the owner, document and offsets, then calls CreateAnalyticalGeometry,
 * and only when edges come back calls CreateDirectShape, SetMaterial and OverrideLinesGraphic in
 * that order. The second constructor wraps an existing DirectShape instead and only sets the type
 * and material. The edges depend on the owner's elements already having DirectShapes with bounding
 * boxes in the owner's Representation view.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract class AnalyticalCropBoxObject : AnalyticalModelElementBase
    {
        /// <summary>
        /// Each offset is added on both sides of one axis: width on X, depth on Y, height on Z, as
        /// CreateAnalyticalGeometry applies them.
        /// </summary>
        protected double _widthOffset = 0;
        protected double _heightOffset = 0;
        protected double _depthOffset = 0;

        /// <summary>
        /// The parameters come as width, depth, height, which differs from the field order, so
        /// positional callers must pass depth second.
        /// </summary>
        public AnalyticalCropBoxObject(AnalyticalModel owner, double widthOffset, double depthOffset, double heightOffset)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_CropBox;

            m_Document = owner.Representation.Document;
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;
            _widthOffset = widthOffset;
            _heightOffset = heightOffset;
            _depthOffset = depthOffset;

            // When the list is empty, no DirectShape is created and no material or overrides are
            // applied.
            List<GeometryObject> analyticalCropBoxModel = CreateAnalyticalGeometry();
            if (analyticalCropBoxModel.Count > 0)
            {
                CreateDirectShape(analyticalCropBoxModel);

                SetMaterial();

                OverrideLinesGraphic();
            }
        }

        /// <summary>
        /// Zero offsets make the box hug the combined element bounds exactly.
        /// </summary>
        public AnalyticalCropBoxObject(AnalyticalModel owner) : this(owner, 0, 0, 0) { }

        /// <summary>
        /// Rebinds to a stored shape: geometry is not rebuilt and line overrides are not reapplied
        /// here.
        /// </summary>
        public AnalyticalCropBoxObject(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_CropBox;

            SetMaterial();
        }

        protected AnalyticalCropBoxObject() { }

        public override void UpdateEntity()
        {
        }

        protected virtual void OverrideLinesGraphic()
        {
            if (m_Document != null)
            {
                //Override how lines are drawn
                //Override graphics settings for elements: line colour, opacity etc.
                int typeId = (int)_owner.GetParameters().TypeId + (int)m_AnalyticalType;
                AnalyticalModelMaterial linesMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(m_Document, typeId);
                // With no matching material the shape keeps its default graphics.
                if( linesMaterial == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                // The same material colour serves as both the cut colour and the pattern colour.
                var cutColor = linesMaterial.Material.Color;
                var cutPatternColor = linesMaterial.Material.Color;

                View3D view = _owner.Representation;
                ElementsPaintingUtils.OverrideElementGraphic(DirectShape, view, cutColor, cutPatternColor, 100, 1);
                GC.KeepAlive(this);
            }
        }

        protected List<GeometryObject> CreateAnalyticalGeometry()
        {
            // Minimums start at MaxValue and maximums at MinValue, so the first box found replaces
            // them.
            double maxMinX = double.MaxValue;
            double maxMinY = double.MaxValue;
            double maxMinZ = double.MaxValue;

            double maxMaxX = double.MinValue;
            double maxMaxY = double.MinValue;
            double maxMaxZ = double.MinValue;

            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> analyticalElement in _owner.GetElements())
            {
                if (analyticalElement.Value.IsValid)
                {
                    // Boxes are read in the owner's Representation view; an element with no box
                    // there is skipped.
                    BoundingBoxXYZ box = analyticalElement.Value.DirectShape.get_BoundingBox(_owner.Representation);
                    if (box != null)
                    {
                        if (box.Min.X < maxMinX)
                            maxMinX = box.Min.X;
                        if (box.Min.Y < maxMinY)
                            maxMinY = box.Min.Y;
                        if (box.Min.Z < maxMinZ)
                            maxMinZ = box.Min.Z;

                        if (box.Max.X > maxMaxX)
                            maxMaxX = box.Max.X;
                        if (box.Max.Y > maxMaxY)
                            maxMaxY = box.Max.Y;
                        if (box.Max.Z > maxMaxZ)
                            maxMaxZ = box.Max.Z;
                    }
                }
            }

            // If no box was found, maxMinX is still MaxValue and exceeds MinValue, so an empty
            // list tells the constructor to build nothing.
            if (maxMinX > maxMaxX)
                return new List<GeometryObject>();

            // Example: elements spanning X from 0 to 10 with a width offset of 2 give a box from
            // -2 to 12.
            double val = _widthOffset;
            maxMinX = maxMinX - val;
            maxMaxX = val + maxMaxX;

            val = _depthOffset;
            maxMinY = maxMinY - val;
            maxMaxY = val + maxMaxY;

            val = _heightOffset;
            maxMinZ = maxMinZ - val;
            maxMaxZ = val + maxMaxZ;

       

            // l1 to l4 trace the bottom rectangle at minimum Z, l5 to l8 the top one at maximum Z,
            // and l9 to l12 join the four corners vertically. An axis whose extent and offset are
            // both zero gives zero-length lines, which Line.CreateBound rejects.
            XYZ pt1 = new XYZ(maxMinX, maxMaxY, maxMinZ);
            Line l1 = Line.CreateBound(new XYZ(maxMinX, maxMinY, maxMinZ), pt1);

            XYZ pt2 = new XYZ(maxMaxX, maxMaxY, maxMinZ);
            Line l2 = Line.CreateBound(new XYZ(maxMinX, maxMaxY, maxMinZ), pt2);

            XYZ pt3 = new XYZ(maxMaxX, maxMinY, maxMinZ);
            Line l3 = Line.CreateBound(new XYZ(maxMaxX, maxMaxY, maxMinZ), pt3);

            XYZ pt4 = new XYZ(maxMinX, maxMinY, maxMinZ);
            Line l4 = Line.CreateBound(new XYZ(maxMaxX, maxMinY, maxMinZ), pt4);

            XYZ pt5 = new XYZ(maxMinX, maxMaxY, maxMaxZ);
            Line l5 = Line.CreateBound(new XYZ(maxMinX, maxMinY, maxMaxZ), pt5);

            XYZ pt6 = new XYZ(maxMaxX, maxMaxY, maxMaxZ);
            Line l6 = Line.CreateBound(new XYZ(maxMinX, maxMaxY, maxMaxZ), pt6);

            XYZ pt7 = new XYZ(maxMaxX, maxMinY, maxMaxZ);
            Line l7 = Line.CreateBound(new XYZ(maxMaxX, maxMaxY, maxMaxZ), pt7);

            XYZ pt8 = new XYZ(maxMinX, maxMinY, maxMaxZ);
            Line l8 = Line.CreateBound(new XYZ(maxMaxX, maxMinY, maxMaxZ), pt8);


            XYZ pt9 = new XYZ(maxMinX, maxMinY, maxMaxZ);
            Line l9 = Line.CreateBound(new XYZ(maxMinX, maxMinY, maxMinZ), pt9);

            XYZ pt10 = new XYZ(maxMaxX, maxMaxY, maxMaxZ);
            Line l10 = Line.CreateBound(new XYZ(maxMaxX, maxMaxY, maxMinZ), pt10);

            XYZ pt11 = new XYZ(maxMinX, maxMaxY, maxMaxZ);
            Line l11 = Line.CreateBound(new XYZ(maxMinX, maxMaxY, maxMinZ), pt11);

            XYZ pt12 = new XYZ(maxMaxX, maxMinY, maxMaxZ);
            Line l12 = Line.CreateBound(new XYZ(maxMaxX, maxMinY, maxMinZ), pt12);

            // The list holds all twelve edges of the box and is passed to CreateDirectShape as its
            // geometry.
            List<GeometryObject> analyticalCropBoxEdges = new List<GeometryObject>();
            analyticalCropBoxEdges.Add(l1);
            analyticalCropBoxEdges.Add(l2);
            analyticalCropBoxEdges.Add(l3);
            analyticalCropBoxEdges.Add(l4);
            analyticalCropBoxEdges.Add(l5);
            analyticalCropBoxEdges.Add(l6);
            analyticalCropBoxEdges.Add(l7);
            analyticalCropBoxEdges.Add(l8);
            analyticalCropBoxEdges.Add(l9);
            analyticalCropBoxEdges.Add(l11);
            analyticalCropBoxEdges.Add(l10);
            analyticalCropBoxEdges.Add(l12);


            // Keeps this object reachable until the geometry has been built.
            GC.KeepAlive(this);

            return analyticalCropBoxEdges;      
        }

        protected void SetParameters()
        {
        }
    }
}
