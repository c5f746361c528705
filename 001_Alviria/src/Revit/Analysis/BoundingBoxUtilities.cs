/*
 * Computes axis-aligned extents and longest point-to-point spans for Revit geometry, and the
 * combined bounding box of the elements visible in a view. The Tuple<XYZ, XYZ> methods return (min
 * corner, max corner): leaf helpers scan curve tessellation points, polyline coordinates or face
 * edge loops, and GetMinMax dispatches on each geometry object's runtime type and merges their
 * boxes. It recurses into GeometryInstance geometry. The "2" methods use the same dispatch but
 * return (distance, point A, point B) for the farthest pair of sample points found.
 * GetRealViewBoundingBox works separately from both, merging the per-element boxes that Revit
 * reports for the view.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Common functions that can be applied to all elements
    /// </summary>
    public class BoundingBoxUtilities

    {
        /// <summary>
        /// Returns the axis-aligned box of a curve's tessellation points, or null for a null curve.
        /// For example, points (1,5,0) and (4,2,0) give min (1,2,0) and max (4,5,0).
        /// </summary>
        public static Tuple<XYZ, XYZ> GetCurveMinMax(Curve curve)
        {
            if (curve != null)
            {
                // The min seeds start high and the max seeds start low, so the first vertex
                // replaces all six.
                double minX = int.MaxValue;
                double minY = int.MaxValue;
                double minZ = int.MaxValue;
                double maxX = int.MinValue;
                double maxY = int.MinValue;
                double maxZ = int.MinValue;

                //the size of the element vertex elements
                var vertices = curve.Tessellate();

                // X, Y and Z are tracked independently, so the min corner can combine coordinates
                // taken from different vertices.
                foreach (var vertex in vertices)
                {
                    if (vertex.X < minX) minX = vertex.X;
                    if (vertex.X > maxX) maxX = vertex.X;
                    if (vertex.Y < minY) minY = vertex.Y;
                    if (vertex.Y > maxY) maxY = vertex.Y;
                    if (vertex.Z < minZ) minZ = vertex.Z;
                    if (vertex.Z > maxZ) maxZ = vertex.Z;
                }

                var max = new XYZ(maxX, maxY, maxZ);
                return Tuple.Create(new XYZ(minX, minY, minZ), max);
            }
            return null;
        }

        /// <summary>
        /// Builds a face's box by taking GetCurveMinMax of every curve in every edge loop and
        /// keeping the smallest min and largest max per axis. Returns null for a null face.
        /// </summary>
        public static Tuple<XYZ, XYZ> GetFaceMinMax(Face face)
        {
            if (face != null)
            {
                double minX = int.MaxValue;
                double minY = int.MaxValue;
                double minZ = int.MaxValue;
                double maxX = int.MinValue;
                double maxY = int.MinValue;
                double maxZ = int.MinValue;

                var edges = face.GetEdgesAsCurveLoops();
                foreach (var edgeArr in edges)
                {
                    foreach (var edge in edgeArr)
                    {
                        // Item1 is the curve's min corner and Item2 its max corner, so only Item1
                        // can lower a min and only Item2 can raise a max.
                        var tuple = GetCurveMinMax(edge);

                        if (tuple.Item1.X < minX) minX = tuple.Item1.X;
                        if (tuple.Item2.X > maxX) maxX = tuple.Item2.X;
                        if (tuple.Item1.Y < minY) minY = tuple.Item1.Y;
                        if (tuple.Item2.Y > maxY) maxY = tuple.Item2.Y;
                        if (tuple.Item1.Z < minZ) minZ = tuple.Item1.Z;
                        if (tuple.Item2.Z > maxZ) maxZ = tuple.Item2.Z;
                    }
                }

                var max = new XYZ(maxX, maxY, maxZ);
                return Tuple.Create(new XYZ(minX, minY, minZ), max);
            }
            return null;
        }

        /// <summary>
        /// Copies the GeometryElement's objects into a list so the list overload can do the work.
        /// That overload's null-on-empty result passes straight through.
        /// </summary>
        public static Tuple<XYZ, XYZ> GetMinMax(GeometryElement geometry)
        {
            var geometryList = new List<GeometryObject>();
            foreach (var geometryObject in geometry)
            {
                geometryList.Add(geometryObject);
            }

            return GetMinMax(geometryList);
        }

        /// <summary>
        /// Merges the boxes of every supported geometry object into one (min, max) pair. Any object
        /// whose type matches no branch, such as a point, is ignored. Returns null when nothing
        /// contributed to all six bounds, including for an empty list.
        /// </summary>
        public static Tuple<XYZ, XYZ> GetMinMax(List<GeometryObject> geometryList)
        {
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var minZ = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;
            var maxZ = double.MinValue;

            //linq
            foreach (var geometryObject in geometryList)
            {

                // Matches Face itself or any type whose immediate base class is Face. A deeper
                // subclass would fall through to the later branches.
                if (geometryObject.GetType() == typeof(Face) || geometryObject.GetType().BaseType == typeof(Face))
                {
                    var minMax = GetFaceMinMax((Face)geometryObject);
                    // Both corners of the sub-box go into the Min and the Max. This keeps the
                    // merge correct whichever corner holds the smaller value.
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //Instances
                else if (geometryObject.GetType() == typeof(GeometryInstance))
                {
                    // GetInstanceGeometry returns the instance's geometry in model coordinates, so
                    // nested boxes are merged in the same space as the rest. Recursion handles
                    // instances nested inside instances.
                    var minMax = GetMinMax(((GeometryInstance)geometryObject).GetInstanceGeometry());
                    // A nested instance that contributed nothing returns null; skipping it keeps
                    // the other objects' bounds.
                    if (minMax == null)
                    {
                        continue;
                    }
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //Solid
                else if (geometryObject.GetType() == typeof(Solid))
                {

                    // A solid has no direct box here, so each of its faces is boxed through its
                    // edge loops and merged.
                    foreach (Face face in ((Solid)geometryObject).Faces)
                    {
                        var minMax = GetFaceMinMax(face);
                        minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                        minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                        minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                        maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                        maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                        maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                    }
                }
                //Line
                else if (geometryObject.GetType() == typeof(Line))
                {
                    // An exact Line is handled by the same curve tessellation as every other Curve
                    // below.
                    var minMax = GetCurveMinMax((Curve)geometryObject);
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //Curve
                else if (geometryObject is Curve)
                {
                    var minMax = GetCurveMinMax((Curve)geometryObject);
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //Edge
                else if (geometryObject.GetType() == typeof(Edge))
                {
                    // Edge is converted to a Curve so the shared tessellation path can be used.
                    var minMax = GetCurveMinMax(((Edge)geometryObject).AsCurve());
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //PolyLine
                else if (geometryObject.GetType() == typeof(PolyLine))
                {
                    // Polylines already hold explicit coordinates, so they are scanned directly.
                    var minMax = GetPolylineMinMax((PolyLine)geometryObject);
                    minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                    minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                    minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                    maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                    maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                    maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                }
                //Profile
                else if (geometryObject.GetType() == typeof(Profile))
                {
                    // Profile.Curves is iterated untyped, so each item is cast to Curve before
                    // boxing.
                    foreach (var curve in ((Profile)geometryObject).Curves)
                    {
                        var minMax = GetCurveMinMax((Curve)curve);
                        minX = new[] { minX, minMax.Item1.X, minMax.Item2.X }.Min();
                        minY = new[] { minY, minMax.Item1.Y, minMax.Item2.Y }.Min();
                        minZ = new[] { minZ, minMax.Item1.Z, minMax.Item2.Z }.Min();
                        maxX = new[] { maxX, minMax.Item1.X, minMax.Item2.X }.Max();
                        maxY = new[] { maxY, minMax.Item1.Y, minMax.Item2.Y }.Max();
                        maxZ = new[] { maxZ, minMax.Item1.Z, minMax.Item2.Z }.Max();
                    }
                }
                //Mesh
                else if (geometryObject.GetType() == typeof(Mesh))
                {
                    // Every vertex of every triangle is compared. A mesh with zero triangles adds
                    // nothing.
                    Mesh mesh = (Mesh)geometryObject;
                    for (int i = 0; i < mesh.NumTriangles; i++)
                    {
                        MeshTriangle mt = mesh.get_Triangle(i);
                        for (int j = 0; j < 3; j++)
                        {

                            if (mt.get_Vertex(j).X < minX)  //mt is the tri
                                minX = mt.get_Vertex(j).X;
                            if (mt.get_Vertex(j).X > maxX)
                                maxX = mt.get_Vertex(j).X;
                            if (mt.get_Vertex(j).Y < minY)
                                minY = mt.get_Vertex(j).Y;
                            if (mt.get_Vertex(j).Y > maxY)
                                maxY = mt.get_Vertex(j).Y;
                            if (mt.get_Vertex(j).Z < minZ)
                                minZ = mt.get_Vertex(j).Z;
                            if (mt.get_Vertex(j).Z > maxZ)
                                maxZ = mt.get_Vertex(j).Z;
                        }
                    }
                }
            }

            // If any bound is still at its seed, nothing was merged on that axis and no meaningful
            // box exists.
            if (minX == double.MaxValue || minY == double.MaxValue || minZ == double.MaxValue
                || maxX == double.MinValue || maxY == double.MinValue || maxZ == double.MinValue)
            {
                return null;
            }

            var max = new XYZ(maxX, maxY, maxZ);
            return Tuple.Create(new XYZ(minX, minY, minZ), max);
        }


        /// <summary>
        /// Same per-axis scan as GetCurveMinMax, but over the polyline's stored coordinates instead
        /// of a tessellation. Returns null for a null polyline.
        /// </summary>
        public static Tuple<XYZ, XYZ> GetPolylineMinMax(PolyLine polyline)
        {
            if (polyline != null)
            {
                double minX = int.MaxValue;
                double minY = int.MaxValue;
                double minZ = int.MaxValue;
                double maxX = int.MinValue;
                double maxY = int.MinValue;
                double maxZ = int.MinValue;

                //the size of the element vertex elements
                var vertices = polyline.GetCoordinates();

                foreach (var vertex in vertices)
                {
                    if (vertex.X < minX) minX = vertex.X;
                    if (vertex.X > maxX) maxX = vertex.X;
                    if (vertex.Y < minY) minY = vertex.Y;
                    if (vertex.Y > maxY) maxY = vertex.Y;
                    if (vertex.Z < minZ) minZ = vertex.Z;
                    if (vertex.Z > maxZ) maxZ = vertex.Z;
                }

                var max = new XYZ(maxX, maxY, maxZ);
                return Tuple.Create(new XYZ(minX, minY, minZ), max);
            }
            return null;
        }

        /// <summary>
        /// Finds the largest distance between two sample points within any single geometry object
        /// in the list. It returns that distance with both points. Returns null only for a null or
        /// empty list. If no object yields a pair, the result stays (double.MinValue, origin,
        /// origin). Pairs are never formed across different objects, so this is the longest span
        /// inside one object, not across the set.
        /// </summary>
        public static Tuple<double, XYZ, XYZ> GetMinMax2(List<GeometryObject> geometryList)
        {
            if (geometryList != null && geometryList.Count > 0)
            {
                // The starting distance of double.MinValue lets any real distance, including 0,
                // replace it on the first comparison.
                var length = new Tuple<double, XYZ, XYZ>(double.MinValue, XYZ.Zero, XYZ.Zero);
                foreach (var geometryObject in geometryList)
                {
                    if (geometryObject.GetType() == typeof(Face) || geometryObject.GetType().BaseType == typeof(Face))
                    {
                        var current = GetFaceMinMax2((Face)geometryObject);
                        // The comparison is strict, so when two objects tie, the one seen first is
                        // kept.
                        if (length.Item1 < current.Item1)
                        {
                            length = current;
                        }

                        continue;
                    }
                    //Instance
                    else if (geometryObject.GetType() == typeof(GeometryInstance))
                    {
                        var instance = (GeometryInstance)geometryObject;
                        var geOnsList = new List<GeometryObject>();
                        foreach (var geOns in instance.GetInstanceGeometry())
                        {
                            geOnsList.Add(geOns);
                        }
                        // Instance geometry is collected into a list and searched recursively.
                        // Null comes back when that list is empty, hence the check.
                        var minMax = GetMinMax2(geOnsList);
                        if (minMax != null && length.Item1 < minMax.Item1)
                        {
                            length = minMax;
                        }
                        continue;
                    }
                    //Solid
                    else if (geometryObject.GetType() == typeof(Solid))
                    {
                        foreach (Face face in ((Solid)geometryObject).Faces)
                        {
                            var current = GetFaceMinMax2(face);
                            if (length.Item1 < current.Item1)
                            {
                                length = current;
                            }
                        }
                        continue;
                    }
                    //Curve subtypes
                    else if (geometryObject.GetType().BaseType == typeof(Curve))
                    {
                        var current = GetCurveMinMax2((Curve)geometryObject);
                        if (length.Item1 < current.Item1)
                        {
                            length = current;
                        }
                        continue;
                    }
                    //Curve
                    else if (geometryObject.GetType() == typeof(Curve))
                    {
                        var current = GetCurveMinMax2((Curve)geometryObject);
                        if (length.Item1 < current.Item1)
                        {
                            length = current;
                        }
                        continue;
                    }
                    //Edge
                    else if (geometryObject.GetType() == typeof(Edge))
                    {
                        var current = GetCurveMinMax2(((Edge)geometryObject).AsCurve());
                        if (length.Item1 < current.Item1)
                        {
                            length = current;
                        }
                        continue;
                    }
                    //PolyLine
                    else if (geometryObject.GetType() == typeof(PolyLine))
                    {
                        var current = GetPolylineMinMax2((PolyLine)geometryObject);
                        if (length.Item1 < current.Item1)
                        {
                            length = current;
                        }
                        continue;
                    }
                    //Profile
                    else if (geometryObject.GetType() == typeof(Profile))
                    {
                        foreach (var curve in ((Profile)geometryObject).Curves)
                        {
                            var current = GetCurveMinMax2((Curve)curve);
                            if (length.Item1 < current.Item1)
                            {
                                length = current;
                            }
                        }
                        continue;
                    }
                    //Mesh
                    else if (geometryObject.GetType() == typeof(Mesh))
                    {
                        // For meshes, only the three edges of each triangle are measured: 0-1, 1-2
                        // and 2-0. Points on different triangles are never paired.
                        Mesh mesh = (Mesh)geometryObject;
                        for (int i = 0; i < mesh.NumTriangles; i++)
                        {
                            var tri = mesh.get_Triangle(i);
                            var point1 = tri.get_Vertex(1);
                            var current1 = Tuple.Create(tri.get_Vertex(0).DistanceTo(point1), tri.get_Vertex(0), point1);
                            if (length.Item1 < current1.Item1)
                            {
                                length = current1;
                            }
                            var point2 = tri.get_Vertex(2);
                            var current2 = Tuple.Create(tri.get_Vertex(1).DistanceTo(point2), tri.get_Vertex(1), point2);
                            if (length.Item1 < current2.Item1)
                            {
                                length = current2;
                            }
                            var point3 = tri.get_Vertex(0);
                            var current3 = Tuple.Create(tri.get_Vertex(2).DistanceTo(point3), tri.get_Vertex(2), point3);
                            if (length.Item1 < current3.Item1)
                            {
                                length = current3;
                            }
                        }

                        continue;
                    }
                }

                return length;
            }
            return null;
        }

        /// <summary>
        /// Compares every ordered pair of tessellation points and keeps the farthest pair found
        /// first. For example, points (0,0,0), (3,4,0) and (6,0,0) give distances 5, 6 and 5. The
        /// result is (6, (0,0,0), (6,0,0)): the reversed pair ties and does not replace it. With
        /// fewer than two points, the distance stays double.MinValue.
        /// </summary>
        public static Tuple<double, XYZ, XYZ> GetCurveMinMax2(Curve curve)
        {
            if (curve != null)
            {
                var result = new Tuple<double, XYZ, XYZ>(double.MinValue, XYZ.Zero, XYZ.Zero);
                //the size of the element vertex elements
                var vertices = curve.Tessellate();

                // The search costs n² distance calls, so a finely tessellated curve is slow.
                for (int i = 0; i < vertices.Count; i++)
                {
                    var currentVertex = vertices[i];
                    for (int j = 0; j < vertices.Count; j++)
                    {
                        if (i != j)
                        {
                            var nextVertex = vertices[j];
                            var vertexDistance = currentVertex.DistanceTo(nextVertex);
                            if (result.Item1 < vertexDistance)
                            {
                                result = Tuple.Create(vertexDistance, currentVertex, nextVertex);
                            }
                        }
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Pools tessellation points from every curve of every edge loop and runs the same
        /// all-pairs search as GetCurveMinMax2. The pair can therefore span different edges, or
        /// outer and inner loops.
        /// </summary>
        public static Tuple<double, XYZ, XYZ> GetFaceMinMax2(Face face)
        {
            if (face != null)
            {
                var result = new Tuple<double, XYZ, XYZ>(double.MinValue, XYZ.Zero, XYZ.Zero);
                var vertexs = new List<XYZ>();
                var faceEdgeLoops = face.GetEdgesAsCurveLoops();
                foreach (var curveLoop in faceEdgeLoops)
                {
                    foreach (var curve in curveLoop)
                    {
                        // Neighbouring edges share endpoints, so points repeat. A repeated point
                        // only adds zero distances, which never beat a larger one.
                        vertexs.AddRange(curve.Tessellate());
                    }
                }
                for (int i = 0; i < vertexs.Count; i++)
                {
                    var currentVertex = vertexs[i];
                    for (int j = 0; j < vertexs.Count; j++)
                    {
                        if (i != j)
                        {
                            var nextVertex = vertexs[j];
                            var vertexDistance = currentVertex.DistanceTo(nextVertex);
                            if (result.Item1 < vertexDistance)
                            {
                                result = Tuple.Create(vertexDistance, currentVertex, nextVertex);
                            }
                        }
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Copies the polyline coordinates into an indexable list and finds the farthest pair with
        /// the same all-pairs search.
        /// </summary>
        public static Tuple<double, XYZ, XYZ> GetPolylineMinMax2(PolyLine polyline)
        {
            if (polyline != null)
            {
                var result = new Tuple<double, XYZ, XYZ>(double.MinValue, XYZ.Zero, XYZ.Zero);
                var coordinates = new List<XYZ>();
                //the size of the element vertex elements
                foreach (var item in polyline.GetCoordinates())
                {
                    coordinates.Add(item);
                }

                for (int i = 0; i < coordinates.Count; i++)
                {
                    var currentVertex = coordinates[i];
                    for (int j = 0; j < coordinates.Count; j++)
                    {
                        if (i != j)
                        {
                            var nextVertex = coordinates[j];
                            var vertexDistance = currentVertex.DistanceTo(nextVertex);
                            if (result.Item1 < vertexDistance)
                            {
                                result = Tuple.Create(vertexDistance, currentVertex, nextVertex);
                            }
                        }
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Merges the bounding boxes of the non-type elements collected for the view into one (min,
        /// max) pair. Elements with no geometry, empty geometry or no box for that view are
        /// skipped. Returns null when none contributed.
        /// </summary>
        public static Tuple<XYZ, XYZ> GetRealViewBoundingBox(View view)
        {
            double minX = int.MaxValue;
            double minY = int.MaxValue;
            double minZ = int.MaxValue;
            double maxX = int.MinValue;
            double maxY = int.MinValue;
            double maxZ = int.MinValue;
            // Tracks whether any element contributed, since the seeds alone cannot signal an empty
            // result.
            var found = false;

            //all elements excluding types.
            IList<Element> collector;
            // Passing view.Id limits the collector to elements visible in that view. ToElements
            // builds the list before the collector is disposed.
            using (var elementCollector = new FilteredElementCollector(view.Document, view.Id))
            {
                collector = elementCollector.WhereElementIsNotElementType().ToElements();
            }
            // Default Options are used, so the geometry test runs at the default detail level.
            var opt = new Options();
            foreach (var elem in collector)
            {

                //the element geometry
                var geometryElem = elem.get_Geometry(opt);
                if (geometryElem == null)
                {
                    continue;
                }

                //check whether the geometry holds any object
                var valid = false;
                // A single MoveNext is enough to learn whether the geometry is non-empty without
                // walking all of it.
                using (var enumerator = geometryElem.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        valid = true;
                        break;
                    }
                }
                //If the element is invalid Do the following
                if (!valid)
                {
                    continue;
                }
                // The box requested for this view may be null even when the element has geometry.
                var boundingBox = elem.get_BoundingBox(view);
                if (boundingBox == null)
                {
                    continue;
                }
                //minimum and maximum xyz for an element
                if (boundingBox.Min.X < minX) minX = boundingBox.Min.X;
                // Each corner is tested against both the min and the max, so the merge holds even
                // if Min is not below Max on some axis.
                if (boundingBox.Min.X > maxX) maxX = boundingBox.Min.X;

                if (boundingBox.Min.Y < minY) minY = boundingBox.Min.Y;
                if (boundingBox.Min.Y > maxY) maxY = boundingBox.Min.Y;

                if (boundingBox.Min.Z < minZ) minZ = boundingBox.Min.Z;
                if (boundingBox.Min.Z > maxZ) maxZ = boundingBox.Min.Z;

                if (boundingBox.Max.X < minX) minX = boundingBox.Max.X;
                if (boundingBox.Max.X > maxX) maxX = boundingBox.Max.X;
                if (boundingBox.Max.Y < minY) minY = boundingBox.Max.Y;
                if (boundingBox.Max.Y > maxY) maxY = boundingBox.Max.Y;
                if (boundingBox.Max.Z < minZ) minZ = boundingBox.Max.Z;
                if (boundingBox.Max.Z > maxZ) maxZ = boundingBox.Max.Z;
                // Set only after the box is merged, so skipped elements never count as found.
                found = true;
            }

            if (!found)
            {
                return null;
            }

            var max = new XYZ(maxX, maxY, maxZ);
            
            return Tuple.Create(new XYZ(minX, minY, minZ), max);
        }
    }
}
