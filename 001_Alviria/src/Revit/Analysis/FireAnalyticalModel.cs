/*
 * Builds and reloads a fire-analysis model: a dedicated 3D view whose DirectShape objects,
 * reference groups and levels stand for the rooms, doors, windows, stairs and other elements of a
 * parent Revit view. CreateModel creates that view and writes every FireModelParameters value into
 * it as a named property. The view constructor later reads those same keys back in InitParameters,
 * then rebuilds objects, levels and groups from the shapes and DataStorage elements that target
 * the view. CreateAnalyticalObjects runs the generation. It first caches per-type door and window
 * geometry, then, inside one Transaction, creates groups, materials, the property object, stairs,
 * doors and windows. Created objects are tracked in elements_ by DirectShape id and in _database,
 * and most join a group whose storage is rewritten after each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Alviria.Revit.Debug;
using Autodesk.Revit.DB.Structure;
using Alviria.Revit.Utils;
using Autodesk.Revit.DB.Architecture;
using Alviria.Revit.Services;

namespace Alviria.Revit.Analysis
{
  /// <summary>
  /// Adds the fire-specific state to the room-based analytical model: two single virtual objects,
  /// geometry caches and the elevation-to-level list. It also supplies the creation steps that fill
  /// the inherited collections elements_, groups_ and _database.
  /// </summary>
  public class FireAnalyticalModel : AnalyticalRoomBasedModel
  {    
    /// <summary>
    /// The single property object. It is set by CreatePropertyObject or, when reloading, by
    /// InitObjects when a stored shape of type AOT_PropertyObject is found, and stays null if
    /// neither happens.
    /// </summary>
    private FireAnalyticalPropertyObject modelPropertyElement_;
    /// <summary>
    /// The single crop box object. It is set by CreateCropBoxObject or by InitObjects when a stored
    /// AOT_CropBox shape is found, and stays null otherwise.
    /// </summary>
    private FireAnalyticalCropBoxObject modelCropBoxElement_;

    private List<string> errors_;

    /// <summary>
    /// Door leaf geometry cached per FamilySymbol id, so every instance of one door type shares the
    /// geometry computed from the first instance seen. The readers apply each instance's total
    /// transform and cast every entry to Solid, so only solids in family-local coordinates belong
    /// here.
    /// </summary>
    private Dictionary<ElementId, List<GeometryObject>> doorsGeometryMap_;
    /// <summary>
    /// Door frame geometry cached per door instance id, not per type. The readers use it exactly as
    /// stored, with no transform applied.
    /// </summary>
    private Dictionary<ElementId, List<GeometryObject>> doorFramesGeometryMap_;
    /// <summary>
    /// Window frame solids cached per FamilySymbol id. CreateWindowsGeometryMap stores them moved
    /// by the inverse of the first instance's total transform, and CreateAnalyticalWindows moves
    /// them back with each instance's own transform.
    /// </summary>
    private Dictionary<ElementId, List<GeometryObject>> windowsGeometryMap_;
    private Dictionary<ElementId, List<GeometryObject>> windowFramesGeometryMap_;

    /// <summary>
    /// Pairs of elevation and analytical level. InitLevels fills it from storage, and the room and
    /// stair steps extend it when no level of the right kind lies within
    /// Configuration.AnalyticalLevelTolerance. It stays unsorted until GetAnalyticalLevelsMap sorts
    /// it in place.
    /// </summary>
    private List<Tuple<double, AnalyticalModelLevel>> levelsMap_;
    /// <summary>
    /// Static type id of the fire model, value 200.
    /// </summary>
    public static int FIRE_ANALYTICAL_MODEL_TYPE_ID = 200;

    /// <summary>
    /// Reloads an existing model from its 3D view. All fields are set up before IsValid is checked,
    /// so an invalid view yields an object with default parameters and empty caches rather than
    /// null fields. The Init steps then run in a fixed order: stored parameters, shapes, levels and
    /// groups, each reading only what the view and the document's DataStorage elements already
    /// hold.
    /// </summary>
    public FireAnalyticalModel(View3D view) : base(view)
    {
      modelPropertyElement_ = null;
      modelCropBoxElement_ = null;

      errors_ = new List<string>();

      doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      doorFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      windowsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      windowFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();

      levelsMap_ = new List<Tuple<double, AnalyticalModelLevel>>();

      using(FireAnalyticalModel model = new FireAnalyticalModel())
      {
      }

      // Default parameters exist even when the early return below is taken, so GetParameters and
      // the direct casts elsewhere still find a FireModelParameters.
      parameters_ = new FireModelParameters();
      if (!IsValid())
        return;
      //перезаполняем парамтеры модели
      InitParameters(view);
      //создаем аналитику из существующей модели
      InitObjects(view);
      //создаем уровни из существующей модели
      InitLevels(view);
      //создаем группы из существующей модели
      InitGroups(view);
    }
    /// <summary>
    /// Creates an empty model with default parameters and no view. CreateModel uses it and then
    /// assigns parameters_, ParentView and Representation. Only this constructor appends the fire
    /// suffix to the inherited type string.
    /// </summary>
    public FireAnalyticalModel()
    {
      modelPropertyElement_ = null;
      modelCropBoxElement_ = null;

      errors_ = new List<string>();

      doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      doorFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      windowsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();
      windowFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();

      levelsMap_ = new List<Tuple<double, AnalyticalModelLevel>>();
      typeString_ += ".Fire";
      //инициализация параметров по умолчанию (если модель создается)
      parameters_ = new FireModelParameters();
    }
    /// <summary>
    /// Builds the crop box object with the given sizes and files it under the AG_CropBoxObjects
    /// subgroup. A missing group is only logged. The object is still registered and given phases
    /// through AddObject, but it gets no group membership, and group storage is rewritten only when
    /// that storage exists.
    /// </summary>
    public void CreateCropBoxObject(double width, double depth, double height)
    {
      AnalyticalModelElementReferenceGroup group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_CropBoxObjects);

      if (group == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_CropBoxObjects", StringConstants.L103_GroupNotFound));
      }

      // The field is overwritten on each call, so the getter always returns the crop box made
      // last.
      modelCropBoxElement_ = new FireAnalyticalCropBoxObject(this, width, depth, height);

      if (modelCropBoxElement_ != null && modelCropBoxElement_.IsValid)
      {
        AddObject(modelCropBoxElement_, group);
      }
      
      if(group != null && group.DataStorage != null)
      {
        group.UpdateEntity();
      }      
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Creates the model's property object inside the AG_PropertyObjects subgroup of the
    /// virtual-objects group and sets its comment. A missing subgroup is fatal here: it is logged
    /// and an exception is thrown, which CreateAnalyticalObjects catches to roll back the whole
    /// generation. This method therefore depends on CreateAnalyticalGroups having run first.
    /// </summary>
    public void CreatePropertyObject()
    {
      //ищем группу
      AnalyticalModelElementReferenceGroup group = null;
      // Only the direct subgroups of the virtual group are searched, and the first one of property
      // type wins.
      AnalyticalModelElementReferenceGroup virtualGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_VirtualObjects);
      if (virtualGroup != null && virtualGroup.IsValid)
      {
        foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> pair in virtualGroup.SubGroups)
        {
          if (pair.Value.AnalyticalType == AnalyticalModelElementReferenceGroup.GroupType.AG_PropertyObjects)
          {
            group = pair.Value;
            break;
          }
        }
      }

      Document doc = Representation.Document;

      //проходим по всем элементам в документе
      string sideString = string.Empty;

      // Scans every non-type element in the whole document, not just the parent view, and keeps
      // the comment of the first element whose text contains the substring "model".
      // String.Contains compares case-sensitively, so a comment reading "Model" does not match. If
      // nothing matches, sideString stays empty.
      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element element in col.WhereElementIsNotElementType().ToElements())
        {
          //смотрим комментарий элемента, если он содержит "model", то его значение добавляем в комментарии
          Parameter param = element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
          if (param != null && param.HasValue)
          {
            string str = param.AsString();
            if (str.Contains("model"))
            {
              sideString = param.AsString();
              break;
            }
          }
        }

      //добавить параметры
      MappingService mappingService = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();
      // The comment is set only when the mapping service is valid. If the classifier lookup for
      // "model" returns a negative index, the scanned comment is used. Otherwise the comment
      // becomes that classifier's properties string, with an underscore plus its code as suffix;
      // for example, a code K12 gives "_K12".
      if (group != null && group.IsValid)
      {
        modelPropertyElement_ = new FireAnalyticalPropertyObject(this);

        if (modelPropertyElement_ != null && modelPropertyElement_.IsValid)
        {
          if (mappingService.IsValid())
          {
            int attr2 = mappingService.GetClaccificatorCodeId("model");
            if (attr2 < 0) modelPropertyElement_.SetComment(sideString);
            else
            {
              string codeCmn = mappingService.GetCode(attr2);
              modelPropertyElement_.SetComment(mappingService.GetPropertiesStringById(attr2, "_" + codeCmn));
            }
          }

          // The object is registered and its group storage rewritten only when the object is
          // valid. An invalid object leaves modelPropertyElement_ set but keeps it out of
          // elements_ and the group.
          AddObject(modelPropertyElement_, group);
          //обновляем ExtensibleStorage
          group.UpdateEntity();
        }
        GC.KeepAlive(this);
      }
      else
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_Other", StringConstants.L103_GroupNotFound));
        throw new Exception(string.Format("L{0}; {1}", (int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_Other", StringConstants.L103_GroupNotFound)));
      }

    }
    /// <summary>
    /// Runs the whole generation and reports the outcome as a bool instead of throwing. The two
    /// geometry maps are built before the transaction starts, because they only read the document.
    /// Inside the transaction the order matters: groups must exist before the property object and
    /// the per-category steps look them up, and materials must exist before doors pick their
    /// standard material. Any exception is logged and yields false; if the transaction had started,
    /// everything it did is rolled back.
    /// </summary>
    public bool CreateAnalyticalObjects()
    {
      Transaction transaction = new Transaction(Representation.Document, StringConstants.Transaction_ModelCreation);

      FireModelParameters fireParams = (FireModelParameters)parameters_;

      Exception exception = null;

      try
      {
        CreateDoorsGeometryMap();
        CreateWindowsGeometryMap();

        // This outer Transaction is what allows the SubTransactions opened by the material, group,
        // stair, door and window steps to start. Revit refuses a SubTransaction when no
        // transaction is open.
        transaction.Start();

        CreateAnalyticalGroups();
        CreateAnalyticalMaterials();
        CreatePropertyObject();
        
        CreateAnalyticalStairs();
        CreateAnalyticalDoors();
        CreateAnalyticalWindows();

        TimeAnalyzer.StartOperation("Финальная регенерация документа");

        transaction.Commit();

        TimeAnalyzer.StopOperation("Финальная регенерация документа");

        // Hiding in other views and updating the hash sum run after the commit, outside the outer
        // transaction.
        HideAnalyticalObjectsInAnotherViews();

        UpdateHashSumm();
      }
      catch (Exception e)
      {
        exception = e;

        if (transaction.HasStarted())
          transaction.RollBack();

        Logger.Instance.Print(exception.Message);
        Logger.Instance.Print(exception.StackTrace);
        Console.WriteLine(exception.Message);

        GC.KeepAlive(this);

        return false;
      }

      return true;
    }
    /// <summary>
    /// Creates a new, empty model: a fresh 3D view named after the parameters, with each parameter
    /// value written into the view as a named property. It returns null only for a null document;
    /// if the view cannot be created, the model is returned without storage or properties. The keys
    /// written here are the ones InitParameters reads back, so a key added or renamed on one side
    /// must change on the other. CreateAnalyticalMaterials opens a SubTransaction, so the caller
    /// must already hold an open Transaction.
    /// </summary>
    public static FireAnalyticalModel CreateModel(Document document, FireModelParameters @params)
    {
      if (document == null)
      {
        return null;
      }

      AnalyticalModelMaterialManager.Init(document);

      FireAnalyticalModel model = new FireAnalyticalModel();

      model.parameters_ = @params;

      // ParentView is kept only when the id resolves to a View3D; otherwise it stays unset. The
      // geometry and door/window steps later build collectors on ParentView.Id and so depend on it
      // being set.
      Element parentView = document.GetElement(@params.ParentViewId);
      if (parentView != null && Common.IsInstance(parentView, typeof(View3D)))
      {
        model.ParentView = (View3D)parentView;
      }

      model.Representation = RevitViewUtils.CreateRevitView3D(document, @params.Name);

      //Запись параметров в представление
      if (model.Representation != null)
      {
        model.CreateEntity();
        model.CreateAnalyticalMaterials();

        bool unusualDoorsGeometry = @params.UnusualDoorsGeometry;
        model.SetBoolProperty("UnusualDoorsGeometry", unusualDoorsGeometry);
        bool unusualWindowsGeometry = @params.UnusualWindowsGeometry;
        model.SetBoolProperty("UnusualWindowsGeometry", unusualWindowsGeometry);
        bool includeWindows = @params.IncludeWindows;
        model.SetBoolProperty("IncludeWindows", includeWindows);
        bool ignoreUnplacedRooms = @params.IgnoreUnplacedRooms;
        model.SetBoolProperty("IgnoreUnplacedRooms", ignoreUnplacedRooms);
        bool ignoreUnboundedRooms = @params.IgnoreUnboundedRooms;
        model.SetBoolProperty("IgnoreUnboundedRooms", ignoreUnboundedRooms);
        double openingsTolerance = @params.OpeningsTolerance;
        model.SetDoubleProperty("OpeningsTolerance", openingsTolerance);
        double areaTolerance = @params.RoomsIntersectionAreaTolerance;
        model.SetDoubleProperty("RoomsIntersectionAreaTolerance", areaTolerance);
        double volumeTolerance = @params.RoomsIntersectionVolumeTolerance;
        model.SetDoubleProperty("RoomsIntersectionVolumeTolerance", volumeTolerance);
        double stairsTolerance = @params.StairsTolerance;
        model.SetDoubleProperty("StairsTolerance", stairsTolerance);
        int propertiesTypeId = @params.PropertiesTypeId;
        model.SetIntProperty("PropertiesTypeId", propertiesTypeId);
        int creationPhaseId = @params.CreationPhaseId;
        model.SetIntProperty("CreationPhaseId", creationPhaseId);
        int demolitionPhaseId = @params.DemolitionPhaseId;
        model.SetIntProperty("DemolitionPhaseId", demolitionPhaseId);
        string textMapping = @params.TextMapping;
        model.SetStringProperty("TextMapping", textMapping);
        // The enum is stored as its integer value, and ParentId as the raw integer of the element
        // id; InitParameters rebuilds the ElementId from that integer.
        AnalyticalModelTypes typeID = @params.TypeId;
        model.SetIntProperty("TypeId", (int)typeID);
        int parentId = @params.ParentViewId.IntegerValue;
        model.SetIntProperty("ParentId", parentId);
        int subType = @params.SubTypeId;
        model.SetIntProperty("SubTypeId", subType);
        string name = @params.Name;
        model.SetStringProperty("Name", name);
        string createdBy = @params.CreatedBy;
        model.SetStringProperty("CreatedBy", createdBy);
        // The creation time is stored as DateTime.Now formatted with the current culture, so the
        // stored text depends on the machine's regional settings.
        DateTime now = DateTime.Now;
        string dateTime = now.ToString();
        model.SetStringProperty("CreationDateTime", dateTime);
        // The calculation parameters type is stored as an int and cast back to the enum in
        // InitParameters.
        int claccificatorType = (int)@params.CalculationParametersType;
        model.SetIntProperty("CalculationParametersType", claccificatorType);

        // The mapping text stored under the TextMapping name is parsed into the shared
        // MappingDictionary before InitMapping runs.
        MappingDictionary.Parse(MappingManager.GetDictionary(document, @params.TextMapping));

        model.InitMapping();
      }
      return model;
    }
    /// <summary>
    /// Returns null rather than throwing when parameters_ holds another parameter type. The
    /// internal steps instead cast parameters_ directly and would throw in that case.
    /// </summary>
    public FireModelParameters GetParameters()
    {
      Type fpType = typeof(FireModelParameters);
      return Common.IsInstance(parameters_, fpType) ? (FireModelParameters)parameters_ : null;
    }
    /// <summary>
    /// Builds the name from constants only: the fire prefix followed by the model code in
    /// parentheses. localeCode has no effect on the result.
    /// </summary>
    public override string GetTypeName(string localeCode)
    {
      string name = string.Format("{0}({1})", StringConstants.FireModelNamePrefix, StringConstants.EvacuationPlaningLightingModelCode);
      GC.KeepAlive(this);
      return name;
    }
    /// <summary>
    /// Registration used when reloading shapes. The object must be valid, and an id already present
    /// in elements_ is skipped silently, so repeating the call is harmless. Unlike the two-argument
    /// overload, this one sets no group membership and no phase parameters.
    /// </summary>
    public void AddObject(AnalyticalModelElementBase @object)
    {
      if (@object != null && @object.IsValid)
      {
        if (!elements_.ContainsKey(@object.DirectShape.Id))
        {
          elements_.Add(@object.DirectShape.Id, @object);
          _database.Add(@object);
        }
      }
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Registration used during creation. It has no duplicate check, so elements_.Add throws
    /// ArgumentException if an object with the same DirectShape id is already registered. A null
    /// group, or one without storage, is allowed and only skips membership. The cast to
    /// FireModelParameters throws if parameters_ holds another type.
    /// </summary>
    public void AddObject(AnalyticalModelElementBase @object, AnalyticalModelElementReferenceGroup group) 
    {
      FireModelParameters fireParams = (FireModelParameters)parameters_;

      if (@object != null && @object.IsValid)
      {
        _database.Add(@object);

        elements_.Add(@object.DirectShape.Id, @object);

        if (group != null && group.DataStorage != null)
        {
          group.Add(@object);
        }

        //фаза создания, фаза уничтожения
        @object.SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(fireParams.CreationPhaseId));
        // The creation phase is always set. The demolition phase is set only when
        // DemolitionPhaseId is not -1, so -1 means the object has no demolition phase.
        if (fireParams.DemolitionPhaseId != -1)
        {
          @object.SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(fireParams.DemolitionPhaseId));
        }
      }
      GC.KeepAlive(this);
    }

    public FireAnalyticalPropertyObject GetModelPropertyElement() { return modelPropertyElement_; }
    public FireAnalyticalCropBoxObject GetModelCropBoxElement() { return modelCropBoxElement_; }
    /// <summary>
    /// Each typed getter runs a full scan of elements_ through Get&lt;T&gt; and returns a new list,
    /// so inside loops it is cheaper to call once and reuse the result.
    /// </summary>
    public List<FireAnalyticalModelDoor> GetAnalyticalDoors() { return Get<FireAnalyticalModelDoor>(); }
    public List<FireAnalyticalModelDoorFrame> GetAnalyticalDoorFrames() { return Get<FireAnalyticalModelDoorFrame>(); }
    public List<FireAnalyticalModelWindow> GetAnalyticalWindows() { return Get<FireAnalyticalModelWindow>(); }
    public List<FireAnalyticalModelWindowFrame> GetAnalyticalWindowFrames() { return Get<FireAnalyticalModelWindowFrame>(); }
    public List<FireAnalyticalModelRoom> GetAnalyticalRooms() { return Get<FireAnalyticalModelRoom>(); }
    public List<FireAnalyticalRailing> GetAnalyticalRailings() { return Get<FireAnalyticalRailing>(); }
    public List<FireAnalyticalModelRoomShell> GetAnalyticalRoomShells() { return Get<FireAnalyticalModelRoomShell>(); }
    public List<FireAnalyticalModelRoomCeiling> GetAnalyticalRoomCeilings() { return Get<FireAnalyticalModelRoomCeiling>(); }
    public List<FireAnalyticalOpening> GetAnalyticalOpenings() { return Get<FireAnalyticalOpening>(); }
    public List<FireAnalyticalStairRun> GetAnalyticalStairRuns() { return Get<FireAnalyticalStairRun>(); }
    public List<FireAnalyticalStairLanding> GetAnalyticalStairLandings() { return Get<FireAnalyticalStairLanding>(); }
    public List<FireAnalyticalRoomsDivider> GetAnalyticalRoomDividers() { return Get<FireAnalyticalRoomsDivider>(); }

    /// <summary>
    /// Sorts levelsMap_ in place on every call and returns the field itself, not a copy, so callers
    /// see the model's own list and any change they make to it.
    /// </summary>
    public List<Tuple<double, AnalyticalModelLevel>> GetAnalyticalLevelsMap() 
    {
      levelsMap_.Sort(new CompareByElevation());
      GC.KeepAlive(this);
      return levelsMap_;
    }

    /// <summary>
    /// Replaces parameters_ with a fresh object filled from the view's stored properties. Each
    /// bool, double and int read uses .Value, so a property that was never written throws
    /// InvalidOperationException. A view created through CreateModel has all of them. InitMapping
    /// runs last because it reads TextMapping from the new parameters.
    /// </summary>
    private void InitParameters(View3D view)
    {
      parameters_ = new FireModelParameters();
      FireModelParameters parametersLocal = (FireModelParameters)parameters_;

      parametersLocal.UnusualDoorsGeometry = GetBoolProperty("UnusualDoorsGeometry").Value;
      parametersLocal.UnusualWindowsGeometry = GetBoolProperty("UnusualWindowsGeometry").Value;
      parametersLocal.IncludeWindows = GetBoolProperty("IncludeWindows").Value;
      parametersLocal.IgnoreUnplacedRooms = GetBoolProperty("IgnoreUnplacedRooms").Value;
      parametersLocal.IgnoreUnboundedRooms = GetBoolProperty("IgnoreUnboundedRooms").Value;
      parametersLocal.OpeningsTolerance = GetDoubleProperty("OpeningsTolerance").Value;
      parametersLocal.RoomsIntersectionAreaTolerance = GetDoubleProperty("RoomsIntersectionAreaTolerance").Value;
      parametersLocal.RoomsIntersectionVolumeTolerance = GetDoubleProperty("RoomsIntersectionVolumeTolerance").Value;
      parametersLocal.StairsTolerance = GetDoubleProperty("StairsTolerance").Value;
      parametersLocal.PropertiesTypeId = GetIntProperty("PropertiesTypeId").Value;
      parametersLocal.CreationPhaseId = GetIntProperty("CreationPhaseId").Value;
      parametersLocal.DemolitionPhaseId = GetIntProperty("DemolitionPhaseId").Value;
      // ParentId was stored as an integer and is turned back into an ElementId here.
      parametersLocal.ParentViewId = new ElementId(GetIntProperty("ParentId").Value);
      parametersLocal.SubTypeId = GetIntProperty("SubTypeId").Value;
      parametersLocal.CreatedBy = GetStringProperty("CreatedBy");
      parametersLocal.TextMapping = GetStringProperty("TextMapping");
      parametersLocal.Name = GetStringProperty("Name");
      parametersLocal.CreationDatetime = GetStringProperty("CreationDateTime");
      parametersLocal.CalculationParametersType = (CalculationParametersType)GetIntProperty("CalculationParametersType").Value;
      InitMapping();
    }
    /// <summary>
    /// Wraps each shape that AnalyticalShapes reports for the view in the fire class matching its
    /// stored type, and also fills the property and crop box fields. A type not handled by the
    /// switch leaves o null, which AddObject ignores. The single-argument AddObject also skips ids
    /// that are already registered.
    /// </summary>
    private void InitObjects(View3D view)
    {
      foreach (var (ds, type) in AnalyticalShapes(view))
        {
          AnalyticalModelElementBase o = null;
          switch (type)
          {
            case AnalyticalObjectType.AOT_Room: o = new FireAnalyticalModelRoom(ds, this); break;
            case AnalyticalObjectType.AOT_RoomShell: o = new FireAnalyticalModelRoomShell(ds, this); break;
            case AnalyticalObjectType.AOT_RoomCeiling: o = new FireAnalyticalModelRoomCeiling(ds, this); break;
            case AnalyticalObjectType.AOT_Door: o = new FireAnalyticalModelDoor(ds, this); break;
            case AnalyticalObjectType.AOT_DoorFrame: o = new FireAnalyticalModelDoorFrame(ds, this); break;
            case AnalyticalObjectType.AOT_Window: o = new FireAnalyticalModelWindow(ds, this); break;
            case AnalyticalObjectType.AOT_WindowFrame: o = new FireAnalyticalModelWindowFrame(ds, this); break;
            case AnalyticalObjectType.AOT_Opening: o = new FireAnalyticalOpening(ds, this); break;
            case AnalyticalObjectType.AOT_StairsRun: o = new FireAnalyticalStairRun(ds, this); break;
            case AnalyticalObjectType.AOT_StairsLanding: o = new FireAnalyticalStairLanding(ds, this); break;
            case AnalyticalObjectType.AOT_RoomDivider: o = new FireAnalyticalRoomsDivider(ds, this); break;
            case AnalyticalObjectType.AOT_Railing: o = new FireAnalyticalRailing(ds, this); break;
            case AnalyticalObjectType.AOT_ShadingObject: o = new FireAnalyticalShadingObject(ds, this); break;
            case AnalyticalObjectType.AOT_PropertyObject: o = modelPropertyElement_ = new FireAnalyticalPropertyObject(ds, this); break;
            case AnalyticalObjectType.AOT_CropBox: o = modelCropBoxElement_ = new FireAnalyticalCropBoxObject(ds, this); break;
          }
          AddObject(o);
        }
      GC.KeepAlive(this);
    }
    // Loads the model's mapping dictionary (stored in the document under TextMapping) into MappingDictionary.
    private void InitMapping()
    {
      string content = Representation != null ? MappingManager.GetDictionary(Representation.Document, parameters_.TextMapping ?? string.Empty) : string.Empty;
      if (!string.IsNullOrEmpty(content))
        MappingDictionary.Parse(content);
    }
    /// <summary>
    /// Rebuilds levelsMap_ from every DataStorage in the document whose TargetView property equals
    /// this model's id. Storages without that property, or tied to other views, are skipped, and a
    /// level whose Init fails is dropped. The list is left unsorted.
    /// </summary>
    private void InitLevels(View3D view)
    {
      using (FilteredElementCollector col = new FilteredElementCollector(view.Document))
        foreach (Element element in col.OfClass(typeof(DataStorage)).WhereElementIsNotElementType().ToElements())
        {
          DataStorage entity = (DataStorage)element;

          //проверяем, что данное хранилище связанно именно с данным видом
          int? targetView = AnalyticalModelLevel.GetIntProperty(entity, "TargetView");
          if (!targetView.HasValue || targetView.Value != Id.IntegerValue)
            continue;

          AnalyticalModelLevel level = new AnalyticalModelLevel(this);

          if (level.Init(entity))
          {
            levelsMap_.Add(Tuple.Create(level.Elevation, level));
          }
        }

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Restores only top-level groups. A storage must target this model's representation and have a
    /// GroupId equal to the invalid element id. CreateAnalyticalGroup sets a child group's GroupId
    /// to its parent's storage id, so child storages fail this test and are not put into groups_
    /// here.
    /// </summary>
    private void InitGroups(View3D view)
    {
      using (FilteredElementCollector col = new FilteredElementCollector(view.Document))
      {
        foreach (Element element in col.OfClass(typeof(DataStorage)).WhereElementIsNotElementType().ToElements())
        {
          DataStorage entity = (DataStorage)element;

          //проверяем, что данное хранилище связанно именно с данным видом
          int? targetView = AnalyticalModelElementReferenceGroup.GetIntProperty(entity, "TargetView");
          if (!targetView.HasValue || targetView.Value != Representation.Id.IntegerValue)
            continue;

          int? groupId = AnalyticalModelElementReferenceGroup.GetIntProperty(entity, "GroupId");
          if (!groupId.HasValue || groupId.Value != ElementId.InvalidElementId.IntegerValue)
            continue;

          AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(this);

          if (group.Init(entity))
          {
            groups_.Add(entity.Id, group);

            _database.Add(group);
          }
        }
      }
      GC.KeepAlive(this);              
    }

    /// <summary>
    /// Fills the door leaf cache per door type and the door frame cache per door instance. It
    /// covers doors visible in ParentView plus door subcomponents of windows visible there. A door
    /// that appears in both lists is computed once, thanks to the ContainsKey checks. Empty
    /// geometry is not cached, so a type that yields nothing is retried for every later instance. A
    /// failure is logged with the instance id and the loop continues.
    /// </summary>
    private void CreateDoorsGeometryMap() 
    {
      FamilyInstance door = null;

      IList<Element> doors = null;
      // The view-scoped collector returns only doors visible in ParentView. ToElements gives a
      // list that is extended below with window subcomponents.
      using (FilteredElementCollector col = new FilteredElementCollector(Representation.Document, ParentView.Id))
      {
        doors = col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements();
      }

      //двери, входящие в состав окон
      using (FilteredElementCollector col = new FilteredElementCollector(Representation.Document, ParentView.Id))
        foreach (Element elementIter in col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements())
        {
          foreach (ElementId id in ((FamilyInstance)elementIter).GetSubComponentIds())
          {
            Element subComponent = Representation.Document.GetElement(id);
            // Only exact FamilyInstance objects in the Doors category are taken, and the category
            // is checked for null first.
            if (subComponent != null && subComponent.GetType() == typeof(FamilyInstance) && subComponent.Category != null && subComponent.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
            {
              doors.Add(subComponent);
            }
          }
        }

      foreach (Element elementIter in doors)
      { 
        door = ((FamilyInstance)elementIter);

        FamilySymbol doorType = door.Symbol;

        //Проверим есть ли такой тип
        if (!doorsGeometryMap_.ContainsKey(doorType.Id))
        {
          try
          {
            // The leaf geometry of the first instance of each type is reused for every other
            // instance of that type.
            List<GeometryObject> geometry = AnalyticalDoor.CreateAnalyticalGeometry2(door, (int)parameters_.TypeId);
            if (geometry.Count > 0)
            {
              doorsGeometryMap_.Add(doorType.Id, geometry);
            }
          }
          catch (Exception e)
          {
            Console.WriteLine(e.Message);
            Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L106_DoorGeometryCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L106_DoorGeometryCreationFailed, door.Id));
          }
        }

        //Проверим есть ли такой тип
        if (!doorFramesGeometryMap_.ContainsKey(door.Id))
        {
          try
          {
            // Frame geometry is computed per instance, so two doors of the same type each get
            // their own entry.
            List<GeometryObject> geometry = AnalyticalDoorFrame.CreateAnalyticalGeometry2(door, (int)parameters_.TypeId);
            if (geometry.Count > 0)
            {
              doorFramesGeometryMap_.Add(door.Id, geometry);
            }
          }
          catch (Exception e)
          {
            Console.WriteLine(e.Message);
            Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L106_DoorGeometryCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L106_DoorGeometryCreationFailed, door.Id));
          }
        }

      }
      GC.KeepAlive(this); 
    }
    /// <summary>
    /// Caches one window frame solid per window type for windows in ParentView. It then goes
    /// through all windows in the document and caches door and door-frame geometry for their door
    /// subcomponents. For that door geometry it passes 200, the value of
    /// FIRE_ANALYTICAL_MODEL_TYPE_ID, as the type id. Failures on a subcomponent are logged with
    /// its id and skipped.
    /// </summary>
    private void CreateWindowsGeometryMap() 
    {
      FamilyInstance window = null;

      using (FilteredElementCollector col = new FilteredElementCollector(Representation.Document, ParentView.Id))
        foreach (Element elementIter in col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements())
        {
          window = ((FamilyInstance)elementIter);

          FamilySymbol windowType = window.Symbol;
          // The ternary skips the frame calculation when the type is already cached. A null frame
          // leaves the type uncached, so the next instance of that type is tried.
          Solid frame = windowsGeometryMap_.ContainsKey(windowType.Id) ? null : AnalyticalGeometryUtils.GetFamilyInstanceFrame(window);
          // Applying the inverse total transform moves the solid into the family's local
          // coordinates. For example, for an instance moved 10 units along X the stored solid is
          // shifted back by 10, and CreateAnalyticalWindows shifts it forward again with each
          // instance's own transform.
          if (frame != null)
            windowsGeometryMap_.Add(windowType.Id, new List<GeometryObject> { SolidUtils.CreateTransformed(frame, window.GetTotalTransform().Inverse) });
        }

      // This collector has no view filter, so door subcomponents of windows outside ParentView are
      // cached too.
      using (FilteredElementCollector col = new FilteredElementCollector(Representation.Document))
        foreach (Element elementIter in col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements())
        { 
          FamilyInstance famInst = (FamilyInstance)elementIter;
          ICollection<ElementId> subComponentIds = famInst.GetSubComponentIds();
          if (subComponentIds.Count <= 0)
            continue;

          foreach (ElementId id in subComponentIds)
          {
            Element subcomponent = Representation.Document.GetElement(id);
            // Subcomponents that are not door family instances are skipped. From here on, the
            // window variable holds the door subcomponent.
            if (!Common.IsInstance(subcomponent, typeof(FamilyInstance)) || subcomponent.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Doors)
            {
              continue;
            }
            window = (FamilyInstance)subcomponent;
            FamilySymbol windowType = window.Symbol;

            //Проверим есть ли такой тип
            if (!doorsGeometryMap_.ContainsKey(windowType.Id))
            {
              try
              {
                List<GeometryObject> geometry = AnalyticalDoor.CreateAnalyticalGeometry2(window, 200);
                if (geometry.Count > 0)
                {
                  doorsGeometryMap_.Add(windowType.Id, geometry);
                }
              }
              catch (Exception e)
              {
                Console.WriteLine(e.Message);
                Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L106_DoorGeometryCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L106_DoorGeometryCreationFailed, window.Id));
              }
            }

            //Проверим есть ли такой тип
            if (!doorFramesGeometryMap_.ContainsKey(window.Id))
            {
              try
              {
                List<GeometryObject> geometry = AnalyticalDoorFrame.CreateAnalyticalGeometry2(window, 200);

                if (geometry.Count > 0)
                {
                  doorFramesGeometryMap_.Add(window.Id, geometry);
                }
              }
              catch (Exception e)
              {
                Console.WriteLine(e.Message);
                Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L106_DoorGeometryCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L106_DoorGeometryCreationFailed, window.Id));
              }
            }
          }
        }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Turns each top-level door visible in ParentView into an analytical door and door frame from
    /// the caches, inside its own SubTransaction. Doors nested in windows are skipped because
    /// CreateAnalyticalWindows builds them. A door whose type has no cached leaf gets no analytical
    /// door, and one with no cached frame gets no frame. Each door has its own try, so one failure
    /// is logged with its id and the rest continue.
    /// </summary>
    private void CreateAnalyticalDoors()
    {
      FireAnalyticalModelDoor door = null;
      FireAnalyticalModelDoorFrame frame = null;

      FireModelParameters fireParams = (FireModelParameters)parameters_;

      string mes = "Создание аналитических дверей";
      TimeAnalyzer.StartOperation(mes);

      Logger.Instance.Print(string.Format(StringConstants.Message_Doors_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup externalDoorsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalDoors);
      if (externalDoorsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_ExternalDoors", StringConstants.L103_GroupNotFound));
      }

      AnalyticalModelElementReferenceGroup internalDoorsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_InternalDoors);
      if (internalDoorsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_InternalDoors", StringConstants.L103_GroupNotFound));
      }

      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      MappingService mappingService = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();

      //получаем стандартные материалы для экстренной эвакуации
      AnalyticalModelMaterial standardDoorMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)fireParams.TypeId + (int)AnalyticalObjectType.AOT_Door);
      AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)fireParams.TypeId + (int)AnalyticalObjectType.AOT_DoorFrame);

      using (FilteredElementCollector col = new FilteredElementCollector(doc, ParentView.Id))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements())
        {
          FamilyInstance instance = (FamilyInstance)iter;

          //Сабкомпонент не обрабатываем
          if (instance.SuperComponent != null)
            continue;

          try
          {
            door = null;
            frame = null;

            bool external = true;

            //Create door
            FamilySymbol familySymbol = instance.Symbol;

            //Получим геометрию двери
            if (doorsGeometryMap_.ContainsKey(familySymbol.Id))
            {
              List<GeometryObject> geometryList = new List<GeometryObject>();

              // The foreach casts each cached entry to Solid, so a non-solid entry throws and only
              // this door is lost. Each solid is moved from family coordinates into model
              // coordinates with this instance's transform.
              foreach (Solid solid in doorsGeometryMap_[familySymbol.Id])
              {
                Solid s = SolidUtils.CreateTransformed(solid, instance.GetTotalTransform());

                foreach (Face f in s.Faces)
                {
                  if (Common.IsInstance(f, typeof(PlanarFace)))
                  {
                    // Only planar faces whose normal almost equals the instance's facing
                    // orientation are kept. This gives the faces on the facing side instead of the
                    // whole leaf.
                    if (((PlanarFace)f).FaceNormal.IsAlmostEqualTo(instance.FacingOrientation))
                    {
                      ElementId materialId = standardDoorMaterial != null ? standardDoorMaterial.Material.Id : ElementId.InvalidElementId;
                      geometryList.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(f, materialId, false));
                    }
                  }
                }
              }

              door = new FireAnalyticalModelDoor(instance, this, geometryList);

              if (door != null && door.IsValid)
              {
                door.IsExternal = external;
                door.SetParameters();

                AnalyticalModelElementReferenceGroup group = null;

                if (external)
                {
                  group = externalDoorsGroup;
                }
                else
                {
                  group = internalDoorsGroup;
                }

                // The group is chosen from the external flag; a null group still lets the door be
                // registered and given phases.
                AddObject(door, group);
              }
            }

            //Получим геометрию дверной коробки
            if (doorFramesGeometryMap_.ContainsKey(instance.Id))
            {
              // The frame is linked to the door only when the door was created and is valid;
              // otherwise it is built with a null door.
              FireAnalyticalModelDoor analyticalDoor = (door != null && door.IsValid ? door : null);

              frame = new FireAnalyticalModelDoorFrame(instance, analyticalDoor, doorFramesGeometryMap_[instance.Id], this);

              if (frame != null && frame.IsValid)
              {
                // When the frame's comment matches a classifier code, the comment is replaced by
                // that classifier's properties string with an underscore and code suffix.
                // Otherwise it stays unchanged.
                if (mappingService.IsValid())
                {
                  int claccificatorCodeIndex = mappingService.GetClaccificatorCodeId(frame.GetComment());
                  if (claccificatorCodeIndex >= 0)
                  {
                    string codeCmn = mappingService.GetCode(claccificatorCodeIndex);
                    frame.SetComment(mappingService.GetPropertiesStringById(claccificatorCodeIndex, "_" + codeCmn));
                  }
                }
                frame.IsExternal = external;
                frame.SetParameters();

                frame.UpdateEntity();

                AnalyticalModelElementReferenceGroup group = null;

                if (external)
                {
                  group = externalDoorsGroup;
                }
                else
                {
                  group = internalDoorsGroup;
                }

                AddObject(frame, group);
              }
            }

            // The door's entity is written only after its frame has been created, and the frame's
            // entity is written again after it joins its group.
            if (door != null && door.IsValid)
              door.UpdateEntity();

            if (frame != null && frame.IsValid)
              frame.UpdateEntity();
          }
          catch (Exception e)
          {
            Console.WriteLine(e.Message);
            Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L105_DoorCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L105_DoorCreationFailed, instance.Id));
          }
        }

      // Each group's storage is rewritten once after the loop, so it records every member added
      // above.
      if (externalDoorsGroup != null && externalDoorsGroup.DataStorage != null)
        externalDoorsGroup.UpdateEntity();

      if (internalDoorsGroup != null && internalDoorsGroup.DataStorage != null)
        internalDoorsGroup.UpdateEntity();

      //подтверждаем транзакцию
      tr.Commit();

      TimeAnalyzer.StopOperation(mes);

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Does nothing unless IncludeWindows is set. Otherwise, inside one SubTransaction, it builds
    /// for each top-level window in ParentView an analytical window from the cached frame faces and
    /// a window frame. It also builds analytical doors and frames for any door subcomponents. It
    /// then turns every rectangular wall opening in the document into a window frame. Windows and
    /// their nested doors have separate try blocks, so a failing nested door does not discard the
    /// window already built.
    /// </summary>
    private void CreateAnalyticalWindows()
    {
      FireModelParameters fireParams = (FireModelParameters)parameters_;

      if (!fireParams.IncludeWindows)
      {
        GC.KeepAlive(this);
        return;
      }

      string mes = "Создание аналитических окон";
      TimeAnalyzer.StartOperation(mes);

      Logger.Instance.Print(string.Format(StringConstants.Message_Doors_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup externalGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows);
      if (externalGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_ExternalDoors", StringConstants.L103_GroupNotFound));
      }

      AnalyticalModelElementReferenceGroup internalGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_InternalWindows);
      if (internalGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_InternalDoors", StringConstants.L103_GroupNotFound));
      }

      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      AnalyticalModelMaterial standardDoorMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)fireParams.TypeId + (int)AnalyticalObjectType.AOT_Window);
      AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, 8);

      using (FilteredElementCollector col = new FilteredElementCollector(doc, ParentView.Id))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements())
        {
          FamilyInstance window = (FamilyInstance)iter;

          //Сабкомпонент не обрабатываем
          if (window.SuperComponent != null)
            continue;

          try
          {
            FireAnalyticalModelWindow analyticalWindow = null;
            //Create door
            bool external = true;

            FamilySymbol familySymbol = window.Symbol;

            //Получим геометрию окна
            if (windowsGeometryMap_.ContainsKey(familySymbol.Id))
            {
              
              List<GeometryObject> geometryList = new List<GeometryObject>();

              // The cached type solid is moved to this instance's placement before its faces are
              // filtered, reversing the inverse transform applied when caching.
              foreach (Solid solid in windowsGeometryMap_[familySymbol.Id])
              {
                Solid s = SolidUtils.CreateTransformed(solid, window.GetTotalTransform());

                foreach (Face f in s.Faces)
                {
                  if (Common.IsInstance(f, typeof(PlanarFace)))
                  {
                    if (((PlanarFace)f).FaceNormal.IsAlmostEqualTo(window.FacingOrientation))
                    {
                      geometryList.Add(f); // the window makes its own shape from its glass faces
                    }
                  }
                }
              }


              analyticalWindow = new FireAnalyticalModelWindow(window, geometryList, this);

              if (analyticalWindow != null && analyticalWindow.IsValid)
              {
                analyticalWindow.IsExternal = external;
                analyticalWindow.SetParameters();

                AnalyticalModelElementReferenceGroup group = null;

                if (external)
                {
                  group = externalGroup;
                }
                else
                {
                  group = internalGroup;
                }

                AddObject(analyticalWindow, group);
              }
            }

            // A window frame is attempted for every window, whether or not its type has cached
            // geometry.
            FireAnalyticalModelWindowFrame frame = new FireAnalyticalModelWindowFrame(window, this);

            if (frame != null && frame.IsValid)
            {
              frame.IsExternal = external;
              frame.SetParameters();
              frame.UpdateEntity();

              AnalyticalModelElementReferenceGroup group = null;

              if (external)
              {
                group = externalGroup;
              }
              else
              {
                group = internalGroup;
              }

              AddObject(frame, group);             
            }

            if (analyticalWindow != null && analyticalWindow.IsValid)
              analyticalWindow.UpdateEntity();

            if (frame != null && frame.IsValid)
              frame.UpdateEntity();

            //Проверка есть ли в окне двери
            try
            {
              // Door subcomponents are processed in an inner try. A failure here is logged with
              // the window id without undoing the window and frame created above.
              foreach (ElementId id in window.GetSubComponentIds())
              {
                Element subcomponent = Representation.Document.GetElement(id);
                if (subcomponent == null || subcomponent.GetType() != typeof(FamilyInstance) || subcomponent.Category == null || subcomponent.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Doors)
                {
                  continue;
                }

                // The door groups are looked up again for each door subcomponent, and a missing
                // group is logged each time.
                AnalyticalModelElementReferenceGroup externalDoorsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalDoors);
                if (externalDoorsGroup == null)
                {
                  Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_ExternalDoors", StringConstants.L103_GroupNotFound));
                }

                AnalyticalModelElementReferenceGroup internalDoorsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_InternalDoors);
                if (internalDoorsGroup == null)
                {
                  Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_InternalDoors", StringConstants.L103_GroupNotFound));
                }

                //Создадим дверь
                AnalyticalModelMaterial standardDoorAnalyticalMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)fireParams.TypeId + (int)AnalyticalObjectType.AOT_Door);
                AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)fireParams.TypeId + (int)AnalyticalObjectType.AOT_DoorFrame);

                FamilyInstance door = (FamilyInstance)subcomponent;

                FamilySymbol doorType = door.Symbol;

                FireAnalyticalModelDoor analyticalDoor = null;
                FireAnalyticalModelDoorFrame analyticalDoorFrame = null;

                //Получим геометрию двери
                if (doorsGeometryMap_.ContainsKey(doorType.Id))
                {
                  List<GeometryObject> geometryList = new List<GeometryObject>();

                  foreach (Solid solid in doorsGeometryMap_[doorType.Id])
                  {
                    Solid s = SolidUtils.CreateTransformed(solid, door.GetTotalTransform());

                    foreach (Face f in s.Faces)
                    {
                      if (Common.IsInstance(f, typeof(PlanarFace)))
                      {
                        if (((PlanarFace)f).FaceNormal.IsAlmostEqualTo(door.FacingOrientation))
                        {
                          ElementId materialId = standardDoorAnalyticalMaterial != null ? standardDoorAnalyticalMaterial.Material.Id : ElementId.InvalidElementId;

                          geometryList.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(f, materialId, false));
                        }
                      }
                    }
                  }

                  analyticalDoor = new FireAnalyticalModelDoor(door, this, geometryList);

                  if (analyticalDoor != null && analyticalDoor.IsValid)
                  {
                    // Nested doors are always marked internal and go to the internal doors group.
                    // They take over the connected room ids of the surrounding window frame.
                    analyticalDoor.IsExternal = false;
                    analyticalDoor.SetParameters();

                    analyticalDoor.ConnectedRevitRoomIds.AddRange(frame.ConnectedRevitRoomIds);

                    AddObject(analyticalDoor, internalDoorsGroup);
                  }
                }

                //Получим геометрию дверной коробки
                if (doorFramesGeometryMap_.ContainsKey(door.Id))
                {
                  // The nested door frame comes from the per-instance frame cache that either
                  // geometry-map step may have filled. It is linked to the nested door only when
                  // that door is valid.
                  analyticalDoorFrame = new FireAnalyticalModelDoorFrame(door, (analyticalDoor != null && analyticalDoor.IsValid) ? analyticalDoor : null, doorFramesGeometryMap_[door.Id], this);

                  if (analyticalDoorFrame != null && analyticalDoorFrame.IsValid)
                  {
                    analyticalDoorFrame.IsExternal = false;
                    analyticalDoorFrame.SetParameters();

                    analyticalDoorFrame.UpdateEntity();

                    analyticalDoorFrame.ConnectedRevitRoomIds.AddRange(frame.ConnectedRevitRoomIds);

                    AddObject(analyticalDoorFrame, internalDoorsGroup);
                  }
                }

                if (analyticalDoor != null && analyticalDoor.IsValid)
                  analyticalDoor.UpdateEntity();

                if (analyticalDoorFrame != null && analyticalDoorFrame.IsValid)
                  analyticalDoorFrame.UpdateEntity();

                //Закончилсь с дверью
              }
            }
            catch (Exception e)
            {
              Console.WriteLine(e.Message);
              Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L105_DoorCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L105_DoorCreationFailed, window.Id));
            }
          }
          catch (Exception e)
          {
            Console.WriteLine(e.Message);
            Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L105_DoorCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L105_DoorCreationFailed, window.Id));
          }
        }

      // Rectangular wall openings are taken from the whole document, not only ParentView, and are
      // always filed as external window frames.
      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.Opening)).ToElements())
        {
          Autodesk.Revit.DB.Opening opening = (Autodesk.Revit.DB.Opening)iter;

          Category category = opening.Category;
          if (category == null || category.Id.IntegerValue != (int)BuiltInCategory.OST_SWallRectOpening)
          {
            continue;
          }

          FireAnalyticalModelWindowFrame frame = new FireAnalyticalModelWindowFrame(opening, this);

          bool external = true;
          if (frame != null && frame.IsValid)
          {
            frame.IsExternal = external;
            frame.SetParameters();
            frame.UpdateEntity();

            AnalyticalModelElementReferenceGroup group = externalGroup;

            AddObject(frame, externalGroup);

            frame.UpdateEntity();
          }
          
        }

      // Both window groups rewrite their storage once, after all windows, nested doors and
      // openings have been added.
      if (externalGroup != null && externalGroup.DataStorage != null)
      {
        externalGroup.UpdateEntity();
      }

      if (internalGroup != null && internalGroup.DataStorage != null)
      {
        internalGroup.UpdateEntity();
      }

      //подтверждаем транзакцию
      tr.Commit();

      TimeAnalyzer.StopOperation(mes);

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Runs only for sub type 1. It computes all room solids first, outside the SubTransaction, and
    /// then creates for each room an analytical room, its shell and its ceiling, attaching floor
    /// and ceiling levels. Rooms with a null solid are skipped silently. Rooms whose calculation
    /// throws are collected and logged together after the loop, while failures during creation are
    /// logged one by one.
    /// </summary>
    private void CreateAnalyticalRooms()
    {
      if (((FireModelParameters)parameters_).SubTypeId != 1)
      {
        GC.KeepAlive(this);
        return;
      }

      string mes = "Создание аналитических помещений";
      TimeAnalyzer.StartOperation(mes);

      Logger.Instance.Print(string.Format(StringConstants.Message_Rooms_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup roomsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Rooms);
      if (roomsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_Rooms", StringConstants.L103_GroupNotFound));
      }

      AnalyticalModelElementReferenceGroup shellsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomShells);
      if (shellsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_RoomShells", StringConstants.L103_GroupNotFound));
      }

      AnalyticalModelElementReferenceGroup ceilingsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomCeilings);
      if (ceilingsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_RoomCeilings", StringConstants.L103_GroupNotFound));
      }

      // Boundaries are measured at the finish face, and free boundary faces are kept in the
      // results.
      SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
      options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
      options.StoreFreeBoundaryFaces = true;

      MappingService mappingService = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();

      List<ElementId> errorElementIds = new List<ElementId>();
      Dictionary<SpatialElement, SpatialElementGeometryResults> roomsMap = new Dictionary<SpatialElement, SpatialElementGeometryResults>();

      //предварительно создадим все комнаты для возможности их корректного заполнения
      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(SpatialElement)).ToElements())
        {
          //фильтруем только помещения
          SpatialElement spatial = (SpatialElement)iter;
          // Only rooms among the spatial elements are used; areas and spaces are skipped.
          if (!Common.IsInstance(spatial, typeof(Room)))
            continue;

          try
          {
            //Получим солид для помещения
            SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(doc, options);
            // A new calculator is made for each room. The results are kept in roomsMap so the
            // room, shell and ceiling constructors can share them later.
            SpatialElementGeometryResults results = calculator.CalculateSpatialElementGeometry(spatial);

            Solid solid = results.GetGeometry();

            if (solid != null)
            {
              roomsMap.Add(spatial, results);
            }
          }
          catch (Exception)
          {
            errorElementIds.Add(spatial.Id);
            continue;
          }
        }
      
      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      foreach(KeyValuePair<SpatialElement, SpatialElementGeometryResults> pair in roomsMap)
      {
        try
        {
          FireAnalyticalModelRoom room = new FireAnalyticalModelRoom(pair.Key, pair.Value, this);

          if (room != null && room.IsValid)
          {
            if (mappingService.IsValid())
            {
              // The classifier is looked up first by room name, then by the room's comment. If
              // neither matches, the comment is written back unchanged; if one matches, the
              // comment becomes that classifier's properties string.
              int attrClassRoom = mappingService.GetClaccificatorCodeId(room.Name);
              if (attrClassRoom < 0)
              {
                attrClassRoom = mappingService.GetClaccificatorCodeId(room.GetComment());
              }
              if (attrClassRoom < 0)
              {
                room.SetComment(room.GetComment());
              }
              else
              {
                string codeCmn = mappingService.GetCode(attrClassRoom);
                room.SetComment(mappingService.GetPropertiesStringById(attrClassRoom, "_" + codeCmn));
              }
            }

            room.SetParameters();

            // A room only reaches this point if valid, so AddObject registers it and sets its
            // phases.
            AddObject(room, roomsGroup);

            //уровень пола
            AnalyticalModelLevel roomLevel = null;
            // Takes the first floor level within AnalyticalLevelTolerance of the room elevation,
            // in list order rather than the nearest one. With a tolerance of 0.01, levels at 9.995
            // and 10.004 both match a room at 10.0, and whichever was added first is used. A room
            // at 10.02 matches neither, so a new level is created.
            foreach (Tuple<double, AnalyticalModelLevel> tuple in levelsMap_)
            {
              if (tuple.Item2.AnalyticalType == AnalyticalModelLevelTypes.AMLT_Floor &&
                  Math.Abs(tuple.Item1 - room.Elevation) < Configuration.AnalyticalLevelTolerance)
              {
                roomLevel = tuple.Item2;
                break;
              }
            }
            if(roomLevel == null)
            {
              roomLevel = new AnalyticalModelLevel(this);
              roomLevel.Create(AnalyticalModelLevelTypes.AMLT_Floor);

              // A new level is kept only if its storage was created; otherwise the next room at
              // that height tries again.
              if (roomLevel.DataStorage != null)
              {
                levelsMap_.Add(Tuple.Create(room.Elevation, roomLevel));

                roomLevel.Elevation = room.Elevation;
                roomLevel.UpdateEntity();
              }
            }

            //оболочка
            FireAnalyticalModelRoomShell roomShell = new FireAnalyticalModelRoomShell(room, pair.Value, this);            
            // Shell and ceiling are not checked for validity here. AddObject skips them if they
            // are invalid, but SetParameters and UpdateEntity still run on them.
            roomShell.SetParameters();

            roomShell.UpdateEntity();

            AddObject(roomShell, shellsGroup);

            //потолок
            FireAnalyticalModelRoomCeiling roomCeiling = new FireAnalyticalModelRoomCeiling(room, pair.Value, this);            
            roomCeiling.SetParameters();

            roomCeiling.UpdateEntity();

            AddObject(roomCeiling, ceilingsGroup);

            //уровень потолка
            AnalyticalModelLevel ceilingLevel = null;
            // Ceiling levels are matched the same way, against the ceiling's elevation and the
            // AMLT_Ceiling type.
            foreach (Tuple<double, AnalyticalModelLevel> tuple in levelsMap_)
            {
              if (tuple.Item2.AnalyticalType == AnalyticalModelLevelTypes.AMLT_Ceiling &&
                  Math.Abs(tuple.Item1 - roomCeiling.Elevation) < Configuration.AnalyticalLevelTolerance)
              {
                ceilingLevel = tuple.Item2;
                break;
              }
            }
            if (ceilingLevel == null)
            {
              ceilingLevel = new AnalyticalModelLevel(this);
              ceilingLevel.Create(AnalyticalModelLevelTypes.AMLT_Ceiling);

              if (ceilingLevel.DataStorage != null)
              {
                levelsMap_.Add(Tuple.Create(roomCeiling.Elevation, ceilingLevel));

                ceilingLevel.Elevation = roomCeiling.Elevation;
                ceilingLevel.UpdateEntity();
              }
            }

            room.UpdateEntity();
          }
        }
        catch (Exception e)
        {
          Console.WriteLine(e.Message);
          Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L111_RoomCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L111_RoomCreationFailed, pair.Key.Id));
        }
      }
      // Rooms whose geometry calculation failed are reported in one log entry listing all their
      // ids.
      if (errorElementIds.Count > 0)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L111_RoomCreationFailed, errorElementIds, StringConstants.L111_RoomCreationFailed);
      }

      if (roomsGroup != null && roomsGroup.DataStorage != null)
        roomsGroup.UpdateEntity();

      if (shellsGroup != null && shellsGroup.DataStorage != null)
        shellsGroup.UpdateEntity();

      if (ceilingsGroup != null && ceilingsGroup.DataStorage != null)
        ceilingsGroup.UpdateEntity();

      //подтверждаем транзакцию
      tr.Commit();

      TimeAnalyzer.StopOperation(mes);

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Converts every Opening in the document, not only ParentView, into one or more analytical
    /// openings filed under AG_Other, inside its own SubTransaction. Each opening's entity is
    /// written before it is registered.
    /// </summary>
    private void CreateAnalyticalOpenings()
    {
      FireModelParameters fireParams = (FireModelParameters)parameters_;

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup openingGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Other);

      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.Opening)).ToElements())
        {
          //Вертикальные и горизонтальные проемы
          List<FireAnalyticalOpening> openings = FireAnalyticalOpening.CreateOpenings((Autodesk.Revit.DB.Opening)iter, this);
          if (openings != null && openings.Count > 0)
          {
            foreach (FireAnalyticalOpening o in openings)
            {
              if (openingGroup != null && openingGroup.DataStorage != null)
                openingGroup.Add(o);

              o.UpdateEntity();

              AddObject(o, openingGroup);
            }
          }
        }

      openingGroup.UpdateEntity();

      tr.Commit();

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Runs only for sub type 1. It builds analytical runs and landings in two passes inside one
    /// SubTransaction: first for each level of every multistory stairs, then for standalone stairs.
    /// The second pass skips stairs that belong to a multistory stairs, so nothing is built twice.
    /// Each run or landing has its own try, so one failure is logged and the rest continue.
    /// </summary>
    private void CreateAnalyticalStairs()
    {
      FireModelParameters fireParams = (FireModelParameters)parameters_;

      if (fireParams.SubTypeId != 1)
      {
        GC.KeepAlive(this);
        return;
      }

      string mes = "Создание аналитических лестниц";
      TimeAnalyzer.StartOperation(mes);

      Logger.Instance.Print(string.Format(StringConstants.Message_Stairs_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup stairsGroup = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Stairs);
      if (stairsGroup == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_Stairs", StringConstants.L103_GroupNotFound));
      }

      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      //создаем аналитику для лестниц каждого уровня
      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.Architecture.MultistoryStairs)).ToElements())
        {
          MultistoryStairs stairs = (MultistoryStairs)iter;

          // Each connected level of a multistory stairs is handled on its own. Levels or per-level
          // stairs that cannot be resolved are skipped.
          foreach (ElementId levelId in stairs.GetAllConnectedLevels())
          {
            Level level = (Level)doc.GetElement(levelId);

            if (level == null)
              continue;

            Autodesk.Revit.DB.Architecture.Stairs levelStairs = stairs.GetStairsOnLevel(levelId);
            if (levelStairs == null)
              continue;

            bool external = true;
            List<Element> elements = new List<Element>();

            foreach (ElementId elementId in levelStairs.GetStairsRuns())
            {
              Element element = doc.GetElement(elementId);

              if (element != null)
                elements.Add(element);
            }
            foreach (ElementId elementId in levelStairs.GetStairsLandings())
            {
              Element element = doc.GetElement(elementId);

              if (element != null)
                elements.Add(element);
            }

            // A zero translation, that is an identity transform, is passed to the multistory runs
            // and landings; the standalone pass passes null instead.
            Transform identityTransfrom = Transform.CreateTranslation(new XYZ(0,0,0));

            foreach (Element element in elements)
            {
              if (Common.IsInstance(element, typeof(Autodesk.Revit.DB.Architecture.StairsRun)))
              {
                try
                {
                  FireAnalyticalStairRun stair = new FireAnalyticalStairRun((Autodesk.Revit.DB.Architecture.StairsRun)element, this, identityTransfrom);

                  if (stair != null && stair.IsValid)
                  {
                    stair.IsExternal = external;
                    stair.SetParameters();

                    AddObject(stair, stairsGroup);
                  }
                }
                catch (Exception e)
                {
                  Console.WriteLine(e.Message);
                  Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L109_RunCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L109_RunCreationFailed, element.Id));
                }
              }
              else if (Common.IsInstance(element, typeof(Autodesk.Revit.DB.Architecture.StairsLanding)))
              {
                try
                {
                  FireAnalyticalStairLanding landing = new FireAnalyticalStairLanding((Autodesk.Revit.DB.Architecture.StairsLanding)element, this, identityTransfrom);

                  if (landing != null && landing.IsValid)
                  {
                    landing.IsExternal = external;
                    landing.SetParameters();

                    AddObject(landing, stairsGroup);
                  }
                }
                catch (Exception e)
                {
                  Console.WriteLine(e.Message);
                  Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L110_LandingCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L110_LandingCreationFailed, element.Id));
                }
              }
            }
          }
        }

      //создаем аналитику для лестниц, не входящих в многоэтажные лестницы
      using(FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Stairs).ToElements())
        {
          
          Element element = iter;
          if (!Common.IsInstance(element, typeof(Autodesk.Revit.DB.Architecture.Stairs)))
          {
            continue;
          }

          // Stairs that are part of a multistory stairs were handled in the first pass and are
          // skipped here.
          if (((Autodesk.Revit.DB.Architecture.Stairs)element).MultistoryStairsId != ElementId.InvalidElementId)
          {
            continue;
          }

          bool external = true;

          foreach (ElementId id in ((Autodesk.Revit.DB.Architecture.Stairs)element).GetStairsRuns())
          {
            Element subElement = doc.GetElement(id);
            if (subElement != null)
            {
              try
              {
                FireAnalyticalStairRun stair = new FireAnalyticalStairRun((Autodesk.Revit.DB.Architecture.StairsRun)subElement, this, null);

                if (stair != null && stair.IsValid)
                {
                  stair.IsExternal = external;
                  stair.SetParameters();

                  stair.UpdateEntity();

                  AddObject(stair, stairsGroup);
                }
              }
              catch (Exception e)
              {
                Console.WriteLine(e.Message);
                Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L109_RunCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L109_RunCreationFailed, id));
              }              
            }
          }

          foreach (ElementId id in ((Autodesk.Revit.DB.Architecture.Stairs)element).GetStairsLandings())
          {
            Element subElement = doc.GetElement(id);
            if (subElement != null)
            {
              try
              {
                FireAnalyticalStairLanding landing = new FireAnalyticalStairLanding((Autodesk.Revit.DB.Architecture.StairsLanding)subElement, this, null);

                if (landing != null && landing.IsValid)
                {
                  landing.IsExternal = external;
                  landing.SetParameters();

                  landing.UpdateEntity();

                  AddObject(landing, stairsGroup);

                  //уровень лестничной клетки
                  AnalyticalModelLevel stairLevel = null;
                  // Landing levels are matched like room floor levels. The first AMLT_StairLanding
                  // entry within AnalyticalLevelTolerance is used; otherwise a new level is
                  // created and kept only if its storage exists. Only this standalone pass records
                  // landing levels.
                  foreach (Tuple<double, AnalyticalModelLevel> tuple in levelsMap_)
                  {
                    if (tuple.Item2.AnalyticalType == AnalyticalModelLevelTypes.AMLT_StairLanding &&
                        Math.Abs(tuple.Item1 - landing.Elevation) < Configuration.AnalyticalLevelTolerance)
                    {
                      stairLevel = tuple.Item2;
                      break;
                    }
                  }
                  if (stairLevel == null)
                  {
                    stairLevel = new AnalyticalModelLevel(this);
                    stairLevel.Create(AnalyticalModelLevelTypes.AMLT_StairLanding);

                    if (stairLevel.DataStorage != null)
                    {
                      levelsMap_.Add(Tuple.Create(landing.Elevation, stairLevel));

                      stairLevel.Elevation = landing.Elevation;
                      stairLevel.UpdateEntity();
                    }
                  }
                }
              }
              catch (Exception e)
              {
                Console.WriteLine(e.Message);
                Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L110_LandingCreationFailed, string.Format("{0}: ID: {1}", StringConstants.L110_LandingCreationFailed, id));
              }
            }
          }

        }

      if (stairsGroup != null && stairsGroup.DataStorage != null)
        stairsGroup.UpdateEntity();

      tr.Commit();

      TimeAnalyzer.StopOperation(mes);

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Runs only for sub type 1. It creates an analytical divider from the curve of each room
    /// separation line in the document and files it under AG_RoomDividers. Each element is cast to
    /// ModelCurve, and nothing is caught per element, so a failure propagates to the caller.
    /// </summary>
    private void CreateAnalyticalRoomDividers()
    {
      if (((FireModelParameters)parameters_).SubTypeId != 1)
      {
        GC.KeepAlive(this);
        return;
      }

      TimeAnalyzer.StartOperation("Создание аналитических лестниц");

      Logger.Instance.Print(string.Format(StringConstants.Message_Stairs_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomDividers);
      if (group == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_RoomDividers", StringConstants.L103_GroupNotFound));
      }

      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_RoomSeparationLines).ToElements())
        {
          FireAnalyticalRoomsDivider divider = new FireAnalyticalRoomsDivider((((ModelCurve)iter).GeometryCurve), this);

          if (divider != null && divider.IsValid)
          {
            divider.SetParameters();

            AddObject(divider, group);
          }
        }

      if (group != null && group.DataStorage != null)
        group.UpdateEntity();

      tr.Commit();

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Runs only for sub type 1. It creates an analytical railing for every railing in the document
    /// and files it under AG_Other. As with the dividers, exceptions are not caught per element.
    /// </summary>
    private void CreateAnalyticalRailings()
    {
      if (((FireModelParameters)parameters_).SubTypeId != 1)
      {
        GC.KeepAlive(this);
        return;
      }

      TimeAnalyzer.StartOperation("Создание аналитических ограждений");

      Logger.Instance.Print(string.Format(StringConstants.Message_Stairs_Creation, new object[0]));

      Document doc = Representation.Document;

      AnalyticalModelElementReferenceGroup group = GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.AG_Other);
      if (group == null)
      {
        Logger.Instance.Print((int)Alviria.Revit.Utils.ErrorCodes.L103_GroupNotFound, string.Format("{0}: id:AG_Other", StringConstants.L103_GroupNotFound));
      }

      //открываем транзакцию
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      using (FilteredElementCollector col = new FilteredElementCollector(doc))
        foreach (Element iter in col.WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.Architecture.Railing)).ToElements())
        {
          FireAnalyticalRailing railing = new FireAnalyticalRailing((Autodesk.Revit.DB.Architecture.Railing)iter, this);

          if (railing != null && railing.IsValid)
          {
            railing.SetParameters();

            AddObject(railing, group);
          }
        }

      if (group != null && group.DataStorage != null)
        group.UpdateEntity();

      tr.Commit();

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Brings the document's materials in line with the configuration file. A material whose name
    /// already exists gets its color and transparency overwritten, and a missing one is created as
    /// an AnalyticalModelMaterial using the first tuple value as well. Tuple items two to four are
    /// the red, green and blue channels, and item five is the transparency. The material manager is
    /// reinitialised after the commit so later lookups find new materials.
    /// </summary>
    public void CreateAnalyticalMaterials()
    {
      Dictionary<string, Tuple<int, int, int, int, int>> sideMats = AnalyticalModelMaterialManager.GetMaterialsFromConfigFile();

      Dictionary<string, Material> docMaterials = new Dictionary<string, Material>();
      using (FilteredElementCollector col = new FilteredElementCollector(Representation.Document))
        foreach (Element iter in col.OfClass(typeof(Material)).WhereElementIsNotElementType().ToElements())
        {
          Material material = (Material)iter;
          // Materials are keyed by name with the default comparer, so configuration names must
          // match document names exactly, including case.
          docMaterials.Add(material.Name, material);
        }

      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();

      foreach(KeyValuePair<string, Tuple<int, int, int, int, int>> materialPair in sideMats)
      {
        if (docMaterials.ContainsKey(materialPair.Key))
        {
          // Each channel is cast to byte; in an unchecked context a value of 300 becomes 44, so
          // configuration values need to stay within 0 to 255.
          docMaterials[materialPair.Key].Color = new Color((byte)materialPair.Value.Item2, (byte)materialPair.Value.Item3, (byte)materialPair.Value.Item4);
          docMaterials[materialPair.Key].Transparency = materialPair.Value.Item5;
        }
        else
        {
          AnalyticalModelMaterial analyticalMaterial = new AnalyticalModelMaterial(Representation.Document, materialPair.Key, materialPair.Value.Item1, new Color((byte)materialPair.Value.Item2,
                                                                                                                                                               (byte)materialPair.Value.Item3,
                                                                                                                                                               (byte)materialPair.Value.Item4), materialPair.Value.Item5);
        }
      }

      tr.Commit();

      AnalyticalModelMaterialManager.Init(Representation.Document);

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Creates the group tree in one SubTransaction. The tree has a forms root with no children, a
    /// buildings root with window, door, stair, ceiling, divider, room, shell and other subgroups,
    /// and a virtual-objects root with property and crop box subgroups. Children are made only when
    /// their root was created, and each root's storage is rewritten after its children are
    /// attached. Every call creates new groups, so calling it twice yields a second tree.
    /// </summary>
    public void CreateAnalyticalGroups()
    {
      SubTransaction tr = new SubTransaction(Representation.Document);
      tr.Start();


      AnalyticalModelElementReferenceGroup formsGroup = CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_Forms, null);

      AnalyticalModelElementReferenceGroup buildingsGroup = CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_Buildings, null);
      if (buildingsGroup != null && buildingsGroup.IsValid)
      {
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_InternalWindows, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalWindows, buildingsGroup);

        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_InternalDoors, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_ExternalDoors, buildingsGroup);

        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_Stairs, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomCeilings, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomDividers, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_Rooms, buildingsGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_RoomShells, buildingsGroup);

        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_Other, buildingsGroup);

        buildingsGroup.UpdateEntity();
      }

      AnalyticalModelElementReferenceGroup virtualGroup = CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_VirtualObjects, null);
      if (virtualGroup != null && virtualGroup.IsValid)
      {
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_PropertyObjects, virtualGroup);
        CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_CropBoxObjects, virtualGroup);

        virtualGroup.UpdateEntity();
      }

      tr.Commit();

      GC.KeepAlive(this);
    }
    /// <summary>
    /// Creates one group of the given type. GroupId is set before Create so the child's storage
    /// refers to its parent. A created group joins its parent's SubGroups, or groups_ when there is
    /// no usable parent, and is always added to _database. It returns null when no valid storage
    /// results, and a parent with invalid storage turns the child into a top-level group.
    /// </summary>
    public AnalyticalModelElementReferenceGroup CreateAnalyticalGroup(AnalyticalModelElementReferenceGroup.GroupType type, AnalyticalModelElementReferenceGroup parent)
    {
      AnalyticalModelElementReferenceGroup group = new AnalyticalModelElementReferenceGroup(this);

      if (parent != null && parent.DataStorage != null && parent.DataStorage.IsValidObject)
      {
        group.GroupId = parent.DataStorage.Id;
      }

      group.Create(type);

      if (group.DataStorage != null && group.DataStorage.IsValidObject)
      {
        if (parent != null && parent.DataStorage != null && parent.DataStorage.IsValidObject)
        {
          parent.SubGroups.Add(group.DataStorage.Id, group);
        }
        else
        {
          groups_.Add(group.DataStorage.Id, group);
        }

        _database.Add(group);

        GC.KeepAlive(this);

        return group;
      }

      return null;
    }
    /// <summary>
    /// Scans every registered object and collects those that Common.IsInstance reports as T. The
    /// cast through object is needed to convert to the generic type, and the order follows the
    /// dictionary's enumeration.
    /// </summary>
    private List<T> Get<T>()
    {
      List<T> elements = new List<T>();

      foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> pair in elements_)
      {
        Type elementType = typeof(T);

        if (Common.IsInstance(pair.Value, elementType))
        {
          elements.Add((T)(object)pair.Value);
        }
      }

      GC.KeepAlive(this);

      return elements;
    }

    #region STATICS
    /// <summary>
    /// Builds a unique view name from the fire prefix, a caption for the sub type and the source
    /// view's name. Sub type 1 uses the model code as caption, and any other value uses UNKNOWN.
    /// </summary>
    public static string CreateViewName(Autodesk.Revit.DB.View view, int subType)
    {
      string viewFormsSubTypeCode = StringConstants.FireModelNamePrefix;

      string caption;

      if (subType == 1)
      {
        caption = StringConstants.EvacuationPlaningLightingModelCode;
      }
      else
      {
        caption = "UNKNOWN";
      }

      // Braces in the view name become parentheses; for example, a view named "Level 1 {3D}"
      // contributes "Level 1 (3D)".
      string name = string.Format("{0}({1})-{2}", viewFormsSubTypeCode, caption, view.Name.Replace('{', '(').Replace('}', ')'));

      int counter = 1;
      // When the plain name is taken, a counter starting at 1 is appended and raised until no view
      // has that name. If both the plain name and the -1 name exist, the result ends in -2.
      if (RevitViewUtils.FindViewByName(view.Document, name) != null)
      {
        do
        {
          name = string.Format("{0}({1})-{2}-{3}", new object[] { viewFormsSubTypeCode, caption, view.Name.Replace('{', '(').Replace('}', ')'), counter });
          counter++;
        }
        while (RevitViewUtils.FindViewByName(view.Document, name) != null);
      }

      return name;
    }
    #endregion
  }
}
