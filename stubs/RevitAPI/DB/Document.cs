// Stand-in for the Revit API (not the host's code): Document, an in-memory store of elements by id.
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public partial class Document : IDisposable
	{
		readonly SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
		int nextId = 100000;
		public Document(string title = "Project") { Title = title; }
		public string Title { get; set; }
		public string PathName { get; set; } = "";
		public bool IsFamilyDocument { get; set; }
		public bool IsValidObject => !closed;
		bool closed;
		/// <summary>Closes the document; a family document opened again by EditFamily is read anew.</summary>
		public bool Close(bool saveModified) { if (OpenTransactions > 0) throw new Exceptions.InvalidOperationException("The document has open transactions."); closed = true; return true; }
		public View ActiveView { get; set; }
		internal void AddElement(Element e) { e.Id = new ElementId(nextId++); elements[e.Id.IntegerValue] = e; }
		internal bool Contains(ElementId id) => id != null && elements.ContainsKey(id.IntegerValue);
		internal IEnumerable<Element> AllElements => elements.Values;
		public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
		public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
		public ICollection<ElementId> Delete(ElementId id)
		{
			var removed = new List<ElementId>();
			if (!Contains(id)) return removed;
			var e = elements[id.IntegerValue];
			elements.Remove(id.IntegerValue); removed.Add(id);
			foreach (var d in elements.Values.Where(x => x.IsDependentOn(e)).ToList()) removed.AddRange(Delete(d.Id));
			if (ActiveView?.Id == id) ActiveView = null;
			return removed;
		}
		public ICollection<ElementId> Delete(ICollection<ElementId> ids) => ids.ToList().SelectMany(Delete).ToList();
		/// <summary>
		/// Does nothing in this stub, unlike Revit, where Regenerate updates the model's derived
		/// data after changes.
		/// </summary>
		public void Regenerate() { }
		public void Dispose() { }
	}
	public partial class Element
	{
		internal virtual bool IsDependentOn(Element e) => false;
	}
}
