/*
 * Static Revit geometry helpers: a planar polygon area, a sloped surface solid for a stairs run,
 * merged solids for rooms and openings, generic model shapes that fill openings between rooms, and
 * a classifier that turns a curve's relation to a room boundary into an integer code. No state is
 * shared; every method is static and takes what it needs as arguments. CreateRoomOpenings builds
 * on GetUnionSolidFromGeometry and GetRoomSolid and commits its own transactions. GetBoundaryType
 * runs a fixed cascade: CheckIntersectionType with GetBoundarySegmentType for the boundary
 * segments, then GetIntersectionOfCurveAndStairs (which uses EdgeCheck), then
 * GetIntersectionOfCurveAndOpening, then a default. GetLoopArea and CurvesAreParallel stand alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Architecture;
using Element = Autodesk.Revit.DB.Element;
using Document = Autodesk.Revit.DB.Document;
using Face = Autodesk.Revit.DB.Face;

namespace ZenveRix.IxnotecPlugin.Utils
{
    /// <summary>
    /// Geometry Utilities
    /// </summary>
    public class GeometryUtils
    {
        /// <summary>
        /// Gets the loop area.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static double GetLoopArea(List<UV> points)
        {
            // This is a shoelace-style sum. Each step pairs point i with the previous point and
            // adds (U_i + U_prev) * (V_prev − V_i); num2 starts at the last index so the closing
            // edge from last to first is included. For the unit square (0,0),(1,0),(1,1),(0,1) the
            // terms are 0, 0, −2 and 0, so the sum is −2 and the result is |−2 × 0.5| = 1.
            double num = 0;
            int num2 = points.Count - 1;
            for (int i = 0; i < points.Count; i++)
            {
                double num3 = points[num2].V - points[i].V;
                num = (points[i].U + points[num2].U) * num3 + num;
                num2 = i;
            }
            // Abs makes the result independent of winding direction. An empty or single-point list
            // leaves the sum at 0 and returns 0.
            return Math.Abs(num * 0.5);
        }

        /// <summary>
        /// Create stair run simple solid
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        public static Solid CreateStairsRunSimpleSolid(StairsRun run)
        {
            TessellatedShapeBuilder tessellatedShapeBuilder = new TessellatedShapeBuilder();
            Stairs stairs = run.GetStairs();
            // Run elevations are relative to the stairs base, so both are offset by
            // stairs.BaseElevation. The top height is then clamped so it never exceeds the stairs'
            // own top elevation.
            double num = stairs.BaseElevation + run.BaseElevation;
            double num2 = stairs.BaseElevation + run.TopElevation;
            if (num2 > stairs.TopElevation)
            {
                num2 = stairs.TopElevation;
            }
            // Only the first curve of the stairs path is used. Its start and end give the plan
            // positions of the bottom and top of the surface.
            XYZ xYZ = null;
            XYZ xYZ2 = null;
            using (IEnumerator<Curve> enumerator = run.GetStairsPath().GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    Curve current = enumerator.Current;
                    xYZ = current.GetEndPoint(0);
                    xYZ2 = current.GetEndPoint(1);
                }
            }
            XYZ p = new XYZ(xYZ.X, xYZ.Y, num);
            XYZ xYZ3 = new XYZ(xYZ2.X, xYZ2.Y, num2);
            // xYZ4 points from the raised top point back toward the bottom point. Adding it pushes
            // the bottom edge 0.2 units out past the start of the run, and its negation pushes the
            // top edge 0.2 units past the end.
            XYZ xYZ4 = p.Subtract(xYZ3).Normalize();
            List<XYZ> list = new List<XYZ>();
            IEnumerator<Curve> enumerator2 = run.GetFootprintBoundary().GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    Curve current = enumerator2.Current;
                    // The first boundary curve whose projection distance from the path start is
                    // under 0.001 is taken as the run's starting edge. Its two endpoints, lowered
                    // to the base height, become the first two face vertices. The projection uses
                    // the path point with its own Z, not p.
                    IntersectionResult intersectionResult = current.Project(xYZ);
                    if (Math.Abs(0.0 - intersectionResult.Distance) < 0.001)
                    {
                        XYZ p2 = new XYZ(current.GetEndPoint(0).X, current.GetEndPoint(0).Y, num);
                        XYZ b = xYZ4 * 0.2;
                        list.Add(p2.Add(b));
                        XYZ p3 = new XYZ(current.GetEndPoint(1).X, current.GetEndPoint(1).Y, num);
                        XYZ b2 = xYZ4 * 0.2;
                        list.Add(p3.Add(b2));
                        break;
                    }
                }
            }
            finally
            {
                enumerator2?.Dispose();
            }
            IEnumerator<Curve> enumerator3 = run.GetFootprintBoundary().GetEnumerator();
            try
            {
                while (enumerator3.MoveNext())
                {
                    Curve current = enumerator3.Current;
                    // This is the same search for the edge through the path end. Its endpoints are
                    // placed at the top height and appended as the third and fourth vertices.
                    var intersectionResult2 = current.Project(xYZ3);
                    if (Math.Abs(0.0 - intersectionResult2.Distance) < 0.001)
                    {
                        XYZ p4 = new XYZ(current.GetEndPoint(0).X, current.GetEndPoint(0).Y, num2);
                        XYZ b3 = xYZ4.Negate() * 0.2;
                        list.Add(p4.Add(b3));
                        XYZ p5 = new XYZ(current.GetEndPoint(1).X, current.GetEndPoint(1).Y, num2);
                        XYZ b4 = xYZ4.Negate() * 0.2;
                        list.Add(p5.Add(b4));
                        break;
                    }
                }
            }
            finally
            {
                enumerator3?.Dispose();
            }
            // The vertex list becomes one face in an open connected face set. AnyGeometry with the
            // Salvage fallback lets the builder return whatever geometry it manages to construct.
            tessellatedShapeBuilder.OpenConnectedFaceSet(false);
            TessellatedFace face = new TessellatedFace(list, ElementId.InvalidElementId);
            tessellatedShapeBuilder.AddFace(face);
            tessellatedShapeBuilder.CloseConnectedFaceSet();
            tessellatedShapeBuilder.Target = TessellatedShapeBuilderTarget.AnyGeometry;
            tessellatedShapeBuilder.Fallback = TessellatedShapeBuilderFallback.Salvage;
            tessellatedShapeBuilder.Build();
            TessellatedShapeBuilderResult buildResult = tessellatedShapeBuilder.GetBuildResult();
            // Only an object whose runtime type is exactly Solid is returned. Invalid build data,
            // or a result holding only meshes or other geometry, yields null.
            if (!buildResult.HasInvalidData)
            {
                IEnumerator<GeometryObject> enumerator4 = buildResult.GetGeometricalObjects().GetEnumerator();
                try
                {
                    while (enumerator4.MoveNext())
                    {
                        GeometryObject current4 = enumerator4.Current;
                        Type typeFromHandle2 = typeof(Solid);
                        if (current4.GetType() == typeFromHandle2)
                        {
                            return (Solid)current4;
                        }
                    }
                }
                finally
                {
                    enumerator4?.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Get room solid
        /// </summary>
        /// <param name="room"></param>
        /// <returns></returns>
        public static Solid GetRoomSolid(Room room)
        {
            // Null is returned for a null or invalid room, a room whose document is null or
            // invalid, or a room without a closed shell. Otherwise the shell's solids are merged
            // into one.
            if (room != null && room.IsValidObject)
            {
                Document document = room.Document;
                if (document != null && document.IsValidObject)
                {
                    if (room.ClosedShell == null)
                    {
                        return null;
                    }
                    return GetUnionSolidFromGeometry(room.ClosedShell);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Get union solid from geometry
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static Solid GetUnionSolidFromGeometry(GeometryElement geometry)
        {
            // Only top-level objects whose runtime type is exactly Solid are merged; solids nested
            // inside GeometryInstance objects are not visited. The first solid is taken as is and
            // each later one is unioned into the running result, so the method returns null when
            // the geometry holds no solid.
            Solid solid = null;
            Type typeFromHandle2 = typeof(Solid);
            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject.GetType() == typeFromHandle2)
                {
                    if (solid != null)
                    {
                        solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, (Solid)geometryObject, BooleanOperationsType.Union);
                    }
                    else
                    {
                        solid = (Solid)geometryObject;
                    }
                }
            }
            return solid;
        }

        /// <summary>
        /// Create room openings
        /// </summary>
        /// <param name="opening"></param>
        public static void CreateRoomOpenings(Opening opening)
        {
            // The steps are: merge the opening's solids; find rooms that touch them; cut each
            // touching room's faces down to the pieces inside the opening; then, for each piece,
            // either extrude it toward the nearest piece of another room or place the piece itself
            // as a generic model shape.
            if (opening != null && opening.IsValidObject)
            {
                Document document = opening.Document;
                Face firstFace = null;
                Options options = new Options();
                options.IncludeNonVisibleObjects = true;
                // Non-visible objects are included when reading the opening's geometry. If no
                // solid is found, nothing is created.
                Solid unionSolidFromGeometry = GetUnionSolidFromGeometry(opening.get_Geometry(options));
                if (!(unionSolidFromGeometry == null))
                {
                    IList<Element> list2;
                    using (FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document))
                    {
                        Type typeFromHandle = typeof(SpatialElement);
                        // All room instances in the document are gathered. The exact Room type
                        // check below drops any other SpatialElement subclass the collector
                        // returns.
                        list2 = filteredElementCollector2.OfClass(typeFromHandle).OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType()
                            .ToElements();
                    }
                    Dictionary<ElementId, Solid> dictionary = new Dictionary<ElementId, Solid>();
                    foreach (SpatialElement spatialElement in list2)
                    {
                        Type typeFromHandle2 = typeof(Room);
                        if (spatialElement.GetType() != typeFromHandle2)
                        {
                            continue;
                        }
                        Room room = (Room)spatialElement;
                        Solid roomSolid = GetRoomSolid(room);
                        if (roomSolid != null)
                        {
                            // A room counts as touching the opening when the intersection of its
                            // solid with the opening solid has positive volume or, for contact
                            // along a face only, positive surface area.
                            Solid solid = BooleanOperationsUtils.ExecuteBooleanOperation(roomSolid,
                                unionSolidFromGeometry, BooleanOperationsType.Intersect);
                            if (solid.Volume > 0.0 || solid.SurfaceArea > 0.0)
                            {
                                // The room's whole solid is stored, not the intersection, because
                                // its faces are processed below.
                                dictionary.Add(room.Id, roomSolid);
                            }
                        }
                    }
                    Dictionary<ElementId, List<Solid>> dictionary2 = new Dictionary<ElementId, List<Solid>>();
                    foreach (KeyValuePair<ElementId, Solid> keyValuePair in dictionary)
                    {
                        ElementId key = keyValuePair.Key;
                        List<Solid> list3 = new List<Solid>();
                        IEnumerator enumerator3 = keyValuePair.Value.Faces.GetEnumerator();
                        try
                        {
                            while (enumerator3.MoveNext())
                            {
                                // For each room face, the start point of every curve in its first
                                // edge loop becomes a polygon vertex. Curved edges are therefore
                                // reduced to chords, and the face's other loops are not used.
                                Face face = (Face)enumerator3.Current;
                                List<XYZ> list4 = new List<XYZ>();
                                using (IEnumerator<CurveLoop> enumerator4 =
                                    face.GetEdgesAsCurveLoops().GetEnumerator())
                                {
                                    if (enumerator4.MoveNext())
                                    {
                                        using (IEnumerator<Curve> enumerator5 = enumerator4.Current.GetEnumerator())
                                        {
                                            while (enumerator5.MoveNext())
                                            {
                                                Curve current = enumerator5.Current;
                                                list4.Add(current.GetEndPoint(0));
                                            }
                                        }
                                    }
                                }
                                TessellatedFace face2 = new TessellatedFace(list4, ElementId.InvalidElementId);
                                // Each polygon is built as a one-face open shape. Any result
                                // object whose type is exactly Solid is kept as that face's solid
                                // form.
                                TessellatedShapeBuilder tessellatedShapeBuilder = new TessellatedShapeBuilder();
                                tessellatedShapeBuilder.OpenConnectedFaceSet(false);
                                tessellatedShapeBuilder.AddFace(face2);
                                tessellatedShapeBuilder.CloseConnectedFaceSet();
                                tessellatedShapeBuilder.Target = TessellatedShapeBuilderTarget.AnyGeometry;
                                tessellatedShapeBuilder.Fallback = TessellatedShapeBuilderFallback.Salvage;
                                tessellatedShapeBuilder.Build();
                                TessellatedShapeBuilderResult buildResult =
                                    tessellatedShapeBuilder.GetBuildResult();
                                if (!buildResult.HasInvalidData)
                                {
                                    IEnumerator<GeometryObject> enumerator6 =
                                        buildResult.GetGeometricalObjects().GetEnumerator();
                                    try
                                    {
                                        while (enumerator6.MoveNext())
                                        {
                                            GeometryObject current2 = enumerator6.Current;
                                            Type typeFromHandle3 = typeof(Solid);
                                            if (current2.GetType() == typeFromHandle3)
                                            {
                                                list3.Add((Solid)current2);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        enumerator6?.Dispose();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator3 is IDisposable disposable)
                            {
                                disposable.Dispose();
                            }
                        }

                        // Intersecting each face solid with the opening solid keeps only the parts
                        // of the room's faces that lie inside the opening; parts with zero surface
                        // area are dropped. dictionary2 thus maps each touching room id to its
                        // face pieces within the opening.
                        List<Solid> list5 = new List<Solid>();
                        using (List<Solid>.Enumerator enumerator7 = list3.GetEnumerator())
                        {
                            if (enumerator7.MoveNext())
                            {
                                do
                                {
                                    Solid solid2 = BooleanOperationsUtils.ExecuteBooleanOperation(enumerator7.Current,
                                        unionSolidFromGeometry, BooleanOperationsType.Intersect);
                                    if (solid2.SurfaceArea > 0.0)
                                    {
                                        list5.Add(solid2);
                                    }
                                } while (enumerator7.MoveNext());
                            }
                        }

                        dictionary2.Add(key, list5);
                    }

                    // list6 records pairs of rooms already joined by an extrusion. The check below
                    // uses Contains on both ids, so a pair matches in either order, and each pair
                    // of rooms gets at most one extrusion.
                    List<List<ElementId>> list6 = new List<List<ElementId>>();
                    using (Dictionary<ElementId, List<Solid>>.Enumerator enumerator8 = dictionary2.GetEnumerator())
                    {
                        while (enumerator8.MoveNext())
                        {
                            KeyValuePair<ElementId, List<Solid>> keyValuePair2 = enumerator8.Current;
                            ElementId key2 = keyValuePair2.Key;
                            using (List<Solid>.Enumerator enumerator9 = keyValuePair2.Value.GetEnumerator())
                            {
                                while (enumerator9.MoveNext())
                                {
                                    Solid solid3 = enumerator9.Current;
                                    // Only the first face of each piece, and the first point of
                                    // that face's first edge loop, are used to aim the probe line.
                                    firstFace = null;
                                    IEnumerator enumerator10 = solid3.Faces.GetEnumerator();
                                    try
                                    {
                                        if (enumerator10.MoveNext())
                                        {
                                            firstFace = (Face)enumerator10.Current;
                                        }
                                    }
                                    finally
                                    {
                                        if (enumerator10 is IDisposable disposable2)
                                        {
                                            disposable2.Dispose();
                                        }
                                    }

                                    // A piece without faces, or whose first face yields no edge
                                    // point, is skipped and creates nothing.
                                    if (!(firstFace == null))
                                    {
                                        XYZ xyz = null;
                                        using (IEnumerator<CurveLoop> enumerator12 =
                                            firstFace.GetEdgesAsCurveLoops().GetEnumerator())
                                        {
                                            if (enumerator12.MoveNext())
                                            {
                                                using (IEnumerator<Curve> enumerator13 =
                                                    enumerator12.Current.GetEnumerator())
                                                {
                                                    if (enumerator13.MoveNext())
                                                    {
                                                        xyz = enumerator13.Current.GetEndPoint(0);
                                                    }
                                                }
                                            }
                                        }

                                        if (xyz != null)
                                        {
                                            // The probe is a 10-unit line from that point along
                                            // the face normal at UV (0,0). Faces of other rooms
                                            // farther than 10 along the normal are never found.
                                            Curve curve = Line.CreateBound(xyz,
                                                xyz.Add(firstFace.ComputeNormal(new UV(0.0, 0.0)) * 10.0));
                                            ElementId invalidElementId = ElementId.InvalidElementId;
                                            // This is the largest double value, so the first real
                                            // hit distance always replaces it.
                                            double num = 1.7976931348623157E+308;
                                            using (Dictionary<ElementId, List<Solid>>.Enumerator enumerator14 =
                                                dictionary2.GetEnumerator())
                                            {
                                                while (enumerator14.MoveNext())
                                                {
                                                    KeyValuePair<ElementId, List<Solid>> keyValuePair3 =
                                                        enumerator14.Current;
                                                    // Pieces of the same room are skipped, so only
                                                    // another room can become the nearest neighbour.
                                                    if (keyValuePair3.Key != key2)
                                                    {
                                                        ElementId key3 = keyValuePair3.Key;
                                                        using (List<Solid>.Enumerator enumerator15 =
                                                            keyValuePair3.Value.GetEnumerator())
                                                        {
                                                            while (enumerator15.MoveNext())
                                                            {
                                                                IEnumerator enumerator16 =
                                                                    enumerator15.Current.Faces.GetEnumerator();
                                                                try
                                                                {
                                                                    while (enumerator16.MoveNext())
                                                                    {
                                                                        Face face3 = (Face)enumerator16.Current;
                                                                        IntersectionResultArray
                                                                            intersectionResultArray2 =
                                                                                new IntersectionResultArray();
                                                                        if (face3.Intersect(curve,
                                                                                out intersectionResultArray2) ==
                                                                            SetComparisonResult.Overlap)
                                                                        {
                                                                            // Only the first intersection point reported for
                                                                            // each face is measured. The smallest distance over
                                                                            // all faces of all other rooms' pieces wins, and
                                                                            // that room's id is kept with it.
                                                                            double hitDistance = xyz.DistanceTo(intersectionResultArray2[0].XYZPoint);
                                                                            if (hitDistance < num)
                                                                            {
                                                                                num = hitDistance;
                                                                                invalidElementId = key3;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                finally
                                                                {
                                                                    if (enumerator16 is IDisposable disposable3)
                                                                    {
                                                                        disposable3.Dispose();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // A neighbour more than 0.01 away is bridged. For
                                            // example, a nearest hit at 0.4 extrudes the first
                                            // face 0.4 along its normal, giving a slab that
                                            // reaches the neighbour's face. No hit, or a hit at
                                            // 0.01 or closer, falls to the else branch, which
                                            // places the piece itself.
                                            if (invalidElementId != ElementId.InvalidElementId && Math.Abs(0.0 - num) > 0.01)
                                            {
                                                bool alreadyConnected = false;
                                                using (List<List<ElementId>>.Enumerator enumerator17 =
                                                    list6.GetEnumerator())
                                                {
                                                    while (enumerator17.MoveNext())
                                                    {
                                                        List<ElementId> list7 = enumerator17.Current;
                                                        if (list7.Contains(key2) && list7.Contains(invalidElementId))
                                                        {
                                                            alreadyConnected = true;
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (alreadyConnected)
                                                {
                                                    // This continue moves on to the next piece of the
                                                    // same room, so a pair already bridged from the
                                                    // other side gets no second extrusion.
                                                    continue;
                                                }

                                                // The extrusion uses every edge loop of the first
                                                // face as its profile, the recomputed normal as its
                                                // direction, and the hit distance as its depth.
                                                XYZ normal = firstFace.ComputeNormal(new UV(0.0, 0.0));
                                                Solid solid4 =
                                                    GeometryCreationUtilities.CreateExtrusionGeometry(
                                                        firstFace.GetEdgesAsCurveLoops(), normal, num);
                                                // Each shape is created and committed in its own
                                                // transaction. The document must therefore be
                                                // modifiable, with no other transaction open on it,
                                                // when this method runs.
                                                using (Transaction transaction =
                                                    new Transaction(document, "Create sphere direct shape"))
                                                {
                                                transaction.Start();
                                                // Shapes go into the generic model category, tagged
                                                // with fixed application id strings.
                                                DirectShape directShape = DirectShape.CreateElement(document,
                                                    new ElementId(BuiltInCategory.OST_GenericModel));
                                                directShape.ApplicationId = "Application id";
                                                directShape.ApplicationDataId = "Geometry object id";
                                                List<GeometryObject> list8 = new List<GeometryObject>();
                                                list8.Add(solid4);
                                                directShape.SetShape(list8);
                                                transaction.Commit();
                                                }
                                                // The room pair is recorded only after its extrusion
                                                // has been committed.
                                                ElementId[] array = new ElementId[2];
                                                array[0] = key2;
                                                array[1] = invalidElementId;
                                                list6.Add(new List<ElementId>(array));
                                            }
                                            else
                                            {
                                                using (Transaction transaction2 =
                                                    new Transaction(document, "Create sphere direct shape"))
                                                {
                                                transaction2.Start();
                                                DirectShape directShape2 = DirectShape.CreateElement(document,
                                                    new ElementId(BuiltInCategory.OST_GenericModel));
                                                directShape2.ApplicationId = "Application id";
                                                directShape2.ApplicationDataId = "Geometry object id";
                                                List<GeometryObject> list9 = new List<GeometryObject>();
                                                // Here the cut piece solid itself is placed, not an
                                                // extrusion.
                                                list9.Add(solid3);
                                                directShape2.SetShape(list9);
                                                transaction2.Commit();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Two curves count as parallel when every tessellation point of the shorter curve lies at
        /// the same distance, within 0.01, from the longer curve. The first point's distance is the
        /// reference; num &lt; 0 marks it as unset, since distances are never negative. With equal
        /// lengths, curve1 is treated as the shorter. Example: segment (0,2)–(1,2) against
        /// (0,0)–(5,0) gives distance 2 at every point, so the result is true. If the shorter curve
        /// extends past the longer one's end, points there are farther away and the result is
        /// false. Coincident curves (distance 0 throughout) also return true.
        /// </summary>
        public static bool CurvesAreParallel(Curve curve1, Curve curve2)
        {
            double num = -1.0;
            Curve curve3 = (curve1.ApproximateLength > curve2.ApproximateLength) ? curve2 : curve1;
            Curve curve4 = (curve1.ApproximateLength > curve2.ApproximateLength) ? curve1 : curve2;
            using (IEnumerator<XYZ> enumerator = curve3.Tessellate().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XYZ xyz = enumerator.Current;
                    if (num < 0.0)
                    {
                        num = curve4.Distance(xyz);
                    }
                    else if (Math.Abs(num - curve4.Distance(xyz)) >= 0.01)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when every tessellation point of the edge lies within minDistance of
        /// the curve, with equality counting as within, so the whole edge runs along the curve. The
        /// first point farther away returns false at once.
        /// </summary>
        public static bool EdgeCheck(Edge edge, Curve curve, double minDistance)
        {
            using (IEnumerator<XYZ> enumerator = edge.AsCurve().Tessellate().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XYZ point = enumerator.Current;
                    double num = curve.Distance(point);
                    if (num > minDistance)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 1 as soon as any edge of any stairs run's solid runs along the curve within the
        /// tolerance FromMeters(0.1) returns; otherwise returns -1. Solids are read both at the top
        /// level and from inside GeometryInstance objects, with non-visible objects included.
        /// </summary>
        public static int GetIntersectionOfCurveAndStairs(Curve curve, Stairs stairs)
        {
            Options options = new Options();
            options.IncludeNonVisibleObjects = true;
            SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
            solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
            IList<XYZ> source = curve.Tessellate();
            Dictionary<int, double> dictionary = new Dictionary<int, double>();
            using (IEnumerator<XYZ> enumerator = source.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XYZ current = enumerator.Current;
                    dictionary.Add(current.GetHashCode(), double.MaxValue);
                }
            }

            using (IEnumerator<ElementId> enumerator2 = stairs.GetStairsRuns().GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    ElementId current2 = enumerator2.Current;
                    // Geometry is read from each run element, resolved by id through the stairs'
                    // document, not from the stairs element itself.
                    using (IEnumerator<GeometryObject> enumerator3 = stairs.Document.GetElement(current2)
                        .get_Geometry(options).GetEnumerator())
                    {
                        while (enumerator3.MoveNext())
                        {
                            GeometryObject current3 = enumerator3.Current;
                            Type typeFromHandle = typeof(Solid);
                            IEnumerator<GeometryObject> enumerator4;
                            if (current3.GetType() == typeFromHandle)
                            {
                                IEnumerator enumerator5 = ((Solid)current3).Edges.GetEnumerator();
                                try
                                {
                                    while (enumerator5.MoveNext())
                                    {
                                        if (EdgeCheck((Edge)enumerator5.Current, curve,
                                                ZenveRix.Utils.Convert.FromMeters(0.1)))
                                        {
                                            return 1;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (enumerator5 is IDisposable disposable)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                            }

                            var typeFromHandle2 = typeof(GeometryInstance);
                            if (current3.GetType() == typeFromHandle2)
                            {
                                // Instance geometry is returned transformed by the instance's
                                // placement, so its edges are compared with the curve in the same
                                // model coordinates as the top-level solids.
                                enumerator4 = ((GeometryInstance)current3).GetInstanceGeometry().GetEnumerator();
                                try
                                {
                                    while (enumerator4.MoveNext())
                                    {
                                        GeometryObject current4 = enumerator4.Current;
                                        Type typeFromHandle3 = typeof(Solid);
                                        if (current4.GetType() != typeFromHandle3)
                                        {
                                            continue;
                                        }

                                        IEnumerator enumerator6 = ((Solid)current4).Edges.GetEnumerator();
                                        try
                                        {
                                            while (enumerator6.MoveNext())
                                            {
                                                if (EdgeCheck((Edge)enumerator6.Current, curve,
                                                        ZenveRix.Utils.Convert.FromMeters(0.1)))
                                                {
                                                    return 1;
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (enumerator6 is IDisposable disposable2)
                                            {
                                                disposable2.Dispose();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    enumerator4?.Dispose();
                                }
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns 2 when any solid of the opening, top-level or inside a GeometryInstance,
        /// contains at least one segment of the curve. Returns -1 when the opening has no geometry
        /// or no solid contains part of the curve.
        /// </summary>
        public static int GetIntersectionOfCurveAndOpening(Curve curve, Opening opening)
        {
            Options options = new Options();
            options.IncludeNonVisibleObjects = true;
            SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
            // With CurveSegmentsInside, SegmentCount counts the parts of the curve that lie inside
            // the solid, so any positive count means the curve passes through it.
            solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
            GeometryElement geometryElement = opening.get_Geometry(options);
            if (!(geometryElement == null))
            {
                using (IEnumerator<GeometryObject> enumerator = geometryElement.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GeometryObject current = enumerator.Current;
                        Type typeFromHandle = typeof(Solid);
                        if (current.GetType() == typeFromHandle)
                        {
                            Solid solid = (Solid)current;
                            if (solid.IntersectWithCurve(curve, solidCurveIntersectionOptions).SegmentCount > 0)
                            {
                                return 2;
                            }
                            continue;
                        }
                        Type typeFromHandle2 = typeof(GeometryInstance);
                        if (current.GetType() == typeFromHandle2)
                        {
                            GeometryInstance geometryInstance = (GeometryInstance)current;
                            using (IEnumerator<GeometryObject> enumerator2 =
                                geometryInstance.GetInstanceGeometry().GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    GeometryObject current2 = enumerator2.Current;
                                    Type typeFromHandle3 = typeof(Solid);
                                    if (current2.GetType() == typeFromHandle3)
                                    {
                                        Solid solid2 = (Solid)current2;
                                        if (solid2.IntersectWithCurve(curve, solidCurveIntersectionOptions).SegmentCount >
                                            0)
                                        {
                                            return 2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Scans loops, and segments within each loop, in order. Returns the first segment whose
        /// curve compares with the given curve as exactly intersectionResult, or null when none
        /// does.
        /// </summary>
        public static BoundarySegment CheckIntersectionType(Document doc, Curve curve,
            IList<IList<BoundarySegment>> boundarySegments, SetComparisonResult intersectionResult)
        {
            using (IEnumerator<IList<BoundarySegment>> enumerator = boundarySegments.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    using (IEnumerator<BoundarySegment> enumerator2 = enumerator.Current.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            BoundarySegment current = enumerator2.Current;
                            if (curve.Intersect(current.GetCurve()) == intersectionResult)
                            {
                                return current;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a segment's element to a code: -1 for a null segment or an id that resolves to no
        /// element; 3, 4 or 1 for three specific category ids; and 2 for any other element,
        /// including one with no category.
        /// </summary>
        public static int GetBoundarySegmentType(Document doc, BoundarySegment segment)
        {
            if (segment != null)
            {
                Element element = doc.GetElement(segment.ElementId);
                if (element != null)
                {
                    if (element.Category != null)
                    {
                        if (element.Category.Id.IntegerValue == -2000011)
                        {
                            return 3;
                        }

                        if (element.Category.Id.IntegerValue == -2001330)
                        {
                            return 4;
                        }

                        if (element.Category.Id.IntegerValue == -2000066)
                        {
                            return 1;
                        }
                    }

                    return 2;
                }
            }

            return -1;
        }

        public static int GetBoundaryType(Curve curve, SpatialElement room)
        {
            SpatialElementBoundaryOptions spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
            // Boundaries are taken at the finish location, with free boundary faces stored.
            spatialElementBoundaryOptions.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
            spatialElementBoundaryOptions.StoreFreeBoundaryFaces = true;
            IList<IList<BoundarySegment>> boundarySegments = room.GetBoundarySegments(spatialElementBoundaryOptions);
            // Comparison modes are tried in the order Equal, Subset, Superset, Overlap, and the
            // first positive code wins. Only the first matching segment per mode is examined, so
            // if its element is missing (-1), the next mode is tried rather than another segment.
            BoundarySegment boundarySegment = CheckIntersectionType(room.Document, curve,
                boundarySegments, SetComparisonResult.Equal);
            int boundarySegmentType = GetBoundarySegmentType(room.Document, boundarySegment);
            if (boundarySegmentType > 0)
            {
                return boundarySegmentType;
            }

            boundarySegment = CheckIntersectionType(room.Document, curve, boundarySegments,
                SetComparisonResult.Subset);
            boundarySegmentType = GetBoundarySegmentType(room.Document, boundarySegment);
            if (boundarySegmentType > 0)
            {
                return boundarySegmentType;
            }

            boundarySegment = CheckIntersectionType(room.Document, curve, boundarySegments,
                SetComparisonResult.Superset);
            boundarySegmentType = GetBoundarySegmentType(room.Document, boundarySegment);
            if (boundarySegmentType > 0)
            {
                return boundarySegmentType;
            }

            boundarySegment = CheckIntersectionType(room.Document, curve, boundarySegments,
                SetComparisonResult.Overlap);
            boundarySegmentType = GetBoundarySegmentType(room.Document, boundarySegment);
            if (boundarySegmentType > 0)
            {
                return boundarySegmentType;
            }

            // When no boundary segment yields a code, every Stairs element in the document is
            // tested, not only those near the room. A curve running along a run edge returns 1.
            IList<Element> list;
            using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(room.Document))
            {
                var typeFromHandle = typeof(Stairs);
                list =
                    filteredElementCollector.WhereElementIsNotElementType().OfClass(typeFromHandle).ToElements();
            }
            using (IEnumerator<Element> enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Stairs stairs = (Stairs)enumerator.Current;
                    boundarySegmentType = GetIntersectionOfCurveAndStairs(curve, stairs);
                    if (boundarySegmentType > 0)
                    {
                        return boundarySegmentType;
                    }
                }
            }

            // Next every opening in the document is tested, and a curve passing through any of its
            // solids returns 2.
            using (FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(room.Document))
            {
                var typeFromHandle2 = typeof(Opening);
                list =
                    filteredElementCollector2.WhereElementIsNotElementType().OfClass(typeFromHandle2).ToElements();
            }
            using (IEnumerator<Element> enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Opening opening = (Opening)enumerator.Current;
                    boundarySegmentType = GetIntersectionOfCurveAndOpening(curve, opening);
                    if (boundarySegmentType > 0)
                    {
                        return boundarySegmentType;
                    }
                }
            }

            // This is the default when nothing matched. The same 1 also comes from one category
            // and from stairs, and 2 comes from both uncategorized or other boundary elements and
            // openings, so the code alone does not reveal which test produced it.
            return 1;
        }
    }
}
