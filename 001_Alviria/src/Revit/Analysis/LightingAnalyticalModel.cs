/*
 * Builds, stores and reloads the daylight analysis model kept in its own Revit 3D view. A new
 * model comes from CreateModel, which makes the view and writes every setting as a named property,
 * and then from CreateAnalyticalObjects, which runs the creation steps in one transaction, each in
 * a sub-transaction through CreateInGroup. An existing model is reopened by the view constructor,
 * which reads those properties back, wraps the stored DirectShapes and reattaches the top-level
 * groups. Objects pass through AddObject into elements_, keyed by DirectShape id, and into
 * _database; roomTypeMasks, set while flats are built, is read again when windows are built.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Alviria.Revit.Analysis.Utils;
using Alviria.Revit.Debug;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using GroupType = Alviria.Revit.Analysis.AnalyticalModelElementReferenceGroup.GroupType;

namespace Alviria.Revit.Analysis
{
    // Daylight (lighting) model: rooms, flats found by the room splitter, doors, windows, stairs, openings, shading and external shell objects.
    public class LightingAnalyticalModel : AnalyticalRoomBasedModel
    {
        /// <summary>
        /// Solids of each door type, keyed by the instance's Symbol id and built from the first
        /// instance met; later instances of the same type transform these solids instead of
        /// building new ones. The map lives as long as the model.
        /// </summary>
        private Dictionary<ElementId, List<GeometryObject>> doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();

        /// <summary>
        /// Reopens a model stored in the view: parameters are read first, then the stored objects
        /// are wrapped, then the top-level groups are reattached by matching Representation.Id.
        /// </summary>
        public LightingAnalyticalModel(View3D view) : base(view)
        {
            typeString_ += ".Lighting";
            InitParameters(view);
            InitObjects(view);
            InitGroups(view);
        }

        /// <summary>
        /// Blank model for CreateModel, with default lighting parameters and no view, entity or
        /// objects yet.
        /// </summary>
        public LightingAnalyticalModel()
        {
            parameters_ = new LightingModelParameters();
            typeString_ += ".Lighting";
        }

        /// <summary>
        /// Sets up a new model on a fresh 3D view named after the parameters and records each
        /// setting under a fixed property key. InitParameters reads the same keys back, so a key
        /// renamed on one side only falls back to the default on reload. No analytical objects are
        /// made here; CreateAnalyticalObjects makes them.
        /// </summary>
        public static LightingAnalyticalModel CreateModel(Document document, LightingModelParameters @params)
        {
            // Returns null for a missing document, or when ParentViewId does not name a View3D.
            if (document == null || !Common.IsInstance(document.GetElement(@params.ParentViewId), typeof(View3D)))
                return null;
            // The material manager is loaded for this document before anything else uses
            // materials.
            AnalyticalModelMaterialManager.Init(document);
            LightingAnalyticalModel model = new LightingAnalyticalModel();
            model.parameters_ = @params;
            model.ParentView = (View3D)document.GetElement(@params.ParentViewId);
            model.Representation = RevitViewUtils.CreateRevitView3D(document, @params.Name);
            // When the view cannot be made, the model is still returned, but with no entity and no
            // properties, so callers must check Representation.
            if (model.Representation == null)
                return model;
            model.CreateEntity();
            model.SetIntProperty("TypeId", (int)@params.TypeId);
            model.SetStringProperty("TypeName", @params.TypeName);
            model.SetIntProperty("ParentId", @params.ParentViewId.IntegerValue);
            model.SetStringProperty("Name", @params.Name);
            model.SetStringProperty("TextMapping", @params.TextMapping);
            model.SetStringProperty("CreatedBy", @params.CreatedBy);
            // The creation time is stored as a local-time string in the current culture;
            // InitParameters returns it unchanged as CreationDatetime.
            model.SetStringProperty("CreationDateTime", DateTime.Now.ToString());
            model.SetIntProperty("SubTypeId", @params.SubTypeId);
            model.SetBoolProperty("SimpleModel", @params.SimpleModel);
            model.SetBoolProperty("HideObjects", @params.HideObjects);
            model.SetBoolProperty("IncludeShadingObjects", @params.IncludeShadingObjects);
            model.SetBoolProperty("IncludeRooms", @params.IncludeRooms);
            model.SetBoolProperty("IncludeTopology", @params.IncludeTopology);
            model.SetBoolProperty("IncludeStairs", @params.IncludeStairs);
            model.SetBoolProperty("IncludeExternalShell", @params.IncludeExternalShell);
            model.SetBoolProperty("IncludeFlats", @params.IncludeFlats);
            model.SetBoolProperty("IncludeSummerRoomWindows", @params.IncludeSummerRoomWindows);
            model.SetBoolProperty("IncludeExteriorWallCorners", @params.IncludeExteriorWallCorners);
            model.SetBoolProperty("IncludeWindowsOfNotNormalizedRoomGroups", @params.IncludeWindowsOfNotNormalizedRoomGroups);
            model.SetBoolProperty("MaterialAnalysis", @params.MaterialAnalysis);
            model.SetDoubleProperty("FlatsHeightScale", @params.FlatsHeightScale);
            model.SetDoubleProperty("RayTraceGridStep", @params.RayTraceGridStep);
            model.SetDoubleProperty("RoomHeightRatio", @params.RoomHeightRatio);
            model.SetIntProperty("FlatsHeightType", @params.FlatsHeightType);
            model.SetIntProperty("FlatRoomDividersType", @params.FlatRoomDividersType);
            model.SetIntProperty("RayTracePrecision", @params.RayTracePrecision);
            model.SetIntProperty("CreationPhaseId", @params.CreationPhaseId);
            model.SetIntProperty("DemolitionPhaseId", @params.DemolitionPhaseId);
            return model;
        }

        /// <summary>
        /// Null when parameters_ holds another parameters type, because the as-cast does not throw.
        /// </summary>
        public LightingModelParameters GetParameters()
        {
            return parameters_ as LightingModelParameters;
        }

        /// <summary>
        /// Runs every creation step inside one transaction. If any exception gets past a step's own
        /// handlers, the transaction is rolled back, the error is logged and the method returns
        /// false. The order of the steps carries the dependencies noted below.
        /// </summary>
        public bool CreateAnalyticalObjects()
        {
            LightingModelParameters p = GetParameters();
            Transaction transaction = new Transaction(Representation.Document, StringConstants.Transaction_ModelCreation);
            try
            {
                transaction.Start();
                // Groups come first because each later step files its objects through
                // GetGroupByType.
                CreateAnalyticalGroups();
                // Materials are made before the objects, which look up their materials by type id.
                CreateAnalyticalMaterials();
                if (p.IncludeShadingObjects)
                    CreateAnalyticalShadingObjects();
                if (p.IncludeRooms)
                    CreateAnalyticalRooms();
                // Flats are built from the rooms already in elements_, so they need IncludeRooms
                // and must follow CreateAnalyticalRooms; they also set the roomTypeMasks that the
                // windows step reads.
                if (p.IncludeRooms && p.IncludeFlats)
                    CreateAnalyticalFlats();
                CreateAnalyticalDoors();
                CreateAnalyticalWindows();
                if (p.IncludeStairs)
                    CreateAnalyticalStairs();
                // Openings come after rooms because, once any opening is made,
                // AnalyticalOpening.UpdateRoomsGeometry reshapes the room geometry.
                if (p.IncludeRooms)
                    CreateAnalyticalOpenings();
                // The document is regenerated before the external shell step, which runs after the
                // windows because external windows bring their hosts into the map that step reads.
                Representation.Document.Regenerate();
                if (p.IncludeExternalShell)
                    CreateAnalyticalExternallShellObjects();
                transaction.Commit();
                // Hiding runs after Commit, outside the model transaction.
                if (p.HideObjects)
                    HideAnalyticalObjectsInAnotherViews();
                UpdateHashSumm();
            }
            catch (Exception e)
            {
                // One failure discards everything made in the transaction, including the groups
                // and materials.
                if (transaction.HasStarted())
                    transaction.RollBack();
                Logger.Instance.Print(e.Message);
                Logger.Instance.Print(e.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects every registered object that Common.IsInstance accepts for T, in elements_
        /// order, into a new list on each call.
        /// </summary>
        public List<T> Get<T>()
        {
            List<T> items = new List<T>();
            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> pair in elements_)
                if (Common.IsInstance(pair.Value, typeof(T)))
                    items.Add((T)(object)pair.Value);
            return items;
        }

        /// <summary>
        /// Registers an object once: in elements_ under its DirectShape id, in _database, and, when
        /// given a group that has storage, in that group.
        /// </summary>
        private void AddObject(AnalyticalModelElementBase @object, AnalyticalModelElementReferenceGroup group)
        {
            // Null, invalid and already registered objects are dropped without error, so creation
            // steps can pass failed builds straight in; IsValid is checked before DirectShape is
            // read.
            if (@object == null || !@object.IsValid || elements_.ContainsKey(@object.DirectShape.Id))
                return;
            elements_.Add(@object.DirectShape.Id, @object);
            _database.Add(@object);
            // With a null group, as on reload or when a group type was not found, the object is
            // registered without a group.
            if (group != null && group.DataStorage != null)
                group.Add(@object);
        }

        /// <summary>
        /// Rebuilds the parameters from the view's stored properties; through ??, each missing key
        /// keeps the LightingModelParameters default.
        /// </summary>
        private void InitParameters(View3D view)
        {
            LightingModelParameters p = new LightingModelParameters();
            parameters_ = p;
            // A missing ParentId gives an element id of -1.
            p.ParentViewId = new ElementId(GetIntProperty("ParentId") ?? -1);
            // String settings take whatever GetStringProperty returns, with no default applied.
            p.TypeName = GetStringProperty("TypeName");
            p.Name = GetStringProperty("Name");
            p.TextMapping = GetStringProperty("TextMapping");
            p.CreatedBy = GetStringProperty("CreatedBy");
            p.CreationDatetime = GetStringProperty("CreationDateTime");
            p.SubTypeId = GetIntProperty("SubTypeId") ?? p.SubTypeId;
            p.SimpleModel = GetBoolProperty("SimpleModel") ?? p.SimpleModel;
            p.HideObjects = GetBoolProperty("HideObjects") ?? p.HideObjects;
            p.IncludeShadingObjects = GetBoolProperty("IncludeShadingObjects") ?? p.IncludeShadingObjects;
            p.IncludeRooms = GetBoolProperty("IncludeRooms") ?? p.IncludeRooms;
            p.IncludeTopology = GetBoolProperty("IncludeTopology") ?? p.IncludeTopology;
            p.IncludeStairs = GetBoolProperty("IncludeStairs") ?? p.IncludeStairs;
            p.IncludeExternalShell = GetBoolProperty("IncludeExternalShell") ?? p.IncludeExternalShell;
            p.IncludeFlats = GetBoolProperty("IncludeFlats") ?? p.IncludeFlats;
            p.IncludeSummerRoomWindows = GetBoolProperty("IncludeSummerRoomWindows") ?? p.IncludeSummerRoomWindows;
            p.IncludeExteriorWallCorners = GetBoolProperty("IncludeExteriorWallCorners") ?? p.IncludeExteriorWallCorners;
            p.IncludeWindowsOfNotNormalizedRoomGroups = GetBoolProperty("IncludeWindowsOfNotNormalizedRoomGroups") ?? p.IncludeWindowsOfNotNormalizedRoomGroups;
            p.MaterialAnalysis = GetBoolProperty("MaterialAnalysis") ?? p.MaterialAnalysis;
            p.FlatsHeightScale = GetDoubleProperty("FlatsHeightScale") ?? p.FlatsHeightScale;
            p.RayTraceGridStep = GetDoubleProperty("RayTraceGridStep") ?? p.RayTraceGridStep;
            p.RoomHeightRatio = GetDoubleProperty("RoomHeightRatio") ?? p.RoomHeightRatio;
            p.FlatsHeightType = GetIntProperty("FlatsHeightType") ?? p.FlatsHeightType;
            p.FlatRoomDividersType = GetIntProperty("FlatRoomDividersType") ?? p.FlatRoomDividersType;
            p.RayTracePrecision = GetIntProperty("RayTracePrecision") ?? p.RayTracePrecision;
            p.CreationPhaseId = GetIntProperty("CreationPhaseId") ?? p.CreationPhaseId;
            p.DemolitionPhaseId = GetIntProperty("DemolitionPhaseId") ?? p.DemolitionPhaseId;
        }

        /// <summary>
        /// Wraps each stored DirectShape in the class that matches its saved object type and
        /// registers it without a group.
        /// </summary>
        private void InitObjects(View3D view)
        {
            foreach (var (ds, type) in AnalyticalShapes(view))
                {
                    AnalyticalModelElementBase o = null;
                    switch (type)
                    {
                        case AnalyticalObjectType.AOT_Room: o = new LightingAnalyticalModelRoom(ds, this); break;
                        case AnalyticalObjectType.AOT_RoomShell: o = new LightingAnalyticalModelRoomShell(ds, this); break;
                        case AnalyticalObjectType.AOT_Flat: o = new LightingAnalyticalModelFlat(ds, this); break;
                        case AnalyticalObjectType.AOT_FlatShell: o = new LightingAnalyticalModelFlatShell(ds, this); break;
                        case AnalyticalObjectType.AOT_FlatCeiling: o = new LightingAnalyticalModelFlatCeiling(ds, this); break;
                        case AnalyticalObjectType.AOT_Door: o = new LightingAnalyticalModelDoor(ds, this); break;
                        case AnalyticalObjectType.AOT_DoorFrame: o = new LightingAnalyticalModelDoorFrame(ds, this); break;
                        case AnalyticalObjectType.AOT_Window: o = new LightingAnalyticalModelWindow(ds, this); break;
                        case AnalyticalObjectType.AOT_WindowFrame: o = new LightingAnalyticalModelWindowFrame(ds, this); break;
                        case AnalyticalObjectType.AOT_Opening: o = new LightingAnalyticalOpening(ds, this); break;
                        case AnalyticalObjectType.AOT_StairsRun: o = new LightingAnalyticalStairRun(ds, this); break;
                        case AnalyticalObjectType.AOT_StairsLanding: o = new LightingAnalyticalStairLanding(ds, this); break;
                        case AnalyticalObjectType.AOT_ShadingObject: o = new LightingAnalyticalShadingObject(ds, this); break;
                        case AnalyticalObjectType.AOT_ExternalShellObject: o = new LightingAnalyticalModelExternalShellObject(ds, this); break;
                    }
                    // Types with no case above, such as AOT_RoomCeiling, AOT_Railing or
                    // AOT_WindowGlass, leave o null, and AddObject ignores null.
                    AddObject(o, null);
                }
        }

        /// <summary>
        /// Finds this model's top-level reference groups among all DataStorage elements in the
        /// document.
        /// </summary>
        private void InitGroups(View3D view)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(view.Document))
                foreach (Element element in collector.OfClass(typeof(DataStorage)).WhereElementIsNotElementType().ToElements())
                {
                    DataStorage entity = (DataStorage)element;
                    int? targetView = AnalyticalModelElementReferenceGroup.GetIntProperty(entity, "TargetView");
                    int? groupId = AnalyticalModelElementReferenceGroup.GetIntProperty(entity, "GroupId");
                    // Only storage aimed at this representation view, with GroupId equal to the
                    // invalid id (-1), is kept. Subgroups carry their parent's DataStorage id as
                    // GroupId (see CreateAnalyticalGroup), so they are skipped here, and so is
                    // storage missing either property.
                    if (!targetView.HasValue || targetView.Value != Representation.Id.IntegerValue || !groupId.HasValue || groupId.Value != ElementId.InvalidElementId.IntegerValue)
                        continue;
                    AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(this);
                    // Storage whose Init fails is left out of both groups_ and _database.
                    if (group.Init(entity))
                    {
                        groups_.Add(entity.Id, group);
                        _database.Add(group);
                    }
                }
        }

        /// <summary>
        /// Makes one group under parent, or at top level when parent is null. It returns null when
        /// no valid DataStorage results, and nothing is registered in that case.
        /// </summary>
        private AnalyticalModelElementReferenceGroup CreateAnalyticalGroup(GroupType type, AnalyticalModelElementReferenceGroup parent)
        {
            AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(this);
            // GroupId is set before Create runs; InitGroups later uses it to tell subgroups from
            // top-level groups.
            if (parent != null)
                group.GroupId = parent.DataStorage.Id;
            group.Create(type);
            if (group.DataStorage == null || !group.DataStorage.IsValidObject)
                return null;
            if (parent != null)
                parent.SubGroups.Add(group.DataStorage.Id, group);
            else
                groups_.Add(group.DataStorage.Id, group);
            _database.Add(group);
            return group;
        }

        /// <summary>
        /// Builds the group tree in a sub-transaction: a top-level forms group, and a buildings
        /// group that holds twelve typed subgroups.
        /// </summary>
        private void CreateAnalyticalGroups()
        {
            SubTransaction transaction = new SubTransaction(Representation.Document);
            transaction.Start();
            CreateAnalyticalGroup(GroupType.AG_Forms, null);
            AnalyticalModelElementReferenceGroup buildings = CreateAnalyticalGroup(GroupType.AG_Buildings, null);
            // When buildings cannot be made, its subgroups are not created either; later steps run
            // with whatever GetGroupByType finds for those types, and CreateInGroup logs code 103
            // when that is null.
            if (buildings == null)
                Logger.Instance.Print(100, StringConstants.L100_GroupCreationFailed);
            else
            {
                foreach (GroupType type in new[] { GroupType.AG_BuildingShells, GroupType.AG_ExternalWindows, GroupType.AG_ExternalDoors, GroupType.AG_InternalWindows, GroupType.AG_InternalDoors,
                    GroupType.AG_Rooms, GroupType.AG_RoomShells, GroupType.AG_Flats, GroupType.AG_FlatShells, GroupType.AG_FlatCeilings, GroupType.AG_Stairs, GroupType.AG_Other })
                    CreateAnalyticalGroup(type, buildings);
                // The parent's entity is written after all subgroups have been added to its
                // SubGroups.
                buildings.UpdateEntity();
            }
            transaction.Commit();
        }

        /// <summary>
        /// Adds a material for each config file entry whose analytical type id
        /// GetMaterialByAnalyticalElementTypeId cannot find in the document.
        /// </summary>
        private void CreateAnalyticalMaterials()
        {
            SubTransaction transaction = new SubTransaction(Representation.Document);
            transaction.Start();
            foreach (var pair in AnalyticalModelMaterialManager.GetMaterialsFromConfigFile())
                if (AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(Representation.Document, pair.Value.Item1) == null)
                    new AnalyticalModelMaterial(Representation.Document, pair.Key, pair.Value.Item1, new Color((byte)pair.Value.Item2, (byte)pair.Value.Item3, (byte)pair.Value.Item4), pair.Value.Item5);
            transaction.Commit();
            // The manager is initialized again once the new materials are committed, before any
            // object looks one up.
            AnalyticalModelMaterialManager.Init(Representation.Document);
        }

        // Runs one creation step in a sub-transaction and files what it makes into the group of the given type.
        private void CreateInGroup(GroupType type, string message, Action<AnalyticalModelElementReferenceGroup> step)
        {
            if (message != null)
                Logger.Instance.Print(message);
            AnalyticalModelElementReferenceGroup group = GetGroupByType(type);
            // A missing group is logged with code 103, but the step still runs with null, and its
            // objects are then registered without a group.
            if (group == null)
                Logger.Instance.Print(103, string.Format("{0}: id:{1}", StringConstants.L103_GroupNotFound, type));
            SubTransaction transaction = new SubTransaction(Representation.Document);
            transaction.Start();
            // The per-element handlers inside a step keep one failing element from stopping it. An
            // exception that escapes the step skips the Commit below and reaches the handler in
            // CreateAnalyticalObjects, which rolls everything back.
            step(group);
            // Only this group's entity is written here; steps that also fill other groups write
            // those afterwards themselves.
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            transaction.Commit();
        }

        // Elements of a class (and category) in the document, or only those seen in the parent view.
        private IList<Element> Collect(Type type, BuiltInCategory? category, bool inParentView)
        {
            // The view-scoped collector returns only elements visible in ParentView; doors,
            // windows and door links use it, while masses, rooms and stairs come from the whole
            // document. ToElements fills the list before the collector is disposed.
            using (FilteredElementCollector collector = inParentView ? new FilteredElementCollector(Representation.Document, ParentView.Id) : new FilteredElementCollector(Representation.Document))
            {
                FilteredElementCollector elements = collector.WhereElementIsNotElementType().OfClass(type);
                return (category.HasValue ? elements.OfCategory(category.Value) : elements).ToElements();
            }
        }

        private void CreateAnalyticalShadingObjects()
        {
            // Every mass family instance in the document becomes a shading object in the forms
            // group.
            CreateInGroup(GroupType.AG_Forms, StringConstants.Message_Shading_Objects_Creation, group =>
            {
                foreach (FamilyInstance mass in Collect(typeof(FamilyInstance), BuiltInCategory.OST_Mass, false))
                    try
                    {
                        LightingAnalyticalShadingObject o = new LightingAnalyticalShadingObject(mass, this);
                        // Parameters are set only on valid objects; invalid ones still reach
                        // AddObject, which drops them.
                        if (o.IsValid)
                            o.SetParameters();
                        AddObject(o, group);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // A failing mass is logged with its id under code 104, and the loop goes
                        // on.
                        Logger.Instance.Print(104, string.Format("{0}: ID: {1}", StringConstants.L104_ShadingObjectCreationFailed, mass.Id));
                    }
            });
        }

        private void CreateAnalyticalRooms()
        {
            // Builds a room and its shell for each Room in the document; rooms go to the rooms
            // group and shells to the room shells group.
            AnalyticalModelElementReferenceGroup shells = GetGroupByType(GroupType.AG_RoomShells);
            SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
            // Room boundaries are taken at the finish faces.
            options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
            CreateInGroup(GroupType.AG_Rooms, StringConstants.Message_Rooms_Creation, group =>
            {
                foreach (SpatialElement spatial in Collect(typeof(SpatialElement), null, false))
                {
                    // Other spatial elements, such as Spaces and Areas, are skipped.
                    if (!Common.IsInstance(spatial, typeof(Room)))
                        continue;
                    try
                    {
                        // The geometry is computed once for each room and shared by the room and
                        // its shell.
                        SpatialElementGeometryResults results = new SpatialElementGeometryCalculator(Representation.Document, options).CalculateSpatialElementGeometry(spatial);
                        LightingAnalyticalModelRoom room = new LightingAnalyticalModelRoom(spatial, results, this);
                        // An invalid room is skipped, and no shell is built for it.
                        if (!room.IsValid)
                            continue;
                        room.SetParameters();
                        AddObject(room, group);
                        LightingAnalyticalModelRoomShell shell = new LightingAnalyticalModelRoomShell(room, results, this);
                        if (shell.IsValid)
                        {
                            shell.SetParameters();
                            shell.UpdateEntity();
                            AddObject(shell, shells);
                        }
                        // The room's entity is written after its shell has been made.
                        room.UpdateEntity();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // Errors are logged with code 111 and the room id, and the next room is
                        // tried.
                        Logger.Instance.Print(111, string.Format("{0}: ID: {1}", StringConstants.L111_RoomCreationFailed, spatial.Id));
                    }
                }
            });
            // CreateInGroup writes only the rooms group, so the room shells group is written here.
            if (shells != null && shells.DataStorage != null)
                shells.UpdateEntity();
        }

        // Flats level by level: the room splitter joins the rooms linked by doors (common room types split them).
        private unsafe void CreateAnalyticalFlats()
        {
            // For each level, the native room splitter divides the rooms into flats; each flat
            // gets a flat, a shell and a ceiling object, and its rooms are tagged with the flat's
            // id.
            LightingModelParameters p = GetParameters();
            // Only rooms that still resolve to a Revit room are used.
            List<LightingAnalyticalModelRoom> rooms = Get<LightingAnalyticalModelRoom>().Where(r => r.GetRevitRoom() != null).ToList();
            // ReleaseResources runs before roomTypeMasks is replaced.
            ReleaseResources();
            // Each distinct room type gets a bit mask: 1 for habitable for KEO, 2 for habitable
            // for insolation, 4 for year-round, and 8 only when none of the three hold. A type
            // habitable for both but not year-round gets 1 | 2 = 3; a type with no flag gets 8.
            roomTypeMasks = RoomSplitter.Splitter.CreateMasks(rooms.Select(r => r.Type).Distinct().Select(t => new RoomSplitter.CRoomTypeMask
            {
                type = t,
                mask = (Module1.IsHabitableForKEOTypeRoom(t) ? 1 : 0) | (Module1.IsHabitableForInsolationTypeRoom(t) ? 2 : 0) | (Module1.IsYearRoundTypeRoom(t) ? 4 : 0)
                    | (!Module1.IsHabitableForKEOTypeRoom(t) && !Module1.IsHabitableForInsolationTypeRoom(t) && !Module1.IsYearRoundTypeRoom(t) ? 8 : 0)
            }).ToList());
            // Each link pairs the Revit ids of the two rooms that a door in the parent view joins;
            // a door missing either side adds no link. The list is built once and passed to the
            // graph of every level.
            var links = new List<Tuple<int, int>>();
            foreach (FamilyInstance door in Collect(typeof(FamilyInstance), BuiltInCategory.OST_Doors, true))
                if (door.FromRoom != null && door.ToRoom != null)
                    links.Add(Tuple.Create(door.FromRoom.Id.IntegerValue, door.ToRoom.Id.IntegerValue));
            AnalyticalModelElementReferenceGroup shells = GetGroupByType(GroupType.AG_FlatShells), ceilings = GetGroupByType(GroupType.AG_FlatCeilings);
            // Rooms are grouped by Revit level and ordered by each level's lowest room elevation;
            // that order sets the level numbers used in flat numbers and log messages.
            var levels = rooms.GroupBy(r => r.GetRevitRoom().LevelId).OrderBy(g => g.Min(r => r.Elevation)).ToList();
            CreateInGroup(GroupType.AG_Flats, StringConstants.Message_Flats_Creation, group =>
            {
                for (int levelNum = 0; levelNum < levels.Count; levelNum++)
                {
                    var graphRooms = new List<Tuple<int, int, IList<RoomSplitter.CPoint>, double, double>>();
                    foreach (LightingAnalyticalModelRoom room in levels[levelNum])
                    {
                        // These boundaries use default options, unlike the finish-face options
                        // used for rooms, and only the first loop is passed on; rooms with no
                        // boundary are left out of the graph.
                        IList<IList<BoundarySegment>> boundary = room.GetRevitRoom().GetBoundarySegments(new SpatialElementBoundaryOptions());
                        // Each graph room carries the Revit room id, the room type, the start
                        // point of every boundary segment flattened to the room's elevation, the
                        // elevation and the mid height. A rectangular room at elevation 3 gives
                        // four points, each with z equal to 3.
                        if (boundary.Count > 0)
                            graphRooms.Add(Tuple.Create(room.ParentId.IntegerValue, room.Type, (IList<RoomSplitter.CPoint>)boundary[0].Select(s => s.GetCurve().GetEndPoint(0))
                                .Select(x => new RoomSplitter.CPoint { x = x.X, y = x.Y, z = room.Elevation }).ToList(), room.Elevation, room.MidHeight));
                    }
                    // The graph is native memory reached through a pointer, and the finally block
                    // releases it whatever happens.
                    RoomSplitter.LevelObjectsGraph* graph = RoomSplitter.Splitter.CreateGraph(graphRooms, links);
                    try
                    {
                        // Split returns how many groups it found; they are read back by index,
                        // from 0 to count - 1.
                        int count = RoomSplitter.Splitter.Split(graph, roomTypeMasks);
                        for (int i = 0; i < count; i++)
                        {
                            RoomSplitter.CGroup* cgroup = RoomSplitter.Splitter.GetGroup(graph, i);
                            // Flats are numbered level.group from 1, so the second group on the
                            // lowest level is 1.2, the same numbers the failure log prints.
                            LightingAnalyticalModelFlat flat = new LightingAnalyticalModelFlat(cgroup, this, levels[levelNum].Key, levelNum + 1, i + 1);
                            if (!flat.IsValid)
                            {
                                Logger.Instance.Print(112, string.Format("{0}: {1}.{2}", StringConstants.L112_FlatCreationFailed, levelNum + 1, i + 1));
                                continue;
                            }
                            AddObject(flat, group);
                            // The shell and the ceiling share the flat's height scale and height
                            // type settings, and each goes to its own group.
                            LightingAnalyticalModelFlatShell shell = new LightingAnalyticalModelFlatShell(cgroup, this, flat, p.FlatsHeightScale, p.FlatsHeightType);
                            if (shell.IsValid)
                            {
                                shell.UpdateEntity();
                                AddObject(shell, shells);
                            }
                            LightingAnalyticalModelFlatCeiling ceiling = new LightingAnalyticalModelFlatCeiling(cgroup, this, flat, p.FlatsHeightScale, p.FlatsHeightType);
                            if (ceiling.IsValid)
                            {
                                ceiling.UpdateEntity();
                                AddObject(ceiling, ceilings);
                            }
                            // Rooms of this level whose Revit id belongs to the flat take the
                            // flat's id as their group id and are written again.
                            foreach (LightingAnalyticalModelRoom room in levels[levelNum].Where(r => flat.RevitRoomIds.Contains(r.ParentId)))
                            {
                                room.SetRoomsGroupId(flat.Id);
                                room.UpdateEntity();
                            }
                            flat.UpdateEntity();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure ends only the current level, keeping the flats already made
                        // there; code 113 is logged and the next level is processed.
                        Console.WriteLine(e.Message);
                        Logger.Instance.Print(113, StringConstants.L113_FlatsCreationFailed);
                    }
                    finally
                    {
                        // Both release calls run, in this order, for every level's graph, after
                        // success or failure.
                        Module1.DestroyLevelObjectsGraph(graph);
                        RoomSplitter.Splitter.Free(graph);
                    }
                }
            });
            // CreateInGroup writes only the flats group, so the flat shells and flat ceilings
            // groups are written here.
            foreach (AnalyticalModelElementReferenceGroup g in new[] { shells, ceilings })
                if (g != null && g.DataStorage != null)
                    g.UpdateEntity();
        }

        private void CreateAnalyticalDoors()
        {
            // Builds door panels and frames for each door in the parent view; a door with a room
            // missing on either side goes to the external doors group, the rest to internal doors.
            int typeId = (int)parameters_.TypeId;
            // The door material is looked up under the model type id plus the door kind, e.g. 100
            // + 7 = 107 for a model of type 100; when none is found, the panels get the invalid
            // id.
            AnalyticalModelMaterial material = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(Representation.Document, typeId + (int)AnalyticalObjectType.AOT_Door);
            ElementId materialId = material != null ? material.Material.Id : ElementId.InvalidElementId;
            AnalyticalModelElementReferenceGroup internalGroup = GetGroupByType(GroupType.AG_InternalDoors);
            CreateInGroup(GroupType.AG_ExternalDoors, StringConstants.Message_Doors_Creation, group =>
            {
                foreach (FamilyInstance door in Collect(typeof(FamilyInstance), BuiltInCategory.OST_Doors, true))
                {
                    // Doors nested inside another family are skipped.
                    if (door.SuperComponent != null)
                        continue;
                    try
                    {
                        bool external = door.FromRoom == null || door.ToRoom == null;
                        // The first instance of each door type builds that type's solids; later
                        // instances reuse them.
                        if (!doorsGeometryMap_.ContainsKey(door.Symbol.Id))
                            doorsGeometryMap_.Add(door.Symbol.Id, AnalyticalDoor.CreateAnalyticalGeometry2(door, typeId));
                        List<GeometryObject> panels = new List<GeometryObject>();
                        // Each cached object is cast to Solid and placed with the instance's full
                        // transform. Only planar faces whose normal matches the door's facing
                        // direction become panels. An entry that is not a Solid throws, and the
                        // door is logged as failed.
                        foreach (Solid original in doorsGeometryMap_[door.Symbol.Id])
                            foreach (Face face in SolidUtils.CreateTransformed(original, door.GetTotalTransform()).Faces)
                                if (face is PlanarFace && ((PlanarFace)face).FaceNormal.IsAlmostEqualTo(door.FacingOrientation))
                                    panels.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false));
                        // With no matching face there is no door object, but a frame may still be
                        // made.
                        LightingAnalyticalModelDoor modelDoor = panels.Count > 0 ? new LightingAnalyticalModelDoor(door, this, panels) : null;
                        if (modelDoor != null && modelDoor.IsValid)
                        {
                            modelDoor.IsExternal = external;
                            modelDoor.SetParameters();
                            modelDoor.UpdateEntity();
                            AddObject(modelDoor, external ? group : internalGroup);
                        }
                        // Frame geometry is built for each instance and is not cached; when it is
                        // empty, the door gets no frame.
                        List<GeometryObject> frameGeometry = AnalyticalDoorFrame.CreateAnalyticalGeometry2(door, typeId);
                        if (frameGeometry.Count == 0)
                            continue;
                        // The frame links to the door only when the door is valid; otherwise it
                        // gets null.
                        LightingAnalyticalModelDoorFrame frame = new LightingAnalyticalModelDoorFrame(door, modelDoor != null && modelDoor.IsValid ? modelDoor : null, frameGeometry, this);
                        if (frame.IsValid)
                        {
                            frame.IsExternal = external;
                            frame.SetParameters();
                            frame.UpdateEntity();
                            AddObject(frame, external ? group : internalGroup);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // Code 105 is logged with the door id, and the loop goes on.
                        Logger.Instance.Print(105, string.Format("{0}: ID: {1}", StringConstants.L105_DoorCreationFailed, door.Id));
                    }
                }
            });
            // CreateInGroup writes only the external doors group, so the internal doors group is
            // written here.
            if (internalGroup != null && internalGroup.DataStorage != null)
                internalGroup.UpdateEntity();
        }

        // Windows by their glazing, looking out of the rooms they light; their hosts join the external shell.
        private unsafe void CreateAnalyticalWindows()
        {
            // Each window in the parent view is built from its glass faces and filed as external
            // or internal by the same rule as doors, then given a frame. External windows also
            // bring their surrounding elements in when the external shell is included.
            LightingModelParameters p = GetParameters();
            AnalyticalModelElementReferenceGroup internalGroup = GetGroupByType(GroupType.AG_InternalWindows);
            CreateInGroup(GroupType.AG_ExternalWindows, StringConstants.Message_Windows_Creation, group =>
            {
                foreach (FamilyInstance window in Collect(typeof(FamilyInstance), BuiltInCategory.OST_Windows, true))
                {
                    if (window.SuperComponent != null)
                        continue;
                    try
                    {
                        // Glass faces are picked by glazing reflectance, facing the direction that
                        // GetFamilyInstanceDirection derives from roomTypeMasks.
                        List<GeometryObject> glass = WindowsGeometryUtils.GetGlassFacesByGlazingReflectance(window, AnalyticalGeometryUtils.GetFamilyInstanceDirection(window, roomTypeMasks)).Cast<GeometryObject>().ToList();
                        // A window with no glass is logged with code 115 and skipped, so it gets
                        // no frame either.
                        if (glass.Count == 0)
                        {
                            Logger.Instance.Print(115, string.Format("{0}: ID: {1}", StringConstants.L115_WindowCreationFailed_CantFindGlazing, window.Id));
                            continue;
                        }
                        bool external = window.FromRoom == null || window.ToRoom == null;
                        LightingAnalyticalModelWindow modelWindow = new LightingAnalyticalModelWindow(window, glass, this);
                        if (!modelWindow.IsValid)
                            continue;
                        modelWindow.IsExternal = external;
                        modelWindow.SetParameters();
                        // The window is added before its frame is built, and its entity is written
                        // after the frame is made.
                        AddObject(modelWindow, external ? group : internalGroup);
                        LightingAnalyticalModelWindowFrame frame = new LightingAnalyticalModelWindowFrame(window, modelWindow, this);
                        if (frame.IsValid)
                        {
                            frame.SetParameters();
                            frame.UpdateEntity();
                            AddObject(frame, external ? group : internalGroup);
                        }
                        modelWindow.UpdateEntity();
                        // Only external windows bring in surrounding elements, and only with
                        // IncludeExternalShell; the external shell step handles them later.
                        if (p.IncludeExternalShell && external)
                            modelWindow.AddSurroundingElementsToModel();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // Code 107 is logged with the window id, and the loop goes on.
                        Logger.Instance.Print(107, string.Format("{0}: ID: {1}", StringConstants.L107_WindowCreationFailed, window.Id));
                    }
                }
            });
            // CreateInGroup writes only the external windows group, so the internal windows group
            // is written here.
            if (internalGroup != null && internalGroup.DataStorage != null)
                internalGroup.UpdateEntity();
        }

        private void CreateAnalyticalStairs()
        {
            // Every run and landing of every Stairs element in the document goes to the stairs
            // group, each built with a null third argument.
            CreateInGroup(GroupType.AG_Stairs, StringConstants.Message_Stairs_Creation, group =>
            {
                foreach (Stairs stairs in Collect(typeof(Stairs), null, false))
                {
                    foreach (ElementId id in stairs.GetStairsRuns())
                        try
                        {
                            LightingAnalyticalStairRun run = new LightingAnalyticalStairRun((StairsRun)Representation.Document.GetElement(id), this, null);
                            if (run.IsValid)
                                run.SetParameters();
                            AddObject(run, group);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                            Logger.Instance.Print(109, string.Format("{0}: ID: {1}", StringConstants.L109_RunCreationFailed, id));
                        }
                    foreach (ElementId id in stairs.GetStairsLandings())
                        try
                        {
                            LightingAnalyticalStairLanding landing = new LightingAnalyticalStairLanding((StairsLanding)Representation.Document.GetElement(id), this, null);
                            if (landing.IsValid)
                                landing.SetParameters();
                            AddObject(landing, group);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                            Logger.Instance.Print(110, string.Format("{0}: ID: {1}", StringConstants.L110_LandingCreationFailed, id));
                        }
                }
            });
        }

        // Openings of the project's Opening elements, or (where there are none) the stair openings found between the rooms.
        private void CreateAnalyticalOpenings()
        {
            // Openings are filed in the other group with no progress message. This step has no
            // handler of its own, so an exception here rolls back the whole model.
            CreateInGroup(GroupType.AG_Other, null, group =>
            {
                IList<Element> openings = Collect(typeof(Opening), null, false);
                // When the project has no Opening elements, openings are derived from the model
                // itself; otherwise each Opening may yield several.
                List<LightingAnalyticalOpening> created = openings.Count == 0 ? LightingAnalyticalOpening.CreateOpenings(this)
                    : openings.SelectMany(o => LightingAnalyticalOpening.CreateOpenings((Opening)o, this)).ToList();
                foreach (LightingAnalyticalOpening o in created)
                {
                    o.UpdateEntity();
                    AddObject(o, group);
                }
                // Room geometry is updated only when at least one opening was made.
                if (created.Count > 0)
                    AnalyticalOpening.UpdateRoomsGeometry(this);
            });
        }

        // External shell: the elements gathered in the parameters' map (the windows' host walls, chosen elements).
        private void CreateAnalyticalExternallShellObjects()
        {
            LightingModelParameters p = GetParameters();
            // Each entry of ExternalShellObjectsMap becomes an external shell object in the
            // building shells group, built with the entry's list.
            CreateInGroup(GroupType.AG_BuildingShells, StringConstants.Message_External_Shell_Objects_Creation, group =>
            {
                foreach (var pair in p.ExternalShellObjectsMap)
                {
                    Element element = Representation.Document.GetElement(pair.Key);
                    // Entries whose element is gone, has no category or has an empty list are
                    // skipped.
                    if (element == null || element.Category == null || pair.Value.Count == 0)
                        continue;
                    int category = element.Category.Id.IntegerValue;
                    // Doors, windows and stairs are left out even when listed; they get their
                    // objects in their own steps.
                    if (category == (int)BuiltInCategory.OST_Doors || category == (int)BuiltInCategory.OST_Windows || category == (int)BuiltInCategory.OST_Stairs)
                        continue;
                    try
                    {
                        LightingAnalyticalModelExternalShellObject o = new LightingAnalyticalModelExternalShellObject(element, this, pair.Value);
                        if (!o.IsValid)
                            continue;
                        o.SetParameters();
                        o.UpdateEntity();
                        AddObject(o, group);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // Code 102 is logged with the element id, and the next entry is tried.
                        Logger.Instance.Print(102, string.Format("{0}: ID: {1}", StringConstants.L102_ExternalShellObjectCreationFailed, pair.Key));
                    }
                }
            });
        }
    }
}
