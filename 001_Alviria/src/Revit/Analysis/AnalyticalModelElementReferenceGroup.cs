/*
 * Represents a named, typed group of analytical model elements and saves it in a DataStorage
 * element through a Revit Extensible Storage entity. Init loads a group from an existing
 * DataStorage: it reads type, name, group id, visibility, member ids and a semicolon-separated
 * list of subgroup ids, and loads the subgroups recursively. Create instead makes a new
 * DataStorage and writes a fresh entity. Members are looked up in the owner's element dictionary.
 * Changes made in memory through Add, Name or GroupId reach storage only when UpdateEntity
 * rewrites the entity. The static helpers set up the shared schema on first use and read or write
 * its four typed, string-keyed maps and its member id array.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Analysis
{
    public partial class AnalyticalModelElementReferenceGroup : IAnalyticalModelVirtualElement
    {
        /// <summary>
        /// Stored as a plain int in the "Type" map entry. Values run implicitly from each explicit
        /// number: AG_Forms is 1, AG_ExternalDoors is 6, AG_RoomDividers is 16.
        /// </summary>
        public enum GroupType
        {
            AG_None = 0, AG_Forms, AG_Buildings,

            AG_VirtualObjects = 3, AG_BuildingShells, AG_ExternalWindows, AG_ExternalDoors,

            AG_Rooms = 7, AG_RoomShells, AG_RoomCeilings,

            AG_Flats = 10, AG_FlatShells, AG_FlatCeilings,

            AG_InternalWindows = 13, AG_InternalDoors, AG_Stairs, AG_RoomDividers,

            AG_Other = 17,

            AG_PropertyObjects = 18,

            AG_CropBoxObjects = 19,

            // names used by the flat-text model and the panes
            IXNOTEC_FRAME = AG_ExternalDoors, PASS = AG_ExternalDoors, RTFrame = AG_ExternalDoors, AMEGT_WINDOW_FRAME = AG_ExternalWindows, VENT = AG_ExternalWindows,
            GT_STAIRS = AG_Stairs, GT_FIRE = AG_Other, Railings = AG_Other, RTOther = AG_Other, RoomsRT = AG_Rooms,
            /// <summary>
            /// From SEGMENTS = 20 the following names count upward to OriginalLF = 30.
            /// SetDefaultName has no case for them, so their default name is the enum name itself.
            /// </summary>
            SEGMENTS = 20, BRANCHES, LINK, BoundingElementUndergroundRT, BoundingElementResidentialRT, VerticalBoundingElementRT,
            Equipment, EquipmentWithHoles, RTFireRupture, RTUndefined, OriginalLF,
        };

        /// <summary>
        /// Identifies the one schema that every group entity uses. InitSchema looks it up or
        /// registers it under this id.
        /// </summary>
        static Guid s_AnalyticalGroupEntitySchemaGUID = new Guid("{FEF1D27E-7808-458D-A096-86282FB3B9E7}");
        /// <summary>
        /// Filled on first use by InitSchema. Every helper that touches an entity checks this for
        /// null first.
        /// </summary>
        static Schema s_AnalyticalGroupEntitySchema = null;

        private bool m_Visible = false;
        private GroupType m_Type = GroupType.AG_None;
        private string m_Name = string.Empty;
        /// <summary>
        /// Starts as id -1, which is not a valid element id. Init replaces it only when the stored
        /// "GroupId" entry exists.
        /// </summary>
        private ElementId m_GroupId = new ElementId(-1);
        private Document m_Document = null;

        /// <summary>
        /// Keyed by the member's DirectShape element id. Init fills it from the stored id list, and
        /// Add fills it at run time.
        /// </summary>
        private Dictionary<ElementId, AnalyticalModelElementBase> m_Members = new Dictionary<ElementId, AnalyticalModelElementBase>();
        /// <summary>
        /// Keyed by each subgroup's DataStorage id. UpdateEntity writes these keys into the
        /// "SubGroupIds" string.
        /// </summary>
        private Dictionary<ElementId, AnalyticalModelElementReferenceGroup> m_SubGroups = new Dictionary<ElementId, AnalyticalModelElementReferenceGroup>();

        /// <summary>
        /// Returns false only when the storage has no readable member list. By then the storage
        /// element, document, type, name, id and visibility have already been set. Member ids with
        /// no entry in the owner's dictionary are skipped without error.
        /// </summary>
        public bool Init(DataStorage dataStorage)
        {
            _element = dataStorage;
            m_Document = dataStorage.Document;

            int? typeIntValue = GetIntProperty(dataStorage, "Type");
            if(typeIntValue != null)
                m_Type = (GroupType)typeIntValue;

            // A missing "Name" reads as string.Empty. The check below therefore treats missing and
            // empty the same way and falls back to the type's default name.
            m_Name = GetStringProperty(dataStorage, "Name");

            int? groupIntValue = GetIntProperty(dataStorage, "GroupId");
            if (groupIntValue != null)
                m_GroupId = new ElementId(groupIntValue.Value);

            bool? showBoolValue = GetBoolProperty(dataStorage, "IsVisible");
            if (showBoolValue != null)
                m_Visible = showBoolValue.Value;

            if (m_Name == string.Empty)
                SetDefaultName();

            // Members can only be resolved against elements the owner has already loaded, so the
            // owner must be filled before groups are initialised.
            Dictionary<ElementId, AnalyticalModelElementBase> elements = _owner.GetElements();
            var members = GetMembers(dataStorage);
            if (members == null)
                return false;
            foreach (ElementId eid in members)
            {
                if (elements.ContainsKey(eid))
                    m_Members.Add(eid, elements[eid]);
            }

            string groupstring = GetStringProperty(dataStorage, "SubGroupIds");
            if (!string.IsNullOrEmpty(groupstring))
            {
                // UpdateEntity writes ids with a trailing separator, such as "101;205;".
                // RemoveEmptyEntries drops the empty tail, leaving "101" and "205".
                string[] groups = groupstring.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < groups.Length; ++i)
                {
                    int intValue = -1;
                    // Tokens that are not integers are skipped, so "12;abc;34" loads only the
                    // groups 12 and 34.
                    if (!Int32.TryParse(groups[i], out intValue))
                        continue;

                    Element element = m_Document.GetElement(new ElementId(intValue));
                    // Only elements whose exact runtime type is DataStorage are accepted. Missing
                    // ids and other element kinds are ignored.
                    if (element == null || element.GetType() != typeof(DataStorage))
                        continue;

                    AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(_owner);

                    // Init on the child reads its own "SubGroupIds", so the whole tree loads depth
                    // first. The stored links must not form a cycle, or this recursion never ends.
                    if (group.Init((DataStorage)element))
                    {
                        m_SubGroups.Add(element.Id, group);
                        // Each successfully loaded subgroup is also registered in the owner's
                        // database, not only in this group's dictionary.
                        _owner.Database.Add(group);
                    }
                }
            }

            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Makes a new group that is visible. Because it creates a DataStorage element and writes
        /// an entity, it must run inside an open transaction on the owner's document. A name set
        /// beforehand is kept; otherwise the type's default name is used.
        /// </summary>
        public void Create(GroupType groupType)
        {
            m_Type = groupType;
            m_Document = _owner.Representation.Document;
            m_Visible = true;

            if (m_Name == string.Empty)
                SetDefaultName();

            CreateDataStorage();
        }

        public string Name
        {
            get { return m_Name; }
            // Changes only the in-memory name. It is saved to storage the next time UpdateEntity
            // runs.
            set { m_Name = value; }
        }

        public Dictionary<ElementId, AnalyticalModelElementBase> Members
        {
            get { return m_Members; }
        }

        public Dictionary<ElementId, AnalyticalModelElementReferenceGroup> SubGroups
        {
            get { return m_SubGroups; }
        }

        public DataStorage Representation
        {
            get { return DataStorage; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                // Writes straight to the storage entity, unlike Name and GroupId. If the element
                // has no valid group entity, only the in-memory flag changes, because SetProperty
                // writes nothing in that case.
                SetBoolProperty(_element, "IsVisible", value);
                GC.KeepAlive(this);
            }
        }

        public GroupType AnalyticalType
        {
            get { return m_Type; }
        }

        public ElementId GroupId
        {
            get { return m_GroupId; }
            // Like Name, this is saved only by UpdateEntity.
            set { m_GroupId = value; }
        }

        /// <summary>
        /// Returns null, and leaves the stored element unchanged, when there is no document or
        /// owner. Otherwise it creates the element and fills its entity with the group's current
        /// state through UpdateEntity.
        /// </summary>
        private DataStorage CreateDataStorage()
        {
            Document document = m_Document;
            if (document == null || _owner == null)
                return null;

            _element = DataStorage.Create(document);
            UpdateEntity();

            return DataStorage;
        }

        /// <summary>
        /// Picks a localised default name for each AG_ value. Any other value uses the enum's text
        /// form: SEGMENTS gives "SEGMENTS", and an unnamed stored value such as 31 gives "31".
        /// </summary>
        private void SetDefaultName()
        {
            switch (m_Type)
            {
                case GroupType.AG_None:
                    m_Name = StringConstants.DefaultNoneGroupName;
                    break;
                case GroupType.AG_Forms:
                    m_Name = StringConstants.DefaultFormsGroupName;
                    break;
                case GroupType.AG_Buildings:
                    m_Name = StringConstants.DefaultBuildingsGroupName;
                    break;
                case GroupType.AG_VirtualObjects:
                    m_Name = StringConstants.DefaultVirtualObjectsGroupName;
                    break;
                case GroupType.AG_BuildingShells:
                    m_Name = StringConstants.DefaultBuildingShellsGroupName;
                    break;
                case GroupType.AG_ExternalWindows:
                    m_Name = StringConstants.DefaultExternalWindowsGroupName;
                    break;
                case GroupType.AG_ExternalDoors:
                    m_Name = StringConstants.DefaultExternalDoorsGroupName;
                    break;
                case GroupType.AG_Rooms:
                    m_Name = StringConstants.DefaultRoomsGroupName;
                    break;
                case GroupType.AG_RoomShells:
                    m_Name = StringConstants.DefaultRoomShellsGroupName;
                    break;
                case GroupType.AG_RoomCeilings:
                    m_Name = StringConstants.DefaultRoomCeilingsGroupName;
                    break;
                case GroupType.AG_Flats:
                    m_Name = StringConstants.DefaultFlatsGroupName;
                    break;
                case GroupType.AG_FlatShells:
                    m_Name = StringConstants.DefaultFlatShellsGroupName;
                    break;
                case GroupType.AG_FlatCeilings:
                    m_Name = StringConstants.DefaultFlatCeilingGroupName;
                    break;
                case GroupType.AG_InternalWindows:
                    m_Name = StringConstants.DefaultInternalWindowsGroupName;
                    break;
                case GroupType.AG_InternalDoors:
                    m_Name = StringConstants.DefaultInternalDoorsGroupName;
                    break;
                case GroupType.AG_Stairs:
                    m_Name = StringConstants.DefaultStairsGroupName;
                    break;
                case GroupType.AG_RoomDividers:
                    m_Name = StringConstants.DefaultRoomDividersGroupName;
                    break;
                case GroupType.AG_Other:
                    m_Name = StringConstants.DefaultOtherGroupName;
                    break;
                case GroupType.AG_PropertyObjects:
                    m_Name = StringConstants.DefaultPropertyObjectsGroupName;
                    break;
                case GroupType.AG_CropBoxObjects:
                    m_Name = StringConstants.DefaultBoundingBoxObjectsGroupName;
                    break;
                default:
                    m_Name = m_Type.ToString();
                    break;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// An object without a DirectShape is ignored, because its DirectShape id is the dictionary
        /// key. Adding the same shape again replaces the earlier entry. The stored member list is
        /// not updated here; call UpdateEntity to save it.
        /// </summary>
        public void Add(AnalyticalModelElementBase analyticalObject)
        {
            if (analyticalObject.DirectShape == null)
            {
                GC.KeepAlive(this);
                return;
            }

            if (!m_Members.ContainsKey(analyticalObject.DirectShape.Id))
                m_Members.Add(analyticalObject.DirectShape.Id, analyticalObject);
            else
                m_Members[analyticalObject.DirectShape.Id] = analyticalObject;

            DataStorage dataStorage = DataStorage;
            // Tags the member with this group's DataStorage id, so the member itself records which
            // group it belongs to.
            analyticalObject.SetGroupId(dataStorage.Id);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Rewrites the entire entity from the in-memory state, so it must run inside a
        /// transaction.
        /// </summary>
        public void UpdateEntity()
        {
            ElementId targetId = _owner.Representation.Id;
            // CreateEntity first resets every field to defaults: GroupId invalid, IsVisible true,
            // Name empty, no members, and an empty DoubleProperties map. The SetProperty calls
            // below must follow it to put back the real values. Any double properties written
            // earlier are lost at this step.
            CreateEntity(_element, (int)m_Type, targetId);

            List<ElementId> memberIds = new List<ElementId>();
            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> pair in m_Members)
                memberIds.Add(pair.Key);

            string subGroups = string.Empty;
            foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> pair in m_SubGroups)
            {
                ElementId targetViewId = pair.Key;
                string format = "{0};";
                // ElementId formats as its integer value, so two subgroups 101 and 205 give
                // "101;205;". Init splits this string again.
                subGroups += string.Format(format, targetViewId);
            }

            SetProperty<bool>(_element, "BoolProperties", "IsVisible", m_Visible);
            SetProperty<int>(_element, "IntProperties", "TargetView", _owner.Representation.Id.IntegerValue);
            SetProperty<int>(_element, "IntProperties", "Type", (int)m_Type);
            SetProperty<int>(_element, "IntProperties", "GroupId", m_GroupId.IntegerValue);
            SetProperty<string>(_element, "StringProperties", "Name", m_Name);
            SetProperty<string>(_element, "StringProperties", "SubGroupIds", subGroups);
            // With no members, SetMembers returns false and writes nothing, leaving the empty list
            // that CreateEntity just stored.
            SetMembers(_element, memberIds);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns every descendant depth first. Each child comes before its own children, in the
        /// dictionary's enumeration order. For A with children B and C, where B holds D, the result
        /// is B, D, C.
        /// </summary>
        public static List<AnalyticalModelElementReferenceGroup> GetChilds(AnalyticalModelElementReferenceGroup group)
        {
            List<AnalyticalModelElementReferenceGroup> childs = new List<AnalyticalModelElementReferenceGroup>();
            foreach(KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> pair in group.m_SubGroups)
            {
                childs.Add(pair.Value);
                childs.AddRange(GetChilds(pair.Value));
            }

            return childs;
        }

        // ExtensibleStorage

        public static void InitSchema()
        {
            s_AnalyticalGroupEntitySchema = Schema.Lookup(s_AnalyticalGroupEntitySchemaGUID);
            if (s_AnalyticalGroupEntitySchema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(s_AnalyticalGroupEntitySchemaGUID);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Vendor);
                builder.SetVendorId("OBDARIX");
                builder.SetSchemaName("LAM_Analytical_Group_Data");

                builder.AddMapField("BoolProperties", typeof(string), typeof(bool));
                builder.AddMapField("IntProperties", typeof(string), typeof(int));
                builder.AddMapField("StringProperties", typeof(string), typeof(string));
                // Double values need a spec, so every read or write of this map elsewhere passes
                // UnitTypeId.Custom to match.
                builder.AddMapField("DoubleProperties", typeof(string), typeof(double)).SetSpec(SpecTypeId.Custom);

                // Member ids are stored as a native ElementId array. Subgroup ids, by contrast,
                // are stored as text in the string map.
                builder.AddArrayField("Members", typeof(ElementId));

                s_AnalyticalGroupEntitySchema = builder.Finish();
            }
        }

        /// <summary>
        /// Returns null when the element has no entity, the map is empty, or the key is absent.
        /// Callers can therefore tell a missing flag from false.
        /// </summary>
        public static bool? GetBoolProperty(Element element, string propertyName)
        {
            Dictionary<string, bool> properties = GetProperties<bool>(element, "BoolProperties");
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
                return properties[propertyName];

            return null;
        }

        /// <summary>
        /// Same lookup as the static overload, applied to this group's own storage element.
        /// </summary>
        public bool? GetBoolProperty(string propertyName)
        {
            Dictionary<string, bool> properties = GetBoolProperties();
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
            {
                var result = properties[propertyName];
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        public static int? GetIntProperty(Element element, string propertyName)
        {
            Dictionary<string, int> properties = GetProperties<int>(element, "IntProperties");
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
                return properties[propertyName];

            return null;
        }

        public int? GetIntProperty(string propertyName)
        {
            Dictionary<string, int> properties = GetIntProperties();
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
            {
                var result = properties[propertyName];
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Unlike the other getters, this returns string.Empty rather than null when the key is
        /// absent, so a missing value and an empty value look the same.
        /// </summary>
        public static string GetStringProperty(Element element, string propertyName)
        {
            Dictionary<string, string> properties = GetProperties<string>(element, "StringProperties");
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
                return properties[propertyName];

            return string.Empty;
        }

        public string GetStringProperty(string propertyName)
        {
            Dictionary<string, string> properties = GetStringProperties();
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
            {
                var result = properties[propertyName];
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return string.Empty;
        }

        public static double? GetDoubleProperty(Element element, string propertyName)
        {
            Dictionary<string, double> properties = GetProperties<double>(element, "DoubleProperties");
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
                return properties[propertyName];

            return null;
        }

        public double? GetDoubleProperty(string propertyName)
        {
            Dictionary<string, double> properties = GetDoubleProperties();
            if (properties != null && properties.Count > 0 && properties.ContainsKey(propertyName))
            {
                var result = properties[propertyName];
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// These static setters only update an entity that already exists on the element. Each call
        /// does a separate read-modify-write of the whole entity.
        /// </summary>
        public static void SetBoolProperty(Element element, string propertyName, bool propertyValue)
        {
            SetProperty<bool>(element, "BoolProperties", propertyName, propertyValue);
        }

        public void SetBoolProperty(string propertyName, bool propertyValue)
        {
            string psetName = "BoolProperties";
            SetProperty<bool>(DataStorage, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        public static void SetIntProperty(Element element, string propertyName, int propertyValue)
        {
            SetProperty<int>(element, "IntProperties", propertyName, propertyValue);
        }

        public void SetIntProperty(string propertyName, int propertyValue)
        {
            string psetName = "IntProperties";
            SetProperty<int>(DataStorage, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        public static void SetStringProperty(Element element, string propertyName, string propertyValue)
        {
            SetProperty<string>(element, "StringProperties", propertyName, propertyValue);
        }

        public void SetStringProperty(string propertyName, string propertyValue)
        {
            string psetName = "StringProperties";
            SetProperty<string>(DataStorage, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        public static void SetDoubleProperty(Element element, string propertyName, double propertyValue)
        {
            SetProperty<double>(element, "DoubleProperties", propertyName, propertyValue);
        }

        public void SetDoubleProperty(string propertyName, double propertyValue)
        {
            string psetName = "DoubleProperties";
            SetProperty<double>(DataStorage, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns false and writes nothing when the list is null or empty, the element is null, or
        /// it has no valid group entity. An entity is never created here, and any exception is
        /// printed and turned into false.
        /// </summary>
        public static bool SetMembers(Element element, List<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (element == null)
                return false;

            if (relatedObjects != null && relatedObjects.Count > 0)
            {
                try
                {
                    entity = element.GetEntity(s_AnalyticalGroupEntitySchema);
                    if (!entity.IsValid())
                        return false;

                    entity.Set<IList<ElementId>>("Members", relatedObjects);
                    element.SetEntity(entity);
                }
                catch (Exception e)
                {
                    exception = e;
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rules as the static overload, applied to this group's own storage element.
        /// </summary>
        public bool SetMembers(List<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            DataStorage dataStorage = DataStorage;
            if (dataStorage == null)
                return false;

            if (relatedObjects != null && relatedObjects.Count > 0)
            {
                try
                {
                    entity = dataStorage.GetEntity(s_AnalyticalGroupEntitySchema);
                    if (!entity.IsValid())
                        return false;

                    entity.Set<IList<ElementId>>("Members", relatedObjects);
                    dataStorage.SetEntity(entity);
                }
                catch (Exception e)
                {
                    exception = e;
                    Console.WriteLine(exception.Message);
                    return false;
                }

                GC.KeepAlive(this);
                return true;
            }

            GC.KeepAlive(this);
            return false;
        }

        public static Dictionary<string, bool> GetBoolProperties(Element element)
        {
            return GetProperties<bool>(element, "BoolProperties");
        }

        public Dictionary<string, bool> GetBoolProperties()
        {
            string psetName = "BoolProperties";
            Dictionary<string, bool> result = GetProperties<bool>(DataStorage, psetName);
            GC.KeepAlive(this);
            return result;
        }

        public static Dictionary<string, int> GetIntProperties(Element element)
        {
            return GetProperties<int>(element, "IntProperties");
        }

        public Dictionary<string, int> GetIntProperties()
        {
            string psetName = "IntProperties";
            Dictionary<string, int> result = GetProperties<int>(DataStorage, psetName);
            GC.KeepAlive(this);
            return result;
        }

        public static Dictionary<string, string> GetStringProperties(Element element)
        {
            return GetProperties<string>(element, "StringProperties");
        }

        public Dictionary<string, string> GetStringProperties()
        {
            string psetName = "StringProperties";
            Dictionary<string, string> result = GetProperties<string>(DataStorage, psetName);
            GC.KeepAlive(this);
            return result;
        }

        public static Dictionary<string, double> GetDoubleProperties(Element element)
        {
            return GetProperties<double>(element, "DoubleProperties");
        }

        public Dictionary<string, double> GetDoubleProperties()
        {
            string psetName = "DoubleProperties";
            Dictionary<string, double> result = GetProperties<double>(DataStorage, psetName);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null when the element is null, carries no group entity, or the read throws. Init
        /// treats that null as a failed load.
        /// </summary>
        public static List<ElementId> GetMembers(Element element)
        {
            Entity entity = null;
            IList<ElementId> list = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (element == null)
                return null;

            list = null;
            try
            {
                entity = element.GetEntity(s_AnalyticalGroupEntitySchema);
                if (!entity.IsValid())
                    return null;

                list = entity.Get<IList<ElementId>>("Members");
            }
            catch (Exception e)
            {
                exception = e;
                Console.WriteLine(exception.Message);
                return null;
            }

            return (List<ElementId>)list;
        }

        public List<ElementId> GetMembers()
        {
            var result = GetMembers(DataStorage);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Builds a full default entity with the given member list. An entity already on the
        /// element is reused, but every field is overwritten, so earlier names, visibility, group
        /// ids and doubles are lost. The call must run inside a transaction, and exceptions are
        /// printed and reported as false.
        /// </summary>
        public static bool CreateEntity(Element dataStorage, int type, ElementId targetViewId, List<ElementId> members)
        {
            Entity entity = null;
            Dictionary<string, int> intDictionary = null;
            Dictionary<string, string> valDictionary = null;
            Dictionary<string, bool> bldictionary = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (dataStorage != null && dataStorage.IsValidObject)
            {
                entity = dataStorage.GetEntity(s_AnalyticalGroupEntitySchema);

                try
                {
                    // Elements without a group entity get a new one, so this is the only path that
                    // attaches the schema to an element.
                    if (!entity.IsValid())
                        entity = new Entity(s_AnalyticalGroupEntitySchema);

                    intDictionary = new Dictionary<string, int>();
                    intDictionary.Add("Type", type);
                    // The group id is always reset to invalid here. UpdateEntity writes the real
                    // value afterwards.
                    intDictionary.Add("GroupId", ElementId.InvalidElementId.IntegerValue);
                    intDictionary.Add("TargetView", targetViewId.IntegerValue);
                    entity.Set<IDictionary<string, int>>("IntProperties", intDictionary);

                    bldictionary = new Dictionary<string, bool>();
                    bldictionary.Add("IsVisible", true);
                    entity.Set<IDictionary<string, bool>>("BoolProperties", bldictionary);

                    valDictionary = new Dictionary<string, string>();
                    valDictionary.Add("Name", string.Empty);
                    entity.Set<IDictionary<string, string>>("StringProperties", valDictionary);

                    entity.Set<IList<ElementId>>("Members", members);

                    ForgeTypeId forgeTypeId = UnitTypeId.Custom;
                    Dictionary<string, double> doubles = new Dictionary<string, double>();
                    string fieldName = "DoubleProperties";
                    entity.Set<IDictionary<string, double>>(fieldName, doubles, forgeTypeId);

                    dataStorage.SetEntity(entity);
                }
                catch (Exception e)
                {
                    exception = e;
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the four-argument overload, except the member list is always empty. UpdateEntity
        /// uses this form and then saves members separately through SetMembers.
        /// </summary>
        public static bool CreateEntity(Element dataStorage, int type, ElementId targetViewId)
        {
            Entity entity = null;
            Dictionary<string, int> intDictionary = null;
            Dictionary<string, string> valDictionary = null;
            Dictionary<string, bool> bldictionary = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (dataStorage != null && dataStorage.IsValidObject)
            {
                entity = dataStorage.GetEntity(s_AnalyticalGroupEntitySchema);

                try
                {
                    if (!entity.IsValid())
                        entity = new Entity(s_AnalyticalGroupEntitySchema);

                    intDictionary = new Dictionary<string, int>();
                    intDictionary.Add("Type", type);
                    intDictionary.Add("GroupId", ElementId.InvalidElementId.IntegerValue);
                    intDictionary.Add("TargetView", targetViewId.IntegerValue);
                    entity.Set<IDictionary<string, int>>("IntProperties", intDictionary);

                    bldictionary = new Dictionary<string, bool>();
                    bldictionary.Add("IsVisible", true);
                    entity.Set<IDictionary<string, bool>>("BoolProperties", bldictionary);

                    valDictionary = new Dictionary<string, string>();
                    valDictionary.Add("Name", string.Empty);
                    entity.Set<IDictionary<string, string>>("StringProperties", valDictionary);

                    // An empty list is written rather than leaving the field unset, so later
                    // readers get an empty list for a new group.
                    List<ElementId> members = new List<ElementId>();
                    string fieldName = "Members";
                    entity.Set<IList<ElementId>>(fieldName, members);

                    ForgeTypeId forgeTypeId = UnitTypeId.Custom;
                    Dictionary<string, double> doubles = new Dictionary<string, double>();
                    fieldName = "DoubleProperties";
                    entity.Set<IDictionary<string, double>>(fieldName, doubles, forgeTypeId);

                    dataStorage.SetEntity(entity);
                }
                catch (Exception e)
                {
                    exception = e;
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates one key in a typed map: it replaces the value if the key exists and adds it
        /// otherwise. The map is written back only when the element already carries a valid group
        /// entity; otherwise the call does nothing. Exceptions are printed and swallowed, so
        /// callers cannot see a failed write.
        /// </summary>
        private static void SetProperty<T>(Element analyticalElement, string psetName, string propertyName, T propertyValue)
        {
            IDictionary<string, T> propertyDictionary = null;
            Entity entity = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (analyticalElement != null)
            {
                try
                {
                    entity = analyticalElement.GetEntity(s_AnalyticalGroupEntitySchema);
                    if (entity.IsValid())
                    {
                        propertyDictionary = null;
                        // The double map was declared with a spec, so it must be read and written
                        // with the matching unit, or the entity access fails.
                        if (typeof(T) == typeof(double))
                            propertyDictionary = entity.Get<IDictionary<string, T>>(psetName, UnitTypeId.Custom);
                        else
                            propertyDictionary = entity.Get<IDictionary<string, T>>(psetName);

                        if (propertyDictionary.ContainsKey(propertyName))
                            propertyDictionary[propertyName] = propertyValue;
                        else
                            propertyDictionary.Add(propertyName, propertyValue);

                        if (typeof(T) == typeof(double))
                            entity.Set<IDictionary<string, T>>(psetName, propertyDictionary, UnitTypeId.Custom);
                        else
                            entity.Set<IDictionary<string, T>>(psetName, propertyDictionary);

                        analyticalElement.SetEntity(entity);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                    Console.WriteLine(exception.Message);
                }
            }
        }

        /// <summary>
        /// Returns the named typed map from the element's group entity. It returns null for a null
        /// element, a missing entity, or a read that throws, and the single-value getters check for
        /// that null.
        /// </summary>
        private static Dictionary<string, T> GetProperties<T>(Element analyticalElement, string psetName)
        {
            Entity entity = null;
            IDictionary<string, T> propertyDictionary = null;
            Exception exception = null;

            if (s_AnalyticalGroupEntitySchema == null)
                InitSchema();

            if (analyticalElement == null)
                return null;

            propertyDictionary = null;
            try
            {
                entity = analyticalElement.GetEntity(s_AnalyticalGroupEntitySchema);
                if (entity.IsValid())
                {
                    // The double map is read with the same unit it was written with.
                    if (typeof(T) == typeof(double))
                        propertyDictionary = entity.Get<IDictionary<string, T>>(psetName, UnitTypeId.Custom);
                    else
                        propertyDictionary = entity.Get<IDictionary<string, T>>(psetName);

                    return (Dictionary<string, T>)propertyDictionary;
                }
            }
            catch (Exception e)
            {
                exception = e;
                Console.WriteLine(exception.Message);
            }

            return null;
        }
    }
}
