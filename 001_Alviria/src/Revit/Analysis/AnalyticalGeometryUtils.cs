/*
 * Converts Revit geometry into solids, faces and point sets for analysis. Faces, meshes and point
 * loops are tessellated and rebuilt as solids through TessellatedShapeBuilder. Door and window
 * families are searched for panel solids, glazing faces and opening frames, and stair runs, rooms
 * and floors get simplified or unioned solids. Tessellated loops pass from TesselateFace through
 * the two OptimizeLoop overloads into the builder, and any Mesh a build returns goes back through
 * MeshToValidDirectShapeGeometry. Some methods open family documents or start subtransactions, so
 * they depend on the caller's transaction state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Alviria.Revit.Analysis
{
	/// <summary>
	/// Every member is static and no state is kept between calls, so the methods can be called in
	/// any order.
	/// </summary>
	public class AnalyticalGeometryUtils
	{
		/// <summary>
		/// Normalizes both vectors and checks that their cross product is near zero, so opposite
		/// directions count as parallel too. Example: (1,0,0) and (-2,0,0) give a zero cross
		/// product, so the result is true. (1,0,0) and (1,0.01,0) give a Z component of about 0.01,
		/// so the result is false.
		/// </summary>
		public static bool IsParallel(XYZ v1, XYZ v2)

		{
			XYZ xyz = v1.Normalize().CrossProduct(v2.Normalize());
			// Each component is tested against 0.001 on its own. For unit vectors this bounds the
			// sine of the angle between them, per axis.
			return Math.Abs(0.0 - xyz.X) < 0.001 && Math.Abs(0.0 - xyz.Y) < 0.001 && Math.Abs(0.0 - xyz.Z) < 0.001;
		}

		/// <summary>
		/// Each mesh triangle becomes a three-vertex TessellatedFace, and the faces are built as
		/// one connected set. Only results whose exact runtime type is Solid are returned. A mesh
		/// with no triangles, or one that can't form a valid solid, yields an empty list rather
		/// than null.
		/// </summary>
		public static List<GeometryObject> MeshToValidDirectShapeGeometry(Mesh inputMesh, ElementId materialId)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			List<TessellatedFace> list2 = new List<TessellatedFace>();
			int num = 0;
			// The do-while is wrapped in this check so that a mesh with zero triangles never calls
			// get_Triangle(0).
			if (0 < inputMesh.NumTriangles)
			{
				do
				{
					MeshTriangle meshTriangle = inputMesh.get_Triangle(num);
					List<XYZ> list3 = new List<XYZ>();
					list3.Add(meshTriangle.get_Vertex(0));
					list3.Add(meshTriangle.get_Vertex(1));
					list3.Add(meshTriangle.get_Vertex(2));
					list2.Add(new TessellatedFace(list3, materialId));
					num++;
				}
				while (num < inputMesh.NumTriangles);
			}
			if (list2.Count <= 0)
			{
				return list;
			}
			TessellatedShapeBuilder tessellatedShapeBuilder = new TessellatedShapeBuilder();
			tessellatedShapeBuilder.OpenConnectedFaceSet(false);
			foreach (TessellatedFace item in list2)
			{
				// A triangle the builder would reject is left out silently rather than aborting
				// the whole build.
				if (tessellatedShapeBuilder.DoesFaceHaveEnoughLoopsAndVertices(item))
				{
					tessellatedShapeBuilder.AddFace(item);
				}
			}
			tessellatedShapeBuilder.CloseConnectedFaceSet();
			tessellatedShapeBuilder.Target = TessellatedShapeBuilderTarget.Solid;
			// The Abort fallback keeps the builder from producing lesser geometry when no Solid
			// can be formed. In that case the list below stays empty.
			tessellatedShapeBuilder.Fallback = TessellatedShapeBuilderFallback.Abort;
			tessellatedShapeBuilder.Build();
			TessellatedShapeBuilderResult buildResult = tessellatedShapeBuilder.GetBuildResult();
			if (!buildResult.HasInvalidData)
			{
				foreach (GeometryObject current2 in buildResult.GetGeometricalObjects())
				{
					// This is an exact type comparison, so only objects whose runtime type is
					// Solid itself are kept.
					if (current2.GetType() == typeof(Solid))
					{
						list.Add(current2);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns solids for one face. An exact CylindricalFace goes through triangulation and the
		/// mesh path; any other face goes through TesselateFace, so its curved edges are
		/// approximated by their tessellation points. onlyOuterLoops is passed through to
		/// TesselateFace.
		/// </summary>
		public static List<GeometryObject> FaceToValidDirectShapeGeometry(Face inputFace, ElementId materialId, bool onlyOuterLoops)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			// The check uses GetType equality, so subclasses of CylindricalFace take the
			// TesselateFace branch.
			if (inputFace.GetType() == typeof(CylindricalFace))
			{
				list.AddRange(MeshToValidDirectShapeGeometry(inputFace.Triangulate(), materialId));
			}
			else
			{
				List<TessellatedFace> list2 = TesselateFace(inputFace, materialId, onlyOuterLoops);
				// If TesselateFace finds no usable outer loop, the result is an empty list.
				if (list2.Count <= 0)
				{
					return list;
				}
				TessellatedShapeBuilder tessellatedShapeBuilder = new TessellatedShapeBuilder();
				tessellatedShapeBuilder.OpenConnectedFaceSet(false);
				foreach (TessellatedFace item in list2)
				{
					if (tessellatedShapeBuilder.DoesFaceHaveEnoughLoopsAndVertices(item))
					{
						tessellatedShapeBuilder.AddFace(item);
					}
				}
				tessellatedShapeBuilder.CloseConnectedFaceSet();
				tessellatedShapeBuilder.Target = TessellatedShapeBuilderTarget.Solid;
				tessellatedShapeBuilder.Fallback = TessellatedShapeBuilderFallback.Abort;
				tessellatedShapeBuilder.Build();
				TessellatedShapeBuilderResult buildResult = tessellatedShapeBuilder.GetBuildResult();
				if (!buildResult.HasInvalidData)
				{
					foreach (GeometryObject current2 in buildResult.GetGeometricalObjects())
					{
						if (current2.GetType() == typeof(Solid))
						{
							list.Add(current2);
						}
						else if (current2.GetType() == typeof(Mesh))
						{
							list.AddRange(MeshToValidDirectShapeGeometry((Mesh)current2, materialId));
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Wraps a single point loop as one TessellatedFace and builds it as a solid. The face is
		/// checked before the face set is opened, so a loop with too few vertices yields an empty
		/// list without touching the builder further.
		/// </summary>
		public static List<GeometryObject> LoopToValidDirectShapeGeometry(List<XYZ> loopPoints, ElementId materialId)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			TessellatedFace tessellatedFace = new TessellatedFace(loopPoints, materialId);
			TessellatedShapeBuilder tessellatedShapeBuilder = new TessellatedShapeBuilder();
			if (tessellatedShapeBuilder.DoesFaceHaveEnoughLoopsAndVertices(tessellatedFace))
			{
				tessellatedShapeBuilder.OpenConnectedFaceSet(false);
				tessellatedShapeBuilder.AddFace(tessellatedFace);
				tessellatedShapeBuilder.CloseConnectedFaceSet();
				tessellatedShapeBuilder.Target = TessellatedShapeBuilderTarget.Solid;
				tessellatedShapeBuilder.Fallback = TessellatedShapeBuilderFallback.Abort;
				tessellatedShapeBuilder.Build();
				TessellatedShapeBuilderResult buildResult = tessellatedShapeBuilder.GetBuildResult();
				if (!buildResult.HasInvalidData)
				{
					foreach (GeometryObject current2 in buildResult.GetGeometricalObjects())
					{
						if (current2.GetType() == typeof(Solid))
						{
							list.Add(current2);
						}
						else if (current2.GetType() == typeof(Mesh))
						{
							list.AddRange(MeshToValidDirectShapeGeometry((Mesh)current2, materialId));
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Splits a face's edge loops into TessellatedFaces. A loop counts as outer when it is open
		/// or counterclockwise about the face normal, and as inner (a hole) otherwise. Every loop
		/// is cleaned by OptimizeLoop before it is used.
		/// </summary>
		public static List<TessellatedFace> TesselateFace(Face inputFace, ElementId materialId, bool onlyOuterLoops)
		{
			List<TessellatedFace> list = new List<TessellatedFace>();
			List<IList<XYZ>> list2 = new List<IList<XYZ>>();
			if (onlyOuterLoops)
			{
				List<IList<XYZ>> list3 = new List<IList<XYZ>>();
				// For an exact PlanarFace the stored FaceNormal is used; for any other face the
				// normal is sampled at UV (0,0). That single normal then decides orientation for
				// every loop.
				XYZ xYZ = ((!(inputFace.GetType() == typeof(PlanarFace))) ? inputFace.ComputeNormal(new UV(0.0, 0.0)) : ((PlanarFace)inputFace).FaceNormal);
				using (IEnumerator<CurveLoop> enumerator = inputFace.GetEdgesAsCurveLoops().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CurveLoop current = enumerator.Current;
						// With onlyOuterLoops, clockwise loops are dropped, so holes are filled.
						// Each outer loop becomes its own face.
						if (current.IsOpen() || current.IsCounterclockwise(xYZ))
						{
							list3.Add(OptimizeLoop(current));
						}
					}
				}
				foreach (IList<XYZ> item in list3)
				{
					list.Add(new TessellatedFace(item, materialId));
				}
				return list;
			}
			List<IList<XYZ>> list4 = new List<IList<XYZ>>();
			using (IEnumerator<CurveLoop> enumerator2 = inputFace.GetEdgesAsCurveLoops().GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					CurveLoop current2 = enumerator2.Current;
					// In this branch the normal is always computed at UV (0,0), even for planar
					// faces, and it is recomputed for each loop.
					if (current2.IsOpen() || current2.IsCounterclockwise(inputFace.ComputeNormal(new UV(0.0, 0.0))))
					{
						list2.Add(OptimizeLoop(current2));
					}
					else
					{
						list4.Add(OptimizeLoop(current2));
					}
				}
			}
			// With exactly one outer loop, a single face is built with that loop first, followed
			// by every inner loop as a hole.
			if (list2.Count == 1)
			{
				List<IList<XYZ>> list5 = new List<IList<XYZ>>();
				list5.Add(list2[0]);
				list5.AddRange(list4);
				list.Add(new TessellatedFace(list5, materialId));
			}
			else if (list2.Count > 1)
			{
				foreach (IList<XYZ> item2 in list2)
				{
					list.Add(new TessellatedFace(item2, materialId));
				}
			}
			return list;
		}

		/// <summary>
		/// Drops points that lie on a straight line between their neighbours, using IsParallel. The
		/// list passed in is edited and returned as the same instance. Example:
		/// (0,0,0),(1,0,0),(2,0,0),(2,2,0),(0,2,0) loses (1,0,0) and keeps the four corners. Lists
		/// with three or fewer points are returned unchanged.
		/// </summary>
		public static List<XYZ> OptimizeLoop(List<XYZ> loopPoints)
		{
			if (loopPoints.Count > 3)
			{
				int num = 0;
				while (num < loopPoints.Count - 2)
				{
					XYZ xYZ = loopPoints[num];
					// num + 2 - 1 is the middle point of the triple starting at num.
					XYZ xYZ2 = loopPoints[num + 2 - 1];
					XYZ xYZ3 = loopPoints[num + 2].Subtract(xYZ2);
					if (IsParallel(xYZ2.Subtract(xYZ), xYZ3))
					{
						// After a removal the index stays where it is, so the new triple starting
						// at num is tested again. This lets a run of several collinear points
						// collapse fully.
						loopPoints.Remove(xYZ2);
					}
					else
					{
						num++;
					}
				}
				// Wrap-around check for point 0: it is removed when the segment from point 1 and
				// the segment to the last point are parallel.
				if (loopPoints.Count > 3)
				{
					XYZ v = loopPoints[1];
					XYZ xYZ4 = loopPoints[0];
					XYZ xYZ5 = loopPoints[loopPoints.Count - 1].Subtract(xYZ4);
					if (IsParallel(xYZ4.Subtract(v), xYZ5))
					{
						loopPoints.Remove(xYZ4);
					}
				}
				// Wrap-around check for the last point, between point 0 and the second-to-last
				// point. Each of these checks runs only while more than three points remain.
				if (loopPoints.Count > 3)
				{
					XYZ xYZ6 = loopPoints[0];
					XYZ xYZ7 = loopPoints[loopPoints.Count - 1];
					XYZ xYZ8 = loopPoints[loopPoints.Count - 2].Subtract(xYZ7);
					if (IsParallel(xYZ7.Subtract(xYZ6), xYZ8))
					{
						loopPoints.Remove(xYZ7);
					}
				}
			}
			return loopPoints;
		}

		/// <summary>
		/// Tessellates the curves of the loop in order into one point list, then cleans it with the
		/// list overload.
		/// </summary>
		public static List<XYZ> OptimizeLoop(CurveLoop loop)
		{
			List<XYZ> list = new List<XYZ>();
			using (IEnumerator<Curve> enumerator = loop.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Curve current = enumerator.Current;
					var enumerator2 = current.Tessellate().GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							XYZ current2 = enumerator2.Current;
							// A point almost equal to the previous one is skipped, so the endpoint
							// shared by consecutive curves appears once. Only neighbouring points
							// are compared.
							if (list.Count <= 0 || !list[list.Count - 1].IsAlmostEqualTo(current2))
							{
								list.Add(current2);
							}
						}
					}
					finally
					{
						enumerator2?.Dispose();
					}
				}
			}
			return OptimizeLoop(list);
		}

		/// <summary>
		/// Returns null unless the instance's category id is -2000023. Otherwise it opens the
		/// family document and collects the Solids of elements in categories -2000025 and -2000031.
		/// Each solid is moved into the model by the instance's total transform.
		/// </summary>
		public static List<GeometryObject> GetPanelGeometryFromDoor(FamilyInstance door)
		{
			if (door.Category != null && door.Category.Id.IntegerValue == -2000023)
			{
				Options options = new Options();
				List<GeometryObject> list = new List<GeometryObject>();
				Family family = door.Symbol.Family;
				// EditFamily opens a separate family document, which is closed without saving at
				// the end. EditFamily can't be called while the project document has an open
				// transaction.
				Document doc = door.Document.EditFamily(family);
				using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc))
				{
					foreach (Element element in filteredElementCollector.OfCategory((BuiltInCategory)(-2000025)).ToElements())
					{
						// Only top-level objects of exact type Solid are taken; GeometryInstances
						// inside the family are not entered.
						foreach (GeometryObject current2 in element.get_Geometry(options))
						{
							if (current2.GetType() == typeof(Solid))
							{
								Transform totalTransform = door.GetTotalTransform();
								Solid solid = (Solid)current2;
								list.Add(SolidUtils.CreateTransformed(solid, totalTransform));
							}
						}
					}
				}
				using (FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(doc))
				{
					foreach (Element element2 in filteredElementCollector2.OfCategory((BuiltInCategory)(-2000031)).ToElements())
					{
						foreach (GeometryObject current4 in element2.get_Geometry(options))
						{
							if (current4.GetType() == typeof(Solid))
							{
								Transform totalTransform2 = door.GetTotalTransform();
								Solid solid2 = (Solid)current4;
								list.Add(SolidUtils.CreateTransformed(solid2, totalTransform2));
							}
						}
					}
				}
				doc.Close(false);
				return list;
			}
			return null;
		}

		/// <summary>
		/// Same collection as GetPanelGeometryFromDoor, but for a symbol. There is no category gate
		/// and no transform, so the solids stay in family coordinates, and each one is cloned
		/// before the family document is closed.
		/// </summary>
		public static List<GeometryObject> GetPanelGeometryFromDoorSymbol(FamilySymbol doorSymbol)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			Family family = doorSymbol.Family;
			Document doc = doorSymbol.Document.EditFamily(family);
			Options options = new Options();
			using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc))
			{
				foreach (Element element in filteredElementCollector.OfCategory((BuiltInCategory)(-2000025)).ToElements())
				{
					foreach (GeometryObject current2 in element.get_Geometry(options))
					{
						if (current2.GetType() == typeof(Solid))
						{
							list.Add(SolidUtils.Clone((Solid)current2));
						}
					}
				}
			}
			using (FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(doc))
			{
				foreach (Element element2 in filteredElementCollector2.OfCategory((BuiltInCategory)(-2000031)).ToElements())
				{
					foreach (GeometryObject current4 in element2.get_Geometry(options))
					{
						if (current4.GetType() == typeof(Solid))
						{
							list.Add(SolidUtils.Clone((Solid)current4));
						}
					}
				}
			}
			doc.Close(false);
			return list;
		}

		/// <summary>
		/// Builds a solid that fills a wall opening. The opening faces' edge points are searched
		/// for the farthest-apart pair, and their height difference sets the depth of a downward
		/// extrusion of the first opening face whose normal points straight down. Returns null for
		/// an instance with no host, a host whose exact type isn't Wall, no opening faces, or zero
		/// height.
		/// </summary>
		public static Solid GetFamilyInstanceFrame(FamilyInstance familyInstance)
		{
			if (familyInstance == null)
			{
				return null;
			}
			if (familyInstance.Host != null && familyInstance.Host.GetType() == typeof(Wall))
			{
				List<GeometryObject> list = new List<GeometryObject>();
				foreach (PlanarFace item4 in Module1.GetWallOpeningPlanarFaces((Wall)familyInstance.Host, familyInstance.Id))
				{
					list.Add(item4);
				}
				if (list.Count == 0)
				{
					return null;
				}
				List<XYZ> list2 = new List<XYZ>();
				foreach (Face item5 in list)
				{
					foreach (CurveLoop item6 in item5.GetEdgesAsCurveLoops())
					{
						foreach (Curve item7 in item6)
						{
							list2.AddRange(item7.Tessellate());
						}
					}
				}
				double num = 0.0;
				SortedDictionary<double, List<Tuple<XYZ, XYZ>>> sortedDictionary = new SortedDictionary<double, List<Tuple<XYZ, XYZ>>>();
				// Every ordered pair of points is measured, which is quadratic in the number of
				// tessellation points. Pairs are grouped by distance, and the largest distance is
				// tracked in num.
				foreach (XYZ item in list2)
				{
					foreach (XYZ item2 in list2)
					{
						if (item2 != item)
						{
							double num2 = item.DistanceTo(item2);
							if (num2 > num)
							{
								num = num2;
							}
							if (!sortedDictionary.ContainsKey(num2))
							{
								sortedDictionary.Add(num2, new List<Tuple<XYZ, XYZ>>());
							}
							sortedDictionary[num2].Add(Tuple.Create(item, item2));
						}
					}
				}
				// The dictionary is empty when fewer than two distinct point objects exist. num
				// then stays 0, and the lookup below would have no key.
				if (sortedDictionary.Values.Count == 0)
				{
					return null;
				}
				List<Tuple<XYZ, XYZ>> list3 = sortedDictionary[num];
				// The first pair at the largest distance is split by Z into a lower and an upper
				// point; on equal Z the second item counts as lower. Example: (0,0,0) and (1,0,2)
				// are about 2.236 apart and give a height of 2.
				XYZ xYZ = ((!(list3[0].Item1.Z < list3[0].Item2.Z)) ? list3[0].Item2 : list3[0].Item1);
				XYZ xYZ2 = ((!(list3[0].Item1.Z < list3[0].Item2.Z)) ? list3[0].Item1 : list3[0].Item2);
				double num3 = xYZ2.Z - xYZ.Z;
				if (num3 > 0.0)
				{
					foreach (Face item8 in list)
					{
						// The first downward-facing opening face is extruded along -Z by that
						// height. If no face faces down, the method falls through to null.
						if (item8.ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ.Negate()))
						{
							SolidOptions solidOptions = new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId);
							XYZ basisZ = XYZ.BasisZ.Negate();
							return GeometryCreationUtilities.CreateExtrusionGeometry(item8.GetEdgesAsCurveLoops(), basisZ, num3, solidOptions);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a box for an instance from two diagonals. One is the farthest point pair of the
		/// wall opening faces; the other is the farthest pair of the instance's own solids. Its
		/// footprint spans the opening along FacingOrientation and the geometry across it, and it
		/// is extruded upward by the geometry's height.
		/// </summary>
		public static Solid GetFamilyInstanceFrame(FamilyInstance familyInstance, List<GeometryObject> familyInstanceGeometry)
		{
			if (familyInstance == null)
			{
				return null;
			}
			if (familyInstanceGeometry.Count == 0)
			{
				return null;
			}
			List<GeometryObject> list = new List<GeometryObject>();
			// The is check accepts Wall and any subclass, unlike the exact type check in the other
			// overload.
			if (familyInstance.Host != null && !(familyInstance.Host is Wall))
			{
				return null;
			}
			foreach (PlanarFace item in Module1.GetWallOpeningPlanarFaces((Wall)familyInstance.Host, familyInstance.Id))
			{
				list.Add(item);
			}
			if (list.Count == 0)
			{
				return null;
			}
			List<XYZ> list2 = new List<XYZ>();
			foreach (Face item2 in list)
			{
				foreach (CurveLoop item3 in item2.GetEdgesAsCurveLoops())
				{
					foreach (Curve item4 in item3)
					{
						list2.AddRange(item4.Tessellate());
					}
				}
			}
			double num = 0.0;
			SortedDictionary<double, List<Tuple<XYZ, XYZ>>> sortedDictionary = new SortedDictionary<double, List<Tuple<XYZ, XYZ>>>();
			foreach (XYZ item5 in list2)
			{
				foreach (XYZ item6 in list2)
				{
					if (item6 != item5)
					{
						double num2 = item5.DistanceTo(item6);
						if (num2 > num)
						{
							num = num2;
						}
						if (!sortedDictionary.ContainsKey(num2))
						{
							sortedDictionary.Add(num2, new List<Tuple<XYZ, XYZ>>());
						}
						sortedDictionary[num2].Add(Tuple.Create(item5, item6));
					}
				}
			}
			if (sortedDictionary.Values.Count == 0)
			{
				return null;
			}
			// xYZ and xYZ2 are the lower and upper ends of the opening's farthest pair; they fix
			// the two planes below.
			List<Tuple<XYZ, XYZ>> list3 = sortedDictionary[num];
			XYZ xYZ = ((!(list3[0].Item1.Z < list3[0].Item2.Z)) ? list3[0].Item2 : list3[0].Item1);
			XYZ xYZ2 = ((!(list3[0].Item1.Z < list3[0].Item2.Z)) ? list3[0].Item1 : list3[0].Item2);
			List<XYZ> list4 = new List<XYZ>();
			foreach (GeometryObject item7 in familyInstanceGeometry)
			{
				if (item7.GetType() == typeof(Solid))
				{
					foreach (Face item8 in ((Solid)item7).Faces)
					{
						foreach (CurveLoop item9 in item8.GetEdgesAsCurveLoops())
						{
							foreach (Curve item10 in item9)
							{
								list4.AddRange(item10.Tessellate());
							}
						}
					}
				}
			}
			// The same farthest-pair search runs over the edges of every exact Solid in
			// familyInstanceGeometry.
			double num3 = 0.0;
			SortedDictionary<double, List<Tuple<XYZ, XYZ>>> sortedDictionary2 = new SortedDictionary<double, List<Tuple<XYZ, XYZ>>>();
			foreach (XYZ item11 in list4)
			{
				foreach (XYZ item12 in list4)
				{
					if (item12 != item11)
					{
						double num4 = item11.DistanceTo(item12);
						if (num4 > num3)
						{
							num3 = num4;
						}
						if (!sortedDictionary2.ContainsKey(num4))
						{
							sortedDictionary2.Add(num4, new List<Tuple<XYZ, XYZ>>());
						}
						sortedDictionary2[num4].Add(Tuple.Create(item11, item12));
					}
				}
			}
			if (sortedDictionary2.Values.Count == 0)
			{
				return null;
			}
			List<Tuple<XYZ, XYZ>> list5 = sortedDictionary2[num3];
			XYZ xYZ3 = ((!(list5[0].Item1.Z < list5[0].Item2.Z)) ? list5[0].Item2 : list5[0].Item1);
			XYZ xYZ4 = ((!(list5[0].Item1.Z < list5[0].Item2.Z)) ? list5[0].Item1 : list5[0].Item2);
			// xYZ5 is the geometry's low end. xYZ6 takes the XY of the high end, dropped to the
			// low end's Z, so both base points share one elevation.
			XYZ xYZ5 = new XYZ(xYZ3.X, xYZ3.Y, xYZ3.Z);
			XYZ xYZ6 = new XYZ(xYZ4.X, xYZ4.Y, xYZ3.Z);
			// Both planes have FacingOrientation as their normal, one through each end of the
			// opening's diagonal. Their separation is the opening's depth along the facing.
			Plane plane = Plane.CreateByNormalAndOrigin(familyInstance.FacingOrientation, xYZ);
			Plane plane2 = Plane.CreateByNormalAndOrigin(familyInstance.FacingOrientation, xYZ2);
			double parameter = 0.0;
			UV p = null;
			// The out distance is discarded, and only the in-plane UV is kept. The same variable
			// is overwritten by each Project call.
			plane.Project(xYZ5, out p, out parameter);
			UV p2 = null;
			plane2.Project(xYZ5, out p2, out parameter);
			UV p3 = null;
			plane2.Project(xYZ6, out p3, out parameter);
			UV p4 = null;
			plane.Project(xYZ6, out p4, out parameter);
			XYZ yVec = plane.YVec;
			double v = p.V;
			XYZ xYZ13 = v * yVec;
			XYZ xVec = plane.XVec;
			double u = p.U;
			XYZ xYZ14 = u * xVec;
			// Origin + U·XVec + V·YVec rebuilds the point's orthogonal projection onto the plane.
			// The four corners alternate between the two planes, so consecutive lines form a
			// closed rectangle. When the facing is horizontal, all four stay at xYZ5's Z.
			XYZ xYZ15 = plane.Origin + xYZ14 + xYZ13;
			XYZ yVec2 = plane2.YVec;
			double v2 = p2.V;
			XYZ xYZ16 = v2 * yVec2;
			XYZ xVec2 = plane2.XVec;
			double u2 = p2.U;
			XYZ xYZ17 = u2 * xVec2;
			XYZ xYZ18 = plane2.Origin + xYZ17 + xYZ16;
			XYZ yVec3 = plane2.YVec;
			double v3 = p3.V;
			XYZ xYZ19 = v3 * yVec3;
			XYZ xVec3 = plane2.XVec;
			double u3 = p3.U;
			XYZ xYZ20 = u3 * xVec3;
			XYZ xYZ21 = plane2.Origin + xYZ20 + xYZ19;
			XYZ yVec4 = plane.YVec;
			double v4 = p4.V;
			XYZ xYZ22 = v4 * yVec4;
			XYZ xVec4 = plane.XVec;
			double u4 = p4.U;
			XYZ xYZ23 = u4 * xVec4;
			XYZ xYZ24 = plane.Origin + xYZ23 + xYZ22;
			// The extrusion height is the geometry diagonal's rise, measured from its lower end.
			double num5 = xYZ4.Z - xYZ3.Z;
			Curve[] source = new Curve[4]
			{
				Line.CreateBound(xYZ15, xYZ18),
				Line.CreateBound(xYZ18, xYZ21),
				Line.CreateBound(xYZ21, xYZ24),
				Line.CreateBound(xYZ24, xYZ15)
			};
			List<Curve> source2 = new List<Curve>(source);
			CurveLoop[] source3 = new CurveLoop[1]
			{
				CurveLoop.Create(source2)
			};
			List<CurveLoop> list6 = new List<CurveLoop>(source3);
			SolidOptions solidOptions = new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId);
			return GeometryCreationUtilities.CreateExtrusionGeometry(list6, XYZ.BasisZ, num5, solidOptions);
		}

		/// <summary>
		/// Returns a box around a door's panel solids, aligned with the door's own axes. The solids
		/// are unioned, moved into the family frame with the inverse transform, bounded there,
		/// extruded from the minimum Z, and moved back with the total transform.
		/// </summary>
		public static Solid GetDoorPanel(FamilyInstance door)
		{
			if (door == null)
			{
				return null;
			}
			Transform totalTransform = door.GetTotalTransform();
			// The inverse is needed so the bounding box is axis-aligned in the door's frame rather
			// than the project's. Without it, a rotated door would get a larger box aligned to the
			// project axes.
			Transform inverse = totalTransform.Inverse;
			List<GeometryObject> panelGeometryFromDoor = GetPanelGeometryFromDoor(door);
			if (panelGeometryFromDoor == null || panelGeometryFromDoor.Count <= 0)
			{
				return null;
			}
			Solid solid = null;
			List<GeometryObject> list = new List<GeometryObject>();
			foreach (GeometryObject item in panelGeometryFromDoor)
			{
				if (item.GetType() == typeof(GeometryInstance))
				{
					foreach (GeometryObject current in ((GeometryInstance)item).GetInstanceGeometry())
					{
						if (current.GetType() == typeof(Line))
						{
							Line line = (Line)current;
							if (line.Length > 0.0)
							{
								XYZ p = inverse.OfPoint(line.GetEndPoint(1));
								XYZ p2 = inverse.OfPoint(line.GetEndPoint(0));
								list.Add(Line.CreateBound(p2, p));
							}
						}
						else if (current.GetType() == typeof(Solid))
						{
							Solid solid2 = (Solid)current;
							// Solids with no faces are skipped so they never enter the union.
							if (solid2.Faces.Size <= 0)
							{
								continue;
							}
							if (solid == null)
							{
								solid = solid2;
								continue;
							}
							// If a union throws, that solid is left out and the previous union is
							// kept.
							try
							{
								solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, solid2, BooleanOperationsType.Union);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				else if (item.GetType() == typeof(Solid))
				{
					Solid solid3 = (Solid)item;
					if (solid3.Faces.Size <= 0)
					{
						continue;
					}
					if (solid == null)
					{
						solid = solid3;
						continue;
					}
					try
					{
						solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, solid3, BooleanOperationsType.Union);
					}
					catch (Exception)
					{
					}
				}
			}
			if (solid != null)
			{
				list.Add(SolidUtils.CreateTransformed(solid, inverse));
			}
			// Item1 and Item2 of GetMinMax are used as the minimum and maximum corners. A result
			// with no height returns null.
			Tuple<XYZ, XYZ> minMax = BoundingBoxUtilities.GetMinMax(list);
			XYZ item2 = minMax.Item1;
			XYZ item3 = minMax.Item2;
			double num = item3.Z - item2.Z;
			if (num <= 0.0)
			{
				return null;
			}
			// The rectangle lies at the minimum Z, with corners in counterclockwise order seen
			// from +Z, so it extrudes upward along BasisZ.
			XYZ p3 = new XYZ(item2.X, item2.Y, item2.Z);
			XYZ p4 = new XYZ(item3.X, item2.Y, item2.Z);
			XYZ p5 = new XYZ(item3.X, item3.Y, item2.Z);
			XYZ p6 = new XYZ(item2.X, item3.Y, item2.Z);
			Curve[] source = new Curve[4]
			{
				Line.CreateBound(p3, p4),
				Line.CreateBound(p4, p5),
				Line.CreateBound(p5, p6),
				Line.CreateBound(p6, p3)
			};
			List<Curve> source2 = new List<Curve>(source);
			CurveLoop[] source3 = new CurveLoop[1]
			{
				CurveLoop.Create(source2)
			};
			List<CurveLoop> list2 = new List<CurveLoop>(source3);
			SolidOptions solidOptions = new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId);
			Solid extrusionGeometry = GeometryCreationUtilities.CreateExtrusionGeometry(list2, XYZ.BasisZ, num, solidOptions);
			return SolidUtils.CreateTransformed(extrusionGeometry, totalTransform);
		}

		/// <summary>
		/// Family-coordinate version of GetDoorPanel. The solids come from the symbol's family, are
		/// unioned with failed unions skipped, and are boxed and extruded without any transform.
		/// </summary>
		public static Solid GetDoorPanelFromSymbol(FamilySymbol doorSymbol)
		{
			if (doorSymbol == null)
			{
				return null;
			}
			List<GeometryObject> panelGeometryFromDoorSymbol = GetPanelGeometryFromDoorSymbol(doorSymbol);
			if (panelGeometryFromDoorSymbol.Count <= 0)
			{
				return null;
			}
			Solid solid = null;
			List<GeometryObject> list = new List<GeometryObject>();
			foreach (GeometryObject item in panelGeometryFromDoorSymbol)
			{
				if (item.GetType() == typeof(Solid))
				{
					Solid solid2 = (Solid)item;
					if (solid2.Faces.Size <= 0)
					{
						continue;
					}
					if (solid == null)
					{
						solid = solid2;
						continue;
					}
					try
					{
						solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, solid2, BooleanOperationsType.Union);
					}
					catch (Exception)
					{
					}
				}
			}
			if (solid == null)
			{
				return null;
			}
			list.Add(solid);
			Tuple<XYZ, XYZ> minMax = BoundingBoxUtilities.GetMinMax(list);
			XYZ item2 = minMax.Item1;
			XYZ item3 = minMax.Item2;
			double num = item3.Z - item2.Z;
			if (num <= 0.0)
			{
				return null;
			}
			XYZ p = new XYZ(item2.X, item2.Y, item2.Z);
			XYZ p2 = new XYZ(item3.X, item2.Y, item2.Z);
			XYZ p3 = new XYZ(item3.X, item3.Y, item2.Z);
			XYZ p4 = new XYZ(item2.X, item3.Y, item2.Z);
			Curve[] source = new Curve[4]
			{
				Line.CreateBound(p, p2),
				Line.CreateBound(p2, p3),
				Line.CreateBound(p3, p4),
				Line.CreateBound(p4, p)
			};
			List<Curve> source2 = new List<Curve>(source);
			CurveLoop[] source3 = new CurveLoop[1]
			{
				CurveLoop.Create(source2)
			};
			List<CurveLoop> list2 = new List<CurveLoop>(source3);
			SolidOptions solidOptions = new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId);
			return GeometryCreationUtilities.CreateExtrusionGeometry(list2, XYZ.BasisZ, num, solidOptions);
		}

		/// <summary>
		/// Collects the glazing faces of an instance whose category id is -2000014, -2000023 or
		/// -2000170, and recurses into its subcomponents. A face qualifies when it is an exact
		/// PlanarFace facing FacingOrientation and its material's rendering asset has a
		/// "glazing_reflectance" property. Other categories give an empty list.
		/// </summary>
		public static List<GeometryObject> GetGlassGeometry(FamilyInstance window)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			if (window.Category != null)
			{
				if (window.Category.Id.IntegerValue == -2000014 || window.Category.Id.IntegerValue == -2000023 || window.Category.Id.IntegerValue == -2000170)
				{
					Document document = window.Document;
					XYZ facingOrientation = window.FacingOrientation;
					Options options = new Options();
					options.ComputeReferences = true;
					GeometryElement geometryElement = window.get_Geometry(options);
					if (geometryElement != null)
					{
						foreach (GeometryObject current2 in geometryElement)
						{
							// Only the top level and one level of GeometryInstance are searched.
							if (current2.GetType() == typeof(GeometryInstance))
							{
								foreach (GeometryObject current4 in ((GeometryInstance)current2).GetInstanceGeometry())
								{
									if (current4.GetType() == typeof(Solid))
									{
										foreach (Face current6 in ((Solid)current4).Faces)
										{
											// Only faces pointing along the facing direction are
											// kept, so the opposite side of the same pane is not
											// collected.
											if (current6.GetType() == typeof(PlanarFace) && ((PlanarFace)current6).FaceNormal.IsAlmostEqualTo(facingOrientation))
											{
												ElementId materialElementId = current6.MaterialElementId;
												Element materialElement = document.GetElement(materialElementId);
												if (materialElement != null)
												{
													Material val = (Material)materialElement;
													Element element = document.GetElement(val.AppearanceAssetId);
													// The appearance asset element is read twice, and
													// faces whose material has no appearance asset are
													// skipped.
													if (element != null && ((AppearanceAssetElement)element).GetRenderingAsset() != null && ((AppearanceAssetElement)element).GetRenderingAsset().FindByName("glazing_reflectance") != null)
													{
														list.Add(current6);
													}
												}
											}
										}
									}
								}
							}
							else if (current2.GetType() == typeof(Solid))
							{
								foreach (Face current8 in ((Solid)current2).Faces)
								{
									if (current8.GetType() == typeof(PlanarFace) && ((PlanarFace)current8).FaceNormal.IsAlmostEqualTo(facingOrientation))
									{
										ElementId materialElementId2 = current8.MaterialElementId;
										Element materialElement2 = document.GetElement(materialElementId2);
										if (materialElement2 != null)
										{
											Material val2 = (Material)materialElement2;
											Element element2 = document.GetElement(val2.AppearanceAssetId);
											if (element2 != null && ((AppearanceAssetElement)element2).GetRenderingAsset() != null && ((AppearanceAssetElement)element2).GetRenderingAsset().FindByName("glazing_reflectance") != null)
											{
												list.Add(current8);
											}
										}
									}
								}
							}
						}
					}
					// Each subcomponent whose exact type is FamilyInstance is searched
					// recursively, and its faces are appended. Subcomponents outside the three
					// categories contribute nothing.
					foreach (ElementId current10 in window.GetSubComponentIds())
					{
						Element element3 = document.GetElement(current10);
						if (element3.GetType() == typeof(FamilyInstance))
						{
							list.AddRange(GetGlassGeometry((FamilyInstance)element3));
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Narrower gate than GetGlassGeometry: only ids -2000014 and -2000170 pass. Any other
		/// instance gets null here, not an empty list.
		/// </summary>
		public static List<GeometryObject> GetGlassGeometryFromWindow(FamilyInstance window)
		{
			if (window.Category != null && (window.Category.Id.IntegerValue == -2000014 || window.Category.Id.IntegerValue == -2000170))
			{
				return GetGlassGeometry(window);
			}
			return null;
		}

		/// <summary>
		/// Offsets every loop of a face by direction × distance and builds the result as one
		/// solid-target face. direction is not normalized, so (0,0,2) with distance 3 moves each
		/// point by (0,0,6).
		/// </summary>
		public static List<GeometryObject> MoveFaceByVector(Face faceToMove, ElementId materialId, XYZ direction, double distance)
		{
			XYZ xYZ = direction * distance;
			List<IList<XYZ>> list = new List<IList<XYZ>>();
			using (IEnumerator<CurveLoop> enumerator = faceToMove.GetEdgesAsCurveLoops().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CurveLoop current = enumerator.Current;
					List<XYZ> list2 = new List<XYZ>();
					using (IEnumerator<Curve> enumerator2 = current.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							// Only each curve's start point is kept, so an arc edge is replaced by
							// the straight chord to the next curve's start.
							XYZ endPoint = enumerator2.Current.GetEndPoint(0);
							list2.Add(endPoint.Add(xYZ));
						}
					}
					list.Add(list2);
				}
			}
			TessellatedShapeBuilder obj = new TessellatedShapeBuilder
			{
				Target = TessellatedShapeBuilderTarget.Solid,
				Fallback = TessellatedShapeBuilderFallback.Abort
			};
			obj.OpenConnectedFaceSet(false);
			// All loops go into one TessellatedFace; the first loop listed is taken as the outer
			// boundary.
			obj.AddFace(new TessellatedFace(list, materialId));
			obj.CloseConnectedFaceSet();
			obj.Build();
			// The build result is returned without checking HasInvalidData.
			return (List<GeometryObject>)obj.GetBuildResult().GetGeometricalObjects();
		}

		/// <summary>
		/// Builds a sloped four-point face for a stair run and returns it as a solid. The footprint
		/// edge through the start of the first path curve sits at the bottom elevation, and the
		/// edge through its end sits at the top elevation.
		/// </summary>
		public static Solid CreateStairsRunSimpleSolid(StairsRun run, ElementId materialId, double elevationOffset)
		{
			Stairs stairs = run.GetStairs();
			double num = stairs.BaseElevation + run.BaseElevation;
			// Example: a stairs base of 10, run base of 0, run top of 5 and stairs top of 12 give
			// a bottom of 10 and a top of 15, capped to 12. An offset of 1 then makes these 11 and
			// 13.
			double num2 = stairs.BaseElevation + run.TopElevation;
			if (num2 > stairs.TopElevation)
			{
				num2 = stairs.TopElevation;
			}
			num2 += elevationOffset;
			num += elevationOffset;
			XYZ xYZ = null;
			XYZ xYZ2 = null;
			// Only the first curve of the stairs path is read; its two ends mark the start and end
			// of the run.
			using (IEnumerator<Curve> enumerator = run.GetStairsPath().GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					Curve current = enumerator.Current;
					xYZ = current.GetEndPoint(0);
					xYZ2 = current.GetEndPoint(1);
				}
			}
			List<XYZ> list = new List<XYZ>();
			using (IEnumerator<Curve> enumerator2 = run.GetFootprintBoundary().GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Curve current2 = enumerator2.Current;
					IntersectionResult intersectionResult = current2.Project(xYZ);
					// The first footprint curve within 0.001 of the point is taken, and the loop
					// stops there. If none matches, fewer than four points reach the face.
					if (Math.Abs(0.0 - intersectionResult.Distance) < 0.001)
					{
						list.Add(new XYZ(current2.GetEndPoint(0).X, current2.GetEndPoint(0).Y, num));
						list.Add(new XYZ(current2.GetEndPoint(1).X, current2.GetEndPoint(1).Y, num));
						break;
					}
				}
			}
			using (IEnumerator<Curve> enumerator3 = run.GetFootprintBoundary().GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					Curve current3 = enumerator3.Current;
					IntersectionResult intersectionResult2 = current3.Project(xYZ2);
					if (Math.Abs(0.0 - intersectionResult2.Distance) < 0.001)
					{
						list.Add(new XYZ(current3.GetEndPoint(0).X, current3.GetEndPoint(0).Y, num2));
						list.Add(new XYZ(current3.GetEndPoint(1).X, current3.GetEndPoint(1).Y, num2));
						break;
					}
				}
			}
			TessellatedShapeBuilder obj = new TessellatedShapeBuilder
			{
				Target = TessellatedShapeBuilderTarget.Solid,
				Fallback = TessellatedShapeBuilderFallback.Abort
			};
			obj.OpenConnectedFaceSet(false);
			// Points are in the order start edge (both ends) and then end edge (both ends), as
			// each curve's endpoints come back.
			TessellatedFace item = new TessellatedFace(list, materialId);
			obj.AddFace(item);
			obj.CloseConnectedFaceSet();
			obj.Build();
			TessellatedShapeBuilderResult buildResult = obj.GetBuildResult();
			if (!buildResult.HasInvalidData)
			{
				foreach (GeometryObject current4 in buildResult.GetGeometricalObjects())
				{
					if (current4.GetType() == typeof(Solid))
					{
						return (Solid)current4;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same as the three-argument overload with no elevation offset.
		/// </summary>
		public static Solid CreateStairsRunSimpleSolid(StairsRun run, ElementId materialId)
		{
			return CreateStairsRunSimpleSolid(run, materialId, 0.0);
		}

		/// <summary>
		/// Unions only the top-level Solids of the geometry; GeometryInstances are not entered.
		/// Union failures are not caught. Returns null when there are no Solids.
		/// </summary>
		public static Solid GetUnionSolidFromGeometry(GeometryElement geometry)
		{
			Solid solid = null;
			foreach (GeometryObject current in geometry)
			{
				if (current.GetType() == typeof(Solid))
				{
					if (solid != null)
					{
						solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, (Solid)current, BooleanOperationsType.Union);
					}
					else
					{
						solid = (Solid)current;
					}
				}
			}
			return solid;
		}

		/// <summary>
		/// Computes the room's volume from finish boundaries with free boundary faces stored. Any
		/// exception during the calculation gives null.
		/// </summary>
		public static Solid GetRoomSolid(Room room)
		{
			Document document = room.Document;
			try
			{
				SpatialElementBoundaryOptions val = new SpatialElementBoundaryOptions();
				val.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
				val.StoreFreeBoundaryFaces = true;
				SpatialElementGeometryCalculator val2 = new SpatialElementGeometryCalculator(document, val);
				return val2.CalculateSpatialElementGeometry(room).GetGeometry();
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Unions the floor's top-level Solids and those one GeometryInstance level down.
		/// Exceptions from the union propagate to the caller.
		/// </summary>
		public static Solid GetFloorSolid(Floor floor)
		{
			Solid solid = null;
			Options options = new Options();
			using (IEnumerator<GeometryObject> enumerator = floor.get_Geometry(options).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GeometryObject current = enumerator.Current;
					if (current.GetType() == typeof(Solid))
					{
						if (solid == null)
						{
							solid = (Solid)current;
						}
						else
						{
							solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, (Solid)current, BooleanOperationsType.Union);
						}
					}
					else if (current.GetType() == typeof(GeometryInstance))
					{
						foreach (GeometryObject current2 in ((GeometryInstance)current).GetInstanceGeometry())
						{
							if (current2.GetType() == typeof(Solid))
							{
								if (solid == null)
								{
									solid = (Solid)current2;
								}
								else
								{
									solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, (Solid)current2, BooleanOperationsType.Union);
								}
							}
						}
					}
				}
			}
			return solid;
		}

		/// <summary>
		/// Maps room ids to the stair runs that lack a start and end connection and whose stairs
		/// lie at least partly in the room. The elements in rooms must be Rooms, and those in
		/// stairs must be Stairs.
		/// </summary>
		public static Dictionary<ElementId, List<StairsRun>> GetUnconnectedStairsRuns(Document document, IList<Element> rooms, IList<Element> stairs)
		{
			Dictionary<ElementId, List<StairsRun>> dictionary = new Dictionary<ElementId, List<StairsRun>>();
			foreach (Element current in stairs)
			{
				Stairs stairs2 = (Stairs)current;
				foreach (ElementId current2 in stairs2.GetStairsRuns())
				{
					Element element = document.GetElement(current2);
					if (element == null)
					{
						continue;
					}
					StairsRun stairsRun = (StairsRun)element;
					// Runs that have both connection types are skipped.
					if (DoesRunHasStartEndLandings(stairsRun))
					{
						continue;
					}
					Options options = new Options();
					// The points come from the whole Stairs element, not the run. The geometry is
					// fetched again for each run, and every qualifying run of one stair gets the
					// same rooms.
					GeometryElement geometryElement = stairs2.get_Geometry(options);
					if (geometryElement == null)
					{
						continue;
					}
					List<XYZ> list = new List<XYZ>();
					foreach (GeometryObject current4 in geometryElement)
					{
						list.AddRange(GetGeometryObjectPoints(current4));
					}
					if (list.Count <= 0)
					{
						continue;
					}
					foreach (Element current6 in rooms)
					{
						int num = 0;
						foreach (XYZ item in list)
						{
							if (((Room)current6).IsPointInRoom(item))
							{
								num++;
							}
						}
						// At least 10% of the points must be inside the room: 25 of 200 (0.125)
						// qualifies, 19 of 200 (0.095) does not. A run can be listed under several
						// rooms.
						if ((double)num / (double)list.Count >= 0.1)
						{
							if (!dictionary.ContainsKey(current6.Id))
							{
								List<StairsRun> value = new List<StairsRun>();
								ElementId key = current6.Id;
								dictionary.Add(key, value);
							}
							dictionary[current6.Id].Add(stairsRun);
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// True only when the run has at least one connection of type 1 and at least one of type 2,
		/// in any order.
		/// </summary>
		public static bool DoesRunHasStartEndLandings(StairsRun run)
		{
			bool flag = false;
			bool flag2 = false;
			using (IEnumerator<StairsComponentConnection> enumerator = run.GetConnections().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					StairsComponentConnection current = enumerator.Current;
					if (current.ConnectionType == (StairsComponentConnectionEndType)2)
					{
						flag2 = true;
						continue;
					}
					if (current.ConnectionType == (StairsComponentConnectionEndType)1)
					{
						flag = true;
					}
				}
			}
			return flag && flag2;
		}

		/// <summary>
		/// Collects points recursively. Curves are tessellated, Solids via their edges, Faces via
		/// their edge loops, and GeometryInstances via their instance geometry. Any other type
		/// yields an empty list, and null yields null. A vertex shared by several edges is added
		/// once per edge.
		/// </summary>
		public static List<XYZ> GetGeometryObjectPoints(GeometryObject gObject)
		{
			if (gObject == null)
			{
				return null;
			}
			List<XYZ> list = new List<XYZ>();
			// Curves and Faces are matched by exact type or a direct base type of Curve or Face. A
			// type two levels below either falls through to the empty result.
			if (gObject.GetType() != typeof(Curve) && gObject.GetType().BaseType != typeof(Curve))
			{
				if (gObject.GetType() == typeof(Solid))
				{
					foreach (Edge edge in ((Solid)gObject).Edges)
					{
						list.AddRange(GetGeometryObjectPoints(edge.AsCurve()));
					}
					return list;
				}
				if (gObject.GetType() != typeof(Face) && gObject.GetType().BaseType != typeof(Face))
				{
					if (gObject.GetType() != typeof(GeometryInstance))
					{
						return list;
					}
					foreach (GeometryObject current4 in ((GeometryInstance)gObject).GetInstanceGeometry())
					{
						list.AddRange(GetGeometryObjectPoints(current4));
					}
					return list;
				}
				foreach (CurveLoop curveLoop in ((Face)gObject).GetEdgesAsCurveLoops())
				{
					foreach (Curve current6 in curveLoop)
					{
						list.AddRange(GetGeometryObjectPoints(current6));
					}
				}
			}
			else
			{
				list.AddRange(((Curve)gObject).Tessellate());
			}
			return list;
		}

		/// <summary>
		/// Temporarily lowers the room parameter -1006925 by the floor parameter -1001900, computes
		/// the room geometry, then restores the original value. Returns null when either parameter
		/// is missing.
		/// </summary>
		public static Solid GetExtendedRoomSolid(Room room, Floor floor)
		{
			SpatialElementBoundaryOptions val = new SpatialElementBoundaryOptions();
			val.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
			val.StoreFreeBoundaryFaces = true;
			SpatialElementGeometryCalculator val2 = new SpatialElementGeometryCalculator(room.Document, val);
			Solid result = null;
			Parameter parameter = room.get_Parameter((BuiltInParameter)(-1006925));
			if (parameter != null)
			{
				double num = parameter.AsDouble();
				Parameter parameter2 = floor.get_Parameter((BuiltInParameter)(-1001900));
				if (parameter2 != null)
				{
					double num2 = parameter2.AsDouble();
					// SubTransaction has to run inside a transaction the caller already has open.
					SubTransaction subTransaction = new SubTransaction(room.Document);
					subTransaction.Start();
					// Example: a room value of 0.5 and a floor value of 1.0 set the room to -0.5
					// for the calculation; it is then set back to 0.5.
					parameter.Set(num - num2);
					subTransaction.Commit();
					result = val2.CalculateSpatialElementGeometry(room).GetGeometry();
					SubTransaction subTransaction2 = new SubTransaction(room.Document);
					subTransaction2.Start();
					parameter.Set(num);
					subTransaction2.Commit();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a box with the solid's bounding XY that is stretched in Z by scale × height at
		/// each end. Null, empty, zero-volume or zero-area solids give null.
		/// </summary>
		public static Solid GetExtendedSolidBbox(Solid solid, double scale)
		{
			if (!(solid == null) && solid.Volume != 0.0 && solid.SurfaceArea != 0.0)
			{
				BoundingBoxXYZ boundingBox = solid.GetBoundingBox();
				// Example: Z from 0 to 10 with scale 0.5 gives a box from -5 to 15, extruded 20.
				XYZ xYZ = new XYZ(boundingBox.Min.X, boundingBox.Min.Y, boundingBox.Min.Z - (boundingBox.Max.Z - boundingBox.Min.Z) * scale);
				double num = (boundingBox.Max.Z - boundingBox.Min.Z) * scale;
				XYZ p = new XYZ(boundingBox.Max.X, boundingBox.Max.Y, boundingBox.Max.Z + num);
				XYZ p2 = new XYZ(xYZ.X, xYZ.Y, xYZ.Z);
				XYZ p3 = new XYZ(p.X, xYZ.Y, xYZ.Z);
				XYZ p4 = new XYZ(p.X, p.Y, xYZ.Z);
				XYZ p5 = new XYZ(xYZ.X, p.Y, xYZ.Z);
				Line line = Line.CreateBound(p2, p3);
				Line line2 = Line.CreateBound(p3, p4);
				Line line3 = Line.CreateBound(p4, p5);
				Line line4 = Line.CreateBound(p5, p2);
				Curve[] source = new Curve[4] { line, line2, line3, line4 };
				List<Curve> source2 = new List<Curve>(source);
				double num2 = p.Z - xYZ.Z;
				CurveLoop curveLoop = CurveLoop.Create(source2);
				List<CurveLoop> list = new List<CurveLoop>();
				list.Add(curveLoop);
				// The height is the original height × (1 + 2·scale), so any scale of -0.5 or below
				// returns null.
				if (num2 > 0.0)
				{
					// The box is built in the bounding box's own coordinates and then placed with
					// its Transform.
					Transform transform = boundingBox.Transform;
					return SolidUtils.CreateTransformed(GeometryCreationUtilities.CreateExtrusionGeometry(list, XYZ.BasisZ, num2), transform);
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Returns the faces of the wall's top-level Solids whose generating element ids include
		/// openingId. A face is added once for every matching id in its list.
		/// </summary>
		public static List<Face> GetWallOpeningFaces(HostObject wall, ElementId openingId)
		{
			List<Face> list = new List<Face>();
			List<Solid> list2 = new List<Solid>();
			Options options = new Options();
			if (options != null)
			{
				GeometryElement val = wall.get_Geometry(options);
				if (val != null)
				{
					foreach (GeometryObject current in val)
					{
						if (current.GetType() == typeof(Solid))
						{
							list2.Add((Solid)current);
						}
					}
				}
			}
			foreach (Solid item in list2)
			{
				foreach (Face item2 in item.Faces)
				{
					foreach (ElementId current3 in wall.GetGeneratingElementIds(item2))
					{
						if (openingId == current3)
						{
							list.Add(item2);
						}
					}
				}
			}
			return list;
		}
		// Direction the instance looks out to: away from the room it lights (by the masks for the ordinary room type 0), else its facing.
		public static unsafe XYZ GetFamilyInstanceDirection(FamilyInstance familyInstance, RoomSplitter.CRoomTypeMasks* roomTypeMasks)
		{
			// With no masks every instance counts as lit, so only the room sides decide.
			bool lit = roomTypeMasks == null || (RoomSplitter.Splitter.GetMask(roomTypeMasks, 0) & 3) != 0;
			// A room side counts only when the instance is lit, so an unlit instance always keeps
			// its facing.
			bool fromSide = lit && familyInstance.FromRoom != null, toSide = lit && familyInstance.ToRoom != null;
			// The facing is flipped only when ToRoom is set and FromRoom is not. With both or
			// neither room set, FacingOrientation is returned unchanged.
			return toSide && !fromSide ? familyInstance.FacingOrientation.Negate() : familyInstance.FacingOrientation;
		}
	}
}
