// Stand-in for the Revit API (not the host's code): the selection; picks answer with what the host or a test queued.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
namespace Autodesk.Revit.UI.Selection
{
	public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }
	public interface ISelectionFilter { bool AllowElement(Element elem); bool AllowReference(Reference reference, XYZ position); }
	public class Selection
	{
		/// <summary>Picks queued by the host or a test; an empty queue acts as the user pressing Escape.</summary>
		public Queue<Reference> PendingPicks { get; } = new Queue<Reference>();
		public Reference PickObject(ObjectType type) => PickObject(type, null);
		public Reference PickObject(ObjectType type, ISelectionFilter filter)
		{
			while (PendingPicks.Count > 0)
			{
				var r = PendingPicks.Dequeue();
				if (filter == null || filter.AllowReference(r, r.GlobalPoint ?? XYZ.Zero)) return r;
			}
			throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
		}
	}
}
