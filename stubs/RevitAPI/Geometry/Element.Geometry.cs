// Stand-in for the Revit API (not the host's code): geometry lookup of an element by Reference.
namespace Autodesk.Revit.DB
{
	public partial class Element
	{
		public GeometryObject GetGeometryObjectFromReference(Reference r) => get_Geometry(new Options { ComputeReferences = true })?.WithOwner(this).GetGeometryObjectFromReference(r);
	}
}
