// Stand-in for the Revit API (not the host's code): SpatialFieldManager and its field data; it keeps every value so a test can read it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
	public class AnalysisResultSchema
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;
		public double Scale { get; set; } = 1;
		public bool IsVisible { get; set; } = true;
		public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
	}

	public abstract class FieldDomainPoints { public abstract int Count { get; } }
	public class FieldDomainPointsByUV : FieldDomainPoints { public IList<UV> Points { get; } public FieldDomainPointsByUV(IList<UV> p) { Points = p.ToList(); } public override int Count => Points.Count; }
	public class FieldDomainPointsByXYZ : FieldDomainPoints { public IList<XYZ> Points { get; } public FieldDomainPointsByXYZ(IList<XYZ> p) { Points = p.ToList(); } public override int Count => Points.Count; }
	public class FieldDomainPointsByParameter : FieldDomainPoints { public IList<double> Parameters { get; } public FieldDomainPointsByParameter(IList<double> p) { Parameters = p.ToList(); } public override int Count => Parameters.Count; }

	public class ValueAtPoint { public IList<double> Values { get; } public ValueAtPoint(IList<double> v) { Values = v.ToList(); } }
	public class VectorAtPoint { public IList<XYZ> Vectors { get; } public VectorAtPoint(IList<XYZ> v) { Vectors = v.ToList(); } }
	public class FieldValues
	{
		public IList<ValueAtPoint> Values { get; }
		public IList<VectorAtPoint> Vectors { get; }
		public FieldValues(IList<ValueAtPoint> v) { Values = v.ToList(); }
		public FieldValues(IList<VectorAtPoint> v) { Vectors = v.ToList(); }
		public int Count => Values?.Count ?? Vectors.Count;
	}

	/// <summary>One primitive: its host (curve + transform, face, or reference) and the values stored per result index.</summary>
	public class SpatialFieldPrimitive
	{
		public object Host { get; internal set; }
		public Transform Transform { get; internal set; }
		public Dictionary<int, Tuple<FieldDomainPoints, FieldValues>> Results { get; } = new Dictionary<int, Tuple<FieldDomainPoints, FieldValues>>();
	}

	public class SpatialFieldManager : Element
	{
		readonly List<AnalysisResultSchema> schemas = new List<AnalysisResultSchema>();
		readonly Dictionary<int, SpatialFieldPrimitive> prims = new Dictionary<int, SpatialFieldPrimitive>();
		int nextPrim;
		public View View { get; }
		public int NumberOfMeasurements { get; }
		public int CurrentMeasurement { get; set; }
		public bool ResultsVisibleInView { get; set; } = true;
		public IList<string> MeasurementNames { get; private set; } = new List<string>();
		public IReadOnlyDictionary<int, SpatialFieldPrimitive> Primitives => prims;
		SpatialFieldManager(View view, int n) : base(view.Document) { View = view; NumberOfMeasurements = n; }
		public static SpatialFieldManager GetSpatialFieldManager(View view) => view?.Document.AllElements.OfType<SpatialFieldManager>().FirstOrDefault(m => m.View == view);
		public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
		{
			if (GetSpatialFieldManager(view) != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The view already has a SpatialFieldManager.");
			if (numberOfMeasurements < 1) throw new Autodesk.Revit.Exceptions.ArgumentException("numberOfMeasurements must be positive.");
			return new SpatialFieldManager(view, numberOfMeasurements);
		}
		public void SetMeasurementNames(IList<string> names) => MeasurementNames = names.ToList();
		/// <summary>
		/// This stub accepts a schema whose name is already registered. Revit throws
		/// ArgumentException, since registered result names must be unique.
		/// </summary>
		public int RegisterResult(AnalysisResultSchema s) { schemas.Add(s); return schemas.Count - 1; }
		public IList<int> GetRegisteredResults() => Enumerable.Range(0, schemas.Count).ToList();
		public AnalysisResultSchema GetResultSchema(int i) => schemas[i];
		public void SetResultSchema(int i, AnalysisResultSchema s) => schemas[i] = s;
		int Add(object host, Transform t) { prims[nextPrim] = new SpatialFieldPrimitive { Host = host, Transform = t }; return nextPrim++; }
		public int AddSpatialFieldPrimitive() => Add(null, null);
		public int AddSpatialFieldPrimitive(Reference r) => Add(r, null);
		public int AddSpatialFieldPrimitive(Curve c, Transform t) => Add(c, t);
		public int AddSpatialFieldPrimitive(Face f, Transform t) => Add(f, t);
		public int AddSpatialFieldPrimitive(Mesh m, Transform t) => Add(m, t);
		/// <summary>
		/// This stub checks only the counts of points and values. Revit also throws when a
		/// ValueAtPoint does not hold NumberOfMeasurements values.
		/// </summary>
		public void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints points, FieldValues values, int resultIndex)
		{
			if (!prims.ContainsKey(idx)) throw new Autodesk.Revit.Exceptions.ArgumentException("No spatial field primitive with this index.");
			if (resultIndex < 0 || resultIndex >= schemas.Count) throw new Autodesk.Revit.Exceptions.ArgumentException("The result index is not registered.");
			if (points.Count != values.Count) throw new Autodesk.Revit.Exceptions.ArgumentException("The number of points and values differ.");
			prims[idx].Results[resultIndex] = Tuple.Create(points, values);
		}
		public void RemoveSpatialFieldPrimitive(int idx) => prims.Remove(idx);
		public void Clear() { prims.Clear(); }
	}
}
