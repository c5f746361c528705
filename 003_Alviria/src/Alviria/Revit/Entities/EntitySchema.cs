/*
 * Stores session records on Revit elements through extensible storage: a base type resolves a
 * schema by its GUID, and the case schema defines six fields (three strings, two integers and a
 * string-to-string map). The constructor registers the schema on first use. After that, each
 * setter fetches the element's entity, changes one field and writes the entity back, and each
 * getter reads one field. Setters and getters act only on an entity that is already valid on the
 * element, so a caller must attach a new Entity of this schema before the first setter call. Byte
 * payloads are kept as Base64 text because the map field holds strings.
 */
using Autodesk.Revit.DB.ExtensibleStorage;

using System;
using System.Collections.Generic;

namespace Alviria.Revit.Entities
{
    public abstract class EntitySchema
    {
        public Guid SchemaGuid { get { return _guid; } }
        /// <summary>
        /// Looks the schema up again on every access, so it yields null while no schema with this
        /// GUID is registered.
        /// </summary>
        public Schema Schema { get { Schema s = Schema.Lookup(_guid); GC.KeepAlive(this); return s; } }
        /// <summary>
        /// Empty in the base; each subclass assigns its own fixed GUID in its constructor before
        /// the Schema property is read.
        /// </summary>
        protected Guid _guid = Guid.Empty;
    }

    public class CaseEntitySchema : EntitySchema
    {
        private const string VENDOR_ID = "EXAMPLEVENDOR";

        /// <summary>
        /// These names must match the ones passed to Build exactly, because every Get and Set call
        /// looks its field up by name.
        /// </summary>
        static public string ALIAS_NAME_FIELD { get => "name"; }
        static public string ALIAS_LKID_FIELD { get => "lkid"; }
        static public string ALIAS_CREATION_DATETIME_FIELD { get => "datetime"; }
        static public string ALIAS_DATA_FIELD { get => "data"; }
        static public string ALIAS_STORING_TYPE_FIELD { get => "storingtype"; }
        static public string ALIAS_ID_FIELD { get => "id"; }

        public CaseEntitySchema()
        {
            // Fixed GUID for this schema; Build runs only when Lookup finds nothing under it, so
            // creating many instances registers the schema once.
            _guid = new Guid("{A0402E51-58D1-4C2F-95FD-21F9A9D5B499}");
            if (Schema == null)
                Build();
        }

        public void Build()
        {
            SchemaBuilder builder = new SchemaBuilder(_guid);
            // Anyone may read the fields, while writes are restricted at application level
            // together with the vendor id below.
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Application);
            builder.SetVendorId(VENDOR_ID);
            // The schema name comes from the runtime type, which is "CaseEntitySchema" for this
            // class.
            builder.SetSchemaName(GetType().Name);
            builder.AddSimpleField(ALIAS_NAME_FIELD, typeof(string));
            builder.AddSimpleField(ALIAS_LKID_FIELD, typeof(string));
            builder.AddSimpleField(ALIAS_CREATION_DATETIME_FIELD, typeof(string));
            // Holds the integer value of SessionDataStoringType, which Session casts to and from.
            builder.AddSimpleField(ALIAS_STORING_TYPE_FIELD, typeof(System.Int32));
            builder.AddSimpleField(ALIAS_ID_FIELD, typeof(System.Int32));
            // Map of string keys to Base64 strings; SetData and GetData convert these to and from
            // byte arrays.
            builder.AddMapField(ALIAS_DATA_FIELD, typeof(string), typeof(string));
            // The Schema returned by Finish is not kept; later code obtains it through the Schema
            // property lookup.
            builder.Finish();
        }

        public void SetName(Autodesk.Revit.DB.Element element, string name)
        {
            // Every method here starts with this check and throws a plain Exception rather than
            // returning a default.
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            // If the element has no valid entity of this schema, nothing is written; a null name
            // is also ignored and leaves the old value in place.
            if (entity.IsValid())
            {
                if (name != null)
                {
                    entity.Set<string>(ALIAS_NAME_FIELD, name);
                    // Set changes only the local Entity; SetEntity stores it on the element, which
                    // modifies the document and so needs an open transaction.
                    element.SetEntity(entity);
                }
            }
        }

        public void SetLkid(Autodesk.Revit.DB.Element element, string lkid)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                if (lkid != null)
                {
                    entity.Set<string>(ALIAS_LKID_FIELD, lkid);
                    element.SetEntity(entity);
                }
            }
        }

        public void SetDateTime(Autodesk.Revit.DB.Element element, string dateTime)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                if (dateTime != null)
                {
                    entity.Set<string>(ALIAS_CREATION_DATETIME_FIELD, dateTime);
                    element.SetEntity(entity);
                }
            }
        }

        public void SetStoringType(Autodesk.Revit.DB.Element element, int storingType)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                entity.Set<int>(ALIAS_STORING_TYPE_FIELD, storingType);
                element.SetEntity(entity);
            }
        }

        public void SetId(Autodesk.Revit.DB.Element element, int id)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                entity.Set<int>(ALIAS_ID_FIELD, id);
                element.SetEntity(entity);
            }
        }

        public void SetData(Autodesk.Revit.DB.Element element, IDictionary<string, byte[]> data)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                if (data != null)
                {
                    // Each value is encoded, e.g. bytes 01 02 03 become "AQID". A null byte array
                    // makes Convert.ToBase64String throw. The whole stored map is replaced, so
                    // keys absent from data disappear from the element.
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    foreach (var item in data)
                        dictionary.Add(item.Key, Convert.ToBase64String(item.Value));

                    entity.Set<IDictionary<string, string>>(ALIAS_DATA_FIELD, dictionary);
                    element.SetEntity(entity);
                }
            }
        }

        public string GetName(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            // With no valid entity the getter returns string.Empty, which callers cannot tell
            // apart from a stored empty name.
            if (entity.IsValid())
            {
                var value = entity.Get<string>(ALIAS_NAME_FIELD);
                GC.KeepAlive(this);
                return value;
            }

            return string.Empty;
        }

        public string GetLkid(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                var value = entity.Get<string>(ALIAS_LKID_FIELD);
                GC.KeepAlive(this);
                return value;
            }

            return string.Empty;
        }

        public string GetDateTime(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                var value = entity.Get<string>(ALIAS_CREATION_DATETIME_FIELD);
                GC.KeepAlive(this);
                return value;
            }

            return string.Empty;
        }

        public int GetStoringType(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                var value = entity.Get<int>(ALIAS_STORING_TYPE_FIELD);
                GC.KeepAlive(this);
                return value;
            }

            // 0 is the fallback for a missing entity and cannot be told apart from a stored 0.
            return 0;
        }

        public int GetId(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                var value = entity.Get<int>(ALIAS_ID_FIELD);
                GC.KeepAlive(this);
                return value;
            }

            return 0;
        }

        public Dictionary<string, byte[]> GetData(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
                throw new Exception("Element is nullptr");

            Entity entity = element.GetEntity(Schema);
            if (entity.IsValid())
            {
                // The stored map is decoded into a new dictionary; Convert.FromBase64String throws
                // FormatException if a stored value is not valid Base64.
                IDictionary<string, string> dictionary = entity.Get<IDictionary<string, string>>(ALIAS_DATA_FIELD);
                if (dictionary != null)
                {
                    Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
                    foreach (var item in dictionary)
                    {
                        byte[] buffer = Convert.FromBase64String(item.Value);
                        string key = item.Key;
                        data.Add(key, buffer);
                    }

                    return data;
                }
            }

            // Null means there is no valid entity or no map, unlike the string getters, which fall
            // back to an empty string.
            return null;
        }
    }
}
