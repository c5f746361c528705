// Stand-in for the Revit API (not the host's code): FilteredElementCollector and element filters over the in-memory document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public abstract class ElementFilter
	{
		public abstract bool PassesFilter(Element e);
	}
	public class BoundingBoxIntersectsFilter : ElementFilter
	{
		readonly Outline outline;
		public BoundingBoxIntersectsFilter(Outline outline) { this.outline = outline; }
		public override bool PassesFilter(Element e)
		{
			var b = e.get_BoundingBox(null);
			return b != null && outline.Intersects(new Outline(b.Min, b.Max), 0);
		}
	}
	public class Outline
	{
		public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
		public XYZ MinimumPoint { get; set; }
		public XYZ MaximumPoint { get; set; }
		public void Scale(double k) { XYZ c = (MinimumPoint + MaximumPoint) / 2, h = (MaximumPoint - MinimumPoint) / 2 * k; MinimumPoint = c - h; MaximumPoint = c + h; }
		public bool Intersects(Outline o, double tol) =>
			MinimumPoint.X <= o.MaximumPoint.X + tol && o.MinimumPoint.X <= MaximumPoint.X + tol &&
			MinimumPoint.Y <= o.MaximumPoint.Y + tol && o.MinimumPoint.Y <= MaximumPoint.Y + tol &&
			MinimumPoint.Z <= o.MaximumPoint.Z + tol && o.MinimumPoint.Z <= MaximumPoint.Z + tol;
	}
	public class FilteredElementCollector : IEnumerable<Element>, IDisposable
	{
		readonly Document doc;
		IEnumerable<Element> items;
		/// <summary>
		/// A collector with no filter applied yields every element in this stub, whereas Revit
		/// throws when such a collector is read.
		/// </summary>
		public FilteredElementCollector(Document document) { doc = document; items = document.AllElements.ToList(); }
		public FilteredElementCollector(Document document, ElementId viewId) : this(document)
		{
			var v = document.GetElement(viewId) as View;
			items = items.Where(e => v == null || v.Shows(e));
		}
		public FilteredElementCollector(Document document, ICollection<ElementId> ids) { doc = document; items = ids.Select(document.GetElement).Where(e => e != null).ToList(); }
		FilteredElementCollector Where(Func<Element, bool> f) { items = items.Where(f); return this; }
		public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
		public FilteredElementCollector OfCategory(BuiltInCategory c) { var id = new ElementId(c); return Where(e => e.Category?.Id == id); }
		public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
		public FilteredElementCollector WherePasses(ElementFilter f) => Where(f.PassesFilter);
		public IList<Element> ToElements() => items.ToList();
		public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
		public Element FirstElement() => items.FirstOrDefault();
		public IEnumerator<Element> GetEnumerator() => items.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		public void Dispose() { }
	}
}
