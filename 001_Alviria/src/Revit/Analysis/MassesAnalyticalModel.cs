/*
 * Builds, stores and reloads an analytical model inside a Revit document. The model is a dedicated
 * 3D view plus DirectShape-based objects for doors, windows, curtain-wall panels, masses, stairs
 * and the other elements listed in the parameters' external-shell map, sorted into groups backed
 * by DataStorage. A model is either reopened from an existing view or created new. To reopen, the
 * View3D constructor reads the stored properties, wraps the shapes already present and rebinds the
 * groups whose TargetView matches the view. To create, CreateModel is called first, then
 * CreateAnalyticalObjects. CreateAnalyticalObjects first caches door and window geometry in the
 * three maps, then inside one transaction creates groups and materials before the object steps,
 * which look groups up by type and materials by type id. Each object made by the creation steps
 * passes through AddObject, which records it in elements_ and its group and sets its phases from
 * parameters_; the typed getters read elements_ back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Alviria.Analysis.CurtainWalls;
using Alviria.Analysis.Utils;
using Alviria.Revit.Analysis.Utils;
using Alviria.Revit.Debug;
using Alviria.Revit.Utils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alviria.Revit.Analysis
{
    public class MassesAnalyticalModel : AnalyticalNoneRoomBasedModel
    {
        #region Fields
        /// <summary>
        /// Holds messages added by CreateAnalyticalWindows when more than 30% of the windows in the
        /// parent view fail in one category; GetErrors hands out this same list, so callers also
        /// see later additions.
        /// </summary>
        private List<String> errors_;
        /// <summary>
        /// Door-leaf geometry cached per FamilySymbol id, so only the first instance of each door
        /// type calls CreateAnalyticalGeometry2, and CreateAnalyticalDoors later moves the same
        /// solids to every instance of that type with the instance's total transform.
        /// </summary>
        private Dictionary<ElementId, List<GeometryObject>> doorsGeometryMap_;
        /// <summary>
        /// Door-frame geometry cached per door instance id; CreateAnalyticalDoors passes these
        /// lists to the frame objects without a further transform.
        /// </summary>
        private Dictionary<ElementId, List<GeometryObject>> doorFramesGeometryMap_;
        /// <summary>
        /// Glass faces per window instance id, filled by CreateWindowsGeometryMap; a window with no
        /// entry, or with an empty list, is reported as having no glazing by
        /// CreateAnalyticalWindows.
        /// </summary>
        private Dictionary<ElementId, List<GeometryObject>> windowsGeometryMap_;
        #endregion

        #region PublicMethods
        /// <summary>
        /// Reopens a model that already lives in the given view, in the order stored properties,
        /// then shapes, then groups.
        /// </summary>
        public MassesAnalyticalModel(View3D view) :
            base(view)
        {
            errors_ = new List<string>();
            doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            doorFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            windowsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            try
            {
                // Extends the base type string with the masses suffix; both constructors append
                // the same suffix.
                typeString_ += ".Masses";
                InitParameters(view);
                InitObjects(view);
                InitGroups(view);
            }
            catch
            {
                // The disposal path runs at once for the partly built instance, and the bare throw
                // rethrows the original exception with its stack trace intact.
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Builds an empty model with default parameters and no view; CreateModel then fills
        /// parameters_, ParentView and Representation, and the creation methods rely on all three
        /// being set.
        /// </summary>
        public MassesAnalyticalModel() :
            base()
        {
            errors_ = new List<string>();
            doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            doorFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            windowsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
            try
            {
                parameters_ = new MassesModelParameters();
                typeString_ += ".Masses";
                // GC.KeepAlive keeps this instance reachable up to this point, so the collector
                // cannot treat it as dead while the method is still using it; the same call closes
                // most methods here.
                GC.KeepAlive(this);
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Returns null when the document is null or the parent view id does not resolve to a
        /// View3D. The model is still returned when the new view could not be created; no
        /// properties are then stored, Representation stays null, and IsValid reports false.
        /// </summary>
        public static MassesAnalyticalModel CreateModel(Document document, MassesModelParameters @params)
        {
            if (document != null)
            {
                // The material manager is initialised with this document before any view or
                // property is created.
                AnalyticalModelMaterialManager.Init(document);
                MassesAnalyticalModel model = default;
                Element element = document.GetElement(@params.ParentViewId);
                if (Common.IsInstance(element, typeof(View3D)))
                {
                    model = new MassesAnalyticalModel();
                    model.parameters_ = @params;
                    model.ParentView = element as View3D;
                    // A fresh 3D view named after the parameters becomes the model's
                    // representation and the owner of all its objects.
                    model.Representation = RevitViewUtils.CreateRevitView3D(document, @params.Name);
                    if (model.Representation != null)
                    {
                        // The new view is set to show the creation phase given in the parameters.
                        Parameter parameter = model.Representation.get_Parameter(BuiltInParameter.VIEW_PHASE);
                        ElementId id = new ElementId(@params.CreationPhaseId);
                        parameter.Set(id);
                        // The entity is created before the property writes below. The keys written
                        // here are the ones InitParameters reads when the model is reopened,
                        // except TypeId, which only this method writes.
                        model.CreateEntity();
                        String createdBy = @params.CreatedBy;
                        model.SetStringProperty("CreatedBy", createdBy);
                        // Stored as text in the current culture's local date and time format;
                        // InitParameters reads it back into CreationDatetime without parsing it.
                        String datetime = DateTime.Now.ToString();
                        model.SetStringProperty("CreationDateTime", datetime);
                        Int32 CreationPhaseId = @params.CreationPhaseId;
                        model.SetIntProperty("CreationPhaseId", CreationPhaseId);
                        Int32 DemolitionPhaseId = @params.DemolitionPhaseId;
                        model.SetIntProperty("DemolitionPhaseId", DemolitionPhaseId);
                        // Each flag goes through a 0 or 1 byte and back to bool, so the stored
                        // value equals the parameter value.
                        Byte IncludeExternalShell = (Byte)(@params.IncludeExternalShell ? 1 : 0);
                        model.SetBoolProperty("IncludeExternalShell", IncludeExternalShell != 0);
                        Byte IncludeShadingObjects = (Byte)(@params.IncludeShadingObjects ? 1 : 0);
                        model.SetBoolProperty("IncludeShadingObjects", IncludeShadingObjects != 0);
                        Byte IncludeStairs = (Byte)(@params.IncludeStairs ? 1 : 0);
                        model.SetBoolProperty("IncludeStairs", IncludeStairs != 0);
                        Byte IncludeTopology = (Byte)(@params.IncludeTopology ? 1 : 0);
                        model.SetBoolProperty("IncludeTopology", IncludeTopology != 0);
                        String name = @params.Name;
                        model.SetStringProperty("Name", name);
                        // Taken from the resolved view, whose id is the one given in ParentViewId.
                        Int32 parentId = model.ParentView.Id.IntegerValue;
                        model.SetIntProperty("ParentId", parentId);
                        Double RayTraceGridStep = @params.RayTraceGridStep;
                        model.SetDoubleProperty("RayTraceGridStep", RayTraceGridStep);
                        Int32 RayTracePrecision = @params.RayTracePrecision;
                        model.SetIntProperty("RayTracePrecision", RayTracePrecision);
                        Int32 SubTypeId = @params.SubTypeId;
                        model.SetIntProperty("SubTypeId", SubTypeId);
                        String TextMapping = @params.TextMapping;
                        model.SetStringProperty("TextMapping", TextMapping);
                        // TypeId is stored as its integer value; the creation steps add
                        // AnalyticalObjectType values to this same integer to choose materials.
                        Int32 TypeId = (Int32)@params.TypeId;
                        model.SetIntProperty("TypeId", TypeId);
                        String TypeName = @params.TypeName;
                        model.SetStringProperty("TypeName", TypeName);
                    }
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a unique view name of the form prefix(code)-viewName, with braces in the source
        /// view name turned into parentheses. If that name is taken, numbered suffixes are tried
        /// from 1 upward until no view in the document has the name. For example, a view named {3D}
        /// gives a name ending in -(3D); if that name and the one ending in -(3D)-1 both exist, the
        /// result ends in -(3D)-2.
        /// </summary>
        public static string CreateViewName(View view, Int32 subType)
        {
            string viewName = view.Name.Replace('{', '(').Replace('}', ')');
            string name = $"{StringConstants.MassesModelNamePrefix}({StringConstants.MassesModelCode})-{viewName}";
            var stringIdx = 1;
            if (RevitViewUtils.FindViewByName(view.Document, name) != null)
            {
                do
                {
                    name = String.Format("{0}({1})-{2}-{3}", StringConstants.MassesModelNamePrefix, StringConstants.MassesModelCode, viewName, stringIdx);
                    stringIdx++;
                }
                while (RevitViewUtils.FindViewByName(view.Document, name) != null);
            }
            return name;
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<string> GetErrors()
        {
            return errors_;
        }

        /// <summary>
        /// Creates all analytical objects for a model made by CreateModel. It returns false only
        /// when an exception escapes one of the steps below. Steps that catch their own errors log
        /// them and still let the method return true.
        /// </summary>
        public bool CreateAnalyticalObjects()
        {
            Exception ex = null;
            Transaction trans = null;
            MassesModelParameters parameters = (MassesModelParameters)parameters_;
            try
            {
                // Both maps must be filled before CreateAnalyticalDoors and
                // CreateAnalyticalWindows run, since those steps read geometry only from the maps
                // and skip elements that have no entry.
                CreateDoorsGeometryMap();
                CreateWindowsGeometryMap();
                // The steps below open their own subtransactions, which need this transaction to
                // be started first.
                trans = new Transaction(Representation.Document, StringConstants.Transaction_ModelCreation);
                trans.Start();
                // Groups come first because every later step fetches its group by type. If a group
                // is missing, that step logs code 103 and still adds its objects, just outside any
                // group.
                CreateAnalyticalGroups();
                // Materials must exist before CreateAnalyticalDoors looks its materials up by type
                // id.
                CreateAnalyticalMaterials();
                CreateAnalyticalShadingObjects();
                CreateAnalyticalStairs();
                CreateAnalyticalDoors();
                CreateAnalyticalWindows();
                CreateAnalyticalWindowsFromCurtainWalls();

                // The document is regenerated once after the openings and stairs are created and
                // before the external shell objects are built; the commit below is timed under the
                // label for the final regeneration.
                TimeAnalyzer.StartOperation("Промежуточная регенерация документа");
                Representation.Document.Regenerate();
                TimeAnalyzer.StopOperation("Промежуточная регенерация документа");

                CreateAnalyticalExternallShellObjects();
                TimeAnalyzer.StartOperation("Финальная регенерация документа");
                trans.Commit();
                TimeAnalyzer.StopOperation("Финальная регенерация документа");

                // Hiding in other views happens after the commit, outside the model transaction.
                if (parameters.HideObjects)
                    HideAnalyticalObjectsInAnotherViews();
            }
            catch (Exception e)
            {
                ex = e;
                Logger.Instance.Print(ex.Message);
                Logger.Instance.Print(ex.StackTrace);
                Console.WriteLine(ex.Message);
                if (trans != null)
                {
                    if (trans.HasStarted() && !trans.HasEnded())
                        trans.RollBack();
                    trans.Dispose();
                }
                return false;
            }

            // The hash is only updated when every step and the commit have succeeded.
            UpdateHashSumm();
            return true;
        }

        /// <summary>
        /// False when no view was created or the view has since been deleted from the document.
        /// </summary>
        public bool IsValid()
        {
            bool result = Representation != null && Representation.IsValidObject;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Uses an exact type comparison, so parameters whose runtime type is a subclass of
        /// MassesModelParameters give null.
        /// </summary>
        public MassesModelParameters GetParameters()
        {
            Type type = typeof(MassesModelParameters);
            if (parameters_.GetType() == type)
                return (MassesModelParameters)parameters_;
            return null;
        }

        /// <summary>
        /// Like the other getters here, returns only the elements whose runtime type is exactly the
        /// requested class, in a new list on each call.
        /// </summary>
        public List<MassesAnalyticalModelDoor> GetAnalyticalDoors()
        {
            return Get<MassesAnalyticalModelDoor>();
        }

        public List<MassesAnalyticalModelDoorFrame> GetAnalyticalDoorFrames()
        {
            return Get<MassesAnalyticalModelDoorFrame>();
        }

        public List<MassesAnalyticalModelWindow> GetAnalyticalWindows()
        {
            return Get<MassesAnalyticalModelWindow>();
        }

        public List<MassesAnalyticalModelWindowFrame> GetAnalyticalWindowFrames()
        {
            return Get<MassesAnalyticalModelWindowFrame>();
        }

        public List<MassesAnalyticalShadingObject> GetAnalyticalShadingObjects()
        {
            return Get<MassesAnalyticalShadingObject>();
        }

        public List<MassesAnalyticalModelExternalShellObject> GetAnalyticalExternallShellObjects()
        {
            return Get<MassesAnalyticalModelExternalShellObject>();
        }

        public List<MassesAnalyticalStairRun> GetAnalyticalStairRuns()
        {
            return Get<MassesAnalyticalStairRun>();
        }

        public List<MassesAnalyticalStairLanding> GetAnalyticalStairLandings()
        {
            return Get<MassesAnalyticalStairLanding>();
        }

        /// <summary>
        /// Sums the faces of every Solid found directly in the geometry of each valid element's
        /// DirectShape, read with default options. Other geometry objects, such as instances or
        /// meshes, add nothing. For example, two valid shapes each holding one 6-face box, plus one
        /// invalid shape, give 12.
        /// </summary>
        public Int32 GetTotalFacesCount()
        {
            Int32 result = 0;
            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kv in elements_)
            {
                AnalyticalModelElementBase obj = kv.Value;
                if (!obj.IsValid)
                    continue;
                Options options = new Options();
                GeometryElement geometry = obj.DirectShape.get_Geometry(options);
                if (geometry != null)
                {
                    IEnumerator enumerator = geometry.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        GeometryObject item = (GeometryObject)enumerator.Current;
                        Type type = typeof(Solid);
                        if (item.GetType() == type)
                        {
                            result += (item as Solid).Faces.Size;
                        }
                    }
                }   
            }
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Records a valid object under its DirectShape id and adds it to the group when the group
        /// has storage. Null or invalid objects are dropped without a message. An id already in
        /// elements_ makes Dictionary.Add throw an ArgumentException, which goes to the caller.
        /// </summary>
        private void AddObject(AnalyticalModelElementBase @object, AnalyticalModelElementReferenceGroup group)
        {
            MassesModelParameters parameters = (MassesModelParameters)parameters_;
            if (@object != null && @object.IsValid)
            {
                elements_.Add(@object.DirectShape.Id, @object);
                if (group != null && group.DataStorage != null)
                    group.Add(@object);
                // The created phase is always set from the parameters.
                @object.SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(parameters.CreationPhaseId));
                // -1 means no demolition phase: with -1 the demolished phase is left as it is,
                // while any other value, such as 42, is set as an ElementId.
                if (parameters.DemolitionPhaseId != -1)
                    @object.SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(parameters.DemolitionPhaseId));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Rebuilds the parameters from the properties written by CreateModel. Each numeric and
        /// boolean property goes through .Value, which throws InvalidOperationException when the
        /// property is missing and so aborts the reopening constructor. String properties are
        /// assigned as returned, and TypeId is not restored here.
        /// </summary>
        private void InitParameters(View3D view)
        {
            parameters_ = new MassesModelParameters();
            MassesModelParameters parameters = parameters_ as MassesModelParameters;
            Double? RayTraceGridStep = GetDoubleProperty("RayTraceGridStep");
            parameters.RayTraceGridStep = RayTraceGridStep.Value;
            Int32? RayTracePrecision = GetIntProperty("RayTracePrecision");
            parameters.RayTracePrecision = RayTracePrecision.Value;
            Boolean? IncludeExternalShell = GetBoolProperty("IncludeExternalShell");
            parameters.IncludeExternalShell = IncludeExternalShell.Value;
            Boolean? IncludeShadingObjects = GetBoolProperty("IncludeShadingObjects");
            parameters.IncludeShadingObjects = IncludeShadingObjects.Value;
            Boolean? IncludeTopology = GetBoolProperty("IncludeTopology");
            parameters.IncludeTopology = IncludeTopology.Value;
            Boolean? IncludeStairs = GetBoolProperty("IncludeStairs");
            parameters.IncludeStairs = IncludeStairs.Value;
            Int32? ParentId = GetIntProperty("ParentId");
            // The stored integer becomes an ElementId again, the same id CreateModel resolved to
            // the parent view.
            parameters.ParentViewId = new ElementId(ParentId.Value);
            Int32? SubTypeId = GetIntProperty("SubTypeId");
            parameters.SubTypeId = SubTypeId.Value;
            Int32? CreationPhaseId = GetIntProperty("CreationPhaseId");
            parameters.CreationPhaseId = CreationPhaseId.Value;
            Int32? DemolitionPhaseId = GetIntProperty("DemolitionPhaseId");
            parameters.DemolitionPhaseId = DemolitionPhaseId.Value;
            parameters.CreatedBy = GetStringProperty("CreatedBy");
            parameters.TextMapping = GetStringProperty("TextMapping");
            parameters.Name = GetStringProperty("Name");
            parameters.CreationDatetime = GetStringProperty("CreationDateTime");
            parameters.TypeName = GetStringProperty("TypeName");
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Wraps each shape already in the view as the class matching its stored type. Types not
        /// listed in the switch yield null and are skipped, as are invalid wrappers and shapes
        /// whose id is already in elements_. Accepted objects go into both elements_ and _database.
        /// </summary>
        private void InitObjects(View3D view)
        {
            foreach (var (ds, type) in AnalyticalShapes(view))
            {
                AnalyticalModelElementBase o = null;
                switch (type)
                {
                    case AnalyticalObjectType.AOT_Door: o = new MassesAnalyticalModelDoor(ds, this); break;
                    case AnalyticalObjectType.AOT_DoorFrame: o = new MassesAnalyticalModelDoorFrame(ds, this); break;
                    case AnalyticalObjectType.AOT_Window: o = new MassesAnalyticalModelWindow(ds, this); break;
                    case AnalyticalObjectType.AOT_WindowFrame: o = new MassesAnalyticalModelWindowFrame(ds, this); break;
                    case AnalyticalObjectType.AOT_ExternalShellObject: o = new MassesAnalyticalModelExternalShellObject(ds, this); break;
                    case AnalyticalObjectType.AOT_ShadingObject: o = new MassesAnalyticalShadingObject(ds, this); break;
                    case AnalyticalObjectType.AOT_StairsRun: o = new MassesAnalyticalStairRun(ds, this); break;
                    case AnalyticalObjectType.AOT_StairsLanding: o = new MassesAnalyticalStairLanding(ds, this); break;
                }
                if (o != null && o.IsValid && !elements_.ContainsKey(ds.Id))
                {
                    elements_.Add(ds.Id, o);
                    _database.Add(o);
                }
            }
        }

        /// <summary>
        /// Scans every DataStorage in the document, not only those in the view. It keeps those
        /// whose TargetView property equals this model's view id and whose Init succeeds; storages
        /// without that property are skipped.
        /// </summary>
        private void InitGroups(View3D view)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(view.Document))
            {
                IEnumerator<Element> enumerator = collector.OfClass(typeof(DataStorage)).WhereElementIsNotElementType().ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DataStorage dataStorage = (DataStorage)enumerator.Current;
                    Int32? targetViewId = AnalyticalModelElementReferenceGroup.GetIntProperty(dataStorage, "TargetView");
                    if (targetViewId.HasValue && targetViewId.Value == Representation.Id.IntegerValue)
                    {
                        AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(this);
                        if (group.Init(dataStorage))
                        {
                            groups_.Add(dataStorage.Id, group);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates the forms and buildings groups, then one group for every other GroupType value
        /// except none, flats, flat ceilings, flat shells, rooms and room shells. Groups that got
        /// no DataStorage are not registered. If the buildings group got no DataStorage, reading
        /// its Id throws, so no further groups are made, the subtransaction is not committed and
        /// code 100 is logged, while the outer transaction carries on.
        /// </summary>
        private void CreateAnalyticalGroups()
        {
            AnalyticalModelElementReferenceGroup dataGroup = null;
            AnalyticalModelElementReferenceGroup buildingShellGroup = null;
            AnalyticalModelElementReferenceGroup group = null;

            String operationName = "Создание аналитических групп";
            TimeAnalyzer.StartOperation(operationName);
            try
            {
                SubTransaction trans = new SubTransaction(Representation.Document);
                trans.Start();
                dataGroup = new AnalyticalModelElementReferenceGroup(this);
                dataGroup.Create(AnalyticalModelElementReferenceGroup.GroupType.AG_Forms);
                if (dataGroup.DataStorage != null)
                    groups_.Add(dataGroup.DataStorage.Id, dataGroup);
                buildingShellGroup = new AnalyticalModelElementReferenceGroup(this);
                buildingShellGroup.Create(AnalyticalModelElementReferenceGroup.GroupType.AG_Buildings);
                if (buildingShellGroup.DataStorage != null)
                    groups_.Add(buildingShellGroup.DataStorage.Id, buildingShellGroup);
                // Enum.GetValues returns the values sorted by their numeric value, so the groups
                // are created in that order.
                foreach (AnalyticalModelElementReferenceGroup.GroupType value in Enum.GetValues(typeof(AnalyticalModelElementReferenceGroup.GroupType)))
                {
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_Forms)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_Buildings)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_None)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_Flats)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_FlatCeilings)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_FlatShells)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_Rooms)
                        continue;
                    if (value == AnalyticalModelElementReferenceGroup.GroupType.AG_RoomShells)
                        continue;
                    group = new AnalyticalModelElementReferenceGroup(this);
                    // Each of these groups is tied to the buildings group through GroupId.
                    group.GroupId = buildingShellGroup.DataStorage.Id;
                    group.Create(value);
                    if (group.DataStorage != null)
                        groups_.Add(group.DataStorage.Id, group);
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Logger.Instance.Print(100, StringConstants.L100_GroupCreationFailed);
            }
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills the two door maps in two passes, limited to elements in the external shell map.
        /// The first pass covers doors visible in the parent view. The second pass scans every
        /// window in the whole document and handles its nested subcomponents that are door family
        /// instances. Leaf geometry is keyed by type and built once per type, frame geometry once
        /// per instance. Empty results are not stored, so another instance of the same type tries
        /// again. Each failure is logged with code 106, and the loop goes on.
        /// </summary>
        private void CreateDoorsGeometryMap()
        {
            Exception doorCreationError = null;
            Exception doorFrameCreationError = null;
            List<GeometryObject> doorObjects = null;
            List<GeometryObject> dfObjects = null;
            
            Exception subDoorCreationError = null;
            Exception subDoorFrameCreationError = null;
            List<GeometryObject> sdoorObjects = null;
            List<GeometryObject> sfObjects = null;

            MassesModelParameters parameters = (MassesModelParameters)parameters_;

            using (FilteredElementCollector collector = new FilteredElementCollector(Representation.Document, ParentView.Id))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var door = enumerator.Current as FamilyInstance;
                    // Only doors listed in the external shell map get geometry, the same filter
                    // CreateAnalyticalDoors applies.
                    if (!parameters.ExternalShellObjectsMap.ContainsKey(door.Id))
                        continue;
                    var symbol = door.Symbol;
                    if (!doorsGeometryMap_.ContainsKey(symbol.Id))
                    {
                        try
                        {
                            // Leaf geometry is built from the first instance of this type met in
                            // the loop, with TypeId passed as an integer.
                            doorObjects = AnalyticalDoor.CreateAnalyticalGeometry2(door, (Int32)parameters_.TypeId);
                            if (doorObjects.Count > 0)
                                doorsGeometryMap_.Add(symbol.Id, doorObjects);
                        }
                        catch (Exception e)
                        {
                            doorCreationError = e;
                            Console.WriteLine(doorCreationError.Message);
                            Logger.Instance.Print(106, $"{StringConstants.L106_DoorGeometryCreationFailed}: ID: {door.Id}");
                        }
                    }
                    if (!doorFramesGeometryMap_.ContainsKey(door.Id))
                    {
                        try
                        {
                            dfObjects = AnalyticalDoorFrame.CreateAnalyticalGeometry2(door, (Int32)parameters_.TypeId);
                            if (dfObjects.Count > 0)
                                doorFramesGeometryMap_.Add(door.Id, dfObjects);
                        }
                        catch (Exception e)
                        {
                            doorFrameCreationError = e;
                            Console.WriteLine(doorFrameCreationError.Message);
                            Logger.Instance.Print(106, $"{StringConstants.L106_DoorGeometryCreationFailed}: ID: {door.Id}");
                        }
                    }
                }
            }
            using (FilteredElementCollector collector = new FilteredElementCollector(Representation.Document))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var panel = enumerator.Current as FamilyInstance;
                    if (!parameters.ExternalShellObjectsMap.ContainsKey(panel.Id))
                        continue;
                    // A window without subcomponents adds nothing to the door maps.
                    ICollection<ElementId> subs = panel.GetSubComponentIds();
                    if (subs.Count > 0)
                    {
                        IEnumerator<ElementId> enumeratorSubs = subs.GetEnumerator();
                        while (enumeratorSubs.MoveNext())
                        {
                            ElementId subId = enumeratorSubs.Current;
                            var element = Representation.Document.GetElement(subId);
                            if (element != null)
                            {
                                var type = typeof(FamilyInstance);
                                // Needs an exact FamilyInstance in the door category; other nested
                                // components are ignored.
                                if (element.GetType() == type && element.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_Doors)
                                {
                                    FamilyInstance subDoor = element as FamilyInstance;
                                    FamilySymbol symbol = subDoor.Symbol;
                                    if (!doorsGeometryMap_.ContainsKey(symbol.Id))
                                    {
                                        try
                                        {
                                            sdoorObjects = AnalyticalDoor.CreateAnalyticalGeometry2(subDoor, (Int32)parameters_.TypeId);
                                            if (sdoorObjects.Count > 0)
                                                doorsGeometryMap_.Add(symbol.Id, sdoorObjects);
                                        }
                                        catch (Exception e)
                                        {
                                            subDoorCreationError = e;
                                            Console.WriteLine(subDoorCreationError.Message);
                                            Logger.Instance.Print(106, $"{StringConstants.L106_DoorGeometryCreationFailed}: ID: {subDoor.Id}");
                                        }
                                    }
                                    if (!doorFramesGeometryMap_.ContainsKey(subDoor.Id))
                                    {
                                        try
                                        {
                                            sfObjects = AnalyticalDoorFrame.CreateAnalyticalGeometry2(subDoor, (Int32)parameters_.TypeId);
                                            if (sfObjects.Count > 0)
                                                doorFramesGeometryMap_.Add(subDoor.Id, sfObjects);
                                        }
                                        catch (Exception e)
                                        {
                                            subDoorFrameCreationError = e;
                                            Console.WriteLine(subDoorFrameCreationError.Message);
                                            Logger.Instance.Print(106, $"{StringConstants.L106_DoorGeometryCreationFailed}: ID: {subDoor.Id}");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// For each window in the parent view that is in the external shell map, keeps the glass
        /// faces that GetGlassFacesByGlazingReflectance picks for the window's facing direction,
        /// stored per instance. A window with no such face gets no entry. Exceptions are only
        /// written to the console, so those windows also get no entry and are later reported as
        /// having no glazing.
        /// </summary>
        private void CreateWindowsGeometryMap()
        {
            List<GeometryObject> objects = null;

            MassesModelParameters parameters = (MassesModelParameters)parameters_;
            using (FilteredElementCollector collector = new FilteredElementCollector(Representation.Document, ParentView.Id))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var win = enumerator.Current as FamilyInstance;
                    if (!parameters.ExternalShellObjectsMap.ContainsKey(win.Id))
                        continue;
                    try
                    {
                        if (!windowsGeometryMap_.ContainsKey(win.Id))
                        {
                            // The facing orientation is passed along with the window.
                            List<Face> faces = WindowsGeometryUtils.GetGlassFacesByGlazingReflectance(win, win.FacingOrientation);
                            if (faces.Count > 0)
                            {
                                objects = new List<GeometryObject>();
                                foreach (Face face in faces)
                                {
                                    objects.Add(face);
                                }
                                // Faces are stored as GeometryObject so the list can go straight
                                // to the window constructor.
                                windowsGeometryMap_.Add(win.Id, objects);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reads the material table from the configuration file and creates one material per entry
        /// inside a subtransaction. It then reinitialises the manager so later lookups see the new
        /// materials. Any exception logs code 101 and leaves the subtransaction uncommitted, and
        /// the rest of the build continues.
        /// </summary>
        private void CreateAnalyticalMaterials()
        {
            SubTransaction trans = null;
            string operationName = "Создание аналитических материалов";
            TimeAnalyzer.StartOperation(operationName);
            Dictionary<String, Tuple<Int32, Int32, Int32, Int32, Int32>> materials = null;
            try
            {
                materials = AnalyticalModelMaterialManager.GetMaterialsFromConfigFile();
                trans = new SubTransaction(Representation.Document);
                trans.Start();
                foreach (var pair in materials)
                {
                    // Item1 and Item5 are passed unchanged, and Item2 to Item4 become the red,
                    // green and blue bytes. In an unchecked context the byte cast keeps only the
                    // low 8 bits, so 300 becomes 44; only values from 0 to 255 pass through as
                    // written.
                    AnalyticalModelMaterial material = new AnalyticalModelMaterial(
                        Representation.Document,
                        pair.Key,
                        pair.Value.Item1,
                        new Color((Byte)pair.Value.Item2, (Byte)pair.Value.Item3, (Byte)pair.Value.Item4),
                        pair.Value.Item5);
                }
                trans.Commit();
                // Reinitialising after the commit lets GetMaterialByAnalyticalElementTypeId find
                // the materials created above.
                AnalyticalModelMaterialManager.Init(Representation.Document);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Logger.Instance.Print(101, StringConstants.L101_MaterialsCreationFailed);
            }
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates external doors for top-level doors in the parent view that are in the shell map;
        /// nested doors, whose geometry the second map pass computed, are skipped here. Each door's
        /// leaf comes from the type cache, and its frame from the instance cache. An exception for
        /// one door is logged with code 105, and the loop continues. The subtransaction is always
        /// committed.
        /// </summary>
        private void CreateAnalyticalDoors()
        {
            MassesModelParameters parameters = (MassesModelParameters)parameters_;
            string operationName = "Создание аналитических дверей";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_Doors_Creation));

            Document document = Representation.Document;
            // A missing group is logged with code 103, and doors are still created outside any
            // group.
            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalDoors);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalDoors.ToString()}");

            SubTransaction trans = new SubTransaction(Representation.Document);
            trans.Start();

            // The door leaf uses the material for TypeId plus AOT_Window, the same offset used for
            // windows, and the frame lookup uses the AOT_WindowFrame offset.
            AnalyticalModelMaterial material = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(document, (Int32)parameters_.TypeId + (Int32)AnalyticalObjectType.AOT_Window);
            AnalyticalModelMaterial frameMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(document, (Int32)parameters_.TypeId + (Int32)AnalyticalObjectType.AOT_WindowFrame);

            using (FilteredElementCollector collector = new FilteredElementCollector(document, ParentView.Id))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    FamilyInstance door = enumerator.Current as FamilyInstance;
                    if (!parameters.ExternalShellObjectsMap.ContainsKey(door.Id))
                        continue;
                    if (door.SuperComponent != null)
                        continue;
                    try
                    {
                        MassesAnalyticalModelDoor modelDoor = null;
                        MassesAnalyticalModelDoorFrame modelDoorFrame = null;
                        FamilySymbol symbol = door.Symbol;
                        if (doorsGeometryMap_.ContainsKey(symbol.Id))
                        {
                            List<GeometryObject> doorObjects = new List<GeometryObject>();
                            // The loop variable typed as Solid casts each cached object; a
                            // non-Solid entry throws InvalidCastException, which the catch logs as
                            // a failed door.
                            foreach (Solid original in doorsGeometryMap_[symbol.Id])
                            {
                                // Cached solids lie where the first door of this type stands; the
                                // total transform moves a copy to this door.
                                Solid solid = SolidUtils.CreateTransformed(original, door.GetTotalTransform());
                                foreach (Face face in solid.Faces)
                                {
                                    Type type = typeof(PlanarFace);
                                    if (face.GetType() == type)
                                    {
                                        XYZ normal = (face as PlanarFace).FaceNormal;
                                        XYZ orientation = door.FacingOrientation;
                                        // Keeps only faces pointing the same way as
                                        // FacingOrientation, within IsAlmostEqualTo's tolerance.
                                        // For a door facing (0,1,0), a face with normal (0,1,0) is
                                        // kept, while the opposite face with (0,-1,0) and the edge
                                        // faces are dropped.
                                        if (normal.IsAlmostEqualTo(orientation))
                                        {
                                            // Without a material, the faces get InvalidElementId.
                                            ElementId materialid = material != null ? material.Material.Id : ElementId.InvalidElementId;
                                            doorObjects.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialid, false));
                                        }
                                    }
                                }
                            }
                            // A door whose type has no cached geometry gets no leaf, but its frame
                            // can still be made below.
                            modelDoor = new MassesAnalyticalModelDoor(door, this, doorObjects);
                            if (modelDoor != null && modelDoor.IsValid)
                            {
                                modelDoor.IsExternal = true;
                                modelDoor.SetParameters();
                                AddObject(modelDoor, group);
                            }
                        }
                        if (doorFramesGeometryMap_.ContainsKey(door.Id))
                        {
                            // The frame is linked to the leaf only when the leaf is valid,
                            // otherwise to null.
                            MassesAnalyticalModelDoor doorRef = (modelDoor != null && modelDoor.IsValid) ? modelDoor : null;
                            modelDoorFrame = new MassesAnalyticalModelDoorFrame(door, doorRef, doorFramesGeometryMap_[door.Id], this);
                            if (modelDoorFrame != null && modelDoorFrame.IsValid)
                            {
                                modelDoorFrame.IsExternal = true;
                                modelDoorFrame.SetParameters();
                                modelDoorFrame.UpdateEntity();
                                AddObject(modelDoorFrame, group);
                            }
                        }
                        // The leaf's entity is updated only after the frame has been built.
                        if (modelDoor != null && modelDoor.IsValid)
                            modelDoor.UpdateEntity();
                        if (modelDoorFrame != null && modelDoorFrame.IsValid)
                            modelDoorFrame.UpdateEntity();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        Logger.Instance.Print(105, $"{StringConstants.L105_DoorCreationFailed}: ID: {door.Id}");
                    }
                }
            }
            // The group's entity is rewritten once, after all doors have been added.
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates external windows from the glass-face map for top-level windows in the parent
        /// view that are in the external shell map; a frame is built only for a valid window.
        /// Failures go into three lists: exceptions while building the window, exceptions while
        /// building the frame, and windows with no glazing. Each list is logged with its own code,
        /// and a share above 30% also adds a message to errors_.
        /// </summary>
        private void CreateAnalyticalWindows()
        {
            MassesModelParameters parameters = (MassesModelParameters)parameters_;
            string operationName = "Создание аналитических окон";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_Windows_Creation));

            Document document = Representation.Document;
            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows.ToString()}");

            IList<Element> row = null;
            using (FilteredElementCollector collector = new FilteredElementCollector(document, ParentView.Id))
            {
                // The elements are collected before the subtransaction starts, and row.Count
                // serves later as the denominator for every failure share.
                row = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements();
            }

            SubTransaction trans = new SubTransaction(Representation.Document);
            trans.Start();

            List<ElementId> ids = new List<ElementId>();
            List<ElementId> windowFrameFailedIds = new List<ElementId>();
            List<ElementId> noGlazingIds = new List<ElementId>();
            
            MassesAnalyticalModelWindow modelWindow = null;
            MassesAnalyticalModelWindowFrame modelWindowFrame = null;
            Exception windowCreationError = null;
            Exception windowFrameCreationError = null;

            IEnumerator enumerator = row.GetEnumerator();
            while (enumerator.MoveNext())
            {
                FamilyInstance window = enumerator.Current as FamilyInstance;
                if (!parameters.ExternalShellObjectsMap.ContainsKey(window.Id))
                    continue;
                if (window.SuperComponent != null)
                    continue;
                // A missing key and an empty list both count as no glazing.
                if (windowsGeometryMap_.ContainsKey(window.Id) && windowsGeometryMap_[window.Id].Count != 0)
                {
                    // Reset for each window, so that when the window constructor throws, the check
                    // below sees null rather than the previous window's object and builds no
                    // frame.
                    modelWindow = null;
                    modelWindowFrame = null;
                    try
                    {
                        modelWindow = new MassesAnalyticalModelWindow(window, windowsGeometryMap_[window.Id], this);
                        if (modelWindow != null && modelWindow.IsValid)
                        {
                            modelWindow.IsExternal = true;
                            modelWindow.SetParameters();
                            AddObject(modelWindow, group);
                        }
                    }
                    catch (Exception e)
                    {
                        windowCreationError = e;
                        Console.WriteLine(windowCreationError.Message);
                        ids.Add(window.Id);
                    }
                    if (modelWindow != null && modelWindow.IsValid)
                    {
                        try
                        {
                            modelWindowFrame = new MassesAnalyticalModelWindowFrame(window, modelWindow, this);
                            if (modelWindowFrame != null && modelWindowFrame.IsValid)
                            {
                                modelWindowFrame.SetParameters();
                                modelWindowFrame.UpdateEntity();
                                AddObject(modelWindowFrame, group);
                            }
                        }
                        catch (Exception e)
                        {
                            windowFrameCreationError = e;
                            Console.WriteLine(windowFrameCreationError.Message);
                            windowFrameFailedIds.Add(window.Id);
                        }
                        // The window's entity is updated after the frame attempt, whether the
                        // frame succeeded or not.
                        modelWindow.UpdateEntity();
                    }
                }
                else
                {
                    noGlazingIds.Add(window.Id);
                }
            }
            if (ids.Count > 0)
            {
                Logger.Instance.Print(107, ids, StringConstants.L107_WindowCreationFailed);
                Double failedCount = ids.Count;
                // The share is taken against every window in the parent view, including those
                // skipped because they are nested or not in the shell map. With 10 windows, 4
                // failures give 0.4 and add a message, while 3 give exactly 0.3 and are only
                // logged. row.Count cannot be zero here, because at least one window was counted.
                if ((failedCount / row.Count) > 0.3d)
                    errors_.Add($"Не удалось создать {ids.Count} из {row.Count} аналитических окон: возникло необрабатываемое исключение во время создания аналитического окна.");
            }
            if (windowFrameFailedIds.Count > 0)
            {
                Logger.Instance.Print(114, windowFrameFailedIds, StringConstants.L114_WindowFrameCreationFailed);
                Double failedCount = windowFrameFailedIds.Count;
                // Same 30% rule for frame failures; the same denominator is used even though
                // frames are only attempted for valid windows.
                if ((failedCount / row.Count) > 0.3d)
                    errors_.Add($"Не удалось создать {windowFrameFailedIds.Count} из {row.Count}  аналитических оконных проемов: возникло необрабатываемое исключение во время создания аналитического окнного проема.");
            }
            if (noGlazingIds.Count > 0)
            {
                Logger.Instance.Print(115, noGlazingIds, StringConstants.L115_WindowCreationFailed_CantFindGlazing);
                Double failedCount = noGlazingIds.Count;
                // Same 30% rule for windows whose glazing could not be found.
                if ((failedCount / row.Count) > 0.3d)
                    errors_.Add($"Не удалось создать {noGlazingIds.Count} из {row.Count}  аналитических окон: не удалось найти остекление в родительском объекте.");
            }
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Turns curtain walls in the parent view into windows. A wall without a curtain grid is
        /// skipped, and so is a wall with no room found on either side within the configured search
        /// distance. Panels are sorted per id and face, and each set forms an AnalyticalCurtainGrid
        /// whose full panels are grouped horizontally. Every cell group then becomes one window and
        /// a frame in the external windows group. No exception is caught here, so a failure reaches
        /// CreateAnalyticalObjects, which rolls back the whole model transaction and returns false.
        /// </summary>
        private void CreateAnalyticalWindowsFromCurtainWalls()
        {
            string operationName = "Создание аналитических окон из витражей";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_Windows_Creation));

            Document document = Representation.Document;

            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows.ToString()}");

            Dictionary<ElementId, List<Room>> roomsMap = new Dictionary<ElementId, List<Room>>();

            IList<Element> walls;
            using (FilteredElementCollector collector = new FilteredElementCollector(document, ParentView.Id))
            {
                walls = collector.WhereElementIsNotElementType().OfClass(typeof(Wall)).ToElements();
            }

            SubTransaction trans = new SubTransaction(Representation.Document);
            trans.Start();

            List<ElementId> filter = new List<ElementId>();

            MassesAnalyticalModelWindow modelWindow = null;
            MassesAnalyticalModelWindowFrame modelWindowFrame = null;

            IEnumerator enumerator = walls.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Wall wall = (Wall)enumerator.Current;
                if (wall.CurtainGrid == null)
                    continue;

                Tuple<List<Room>, List<Room>> connectedRooms = CurtainWallUtils.GetConnectedRooms(wall, Revit.Utils.Configuration.CurtainWallPanelRelativeRoomSearchDistance);
                // Both room lists empty means the wall is skipped without any window being made.
                if (connectedRooms.Item1.Count == 0 && connectedRooms.Item2.Count == 0)
                {
                    filter.Add(wall.Id);
                    continue;
                }
                List<Room> rooms = new List<Room>();
                rooms.AddRange(connectedRooms.Item1);
                rooms.AddRange(connectedRooms.Item2);
                roomsMap.Add(wall.Id, rooms);

                Dictionary<ElementId, Dictionary<Face, List<Panel>>> sortedPanels = CurtainWallUtils.GetSortedPanels(wall, Revit.Utils.Configuration.CurtainWallPanelRelativeRoomSearchDistance);
                foreach (var cp in sortedPanels)
                {
                    foreach (var items in cp.Value)
                    {
                        AnalyticalCurtainGrid grid = new AnalyticalCurtainGrid(cp.Key, items.Key, items.Value);

                        Double dV = Revit.Utils.Configuration.CurtainWallPanelGroupAlgorithmParam_dV;
                        Double dU = Revit.Utils.Configuration.CurtainWallPanelGroupAlgorithmParam_dU;
                        Double dH = Revit.Utils.Configuration.CurtainWallPanelGroupAlgorithmParam_dH;
                        Double dW = Revit.Utils.Configuration.CurtainWallPanelGroupAlgorithmParam_dW;

                        // The first argument is null and grouping runs horizontally; the
                        // configured tolerances are passed in the order dW, dH, dU, dV.
                        grid.groupFullPanels(null, GroupDirection.GD_HORIZONTAL, dW, dH, dU, dV);
                        IEnumerator enumeratorunit = grid.getGroups().GetEnumerator();
                        while (enumeratorunit.MoveNext())
                        {
                            AnalyticalCurtainCellGroup item = (AnalyticalCurtainCellGroup)enumeratorunit.Current;
                            if (item != null)
                            {
                                modelWindow = new MassesAnalyticalModelWindow(wall, item, this);
                                if (modelWindow != null && modelWindow.IsValid)
                                {
                                    modelWindow.IsExternal = true;
                                    modelWindow.SetParameters();
                                    AddObject(modelWindow, group);
                                    // The frame is built from the wall and the window just added,
                                    // and only when that window is valid.
                                    modelWindowFrame = new MassesAnalyticalModelWindowFrame(wall, modelWindow, this);
                                    if (modelWindowFrame != null && modelWindowFrame.IsValid)
                                    {
                                        modelWindowFrame.IsExternal = true;
                                        modelWindowFrame.SetParameters();
                                        modelWindowFrame.UpdateEntity();
                                        AddObject(modelWindowFrame, group);
                                    }
                                    // The window's entity is updated after its frame has been
                                    // built.
                                    modelWindow.UpdateEntity();
                                }
                                else
                                {
                                    filter.Add(wall.Id);
                                }
                            }
                            else
                                filter.Add(wall.Id);
                        }
                    }
                }
            }
            // The group's entity is rewritten once, after all curtain-wall windows have been
            // added.
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();

            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Every mass family instance in the whole document becomes a shading object in the forms
        /// group, not only those in the parent view or in the shell map. A failure for one instance
        /// is logged with code 104.
        /// </summary>
        private void CreateAnalyticalShadingObjects()
        {
            string operationName = "Создание аналитических форм";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_Shading_Objects_Creation));

            Document document = Representation.Document;
            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Forms);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_Forms.ToString()}");

            SubTransaction trans = new SubTransaction(Representation.Document);
            trans.Start();

            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Mass).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    FamilyInstance shadingObject = enumerator.Current as FamilyInstance;
                    try
                    {
                        MassesAnalyticalShadingObject modelShadingObject = new MassesAnalyticalShadingObject(shadingObject, this);
                        if (modelShadingObject != null && modelShadingObject.IsValid)
                        {
                            modelShadingObject.SetParameters();
                            AddObject(modelShadingObject, group);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        Logger.Instance.Print(104, $"{StringConstants.L104_ShadingObjectCreationFailed}: ID: {shadingObject.Id}");
                    }
                }
            }

            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates one object for each key in the external shell map that resolves to an element
        /// with a category other than doors, windows and stairs. Each object receives the map's
        /// value for its key. Ids no longer in the document are logged with code 102 unless their
        /// value list is empty, in which case they are skipped without a message. This step runs
        /// after the intermediate regeneration.
        /// </summary>
        private void CreateAnalyticalExternallShellObjects()
        {
            MassesAnalyticalModelExternalShellObject modelElement = null;
            MassesModelParameters parameters = (MassesModelParameters)this.parameters_;
            
            string operationName = "Создание аналитических затеняющих объектов";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_External_Shell_Objects_Creation));

            Document document = this.Representation.Document;
            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_BuildingShells);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_BuildingShells.ToString()}");

            SubTransaction trans = new SubTransaction(document);
            trans.Start();
            foreach (var kv in parameters.ExternalShellObjectsMap)
            {
                var elementInDoc = document.GetElement(kv.Key);
                if (elementInDoc == null)
                {
                    // Missing elements with an empty list are skipped without logging.
                    if (kv.Value.Count == 0)
                        continue;
                    Logger.Instance.Print(102, $"{StringConstants.L102_ExternalShellObjectCreationFailed}: ID: {kv.Key}");
                    continue;
                }
                if (elementInDoc.Category == null)
                    continue;
                // Doors, windows and stairs are left to their own creation steps.
                if (elementInDoc.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_Doors) continue;
                if (elementInDoc.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_Windows) continue;
                if (elementInDoc.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_Stairs) continue;
                try
                {
                    // The map is read by the element's own id, which equals kv.Key.
                    modelElement = new MassesAnalyticalModelExternalShellObject(elementInDoc, this, parameters.ExternalShellObjectsMap[elementInDoc.Id]);
                    if (modelElement != null && modelElement.IsValid)
                    {
                        modelElement.SetParameters();
                        modelElement.UpdateEntity();
                        this.AddObject(modelElement, group);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    Logger.Instance.Print(102, $"{StringConstants.L102_ExternalShellObjectCreationFailed}: ID: {kv.Key}");
                }
            }
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates stair runs and landings in two passes over the whole document, limited to stairs
        /// in the external shell map. The first pass walks multistory stairs level by level and
        /// passes an identity transform. The second takes standalone stairs and passes a null
        /// transform. Run failures are logged with code 109, landing failures with code 110.
        /// </summary>
        private void CreateAnalyticalStairs()
        {
            MassesModelParameters parameters = (MassesModelParameters)parameters_;

            string operationName = "Создание аналитических лестниц";
            TimeAnalyzer.StartOperation(operationName);
            Logger.Instance.Print(string.Format(StringConstants.Message_Stairs_Creation));

            Document document = this.Representation.Document;
            var group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Stairs);
            if (group == null)
                Logger.Instance.Print(103, $"{StringConstants.L103_GroupNotFound}: id:{AnalyticalModelElementReferenceGroup.GroupType.AG_Stairs.ToString()}");

            SubTransaction trans = new SubTransaction(Representation.Document);
            trans.Start();

            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfClass(typeof(MultistoryStairs)).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    MultistoryStairs mst = (MultistoryStairs)enumerator.Current;
                    // Levels that do not resolve, or that have no stairs, are skipped.
                    foreach (ElementId levelId in mst.GetAllConnectedLevels())
                    {
                        Level curLevel = document.GetElement(levelId) as Level;
                        if (curLevel == null)
                            continue;
                        Stairs stairs = mst.GetStairsOnLevel(levelId);
                        if (stairs == null)
                            continue;
                        if (!parameters.ExternalShellObjectsMap.ContainsKey(stairs.Id))
                            continue;
                        List<Element> elements = new List<Element>();
                        foreach (ElementId id in stairs.GetStairsRuns())
                        {
                            Element el = document.GetElement(id);
                            if (el != null)
                                elements.Add(el);
                        }
                        foreach (ElementId id in stairs.GetStairsLandings())
                        {
                            Element el = document.GetElement(id);
                            if (el != null)
                                elements.Add(el);
                        }
                        // A translation by the zero vector is the identity transform.
                        Transform transform = Transform.CreateTranslation(new XYZ(0, 0, 0));
                        foreach (Element element in elements)
                        {
                            Type rt = typeof(StairsRun);
                            // Exact type checks: elements that are exactly neither StairsRun nor
                            // StairsLanding are ignored.
                            if (element.GetType() == rt)
                            {
                                MassesAnalyticalStairRun modelStairRun = null;
                                try
                                {
                                    modelStairRun = new MassesAnalyticalStairRun(element as StairsRun, this, transform);
                                    if (modelStairRun != null && modelStairRun.IsValid)
                                    {
                                        modelStairRun.IsExternal = true;
                                        modelStairRun.SetParameters();
                                        AddObject(modelStairRun, group);
                                    }
                                }
                                catch (Exception ec)
                                {
                                    Console.WriteLine(ec.Message);
                                    Logger.Instance.Print(109, $"{StringConstants.L109_RunCreationFailed}: ID: {element.Id}");
                                }
                            }
                            else
                            {
                                Type lt = typeof(StairsLanding);
                                if (element.GetType() == lt)
                                {
                                    MassesAnalyticalStairLanding modelStairLanding = null;
                                    try
                                    {
                                        modelStairLanding = new MassesAnalyticalStairLanding(element as StairsLanding, this, transform);
                                        if (modelStairLanding != null && modelStairLanding.IsValid)
                                        {
                                            modelStairLanding.IsExternal = true;
                                            modelStairLanding.SetParameters();
                                            AddObject(modelStairLanding, group);
                                        }
                                    }
                                    catch (Exception el)
                                    {
                                        Console.WriteLine(el.Message);
                                        Logger.Instance.Print(110, $"{StringConstants.L110_LandingCreationFailed}: ID: {element.Id}");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Stairs).ToElements().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Element element = enumerator.Current;
                    Type rt = typeof(Stairs);
                    // Exact Stairs type; other elements in the stairs category are ignored here.
                    if (element.GetType() == rt)
                    {
                        ElementId noMstId = ElementId.InvalidElementId;
                        // Stairs that belong to a multistory stairs are left to the first pass.
                        if ((element as Stairs).MultistoryStairsId != noMstId)
                            continue;
                        if (!parameters.ExternalShellObjectsMap.ContainsKey(element.Id))
                            continue;
                        var stairsRunsIds = (element as Stairs).GetStairsRuns();
                        foreach (ElementId id in stairsRunsIds)
                        {
                            var el = document.GetElement(id);
                            if (el != null)
                            {
                                MassesAnalyticalStairRun modelStairRun = null;
                                try
                                {
                                    modelStairRun = new MassesAnalyticalStairRun(el as StairsRun, this, null);
                                    if (modelStairRun != null && modelStairRun.IsValid)
                                    {
                                        modelStairRun.IsExternal = true;
                                        modelStairRun.SetParameters();
                                        AddObject(modelStairRun, group);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message);
                                    Logger.Instance.Print(109, $"{StringConstants.L109_RunCreationFailed}: ID: {id}");
                                }
                            }
                        }
                        var stairsLandingsIds = (element as Stairs).GetStairsLandings();
                        foreach (ElementId id in stairsLandingsIds)
                        {
                            var el = document.GetElement(id);
                            if (el != null)
                            {
                                MassesAnalyticalStairLanding modelStairLanding = null;
                                try
                                {
                                    modelStairLanding = new MassesAnalyticalStairLanding(el as StairsLanding, this, null);
                                    if (modelStairLanding != null && modelStairLanding.IsValid)
                                    {
                                        modelStairLanding.IsExternal = true;
                                        modelStairLanding.SetParameters();
                                        AddObject(modelStairLanding, group);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message);
                                    Logger.Instance.Print(110, $"{StringConstants.L110_LandingCreationFailed}: ID: {id}");
                                }
                            }
                        }
                    }
                }
            }
            // The group's entity is rewritten once, after both passes.
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
            trans.Commit();
            TimeAnalyzer.StopOperation(operationName);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Scans elements_ and returns the entries whose runtime type equals T exactly, so
        /// subclasses of T are left out. The cast through object lets any T compile. The result is
        /// a new list in dictionary enumeration order, empty when nothing matches.
        /// </summary>
        public List<T> Get<T>()
        {
            List<T> items = new List<T>();
            Type type = typeof(T);
            IEnumerator<KeyValuePair<ElementId, AnalyticalModelElementBase>> enumerator = elements_.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    KeyValuePair<ElementId, AnalyticalModelElementBase> current = enumerator.Current;
                    type = typeof(T);
                    if (current.Value.GetType() == type)
                        items.Add((T)((object)current.Value));
                }
                while (enumerator.MoveNext());
            }
            GC.KeepAlive(this);
            return items;
        }
        #endregion
    }
}
