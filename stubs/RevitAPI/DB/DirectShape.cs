// Stand-in for the Revit API (not the host's code): DirectShape (an element holding given geometry), groups and the document's creation object.
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public class DirectShape : Element
	{
		List<GeometryObject> shape = new List<GeometryObject>();
		DirectShape(Document doc, ElementId categoryId) : base(doc) { Category = doc.GetCategory((BuiltInCategory)categoryId.IntegerValue); }
		public static DirectShape CreateElement(Document doc, ElementId categoryId)
		{
			if (!IsValidCategoryId(categoryId, doc)) throw new Exceptions.ArgumentException("The category cannot hold a DirectShape.");
			return new DirectShape(doc, categoryId);
		}
		/// <summary>
		/// Any negative id passes in this stub. In Revit only categories that can hold a
		/// DirectShape pass, so an annotation category fails.
		/// </summary>
		static bool IsValidCategoryId(ElementId categoryId, Document doc) => categoryId != null && categoryId.IntegerValue < 0;
		public string ApplicationId { get; set; } = "";
		public string ApplicationDataId { get; set; } = "";
		public void SetShape(IList<GeometryObject> geometry) { ValidateShape(geometry); shape = geometry.ToList(); }
		static bool IsValidShape(IList<GeometryObject> geometry) => geometry != null && geometry.All(g => g is Solid || g is Curve || g is Mesh || g is Point || g is PolyLine || g is GeometryInstance || g is GeometryElement);
		void ValidateShape(IList<GeometryObject> g) { if (!IsValidShape(g)) throw new Exceptions.ArgumentException("The shape holds geometry a DirectShape cannot take."); }
		public void SetName(string name) => Name = name;
		internal override IList<GeometryObject> Shape() => shape.Count == 0 ? null : shape.ToList();
		internal ElementId MaterialId => shape.OfType<Solid>().SelectMany(s => s.FaceList).Select(f => f.MaterialElementId).FirstOrDefault(m => m != ElementId.InvalidElementId) ?? ElementId.InvalidElementId;
	}
	public class GroupType : ElementType
	{
		internal GroupType(Document doc, string name) : base(doc, name) { Category = doc.GetCategory(BuiltInCategory.OST_IOSModelGroups); }
	}
	public class Group : Element
	{
		readonly List<ElementId> members;
		internal Group(Document doc, ICollection<ElementId> ids, GroupType type) : base(doc)
		{
			members = ids.ToList(); GroupType = type; TypeId = type.Id; Category = type.Category; Name = type.Name;
			foreach (var i in members) { var e = doc.GetElement(i); if (e != null) e.GroupId = Id; }
		}
		public GroupType GroupType { get; set; }
		public override string Name { get => GroupType?.Name ?? base.Name; set { if (GroupType != null) GroupType.Name = value; else base.Name = value; } }
		IEnumerable<ElementId> Members => members.Where(i => Document.GetElement(i) != null);
		internal override IList<GeometryObject> Shape() { var s = Members.SelectMany(i => Document.GetElement(i).Shape() ?? new List<GeometryObject>()).ToList(); return s.Count == 0 ? null : s; }
	}
}
namespace Autodesk.Revit.Creation
{
	using Autodesk.Revit.DB;
	public class Document
	{
		readonly DB.Document doc;
		internal Document(DB.Document d) { doc = d; }
		public Group NewGroup(ICollection<ElementId> ids)
		{
			if (ids == null || ids.Count == 0 || ids.Any(i => doc.GetElement(i) == null)) throw new Exceptions.ArgumentException("The elements cannot be grouped.");
			int n = doc.AllElements.OfType<GroupType>().Count() + 1;
			return new Group(doc, ids, new GroupType(doc, "Group " + n));
		}
		public ModelCurve NewModelCurve(Curve curve, SketchPlane plane)
		{
			if (curve == null || plane == null) throw new Exceptions.ArgumentException("curve or sketch plane missing");
			// Here the curve is not checked against the plane. Revit throws ArgumentException when
			// the curve does not lie in the sketch plane.
			return curve is Line ? new ModelLine(doc, curve, plane) : new ModelCurve(doc, curve, plane);
		}
	}
	public class Application
	{
		public CategorySet NewCategorySet() => new CategorySet();
		public InstanceBinding NewInstanceBinding(CategorySet c) => new InstanceBinding(c);
		public TypeBinding NewTypeBinding(CategorySet c) => new TypeBinding(c);
	}
}
