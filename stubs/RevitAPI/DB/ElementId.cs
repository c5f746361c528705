// Stand-in for the Revit API (not the host's code): ElementId.
using System;
namespace Autodesk.Revit.DB
{
	public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
	{
		public static readonly ElementId InvalidElementId = new ElementId(-1);
		public ElementId(int id) { IntegerValue = id; }
		/// <summary>
		/// Narrows the value to int, so ids beyond the int range wrap, unlike Revit, which keeps
		/// the full 64-bit value.
		/// </summary>
		public ElementId(long id) { IntegerValue = (int)id; }
		public ElementId(BuiltInCategory c) : this((int)c) { }
		public ElementId(BuiltInParameter p) : this((int)p) { }
		public int IntegerValue { get; }
		public long Value => IntegerValue;
		public bool Equals(ElementId o) => !(o is null) && o.IntegerValue == IntegerValue;
		public override bool Equals(object o) => Equals(o as ElementId);
		public override int GetHashCode() => IntegerValue;
		public int CompareTo(ElementId o) => IntegerValue.CompareTo(o?.IntegerValue ?? int.MinValue);
		public override string ToString() => IntegerValue.ToString();
		public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ElementId a, ElementId b) => !(a == b);
		public static bool operator <(ElementId a, ElementId b) => a.CompareTo(b) < 0;
		public static bool operator >(ElementId a, ElementId b) => a.CompareTo(b) > 0;
	}
}
