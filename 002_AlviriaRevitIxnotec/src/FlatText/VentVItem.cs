/*
 * Represents one vertical vent record of the flat-text model and turns it into a Revit
 * window-frame object, or builds its contour from Revit geometry. The item reaches the model only
 * through its parent chain: Parent must be a VentVScheldue whose Parent is an IxnotecModel, and
 * every geometric method returns null or false without it. Contour and AllPoints hold point
 * indices into the model's point table, not coordinates. Parse and AsString read and write the
 * same text line, with a 0 token splitting the contour from the extra points. ToRevitObject uses
 * the vent type schedule, the model's compartments and the point table to build the frame shape.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class VentVItem : IObjectBase
    {
        /// <summary>
        /// A type of -1 is the unset value; the lists start empty so Parse and AsString can run
        /// before any geometry exists.
        /// </summary>
        protected VentVItem()
        {
            venttype = -1;
            contour = new List<int>();
            allPoints = new List<int>();
        }

        /// <summary>
        /// Returns null unless the parent chain is present, the vent type resolves with at least
        /// two parameters, the contour has at least four points and the type is an open frame with
        /// a vertical-rectangle geometry.
        /// </summary>
        public virtual DirectShape ToRevitObject(FireAnalyticalModel owner, bool buildDegenerateGeometry)
        {
            if (!Common.IsInstance(Parent, typeof(VentVScheldue)))
            {
                GC.KeepAlive(this);
                return null;
            }

            VentVScheldue parent = (VentVScheldue)Parent;

            if (!Common.IsInstance(parent.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return null;
            }

            IxnotecModel model = parent.Parent;
            VentTypeScheldue ventTypes = model.VentTypes;

            VentTypeItem ventType = null;

            // A missing type key leaves ventType null, and the check below then rejects the item.
            if (ventTypes.Items.ContainsKey(venttype))
                ventType = ventTypes.Items[venttype];

            if (ventType == null || contour.Count < 4 || ventType.Params.Count < 2)
            {
                GC.KeepAlive(this);
                return null;
            }

            // Maps each compartment key to the contour points that lie on that compartment's
            // outline or on any of its floor holes, listing each point once per compartment.
            Dictionary<int, List<int>> relations = new Dictionary<int, List<int>>();
            foreach (int point in contour)
            {
                foreach (var comp in model.Comps.Items)
                {
                    if (comp.Value.Contour.Contains(point))
                    {
                        if (!relations.ContainsKey(comp.Key))
                            relations.Add(comp.Key, new List<int>());

                        if (!relations[comp.Key].Contains(point))
                            relations[comp.Key].Add(point);
                    }

                    foreach (List<int> holes in comp.Value.FloorHoles)
                    {
                        if (holes.Contains(point))
                        {
                            if (!relations.ContainsKey(comp.Key))
                                relations.Add(comp.Key, new List<int>());

                            if (!relations[comp.Key].Contains(point))
                                relations[comp.Key].Add(point);
                        }
                    }
                }
            }

            // A vent between exactly two compartments is the normal case; any other count is built
            // only when degenerate geometry is requested.
            if (relations.Count != 2 && !buildDegenerateGeometry)
            {
                GC.KeepAlive(this);
                return null;
            }

            List<XYZ> framePoints = new List<XYZ>();

            foreach (int point in contour)
                framePoints.Add(model.Points.Items[point].ToRevitObject());

            List<XYZ> compPoints = new List<XYZ>();

            foreach (var relation in relations)
            {
                foreach (int point in relation.Value)
                    compPoints.Add(model.Points.Items[point].ToRevitObject());
            }

            // The cut plane runs through the first two shared points and a point 10 units above
            // the second, so it is vertical and its normal is horizontal; with fewer than two
            // shared points the X axis is used.
            XYZ cutPlane = XYZ.BasisX;

            if (compPoints.Count >= 2)
            {
                var end = XYZ.BasisZ.Multiply(10);
                var doc = compPoints[1].Add(end);
                var dim = compPoints[1];
                cutPlane = Plane.CreateByThreePoints(
                    compPoints[0],
                    dim,
                    doc).Normal;
            }

            if (ventType.Type == VentHoleType.VHT_OPEN_FRAME &&
                ventType.GeometryType == VentGeometryType.VGT_VERTICAL_RECTANGLE)
            {
                // Params[0] is the frame height and Params[1] its depth, both in meters and
                // converted to internal units.
                double height = UnitConverter.ToInternalFromMeters(ventType.Params[0]);
                double depth = UnitConverter.ToInternalFromMeters(ventType.Params[1]);
                XYZ pntOnPlane = framePoints[0];
                // Each frame point is projected onto the horizontal plane through the first frame
                // point and then raised by the height. For example, if the first point is at z = 3
                // and another at z = 3.5, both end up at 3 + height, so the frame lies flat at one
                // level.
                Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, pntOnPlane);

                for (int i = 0; i < framePoints.Count; ++i)
                {
                    UV uv = null;
                    double distance = Double.MaxValue;
                    plane.Project(framePoints[i], out uv, out distance);

                    if (uv != null)
                    {
                        XYZ yVec = plane.YVec;
                        double v = uv.V;
                        XYZ y = v * yVec;
                        XYZ xVec = plane.XVec;
                        double u = uv.U;
                        XYZ x = u * xVec;
                        XYZ projection = plane.Origin + x + y;
                        XYZ z = XYZ.BasisZ;
                        framePoints[i] =  projection.Add(z.Multiply(height));
                    }
                }


                // The frame object receives the cut plane, the lifted outline, the depth and the
                // owning analytical model.
                FireAnalyticalModelWindowFrame revItem = new FireAnalyticalModelWindowFrame(
                    cutPlane,
                    framePoints,
                    depth,
                    owner);

                DirectShape shape = revItem.Representation;
                ValueType objNum = Number;
                String objType = StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_VENTV;
                // The argument order gives names such as "(12) " followed by the vent type
                // constant, with the item number in parentheses first.
                String name = String.Format("({1}) {0}", objType, objNum);
                shape.Name = name;

                revItem.UpdateEntity();

                // When the model holds a link for this item, the link records the id of the new
                // Revit element, so the text record can be matched to it.
                Link link = model.GetLink(this);

                if (link != null)
                {
                    link.ObjectId = revItem.Id.IntegerValue;
                }

                // The frame is added to the owner's window-frame group, and the group entity is
                // refreshed afterwards so that it includes the new member.
                AnalyticalModelElementReferenceGroup group =
                    owner.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AMEGT_WINDOW_FRAME);

                owner.AddObject(revItem, group);
                group.UpdateEntity();

                DirectShape result = revItem.Representation;
                GC.KeepAlive(this);

                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Writes the number, the type and the contour indices. Extra points follow only after a 0
        /// separator, so an empty AllPoints gives a line with no 0 token.
        /// </summary>
        public override String AsString()
        {
            String result = null;
            result = String.Format("{0} {1} ", Number, venttype);

            foreach (int point in contour)
            {
                String cycleString = String.Format("{0} ", point);
                result += cycleString;
            }

            if (allPoints.Count > 0)
            {
                result += "0 ";
                foreach (int point in allPoints)
                {
                    String cycleString = String.Format("{0} ", point);
                    result += cycleString;
                }
            }

            AppendNameComment(ref result);

            String trimmedResult = result.Trim();
            GC.KeepAlive(this);
            return trimmedResult;
        }

        /// <summary>
        /// Reads the layout written by AsString, after ParseNameComment has removed the name
        /// comment from the input.
        /// </summary>
        public override bool Parse(String input)
        {
            ParseNameComment(ref input);

            String[] split = input.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            // Needs the number, the type and at least one point token; shorter lines return false
            // and leave the item unchanged.
            if (split.Length > 2)
            {
                try
                {
                    int startIndex = 0;
                    Number = Int32.Parse(split[0]);
                    startIndex = 1;

                    int type = Int32.Parse(split[1]);
                    venttype = type;

                    startIndex = 2;

                    contour.Clear();
                    allPoints.Clear();

                    // Tokens before the first 0 go to the contour, and every token after it goes
                    // to AllPoints, including later zeros. For example, "5 2 10 11 12 0 20 0 21"
                    // gives contour 10 11 12 and AllPoints 20 0 21.
                    bool inContour = true;
                    while (startIndex < split.Length)
                    {
                        int point = Int32.Parse(split[startIndex]);
                        if (point == 0)
                        {
                            if (!inContour)
                                allPoints.Add(point);
                            inContour = false;
                        }
                        else
                        {
                            if (inContour)
                                contour.Add(point);
                            else
                                allPoints.Add(point);
                        }

                        ++startIndex;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the contour with the outline of an upward-facing face of the element's solids.
        /// Each vertex is stored as a model point at the given elevation, and the method returns
        /// true only if at least three points result.
        /// </summary>
        public virtual bool InitGeometry(AnalyticalModelElementBase aElement, double elevation)
        {
            if (!Common.IsInstance(Parent, typeof(VentVScheldue)))
            {
                GC.KeepAlive(this);
                return false;
            }

            VentVScheldue parent = (VentVScheldue)Parent;

            if (!Common.IsInstance(parent.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return false;
            }

            IxnotecModel model = parent.Parent;

            if (aElement != null && aElement.IsValid)
            {
                Options options = new Options();
                GeometryElement geometry = aElement.Representation.get_Geometry(options);

                if (geometry == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                foreach (GeometryObject geometryObject in geometry)
                {
                    // Only objects whose exact runtime type is Solid are read; all other geometry
                    // objects are skipped.
                    if (geometryObject.GetType() != typeof(Solid))
                    {
                        continue;
                    }

                    var solid = (Solid)geometryObject;

                    for (int i = 0; i < solid.Faces.Size; ++i)
                    {
                        Face f = solid.Faces[i];
                        // The normal is taken at UV (0,0) only, so a face counts as upward if its
                        // normal there matches +Z.
                        if (!f.ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ))
                            continue;

                        IList<CurveLoop> edgesAsCurveLoops = f.GetEdgesAsCurveLoops();
                        if (edgesAsCurveLoops.Count > 0)
                        {
                            var cl = edgesAsCurveLoops[0];
                            // This local list collects the indices for the first curve loop of the
                            // face.
                            List<int> allPoints = new List<int>();
                            foreach (Curve curve in cl)
                            {
                                foreach (XYZ point in curve.Tessellate())
                                {
                                    // AddPoint returns the model index for the flattened point. If
                                    // it matches the previous index, as at the shared endpoint of
                                    // adjacent curves, it is not added again.
                                    var index = model.AddPoint(new XYZ(point.X, point.Y, elevation));
                                    if (allPoints.Count > 0 && allPoints[allPoints.Count - 1] == index)
                                        continue;

                                    allPoints.Add(index);
                                }

                                // When the tessellation returns to its start, the closing index is
                                // dropped so the contour does not repeat its first point.
                                if (allPoints.Count > 1 && allPoints[allPoints.Count - 1] == allPoints[0])
                                    allPoints.RemoveAt(allPoints.Count - 1);
                            }
                            // Runs once for each upward face, so when several faces qualify, the
                            // last one processed sets the contour.
                            contour = allPoints;
                        }
                    }
                }

                bool result = contour.Count >= 3;

                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return false;
        }

        public override LinkObjectType GetLinkObjectType()
        {
            return LinkObjectType.LOT_VENTV;
        }

        /// <summary>
        /// Returns the horizontal plane through the first contour point, or null if the contour is
        /// empty, the parent chain is missing or the point index is not in the model.
        /// </summary>
        public virtual Plane GetPlane()
        {
            if (contour.Count == 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            if (!Common.IsInstance(Parent, typeof(VentVScheldue)))
            {
                GC.KeepAlive(this);
                return null;
            }

            VentVScheldue parent = (VentVScheldue)Parent;

            if (!Common.IsInstance(parent.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return null;
            }

            IxnotecModel model = parent.Parent;
            SortedDictionary<int, Point> points = model.Points.Items;
            if (!points.ContainsKey(contour[0]))
            {
                GC.KeepAlive(this);
                return null;
            }

            XYZ orig = points[contour[0]].ToRevitObject();
            Plane result = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, orig);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Rebuilds the orthogonal projection onto the contour's horizontal plane from its UV
        /// coordinates as Origin + U·XVec + V·YVec, which drops the height but keeps X and Y.
        /// </summary>
        public virtual XYZ GetProjection(XYZ xyz)
        {
            Plane p = GetPlane();

            if (p == null)
                return null;

            UV uv = null;
            double distance = Double.MaxValue;
            p.Project(xyz, out uv, out distance);
            if (uv == null)
            {
                GC.KeepAlive(this);
                return null;
            }

            XYZ yVec = p.YVec;
            double v = uv.V;
            XYZ y = v * yVec;
            XYZ xVec = p.XVec;
            double u = uv.U;
            XYZ x = u * xVec;
            XYZ projection = p.Origin + x + y;
            GC.KeepAlive(this);
            return projection;
        }

        /// <summary>
        /// The given lists are stored as they are, so later changes through the caller's references
        /// also change the item.
        /// </summary>
        public static VentVItem Create(int venttype, List<int> contour, List<int> allPoints)
        {
            VentVItem item = new VentVItem();
            item.venttype = venttype;
            item.contour = contour;
            item.allPoints = allPoints;

            return item;
        }

        /// <summary>
        /// AllPoints keeps the empty list created by the constructor.
        /// </summary>
        public static VentVItem Create(int venttype, List<int> contour)
        {
            VentVItem item = new VentVItem();
            item.venttype = venttype;
            item.contour = contour;

            return item;
        }

        public static VentVItem Create()
        {
            return new VentVItem();
        }

        public int VentType
        {
            get { return venttype; }
            set { venttype = value; }
        }

        public List<int> Contour
        {
            get { return contour; }
            set { contour = value; }
        }

        public List<int> AllPoints
        {
            get { return allPoints; }
            set { allPoints = value; }
        }

        /// <summary>
        /// Key into the model's vent type schedule, used by ToRevitObject.
        /// </summary>
        private int venttype;
        /// <summary>
        /// Ordered point indices of the vent outline.
        /// </summary>
        private List<int> contour;
        /// <summary>
        /// Extra point indices written after the 0 separator.
        /// </summary>
        private List<int> allPoints;
    }
}
