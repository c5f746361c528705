// Stand-in for the Revit API (not the host's code): element locations (point or curve).
namespace Autodesk.Revit.DB
{
	public class Location { }
	public class LocationPoint : Location
	{
		public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
		public XYZ Point { get; set; }
		public double Rotation { get; set; }
	}
	public class LocationCurve : Location
	{
		public LocationCurve(Curve curve) { Curve = curve; }
		public Curve Curve { get; set; }
	}
}
