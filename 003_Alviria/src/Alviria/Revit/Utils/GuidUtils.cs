/*
 * Keeps one random GUID per Revit document in a DataStorage element marked with its own
 * extensible-storage schema; Session uses it as the project folder name. Every public method first
 * gets the schema through InitEntitySchema. It then finds the element by scanning all DataStorage
 * elements for a valid entity of that schema. Create makes the element only when none exists,
 * Update replaces the stored GUID with a fresh one, and GetDocumentGuid reads it back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using System;
using System.Collections.Generic;

namespace Alviria.Revit.Utils
{
    class GuidUtils
    {
        private const string GUID_FIELD_NAME = "guid";
        private const string VENDOR_ID = "EXAMPLEVENDOR";

        static public bool CreateDocumentGuidElement(Document doc)
        {
            Schema schema = InitEntitySchema();
            if (schema != null)
            {
                DataStorage storage = GetDocumentGuidElement(doc);
                // Returns true only when it creates the element; an existing element is left alone
                // and the result is false. Creating writes to the document, so the caller must
                // hold an open transaction.
                if (storage == null)
                {
                    storage = DataStorage.Create(doc);
                    Entity entity = new Entity(s_schemaGuid);
                    entity.Set<string>(GUID_FIELD_NAME, Guid.NewGuid().ToString());
                    storage.SetEntity(entity);

                    return true;
                }
            }

            return false;
        }

        static public bool UpdateDocumentGuidElement(Document doc)
        {
            Schema schema = InitEntitySchema();
            if (schema != null)
            {
                DataStorage storage = GetDocumentGuidElement(doc);
                if (storage != null)
                {
                    Entity entity = storage.GetEntity(schema);
                    if (entity != null && entity.IsValid())
                    {
                        // Any folders that Session named after the old GUID no longer match once
                        // this runs.
                        entity.Set<string>(GUID_FIELD_NAME, Guid.NewGuid().ToString());
                        storage.SetEntity(entity);

                        return true;
                    }
                }
            }

            return false;
        }

        static public DataStorage GetDocumentGuidElement(Document doc)
        {
            Schema schema = InitEntitySchema();
            if (schema != null)
            {
                using (FilteredElementCollector collector = new FilteredElementCollector(doc))
                {
                    using (IEnumerator<Element> it = collector.OfClass(typeof(DataStorage)).ToElements().GetEnumerator())
                    {
                        // Returns the first match in collector order; if several elements carry
                        // the entity, the rest are ignored.
                        while (it.MoveNext())
                        {
                            DataStorage storage = (DataStorage)it.Current;
                            Entity entity = storage.GetEntity(schema);
                            if (entity != null && entity.IsValid())
                                return storage;
                        }
                    }
                }
            }

            return null;
        }

        static public string GetDocumentGuid(Document doc)
        {
            Schema schema = InitEntitySchema();
            if (schema != null)
            {
                DataStorage storage = GetDocumentGuidElement(doc);
                if (storage != null)
                {
                    Entity entity = storage.GetEntity(schema);
                    if (entity != null && entity.IsValid())
                        return entity.Get<string>(GUID_FIELD_NAME);
                }
            }

            // Empty string when the schema or the element is missing.
            return string.Empty;
        }

        /// <summary>
        /// Both constructors are private, so the class is used only through its static methods.
        /// </summary>
        private GuidUtils(GuidUtils other) { throw new InvalidOperationException("Cannot be copy-constructed"); }
        GuidUtils() { }
        static Guid s_schemaGuid = new Guid("{8BECCB8C-7804-4209-8C77-BB9EDB181799}");

        static Schema InitEntitySchema()
        {
            // Reuses a schema already registered under this GUID and builds one only when Lookup
            // returns null, the same pattern as CaseEntitySchema.
            Schema schema = Schema.Lookup(s_schemaGuid);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(s_schemaGuid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Application);
                schemaBuilder.SetVendorId(VENDOR_ID);
                schemaBuilder.SetSchemaName("DocumentGuidElement");
                schemaBuilder.AddSimpleField(GUID_FIELD_NAME, typeof(string));
                schema = schemaBuilder.Finish();
            }

            return schema;
        }
    }
}
