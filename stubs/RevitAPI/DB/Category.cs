// Stand-in for the Revit API (not the host's code): Category, one per built-in category of a document.
using System;
namespace Autodesk.Revit.DB
{
	public partial class Category
	{
		/// <summary>
		/// Name is the enum name without OST_, so OST_IOSModelGroups gives IOSModelGroups, unlike
		/// Revit's display name Model Groups.
		/// </summary>
		internal Category(Document doc, BuiltInCategory bic) { Document = doc; BuiltInCategory = bic; Id = new ElementId(bic); Name = bic.ToString().Replace("OST_", ""); }
		internal Document Document { get; }
		public ElementId Id { get; }
		public string Name { get; set; }
		public BuiltInCategory BuiltInCategory { get; }
		public static Category GetCategory(Document doc, BuiltInCategory bic) => doc.GetCategory(bic);
		public static Category GetCategory(Document doc, ElementId id) => doc.GetCategory((BuiltInCategory)id.IntegerValue);
	}
	public partial class Document
	{
		readonly System.Collections.Generic.Dictionary<BuiltInCategory, Category> categories = new System.Collections.Generic.Dictionary<BuiltInCategory, Category>();
		internal Category GetCategory(BuiltInCategory bic) { if (!categories.TryGetValue(bic, out var c)) categories[bic] = c = new Category(this, bic); return c; }
	}
}
