// Stand-in for the Revit API (not the host's code): Entity, a value store keyed by the schema's fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public class Entity
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Schema Schema { get; }
		public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
		public Entity() { }
		public Entity(Schema schema) { Schema = schema ?? throw new ArgumentNullException(nameof(schema)); }
		public Entity(Guid schemaGuid) : this(Schema.Lookup(schemaGuid) ?? throw new ArgumentException("No schema with this GUID.")) { }
		internal Entity(Entity e) { Schema = e.Schema; foreach (var kv in e.values) values[kv.Key] = Copy(kv.Value); }
		public bool IsValid() => Schema != null;
		public bool IsValidObject => true;
		Field F(string name)
		{
			if (Schema == null) throw new InvalidOperationException("The entity is not valid.");
			return Schema.GetField(name) ?? throw new ArgumentException($"The schema {Schema.SchemaName} has no field {name}.");
		}
		static object Copy(object v)
		{
			if (v is Entity e) return new Entity(e);
			if (v is IDictionary d) { var c = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(v.GetType().GetGenericArguments())); foreach (DictionaryEntry kv in d) c[kv.Key] = Copy(kv.Value); return c; }
			if (v is IList l && !(v is Array)) { var c = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(v.GetType().GetGenericArguments())); foreach (var x in l) c.Add(Copy(x)); return c; }
			return v;
		}
		public T Get<T>(string field) => Get<T>(F(field));
		/// <summary>
		/// The unit is ignored here, so values are read back unconverted, whereas Revit converts
		/// them from internal units to the given unit.
		/// </summary>
		public T Get<T>(string field, ForgeTypeId unit) => Get<T>(F(field));
		public T Get<T>(Field field, ForgeTypeId unit) => Get<T>(field);
		public T Get<T>(Field field) => (T)Copy(values.TryGetValue(field.FieldName, out var v) ? v : field.Empty());
		public void Set<T>(string field, T value) => Set(F(field), value);
		/// <summary>
		/// As with Get, the unit is ignored here, whereas Revit converts the value from the given
		/// unit to internal units.
		/// </summary>
		public void Set<T>(string field, T value, ForgeTypeId unit) => Set(F(field), value);
		public void Set<T>(Field field, T value, ForgeTypeId unit) => Set(field, value);
		public void Set<T>(Field field, T value)
		{
			if (value == null) throw new ArgumentNullException(field.FieldName);
			values[field.FieldName] = Copy(value);
		}
		public void Clear(string field) => values.Remove(F(field).FieldName);
	}
}
