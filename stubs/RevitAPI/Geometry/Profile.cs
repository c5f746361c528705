// Stand-in for the Revit API (not the host's code): CurveArray and Profile (a set of curves as a geometry object).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public class CurveArray : IEnumerable<Curve>
	{
		readonly List<Curve> items = new List<Curve>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public void Append(Curve c) => items.Add(c);
		public Curve get_Item(int i) => items[i];
		public IEnumerator<Curve> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public class Profile : GeometryObject
	{
		public CurveArray Curves { get; } = new CurveArray();
		public bool Filled { get; set; }
		public Profile(IEnumerable<Curve> curves) { foreach (var c in curves) Curves.Append(c); }
		internal override GeometryObject Transformed(Transform t) => new Profile(Curves.Select(c => c.CreateTransformed(t))) { Filled = Filled };
		internal override IEnumerable<XYZ> BoxPoints() => Curves.SelectMany(c => c.Tessellate());
	}
}
