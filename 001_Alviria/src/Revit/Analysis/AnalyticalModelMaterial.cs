using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Represents an analytical model material with extensible storage and color/transparency.
    /// </summary>
    public class AnalyticalModelMaterial
    {
        /// <summary>
        /// Gets the name of the analytical material.
        /// </summary>
        public string Name
        {
            get { return name_; }
        }

        /// <summary>
        /// Gets the analytical element type identifier.
        /// </summary>
        public int AnalyticalElementTypeId
        {
            get { return analyticalElementTypeId_; }
        }

        /// <summary>
        /// Gets the associated Revit Material.
        /// </summary>
        public Material Material
        {
            get { return material_; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticalModelMaterial"/> class from an existing Revit Material.
        /// </summary>
        public AnalyticalModelMaterial(Material material)
            : this()
        {
            Entity entity = material.GetEntity(ANALYTICAL_MODEL_MATERIAL_SCHEMA);
            if (entity.IsValid())
            {
                material_ = material;
                name_ = entity.Get<string>(ANALYTICAL_MATERIAL_ENTITY_FIELD_NAME);
                analyticalElementTypeId_ = entity.Get<int>(ANALYTICAL_MATERIAL_ENTITY_FIELD_ELEMENT_TYPE_ID);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticalModelMaterial"/> class and creates a new material in the document.
        /// </summary>
        public AnalyticalModelMaterial(Document document, string name, int analyticalElementTypeId, Autodesk.Revit.DB.Color color, int transparency)
            : this()
        {
            Entity entity = null;
            try
            {
                ElementId id = Material.Create(document, name);
                Material material = (Material)document.GetElement(id);
                material_ = material;
                material.Color = color;
                material_.Transparency = transparency;
                name_ = name;
                analyticalElementTypeId_ = analyticalElementTypeId;
                entity = new Entity(ANALYTICAL_MODEL_MATERIAL_SCHEMA_GUID);
                if (entity.IsValid())
                {
                    entity.Set<string>(ANALYTICAL_MATERIAL_ENTITY_FIELD_NAME, name_);
                    entity.Set<ElementId>(ANALYTICAL_MATERIAL_ENTITY_FIELD_PARENT_ID, id);
                    entity.Set<int>(ANALYTICAL_MATERIAL_ENTITY_FIELD_ELEMENT_TYPE_ID, analyticalElementTypeId_);
                    material_.SetEntity(entity);
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Initializes default property values.
        /// </summary>
        private AnalyticalModelMaterial()
        {
            name_ = string.Empty;
            analyticalElementTypeId_ = -1;
            material_ = null;

            InitSchema();
        }

        /// <summary>
        /// Initializes the extensible storage schema for analytical material entities.
        /// </summary>
        private void InitSchema()
        {
            ANALYTICAL_MODEL_MATERIAL_SCHEMA = Schema.Lookup(ANALYTICAL_MODEL_MATERIAL_SCHEMA_GUID);
            if (ANALYTICAL_MODEL_MATERIAL_SCHEMA == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(ANALYTICAL_MODEL_MATERIAL_SCHEMA_GUID);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                schemaBuilder.SetVendorId(VENDOR_ID);
                schemaBuilder.SetSchemaName(SCHEMA_NAME);
                schemaBuilder.AddSimpleField(ANALYTICAL_MATERIAL_ENTITY_FIELD_NAME, typeof(string));
                schemaBuilder.AddSimpleField(ANALYTICAL_MATERIAL_ENTITY_FIELD_PARENT_ID, typeof(ElementId));
                schemaBuilder.AddSimpleField(ANALYTICAL_MATERIAL_ENTITY_FIELD_ELEMENT_TYPE_ID, typeof(int));
                ANALYTICAL_MODEL_MATERIAL_SCHEMA = schemaBuilder.Finish();
            }
            GC.KeepAlive(this);
        }

        // Extensible storage field names and schema
        private static string VENDOR_ID = "OBDARIX";
        private static Guid ANALYTICAL_MODEL_MATERIAL_SCHEMA_GUID = new Guid("{B8A13925-506E-4311-9508-F706FC254B84}");
        private static string SCHEMA_NAME = "AnalyticalModelMaterials";
        private static string ANALYTICAL_MATERIAL_ENTITY_FIELD_ELEMENT_TYPE_ID = "AnalyticalModelElementTypeId";
        private static string ANALYTICAL_MATERIAL_ENTITY_FIELD_PARENT_ID = "ParentId";
        private static string ANALYTICAL_MATERIAL_ENTITY_FIELD_NAME = "Name";
        private static Schema ANALYTICAL_MODEL_MATERIAL_SCHEMA = null;

        // Internal fields
        private string name_;
        private int analyticalElementTypeId_;
        private Material material_;
    }
}
