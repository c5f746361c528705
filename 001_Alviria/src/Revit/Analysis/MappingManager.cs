/*
 * Stores named text dictionaries on the project information element through Revit extensible
 * storage, all in one string-to-string map field named "Dictionaries". Initialize finds the schema
 * by its fixed GUID or builds it. Every other method calls Initialize first while the cached
 * schema is null. SetDictionaries replaces the whole map, while AddDictionary inserts or
 * overwrites one key. Both change the document and so need an open Revit transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Analysis
{
    public class MappingManager
    {
        /// <summary>
        /// Fixed identity of the storage schema. Every read and write must use this GUID to find
        /// data already saved in a project.
        /// </summary>
        private static Guid s_MappingContainerSchemaGUID = new Guid("{B2AAC657-79E3-45D1-8B1A-86A8FE40724F}");

        private static Schema s_MappingContainerEntitySchema = null;

        public static void Initialize()
        {
            MappingManager.s_MappingContainerEntitySchema = Schema.Lookup(MappingManager.s_MappingContainerSchemaGUID);
            // Schema.Lookup gives null when no schema with this GUID exists in the session, so the
            // schema is built only then and reused afterwards.
            if (MappingManager.s_MappingContainerEntitySchema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(MappingManager.s_MappingContainerSchemaGUID);
                // Anyone can read the stored map, but only code registered under the vendor id set
                // next can write to it.
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                schemaBuilder.SetVendorId("OBDARIX");
                schemaBuilder.SetSchemaName("MappingData");
                schemaBuilder.AddMapField("Dictionaries", typeof(string), typeof(string));
                MappingManager.s_MappingContainerEntitySchema = schemaBuilder.Finish();
            }
        }

        public static string GetDictionary(Document document, string dictName)
        {
            IDictionary<string, string> dictionaries = null;
            if (MappingManager.s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }
            Entity entity = document.ProjectInformation.GetEntity(MappingManager.s_MappingContainerEntitySchema);
            try
            {
                if (entity.IsValid())
                {
                    dictionaries = entity.Get<IDictionary<string, string>>("Dictionaries");
                    // For example, with a stored map {"Lights": "abc"}, asking for "Lights"
                    // returns "abc", while asking for "Walls" falls through to the empty string.
                    if (dictionaries.ContainsKey(dictName))
                    {
                        return dictionaries[dictName];
                    }
                }
            }
            catch (Exception)
            {
                // A failed read gives the same result as a missing key. An empty result therefore
                // cannot tell a stored empty value apart from no value.
                return string.Empty;
            }
            return string.Empty;
        }

        public static IDictionary<string, string> GetDictionaries(Document document)
        {
            IDictionary<string, string> result = null;
            if (MappingManager.s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }
            Entity entity = document.ProjectInformation.GetEntity(MappingManager.s_MappingContainerEntitySchema);
            try
            {
                if (entity.IsValid())
                {
                    result = entity.Get<IDictionary<string, string>>("Dictionaries");
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        public static void SetDictionaries(Document document, IDictionary<string, string> dictionaries)
        {
            Entity entity = null;
            if (MappingManager.s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }
            // A null map is ignored and leaves stored data unchanged. Any other map replaces the
            // stored one whole rather than being merged.
            if (dictionaries != null)
            {
                ProjectInfo projectInformation = document.ProjectInformation;
                entity = projectInformation.GetEntity(MappingManager.s_MappingContainerEntitySchema);
                try
                {
                    if (!entity.IsValid())
                    {
                        entity = new Entity(MappingManager.s_MappingContainerEntitySchema);
                    }
                    entity.Set<IDictionary<string, string>>("Dictionaries", dictionaries);
                    projectInformation.SetEntity(entity);
                }
                catch (Exception)
                {
                    // Errors, such as writing outside a transaction, reach the caller here, while
                    // AddDictionary turns them into false.
                    throw;
                }
            }
        }

        public static bool AddDictionary(Document document, string dictName, string dictContent)
        {
            IDictionary<string, string> dictionaries = null;
            Entity entity = null;
            if (MappingManager.s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }
            ProjectInfo projectInformation = document.ProjectInformation;
            entity = projectInformation.GetEntity(MappingManager.s_MappingContainerEntitySchema);
            try
            {
                dictionaries = null;
                // Without a saved entity, a new map holding only this one entry is made. Otherwise
                // the stored map is read, and the key is added or its value overwritten, so a name
                // never appears twice.
                if (!entity.IsValid())
                {
                    entity = new Entity(MappingManager.s_MappingContainerEntitySchema);
                    dictionaries = new Dictionary<string, string>();
                    dictionaries.Add(dictName, dictContent);
                }
                else
                {
                    dictionaries = entity.Get<IDictionary<string, string>>("Dictionaries");
                    if (dictionaries.ContainsKey(dictName))
                    {
                        dictionaries[dictName] = dictContent;
                    }
                    else
                    {
                        dictionaries.Add(dictName, dictContent);
                    }
                }
                // The map must be set back on the entity, and the entity stored on the project
                // element, for the change to be saved. For example, {"A": "old"} plus
                // AddDictionary("A", "x") stores {"A": "x"}.
                entity.Set<IDictionary<string, string>>("Dictionaries", dictionaries);
                projectInformation.SetEntity(entity);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
