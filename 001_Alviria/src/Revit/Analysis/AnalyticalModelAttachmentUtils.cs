/*
 * Defines the extensible-storage schema for analytical-model attachments and reads its fields from
 * entities. The static constructor fixes the schema GUID, name, vendor id and field names.
 * InitSchema then finds the schema in the session, or builds it there, and caches it in
 * ANALYTICAL_MODEL_ATTACHMENT_SCHEMA. Each getter first checks the entity against the schema GUID
 * and returns an empty value for anything else, so callers may pass null or foreign entities.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelAttachmentUtils
    {
        private static string VENDOR_ID;

        public static System.Guid ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID;

        private static string SCHEMA_NAME;

        public static string CONTENT_TYPE_FIELD_NAME;

        public static string TEXT_DATA_FIELD_NAME;

        public static string BINARY_DATA_FIELD_NAME;

        public static string CREATION_DATETIME_FIELD_NAME;

        /// <summary>
        /// Null until InitSchema runs; callers test for null and call InitSchema before creating
        /// entities.
        /// </summary>
        public static Schema ANALYTICAL_MODEL_ATTACHMENT_SCHEMA;

        public static string GetContentType(Entity entity)
        {
            if (IsAnalyticalModelAttachment(entity))
            {
                return entity.Get<string>(CONTENT_TYPE_FIELD_NAME);
            }

            return string.Empty;
        }

        public static string GetTextData(Entity entity)
        {
            if (IsAnalyticalModelAttachment(entity))
            {
                return entity.Get<string>(TEXT_DATA_FIELD_NAME);
            }

            return string.Empty;
        }

        public static string GetCreationDateTime(Entity entity)
        {
            if (IsAnalyticalModelAttachment(entity))
            {
                return entity.Get<string>(CREATION_DATETIME_FIELD_NAME);
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the stored bytes into a new list, so changes to the result do not reach the
        /// entity; a non-matching entity gives null rather than an empty list.
        /// </summary>
        public static List<byte> GetBinaryData(Entity entity)
        {
            if (IsAnalyticalModelAttachment(entity))
            {
                return new List<byte>(entity.Get<IList<byte>>(BINARY_DATA_FIELD_NAME));
            }

            return null;
        }

        /// <summary>
        /// Matching is by schema GUID only, so an entity whose schema has the same name but another
        /// GUID is rejected.
        /// </summary>
        public static bool IsAnalyticalModelAttachment(Entity entity)
        {
            if (entity != null && entity.IsValid())
            {
                System.Guid sCHEMA_GUID = ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID;
                if (entity.SchemaGUID == sCHEMA_GUID)
                {
                    return true;
                }
            }

            return false;
        }

        public static void InitSchema()
        {
            // Lookup reuses a schema already registered in the session, whether built here earlier
            // or loaded with a document, so the builder runs only when none exists.
            ANALYTICAL_MODEL_ATTACHMENT_SCHEMA = Schema.Lookup(ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID);
            if (ANALYTICAL_MODEL_ATTACHMENT_SCHEMA == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                // Anyone can read these entities, but writing them requires the add-in's vendor id
                // to match VENDOR_ID.
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                schemaBuilder.SetVendorId(VENDOR_ID);
                schemaBuilder.SetSchemaName(SCHEMA_NAME);
                schemaBuilder.AddArrayField(BINARY_DATA_FIELD_NAME, typeof(byte));
                schemaBuilder.AddSimpleField(TEXT_DATA_FIELD_NAME, typeof(string));
                schemaBuilder.AddSimpleField(CONTENT_TYPE_FIELD_NAME, typeof(string));
                schemaBuilder.AddSimpleField(CREATION_DATETIME_FIELD_NAME, typeof(string));
                ANALYTICAL_MODEL_ATTACHMENT_SCHEMA = schemaBuilder.Finish();
            }
        }

        static AnalyticalModelAttachmentUtils()
        {
            VENDOR_ID = "OBDARIX";
            ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID = new System.Guid("{8DF811C1-8116-45F8-B028-A3AE3D563E14}");
            SCHEMA_NAME = "AnalyticalModelAttachment";
            CONTENT_TYPE_FIELD_NAME = "ContentType";
            TEXT_DATA_FIELD_NAME = "TextData";
            BINARY_DATA_FIELD_NAME = "BinaryData";
            CREATION_DATETIME_FIELD_NAME = "CreationDateTime";
            ANALYTICAL_MODEL_ATTACHMENT_SCHEMA = null;
        }
    }
}
