// Stand-in for the Revit API (not the host's code): TessellatedShapeBuilder (planar point loops -> Solid or Mesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// Faces are gathered between opening and closing a face set, and Build turns each closed set
	/// into one object. It makes a Solid when the set has four or more faces whose area-weighted
	/// normals cancel, or when the set was opened as not solid, unless the target is Mesh.
	/// Otherwise it makes a Mesh of all the faces' triangles, or nothing with invalid data under
	/// Solid with Abort. Faces that cannot be built also mark the data invalid.
	/// </summary>
	public enum TessellatedShapeBuilderTarget { AnyGeometry, Solid, Mesh }
	public enum TessellatedShapeBuilderFallback { Mesh, Abort, Salvage }
	public enum TessellatedShapeBuilderOutcome { Nothing, Mesh, SheetOrMesh, Sheet, Solid }

	public class TessellatedFace
	{
		internal readonly List<List<XYZ>> Loops;
		public ElementId MaterialId { get; }
		public TessellatedFace(IList<XYZ> outerLoop, ElementId materialId) : this(new List<IList<XYZ>> { outerLoop }, materialId) { }
		public TessellatedFace(IList<IList<XYZ>> loops, ElementId materialId) { Loops = loops.Select(l => l.ToList()).ToList(); MaterialId = materialId; }
	}

	public class TessellatedShapeBuilderResult
	{
		readonly List<GeometryObject> objects;
		internal TessellatedShapeBuilderResult(List<GeometryObject> o, bool invalid, TessellatedShapeBuilderOutcome outcome) { objects = o; HasInvalidData = invalid; Outcome = outcome; }
		public bool HasInvalidData { get; }
		public TessellatedShapeBuilderOutcome Outcome { get; }
		public IList<GeometryObject> GetGeometricalObjects() => objects.ToList();
	}

	public class TessellatedShapeBuilder
	{
		readonly List<List<TessellatedFace>> sets = new List<List<TessellatedFace>>();
		readonly HashSet<List<TessellatedFace>> shells = new HashSet<List<TessellatedFace>>();
		List<TessellatedFace> open;
		TessellatedShapeBuilderResult result;
		public TessellatedShapeBuilderTarget Target { get; set; } = TessellatedShapeBuilderTarget.AnyGeometry;
		public TessellatedShapeBuilderFallback Fallback { get; set; } = TessellatedShapeBuilderFallback.Mesh;
		public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
		public bool IsFaceSetOpen => open != null;
		public void OpenConnectedFaceSet(bool isSolid) { if (open != null) throw new InvalidOperationException("A face set is already open."); open = new List<TessellatedFace>(); if (!isSolid) shells.Add(open); }
		public void CloseConnectedFaceSet() { if (open == null) throw new InvalidOperationException("No face set is open."); sets.Add(open); open = null; }
		public bool DoesFaceHaveEnoughLoopsAndVertices(TessellatedFace f) => f.Loops.Count > 0 && f.Loops.All(l => l.Count >= 3);
		public void AddFace(TessellatedFace f) { if (open == null) throw new InvalidOperationException("No face set is open."); open.Add(f); }
		public void Clear() { sets.Clear(); shells.Clear(); open = null; result = null; }
		public void Build()
		{
			var objs = new List<GeometryObject>(); bool invalid = false; var outcome = TessellatedShapeBuilderOutcome.Nothing;
			foreach (var set in sets)
			{
				var faces = new List<Face>();
				foreach (var tf in set)
				{
					var f = PlanarFace.FromPoints(Plane.NewellNormal(tf.Loops[0]), tf.Loops);
					if (f == null) { invalid = true; continue; }
					f.MaterialElementId = tf.MaterialId; faces.Add(f);
				}
				double area = faces.Sum(f => f.Area);
				var sum = faces.Cast<PlanarFace>().Aggregate(XYZ.Zero, (s, f) => s + f.FaceNormal * f.Area);
				bool closed = faces.Count >= 4 && sum.GetLength() < 1e-6 * Math.Max(1, area);
				// a set opened as not solid comes back as an open shell
				if ((closed || shells.Contains(set)) && faces.Count > 0 && Target != TessellatedShapeBuilderTarget.Mesh) { objs.Add(new Solid(faces)); outcome = TessellatedShapeBuilderOutcome.Solid; continue; }
				if (Target == TessellatedShapeBuilderTarget.Solid && Fallback == TessellatedShapeBuilderFallback.Abort) { invalid = true; continue; }
				var v = new List<XYZ>(); var t = new List<int[]>();
				foreach (var m in faces.Select(f => f.Triangulate()))
				{
					for (int i = 0; i < m.NumTriangles; i++) { var tr = m.get_Triangle(i); t.Add(new[] { v.Count + tr.get_Index(0), v.Count + tr.get_Index(1), v.Count + tr.get_Index(2) }); }
					v.AddRange(m.Vertices);
				}
				if (t.Count > 0) { objs.Add(new Mesh(v, t)); if (outcome == TessellatedShapeBuilderOutcome.Nothing) outcome = TessellatedShapeBuilderOutcome.Mesh; }
			}
			result = new TessellatedShapeBuilderResult(objs, invalid, outcome);
		}
		public TessellatedShapeBuilderResult GetBuildResult() => result ?? throw new InvalidOperationException("Build has not been called.");
	}
}
