/*
 * Wraps one analytical-model attachment stored as a Revit extensible-storage entity, keeping its
 * binary payload, text, content type and creation time in fields. One constructor copies those
 * fields out of an existing entity through AnalyticalModelAttachmentUtils. The other starts with
 * empty fields and a blank entity of the attachment schema. Derived classes read or write the
 * fields from files, and CreateEntity turns the current field values into a new entity that
 * GetEntity then returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Analysis
{
    public abstract class AnalyticalModelAttachmentBase
    {
        /// <summary>
        /// Null means there is no binary payload, and CreateEntity then leaves the binary field of
        /// the new entity unset.
        /// </summary>
        protected List<byte> binaryData_;

        protected string textData_;

        protected string contentType_;

        protected string creationDatetime_;

        protected Entity entity_;

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool CreateFromFile(string filePath);

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool WriteToFile(string filePath);

        /// <summary>
        /// If the entity is null, invalid or of another schema, every field stays at its empty
        /// default and entity_ stays null, so GetEntity returns null.
        /// </summary>
        public AnalyticalModelAttachmentBase(Entity entity)
        {
            binaryData_ = null;
            textData_ = string.Empty;
            contentType_ = string.Empty;
            creationDatetime_ = string.Empty;
            entity_ = null;
            if (AnalyticalModelAttachmentUtils.IsAnalyticalModelAttachment(entity))
            {
                entity_ = entity;
                binaryData_ = AnalyticalModelAttachmentUtils.GetBinaryData(entity);
                textData_ = AnalyticalModelAttachmentUtils.GetTextData(entity_);
                contentType_ = AnalyticalModelAttachmentUtils.GetContentType(entity_);
                creationDatetime_ = AnalyticalModelAttachmentUtils.GetCreationDateTime(entity_);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds the schema on first use so the new Entity has a schema to bind to.
        /// </summary>
        public AnalyticalModelAttachmentBase()
        {
            binaryData_ = null;
            textData_ = string.Empty;
            contentType_ = string.Empty;
            creationDatetime_ = string.Empty;
            entity_ = null;
            if (AnalyticalModelAttachmentUtils.ANALYTICAL_MODEL_ATTACHMENT_SCHEMA == null)
            {
                AnalyticalModelAttachmentUtils.InitSchema();
            }

            entity_ = new Entity(AnalyticalModelAttachmentUtils.ANALYTICAL_MODEL_ATTACHMENT_SCHEMA);
        }

        protected void CreateEntity()
        {
            if (AnalyticalModelAttachmentUtils.ANALYTICAL_MODEL_ATTACHMENT_SCHEMA == null)
            {
                AnalyticalModelAttachmentUtils.InitSchema();
            }

            // Builds a fresh entity rather than editing the old one; entity_ is replaced, so an
            // entity already taken from GetEntity keeps its old values.
            Entity entity_ = new Entity(AnalyticalModelAttachmentUtils.ANALYTICAL_MODEL_ATTACHMENT_SCHEMA);
            this.entity_ = entity_;
            entity_.Set(AnalyticalModelAttachmentUtils.CONTENT_TYPE_FIELD_NAME, contentType_);
            entity_.Set(AnalyticalModelAttachmentUtils.CREATION_DATETIME_FIELD_NAME, creationDatetime_);
            entity_.Set(AnalyticalModelAttachmentUtils.TEXT_DATA_FIELD_NAME, textData_);
            List<byte> list = binaryData_;
            if (list != null)
            {
                entity_.Set<IList<byte>>(AnalyticalModelAttachmentUtils.BINARY_DATA_FIELD_NAME, list);
            }

            GC.KeepAlive(this);
        }

        public Entity GetEntity()
        {
            return entity_;
        }

        public string GetCreationDatetime()
        {
            return creationDatetime_;
        }

        public string GetContentType()
        {
            return contentType_;
        }
    }
}
