// Stand-in for the Revit API (not the host's code): BoundingBoxXYZ and BoundingBoxUV.
namespace Autodesk.Revit.DB
{
	/// <summary>
	/// Boxes here only hold values. Of builds an axis-aligned box around a set of points, or
	/// returns null when there are none.
	/// </summary>
	public class BoundingBoxXYZ
	{
		public XYZ Min { get; set; } = XYZ.Zero;
		public XYZ Max { get; set; } = XYZ.Zero;
		public Transform Transform { get; set; } = Transform.Identity;
		public bool Enabled { get; set; } = true;
		readonly bool[] MinEnabled = { true, true, true }, MaxEnabled = { true, true, true };
		public BoundingBoxXYZ() { }
		public XYZ get_Bounds(int i) => i == 0 ? Min : Max;
		public void set_Bounds(int i, XYZ v) { if (i == 0) Min = v; else Max = v; }
		public bool get_MinEnabled(int d) => MinEnabled[d];
		public void set_MinEnabled(int d, bool v) => MinEnabled[d] = v;
		public bool get_MaxEnabled(int d) => MaxEnabled[d];
		public void set_MaxEnabled(int d, bool v) => MaxEnabled[d] = v;
		internal static BoundingBoxXYZ Of(System.Collections.Generic.IEnumerable<XYZ> pts)
		{
			double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
			bool any = false;
			foreach (var p in pts) { any = true; for (int i = 0; i < 3; i++) { lo[i] = System.Math.Min(lo[i], p[i]); hi[i] = System.Math.Max(hi[i], p[i]); } }
			return any ? new BoundingBoxXYZ { Min = new XYZ(lo[0], lo[1], lo[2]), Max = new XYZ(hi[0], hi[1], hi[2]) } : null;
		}
	}

	public class BoundingBoxUV
	{
		public UV Min { get; set; } = UV.Zero;
		public UV Max { get; set; } = UV.Zero;
		public BoundingBoxUV() { }
		public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
		public UV get_Bounds(int i) => i == 0 ? Min : Max;
	}
}
