/*
 * Models a railing as flat vertical panels, one for each path curve, and keeps the path as a list
 * of points. It is built from a single sketch curve, from a Revit Railing (its path and its type's
 * top rail height), or reloaded from a DirectShape whose Height and Path properties UpdateEntity
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Alviria.Revit.Analysis
{
    // Railing as vertical faces of its height standing on each path curve.
    public abstract class AnalyticalRailing : AnalyticalModelElementBase
    {
        /// <summary>
        /// A height of 0 or less produces no panels; only the path is kept.
        /// </summary>
        protected double height_ = 0;
        /// <summary>
        /// When built from curves, consecutive points that are almost equal are merged.
        /// </summary>
        protected List<XYZ> path_ = new List<XYZ>();

        /// <summary>
        /// A lone curve with no parent element.
        /// </summary>
        public AnalyticalRailing(Curve sketchCurve, double height, AnalyticalModel owner)
            : this(new List<Curve> { sketchCurve }, height, ElementId.InvalidElementId, owner)
        {
        }

        /// <summary>
        /// The height is the railing type's TopRailHeight; the type element is cast to RailingType.
        /// </summary>
        public AnalyticalRailing(Railing railing, AnalyticalModel owner)
            : this(railing.GetPath(), ((RailingType)railing.Document.GetElement(railing.GetTypeId())).TopRailHeight, railing.Id, owner)
        {
        }

        private AnalyticalRailing(IList<Curve> path, double height, ElementId parentId, AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Railing;
            m_Document = owner.Representation.Document;
            m_ParentId = parentId;
            _owner = owner;
            height_ = height;
            // SetMaterial runs before the panels are built, and the panels read m_MaterialId.
            SetMaterial();

            List<GeometryObject> geometry = new List<GeometryObject>();
            foreach (Curve curve in path)
            {
                // A tessellated point is appended unless it almost equals the last one, so two
                // curves meeting at a shared end add that point once: lines (0,0,0)-(2,0,0) and
                // (2,0,0)-(2,3,0) give three points.
                foreach (XYZ p in curve.Tessellate())
                    if (path_.Count == 0 || !path_[path_.Count - 1].IsAlmostEqualTo(p))
                        path_.Add(p);
                XYZ a = curve.GetEndPoint(0), b = curve.GetEndPoint(1), up = new XYZ(0, 0, height);
                // A curve with no height or with equal ends adds path points but no panel.
                if (height <= 0 || a.IsAlmostEqualTo(b))
                    continue;
                // The panel is the loop a, b, b+up, a+up; for a=(0,0,0), b=(2,0,0) and height 1
                // the corners are (0,0,0), (2,0,0), (2,0,1), (0,0,1). Only the end points are
                // used, so a curved segment is spanned by one straight panel.
                geometry.AddRange(AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(new List<XYZ> { a, b, b + up, a + up }, m_MaterialId));
            }
            // All panels go into one shape, which may be empty.
            CreateDirectShape(geometry);
        }

        public AnalyticalRailing(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Railing;
            // A missing Height keeps 0.
            double? height = GetDoubleProperty(directShape, "Height");
            if (height.HasValue)
                height_ = height.Value;
            // The path is read as x,y,z triples separated by ';' in the invariant culture, the
            // format UpdateEntity writes; a missing property gives an empty path, and a malformed
            // triple throws.
            foreach (string p in (GetStringProperty(directShape, "Path") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] c = p.Split(',');
                path_.Add(new XYZ(double.Parse(c[0], CultureInfo.InvariantCulture), double.Parse(c[1], CultureInfo.InvariantCulture), double.Parse(c[2], CultureInfo.InvariantCulture)));
            }
            SetMaterial();
        }

        public double Height
        {
            get { return height_; }
        }

        // Points along the railing's path at its foot.
        public List<XYZ> Path
        {
            get { return path_; }
        }

        /// <summary>
        /// Writes the height and path back to the shape so that the DirectShape constructor can
        /// restore them.
        /// </summary>
        public override void UpdateEntity()
        {
            SetDoubleProperty(_element, "Height", height_);
            SetStringProperty(_element, "Path", string.Join(";", path_.ConvertAll(p => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.X, p.Y, p.Z))));
        }
    }
}
