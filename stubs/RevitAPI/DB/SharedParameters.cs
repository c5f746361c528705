// Stand-in for the Revit API (not the host's code): shared parameter definitions and their bindings to categories.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
namespace Autodesk.Revit.DB
{
	public enum BuiltInParameterGroup { INVALID = -1, PG_DATA = -5000, PG_IDENTITY_DATA, PG_GEOMETRY, PG_TEXT }
	public static class LabelUtils
	{
		public static string GetLabelFor(BuiltInParameterGroup g) => g.ToString().Replace("PG_", "").Replace('_', ' ');
	}
	public class ExternalDefinitionCreationOptions
	{
		public ExternalDefinitionCreationOptions(string name, ForgeTypeId type) { Name = name; Type = type; }
		public string Name { get; }
		public ForgeTypeId Type { get; }
		public Guid GUID { get; set; } = Guid.NewGuid();
	}
	public class ExternalDefinition : Definition
	{
		internal ExternalDefinition(ExternalDefinitionCreationOptions o) { Name = o.Name; DataType = o.Type; GUID = o.GUID; }
		public Guid GUID { get; }
		public ForgeTypeId GetDataType() => DataType;
		internal StorageType Storage => DataType == SpecTypeId.String.Text ? StorageType.String : DataType == SpecTypeId.Number || DataType == SpecTypeId.Length ? StorageType.Double : StorageType.String;
	}
	public class Definitions : IEnumerable<Definition>
	{
		readonly List<Definition> items = new List<Definition>();
		public Definition Create(ExternalDefinitionCreationOptions o)
		{
			if (items.Any(d => d.Name == o.Name)) throw new Exceptions.ArgumentException("A definition named '" + o.Name + "' exists.");
			var d = new ExternalDefinition(o); items.Add(d); return d;
		}
		public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
		public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public class DefinitionGroup { internal DefinitionGroup(string n) { Name = n; } public string Name { get; } public Definitions Definitions { get; } = new Definitions(); }
	public class DefinitionGroups : IEnumerable<DefinitionGroup>
	{
		readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
		public DefinitionGroup Create(string name) { var g = items.FirstOrDefault(x => x.Name == name); if (g == null) items.Add(g = new DefinitionGroup(name)); return g; }
		public DefinitionGroup get_Item(string name) => items.FirstOrDefault(x => x.Name == name);
		public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public class DefinitionFile
	{
		internal DefinitionFile(string f) { Filename = f; }
		public string Filename { get; }
		public DefinitionGroups Groups { get; } = new DefinitionGroups();
	}
	public abstract class Binding { }
	public abstract class ElementBinding : Binding { protected ElementBinding(CategorySet c) { Categories = c; } public CategorySet Categories { get; set; } }
	public class InstanceBinding : ElementBinding { public InstanceBinding(CategorySet c) : base(c) { } }
	public class TypeBinding : ElementBinding { public TypeBinding(CategorySet c) : base(c) { } }
	public class BindingMap
	{
		internal readonly List<(Definition def, ElementBinding binding, BuiltInParameterGroup group)> Items = new List<(Definition, ElementBinding, BuiltInParameterGroup)>();
		public int Size => Items.Count;
		public bool Contains(Definition d) => Items.Any(i => i.def.Name == d.Name);
		public bool Insert(Definition d, Binding b, BuiltInParameterGroup g)
		{
			if (Contains(d) || !(b is ElementBinding eb)) return false;
			Items.Add((d, eb, g)); return true;
		}
		public bool Insert(Definition d, Binding b) => Insert(d, b, BuiltInParameterGroup.PG_DATA);
		public Binding get_Item(Definition d) => Items.FirstOrDefault(i => i.def.Name == d.Name).binding;
	}
	public partial class Document
	{
		Application application;
		public Application Application { get => application ?? (application = new Application()); set => application = value; }
		public BindingMap ParameterBindings { get; } = new BindingMap();
	}
	public partial class Element
	{
		/// <summary>A project parameter bound to this element's category, made on first look-up.</summary>
		Parameter BoundParameter(string name)
		{
			if (Document == null || Category == null) return null;
			foreach (var (def, binding, _) in Document.ParameterBindings.Items)
				if (def.Name == name && (binding is InstanceBinding) != (this is ElementType) && binding.Categories.Contains(Category))
					return AddParameter(name, (def as ExternalDefinition)?.Storage ?? StorageType.String);
			return null;
		}
	}
}
namespace Autodesk.Revit.ApplicationServices
{
	using Autodesk.Revit.DB;
	public partial class Application
	{
		readonly Dictionary<string, DefinitionFile> files = new Dictionary<string, DefinitionFile>();
		public DefinitionFile OpenSharedParameterFile()
		{
			if (string.IsNullOrEmpty(SharedParametersFilename) || !System.IO.File.Exists(SharedParametersFilename)) return null;
			// This stub never reads or writes the file: for each file name it keeps one empty
			// in-memory DefinitionFile, so groups and definitions exist only for the session,
			// unlike Revit, which loads the file's definitions and writes new ones to it.
			if (!files.TryGetValue(SharedParametersFilename, out var f)) files[SharedParametersFilename] = f = new DefinitionFile(SharedParametersFilename);
			return f;
		}
	}
}
