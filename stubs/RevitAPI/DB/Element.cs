// Stand-in for the Revit API (not the host's code): Element, the base of every stored element.
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public partial class Element : IDisposable
	{
		string name = "";
		internal readonly List<Parameter> ParamList = new List<Parameter>();
		/// <summary>
		/// The element joins the document as it is built here, whereas Revit's Element has no
		/// public constructor.
		/// </summary>
		public Element(Document document) { Document = document; document?.AddElement(this); }
		public Document Document { get; }
		public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
		public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();
		public virtual string Name { get => name; set => name = value ?? ""; }
		public Category Category { get; set; }
		public virtual ElementId LevelId { get; set; } = ElementId.InvalidElementId;
		public virtual Location Location { get; set; }
		public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
		public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
		public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
		public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
		public bool IsValidObject => Document != null && Document.Contains(Id);
		public virtual ElementId GetTypeId() => TypeId;
		public void Dispose() { }
	}
}
