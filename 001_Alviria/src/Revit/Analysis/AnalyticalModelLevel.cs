/*
 * Keeps an analytical level's data in a Revit DataStorage element through Extensible Storage,
 * using one schema that holds four string-keyed maps (bool, int, string, double) and an array of
 * member ElementIds. Create makes a new DataStorage and writes a full entity through UpdateEntity,
 * while Init reads an existing one back into the fields and resolves member ids against the
 * owner's elements. The Visible and Elevation setters and the Set*Property helpers write single
 * keys straight into the stored maps. Draw adds a DirectShape square at the level's elevation.
 * Every static helper builds or looks up the shared schema lazily before it touches an entity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Analysis
{
    public partial class AnalyticalModelLevel : IAnalyticalModelVirtualElement
    {
        /// <summary>
        /// Schema.Lookup uses this fixed GUID to find a schema already registered in the session,
        /// so InitSchema builds it only once and stored entities keep matching it.
        /// </summary>
        protected static Guid s_AnalyticalGroupEntitySchemaGUID = new Guid("{007FE7D1-246F-49F4-9B83-ECE273AD135C}");
        /// <summary>
        /// Null until InitSchema runs; every static accessor checks it and calls InitSchema first,
        /// so callers need not initialize it themselves.
        /// </summary>
        protected static Schema s_AnalyticalGroupEntitySchema = null;

        protected bool m_Visible;
        protected double m_Elevation;
        protected AnalyticalModelLevelTypes m_Type;
        protected string m_Name;
        /// <summary>
        /// Loaded from the stored GroupId key in Init and written back as its IntegerValue by
        /// UpdateEntity.
        /// </summary>
        protected ElementId m_Id;

        protected Document m_Document;

        /// <summary>
        /// In Init the keys are the ids stored in the Members array; in Add they are each object's
        /// DirectShape id.
        /// </summary>
        protected Dictionary<ElementId, AnalyticalModelElementBase> m_Members;

        /// <summary>
        /// Fills the fields from the stored maps. A key that is absent leaves its field as it was,
        /// except Name, which becomes an empty string because GetStringProperty returns
        /// string.Empty. Always returns true.
        /// </summary>
        public bool Init(DataStorage dataStorage)
        {
            _element = dataStorage;
            m_Document = dataStorage.Document;

            m_Name = AnalyticalModelLevel.GetStringProperty(dataStorage, "Name");

            int? type = AnalyticalModelLevel.GetIntProperty(dataStorage, "Type");
            if (type.HasValue == true)
            {
                m_Type = (AnalyticalModelLevelTypes)type.Value;
            }

            int? groupId = AnalyticalModelLevel.GetIntProperty(dataStorage, "GroupId");
            if (groupId.HasValue == true)
            {
                m_Id = new ElementId(groupId.Value);
            }

            bool? visible = AnalyticalModelLevel.GetBoolProperty(dataStorage, "IsVisible");
            if (visible.HasValue == true)
            {
                m_Visible = visible.Value;
            }

            double? elevation = AnalyticalModelLevel.GetDoubleProperty(dataStorage, "Elevation");
            if (elevation.HasValue == true)
            {
                m_Elevation = elevation.Value;
            }

            // Stored member ids are kept only when the owner still knows an element with that id.
            // For example, stored ids [5, 7] with the owner holding only 5 give one entry in
            // Members.
            var analyticalObjects = this._owner.GetElements();

            var members = AnalyticalModelLevel.GetMembers(dataStorage);
            foreach (var memberId in members)
            {
                if (analyticalObjects.ContainsKey(memberId))
                {
                    this.m_Members.Add(memberId, analyticalObjects[memberId]);
                }
            }

            // Keeps this object reachable until the stored data has been read; the same call ends
            // most instance members below.
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Each call creates a new Generic Model DirectShape, so calling it twice gives two shapes.
        /// Nothing is drawn unless both the document and the owner are set.
        /// </summary>
        public void Draw()
        {
            if (this.m_Document != null && this._owner != null)
            {
                ElementId elementType = new ElementId(BuiltInCategory.OST_GenericModel);
                DirectShape ds = DirectShape.CreateElement(m_Document, elementType);
                // The name joins the level type with the new shape's own id, for example a type
                // named Floor and id 1234 give "Floor id(1234)".
                ds.Name = $"{m_Type.ToString()} id({ds.Id.IntegerValue})";
                // ApplicationId and ApplicationDataId tie the shape to the owner, using its
                // CreatedBy value and the integer id of its representation element.
                ds.ApplicationId = this._owner.GetParameters().CreatedBy;
                ds.ApplicationDataId = this._owner.Representation.Id.IntegerValue.ToString();

                List<GeometryObject> gobj = new List<GeometryObject>();

                // A 200 by 200 square from -100 to 100 in X and Y, in Revit internal units (feet),
                // with every corner at z = m_Elevation, so it lies flat at the level height.
                List<XYZ> loop = new List<XYZ>();
                loop.Add(new XYZ(-100, -100, m_Elevation));
                loop.Add(new XYZ(100, -100, m_Elevation));
                loop.Add(new XYZ(100, 100, m_Elevation));
                loop.Add(new XYZ(-100, 100, m_Elevation));

                // The four corners are passed as one loop and turned into DirectShape geometry
                // with no graphics style, since InvalidElementId is given.
                List<GeometryObject> gLoop = AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(loop, ElementId.InvalidElementId);
                gobj.AddRange(gLoop);

                ds.SetShape(gobj);

                GC.KeepAlive(this);
            }
        }


        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }


        public Dictionary<ElementId, AnalyticalModelElementBase> Members
        {
            get { return m_Members; }
        }


        /// <summary>
        /// Returns the DataStorage element that holds this level's entity.
        /// </summary>
        public DataStorage Representation
        {
            get { return DataStorage; }
        }


        public bool Visible
        {
            get { return m_Visible; }
            // Updates the field and then the stored IsVisible key. SetProperty writes nothing when
            // the storage element has no entity yet, so in that case only the field changes.
            set
            {
                m_Visible = value;
                AnalyticalModelLevel.SetBoolProperty(this._element, "IsVisible", value);

                GC.KeepAlive(this);
            }
        }

        public double Elevation
        {
            get { return m_Elevation; }
            // Writes the value into DoubleProperties under Elevation, with the same rule as
            // Visible: no entity means only the in-memory value changes.
            set
            {
                m_Elevation = value;
                AnalyticalModelLevel.SetDoubleProperty(this._element, "Elevation", value);

                GC.KeepAlive(this);
            }
        }

        public AnalyticalModelLevelTypes AnalyticalType
        {
            get { return m_Type; }
        }


        /// <summary>
        /// Returns null, and creates nothing, when there is no document or no owner. Otherwise the
        /// new DataStorage replaces the stored element and UpdateEntity writes the complete entity
        /// to it.
        /// </summary>
        private DataStorage CreateDataStorage()
        {
            Document document = m_Document;
            if (document == null)
            {
                return null;
            }
            if (_owner == null)
            {
                return null;
            }

            _element = DataStorage.Create(document);
            UpdateEntity();

            return DataStorage;
        }

        /// <summary>
        /// Objects without a DirectShape are ignored. Adding an object whose DirectShape id is
        /// already a key replaces the earlier entry, so duplicates never grow the dictionary. The
        /// stored Members array is not touched here; UpdateEntity writes it.
        /// </summary>
        public void Add(AnalyticalModelElementBase analyticalObject)
        {
            if (analyticalObject.DirectShape == null)
            {
                GC.KeepAlive(this);
                return;
            }

            if (!m_Members.ContainsKey(analyticalObject.DirectShape.Id))
            {
                m_Members.Add(analyticalObject.DirectShape.Id, analyticalObject);
            }
            else
            {
                m_Members[analyticalObject.DirectShape.Id] = analyticalObject;
            }

            // Each added object is stamped with this level's DataStorage id as its group id.
            var analyticalGroup = this.DataStorage;
            analyticalObject.SetGroupId(analyticalGroup.Id);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the whole in-memory state. CreateEntity first resets every map to its defaults
        /// and empties the member list, then the SetProperty calls overwrite those defaults with
        /// the field values. The order matters, because SetProperty only writes into an entity that
        /// already exists.
        /// </summary>
        public virtual void UpdateEntity()
        {
            ElementId elementId = this._owner.Representation.Id;
            AnalyticalModelLevel.CreateEntity(this._element, (int)m_Type, elementId);

            var members = new List<ElementId>();
            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> member in this.m_Members)
            {
                members.Add(member.Key);
            }

            SetProperty<bool>(this._element, "BoolProperties", "IsVisible", m_Visible);
            // TargetView and the entity's target view both come from the owner's representation
            // id.
            int targetViewId = this._owner.Representation.Id.IntegerValue;
            SetProperty<int>(this._element, "IntProperties", "TargetView", targetViewId);
            SetProperty<int>(this._element, "IntProperties", "Type", (int)m_Type);
            int groupId = m_Id.IntegerValue;
            SetProperty<int>(this._element, "IntProperties", "GroupId", groupId);
            SetProperty<string>(this._element, "StringProperties", "Name", m_Name);
            SetProperty<double>(this._element, "DoubleProperties", "Elevation", m_Elevation);

            // SetMembers returns false and writes nothing for an empty list, so with no members
            // the stored array stays the empty list CreateEntity wrote.
            AnalyticalModelLevel.SetMembers(this._element, members);

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Reuses a registered schema when Lookup finds one; otherwise it builds and registers it.
        /// Any add-in may read the data, but only the vendor named here may write it.
        /// </summary>
        public static void InitSchema()
        {
            s_AnalyticalGroupEntitySchema = Schema.Lookup(s_AnalyticalGroupEntitySchemaGUID);

            if (s_AnalyticalGroupEntitySchema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(s_AnalyticalGroupEntitySchemaGUID);

                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);

                string vendorName = "OBDARIX";
                schemaBuilder.SetVendorId(vendorName);

                string schemaName = "AM_Analytical_Level_Data";
                schemaBuilder.SetSchemaName(schemaName);

                // Each property kind is its own string-keyed map, so the same key name can exist
                // in several maps without clashing.
                schemaBuilder.AddMapField("BoolProperties", typeof(string), typeof(bool));
                schemaBuilder.AddMapField("IntProperties", typeof(string), typeof(int));
                schemaBuilder.AddMapField("StringProperties", typeof(string), typeof(string));
                // The double map carries the Custom spec, so every read and write of
                // DoubleProperties must pass UnitTypeId.Custom. That is why the generic helpers
                // branch on typeof(double).
                schemaBuilder.AddMapField("DoubleProperties", typeof(string), typeof(double)).SetSpec(SpecTypeId.Custom);
                // Member ids are kept as a plain ElementId array, independent of the property
                // maps.
                schemaBuilder.AddArrayField("Members", typeof(ElementId));

                s_AnalyticalGroupEntitySchema = schemaBuilder.Finish();
            }
        }

        /// <summary>
        /// Returns null when the element is null, has no entity, or lacks the key; otherwise
        /// returns the stored value.
        /// </summary>
        public static bool? GetBoolProperty(Element element, string propertyName)
        {
            var dictionary = AnalyticalModelLevel.GetProperties<bool>(element, "BoolProperties");
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                return (bool?)dictionary[propertyName];
            }
            return null;
        }

        /// <summary>
        /// Same lookup as the static form, run against this level's DataStorage.
        /// </summary>
        public bool? GetBoolProperty(string propertyName)
        {
            var dictionary = this.GetBoolProperties();
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                var propertyValue = (bool?)dictionary[propertyName];
                GC.KeepAlive(this);
                return propertyValue;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Same null rules as GetBoolProperty, applied to IntProperties.
        /// </summary>
        public static int? GetIntProperty(Element element, string propertyName)
        {
            var dictionary = AnalyticalModelLevel.GetProperties<int>(element, "IntProperties");
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                return (int?)dictionary[propertyName];
            }
            return null;
        }

        public int? GetIntProperty(string propertyName)
        {
            var dictionary = this.GetIntProperties();
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                var propertyValue = (int?)dictionary[propertyName];
                GC.KeepAlive(this);
                return propertyValue;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Returns string.Empty instead of null for a missing element, entity or key, so callers
        /// cannot tell a missing name from an empty stored one.
        /// </summary>
        public static string GetStringProperty(Element element, string propertyName)
        {
            var dictionary = AnalyticalModelLevel.GetProperties<string>(element, "StringProperties");
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                return dictionary[propertyName];
            }
            return string.Empty;
        }

        /// <summary>
        /// Instance form with the same string.Empty fallback.
        /// </summary>
        public string GetStringProperty(string propertyName)
        {
            var dictionary = this.GetStringProperties();
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                string propertyValue = dictionary[propertyName];
                GC.KeepAlive(this);
                return propertyValue;
            }
            GC.KeepAlive(this);
            return string.Empty;
        }

        /// <summary>
        /// Reads through GetProperties, which passes UnitTypeId.Custom for doubles; returns null
        /// when the key is absent.
        /// </summary>
        public static double? GetDoubleProperty(Element element, string propertyName)
        {
            var dictionary = AnalyticalModelLevel.GetProperties<double>(element, "DoubleProperties");
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                return dictionary[propertyName];
            }
            return null;
        }

        public double? GetDoubleProperty(string propertyName)
        {
            var dictionary = this.GetDoubleProperties();
            if (dictionary != null && dictionary.Count > 0 && dictionary.ContainsKey(propertyName))
            {
                var propertyValue = (double?)dictionary[propertyName];
                GC.KeepAlive(this);
                return propertyValue;
            }
            GC.KeepAlive(this);
            return null;
        }


        /// <summary>
        /// Each static setter is a thin wrapper over SetProperty, so an element without an entity
        /// silently stays unchanged.
        /// </summary>
        public static void SetBoolProperty(Element element, string propertyName, bool propertyValue)
        {
            AnalyticalModelLevel.SetProperty<bool>(element, "BoolProperties", propertyName, propertyValue);
        }

        /// <summary>
        /// The instance setters aim at this level's DataStorage rather than a caller-given element.
        /// </summary>
        public void SetBoolProperty(string propertyName, bool propertyValue)
        {
            AnalyticalModelLevel.SetProperty<bool>(this.DataStorage, "BoolProperties", propertyName, propertyValue);
            GC.KeepAlive(this);
        }


        public static void SetIntProperty(Element element, string propertyName, int propertyValue)
        {
            AnalyticalModelLevel.SetProperty<int>(element, "IntProperties", propertyName, propertyValue);
        }

        public void SetIntProperty(string propertyName, int propertyValue)
        {
            AnalyticalModelLevel.SetProperty<int>(this.DataStorage, "IntProperties", propertyName, propertyValue);
            GC.KeepAlive(this);
        }


        public static void SetStringProperty(Element element, string propertyName, string propertyValue)
        {
            AnalyticalModelLevel.SetProperty<string>(element, "StringProperties", propertyName, propertyValue);
        }

        public void SetStringProperty(string propertyName, string propertyValue)
        {
            AnalyticalModelLevel.SetProperty<string>(this.DataStorage, "StringProperties", propertyName, propertyValue);
            GC.KeepAlive(this);
        }


        public static void SetDoubleProperty(Element element, string propertyName, double propertyValue)
        {
            AnalyticalModelLevel.SetProperty<double>(element, "DoubleProperties", propertyName, propertyValue);
        }

        public void SetDoubleProperty(string propertyName, double propertyValue)
        {
            AnalyticalModelLevel.SetProperty<double>(this.DataStorage, "DoubleProperties", propertyName, propertyValue);
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Replaces the whole stored Members array. It returns false for a null element, a null or
        /// empty list, an element without an entity, or any exception, which is printed to the
        /// console. An empty list therefore cannot clear the array through this call.
        /// </summary>
        public static bool SetMembers(Element element, List<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if (element == null)
            {
                return false;
            }
            if (relatedObjects == null || relatedObjects.Count == 0)
            {
                return false;
            }

            try
            {
                entity = element.GetEntity(s_AnalyticalGroupEntitySchema);
                if (!entity.IsValid())
                {
                    return false;
                }

                entity.Set<IList<ElementId>>("Members", relatedObjects);
                element.SetEntity(entity);
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rules as the static form, applied to this level's DataStorage.
        /// </summary>
        public bool SetMembers(List<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if ((object)DataStorage == null)
            {
                return false;
            }
            if (relatedObjects == null || relatedObjects.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            try
            {
                entity = DataStorage.GetEntity(s_AnalyticalGroupEntitySchema);
                if (!entity.IsValid())
                {
                    GC.KeepAlive(this);
                    return false;
                }

                entity.Set<IList<ElementId>>("Members", relatedObjects);
                DataStorage.SetEntity(entity);
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
                return false;
            }
            GC.KeepAlive(this);
            return true;
        }


        /// <summary>
        /// Returns the stored map itself, or null when the element or its entity is missing.
        /// </summary>
        public static Dictionary<string, bool> GetBoolProperties(Element element)
        {
            return AnalyticalModelLevel.GetProperties<bool>(element, "BoolProperties");
        }

        /// <summary>
        /// The instance Get*Properties forms read the maps from this level's DataStorage.
        /// </summary>
        public Dictionary<string, bool> GetBoolProperties()
        {
            var propString = AnalyticalModelLevel.GetProperties<bool>(this.DataStorage, "BoolProperties");
            GC.KeepAlive(this);
            return propString;
        }


        public static Dictionary<string, int> GetIntProperties(Element element)
        {
            return AnalyticalModelLevel.GetProperties<int>(element, "IntProperties");
        }

        public Dictionary<string, int> GetIntProperties()
        {
            var propString = AnalyticalModelLevel.GetProperties<int>(this.DataStorage, "IntProperties");
            GC.KeepAlive(this);
            return propString;
        }


        public static Dictionary<string, string> GetStringProperties(Element element)
        {
            return AnalyticalModelLevel.GetProperties<string>(element, "StringProperties");
        }

        public Dictionary<string, string> GetStringProperties()
        {
            var propString = AnalyticalModelLevel.GetProperties<string>(this.DataStorage, "StringProperties");
            GC.KeepAlive(this);
            return propString;
        }


        /// <summary>
        /// Goes through GetProperties, which adds the Custom unit needed by the double map.
        /// </summary>
        public static Dictionary<string, double> GetDoubleProperties(Element element)
        {
            return AnalyticalModelLevel.GetProperties<double>(element, "DoubleProperties");
        }

        public Dictionary<string, double> GetDoubleProperties()
        {
            var propString = AnalyticalModelLevel.GetProperties<double>(this.DataStorage, "DoubleProperties");
            GC.KeepAlive(this);
            return propString;
        }


        /// <summary>
        /// Returns null for a null element, a missing entity, or an exception; otherwise the stored
        /// list, cast to List&lt;ElementId&gt;.
        /// </summary>
        public static List<ElementId> GetMembers(Element element)
        {
            Entity entity = null;
            IList<ElementId> iList = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if (element == null)
            {
                return null;
            }

            iList = null;
            try
            {
                entity = element.GetEntity(s_AnalyticalGroupEntitySchema);
                if (entity.IsValid() == false)
                {
                    return null;
                }

                iList = entity.Get<IList<ElementId>>("Members");
                return (List<ElementId>)iList;
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Init relies on the static form with the DataStorage it is given; this form reads from
        /// this level's own storage.
        /// </summary>
        public List<ElementId> GetMembers()
        {
            var result = AnalyticalModelLevel.GetMembers(this.DataStorage);
            GC.KeepAlive(this);
            return result;
        }


        /// <summary>
        /// Sets the type, takes the document from the owner's representation, marks the level
        /// visible, and then builds new storage. Name, elevation and members are written with
        /// whatever values the fields hold at that point.
        /// </summary>
        public void Create(AnalyticalModelLevelTypes groupType)
        {
            this.m_Type = groupType;
            this.m_Document = this._owner.Representation.Document;
            this.m_Visible = true;
            this.CreateDataStorage();
        }


        /// <summary>
        /// Reuses the element's entity when it has one, or starts a new one, and then replaces
        /// every map wholesale. Keys stored earlier, such as Elevation, are therefore dropped:
        /// after this call DoubleProperties is empty until a double is set again.
        /// </summary>
        public static bool CreateEntity(Element dataStorage, int type, ElementId targetViewId, List<ElementId> members)
        {
            Entity entity = null;
            Dictionary<string, int> intProperties = null;
            Dictionary<string, string> stringProperties = null;
            Dictionary<string, bool> boolProperties = null;
            Dictionary<string, double> doubleProperties = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            // IsValidObject rejects an element that has been deleted from the document.
            if (dataStorage == null || !dataStorage.IsValidObject)
            {
                return false;
            }

            entity = dataStorage.GetEntity(s_AnalyticalGroupEntitySchema);

            try
            {
                if (entity.IsValid() == false)
                {
                    entity = new Entity(s_AnalyticalGroupEntitySchema);
                }

                intProperties = new Dictionary<string, int>();
                intProperties.Add("Type", type);
                // GroupId starts as the invalid element id until a real group id is written.
                int nonExistingID = ElementId.InvalidElementId.IntegerValue;
                intProperties.Add("GroupId", nonExistingID);
                int targetViewIdInt = targetViewId.IntegerValue;
                intProperties.Add("TargetView", targetViewIdInt);
                entity.Set<IDictionary<string, int>>("IntProperties", intProperties);

                boolProperties = new Dictionary<string, bool>();
                boolProperties.Add("IsVisible", true);
                entity.Set<IDictionary<string, bool>>("BoolProperties", boolProperties);

                stringProperties = new Dictionary<string, string>();
                stringProperties.Add("Name", string.Empty);
                entity.Set<IDictionary<string, string>>("StringProperties", stringProperties);

                // Unlike the three-argument form, this one stores the caller's member list as
                // given.
                entity.Set<IList<ElementId>>("Members", members);
                // The empty double map is written with UnitTypeId.Custom to match the Custom spec
                // the schema gives that field.
                ForgeTypeId unitTypeId = UnitTypeId.Custom;
                doubleProperties = new Dictionary<string, double>();
                entity.Set<IDictionary<string, double>>("DoubleProperties", doubleProperties, unitTypeId);

                dataStorage.SetEntity(entity);
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Identical to the four-argument form except that the Members array always starts empty.
        /// </summary>
        public static bool CreateEntity(Element dataStorage, int type, ElementId targetViewId)
        {
            Entity entity = null;
            Dictionary<string, int> intProperties = null;
            Dictionary<string, string> stringProperties = null;
            Dictionary<string, bool> boolProperties = null;
            Dictionary<string, double> doubleProperties = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if (dataStorage == null || !dataStorage.IsValidObject)
            {
                return false;
            }

            entity = dataStorage.GetEntity(s_AnalyticalGroupEntitySchema);

            try
            {
                if (entity.IsValid() == false)
                {
                    entity = new Entity(s_AnalyticalGroupEntitySchema);
                }

                intProperties = new Dictionary<string, int>();
                intProperties.Add("Type", type);
                int nonExistingID = ElementId.InvalidElementId.IntegerValue;
                intProperties.Add("GroupId", nonExistingID);
                int targetViewIdInt = targetViewId.IntegerValue;
                intProperties.Add("TargetView", targetViewIdInt);
                entity.Set<IDictionary<string, int>>("IntProperties", intProperties);

                boolProperties = new Dictionary<string, bool>();
                boolProperties.Add("IsVisible", true);
                entity.Set<IDictionary<string, bool>>("BoolProperties", boolProperties);

                stringProperties = new Dictionary<string, string>();
                stringProperties.Add("Name", string.Empty);
                entity.Set<IDictionary<string, string>>("StringProperties", stringProperties);

                List<ElementId> list = new List<ElementId>();
                entity.Set<IList<ElementId>>("Members", list);
                ForgeTypeId unitTypeId = UnitTypeId.Custom;
                doubleProperties = new Dictionary<string, double>();
                entity.Set<IDictionary<string, double>>("DoubleProperties", doubleProperties, unitTypeId);

                dataStorage.SetEntity(entity);
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Read-modify-write of one map. It reads the map, overwrites the key or adds it, and
        /// stores the map and entity back. For example, IntProperties {Type: 2} with GroupId = 15
        /// becomes {Type: 2, GroupId: 15}. Nothing is written when the element is null or has no
        /// entity, and exceptions are only printed.
        /// </summary>
        private static void SetProperty<T>(Element analyticalElement, string psetName, string propertyName, T propertyValue)
        {
            Entity entity = null;
            IDictionary<string, T> dictionary = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if (analyticalElement == null)
            {
                return;
            }

            try
            {
                entity = analyticalElement.GetEntity(s_AnalyticalGroupEntitySchema);
                if (entity.IsValid() == true)
                {
                    dictionary = null;
                    // Double maps need the Custom unit on both Get and Set; the other value types
                    // must be read without a unit.
                    if (typeof(T) == typeof(double))
                    {
                        dictionary = entity.Get<IDictionary<string, T>>(psetName, UnitTypeId.Custom);
                    }
                    else
                    {
                        dictionary = entity.Get<IDictionary<string, T>>(psetName);
                    }

                    if (dictionary.ContainsKey(propertyName))
                    {
                        dictionary[propertyName] = propertyValue;
                    }
                    else
                    {
                        dictionary.Add(propertyName, propertyValue);
                    }

                    if (typeof(T) == typeof(double))
                    {
                        entity.Set<IDictionary<string, T>>(psetName, dictionary, UnitTypeId.Custom);
                    }
                    else
                    {
                        entity.Set<IDictionary<string, T>>(psetName, dictionary);
                    }

                    // SetEntity stores the changed entity back on the element.
                    analyticalElement.SetEntity(entity);
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Returns the named map cast to Dictionary&lt;string, T&gt;, or null when the element is
        /// null, has no entity, or the read throws.
        /// </summary>
        private static Dictionary<string, T> GetProperties<T>(Element analyticalElement, string psetName)
        {
            Entity entity = null;
            IDictionary<string, T> dictionary = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
            {
                AnalyticalModelLevel.InitSchema();
            }

            if (analyticalElement == null)
            {
                return null;
            }

            dictionary = null;
            try
            {
                entity = analyticalElement.GetEntity(s_AnalyticalGroupEntitySchema);
                if (entity.IsValid() == true)
                {
                    if (typeof(T) == typeof(double))
                    {
                        dictionary = entity.Get<IDictionary<string, T>>(psetName, UnitTypeId.Custom);
                    }
                    else
                    {
                        dictionary = entity.Get<IDictionary<string, T>>(psetName);
                    }

                    return (Dictionary<string, T>)dictionary;
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                Console.WriteLine(exception.Message);
            }

            return null;
        }
    }
}
