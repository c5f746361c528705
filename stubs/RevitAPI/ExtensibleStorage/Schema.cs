// Stand-in for the Revit API (not the host's code): extensible-storage schemas (global registry), fields and their builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }
	public enum ContainerType { Simple, Array, Map }

	public class Field
	{
		public string FieldName { get; internal set; }
		public ContainerType ContainerType { get; internal set; }
		public Type ValueType { get; internal set; }
		public Type KeyType { get; internal set; }
		public Guid SubSchemaGUID { get; internal set; }
		public Schema SubSchema => Schema.Lookup(SubSchemaGUID);
		public Schema Schema { get; internal set; }
		public string Documentation { get; internal set; } = "";
		internal ForgeTypeId Spec;
		public ForgeTypeId GetSpecTypeId() => Spec;
		internal object Empty()
		{
			switch (ContainerType)
			{
				case ContainerType.Array: return Activator.CreateInstance(typeof(List<>).MakeGenericType(ValueType));
				case ContainerType.Map: return Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(KeyType, ValueType));
				default: return ValueType == typeof(string) ? "" : ValueType == typeof(Guid) ? Guid.Empty : ValueType == typeof(ElementId) ? ElementId.InvalidElementId : ValueType.IsValueType ? Activator.CreateInstance(ValueType) : null;
			}
		}
	}

	public class FieldBuilder
	{
		internal readonly Field F;
		internal FieldBuilder(Field f) { F = f; }
		public FieldBuilder SetSpec(ForgeTypeId spec) { F.Spec = spec; return this; }
		public FieldBuilder SetSubSchemaGUID(Guid g) { F.SubSchemaGUID = g; return this; }
		public FieldBuilder SetDocumentation(string d) { F.Documentation = d; return this; }
	}

	public class Schema
	{
		static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();
		internal readonly List<Field> Fields;
		public Guid GUID { get; }
		public string SchemaName { get; }
		public string VendorId { get; }
		public string Documentation { get; }
		public AccessLevel ReadAccessLevel { get; }
		public AccessLevel WriteAccessLevel { get; }
		public bool IsValidObject => registry.ContainsKey(GUID);
		internal Schema(SchemaBuilder b) { GUID = b.Guid; SchemaName = b.Name; VendorId = b.Vendor; Documentation = b.Doc; ReadAccessLevel = b.Read; WriteAccessLevel = b.Write; Fields = b.Fields.Select(f => f.F).ToList(); Fields.ForEach(f => f.Schema = this); }
		public static Schema Lookup(Guid g) => registry.TryGetValue(g, out var s) ? s : null;
		public static IList<Schema> ListSchemas() => registry.Values.ToList();
		internal static void Register(Schema s) => registry[s.GUID] = s;
		public IList<Field> ListFields() => Fields.ToList();
		public Field GetField(string name) => Fields.FirstOrDefault(f => f.FieldName == name);
		/// <summary>
		/// Both access checks always return true here, whereas Revit grants access only when the
		/// caller's vendor or application meets the schema's access levels.
		/// </summary>
		public bool ReadAccessGranted() => true;
		public bool WriteAccessGranted() => true;
	}

	public class SchemaBuilder
	{
		internal Guid Guid; internal string Name, Vendor, Doc = ""; internal AccessLevel Read = AccessLevel.Public, Write = AccessLevel.Public;
		internal readonly List<FieldBuilder> Fields = new List<FieldBuilder>();
		public SchemaBuilder(Guid guid) { if (Schema.Lookup(guid) != null) throw new ArgumentException("A schema with this GUID already exists."); Guid = guid; }
		public SchemaBuilder SetSchemaName(string n) { Name = n; return this; }
		public SchemaBuilder SetVendorId(string v) { Vendor = v; return this; }
		public SchemaBuilder SetDocumentation(string d) { Doc = d; return this; }
		public SchemaBuilder SetReadAccessLevel(AccessLevel a) { Read = a; return this; }
		public SchemaBuilder SetWriteAccessLevel(AccessLevel a) { Write = a; return this; }
		FieldBuilder Add(string n, ContainerType c, Type k, Type v)
		{
			if (Fields.Any(f => f.F.FieldName == n)) throw new ArgumentException("Duplicate field name " + n);
			var fb = new FieldBuilder(new Field { FieldName = n, ContainerType = c, KeyType = k, ValueType = v }); Fields.Add(fb); return fb;
		}
		/// <summary>
		/// Any value type is accepted here, whereas Revit throws for types outside its supported
		/// list of field types.
		/// </summary>
		public FieldBuilder AddSimpleField(string n, Type t) => Add(n, ContainerType.Simple, null, t);
		public FieldBuilder AddArrayField(string n, Type t) => Add(n, ContainerType.Array, null, t);
		public FieldBuilder AddMapField(string n, Type key, Type value) => Add(n, ContainerType.Map, key, value);
		public Schema Finish()
		{
			if (string.IsNullOrEmpty(Name)) throw new InvalidOperationException("The schema has no name.");
			var s = new Schema(this); Schema.Register(s); return s;
		}
	}
}
