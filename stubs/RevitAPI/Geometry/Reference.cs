// Stand-in for the Revit API (not the host's code): Reference to an element or to a face/edge of its geometry (stable text form).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public enum ElementReferenceType { REFERENCE_TYPE_NONE, REFERENCE_TYPE_LINEAR, REFERENCE_TYPE_SURFACE, REFERENCE_TYPE_FOREIGN, REFERENCE_TYPE_INSTANCE, REFERENCE_TYPE_CUT_EDGE, REFERENCE_TYPE_MESH }

	public class Reference
	{
		internal readonly string UniqueId; internal readonly int Index;
		public ElementId ElementId { get; }
		public ElementReferenceType ElementReferenceType { get; }
		public XYZ GlobalPoint { get; set; }
		public UV UVPoint { get; set; }
		public ElementId LinkedElementId => ElementId.InvalidElementId;
		public Reference(Element e) : this(e, ElementReferenceType.REFERENCE_TYPE_NONE, -1) { }
		internal Reference(Element e, ElementReferenceType t, int index) { ElementId = e.Id; UniqueId = e.UniqueId; ElementReferenceType = t; Index = index; }
		public string ConvertToStableRepresentation(Document doc) => $"{UniqueId}/{(int)ElementReferenceType}/{Index}";
		public static Reference ParseFromStableRepresentation(Document doc, string s)
		{
			var p = s?.Split('/');
			var e = p?.Length == 3 ? doc.GetElement(p[0]) : null;
			if (e == null) throw new ArgumentException("The stable representation does not name an element of this document.");
			return new Reference(e, (ElementReferenceType)int.Parse(p[1]), int.Parse(p[2]));
		}
	}

	public abstract partial class GeometryObject
	{
		public Reference Reference { get; internal set; }
		// like the host's: two reads of an element's geometry give equal objects for the same face or edge
		string Key => Reference == null ? null : GetType().Name + Reference.UniqueId + "/" + Reference.Index;
		public override bool Equals(object o) => ReferenceEquals(this, o) || (Key != null && o is GeometryObject g && Key == g.Key);
		public override int GetHashCode() => Key?.GetHashCode() ?? base.GetHashCode();
	}

	public partial class GeometryElement
	{
		// faces and edges in a fixed order; the order index is what a Reference keeps
		IEnumerable<GeometryObject> Parts() => this.SelectMany(o => o is Solid s ? s.FaceList.Cast<GeometryObject>().Concat(s.Edges) : o is GeometryInstance gi ? gi.GetInstanceGeometry().Parts() : new[] { o });
		internal GeometryElement WithOwner(Element owner)
		{
			int i = 0;
			foreach (var o in Parts().ToList())
				o.Reference = new Reference(owner, o is Face ? ElementReferenceType.REFERENCE_TYPE_SURFACE : o is Edge || o is Curve ? ElementReferenceType.REFERENCE_TYPE_LINEAR : ElementReferenceType.REFERENCE_TYPE_NONE, i++);
			return this;
		}
		public GeometryObject GetGeometryObjectFromReference(Reference r) => r == null || r.Index < 0 ? null : Parts().ElementAtOrDefault(r.Index);
	}
}
