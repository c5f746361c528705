/*
 * Keeps an analytical model tied to a Revit 3D view. Elements, reference groups, attachments and
 * settings live in memory, while the view carries extensible-storage entities. Those entities mark
 * the view as analytical and persist typed property maps, per-element hash values and attachment
 * records. The static schema handles are looked up or built lazily by InitSchema, and each static
 * method that touches the model entity checks them first, so these methods work before any
 * instance exists. The view constructor reads the parent view and attachments back. CreateEntity,
 * CommitEntities, UpdateHashSumm and the property setters write to the view, and each write needs
 * an open Revit transaction: some methods open their own, others expect the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

using DB = Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Holds in-memory collections keyed by ElementId, with the view's entities as the persisted
    /// side. The methods below move data between the two or act on the Revit elements these
    /// collections reference.
    /// </summary>
    public class AnalyticalModel : IAnalyticalBase
    {
        /// <summary>
        /// Fixed GUIDs identify the two schemas. Schema.Lookup finds a schema already registered
        /// under them, so changing either value would leave entities stored under the old GUID
        /// unread.
        /// </summary>
        static Guid ANALYTICAL_MODEL_SCHEMA_GUID = new Guid("{27143FC0-9050-43C3-AF8E-2127325127C7}");
        static Guid ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA_GUID = new Guid("{C2C862E2-89E8-4EC5-88E4-A51FB0E8F832}");
        /// <summary>
        /// Vendor id and schema name go into both schemas. With AccessLevel.Vendor write access,
        /// only an add-in registered under the same vendor id can write these entities.
        /// </summary>
        static String VENDOR_ID = "OBDARIX";
        static String SCHEMA_NAME = "AnalyticalModelAttachments";
        /// <summary>
        /// Name of the array field in the attachments schema; it holds one sub-entity per
        /// attachment.
        /// </summary>
        static String ATTACHMENTS_ENTITY_FIELD_NAME = "Attachments";
        /// <summary>
        /// Cached schema handles, null until InitSchema runs. The default constructor and each
        /// static storage method fill them before use.
        /// </summary>
        static Schema ANALYTICAL_MODEL_SCHEMA = null;
        static Schema ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA = null;

        private String           typeName_;        
        /// <summary>
        /// The view that carries the model's entities. IsValid, Id and most persisting and hiding
        /// methods read it directly, so they require it to be set first.
        /// </summary>
        private View3D           representation_;
        /// <summary>
        /// Filled by the view constructor from the stored Parent integer, or set through
        /// ParentView.
        /// </summary>
        private View3D           _parentView;

        protected AnalyticalModelParameters parameters_;

        /// <summary>
        /// Model elements keyed by ElementId. The hash methods, Clear and the hiding methods all
        /// iterate it, and HideObjectsFromAnotherViews treats its keys as the ids to keep visible.
        /// </summary>
        protected Dictionary<ElementId, AnalyticalModelElementBase> elements_;
        /// <summary>
        /// Reference groups keyed by ElementId, each with its own SubGroups; Clear deletes the
        /// DataStorage element held by each top-level group.
        /// </summary>
        protected Dictionary<ElementId, AnalyticalModelElementReferenceGroup> groups_;

        /// <summary>
        /// Loaded from the attachments entity by the view constructor and extended by
        /// AddAttachment. Written back to the view only by CommitEntities.
        /// </summary>
        protected List<AnalyticalModelAttachmentBase> attachments_;

        protected AnalyticalModelDatabase _database;

        #region Constructors

        /// <summary>
        /// Chains to the default constructor first, so the schemas and empty collections exist
        /// before the view is read. Parent view and attachments load only when IsValid finds the
        /// model entity; otherwise the instance keeps just the view reference.
        /// </summary>
        protected AnalyticalModel(View3D view) : this()
        {
            representation_ = view;

            // The material manager is initialised for the view's document before the validity
            // check, so this runs even for a view that is not analytical.
            AnalyticalModelMaterialManager.Init(view.Document);

            if (IsValid())
            {
                Document doc = view.Document;

                // initializing parent view
                int? ParentID = AnalyticalModel.GetIntProperty(view, "Parent");
                // Parent is read from the IntProperties map, where CreateEntity stores it. A model
                // entity without that key leaves _parentView null, and so does an id whose element
                // no longer exists.
                if (ParentID.HasValue)
                {
                    ElementId parentID = new ElementId(ParentID.Value);
                    Element parent = doc.GetElement(parentID);
                    if (parent != null)
                    {
                        // The stored id must name a View3D; the direct cast throws
                        // InvalidCastException for any other element class.
                        View3D parentView = (View3D)parent;

                        _parentView = parentView;
                    }
                }

                // initializing attachments
                Entity entity = representation_.GetEntity(ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA);
                // The attachments entity exists only after CommitEntities has run on this view.
                // Before that, GetEntity returns an invalid entity and attachments_ stays empty.
                if (entity.IsValid())
                {
                    // A stored list with no entries is treated the same as a missing one.
                    IList<Entity> attachmentEntities = entity.Get<IList<Entity>>(ATTACHMENTS_ENTITY_FIELD_NAME);
                    if (attachmentEntities != null && attachmentEntities.Count > 0)
                    {
                        foreach(Entity attachmentEntity in attachmentEntities)
                        {
                            String contentType = AnalyticalModelAttachmentUtils.GetContentType(attachmentEntity);

                            // The content type picks the attachment class: PDF, TXT and ODT each
                            // map to their own type. Any other value is skipped without error, so
                            // such entries are absent from attachments_ and are not written by the
                            // next CommitEntities.
                            if (contentType == "PDF")
                            {
                                this.attachments_.Add(new AnalyticalModelAttachmentPDF(attachmentEntity));
                            }
                            else if (contentType == "TXT")
                            {
                                this.attachments_.Add(new AnalyticalModelAttachmentTXT(attachmentEntity));
                            }
                            else if (contentType == "ODT")
                            {
                                this.attachments_.Add(new AnalyticalModelAttachmentODT(attachmentEntity));
                            }
                        }
                    }
                }
            }
            // GC.KeepAlive(this) keeps this instance reachable up to this point; the same call
            // closes most instance methods below.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs InitSchema on every construction, so each new instance looks up both schemas again.
        /// It then creates empty collections, default parameters and a database bound to this
        /// model.
        /// </summary>
        protected AnalyticalModel()
        {
            this.parameters_  = null;
            this.elements_    = null;
            this.groups_      = null;
            this.attachments_ = null;
            this._database    = null;

            // IsValid and the view constructor depend on ANALYTICAL_MODEL_SCHEMA being set by the
            // time this call returns.
            InitSchema();

            this.elements_    = new Dictionary<ElementId, AnalyticalModelElementBase>();
            this.parameters_  = new AnalyticalModelParameters();
            this.attachments_ = new List<AnalyticalModelAttachmentBase>();
            this.groups_      = new Dictionary<ElementId, AnalyticalModelElementReferenceGroup>();
            this._database    = new AnalyticalModelDatabase(this);

            typeName_        = string.Empty;
            representation_  = null;
            typeString_      = "Analytical";
        }
        #endregion

        #region Properties
        public AnalyticalModelDatabase Database
        {
            get { return _database; }
        }

        /// <summary>
        /// Имя типа/модели
        /// </summary>
        public String TypeName
        {
            get { return typeName_; }
            set { typeName_ = value; }
        }

        /// <summary>
        /// Ссылка на представление Revit
        /// </summary>
        public View3D Representation
        {
            get { return representation_; }
            set { representation_ = value; }
        }

        /// <summary>
        /// Вид из которого производится конструирование аналитической модели
        /// </summary>
        public View3D ParentView
        {
            get { return _parentView; }
            set { _parentView = value; }
        }

        /// <summary>
        /// ID аналитической модели
        /// </summary>
        public ElementId Id
        {
            get
            {
                ElementId result;

                // Returns the view's id only when IsValid confirms the model entity. A deleted
                // view, or one without the entity, yields InvalidElementId.
                if (IsValid())
                {
                    result = representation_.Id;
                }
                else
                {
                    result = ElementId.InvalidElementId;
                }

                GC.KeepAlive(this);
                return result;
            }
        }
        #endregion
        #region IAnalyticalModelBase
        /// <summary>
        /// Проверяет корректность аналитики
        /// </summary>
        public bool IsValid()
        {
            // IsValidObject rules out a view deleted from the document. The entity check then
            // separates an analytical view from a plain 3D view, and CreateEntity is what adds
            // that entity.
            if (representation_ != null && representation_.IsValidObject)
            {
                Entity entity = representation_.GetEntity(ANALYTICAL_MODEL_SCHEMA);
                if (entity != null && entity.IsValid())
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Записывает информацию о моделе в представлении Revit
        /// </summary>
        public void CommitEntities()
        {
            // Each attachment supplies its own sub-entity through GetEntity. A fresh attachments
            // entity then replaces whatever list the view held, so removing an item from
            // attachments_ removes it from storage on the next commit.
            List<Entity> attachmentEntities = new List<Entity>();
            foreach (AnalyticalModelAttachmentBase attachment in this.attachments_)
            {
                attachmentEntities.Add(attachment.GetEntity());
            }

            Entity entity = new Entity(ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA);
            entity.Set<IList<Entity>>(ATTACHMENTS_ENTITY_FIELD_NAME, attachmentEntities);

            // SetEntity changes the document, so the caller must have a transaction open; this
            // method opens none.
            representation_.SetEntity(entity);
            GC.KeepAlive(this);
        }

        public void AddAttachment(AnalyticalModelAttachmentBase attachment)
        {
            // Changes memory only; the attachment reaches the view when CommitEntities runs.
            attachments_.Add(attachment);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Возвращает элемент модели по идентификатору элемента
        /// </summary>
        public AnalyticalModelElementBase GetElement(ElementId id)
        {
            // Returns null when the id is not a key of elements_.
            if (elements_.ContainsKey(id))
            {
                AnalyticalModelElementBase result = elements_[id];

                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        public List<AnalyticalModelAttachmentBase> GetAttachments()
        {
            // Returns the live list, not a copy, so changes made by callers change what
            // CommitEntities writes.
            return attachments_;
        }

        public Dictionary<ElementId, AnalyticalModelElementBase> GetElements()
        {
            // Returns the live dictionary; changes made through it affect hashing, hiding and
            // Clear.
            return elements_;
        }

        public Dictionary<ElementId, AnalyticalModelElementReferenceGroup> GetGroups()
        {
            // Returns the live dictionary that GetGroupByType and Clear iterate.
            return groups_;
        }

        public virtual String GetTypeName(String localeCode)
        {
            // localeCode is not used here; the method is virtual so a subclass can answer per
            // locale.
            return typeName_;
        }

        /// <summary>
        /// Возвращает параметры аналитической модели
        /// </summary>
        public AnalyticalModelParameters GetParameters()
        {
            return parameters_;
        }
        #endregion

        #region Public Static methods
        /// <summary>
        /// Проверяет, является ли заданное представлени представлением аналитической модели
        /// </summary>
        public static bool IsAnalytical(View view)
        {
            // Initialises the schemas before the null check, so even a call with a null view
            // leaves them ready.
            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }
            if (view == null)
                return false;

            // Checks only the model schema. A view counts as analytical once CreateEntity has
            // stored the model entity on it, whether or not attachments were ever committed.
            return view.GetEntity(ANALYTICAL_MODEL_SCHEMA).IsValid();
        }

        private static void InitSchema()
        {
            // Each schema is looked up by GUID and built only when the lookup returns null, so
            // repeated calls reuse the registered schema instead of building it again.
            ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA = Schema.Lookup(ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA_GUID);
            if (ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA == null)
            {
                SchemaBuilder analyticalModelAttachmentsSchemaBuilder = new SchemaBuilder(ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA_GUID);

                // Anyone may read these entities; only the vendor named below may write them.
                analyticalModelAttachmentsSchemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                analyticalModelAttachmentsSchemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);

                analyticalModelAttachmentsSchemaBuilder.SetVendorId(VENDOR_ID);
                analyticalModelAttachmentsSchemaBuilder.SetSchemaName(SCHEMA_NAME);

                // Each array element must be an entity of the single attachment schema named by
                // AnalyticalModelAttachmentUtils.
                analyticalModelAttachmentsSchemaBuilder.AddArrayField(ATTACHMENTS_ENTITY_FIELD_NAME, typeof(Entity)).SetSubSchemaGUID(AnalyticalModelAttachmentUtils.ANALYTICAL_MODEL_ATTACHMENT_SCHEMA_GUID);

                // Finish registers the schema, and later lookups by the same GUID return it.
                ANALYTICAL_MODEL_ATTACHMENTS_SCHEMA = analyticalModelAttachmentsSchemaBuilder.Finish();
            }

            ANALYTICAL_MODEL_SCHEMA = Schema.Lookup(ANALYTICAL_MODEL_SCHEMA_GUID);
            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                SchemaBuilder analyticalModelSchemaBuilder = new SchemaBuilder(ANALYTICAL_MODEL_SCHEMA_GUID);

                analyticalModelSchemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                analyticalModelSchemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);

                analyticalModelSchemaBuilder.SetVendorId(VENDOR_ID);
                analyticalModelSchemaBuilder.SetSchemaName(SCHEMA_NAME);

                // Field layout of the model entity: simple fields, a per-element Hash map and four
                // typed property maps. CreateEntity and the view constructor keep Parent,
                // ModelName and CreationDateTime inside the property maps, not in the same-named
                // simple fields.
                analyticalModelSchemaBuilder.AddSimpleField("Parent", typeof(ElementId));
                analyticalModelSchemaBuilder.AddSimpleField("CreationDateTime", typeof(String));
                analyticalModelSchemaBuilder.AddSimpleField("ModelName", typeof(String));
                // A double field needs a spec. SpecTypeId.Custom here is matched by
                // UnitTypeId.Custom on every double read or write, as SetProperty, GetProperties
                // and CreateEntity do.
                analyticalModelSchemaBuilder.AddSimpleField("Step", typeof(double)).SetSpec(SpecTypeId.Custom);
                analyticalModelSchemaBuilder.AddSimpleField("Precision", typeof(int));
                analyticalModelSchemaBuilder.AddSimpleField("Type", typeof(int));
                analyticalModelSchemaBuilder.AddSimpleField("Shell", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Stairs", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Rooms", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Flats", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Forms", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Topology", typeof(bool));
                analyticalModelSchemaBuilder.AddSimpleField("Mapping", typeof(String));

                // Maps each element id to its hash value; UpdateHashSumm writes it and
                // CheckHashSumm reads it.
                analyticalModelSchemaBuilder.AddMapField("Hash", typeof(ElementId), typeof(int));

                analyticalModelSchemaBuilder.AddMapField("BoolProperties", typeof(String), typeof(bool));
                analyticalModelSchemaBuilder.AddMapField("IntProperties", typeof(String), typeof(int));
                analyticalModelSchemaBuilder.AddMapField("StringProperties", typeof(String), typeof(String));
                // The four property maps are addressed by these exact names through psetName in
                // SetProperty and GetProperties.
                analyticalModelSchemaBuilder.AddMapField("DoubleProperties", typeof(String), typeof(double)).SetSpec(SpecTypeId.Custom);

                ANALYTICAL_MODEL_SCHEMA = analyticalModelSchemaBuilder.Finish();
            }
        }

        /// <summary>
        /// Replaces the whole Hash map on an existing model entity. If the view has no model
        /// entity, nothing is written. Any exception is printed to the console and not rethrown,
        /// unlike in SetProperty.
        /// </summary>
        private static void SetHashSummMap(View analyticalView, Dictionary<ElementId, int> hashSummMap)
        {
            Entity analyticalDataEntity = null;
            Exception resEx = null;

            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }

            if (analyticalView != null)
            {
                try
                {
                    analyticalDataEntity = analyticalView.GetEntity(ANALYTICAL_MODEL_SCHEMA);

                    if (analyticalDataEntity.IsValid())
                    {
                        analyticalDataEntity.Set<IDictionary<ElementId, int>>("Hash", hashSummMap);
                        // Writing the changed entity back is what stores it; setting the field
                        // alone changes only the local copy.
                        analyticalView.SetEntity(analyticalDataEntity);
                    }
                }
                catch(Exception ex)
                {
                    resEx = ex;
                    System.Console.WriteLine(resEx.Message);
                }
            }
        }
        
        /// <summary>
        /// Returns null for a null view, a view without the model entity, or when any step in the
        /// try block throws. Otherwise it returns the stored Hash map cast to Dictionary.
        /// </summary>
        private static Dictionary<ElementId, int> GetHashSummMap(View analyticalView)
        {
            Entity analyticalDataEntity = null;
            Exception resEx = null;
            IDictionary<ElementId, int> hashSummMap = null;

            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }

            if (analyticalView == null)
                return null;

            try
            {
                analyticalDataEntity = analyticalView.GetEntity(ANALYTICAL_MODEL_SCHEMA);

                if (analyticalDataEntity.IsValid())
                {
                    hashSummMap = analyticalDataEntity.Get<IDictionary<ElementId, int>>("Hash");
                    Dictionary<ElementId, int> result = (Dictionary<ElementId, int>)hashSummMap;

                    return result;
                }
            }
            catch (Exception ex)
            {
                resEx = ex;
                System.Console.WriteLine(resEx.Message);
            }

            return null;
        }

        /// <summary>
        /// Проверяет, корректность модели путем подсчета контрольной суммы и сверения ее с данными хранящихся в проекте
        /// </summary>
        public bool CheckHashSumm()
        {
            int hashSummProject = 0;

            // Compares totals, not per-element values. The stored map values are summed and
            // compared with GetHashSumm over the current elements. A missing or unreadable map
            // gives false.
            Dictionary<ElementId, int> h = GetHashSummMap(representation_);

            if (h == null)
                return false;

            foreach (KeyValuePair<ElementId, int> kvpHashSumms in h)
            {
                // Example: a stored map {A:5, B:7} sums to 12. If the current valid elements hash
                // to 5 and 7, GetHashSumm is also 12 and the result is true.
                hashSummProject = hashSummProject + kvpHashSumms.Value;
            }

            GC.KeepAlive(this);

            return GetHashSumm() == hashSummProject;
        }

        public int GetHashSumm()
        {
            int result = 0;

            // Skips null and invalid elements, the same filter UpdateHashSumm uses, so a later
            // check counts the same elements that were stored. In an unchecked context both sums
            // wrap on overflow the same way.
            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in this.elements_)
            {
                if (kvp.Value != null && kvp.Value.IsValid)
                {
                    result = result + kvp.Value.GetHashSumm();
                }
            }

            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Обновляет контрольные суммы
        /// </summary>
        public void UpdateHashSumm()
        {
            // Opens and commits its own transaction, so it must not be called while another
            // transaction on the document is open.
            String operationName = "Обновление контрольных сумм";

            TimeAnalyzer.StartOperation(operationName);

            // The transaction name joins the application name and the operation label with a dash.
            Transaction tr = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_HashSummUpdating));
            tr.Start();

            Dictionary<ElementId, int> hashSummMap = new Dictionary<ElementId, int>();

            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in this.elements_)
            {
                if (kvp.Value != null && kvp.Value.IsValid)
                {
                    int hashSumm = kvp.Value.GetHashSumm();

                    ElementId id = kvp.Key;
                    // Keys come from elements_, so Add never sees a duplicate. Only valid,
                    // non-null elements get an entry.
                    hashSummMap.Add(id, hashSumm);                    
                }
            }

            // Takes effect only if CreateEntity has already stored the model entity; otherwise
            // SetHashSummMap writes nothing and the transaction commits empty.
            SetHashSummMap(representation_, hashSummMap);

            tr.Commit();

            // StartOperation and StopOperation are paired by the same operation name.
            TimeAnalyzer.StopOperation(operationName);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Создает необходимые для работы с моделью сущности в представлении
        /// </summary>
        public bool CreateEntity()
        {
            Entity entity;
            Dictionary<string, string> strProps = null;
            Dictionary<string, int> intProps = null;
            Dictionary<string, bool> boolProps = null;

            // Initialises the schemas when no instance has run the default constructor yet.
            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }

            View3D analyticalView = representation_;

            if (analyticalView == null)
                return false;

            // Reuses the view's existing model entity when there is one, else starts a new one.
            entity = analyticalView.GetEntity(ANALYTICAL_MODEL_SCHEMA);

            if (!entity.IsValid())
            {
                entity = new Entity(ANALYTICAL_MODEL_SCHEMA);
            }


            Exception ex = null;

            try
            {
                // Each of the four maps is replaced whole. IntProperties keeps only Parent,
                // StringProperties only ModelName and CreationDateTime, and the bool and double
                // maps become empty, so properties set earlier are dropped. SetEntity needs a
                // caller-opened transaction.
                intProps = new Dictionary<string, int>();

                // ParentViewId becomes the Parent key that the view constructor later reads back
                // to find _parentView.
                int parentViewId = parameters_.ParentViewId.IntegerValue;
                intProps.Add("Parent", parentViewId);

                entity.Set<IDictionary<string, int>>("IntProperties", intProps);

                boolProps = new Dictionary<string, bool>();

                entity.Set<IDictionary<string, bool>>("BoolProperties", boolProps);

                strProps = new Dictionary<string, string>();
                String modelName = parameters_.Name;

                strProps.Add("ModelName", modelName);
                // DateTime.Now.ToString() formats with the current culture, so the stored text
                // depends on the machine's culture settings.
                String timeString = DateTime.Now.ToString();
                strProps.Add("CreationDateTime", timeString);

                entity.Set<IDictionary<string, string>>("StringProperties", strProps);
                ForgeTypeId ftid = UnitTypeId.Custom;
                Dictionary<string, double> doubleProps = new Dictionary<string, double>();

                // Double maps must be written with a unit that fits the field's Custom spec; that
                // holds even for this empty map.
                entity.Set<IDictionary<string, double>>("DoubleProperties", doubleProps, ftid);
                representation_.SetEntity(entity);
            }
            catch (Exception exc)
            {
                // Any failure, including one from SetEntity, is printed and reported as false;
                // nothing is rethrown.
                ex = exc;
                System.Console.WriteLine(ex.Message);
                GC.KeepAlive(this);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The view's analytical shapes (DirectShapes made for this view) with their object types, for the models' InitObjects.
        /// </summary>
        protected IEnumerable<(DirectShape, AnalyticalObjectType)> AnalyticalShapes(View3D view)
        {
            // The collector is scoped to the view, so it considers only DirectShapes visible in
            // it. As an iterator, nothing runs until enumeration starts. The collector is disposed
            // when enumeration ends or the enumerator is disposed.
            using (FilteredElementCollector collector = new FilteredElementCollector(view.Document, view.Id))
                foreach (Element element in collector.OfClass(typeof(DirectShape)).WhereElementIsNotElementType().ToElements())
                {
                    DirectShape ds = (DirectShape)element;
                    int? targetView = AnalyticalModelElementBase.GetIntProperty(ds, "TargetView");
                    int? type = AnalyticalModelElementBase.GetIntProperty(ds, "ObjectType");
                    // A shape qualifies only if it stores a TargetView equal to this view's
                    // integer id and has an ObjectType. Example: TargetView 1234 on view 1234 with
                    // ObjectType 2 yields the shape paired with (AnalyticalObjectType)2.
                    if (targetView.HasValue && targetView.Value == view.Id.IntegerValue && type.HasValue)
                        yield return (ds, (AnalyticalObjectType)type.Value);
                }
        }

        /// <summary>
        /// Скрывает все элементы нe входящие в модель на всех видах проекта
        /// </summary>
        public void HideObjectsFromAnotherViews()
        {
            // Works on representation_ only. It hides every visible non-type element there whose
            // id is not a key of elements_ and that CanBeHidden allows, leaving only model
            // elements shown.
            Document doc = representation_.Document;
            List<ElementId> deletedIds = new List<ElementId>();

            // Ids are gathered before the transaction opens, since reading the document needs
            // none.
            using (FilteredElementCollector fec = new FilteredElementCollector(doc, representation_.Id))
            {
                foreach (Element e in fec.WhereElementIsNotElementType().ToElements())
                {                    
                    if (!this.elements_.ContainsKey(e.Id))
                    {
                        if (e.CanBeHidden(representation_))
                            deletedIds.Add(e.Id);
                    }                    
                }
            }

            Transaction hidingTransaction = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_AnotherViewObjectsHiding));
            hidingTransaction.Start();

            // The transaction starts and commits even when nothing is hidden; HideElements is
            // called only with a non-empty list.
            if (deletedIds.Count > 0)
            {
                representation_.HideElements(deletedIds);
            }

            hidingTransaction.Commit();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Скрывает на все видах проекта все объекты создаваемые в рамках анализа.
        /// </summary>
        public void HideAnalyticalObjectsInAnotherViews()
        {
            String operationName = "Скрытие аналитических объектов на других видах";
            TimeAnalyzer.StartOperation(operationName);

            Document doc = representation_.Document;

            // One transaction covers all views. Work grows with the number of views times the
            // number of elements.
            Transaction hidingTransaction = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_AnalyticalObjectsHiding));
            hidingTransaction.Start();

            using (FilteredElementCollector fec2 = new FilteredElementCollector(doc))
            {
                // Every non-type View in the document is visited, each with its own list of ids.
                foreach (Element elem in fec2.WhereElementIsNotElementType().OfClass(typeof(View)).ToElements())
                {
                    View currentView = elem as View;

                    // The model view itself is skipped, so its analytical shapes stay visible
                    // there.
                    if (elem.Id == representation_.Id)
                        continue;

                    List<ElementId> deletedIds = new List<ElementId>();

                    foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in elements_)
                    {                        
                        // The ids passed to HideElements are the elements_ keys; elements without
                        // a DirectShape, or whose shape cannot be hidden in this view, are left
                        // out.
                        if (kvp.Value.DirectShape != null && kvp.Value.DirectShape.CanBeHidden(currentView))
                        {
                            deletedIds.Add(kvp.Key);
                        }
                    }

                    if (deletedIds.Count > 0)
                    {                        
                        currentView.HideElements(deletedIds);
                    }
                }
            }            

            hidingTransaction.Commit();
            TimeAnalyzer.StopOperation(operationName);

            GC.KeepAlive(this);
        }

        public void HideGroup(AnalyticalModelElementReferenceGroup.GroupType groupType, bool isHidden)
        {
            // Opens no transaction, so the caller must have one open, as
            // SetVirtualElementsVisability does. Each member is expected to have a DirectShape. A
            // type with no matching group changes nothing.
            AnalyticalModelElementReferenceGroup group = GetGroupByType(groupType);

            if (group != null)
            {
                List<ElementId> changedIds = new List<ElementId>();

                // The Visible flag is set even when no element changes state.
                group.Visible = !isHidden;                

                foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> member in group.Members)
                {
                    if (isHidden)
                    {
                        // Only members whose current hidden state differs from the target are
                        // collected, so the list holds real changes and can stay empty.
                        if (!member.Value.DirectShape.IsHidden(representation_))
                        {
                            changedIds.Add(member.Value.Id);
                        }
                    }
                    else
                    {
                        if (member.Value.DirectShape.IsHidden(representation_))
                        {
                            changedIds.Add(member.Value.Id);
                        }
                    }
                }

                if (changedIds.Count > 0)
                {
                    if (isHidden)
                    {
                        representation_.HideElements(changedIds);
                    }
                    else
                    {
                        representation_.UnhideElements(changedIds);
                    }
                }

                // Subgroups are handled by looking each one up again by type with GetGroupByType.
                // That lookup returns the first top-level or second-level group of that type.
                foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> kvp in group.SubGroups)
                {
                    this.HideGroup(kvp.Value.AnalyticalType, isHidden);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Активирует представление с аналитической моделью в UIDocument
        /// </summary>
        public void Activate(UIApplication uiApp)
        {
            // Switches the active document's view to the model view; representation_ must be set.
            uiApp.ActiveUIDocument.ActiveView = representation_;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Очищает модель
        /// </summary>
        public void Clear()
        {
            Document doc = representation_.Document;

            // One transaction covers both deletions and is committed after the dictionaries are
            // emptied.
            Transaction transaction = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_ViewClear));
            transaction.Start();
            List<ElementId> idsToDelete = new List<ElementId>();

            foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in elements_)
            {
                // Shapes that are null or already invalid are skipped, not deleted.
                if (kvp.Value.DirectShape != null && kvp.Value.DirectShape.IsValidObject)
                {
                    DirectShape ds = kvp.Value.DirectShape;
                    idsToDelete.Add(ds.Id);
                }
            }

            if (idsToDelete.Count > 0)
            {
                doc.Delete(idsToDelete);
            }

            // Stored entities on the view are left in place. The Hash map still describes the
            // removed elements until UpdateHashSumm runs, so CheckHashSumm will compare it against
            // an empty elements_.
            elements_.Clear();

            List<ElementId> groupIdsToDelete = new List<ElementId>();
            foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> kvp in groups_)
            {
                // Only top-level groups are visited here; the DataStorage of a subgroup is deleted
                // only if that subgroup is also a key of groups_.
                if (kvp.Value.DataStorage != null && kvp.Value.DataStorage.IsValidObject)
                {
                    DataStorage ds = kvp.Value.DataStorage;
                    groupIdsToDelete.Add(ds.Id);
                }
            }

            if (groupIdsToDelete.Count > 0)
            {
                doc.Delete(groupIdsToDelete);
            }

            groups_.Clear();

            transaction.Commit();

            GC.KeepAlive(this);
        }

        public AnalyticalModelElementReferenceGroup GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType type)
        {
            // The search has two levels: top-level groups first, then the direct subgroups of
            // each. A group nested deeper is never found, and null comes back. With several
            // matches, the first in dictionary enumeration order wins.
            foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> kvp in groups_)
            {
                if (kvp.Value.AnalyticalType == type)
                {
                    AnalyticalModelElementReferenceGroup result = kvp.Value;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> kvp in groups_)
            {
                foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> skvp in kvp.Value.SubGroups)
                {
                    if (skvp.Value.AnalyticalType == type)
                    {
                        AnalyticalModelElementReferenceGroup result = skvp.Value;
                        GC.KeepAlive(this);
                        return result;
                    } 
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// GVA01-4, скрывает элементы реализующие проемы и имитирующие слои полов через вариативное видимость
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetVirtualElementsVisability(bool isVisible)
        {
            // Runs only for a valid model; otherwise no transaction is opened.
            if (IsValid())
            {
                Transaction tr;
                // Only the transaction name depends on the direction. The work is the same pair of
                // HideGroup calls with the flag inverted.
                if (isVisible)
                {
                    tr = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_VirtualElementsUnhiding));
                }
                else
                {
                    tr = new Transaction(representation_.Document, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.Transaction_VirtualElementsHiding));
                }
                tr.Start();

                // isVisible true becomes isHidden false, which unhides both the property-object
                // and crop-box groups; false hides them.
                HideGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_PropertyObjects, !isVisible);
                HideGroup(AnalyticalModelElementReferenceGroup.GroupType.AG_CropBoxObjects, !isVisible);

                tr.Commit();
            }

            GC.KeepAlive(this);
        }
        #endregion

        #region Protected static methods
        /// <summary>
        /// Read-modify-write of a whole map. Nothing is written if the view lacks the model entity.
        /// Any exception is printed and then rethrown, and SetEntity needs a caller-opened
        /// transaction.
        /// </summary>
        protected static void SetProperty<T>(View analyticalView, String psetName, String propertyName, T propertyValue)
        {
            IDictionary<String, T> propertySet = null;
            Entity analyticalDataEntity = null;
            Exception resEx = null;

            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }

            if (analyticalView != null)
            {
                try
                {
                    analyticalDataEntity = analyticalView.GetEntity(ANALYTICAL_MODEL_SCHEMA);

                    if (analyticalDataEntity.IsValid())
                    {
                        propertySet = null;

                        // Double maps take UnitTypeId.Custom on both read and write to match the
                        // Custom spec of the field; other types use the overload without units.
                        if(typeof(T) == typeof(double))
                        {
                            propertySet = analyticalDataEntity.Get<IDictionary<String, T>>(psetName, UnitTypeId.Custom);
                        }
                        else
                        {
                            propertySet = analyticalDataEntity.Get<IDictionary<String, T>>(psetName);
                        }                        

                        // The key is overwritten or added. Example: SetIntProperty(view, "Parent",
                        // 42) over a stored {"Parent": 7} stores {"Parent": 42}, and other keys in
                        // that map are kept.
                        if (propertySet.ContainsKey(propertyName))
                        {
                            propertySet[propertyName] = propertyValue;
                        }
                        else
                        {
                            propertySet.Add(propertyName, propertyValue);
                        }

                        if(typeof(T) == typeof(double))
                        {
                            analyticalDataEntity.Set<IDictionary<String, T>>(psetName, propertySet, UnitTypeId.Custom);
                        }
                        else
                        {
                            analyticalDataEntity.Set<IDictionary<String, T>>(psetName, propertySet);
                        }
                        
                        // Writing the entity back stores the changed map; until then only the
                        // local copy holds it.
                        analyticalView.SetEntity(analyticalDataEntity);
                    }
                }
                catch(Exception ex)
                {
                    resEx = ex;
                    System.Console.WriteLine(resEx.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns null for a null view or a missing model entity. It also returns null when any
        /// exception occurs in the read or the cast, which is printed and not rethrown. psetName
        /// must be one of the four map field names.
        /// </summary>
        protected static Dictionary<String, T> GetProperties<T>(View analyticalView, String psetName)
        {
            Entity analyticalDataEntity = null;
            IDictionary<String, T> dict = null;
            Exception resEx = null;

            if (ANALYTICAL_MODEL_SCHEMA == null)
            {
                InitSchema();
            }

            if (analyticalView == null)
                return null;

            dict = null;

            try
            {
                analyticalDataEntity = analyticalView.GetEntity(ANALYTICAL_MODEL_SCHEMA);

                if (analyticalDataEntity.IsValid())
                {
                    if(typeof(T) == typeof(double))
                    {
                        dict = analyticalDataEntity.Get<IDictionary<String, T>>(psetName, UnitTypeId.Custom);
                    }
                    else
                    {
                        dict = analyticalDataEntity.Get<IDictionary<String, T>>(psetName);
                    }
                    
                    Dictionary<String, T> result = (Dictionary<String, T>)dict;

                    return result;
                }
            }
            catch (Exception ex)
            {
                resEx = ex;
                System.Console.WriteLine(resEx.Message);
            }

            return null;
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Устанавливает свойства Boolean для заданного вида
        /// </summary>
        public static void SetBoolProperty(View view, String propertyName, bool propertyValue)
        {
            // The static setters choose the map by value type and accept any view. On a view
            // without the model entity they write nothing.
            if (view != null)
            {
                SetProperty<bool>(view, "BoolProperties", propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Устанавливает свойства Boolean для проекта
        /// </summary>
        public void SetBoolProperty(String propertyName, bool propertyValue)
        {
            // The instance setters target representation_ and do nothing when it is null.
            View3D view = this.representation_;

            if (view != null)
            {
                SetProperty<bool>(view, "BoolProperties", propertyName, propertyValue);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Устанавливает свойства Integer для заданного вида
        /// </summary>
        public static void SetIntProperty(View view, String propertyName, int propertyValue)
        {
            if (view != null)
            {
                SetProperty<int>(view, "IntProperties", propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Устанавливает свойства Integer для проекта
        /// </summary>
        public void SetIntProperty(String propertyName, int propertyValue)
        {
            View3D view = this.representation_;

            if (view != null)
            {
                SetProperty<int>(view, "IntProperties", propertyName, propertyValue);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Устанавливает свойства String для заданного вида
        /// </summary>
        public static void SetStringProperty(View view, String propertyName, String propertyValue)
        {
            if (view != null)
            {
                SetProperty<String>(view, "StringProperties", propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Устанавливает свойства String для проекта
        /// </summary>
        public void SetStringProperty(String propertyName, String propertyValue)
        {
            View3D view = this.representation_;

            if (view != null)
            {
                SetProperty<String>(view, "StringProperties", propertyName, propertyValue);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Устанавливает свойства Double для заданного вида
        /// </summary>
        public static void SetDoubleProperty(View view, String propertyName, double propertyValue)
        {
            if (view != null)
            {
                SetProperty<double>(view, "DoubleProperties", propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Устанавливает свойства Double для проекта
        /// </summary>
        public void SetDoubleProperty(String propertyName, double propertyValue)
        {
            View3D view = this.representation_;

            if (view != null)
            {
                SetProperty<double>(view, "DoubleProperties", propertyName, propertyValue);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Получает свойства Boolean для заданного вида
        /// </summary>
        public static Dictionary<String, bool> GetBoolProperties(View view)
        {
            if (view != null)
            {
                // The map getters return whatever GetProperties returns, including null when
                // nothing could be read.
                return GetProperties<bool>(view, "BoolProperties");
            }

            return null;
        }

        /// <summary>
        /// Получает свойства Boolean для проекта
        /// </summary>
        public Dictionary<String, bool> GetBoolProperties()
        {
            View3D view = this.representation_;

            if (view != null)
            {
                // The instance getters read from representation_ and return null when it is not
                // set.
                String psetName = "BoolProperties";
                Dictionary<String, bool> result = GetProperties<bool>(view, psetName);
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойства Integer для заданного вида
        /// </summary>
        public static Dictionary<String, int> GetIntProperties(View view)
        {
            if (view != null)
            {
                return GetProperties<int>(view, "IntProperties");
            }

            return null;
        }

        /// <summary>
        /// Получает свойства Integer для проекта
        /// </summary>
        public Dictionary<String, int> GetIntProperties()
        {
            View3D view = this.representation_;

            if (view != null)
            {
                String psetName = "IntProperties";
                Dictionary<String, int> result = GetProperties<int>(view, psetName);
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойства String для заданного вида
        /// </summary>
        public static Dictionary<String, String> GetStringProperties(View view)
        {
            if (view != null)
            {
                return GetProperties<String>(view, "StringProperties");
            }

            return null;
        }

        /// <summary>
        /// Получает свойства String для проекта
        /// </summary>
        public Dictionary<String, String> GetStringProperties()
        {
            View3D view = this.representation_;

            if (view != null)
            {
                String psetName = "StringProperties";
                Dictionary<String, String> result = GetProperties<String>(view, psetName);
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойства Double для заданного вида
        /// </summary>
        public static Dictionary<String, double> GetDoubleProperties(View view)
        {
            if (view != null)
            {
                return GetProperties<double>(view, "DoubleProperties");
            }

            return null;
        }

        /// <summary>
        /// Получает свойства Double для проекта
        /// </summary>
        public Dictionary<String, double> GetDoubleProperties()
        {
            View3D view = this.representation_;

            if (view != null)
            {
                String psetName = "DoubleProperties";
                Dictionary<String, double> result = GetProperties<double>(view, psetName);
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойство Boolean для заданного вида по имени
        /// </summary>
        public static bool? GetBoolProperty(View view, String propertyName)
        {
            Dictionary<String, bool> dict;

            if (view != null)
            {
                dict = GetProperties<bool>(view, "BoolProperties");
            }
            else
            {
                dict = null;
            }

            // Null means the key is absent or no map could be read, so an absent key is told apart
            // from a stored false.
            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    bool? result = dict[propertyName];
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Получает свойство Boolean для проекта по имени
        /// </summary>
        public bool? GetBoolProperty(String propertyName)
        {
            // Reads through GetBoolProperties on representation_ and applies the same rule: null
            // when absent.
            Dictionary<String, bool> dict = this.GetBoolProperties();

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    bool? result = dict[propertyName];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойство Integer для заданного вида по имени
        /// </summary>
        public static int? GetIntProperty(View view, String propertyName)
        {
            Dictionary<String, int> dict;

            if (view != null)
            {
                // The view constructor uses this overload to read Parent from the IntProperties
                // map.
                dict = GetProperties<int>(view, "IntProperties");
            }
            else
            {
                dict = null;
            }

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    int? result = dict[propertyName];
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Получает свойство Integer для проекта по имени
        /// </summary>
        public int? GetIntProperty(String propertyName)
        {
            // Reads through GetIntProperties on representation_; a missing key gives null rather
            // than zero.
            Dictionary<String, int> dict = this.GetIntProperties();

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    int? result = dict[propertyName];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Получает свойство String для заданного вида по имени
        /// </summary>
        public static String GetStringProperty(View view, String propertyName)
        {
            Dictionary<String, String> dict;

            if (view != null)
            {
                dict = GetProperties<String>(view, "StringProperties");
            }
            else
            {
                dict = null;
            }

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    String result = dict[propertyName];
                    return result;
                }
            }

            // A missing key or an unreadable map gives string.Empty rather than null, so a stored
            // empty string cannot be told apart from a missing one.
            return string.Empty;
        }

        /// <summary>
        /// Получает свойство String для проекта по имени
        /// </summary>
        public String GetStringProperty(String propertyName)
        {
            // Same rule on representation_: a missing key gives string.Empty.
            Dictionary<String, String> dict = this.GetStringProperties();

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    String result = dict[propertyName];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            GC.KeepAlive(this);
            return string.Empty;
        }

        /// <summary>
        /// Получает свойство Double для заданного вида по имени
        /// </summary>
        public static double? GetDoubleProperty(View view, String propertyName)
        {
            Dictionary<String, double> dict;

            if (view != null)
            {
                // GetProperties reads the double map with UnitTypeId.Custom, the same unit
                // SetProperty writes with, so the value comes back as stored.
                dict = GetProperties<double>(view, "DoubleProperties");
            }
            else
            {
                dict = null;
            }

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    double? result = dict[propertyName];
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Получает свойство Double для проекта по имени
        /// </summary>
        public double? GetDoubleProperty(String propertyName)
        {
            // Reads through GetDoubleProperties on representation_; a missing key gives null
            // rather than zero.
            Dictionary<String, double> dict = this.GetDoubleProperties();

            if (dict != null && dict.Count > 0)
            {
                if (dict.ContainsKey(propertyName))
                {
                    double? result = dict[propertyName];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            GC.KeepAlive(this);
            return null;
        }
        #endregion
    }
}
