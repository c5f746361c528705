// Stand-in for the Revit API (not the host's code): Parameter holding a real value, looked up by name or built-in id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public class Definition { public string Name { get; internal set; } public ForgeTypeId DataType { get; internal set; } }
	public class Parameter
	{
		object stored;
		readonly Func<object> getter; readonly Action<object> setter;
		internal Parameter(Element owner, string name, StorageType type, BuiltInParameter bip = BuiltInParameter.INVALID, Func<object> get = null, Action<object> set = null)
		{ Element = owner; Definition = new Definition { Name = name }; StorageType = type; Id = new ElementId(bip); getter = get; setter = set; }
		object value { get => getter != null ? getter() : stored; set { if (setter != null) setter(value); else stored = value; } }
		public Element Element { get; }
		public Definition Definition { get; }
		public ElementId Id { get; }
		public StorageType StorageType { get; }
		public bool IsReadOnly { get; set; }
		public bool HasValue => value != null;
		public bool Set(double v) { if (StorageType != StorageType.Double || IsReadOnly) return false; value = v; return true; }
		public bool Set(int v) { if (IsReadOnly) return false; if (StorageType == StorageType.Double) value = (double)v; else if (StorageType == StorageType.Integer) value = v; else return false; return true; }
		public bool Set(string v) { if (StorageType != StorageType.String || IsReadOnly) return false; value = v; return true; }
		public bool Set(ElementId v) { if (StorageType != StorageType.ElementId || IsReadOnly) return false; value = v; return true; }
		public double AsDouble() => value is double d ? d : value is int i ? i : 0;
		public int AsInteger() => value is int i ? i : 0;
		public string AsString() => StorageType == StorageType.String ? (string)value : null;
		public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
		/// <summary>
		/// Doubles print as raw internal-unit numbers here, while Revit formats them in the
		/// document's display units with their unit symbols.
		/// </summary>
		public string AsValueString() => StorageType switch
		{
			StorageType.Double => AsDouble().ToString(CultureInfo.InvariantCulture),
			StorageType.Integer => AsInteger().ToString(),
			StorageType.ElementId => Element?.Document?.GetElement(AsElementId())?.Name ?? "",
			_ => AsString()
		};
	}
	public class ParameterSet : IEnumerable<Parameter>
	{
		readonly List<Parameter> items;
		internal ParameterSet(IEnumerable<Parameter> p) { items = p.ToList(); }
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public partial class Element
	{
		public Parameter LookupParameter(string name) => ParamList.FirstOrDefault(p => p.Definition.Name == name) ?? BoundParameter(name);
		public IList<Parameter> GetParameters(string name) => ParamList.Where(p => p.Definition.Name == name).ToList();
		public Parameter get_Parameter(BuiltInParameter bip) => ParamList.FirstOrDefault(p => p.Id.IntegerValue == (int)bip) ?? BuiltInParameterFor(bip);
		/// <summary>
		/// Holds only parameters that were added or already looked up, so built-in ones appear only
		/// after get_Parameter, whereas Revit lists all of an element's parameters.
		/// </summary>
		public ParameterSet Parameters => new ParameterSet(ParamList);
		/// <summary>Adds a named parameter (used by tests and the host example to lay out a model).</summary>
		public Parameter AddParameter(string name, StorageType type, BuiltInParameter bip = BuiltInParameter.INVALID)
		{
			var p = new Parameter(this, name, type, bip); ParamList.Add(p); return p;
		}
		internal Parameter Bind(string name, StorageType type, BuiltInParameter bip, Func<object> get, Action<object> set)
		{
			var p = new Parameter(this, name, type, bip, get, set) { IsReadOnly = set == null }; ParamList.Add(p); return p;
		}
		protected virtual Parameter BuiltInParameterFor(BuiltInParameter bip)
		{
			switch (bip)
			{
				case BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS: return AddParameter("Comments", StorageType.String, bip);
				case BuiltInParameter.ALL_MODEL_MARK: return AddParameter("Mark", StorageType.String, bip);
				case BuiltInParameter.ALL_MODEL_TYPE_MARK: return AddParameter("Type Mark", StorageType.String, bip);
				case BuiltInParameter.PHASE_CREATED: return Bind("Phase Created", StorageType.ElementId, bip, () => CreatedPhaseId, v => CreatedPhaseId = (ElementId)v);
				case BuiltInParameter.PHASE_DEMOLISHED: return Bind("Phase Demolished", StorageType.ElementId, bip, () => DemolishedPhaseId, v => DemolishedPhaseId = (ElementId)v);
			}
			return null;
		}
	}
}
