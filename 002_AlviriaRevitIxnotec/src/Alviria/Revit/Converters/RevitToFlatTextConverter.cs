/*
 * Converts a Revit document into the flat-text IxnotecModel, and converts such a model into Revit
 * analytical elements. The View3D overload runs a fixed pipeline. PrepareData caches levels,
 * grids, doors, rooms, stairs and the maps of which inserts and separators touch which rooms, and
 * the Create steps and DefineTopology then build numbered model objects. Later steps find earlier
 * objects through model.GetLink and through the level groups made by CreateLevels, so their call
 * order matters. Every step reports to the IProgressProvider, whose stages must be added before
 * PrepareData and advanced with Next between steps.
 */
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Converters
{
    /// <summary>
    /// Конвертер данных Revit во Flat-text модель Пиротек и обратно в аналитическую модель пожара.
    /// </summary>
    public class RevitToFlatTextConverter
    {
        /// <summary>
        /// Revit document used by every collector, element lookup and transaction in this class; it
        /// is set once by the constructor and never replaced.
        /// </summary>
        Document _document;

        /// <summary>
        /// Progress and log sink. It is null after construction and is assigned at the start of
        /// each Convert overload, so the private steps may only run from inside a Convert call that
        /// has set it.
        /// </summary>
        Alviria.Revit.Utils.IProgressProvider _progress;

        // Storing revit objects

        SortedDictionary<double, Level> _levels;

        /// <summary>
        /// Straight grids only, since PrepareData skips curved ones; CreateAxis can therefore treat
        /// each grid curve's two end points as a plan line.
        /// </summary>
        List<Element> _grids;

        /// <summary>
        /// Doors visible in the active view plus doors nested in window families; it only feeds the
        /// doors stage total, while passes are built from _doorsMap.
        /// </summary>
        List<Element> _doors;

        /// <summary>
        /// Each room paired with the SpatialElementGeometryResults computed once in PrepareData.
        /// CreateCompartmentsFromRevitRooms reuses these results for GComp geometry and room
        /// height. Only rooms whose geometry could be calculated and yielded a solid are stored.
        /// </summary>
        List<Tuple<SpatialElement, SpatialElementGeometryResults>> _rooms;

        /// <summary>
        /// Stairs gathered from multistory stairs and from the Stairs category;
        /// CreateStairsFromRevitStairs makes one group per entry and increments its stage once per
        /// entry.
        /// </summary>
        List<Autodesk.Revit.DB.Architecture.Stairs> _stairs;

        // Flat-text - to - Revit mapping objects in the order of computation

        Dictionary<ElementId, TopologyItem> _ventsMap;

        /// <summary>
        /// Door element id to TopologyItem listing each touching room with that room face's normal.
        /// It is the door counterpart of _ventsMap, which holds windows and wall openings, and it
        /// is filled only by the insert scan in PrepareData.
        /// </summary>
        Dictionary<ElementId, TopologyItem> _doorsMap;

        /// <summary>
        /// Room separation line id to the distinct ids of the rooms it bounds. PrepareData fills it
        /// from boundary segments, and CreatePassesFromRevitRoomSeparators turns each entry into
        /// passes.
        /// </summary>
        Dictionary<ElementId, List<ElementId>> _separatorsMap;

        /// <summary>
        /// Stairs run id to the room found to contain the run, holding at most one room per run.
        /// CreateStairsFromRevitStairs fills it and DefineTopology reads it.
        /// </summary>
        Dictionary<ElementId, List<ElementId>> _runsMap;

        /// <summary>
        /// Revit stairs id to the model group holding that stair's runs, landings and railings;
        /// DefineTopology uses it to add run railings to the same group.
        /// </summary>
        Dictionary<ElementId, Alviria.Revit.Ixnotec.FlatText.GroupItem> _stairsMap;

        Dictionary<int, string> STAGES_MAP;

        /// <summary>
        /// Создает конвертер Револьвской информаоции во Flat-text.
        /// </summary>
        /// <param name="document">Текущий документ Revit.</param>
        public RevitToFlatTextConverter( Document document )
        {
            // The constructor only stores the document and creates empty collections; nothing is
            // read from Revit until a Convert overload runs.
            _document = document;
            // Stays null until a Convert overload supplies a provider.
            _progress = null;

            // PrepareData clears and refills these five element collections on each run.
            _levels = new SortedDictionary<double, Level>();
            _grids = new List<Element>();
            _doors = new List<Element>();
            _rooms = new List<Tuple<SpatialElement, SpatialElementGeometryResults>>();
            _stairs = new List<Autodesk.Revit.DB.Architecture.Stairs>();

            // _runsMap is cleared by CreateStairsFromRevitStairs. _ventsMap, _doorsMap,
            // _separatorsMap and _stairsMap are only ever added to in this class, so their entries
            // remain for the lifetime of the instance.
            _ventsMap = new Dictionary<ElementId, TopologyItem>();
            _doorsMap = new Dictionary<ElementId, TopologyItem>();
            _separatorsMap = new Dictionary<ElementId, List<ElementId>>();
            _runsMap = new Dictionary<ElementId, List<ElementId>>();
            _stairsMap = new Dictionary<ElementId, Alviria.Revit.Ixnotec.FlatText.GroupItem>();
            STAGES_MAP = new Dictionary<int, string>();
        }

        /// <summary>
        /// Конвертирует модель Пиротек в аналитическую модель пожара.
        /// </summary>
        /// <param name="model">Модель Пиротек для конвертации.</param>
        /// <param name="creationOptions">Параметры создания аналитической модели.</param>
        /// <param name="provider">Поставщик данных о ходе и сообщениях процесса конвертации.</param>
        /// <returns>Аналитическая модель пожара.</returns>
        public FireAnalyticalModel Convert( Ixnotec.FlatText.IxnotecModel model, FireModelParameters creationOptions, Alviria.Revit.Utils.IProgressProvider provider )
        {
            // Each Next call in this method moves the provider to its following stage, and each
            // per-item Increment counts against that stage. The provider is therefore expected to
            // already hold the six visualisation stages whose totals the View3D Convert sets from
            // the Passes, VentsV, VentsH, Stairs, Railings and Comps counts, in that order.
            _progress = provider;
            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VIEW_CREATION_START_MSG );

            FireAnalyticalModel analyticalModel;
            // The analytical model is created and committed in a transaction of its own before any
            // object is built. It therefore persists and is returned even when the object-creation
            // transaction below is aborted.
            using (Transaction t = new Transaction( _document, string.Format( "{0} - {1}", Ixnotec.FlatText.StringConstants.APPLICATION_NAME, Ixnotec.FlatText.StringConstants.MODEL_CREATION_TRANSACTIONS_ANALYTICAL_VIEW_CREATION ) )) {
                t.Start();
                analyticalModel = FireAnalyticalModel.CreateModel( _document, creationOptions );
                t.Commit();
            }

            // initialize mapping service
            var mapping = Services.ServiceProvider.Instance.GetService<Services.MappingService>();

            // Both transactions are declared outside the try so the finally block can dispose
            // whichever were created. Disposing a Revit transaction that was started but not
            // committed rolls back its changes.
            Transaction tr = null;
            Transaction ta = null;
            try {
                tr = new Transaction( _document, string.Format( "{0} - {1}", Ixnotec.FlatText.StringConstants.APPLICATION_NAME, Ixnotec.FlatText.StringConstants.MODEL_CREATION_TRANSACTIONS_ANALYTICAL_OBJECTS_CREATION ) );
                tr.Start();
                // Materials and groups are created inside the object transaction, before the first
                // ToRevitObject call, so they already exist when any item is converted.
                analyticalModel.CreateAnalyticalMaterials();
                analyticalModel.CreateAnalyticalGroups();
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // Each pass becomes one Revit element through ToRevitObject, with
                // UnusualDoorsGeometry taken from the creation options. A failure on one pass is
                // caught and logged with its key under the @A-PASS tag, and the loop moves on. The
                // stage is incremented for every pass, whether it was converted or not.
                foreach (var pass in model.Passes.Items) {
                    try {
                        Ixnotec.FlatText.Pass passObj = pass.Value;

                        var analyticalPhysicalObject = passObj.ToRevitObject( analyticalModel, creationOptions.UnusualDoorsGeometry );
                        // The comment is written only when an element was created and the mapping
                        // service reports itself valid. Otherwise the element is kept but gets no
                        // comment text.
                        if (analyticalPhysicalObject != null && mapping.IsValid()) {
                            string comments = null;

                            // The comment is a chain of semicolon-terminated fields: the key, then
                            // the name and the comment when each is not empty, then the mapped
                            // property string. For key 3, name D1, an empty comment and no
                            // classifier match, the result is "3; D1;".
                            comments = string.Format( "{0};", pass.Key );
                            if (!String.IsNullOrEmpty( pass.Value.Name )) {
                                comments += string.Format( " {0};", pass.Value.Name );
                            }

                            if (!String.IsNullOrEmpty( pass.Value.Comment )) {
                                comments += string.Format( " {0};", pass.Value.Comment );
                            }

                            // The classifier is looked up from the item's comment text. A negative
                            // id means no match, and then no property field is appended.
                            int propertyCodeId = mapping.GetClaccificatorCodeId( pass.Value.Comment );
                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0};", properties );
                            }

                            // The parameter is set only when the created element exposes the
                            // instance comments parameter; a null parameter leaves the element
                            // without a comment and raises no error.
                            var commentsParam = analyticalPhysicalObject.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-PASS {0})", pass.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // Vertical vents follow the same pattern as passes, but they receive
                // UnusualWindowsGeometry and log failures under the @A-VENTV tag.
                foreach (var ventV in model.VentsV.Items) {
                    try {
                        Ixnotec.FlatText.VentVItem ventVObj = ventV.Value;

                        var ventAnalytical = ventVObj.ToRevitObject( analyticalModel, creationOptions.UnusualWindowsGeometry );
                        if (ventAnalytical != null && mapping.IsValid()) {
                            string comments = null;

                            comments = string.Format( "{0};", ventV.Key );
                            if (!String.IsNullOrEmpty( ventV.Value.Name )) {
                                comments += string.Format( " {0};", ventV.Value.Name );
                            }

                            if (!String.IsNullOrEmpty( ventV.Value.Comment )) {
                                comments += string.Format( " {0};", ventV.Value.Comment );
                            }

                            int propertyCodeId = mapping.GetClaccificatorCodeId( ventV.Value.Comment );
                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0};", properties );
                            }

                            var commentsParam = ventAnalytical.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-VENTV {0})", ventV.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // Horizontal vents also use the window geometry option, and their failures are
                // logged under the @A-VENTH tag.
                foreach (var ventH in model.VentsH.Items) {
                    try {
                        Ixnotec.FlatText.VentHItem ventHObj = ventH.Value;

                        var ventAnalytical = ventHObj.ToRevitObject( analyticalModel, creationOptions.UnusualWindowsGeometry );
                        if (ventAnalytical != null && mapping.IsValid()) {
                            string comments = null;

                            comments = string.Format( "{0};", ventH.Key );
                            if (!String.IsNullOrEmpty( ventH.Value.Name )) {
                                comments += string.Format( " {0};", ventH.Value.Name );
                            }

                            if (!String.IsNullOrEmpty( ventH.Value.Comment )) {
                                comments += string.Format( " {0};", ventH.Value.Comment );
                            }

                            int propertyCodeId = mapping.GetClaccificatorCodeId( ventH.Value.Comment );
                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0};", properties );
                            }

                            var commentsParam = ventAnalytical.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-VENTH {0})", ventH.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }

                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // Stairs take no geometry option. Their comment is built exactly as for passes,
                // and failures are logged under @A-STAIR.
                foreach (var stair in model.Stairs.Items) {
                    try {
                        var stairElement = stair.Value.ToRevitObject( analyticalModel );
                        if (stairElement != null && mapping.IsValid()) {
                            string comments = null;

                            comments = string.Format( "{0};", stair.Key );
                            if (!String.IsNullOrEmpty( stair.Value.Name )) {
                                comments += string.Format( " {0};", stair.Value.Name );
                            }

                            if (!String.IsNullOrEmpty( stair.Value.Comment )) {
                                comments += string.Format( " {0};", stair.Value.Comment );
                            }

                            int propertyCodeId = mapping.GetClaccificatorCodeId( stair.Value.Comment );
                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0};", properties );
                            }

                            var commentsParam = stairElement.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-STAIR {0})", stair.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // Railings are converted like stairs, with no geometry option, and failures are
                // logged under @A-RAILING.
                foreach (var railing in model.Railings.Items) {
                    try {
                        var railingElement = railing.Value.ToRevitObject( analyticalModel );
                        if (railingElement != null && mapping.IsValid()) {
                            string comments = null;

                            comments = string.Format( "{0};", railing.Key );
                            if (!String.IsNullOrEmpty( railing.Value.Name )) {
                                comments += string.Format( " {0};", railing.Value.Name );
                            }

                            if (!String.IsNullOrEmpty( railing.Value.Comment )) {
                                comments += string.Format( " {0};", railing.Value.Comment );
                            }

                            int propertyCodeId = mapping.GetClaccificatorCodeId( railing.Value.Comment );
                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0};", properties );
                            }

                            var commentsParam = railingElement.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-RAILING {0})", railing.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_START_MSG );
                _progress.Next();

                // The compartment comment is built differently. It starts from the stored comment
                // alone, without key or name, and the property string is appended after a single
                // space with no trailing semicolon.
                foreach (var comp in model.Comps.Items) {
                    try {
                        var compElement = comp.Value.ToRevitObject( analyticalModel );
                        if (compElement != null && mapping.IsValid()) {
                            string comments = comp.Value.Comment;

                            // The classifier is searched first by the compartment's name and, only
                            // when that gives a negative id, by its comment. For example, an
                            // unmatched name and a comment matched to id 7 give the comment, a
                            // space, and the property string of id 7.
                            int propertyCodeId = mapping.GetClaccificatorCodeId( comp.Value.Name );
                            if (propertyCodeId < 0) {
                                propertyCodeId = mapping.GetClaccificatorCodeId( comp.Value.Comment );
                            }

                            if (propertyCodeId >= 0) {
                                var properties = mapping.GetPropertiesStringById( propertyCodeId );
                                comments += string.Format( " {0}", properties );
                            }

                            var commentsParam = compElement.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
                            if (commentsParam != null)
                                commentsParam.Set( comments );
                        }
                    } catch (Exception) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (@A-COMP {0})", comp.Key ) );
                    }

                    _progress.CurrentStage().Increment();
                }
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_END_MSG );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_SAVE_DB_CHANGES_START_MSG );

                // All per-item elements are committed together here. Per-item errors are already
                // caught inside the loops, so only an exception thrown between loops can skip this
                // commit; the finally block then disposes the uncommitted transaction and its
                // elements are lost.
                tr.Commit();
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_SAVE_DB_CHANGES_END_MSG );

                // A second transaction adds the property object and the crop box object, and it
                // starts only after the analytical elements above are committed.
                ta = new Transaction( _document, string.Format( "{0} - {1}", Ixnotec.FlatText.StringConstants.APPLICATION_NAME, Ixnotec.FlatText.StringConstants.MODEL_CREATION_TRANSACTIONS_VIRTUAL_ANALYTICAL_OBJECTS_CREATION ) );
                ta.Start();
                analyticalModel.CreatePropertyObject();
                analyticalModel.CreateCropBoxObject( 5, 5, 5 );

                // When the mapping service knows the "model" classifier, its property string
                // becomes the comment of the model property element. A negative id leaves that
                // comment untouched.
                var modelProp = analyticalModel.GetModelPropertyElement();
                if (modelProp != null && mapping.IsValid()) {
                    string code = null;

                    int classificatorId = mapping.GetClaccificatorCodeId( "model" );
                    if (classificatorId >= 0) {
                        code = mapping.GetCode( classificatorId );
                        modelProp.SetComment( mapping.GetPropertiesStringById( classificatorId ) );
                    }
                }

                ta.Commit();

                // Writing the flat-text model into the property element and hiding objects in
                // other views happen after ta is committed, outside both transactions of this
                // method.
                model.saveToModelPropertyObject( analyticalModel.GetModelPropertyElement() );
                analyticalModel.HideAnalyticalObjectsInAnotherViews();
                analyticalModel.HideObjectsFromAnotherViews();

                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VIEW_CREATION_END_MSG );
            } catch (InvalidOperationException) {
                // Only System.InvalidOperationException is caught here. It logs the abort message,
                // and the method still returns the analytical model created in the first
                // transaction. Other exception types reach the caller after the finally block
                // runs.
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ANALYTICAL_VIEW_CREATION_ABORT_MSG );
            } finally {
                if (tr != null)
                    tr.Dispose();
                if (ta != null)
                    ta.Dispose();
            }

            // GC.KeepAlive(this) only keeps the converter reachable up to this call; the same call
            // closes every method of this class.
            GC.KeepAlive( this );
            return analyticalModel;
        }

        /// <summary>
        /// Конвертирует трехмерное представление Ревита в Псевдо-Аналитическую Модель Пожарной Заищиты.
        /// </summary>
        /// <param name="viewToConver">Исходное Ревит-представление – аналитическая, физическая 3D-модель.</param>
        /// <param name="provider">Поставщик данных о ходе и сообщениях процесса конвертации.</param>
        /// <returns>Псевдо-аналитическая модель пожарной защиты.</returns>
        public Ixnotec.FlatText.IxnotecModel Convert( View3D viewToConver, Alviria.Revit.Utils.IProgressProvider provider )
        {
            // Both arguments are checked for null up front and throw InvalidArgumentException
            // before any model or progress state is touched.
            if (viewToConver == null) {
                throw new Ixnotec.FlatText.Exceptions.InvalidArgumentException();
            }

            if (provider == null) {
                throw new Ixnotec.FlatText.Exceptions.InvalidArgumentException();
            }

            _progress = provider;

            Ixnotec.FlatText.IxnotecModel model = null;

            // Everything from model creation to the final stage totals runs inside one try. An
            // InvalidOperationException at any step logs the failure and makes the method return
            // null, which discards the partly built model.
            try {
                // Инициализация модели.
                model = Ixnotec.FlatText.IxnotecModel.Create();

                // Инициализация отображения процесса конвертации.

                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_DATA_PREPARING );
                // Fifteen stages are added in call order. PrepareData reports against the first,
                // data preparation, and the next eight are reached by the eight Next calls below.
                // The last six, the visualisation stages, are only sized here and are advanced by
                // the analytical Convert.
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_LEVELS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_GRIDS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_ROOMS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_DOORS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_WINDOWS_AND_OPENINGS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_STAIRS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_SEPARATORS_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_TOPOLOGY_HANDLING );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_PASS_VISUALISATION );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_VENTV_VISUALISATION );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_VENTH_VISUALISATION );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_STAIR_VISUALISATION );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_RAILING_VISUALISATION );
                _progress.AddStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_COMP_VISUALISATION );

                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_START_MSG );
                _progress.Start();

                // PrepareData must run before any Create step. It fills the element lists and the
                // door, vent and separator maps those steps iterate, and it sets most stage
                // totals.
                PrepareData();

                // Создание уровней
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_LEVEL_CREATION_START_MSG );
                _progress.Next();
                // Levels come first because CreateLevels builds the per-level groups. Rooms, vents
                // and stairs later find a level's group by matching an OClass Tag to a Revit level
                // id.
                CreateLevels( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_LEVEL_CREATION_END_MSG );

                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_GRID_CREATION_START_MSG );
                _progress.Next();
                CreateAxis( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_GRID_CREATION_END_MSG );

                // Создание помещений
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_COMP_CREATION_START_MSG );
                _progress.Next();
                // Rooms must be converted before doors, vents, stairs and separators, because
                // those steps reach compartments only through model.GetLink on a room id.
                CreateCompartmentsFromRevitRooms( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_COMP_CREATION_END_MSG );

                // Создание проемов-дверей
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_DOORS_CREATION_START_MSG );
                _progress.Next();
                CreatePassesFromRevitDoors( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_DOORS_CREATION_END_MSG );

                // Создание вертикальных проемов – окон и проемов стен.
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_VENTV_CREATION_START_MSG );
                _progress.Next();
                CreateVentsV( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_VENTV_CREATION_END_MSG );

                // Создание лестниц.
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAIRS_CREATION_START_MSG );
                _progress.Next();
                // This call fills _runsMap and _stairsMap, which DefineTopology reads, so it has
                // to run before topology. It also creates the run-type stairs that landings and
                // floor holes are checked against.
                CreateStairsFromRevitStairs( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAIRS_CREATION_END_MSG );

                // Создание проемов-перегородок Помещений.
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_DIVIDERS_CREATION_START_MSG );
                _progress.Next();
                CreatePassesFromRevitRoomSeparators( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_DIVIDERS_CREATION_END_MSG );

                // Построение топологии.
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_TOPOLOGY_POINTS_START_MSG );
                _progress.Next();
                // The topology total is set again once _runsMap is filled, and this value replaces
                // the one PrepareData set. DefineTopology increments once per _runsMap entry.
                Alviria.Revit.Utils.IProgressStage topologyStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_TOPOLOGY_HANDLING );
                if (topologyStage != null)
                    topologyStage.Total = _runsMap.Count;
                DefineTopology( model );
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_TOPOLOGY_POINTS_END_MSG );

                // Инициализм стадии построения видов.

                Alviria.Revit.Utils.IProgressStage passesViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_PASS_VISUALISATION );
                // The visualisation stages are sized from the finished model's collections. The
                // analytical Convert increments once per item of each collection, so each stage
                // ends exactly at its total.
                if (passesViewStage != null)
                    passesViewStage.Total = model.Passes.Items.Count;

                Alviria.Revit.Utils.IProgressStage ventVViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_VENTV_VISUALISATION );
                if (ventVViewStage != null)
                    ventVViewStage.Total = model.VentsV.Items.Count;

                Alviria.Revit.Utils.IProgressStage ventHViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_VENTH_VISUALISATION );
                if (ventHViewStage != null)
                    ventHViewStage.Total = model.VentsH.Items.Count;

                Alviria.Revit.Utils.IProgressStage stairViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_STAIR_VISUALISATION );
                if (stairViewStage != null)
                    stairViewStage.Total = model.Stairs.Items.Count;

                Alviria.Revit.Utils.IProgressStage railingViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_RAILING_VISUALISATION );
                if (railingViewStage != null)
                    railingViewStage.Total = model.Railings.Items.Count;

                Alviria.Revit.Utils.IProgressStage compsViewStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_COMP_VISUALISATION );
                if (compsViewStage != null)
                    compsViewStage.Total = model.Comps.Items.Count;

                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_SUCCESS_MSG );

                return model;
            } catch (InvalidOperationException) {
                _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_FAILED_MSG );
            }

            GC.KeepAlive( this );
            return null;
        }

        /// <summary>
        /// Reads the document once and caches what the later steps need: building-story levels by
        /// elevation, straight grids, doors, rooms with their geometry, and stairs. It also builds
        /// the maps from doors, windows, openings and separation lines to the rooms they touch. It
        /// then sets the totals of most progress stages from the collected counts.
        /// </summary>
        void PrepareData()
        {
            // Уровни

            // Получение данных о Уровнях.
            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_LEVELS_MSG );
            _levels.Clear();
            using (FilteredElementCollector collector = new FilteredElementCollector( _document )) {
                var levelElements = collector.WhereElementIsNotElementType().OfClass( typeof( Level ) ).ToElements();
                foreach (Level level in levelElements) {
                    // Only levels marked as building stories are kept. A missing parameter or a
                    // value of 0 skips the level.
                    var includingIntoCount = level.get_Parameter( BuiltInParameter.LEVEL_IS_BUILDING_STORY );
                    if (includingIntoCount == null || includingIntoCount.AsInteger() == 0) {
                        // Если не учитываем при подсчете этажей зданий то
                        // пропускаем
                        continue;
                    }

                    // Levels are keyed by elevation in Revit internal units, so later iteration
                    // runs from lowest to highest. When two stories share an elevation, the one
                    // collected first is kept, and the other is logged with both names and never
                    // becomes a model level.
                    if (_levels.ContainsKey( level.Elevation ) == false) {
                        _levels.Add( level.Elevation, level );
                    } else {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_INVALID_LEVELS_MSG + string.Format( ". ({0}; {1})", _levels[level.Elevation].Name, level.Name ) );
                        continue;
                    }
                }
            }

            // Получение данных об Основных осях.
            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_GRIDS_MSG );
            _grids.Clear();

            using (FilteredElementCollector collector = new FilteredElementCollector( _document ).WhereElementIsNotElementType().OfClass( typeof( Autodesk.Revit.DB.Grid ) )) {
                foreach (Autodesk.Revit.DB.Grid grid in collector) {
                    // Curved grids are dropped here, and only straight grids reach CreateAxis.
                    if (grid.IsCurved == false) {
                        _grids.Add( grid );
                    }
                }
            }

            // Получение данных о Дверях. Получаем купе-двери, вложенные в панель.

            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_DOORS_MSG );
            _doors.Clear();
            // Doors are collected from the document's active view only, not from the whole
            // document.
            using (FilteredElementCollector collector = new FilteredElementCollector( _document, _document.ActiveView.Id )) {
                _doors.AddRange( collector.WhereElementIsNotElementType().OfClass( typeof( FamilyInstance ) ).OfCategory( BuiltInCategory.OST_Doors ).ToElements() );
            }

            using (FilteredElementCollector collector = new FilteredElementCollector( _document, _document.ActiveView.Id )) {
                // Doors nested as sub-components of window family instances are added too. A
                // sub-component qualifies only when its runtime type is exactly FamilyInstance and
                // its category is Doors.
                foreach (FamilyInstance system in collector.WhereElementIsNotElementType().OfClass( typeof( FamilyInstance ) ).OfCategory( BuiltInCategory.OST_Windows ).ToElements()) {
                    foreach (ElementId subComponentId in system.GetSubComponentIds()) {
                        Element subComponent = _document.GetElement( subComponentId );
                        if (subComponent != null && subComponent.GetType() == typeof( FamilyInstance ) && subComponent.Category != null && subComponent.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors) {
                            _doors.Add( subComponent );
                        }
                    }
                }
            }


            // Получение данных о Помещениях.

            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_ROOMS_MSG );
            _rooms.Clear();

            SpatialElementBoundaryOptions boundaryOptions = new SpatialElementBoundaryOptions();
            // One geometry calculator built with default boundary options serves all rooms, and
            // the same options object is reused below for boundary segments.
            SpatialElementGeometryCalculator CalCulator = new SpatialElementGeometryCalculator( _document, boundaryOptions );

            // Выбираем все пространственные элементы.
            using (FilteredElementCollector collector = new FilteredElementCollector( _document )) {
                var spatialElements = collector.OfClass( typeof( SpatialElement ) ).ToElements();

                var stage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_DATA_PREPARING );
                if (stage != null) {
                    // The data-preparation total counts every spatial element, but only elements
                    // that pass the three geometry checks reach the Increment at the end of the
                    // loop body.
                    stage.Total = spatialElements.Count;
                }

                // Проходим по всем помещениям и определяем их связи с окнами, дверями, проемами и разделителями.
                foreach (SpatialElement element in spatialElements) {
                    // A room is logged with its id and name and skipped at the first of three
                    // failures: the geometry cannot be calculated, the results are null, or the
                    // solid is null.
                    if (SpatialElementGeometryCalculator.CanCalculateGeometry( element ) == false) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_INVALID_ROOM_GEOMETRY_MSG + string.Format( ". (id:{0} {1})", element.Id.IntegerValue, element.Name ) );
                        continue;
                    }

                    // Получаем геометрию помещения
                    SpatialElementGeometryResults results = CalCulator.CalculateSpatialElementGeometry( element );
                    if (results == null) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_INVALID_ROOM_GEOMETRY_MSG + string.Format( ". (id:{0} {1})", element.Id.IntegerValue, element.Name ) );
                        continue;
                    }

                    Solid solid = results.GetGeometry();
                    if (solid == null) {
                        _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_INVALID_ROOM_GEOMETRY_MSG + string.Format( ". (id:{0} {1})", element.Id.IntegerValue, element.Name ) );
                        continue;
                    }

                    // The room is stored before the face scan. It therefore becomes a compartment
                    // even when no insert or separator touches it.
                    _rooms.Add( Tuple.Create( element, results ) );
                    foreach (var face in solid.Faces) {
                        var subface = results.GetBoundaryFaceInfo( (Face)face );
                        foreach (var suff in subface) {
                            // Only side subfaces are examined; top and bottom faces never
                            // contribute doors, windows or openings.
                            if (suff.SubfaceType != SubfaceType.Side) {
                                continue;
                            }

                            var hostElement = _document.GetElement( suff.SpatialBoundaryElement.HostElementId );
                            if (hostElement != null) {
                                // Only hosts whose runtime type is exactly Wall are searched for
                                // inserts, and FindInserts is called with all four of its
                                // inclusion flags set to true.
                                if (hostElement.GetType() == typeof( Wall )) {
                                    var insertIds = (hostElement as Wall).FindInserts( true, true, true, true );
                                    var wallSpatialSideFace = suff.GetSpatialElementFace();
                                    var wallSpatialSurface = suff.GetSubface();

                                    Autodesk.Revit.DB.XYZ roomNormal = null;
                                    roomNormal = ((Face)face).ComputeNormal( Autodesk.Revit.DB.UV.Zero );

                                    // The flag stays true only when every edge loop of the room
                                    // face lies in a plane. One non-planar loop skips all inserts
                                    // of this face, because the loops are used as extrusion
                                    // profiles below.
                                    bool areAllSketchPlanesAreVertical = true;
                                    foreach (CurveLoop curveLoop in ((Face)face).GetEdgesAsCurveLoops()) {
                                        if (!curveLoop.HasPlane()) {
                                            areAllSketchPlanesAreVertical = false;
                                            break;
                                        }
                                    }

                                    if (areAllSketchPlanesAreVertical) {
                                        double wallThickness = (hostElement as Wall).Width;

                                        // The room face is extruded along its own normal by the
                                        // wall width, which gives a slab covering the wall
                                        // thickness behind this face. An insert is tied to the
                                        // room only if one of its solids intersects this slab; a
                                        // 0.5-wide wall gives a slab 0.5 deep over the whole face.
                                        Solid roomFaceExtruded = GeometryCreationUtilities.CreateExtrusionGeometry( ((Face)face).GetEdgesAsCurveLoops(), roomNormal, wallThickness );

                                        foreach (var item in insertIds) {
                                            var insert = _document.GetElement( item );
                                            if (insert != null) {
                                                // Non-visible geometry is included when reading each
                                                // insert's geometry, so solids not shown in the view
                                                // still take part in the test.
                                                Options opt = new Options() {
                                                    IncludeNonVisibleObjects = true
                                                };

                                                List<Solid> solids = new List<Solid>();

                                                // Family instances must have a category of Windows
                                                // or Doors. Any other element must be exactly an
                                                // Opening, and everything else is skipped.
                                                if (insert.GetType() == typeof( Autodesk.Revit.DB.FamilyInstance )) {
                                                    if (insert.Category == null) {
                                                        continue;
                                                    }

                                                    if (insert.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Windows && insert.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Doors) {
                                                        continue;
                                                    }
                                                } else if (insert.GetType() != typeof( Opening )) {
                                                    continue;
                                                }

                                                var insertGeometry = insert.get_Geometry( opt );
                                                if (insertGeometry != null) {
                                                    // Solids are taken from the top level of the
                                                    // geometry and from one level inside each
                                                    // GeometryInstance. Deeper nesting and non-solid
                                                    // geometry are ignored.
                                                    foreach (var instGeoItem in insertGeometry) {
                                                        if (instGeoItem.GetType() == typeof( Solid )) {
                                                            solids.Add( (Solid)instGeoItem );
                                                        } else if (instGeoItem.GetType() == typeof( GeometryInstance )) {
                                                            var instGeometry = (instGeoItem as GeometryInstance).GetInstanceGeometry();
                                                            foreach (var geoItem in instGeometry) {
                                                                if (geoItem.GetType() == typeof( Solid )) {
                                                                    solids.Add( (Solid)geoItem );
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                foreach (var insertSolid in solids) {
                                                    Solid instSolidItem = insertSolid;
                                                    // The substitute box uses the rectangle at Min.Z
                                                    // spanning the Min and Max X and Y of the whole
                                                    // insert geometry, extruded upward by the box
                                                    // height. For Min (0,0,0) and Max (3,0.5,7), it is a
                                                    // 3 by 0.5 rectangle extruded 7.
                                                    if (instSolidItem.Faces.Size == 0) {
                                                        // Тело без граней заменяем параллелепипедом по габаритам вставки.
                                                        BoundingBoxXYZ insertBox = insertGeometry.GetBoundingBox();
                                                        var min = insertBox.Min;
                                                        var pt2 = new XYZ( insertBox.Min.X, insertBox.Max.Y, insertBox.Min.Z );
                                                        var pt3 = new XYZ( insertBox.Max.X, insertBox.Max.Y, insertBox.Min.Z );
                                                        var pt4 = new XYZ( insertBox.Max.X, insertBox.Min.Y, insertBox.Min.Z );

                                                        var curvesList = new List<Curve>();
                                                        curvesList.Add( Line.CreateBound( min, pt2 ) );
                                                        curvesList.Add( Line.CreateBound( pt2, pt3 ) );
                                                        curvesList.Add( Line.CreateBound( pt3, pt4 ) );
                                                        curvesList.Add( Line.CreateBound( pt4, min ) );
                                                        CurveLoop profile = CurveLoop.Create( curvesList );

                                                        var profileList = new List<CurveLoop>();
                                                        profileList.Add( profile );
                                                        var zDiff = insertBox.Max.Z - insertBox.Min.Z;

                                                        var normalVector = XYZ.BasisZ;
                                                        instSolidItem = GeometryCreationUtilities.CreateExtrusionGeometry( profileList, normalVector, zDiff );
                                                    }

                                                    // A positive surface area of the intersection counts
                                                    // as contact. Windows and openings go to _ventsMap
                                                    // and doors to _doorsMap, each recording this room
                                                    // with the room face normal, and contacts from other
                                                    // faces or rooms add to the same TopologyItem. After
                                                    // the first intersecting solid, the rest of this
                                                    // insert's solids are skipped.
                                                    var result = BooleanOperationsUtils.ExecuteBooleanOperation( roomFaceExtruded, instSolidItem, BooleanOperationsType.Intersect );
                                                    if (result != null && result.SurfaceArea > 0) {
                                                        if (insert.GetType() == typeof( Autodesk.Revit.DB.FamilyInstance ) && insert.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows) {
                                                            if (_ventsMap.ContainsKey( insert.Id ) == false) {
                                                                _ventsMap.Add( insert.Id, new TopologyItem( insert.Id ) );
                                                            }

                                                            _ventsMap[insert.Id].AddConnectedRoom( element.Id, roomNormal );
                                                            break;
                                                        }

                                                        if (insert.GetType() == typeof( Autodesk.Revit.DB.Opening )) {
                                                            if (_ventsMap.ContainsKey( insert.Id ) == false) {
                                                                _ventsMap.Add( insert.Id, new TopologyItem( insert.Id ) );
                                                            }

                                                            _ventsMap[insert.Id].AddConnectedRoom( element.Id, roomNormal );
                                                            break;
                                                        }

                                                        if (insert.GetType() == typeof( Autodesk.Revit.DB.FamilyInstance ) && insert.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors) {
                                                            if (_doorsMap.ContainsKey( insert.Id ) == false) {
                                                                _doorsMap.Add( insert.Id, new TopologyItem( insert.Id ) );
                                                            }

                                                            _doorsMap[insert.Id].AddConnectedRoom( element.Id, roomNormal );
                                                        }

                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Получаем Границы помещения
                    foreach (var boundaries in element.GetBoundarySegments( boundaryOptions )) // в виде поля 2-мерных линий.
                    {
                        // Boundary segments show which separation lines bound which rooms. Each
                        // line's list gets a room id once, even when the line yields several
                        // segments for that room.
                        foreach (var boundary in boundaries) {
                            var boundaryElement = _document.GetElement( boundary.ElementId );
                            var boundaryCurve = boundary.GetCurve();
                            var secPoint = boundaryCurve.GetEndPoint( 1 );
                            var firstPoint = boundaryCurve.GetEndPoint( 0 );

                            // Затем пробегаемся по элементам и вычленяем границы помещения в виде разделителей помещений.
                            if (boundaryElement != null && boundaryElement.Category != null && boundaryElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_RoomSeparationLines) {
                                if (_separatorsMap.ContainsKey( boundaryElement.Id ) == false) {
                                    _separatorsMap.Add( boundaryElement.Id, new List<ElementId>() );
                                }

                                if (_separatorsMap[boundaryElement.Id].Contains( element.Id ) == false) {
                                    _separatorsMap[boundaryElement.Id].Add( element.Id );
                                }
                            }
                        }
                    }

                    if (_progress.CurrentStage() != null) {
                        _progress.CurrentStage().Increment();
                    }
                }
            }

            // Получение данных о Лестницах.

            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_STAIRS_MSG );
            _stairs.Clear();

            using (FilteredElementCollector collector = new FilteredElementCollector( _document )) {
                // Stairs come from two sources. The first is the stairs on each connected level of
                // every multistory stairs, skipping level ids that do not resolve to a Level. The
                // second is every element in the Stairs category that is a Stairs; other category
                // elements are logged with their id and skipped.
                var multistoryStairsElements = collector.WhereElementIsNotElementType().OfClass( typeof( Autodesk.Revit.DB.Architecture.MultistoryStairs ) ).ToElements();
                if (multistoryStairsElements != null && multistoryStairsElements.Count > 0) {
                    foreach (Autodesk.Revit.DB.Architecture.MultistoryStairs multistoryStairs in multistoryStairsElements) {
                        var levelIds = multistoryStairs.GetAllConnectedLevels();
                        foreach (var levelId in levelIds) {
                            var level = _document.GetElement( levelId ) as Level;
                            if (level == null) {
                                continue;
                            }

                            var stairs = multistoryStairs.GetStairsOnLevel( levelId );
                            if (stairs == null) {
                                continue;
                            }

                            _stairs.Add( stairs );
                        }
                    }
                }
            }

            using (FilteredElementCollector collector = new FilteredElementCollector( _document )) {
                foreach (var element in collector.WhereElementIsNotElementType().OfCategory( BuiltInCategory.OST_Stairs ).ToElements()) {
                    if (!Alviria.Revit.Utils.Common.IsInstance( element, typeof( Autodesk.Revit.DB.Architecture.Stairs ) )) {
                        _progress.AddLogMessage( string.Format( "(id:{0}) {1}", element.Id, Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_INVALID_STAIR_MSG ) );
                        continue;
                    }

                    _stairs.Add( element as Autodesk.Revit.DB.Architecture.Stairs );
                }
            }

            _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_PREPARING_COMPLETE_MSG );

            // Stage totals are set now that the counts are known, and each later step increments
            // its own stage once per item it iterates.
            var levelsStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_LEVELS_HANDLING );
            if (levelsStage != null) {
                levelsStage.Total = _levels.Count;
            }

            var gridsHandlingStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_GRIDS_HANDLING );
            if (gridsHandlingStage != null) {
                gridsHandlingStage.Total = _grids.Count;
            }

            var doorsStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_DOORS_HANDLING );
            if (doorsStage != null) {
                doorsStage.Total = _doors.Count;
            }

            var roomsStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_ROOMS_HANDLING );
            if (roomsStage != null) {
                roomsStage.Total = _rooms.Count;
            }

            var ventsHandlingStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_WINDOWS_AND_OPENINGS_HANDLING );
            if (ventsHandlingStage != null) {
                ventsHandlingStage.Total = _ventsMap.Count;
            }

            var stairsStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_STAIRS_HANDLING );
            if (stairsStage != null) {
                stairsStage.Total = _stairs.Count;
            }

            var dividersHandlingStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_SEPARATORS_HANDLING );
            if (dividersHandlingStage != null) {
                dividersHandlingStage.Total = _separatorsMap.Count;
            }

            var topologyHandslingStage = _progress.GetStage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_STAGES_TOPOLOGY_HANDLING );
            if (topologyHandslingStage != null) {
                // _runsMap is filled only later, by CreateStairsFromRevitStairs, so this sum holds
                // just what the map contains now. Convert replaces it with the run count once
                // stairs have been processed.
                topologyHandslingStage.Total = _runsMap.Count + _doorsMap.Count;
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// For each stored level, from lowest to highest elevation, adds a level entry to LevAxis
        /// and a chain of three records that later steps use to find the level's group. The chain
        /// is an OClassItem tagged with the Revit level id, a GroupTypeItem whose Class is that
        /// OClass number, and a GroupItem of that group type named after the level. Numbers are
        /// assigned as the collection count plus one, so each collection is expected to hold the
        /// numbers 1 to n.
        /// </summary>
        void CreateLevels( Ixnotec.FlatText.IxnotecModel model )
        {
            foreach (var level in _levels) {
                // The level elevation is converted with UnitConverter.Meters before the LevAxe is
                // created, and the Revit level name is copied onto it.
                Ixnotec.FlatText.LevAxe levelObj = Ixnotec.FlatText.LevAxe.CreateLevel( Alviria.Revit.Utils.UnitConverter.Meters( level.Key ) );
                levelObj.Parent = model.LevAxis;
                levelObj.Number = model.LevAxis.Items.Count + 1;
                levelObj.Name = level.Value.Name;
                model.LevAxis.Items.Add( levelObj.Number, levelObj );
                int levelId = level.Value.Id.IntegerValue;
                Ixnotec.FlatText.OClassItem elementObj = Ixnotec.FlatText.OClassItem.Create();
                // The Revit level id stored in Tag is the value compared with a room's, window's
                // or stair base level's id when compartments, vents, stairs and railings are filed
                // into level groups.
                elementObj.Tag = levelId;
                elementObj.Number = model.OClasses.Items.Count + 1;
                elementObj.Parent = model.OClasses;
                model.OClasses.Items.Add( elementObj.Number, elementObj );
                double elementObjNum = elementObj.Number;

                Ixnotec.FlatText.GroupTypeItem groupTypeObj = Ixnotec.FlatText.GroupTypeItem.Create();
                groupTypeObj.Style = 0;
                groupTypeObj.Kind = 4;
                groupTypeObj.Class = (int)elementObjNum;
                groupTypeObj.Number = model.GroupTypes.Items.Count + 1;
                groupTypeObj.Parent = model.GroupTypes;
                model.GroupTypes.Items.Add( groupTypeObj.Number, groupTypeObj );
                int idNum = groupTypeObj.Number;

                Ixnotec.FlatText.GroupItem groupObj = Ixnotec.FlatText.GroupItem.Create();
                groupObj.GroupType = idNum;
                // Worked example: in a model whose collections start empty, the first level gets
                // LevAxe 1, OClass 1, GroupType 1 with Class 1, and Group 1 with GroupType 1. The
                // second level repeats the chain with number 2.
                groupObj.Number = model.Groups.Items.Count + 1;
                groupObj.Parent = model.Groups;
                groupObj.Name = levelObj.Name;
                model.Groups.Items.Add( groupObj.Number, groupObj );

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Adds one LevAxe axis per straight grid, built from the X and Y of the grid line's two
        /// end points converted to meters, so the axis is a plan line. Numbering continues in the
        /// same LevAxis collection after the levels: with three levels, the first grid is number 4.
        /// </summary>
        void CreateAxis( Ixnotec.FlatText.IxnotecModel model )
        {
            foreach (Autodesk.Revit.DB.Grid grid in _grids) {
                // Используем только линейные оси.
                var p1 = grid.Curve.GetEndPoint( 0 );
                var p2 = grid.Curve.GetEndPoint( 1 );

                double y2 = Alviria.Revit.Utils.UnitConverter.Meters( p2.Y );
                double x2 = Alviria.Revit.Utils.UnitConverter.Meters( p2.X );

                double y1 = Alviria.Revit.Utils.UnitConverter.Meters( p1.Y );
                double x1 = Alviria.Revit.Utils.UnitConverter.Meters( p1.X );

                Ixnotec.FlatText.LevAxe levAxeObj = Ixnotec.FlatText.LevAxe.CreateAxisByPoints( x1, y1, x2, y2 );
                levAxeObj.Parent = model.LevAxis;
                levAxeObj.Number = model.LevAxis.Items.Count + 1;
                levAxeObj.Name = grid.Name;
                model.LevAxis.Items.Add( levAxeObj.Number, levAxeObj );

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Turns each cached room into a GComp with its geometry and a Comp that copies the GComp's
        /// contour and holes. It adds a comp type for the room's height, links the Comp to the
        /// Revit room id, and files it in its level group. Rooms whose GComp geometry cannot be
        /// created are skipped without a log entry, while Revit argument and invalid-operation
        /// errors are logged per room.
        /// </summary>
        void CreateCompartmentsFromRevitRooms( Ixnotec.FlatText.IxnotecModel model )
        {
            Alviria.Revit.Services.MappingService mapping = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();

            SpatialElement refSpatialElement = null;
            SpatialElementGeometryResults results = null;
            Ixnotec.FlatText.GCompItem gcomp = null;
            Solid roomSolid = null;
            foreach (var item in _rooms) {
                try {
                    refSpatialElement = item.Item1;
                    results = item.Item2;
                    roomSolid = results.GetGeometry();

                    // Create GComps
                    gcomp = Ixnotec.FlatText.GCompItem.Create();
                    if (gcomp != null) {
                        gcomp.Parent = model.GComps;
                        gcomp.Name = refSpatialElement.Name;
                        // The GComp gets a number and enters the model only when CreateGeometry
                        // succeeds. Otherwise the room produces neither a GComp nor a Comp.
                        if (gcomp.CreateGeometry( _document, results )) {
                            gcomp.Number = model.GComps.Items.Count + 1;
                            model.GComps.Items.Add( gcomp.Number, gcomp );

                            // Use revit room comments to extend name and comment properties
                            string revitComment = this.GetRevitComment( refSpatialElement );
                            string name = refSpatialElement.Name;
                            // The last space in the room name splits off the final word, and the
                            // text before it serves as the room name in the comment. For name
                            // "Office 101", number 101, GComp number 5 and no Revit comment, the
                            // comment is "5; 101; Office;". With Revit comment "note", it becomes
                            // "5; 101; Office; note;". A name without spaces is used whole.
                            int lastIdOfSpace = name.LastIndexOf( " " );
                            if (revitComment == null || revitComment == string.Empty) {
                                string roomName;
                                if (lastIdOfSpace >= 0) {
                                    roomName = refSpatialElement.Name.Substring( 0, lastIdOfSpace );
                                } else {
                                    roomName = refSpatialElement.Name;
                                }

                                gcomp.Comment = string.Format( "{0}; {1}; {2};", gcomp.Number, refSpatialElement.Number, roomName );
                            } else {
                                gcomp.Comment = string.Format( "{0}; {1}; {2}; {3};", gcomp.Number, refSpatialElement.Number,
                                                 ((lastIdOfSpace >= 0) ? refSpatialElement.Name.Substring( 0, lastIdOfSpace ) : refSpatialElement.Name), revitComment );
                            }

                            // The height is the Z extent of the room solid's bounding box and the
                            // bottom is its Min.Z, both converted to meters. Min.Z 10 and Max.Z 20
                            // give Meters(10) for both the bottom and the height.
                            var boundBox = roomSolid.GetBoundingBox();
                            var HeightMax = boundBox.Max.Z;
                            var HeightMin = boundBox.Min.Z;

                            double getElevationWide = ((HeightMax - HeightMin));
                            double getElevation = Alviria.Revit.Utils.UnitConverter.Meters( getElevationWide );
                            double getElevationBottom = Alviria.Revit.Utils.UnitConverter.Meters( HeightMin );

                            // Create Comp type 
                            int compTypeId = model.CreateCompType( 0, getElevationBottom, getElevation, Ixnotec.FlatText.BorderSymbol.BS_WALL, Ixnotec.FlatText.WallSymbol.WS_CUSTOM_WALL, Ixnotec.FlatText.VolumeSymbol.VS_COEF );

                            // Create Comp
                            var compObj = Ixnotec.FlatText.Comp.Create();
                            if (compObj != null) {
                                compObj.Parent = model.Comps;
                                compObj.Name = gcomp.Name;
                                compObj.Comment = gcomp.Comment;
                                compObj.CompType = compTypeId;
                                // The contour and each hole list are copied into new lists, so
                                // later edits to the Comp's lists do not reach the GComp's lists.
                                compObj.Contour = new List<int>( gcomp.Contour );

                                foreach (List<int> i in gcomp.FloorHoles) {
                                    List<int> listInt = new List<int>( i );
                                    compObj.FloorHoles.Add( listInt );
                                }

                                foreach (List<int> i in gcomp.CeilingHoles) {
                                    List<int> listInt = new List<int>( i );
                                    compObj.CeilingHoles.Add( listInt );
                                }

                                compObj.Number = model.Comps.Items.Count + 1;
                                // The Comp is numbered and added before AddLink ties it to the
                                // room id. Doors, vents, separators and stair runs later find this
                                // Comp through the ObjectNum of model.GetLink on the room id.
                                model.Comps.Items.Add( compObj.Number, compObj );

                                // Save as link.
                                model.AddLink( compObj, refSpatialElement.Id.IntegerValue );

                                // Добавление помещения в группу его уровня.
                                foreach (KeyValuePair<int, Ixnotec.FlatText.GroupItem> kvpGroup in model.Groups.Items) {
                                    // A group belongs to the room's level when its group type's
                                    // Class names an OClass whose Tag equals the room's level id.
                                    // The Comp number is added under LOT_COMP once, and the list
                                    // is created on first use; groups whose type or class cannot
                                    // be resolved are passed over.
                                    if (model.GroupTypes.Items.ContainsKey( kvpGroup.Value.GroupType ) && (model.GroupTypes.Items[kvpGroup.Value.GroupType] != null)) {
                                        if (model.OClasses.Items.ContainsKey( model.GroupTypes.Items[kvpGroup.Value.GroupType].Class ) && (model.OClasses.Items[model.GroupTypes.Items[kvpGroup.Value.GroupType].Class] != null)) {
                                            if (model.OClasses.Items[model.GroupTypes.Items[kvpGroup.Value.GroupType].Class].Tag == item.Item1.Level.Id.IntegerValue) {
                                                if (kvpGroup.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_COMP ) == false) {
                                                    kvpGroup.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_COMP, new List<int>() );
                                                }

                                                if (kvpGroup.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_COMP].Contains( compObj.Number ) == false) {
                                                    kvpGroup.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_COMP].Add( compObj.Number );
                                                }
                                            }
                                        }
                                    }
                                }

                                // Properties
                                model.ParseObjectProperties( compObj );
                            }
                        }
                    }
                } catch (Autodesk.Revit.Exceptions.ArgumentException) {
                    // Both catches log the same message with the room id and name, and any other
                    // exception type leaves this method. The stage is incremented after either
                    // outcome.
                    _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ROOM_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (id:{0} {1})", item.Item1.Id.IntegerValue, item.Item1.Name ) );
                } catch (Autodesk.Revit.Exceptions.InvalidOperationException) {
                    _progress.AddLogMessage( Ixnotec.FlatText.StringConstants.MODEL_CREATION_ROOM_GEOMETRY_CREATION_FAILED_MSG + string.Format( ". (id:{0} {1})", item.Item1.Id.IntegerValue, item.Item1.Name ) );
                }

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Builds a door pass for each door in _doorsMap: a footprint as wide as the door and as
        /// deep as the host wall, placed at the highest level among the rooms the door touches,
        /// then linked to those rooms' compartments. No pass is made for doors that no longer
        /// exist, have no bounding box in the active view, are not FamilyInstances hosted in a Wall
        /// with a point location, or whose type lacks width or height parameters.
        /// </summary>
        void CreatePassesFromRevitDoors( Ixnotec.FlatText.IxnotecModel model )
        {
            Alviria.Revit.Services.MappingService mapping = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();

            Revit.Ixnotec.FlatText.Pass thisPass = null;
            foreach (var item in _doorsMap) {
                var door = _document.GetElement( item.Key );
                if (door == null) {
                    _progress.CurrentStage().Increment();
                    continue;
                }

                // Picks the highest level elevation among the connected rooms; rooms on levels at
                // 0 and 10 give 10. This elevation becomes the Z of every contour point of the
                // pass.
                double? maximalLowerLevelElevation = null;
                foreach (var conn in item.Value.Connections) {
                    var element = _document.GetElement( conn.Key );
                    if (element != null && element is Autodesk.Revit.DB.SpatialElement) {
                        var currentRoomElevation = (element as Autodesk.Revit.DB.SpatialElement).Level.Elevation;
                        if (maximalLowerLevelElevation == null) {
                            maximalLowerLevelElevation = currentRoomElevation;
                        } else {
                            if (maximalLowerLevelElevation < currentRoomElevation) {
                                maximalLowerLevelElevation = currentRoomElevation;
                            }
                        }
                    }
                }

                var passBoundingBox = door.get_BoundingBox( _document.ActiveView );
                if (passBoundingBox != null) {
                    thisPass = null;
                    if (door.GetType() == typeof( Autodesk.Revit.DB.FamilyInstance )) {
                        FamilyInstance familyInst = (door as FamilyInstance);
                        var doorTypeId = door.GetTypeId();
                        var doorType = _document.GetElement( doorTypeId );
                        if (doorType != null) {
                            // Door sizes come from the door type. A zero height or width falls
                            // back to the rough-opening parameter when the type has one.
                            var heightParam = doorType.get_Parameter( BuiltInParameter.DOOR_HEIGHT );
                            var widthParam = doorType.get_Parameter( BuiltInParameter.DOOR_WIDTH );
                            var roughHeightParam = doorType.get_Parameter( BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM );
                            var roughWidthParam = doorType.get_Parameter( BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM );

                            if (widthParam != null && heightParam != null) {
                                var host = familyInst.Host;
                                if (host != null && host.GetType() == typeof( Autodesk.Revit.DB.Wall )) {
                                    // Взять нормаль
                                    var wall = host as Autodesk.Revit.DB.Wall;
                                    Autodesk.Revit.DB.XYZ normal = null;
                                    // Orientation crossed with Z gives a horizontal unit vector
                                    // along the wall, so the points below sit half the door width
                                    // to either side of the insertion point.
                                    normal = ((wall.Orientation.CrossProduct( XYZ.BasisZ )).Normalize());

                                    XYZ location;
                                    if (familyInst.Location.GetType() == typeof( Autodesk.Revit.DB.LocationPoint )) {
                                        location = ((LocationPoint)familyInst.Location).Point;
                                    } else {
                                        location = null;
                                    }

                                    if (location != null) {
                                        var height = heightParam.AsDouble();
                                        if (height == 0 && roughHeightParam != null) {
                                            height = roughHeightParam.AsDouble();
                                        }

                                        double thicknessPar = widthParam.AsDouble();
                                        if (thicknessPar == 0 && roughWidthParam != null) {
                                            thicknessPar = roughWidthParam.AsDouble();
                                        }

                                        // Вычислить точки путём отступа на полширины проема в обоих направлениях
                                        // и высоту проема, построить контур и сформировать Solid геометрию.
                                        double wallThickness = thicknessPar / 2;
                                        var zHeight = height;

                                        // The four points form a vertical rectangle in the wall
                                        // plane, as wide as the door and as tall as its height,
                                        // with the insertion point at the middle of its bottom
                                        // edge.
                                        var vector = location.Add( normal.Multiply( wallThickness ) );
                                        var vector2 = location.Add( normal.Negate().Multiply( wallThickness ) );

                                        XYZ z1pl = vector2.Add( XYZ.BasisZ.Multiply( zHeight ) );
                                        XYZ z1mn = vector.Add( XYZ.BasisZ.Multiply( zHeight ) );

                                        var curves = new List<Curve>();
                                        curves.Add( Line.CreateBound( vector, z1mn ) );
                                        curves.Add( Line.CreateBound( z1mn, z1pl ) );
                                        curves.Add( Line.CreateBound( z1pl, vector2 ) );
                                        curves.Add( Line.CreateBound( vector2, vector ) );

                                        CurveLoop curveLoop = CurveLoop.Create( curves );
                                        List<CurveLoop> curveLoops = new List<CurveLoop>();
                                        curveLoops.Add( curveLoop );

                                        // The rectangle is extruded half the wall width along the
                                        // wall orientation and half the other way, and the two
                                        // halves are united into a box as thick as the wall. A
                                        // door 3 wide in a wall 1 thick gives a box 3 by 1 in
                                        // plan.
                                        wallThickness = (host as Wall).Width / 2;
                                        normal = wall.Orientation;
                                        var wallExtrudedGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                        wallThickness = wall.Width / 2;
                                        normal = wall.Orientation.Negate();
                                        var wallExtrudedNegateGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                        var result = BooleanOperationsUtils.ExecuteBooleanOperation( wallExtrudedGeometry, wallExtrudedNegateGeometry, BooleanOperationsType.Union );
                                        // A pass is created only when the union has a positive
                                        // volume. Its type holds the door height in meters, and
                                        // its comment is the door's Revit comment.
                                        if (result != null && result.Volume > 0) {
                                            thisPass = Alviria.Revit.Ixnotec.FlatText.Pass.Create();
                                            thisPass.Parent = model.Passes;
                                            thisPass.Name = string.Empty;
                                            thisPass.Comment = this.GetRevitComment( door );
                                            thisPass.PassType = model.AddPassType( 0, Ixnotec.FlatText.PassTypeSymbol.PTS_DOOR, Alviria.Revit.Utils.UnitConverter.Meters( height ), 0d, 0d );
                                            thisPass.Number = model.Passes.Items.Count + 1;

                                            // The contour comes from faces whose normal is almost
                                            // +Z, which is the top of the box. The start point of
                                            // each edge in the face's first loop is dropped to the
                                            // highest connected level and added to the model, and
                                            // an index already in the contour is not added again,
                                            // so the 3 by 1 box yields four points.
                                            foreach (var face in result.Faces) {
                                                if (((Face)face).ComputeNormal( Autodesk.Revit.DB.UV.Zero ).IsAlmostEqualTo( XYZ.BasisZ )) {
                                                    CurveLoop outerLoop = ((Face)face).GetEdgesAsCurveLoops().FirstOrDefault();
                                                    if (outerLoop != null) {
                                                        foreach (Curve edge in outerLoop) {
                                                            var facePoint = edge.GetEndPoint( 0 );
                                                            var index = model.AddPoint( new XYZ( facePoint.X, facePoint.Y, maximalLowerLevelElevation.Value ) );
                                                            if (!thisPass.Contour.Contains( index )) {
                                                                thisPass.Contour.Add( index );
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The pass is added and linked to the door id only
                                            // after its contour is complete.
                                            model.Passes.Items.Add( thisPass.Number, thisPass );
                                            model.AddLink( thisPass, item.Key.IntegerValue );
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Связываем проем с помещениями.
                    if (thisPass != null) {
                        // Each connected room resolves to its Comp through the room link, and
                        // rooms that never became compartments give -1 and are skipped. The Comp
                        // gets both extendLoops and AddConnection for the pass.
                        foreach (var conn in item.Value.Connections) {
                            var link = model.GetLink( conn.Key.IntegerValue );
                            var index = link != null ? link.ObjectNum : -1;
                            Ixnotec.FlatText.Comp compObj = model.Comps.Items.ContainsKey( index ) ? model.Comps.Items[index] : null;
                            if (compObj != null) {
                                compObj.extendLoops( thisPass );
                                compObj.AddConnection( thisPass );
                            }
                        }

                        // Properties
                        model.ParseObjectProperties( thisPass );
                    }
                }

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Creates one group per Revit stairs holding its runs, landings and landing railings, and
        /// records for each run the room that contains it in _runsMap. Landings are joined to the
        /// runs whose foot connects to them, and every landing edge not shared with a run gets a
        /// railing. DefineTopology later reads _runsMap and _stairsMap to connect runs to rooms and
        /// to add run railings.
        /// </summary>
        void CreateStairsFromRevitStairs( Ixnotec.FlatText.IxnotecModel model )
        {
            // _runsMap is rebuilt from scratch on each call.
            _runsMap.Clear();

            Ixnotec.FlatText.Stair stairObj;
            Ixnotec.FlatText.Railing railingObj;

            // One group type, created once, serves the groups of all stairs and lists stair and
            // railing objects. Its Class is 0, so while OClass numbers start at 1, as CreateLevels
            // assigns them, the level-group lookups elsewhere never match these groups.
            Ixnotec.FlatText.GroupTypeItem groupTypeItem_obj = Ixnotec.FlatText.GroupTypeItem.Create();
            groupTypeItem_obj.Style = 0;
            groupTypeItem_obj.Kind = 2;
            groupTypeItem_obj.Class = 0;
            groupTypeItem_obj.Number = model.GroupTypes.Items.Count + 1;
            groupTypeItem_obj.Parent = model.GroupTypes;
            groupTypeItem_obj.ObjectTypes.Add( Ixnotec.FlatText.LinkObjectType.LOT_STAIR );
            groupTypeItem_obj.ObjectTypes.Add( Ixnotec.FlatText.LinkObjectType.LOT_RAILING );
            model.GroupTypes.Items.Add( groupTypeItem_obj.Number, groupTypeItem_obj );

            foreach (var stair in _stairs) {
                Dictionary<int, List<ElementId>> ixnotecStairsIDs = new Dictionary<int, List<ElementId>>();

                Ixnotec.FlatText.GroupItem groupItem_obj = Ixnotec.FlatText.GroupItem.Create();
                groupItem_obj.GroupType = groupTypeItem_obj.Number;
                var groupObj = groupItem_obj;
                groupItem_obj.Number = model.Groups.Items.Count + 1;
                groupItem_obj.Parent = model.Groups;
                // The group name carries the Revit stairs id. If the same stairs appears twice in
                // _stairs, a second group is made, but _stairsMap keeps the first one.
                groupItem_obj.Name = string.Format( "Лестница ({0})", stair.Id );
                model.Groups.Items.Add( groupItem_obj.Number, groupItem_obj );

                if (_stairsMap.ContainsKey( stair.Id ) == false) {
                    _stairsMap.Add( stair.Id, groupItem_obj );
                }

                // Марши
                foreach (var id in stair.GetStairsRuns()) {
                    var element = _document.GetElement( id );
                    if (element != null) {
                        var run = element as Autodesk.Revit.DB.Architecture.StairsRun;
                        // A run that Stair.Create cannot convert is skipped. It gets no link, no
                        // group membership and no entry in _runsMap.
                        stairObj = Ixnotec.FlatText.Stair.Create( run, model );
                        if (stairObj != null) {
                            model.AddLink( stairObj, element.Id.IntegerValue );
                            groupObj.AddMember( stairObj );
                            // For each connection, the side with a Foot end contributes its
                            // element id. ElementId is stored when this connection's own type is
                            // Foot, and PeerElementId when only the peer's type is Foot. The ids
                            // are stored under the run's number and later matched against landing
                            // ids.
                            foreach (Autodesk.Revit.DB.Architecture.StairsComponentConnection stairConnection in run.GetConnections()) {
                                if (stairConnection.ConnectionType == Autodesk.Revit.DB.Architecture.StairsComponentConnectionEndType.Foot) {
                                    if (ixnotecStairsIDs.ContainsKey( stairObj.Number ) == false) {
                                        ixnotecStairsIDs.Add( stairObj.Number, new List<ElementId>() );
                                    }

                                    ixnotecStairsIDs[stairObj.Number].Add( stairConnection.ElementId );
                                } else if (stairConnection.PeerConnectionType == Autodesk.Revit.DB.Architecture.StairsComponentConnectionEndType.Foot) {
                                    if (ixnotecStairsIDs.ContainsKey( stairObj.Number ) == false) {
                                        ixnotecStairsIDs.Add( stairObj.Number, new List<ElementId>() );
                                    }

                                    ixnotecStairsIDs[stairObj.Number].Add( stairConnection.PeerElementId );
                                }
                            }

                            var runPoints = new List<XYZ>();
                            foreach (var s in stairObj.Points) {
                                if (model.Points.Items.ContainsKey( s ) == true) {
                                    runPoints.Add( model.Points.Items[s].ToRevitObject() );
                                }
                            }

                            // Sample points are the run's contour vertices plus four points per
                            // closed edge, at normalized parameters 0.2, 0.4, 0.6 and 0.8. The
                            // loop stops once the accumulated value passes 1, so end points are
                            // not sampled twice; a four-sided run gives 4 + 16 = 20 samples.
                            var runSamplePoints = new List<XYZ>();
                            runSamplePoints.AddRange( runPoints );

                            // Добавление промежуточных точек на сторонах контура марша.
                            for (int iRunPoint = 0; iRunPoint < runPoints.Count; iRunPoint++) {
                                var Nowpoint = runPoints[iRunPoint];
                                XYZ secPoint;
                                if (iRunPoint == runPoints.Count - 1) {
                                    secPoint = runPoints[0];
                                } else {
                                    secPoint = runPoints[iRunPoint + 1];
                                }

                                var lineCurve = Line.CreateBound( Nowpoint, secPoint );
                                var length = 0.2;
                                while (length < 1) {
                                    runSamplePoints.Add( lineCurve.Evaluate( length, true ) );
                                    length = length + 0.2;
                                }
                            }

                            // Rooms are searched in collector order. The first element of exact
                            // type Room that contains any sample point is recorded for this run
                            // and the search stops, so each run maps to at most one room, and a
                            // run with no containing room gets no entry.
                            using (FilteredElementCollector collector = new FilteredElementCollector( _document )) {
                                foreach (var element2 in collector.OfClass( typeof( Autodesk.Revit.DB.SpatialElement ) ).ToElements()) {
                                    if (element2.GetType() == typeof( Autodesk.Revit.DB.Architecture.Room )) {
                                        var pointInsideWasFound = false;
                                        var room = (element2 as Autodesk.Revit.DB.Architecture.Room);
                                        foreach (var pt in runSamplePoints) {
                                            if (room.IsPointInRoom( pt )) {
                                                if (_runsMap.ContainsKey( id ) == false) {
                                                    _runsMap.Add( id, new List<ElementId>() );
                                                }

                                                if (_runsMap[id].Contains( (element2 as Autodesk.Revit.DB.Architecture.Room).Id ) == false) {
                                                    _runsMap[id].Add( (element2 as Autodesk.Revit.DB.Architecture.Room).Id );
                                                }

                                                pointInsideWasFound = true;
                                                break;
                                            }
                                        }

                                        if (pointInsideWasFound) {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Landings
                foreach (var id in stair.GetStairsLandings()) {
                    var element = (_document.GetElement( id ));
                    if (element == null) {
                        continue;
                    }

                    // Уровень основания лестницы.
                    Autodesk.Revit.DB.ElementId stairId = ElementId.InvalidElementId;
                    // The base level of the landing's parent stairs is read into stairId. It stays
                    // InvalidElementId when the element is not a StairsLanding or the parameter is
                    // missing, and then no level group matches below.
                    if (element.GetType() == typeof( Autodesk.Revit.DB.Architecture.StairsLanding )) {
                        var stairTypeOne = (element as Autodesk.Revit.DB.Architecture.StairsLanding).GetStairs();
                        if (stairTypeOne != null) {
                            var typeIdParam = stairTypeOne.get_Parameter( BuiltInParameter.STAIRS_BASE_LEVEL_PARAM );
                            if (typeIdParam != null) {
                                stairId = typeIdParam.AsElementId();
                            }
                        }
                    }

                    var landing = element as Autodesk.Revit.DB.Architecture.StairsLanding;

                    stairObj = Ixnotec.FlatText.Stair.Create( landing, model );
                    if (stairObj != null) {
                        model.AddLink( stairObj, element.Id.IntegerValue );
                        groupObj.AddMember( stairObj );

                        // The landing's border type comes from its stair type and is reused for
                        // every railing made for this landing.
                        var borderId = model.StairTypes.Items[stairObj.StairType].BorderType;

                        // The landing is joined by extendLoops to every run whose recorded foot
                        // connections include the landing's id.
                        foreach (var idElement in ixnotecStairsIDs) {
                            if (idElement.Value.Contains( element.Id )) {
                                Ixnotec.FlatText.Stair stairObjRef = model.Stairs.Items.ContainsKey( idElement.Key ) ? model.Stairs.Items[idElement.Key] : null;
                                if (stairObjRef != null) {
                                    stairObj.extendLoops( stairObjRef );
                                }
                            }
                        }

                        // Each closed edge of the landing contour is checked against every
                        // run-type stair in the model, and an edge whose two end points both
                        // belong to some run gets no railing. A square landing a, b, c, d meeting
                        // a run at b and c gets railings a-b, c-d and d-a.
                        var numberOfPoints = stairObj.Points.Count;
                        for (int iPoint = 0; iPoint < numberOfPoints; iPoint++) {
                            var indexOfStair = -1;
                            int firstPointToBuild;
                            int secondPointToBuild;
                            if (iPoint < numberOfPoints - 1) {
                                firstPointToBuild = stairObj.Points[iPoint];
                                secondPointToBuild = stairObj.Points[iPoint + 1];
                            } else {
                                firstPointToBuild = stairObj.Points[iPoint];
                                secondPointToBuild = stairObj.Points[0];
                            }

                            var connectionWasFounded = false;

                            foreach (var element3 in model.Stairs.Items) {
                                if (model.StairTypes.Items[element3.Value.StairType].Type != Ixnotec.FlatText.StairTypeSymbol.STS_RUN) {
                                    continue;
                                }

                                if (element3.Value.Points.Contains( firstPointToBuild ) && element3.Value.Points.Contains( secondPointToBuild )) {
                                    connectionWasFounded = true;
                                    break;
                                }
                            }

                            indexOfStair = -1;
                            if (connectionWasFounded == false) {
                                var pointsIndexes = new int[] { firstPointToBuild, secondPointToBuild };
                                var oneRailingItem = new List<int>( pointsIndexes );

                                railingObj = Ixnotec.FlatText.Railing.Create();
                                railingObj.BorderType = borderId;
                                railingObj.Points = oneRailingItem;
                                if (railingObj != null) {
                                    railingObj.Parent = model.Railings;
                                    railingObj.Number = model.Railings.Items.Count + 1;
                                    model.Railings.Items.Add( railingObj.Number, railingObj );
                                    // Railings have no Revit element, so they are linked with the
                                    // integer value of InvalidElementId and added to the stairs'
                                    // group.
                                    model.AddLink( railingObj, ElementId.InvalidElementId.IntegerValue );
                                    groupObj.AddMember( railingObj );
                                    indexOfStair = railingObj.Number;
                                }
                            }

                            // The landing, and its new railing when one was made (indexOfStair
                            // above 0), are filed under LOT_STAIR and LOT_RAILING in the group of
                            // the stairs' base level, each number once.
                            foreach (var conn in model.Groups.Items) {
                                if (model.GroupTypes.Items.ContainsKey( conn.Value.GroupType ) && (model.GroupTypes.Items[conn.Value.GroupType] != null)) {
                                    if (model.OClasses.Items.ContainsKey( model.GroupTypes.Items[conn.Value.GroupType].Class ) && (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class] != null)) {
                                        if (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class].Tag == stairId.IntegerValue) {
                                            if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_STAIR ) == false) {
                                                conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_STAIR, new List<int>() );
                                            }

                                            if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_STAIR].Contains( stairObj.Number ) == false) {
                                                conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_STAIR].Add( stairObj.Number );
                                            }

                                            if (indexOfStair > 0) {
                                                if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_RAILING ) == false) {
                                                    conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_RAILING, new List<int>() );
                                                }

                                                if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_RAILING].Contains( indexOfStair ) == false) {
                                                    conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_RAILING].Add( indexOfStair );
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The stage is incremented once per stairs, which matches the stairs stage total
                // taken from _stairs.Count.
                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Turns each room separation line in _separatorsMap into passable-border passes between
        /// the rooms it bounds. With one resolved room, every segment the line produces for that
        /// room becomes a two-point pass. With several rooms, passes are made only for segment
        /// pairs between two rooms that the overlap test accepts. Passes with the same contour are
        /// reused through GetPassNumByContour, and each pass is connected to the compartments
        /// involved.
        /// </summary>
        void CreatePassesFromRevitRoomSeparators( Ixnotec.FlatText.IxnotecModel model )
        {
            Ixnotec.FlatText.Pass thisPass;

            SpatialElementBoundaryOptions boundaryOptions = new SpatialElementBoundaryOptions();

            foreach (KeyValuePair<ElementId, List<ElementId>> item in _separatorsMap) {
                var element3 = _document.GetElement( item.Key );
                // Entries whose element is gone or is no longer a room separation line are skipped
                // after the stage is incremented.
                if ((element3 == null) || (element3.Category == null) || (element3.Category.Id.IntegerValue != (int)BuiltInCategory.OST_RoomSeparationLines)) {
                    _progress.CurrentStage().Increment();
                    continue;
                }

                // The pass height is the smallest border-type Height among the compartments of the
                // bounded rooms, with 1.5 used below when none resolves. Rooms with heights 3.0
                // and 2.7 give 2.7.
                double? height = null;
                var dictionaryElementModelCurves = new Dictionary<ElementId, List<Autodesk.Revit.DB.Curve>>();
                foreach (var keyValue in item.Value) {
                    Element elementComp = _document.GetElement( keyValue );
                    var compLink = model.GetLink( keyValue.IntegerValue );
                    var index = compLink != null ? compLink.ObjectNum : -1;
                    Ixnotec.FlatText.Comp compObj = model.Comps.Items.ContainsKey( index ) ? model.Comps.Items[index] : null;

                    var ROOMCURVES = new List<Autodesk.Revit.DB.Curve>();
                    // A room contributes only when both its element and its Comp exist, and its
                    // curves are the boundary segments produced by this separator. The room ids in
                    // each list are distinct, so the Add below never meets a duplicate key.
                    if (compObj != null && elementComp != null) {
                        var borderTypeId = model.CompTypes.Items.ContainsKey( compObj.CompType ) ? model.CompTypes.Items[compObj.CompType] : null;
                        Ixnotec.FlatText.BorderType borderType;
                        if (borderTypeId != null) {
                            borderType = model.BorderTypes.Items.ContainsKey( borderTypeId.BorderType ) ? model.BorderTypes.Items[borderTypeId.BorderType] : null;
                            if (borderType != null) {
                                if ((height == null) || (height > borderType.Height)) {
                                    height = borderType.Height;
                                }
                            }
                        }

                        IList<IList<BoundarySegment>> curvesLoop = (elementComp as Autodesk.Revit.DB.SpatialElement).GetBoundarySegments( boundaryOptions );
                        foreach (IList<BoundarySegment> curveLoop in curvesLoop) {
                            foreach (var curve in curveLoop) {
                                if (curve.ElementId == element3.Id) {
                                    ROOMCURVES.Add( curve.GetCurve() );
                                }
                            }
                        }

                        dictionaryElementModelCurves.Add( keyValue, ROOMCURVES );
                    }
                }

                // The single-room branch is also taken when the line lists several rooms but only
                // one of them resolved to a compartment.
                if (item.Value.Count == 1 || dictionaryElementModelCurves.Count == 1) {
                    foreach (var elementModelCurvesArray in dictionaryElementModelCurves) {
                        foreach (var curveLine in elementModelCurvesArray.Value) {
                            var pointsIndexes = new List<int>();
                            pointsIndexes.Add( model.AddPoint( curveLine.GetEndPoint( 0 ) ) );
                            pointsIndexes.Add( model.AddPoint( curveLine.GetEndPoint( 1 ) ) );

                            // An existing pass with this two-point contour is reused. Otherwise a
                            // new passable-border pass is created and linked to the separator id.
                            var numberOfLookingPass = model.GetPassNumByContour( pointsIndexes );
                            if (model.Passes.Items.ContainsKey( numberOfLookingPass )) {
                                thisPass = model.Passes.Items[numberOfLookingPass];
                            } else {
                                thisPass = Alviria.Revit.Ixnotec.FlatText.Pass.Create();
                                thisPass.Parent = model.Passes;
                                thisPass.Name = "";
                                thisPass.Comment = "";

                                double unitHeight;
                                if (height != null) {
                                    unitHeight = (double)height;
                                } else {
                                    unitHeight = 1.5;
                                }

                                thisPass.PassType = model.AddPassType( 0, Ixnotec.FlatText.PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER, unitHeight, 0, 0 );
                                thisPass.Contour = pointsIndexes;
                                thisPass.Number = model.Passes.Items.Count + 1;
                                model.Passes.Items.Add( thisPass.Number, thisPass );
                                model.AddLink( thisPass, element3.Id.IntegerValue );
                            }

                            var realCompLink = model.GetLink( elementModelCurvesArray.Key.IntegerValue );
                            var indexRealCompNumber = realCompLink != null ? realCompLink.ObjectNum : -1;
                            Ixnotec.FlatText.Comp compObjPGS = model.Comps.Items.ContainsKey( indexRealCompNumber ) ? model.Comps.Items[indexRealCompNumber] : null;

                            if (compObjPGS != null) {
                                compObjPGS.extendLoops( thisPass );
                                compObjPGS.AddConnection( thisPass );
                            }
                        }
                    }
                } else if (dictionaryElementModelCurves.Count > 1) {
                    // Pairs are keyed by the two room ids, and a pair already present in either
                    // order is skipped, so each unordered pair of distinct rooms is handled once.
                    // For rooms A, B and C, the pairs are (A,B), (A,C) and (B,C).
                    var passesHoles = new Dictionary<System.Tuple<Autodesk.Revit.DB.ElementId, Autodesk.Revit.DB.ElementId>, List<Autodesk.Revit.DB.Curve>>();
                    // Составляем прорехи в топологии.
                    foreach (var fromRoom in dictionaryElementModelCurves) {
                        foreach (var toRoom in dictionaryElementModelCurves) {
                            if (fromRoom.Key != toRoom.Key) {
                                if (passesHoles.ContainsKey( Tuple.Create( fromRoom.Key, toRoom.Key ) ) == false && passesHoles.ContainsKey( Tuple.Create( toRoom.Key, fromRoom.Key ) ) == false) {
                                    passesHoles.Add( Tuple.Create( fromRoom.Key, toRoom.Key ), new List<Autodesk.Revit.DB.Curve>() );

                                    foreach (var curveFrom in fromRoom.Value) {
                                        foreach (var curveTo in toRoom.Value) {
                                            // Curves are compared with Intersect: Subset adds
                                            // curveTo and Superset adds curveFrom. For Equal, each
                                            // curve's end points are projected onto the other, and
                                            // the shorter curve is added only when both projected
                                            // spans exceed half a curve in normalized parameters.
                                            // Any other result adds nothing.
                                            var result = curveFrom.Intersect( curveTo );

                                            var projectedPointFromTo = curveFrom.Project( curveTo.GetEndPoint( 0 ) );
                                            var projectedPointFromPoint = curveFrom.Project( curveTo.GetEndPoint( 1 ) );

                                            var projectedPointToFrom = curveTo.Project( curveFrom.GetEndPoint( 0 ) );
                                            var projectedPointToPoint = curveTo.Project( curveFrom.GetEndPoint( 1 ) );

                                            if (result == SetComparisonResult.Equal) {
                                                if (projectedPointFromTo != null && projectedPointFromPoint != null && projectedPointToFrom != null && projectedPointToPoint != null) {
                                                    // If curveTo covers the same segment as curveFrom in
                                                    // reverse, its ends project to normalized 1 and 0 on
                                                    // curveFrom, a difference of 1, which exceeds 0.5.
                                                    // The same holds the other way, so the shorter of
                                                    // the two curves is added.
                                                    var near1 = curveFrom.ComputeNormalizedParameter( projectedPointFromTo.Parameter );
                                                    var near2 = curveFrom.ComputeNormalizedParameter( projectedPointFromPoint.Parameter );

                                                    var near3 = curveTo.ComputeNormalizedParameter( projectedPointToFrom.Parameter );
                                                    var near4 = curveTo.ComputeNormalizedParameter( projectedPointToPoint.Parameter );

                                                    if (Math.Abs( near1 - near2 ) > 0.5 && Math.Abs( near3 - near4 ) > 0.5) {
                                                        passesHoles[Tuple.Create( fromRoom.Key, toRoom.Key )].Add( curveFrom.Length < curveTo.Length ? curveFrom : curveTo );
                                                    }
                                                }
                                            } else if (result == SetComparisonResult.Subset) {
                                                passesHoles[Tuple.Create( fromRoom.Key, toRoom.Key )].Add( curveTo );
                                            } else if (result == SetComparisonResult.Superset) {
                                                passesHoles[Tuple.Create( fromRoom.Key, toRoom.Key )].Add( curveFrom );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Регистрация прорех
                    foreach (KeyValuePair<System.Tuple<Autodesk.Revit.DB.ElementId, Autodesk.Revit.DB.ElementId>, List<Autodesk.Revit.DB.Curve>> curveLine in passesHoles) {
                        // Each accepted curve becomes a two-point pass, reused by contour when it
                        // already exists, and is connected to the compartments of both rooms in
                        // the pair.
                        foreach (var curveLine2 in curveLine.Value) {
                            var pointsIndexes = new List<int>();
                            pointsIndexes.Add( model.AddPoint( curveLine2.GetEndPoint( 0 ) ) );
                            pointsIndexes.Add( model.AddPoint( curveLine2.GetEndPoint( 1 ) ) );

                            var numberOfLookingPass = model.GetPassNumByContour( pointsIndexes );
                            if (model.Passes.Items.ContainsKey( numberOfLookingPass )) {
                                thisPass = model.Passes.Items[numberOfLookingPass];
                            } else {
                                thisPass = Alviria.Revit.Ixnotec.FlatText.Pass.Create();
                                thisPass.Parent = model.Passes;
                                thisPass.Name = "";
                                thisPass.Comment = "";

                                double unitHeight;
                                if (height != null) {
                                    unitHeight = (double)height;
                                } else {
                                    unitHeight = 1.5;
                                }

                                thisPass.PassType = model.AddPassType( 0, Ixnotec.FlatText.PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER, unitHeight, 0, 0 );
                                thisPass.Contour = pointsIndexes;
                                thisPass.Number = model.Passes.Items.Count + 1;
                                model.Passes.Items.Add( thisPass.Number, thisPass );
                                model.AddLink( thisPass, element3.Id.IntegerValue );
                            }

                            var primaryLink = model.GetLink( curveLine.Key.Item1.IntegerValue );
                            var indexPrimaryNum = primaryLink != null ? primaryLink.ObjectNum : -1;
                            Ixnotec.FlatText.Comp compObj = model.Comps.Items.ContainsKey( indexPrimaryNum ) ? model.Comps.Items[indexPrimaryNum] : null;
                            if (compObj != null) {
                                compObj.extendLoops( thisPass );
                                compObj.AddConnection( thisPass );
                            }

                            var secondaryLink = model.GetLink( curveLine.Key.Item2.IntegerValue );
                            var indexSecondaryNum = secondaryLink != null ? secondaryLink.ObjectNum : -1;
                            Ixnotec.FlatText.Comp compObjSec = model.Comps.Items.ContainsKey( indexSecondaryNum ) ? model.Comps.Items[indexSecondaryNum] : null;
                            if (compObjSec != null) {
                                compObjSec.extendLoops( thisPass );
                                compObjSec.AddConnection( thisPass );
                            }
                        }
                    }
                }

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Builds a vertical vent for each window or wall opening in _ventsMap. Each vent gets a
        /// vent type holding its sill height above the highest connected level and its height, and
        /// a contour from its footprint through the wall. The vent is then linked to the Revit
        /// element, filed in the element's level group and connected to the compartments of the
        /// rooms it touches.
        /// </summary>
        void CreateVentsV( Ixnotec.FlatText.IxnotecModel model )
        {
            Alviria.Revit.Ixnotec.FlatText.VentVItem thisVentV;

            foreach (var item in _ventsMap) {
                var window = _document.GetElement( item.Key );
                if (window == null) {
                    _progress.CurrentStage().Increment();
                    continue;
                }

                double? maximalLowerLevelElevation = null;
                foreach (var connIsLev in item.Value.Connections) {
                    var element = _document.GetElement( connIsLev.Key );
                    if (element != null && element is Autodesk.Revit.DB.SpatialElement) {
                        var currentRoomElevation = (element as Autodesk.Revit.DB.SpatialElement).Level.Elevation;
                        if (maximalLowerLevelElevation == null) {
                            maximalLowerLevelElevation = currentRoomElevation;
                        } else {
                            if (maximalLowerLevelElevation < currentRoomElevation) {
                                maximalLowerLevelElevation = currentRoomElevation;
                            }
                        }
                    }
                }

                // minHeight is the bottom of the element's bounding box in the active view.
                // Elements without such a box produce no vent.
                var passBoundingBox = window.get_BoundingBox( _document.ActiveView );
                if (passBoundingBox != null) {
                    var minHeight = passBoundingBox.Min.Z;

                    thisVentV = null;
                    if (window.GetType() == typeof( Autodesk.Revit.DB.FamilyInstance )) {
                        FamilyInstance famInstance = (window as FamilyInstance);

                        var windowTypeId = famInstance.GetTypeId();
                        var windowType = _document.GetElement( windowTypeId );
                        if (windowType != null) {
                            // Window sizes come only from the type's WINDOW_HEIGHT and
                            // WINDOW_WIDTH parameters, with no rough-size fallback as for doors.
                            var heightParam = windowType.get_Parameter( BuiltInParameter.WINDOW_HEIGHT );
                            var widthParam = windowType.get_Parameter( BuiltInParameter.WINDOW_WIDTH );

                            if (widthParam != null && heightParam != null) {
                                var host = famInstance.Host;
                                if (host != null && host.GetType() == typeof( Autodesk.Revit.DB.Wall )) {
                                    // Взять нормаль
                                    var wall = host as Autodesk.Revit.DB.Wall;

                                    Autodesk.Revit.DB.XYZ normal = null;
                                    normal = ((wall.Orientation.CrossProduct( XYZ.BasisZ ))).Normalize();

                                    XYZ location;
                                    if (famInstance.Location.GetType() == typeof( Autodesk.Revit.DB.LocationPoint )) {
                                        location = ((LocationPoint)famInstance.Location).Point;
                                    } else {
                                        location = null;
                                    }

                                    if (location != null) {
                                        var height = heightParam.AsDouble();

                                        double wallThickness = widthParam.AsDouble() / 2;
                                        var zHeight = height;

                                        var vector = location.Add( normal.Multiply( wallThickness ) );
                                        var vector2 = location.Add( normal.Negate().Multiply( wallThickness ) );

                                        XYZ z1pl = vector2.Add( XYZ.BasisZ.Multiply( zHeight ) );
                                        XYZ z1mn = vector.Add( XYZ.BasisZ.Multiply( zHeight ) );

                                        var curves = new List<Curve>();
                                        curves.Add( Line.CreateBound( vector, z1mn ) );
                                        curves.Add( Line.CreateBound( z1mn, z1pl ) );
                                        curves.Add( Line.CreateBound( z1pl, vector2 ) );
                                        curves.Add( Line.CreateBound( vector2, vector ) );

                                        CurveLoop curveLoop = CurveLoop.Create( curves );
                                        List<CurveLoop> curveLoops = new List<CurveLoop>();
                                        curveLoops.Add( curveLoop );

                                        wallThickness = (host as Wall).Width / 2;
                                        normal = wall.Orientation;
                                        var wallExtrudedGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                        wallThickness = wall.Width / 2;
                                        normal = wall.Orientation.Negate();
                                        var wallExtrudedNegateGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                        var result = BooleanOperationsUtils.ExecuteBooleanOperation( wallExtrudedGeometry, wallExtrudedNegateGeometry, BooleanOperationsType.Union );
                                        if (result != null && result.Volume > 0) {
                                            // The vent type parameters are the sill height above
                                            // the highest connected level, then the vent height,
                                            // both in meters. For a box bottom at 12 over a
                                            // highest level at 10 and a height of 4, the values
                                            // are Meters(2) and Meters(4).
                                            List<double> parameters = new List<double>();
                                            parameters.Add( Alviria.Revit.Utils.UnitConverter.Meters( minHeight - (double)maximalLowerLevelElevation ) );
                                            parameters.Add( Alviria.Revit.Utils.UnitConverter.Meters( height ) );

                                            var ventTypeIndex = model.AddVentType( 0, Ixnotec.FlatText.VentHoleType.VHT_OPEN_FRAME, Ixnotec.FlatText.VentGeometryType.VGT_VERTICAL_RECTANGLE, 0, parameters );

                                            thisVentV = Ixnotec.FlatText.VentVItem.Create();
                                            thisVentV.Parent = model.VentsV;
                                            thisVentV.Name = string.Empty;
                                            thisVentV.Comment = string.Empty;
                                            thisVentV.VentType = ventTypeIndex;
                                            thisVentV.Number = model.VentsV.Items.Count + 1;

                                            // The contour is taken from the top face in the same
                                            // way as for doors: points dropped to the highest
                                            // connected level, with no repeated indexes.
                                            foreach (var face in result.Faces) {
                                                if (((Face)face).ComputeNormal( Autodesk.Revit.DB.UV.Zero ).IsAlmostEqualTo( XYZ.BasisZ )) {
                                                    CurveLoop outerLoop = ((Face)face).GetEdgesAsCurveLoops().FirstOrDefault();
                                                    if (outerLoop != null) {
                                                        foreach (Curve edge in outerLoop) {
                                                            var facePoint = edge.GetEndPoint( 0 );
                                                            var index = model.AddPoint( new XYZ( facePoint.X, facePoint.Y, maximalLowerLevelElevation.Value ) );
                                                            if (!thisVentV.Contour.Contains( index )) {
                                                                thisVentV.Contour.Add( index );
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            model.VentsV.Items.Add( thisVentV.Number, thisVentV );
                                            model.AddLink( thisVentV, item.Key.IntegerValue );

                                            // The vent number is filed under LOT_VENTV, once, in
                                            // the group whose OClass Tag equals the element's
                                            // level id.
                                            foreach (var conn in model.Groups.Items) {
                                                if (model.GroupTypes.Items.ContainsKey( conn.Value.GroupType ) && (model.GroupTypes.Items[conn.Value.GroupType] != null)) {
                                                    if (model.OClasses.Items.ContainsKey( model.GroupTypes.Items[conn.Value.GroupType].Class ) && (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class] != null)) {
                                                        if (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class].Tag == window.LevelId.IntegerValue) {
                                                            if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_VENTV ) == false) {
                                                                conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_VENTV, new List<int>() );
                                                            }

                                                            if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_VENTV].Contains( thisVentV.Number ) == false) {
                                                                conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_VENTV].Add( thisVentV.Number );
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else if (window.GetType() == typeof( Autodesk.Revit.DB.Opening )) // Родительский элемент: Стена.
                    {
                        var o = (window as Autodesk.Revit.DB.Opening);
                        // Only openings with a rectangular boundary whose host is exactly a Wall
                        // are handled; any other opening produces no vent.
                        if (o.IsRectBoundary) {
                            var wallParent = o.Host;
                            if (wallParent != null) {
                                if (wallParent.GetType() == typeof( Autodesk.Revit.DB.Wall )) {
                                    Autodesk.Revit.DB.Wall wall = (Autodesk.Revit.DB.Wall)wallParent;

                                    var curves = new List<Curve>();

                                    // BoundaryRect holds two opposite corners, and the other two
                                    // corners combine the X and Y of one with the Z of the other
                                    // to form a vertical rectangle in the wall plane. Corners
                                    // (0,0,0) and (4,0,3) give (0,0,3) and (4,0,0).
                                    var upperBoundary = o.BoundaryRect[0];
                                    var lowerBoundary = o.BoundaryRect[1];

                                    var firstPoint = upperBoundary;
                                    var secondPoint = lowerBoundary;

                                    var thirdPoint = new XYZ( firstPoint.X, firstPoint.Y, secondPoint.Z );
                                    var fourthPoint = new XYZ( secondPoint.X, secondPoint.Y, firstPoint.Z );

                                    curves.Add( Line.CreateBound( firstPoint, thirdPoint ) );
                                    curves.Add( Line.CreateBound( thirdPoint, secondPoint ) );
                                    curves.Add( Line.CreateBound( secondPoint, fourthPoint ) );
                                    curves.Add( Line.CreateBound( fourthPoint, firstPoint ) );

                                    CurveLoop curveLoop = CurveLoop.Create( curves );
                                    List<CurveLoop> curveLoops = new List<CurveLoop>();
                                    curveLoops.Add( curveLoop );

                                    var wallThickness = wall.Width / 2;
                                    var normal = wall.Orientation;
                                    var wallExtrudedGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                    wallThickness = wall.Width / 2;
                                    normal = wall.Orientation.Negate();
                                    var wallExtrudedNegateGeometry = GeometryCreationUtilities.CreateExtrusionGeometry( curveLoops, normal, wallThickness );

                                    var result = BooleanOperationsUtils.ExecuteBooleanOperation( wallExtrudedGeometry, wallExtrudedNegateGeometry, BooleanOperationsType.Union );

                                    if (result != null && result.Volume > 0) {
                                        // For openings, the vent height is the Z extent of the
                                        // bounding box rather than a type parameter.
                                        double height = passBoundingBox.Max.Z - passBoundingBox.Min.Z;
                                        List<double> parameters = new List<double>();
                                        parameters.Add( Alviria.Revit.Utils.UnitConverter.Meters( minHeight - (double)maximalLowerLevelElevation ) );
                                        parameters.Add( Alviria.Revit.Utils.UnitConverter.Meters( height ) );

                                        var ventTypeIndex = model.AddVentType( 0, Ixnotec.FlatText.VentHoleType.VHT_OPEN_FRAME, Ixnotec.FlatText.VentGeometryType.VGT_VERTICAL_RECTANGLE, 0, parameters );

                                        thisVentV = Alviria.Revit.Ixnotec.FlatText.VentVItem.Create();
                                        thisVentV.Parent = model.VentsV;
                                        thisVentV.Name = string.Empty;
                                        thisVentV.Comment = string.Empty;
                                        thisVentV.VentType = ventTypeIndex;
                                        thisVentV.Number = model.VentsV.Items.Count + 1;

                                        foreach (var face in result.Faces) {
                                            if (((Face)face).ComputeNormal( Autodesk.Revit.DB.UV.Zero ).IsAlmostEqualTo( XYZ.BasisZ )) {
                                                CurveLoop outerLoop = ((Face)face).GetEdgesAsCurveLoops().FirstOrDefault();
                                                if (outerLoop != null) {
                                                    foreach (Curve edge in outerLoop) {
                                                        var facePoint = edge.GetEndPoint( 0 );
                                                        var index = model.AddPoint( new XYZ( facePoint.X, facePoint.Y, (double)maximalLowerLevelElevation ) );
                                                        if (!thisVentV.Contour.Contains( index )) {
                                                            thisVentV.Contour.Add( index );
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        model.VentsV.Items.Add( thisVentV.Number, thisVentV );
                                        model.AddLink( thisVentV, item.Key.IntegerValue );

                                        foreach (var conn in model.Groups.Items) {
                                            if (model.GroupTypes.Items.ContainsKey( conn.Value.GroupType ) && (model.GroupTypes.Items[conn.Value.GroupType] != null)) {
                                                if (model.OClasses.Items.ContainsKey( model.GroupTypes.Items[conn.Value.GroupType].Class ) && (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class] != null)) {
                                                    if (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class].Tag == window.LevelId.IntegerValue) {
                                                        if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_VENTV ) == false) {
                                                            conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_VENTV, new List<int>() );
                                                        }

                                                        if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_VENTV].Contains( thisVentV.Number ) == false) {
                                                            conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_VENTV].Add( thisVentV.Number );
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Only a vent that was actually built is connected to the compartments of the
                    // rooms it touches.
                    if (thisVentV != null) {
                        // Связываем проем с помещениями.
                        foreach (var conn in item.Value.Connections) {
                            var link = model.GetLink( conn.Key.IntegerValue );
                            var index = link != null ? link.ObjectNum : -1;
                            Ixnotec.FlatText.Comp compObj = model.Comps.Items.ContainsKey( index ) ? model.Comps.Items[index] : null;
                            if (compObj != null) {
                                compObj.extendLoops( thisVentV );
                                compObj.AddConnection( thisVentV );
                            }
                        }
                    }
                }

                _progress.CurrentStage().Increment();
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Finishes stair and floor-hole topology in two passes. First, each run in _runsMap is
        /// connected to its room's compartment, gets railings on its sloped contour edges, and is
        /// filed with those railings in its base level's group. Then every compartment's floor
        /// holes get railings on each edge that is not shared with a connected stair.
        /// </summary>
        void DefineTopology( Ixnotec.FlatText.IxnotecModel model )
        {
            foreach (var revitStairId in _runsMap) {
                // Лестница, к которой относится марш, и уровень ее основания.
                ElementId stairsId = ElementId.InvalidElementId;
                ElementId elevationLevelId = ElementId.InvalidElementId;
                // For a run, the parent stairs id selects the group from _stairsMap, and the
                // stairs' base level selects the level group. Both stay InvalidElementId when the
                // element is not a StairsRun.
                Element stairsIdElement = _document.GetElement( revitStairId.Key );
                if (stairsIdElement != null) {
                    if (stairsIdElement.GetType() == typeof( Autodesk.Revit.DB.Architecture.StairsRun )) {
                        var stairsEl = (stairsIdElement as Autodesk.Revit.DB.Architecture.StairsRun).GetStairs();
                        if (stairsEl != null) {
                            stairsId = stairsEl.Id;

                            var typeIdParam = stairsEl.get_Parameter( BuiltInParameter.STAIRS_BASE_LEVEL_PARAM );
                            if (typeIdParam != null) {
                                elevationLevelId = typeIdParam.AsElementId();
                            }
                        }
                    }
                }

                // A run whose link does not resolve to a model Stair gets no connections and no
                // railings, but the stage is still incremented.
                var revitRun = model.GetLink( revitStairId.Key.IntegerValue );
                var revitRunIndex = revitRun != null ? revitRun.ObjectNum : -1;
                Ixnotec.FlatText.Stair revitRunObj;
                revitRunObj = model.Stairs.Items.ContainsKey( revitRunIndex ) ? model.Stairs.Items[revitRunIndex] : null;

                if (revitRunObj != null) {
                    // Парсинг построенной топологии.
                    Ixnotec.FlatText.GroupItem currentGroup;
                    currentGroup = null;
                    if (_stairsMap.ContainsKey( stairsId )) {
                        currentGroup = _stairsMap[stairsId];
                    }

                    var typeOfBorderRow = model.StairTypes.Items[revitRunObj.StairType].BorderType;

                    foreach (var splTopoTo in revitStairId.Value) {
                        var ixnotecTo = model.GetLink( splTopoTo.IntegerValue );
                        var compIndex = ixnotecTo != null ? ixnotecTo.ObjectNum : -1;

                        var compVObj = model.Comps.Items.ContainsKey( compIndex ) ? model.Comps.Items[compIndex] : null;
                        if (compVObj != null) {
                            compVObj.extendLoops( revitRunObj );
                            compVObj.AddConnection( revitRunObj );
                        }
                    }

                    var stInts = new List<int>();
                    for (int i = 0; i < revitRunObj.Points.Count; i++) {
                        int pointA;
                        int pointB;
                        if (i < revitRunObj.Points.Count - 1) {
                            pointA = revitRunObj.Points[i];
                            pointB = revitRunObj.Points[i + 1];
                        } else {
                            pointA = revitRunObj.Points[i];
                            pointB = revitRunObj.Points[0];
                        }

                        // Railings go only on edges whose two point indexes are positive and whose
                        // end heights differ by at least 0.01, which are the rising sides of the
                        // run. A run with corners at Z 0, 0, 3 and 3 gets railings on the two
                        // edges that climb from 0 to 3.
                        if (pointA > 0 && pointB > 0) {
                            if (!(Math.Abs( model.Points.Items[pointA].Z - model.Points.Items[pointB].Z ) < 0.01)) {
                                var pointsIndexes = new int[] { pointA, pointB };
                                var oneRailingItem = new List<int>( pointsIndexes );

                                Ixnotec.FlatText.Railing railingObj;
                                railingObj = Ixnotec.FlatText.Railing.Create();
                                railingObj.BorderType = typeOfBorderRow;
                                railingObj.Points = oneRailingItem;

                                if (railingObj != null) {
                                    railingObj.Parent = model.Railings;
                                    railingObj.Number = model.Railings.Items.Count + 1;
                                    model.Railings.Items.Add( railingObj.Number, railingObj );
                                    model.AddLink( railingObj, ElementId.InvalidElementId.IntegerValue );

                                    // New railings join the stairs' group when _stairsMap had one,
                                    // and they are collected in stInts for the level group.
                                    if (currentGroup != null) {
                                        currentGroup.AddMember( railingObj );
                                    }

                                    stInts.Add( railingObj.Number );
                                }
                            }
                        }
                    }

                    // The run and its railings are filed in the group of the base level, each
                    // number once.
                    foreach (var conn in model.Groups.Items) {
                        if (model.GroupTypes.Items.ContainsKey( conn.Value.GroupType ) && (model.GroupTypes.Items[conn.Value.GroupType] != null)) {
                            if (model.OClasses.Items.ContainsKey( model.GroupTypes.Items[conn.Value.GroupType].Class ) && (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class] != null)) {
                                if (model.OClasses.Items[model.GroupTypes.Items[conn.Value.GroupType].Class].Tag == elevationLevelId.IntegerValue) {
                                    if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_STAIR ) == false) {
                                        conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_STAIR, new List<int>() );
                                    }

                                    if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_STAIR].Contains( revitRunObj.Number ) == false) {
                                        conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_STAIR].Add( revitRunObj.Number );
                                    }

                                    if (stInts.Count > 0) {
                                        if (conn.Value.Objects.ContainsKey( Ixnotec.FlatText.LinkObjectType.LOT_RAILING ) == false) {
                                            conn.Value.Objects.Add( Ixnotec.FlatText.LinkObjectType.LOT_RAILING, new List<int>() );
                                        }

                                        foreach (var index in stInts) {
                                            if (conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_RAILING].Contains( index ) == false) {
                                                conn.Value.Objects[Ixnotec.FlatText.LinkObjectType.LOT_RAILING].Add( index );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                _progress.CurrentStage().Increment();
            }

            // Ограждения проемов в перекрытиях помещений.
            foreach (var item in model.Comps.Items) {
                // For each compartment, a border type is derived from its comp type's border type.
                // It keeps the type, elevation, thickness and parameters but passes 1 as the third
                // argument, and all floor-hole railings of that compartment use it.
                int borderType = model.CompTypes.Items[item.Value.CompType].BorderType;

                Ixnotec.FlatText.BorderType borderTypeObj = model.BorderTypes.Items[borderType];
                List<double> borderTypeObjParams = borderTypeObj.Params;
                double borderTypeObjThickness = borderTypeObj.Thickness;
                double borderTypeObjElevation = borderTypeObj.Elevation;

                var typeOfBorderRow = borderTypeObj.Type;
                borderType = model.AddBorderType( typeOfBorderRow, borderTypeObjElevation, 1, borderTypeObjThickness, borderTypeObjParams );
                foreach (var extHoles in item.Value.FloorHoles) {
                    List<int> holePoints = extHoles;
                    // A hole that shares points with the compartment contour is reduced to its
                    // remaining points, and railings are made only if at least two remain, along
                    // consecutive points with wrap-around. For hole 7, 8, 9, 10, 11 and a contour
                    // holding 7 and 8, the edges are 9-10, 10-11 and 11-9.
                    if (holePoints.Intersect( item.Value.Contour ).Count() > 0) {
                        holePoints = holePoints.Except( item.Value.Contour ).ToList();

                        if (holePoints.Count > 1) {
                            for (var i = 0; i < holePoints.Count; i++) {
                                int indexA = holePoints[i];
                                int indexB;
                                if (i == (holePoints.Count - 1)) {
                                    indexB = holePoints[0];
                                } else {
                                    indexB = holePoints[i + 1];
                                }

                                // An edge is skipped when a stair connected to the compartment
                                // contains both of its points. Connections are resolved through
                                // GetLink by object type and number, and only LOT_STAIR objects
                                // are checked.
                                bool edgeBelongsToStair = false;
                                foreach (var conn in item.Value.Connections) {
                                    foreach (var ixnotecElement in conn.Value) {
                                        var lk = model.GetLink( ixnotecElement, conn.Key );
                                        var obj = model.GetObject( lk );
                                        if (obj != null && obj.GetLinkObjectType() == Ixnotec.FlatText.LinkObjectType.LOT_STAIR) {
                                            var stObj = (Ixnotec.FlatText.Stair)obj;
                                            if (stObj.Points.Contains( indexA ) && stObj.Points.Contains( indexB )) {
                                                edgeBelongsToStair = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (edgeBelongsToStair) {
                                        break;
                                    }
                                }

                                if (edgeBelongsToStair) {
                                    continue;
                                }

                                var pointsIndexes = new int[] { indexA, indexB };
                                var oneRailingItem = new List<int>( pointsIndexes );

                                Ixnotec.FlatText.Railing railingObj;
                                railingObj = Ixnotec.FlatText.Railing.Create();
                                railingObj.BorderType = borderType;
                                railingObj.Points = oneRailingItem;

                                if (railingObj != null) {
                                    railingObj.Parent = model.Railings;
                                    railingObj.Number = model.Railings.Items.Count + 1;
                                    model.Railings.Items.Add( railingObj.Number, railingObj );
                                    // Floor-hole railings are added to the model and linked with
                                    // InvalidElementId, but they join no group.
                                    model.AddLink( railingObj, ElementId.InvalidElementId.IntegerValue );
                                }
                            }
                        }
                    } else {
                        // A hole that shares no point with the contour gets a railing on every
                        // edge of its closed loop, again skipping edges that belong to a connected
                        // stair.
                        for (var i = 0; i < holePoints.Count; i++) {
                            int indexStr = holePoints[i];
                            int indexEnd;
                            if (i == (holePoints.Count - 1)) {
                                indexEnd = holePoints[0];
                            } else {
                                indexEnd = holePoints[i + 1];
                            }

                            bool edgeBelongsToStair = false;
                            foreach (var el in item.Value.Connections) {
                                foreach (var connEl in el.Value) {
                                    var lk = model.GetLink( connEl, el.Key );
                                    var obj = model.GetObject( lk );
                                    if (obj != null && obj.GetLinkObjectType() == Ixnotec.FlatText.LinkObjectType.LOT_STAIR) {
                                        var stObj = (Ixnotec.FlatText.Stair)obj;
                                        if (stObj.Points.Contains( indexStr ) && stObj.Points.Contains( indexEnd )) {
                                            edgeBelongsToStair = true;
                                            break;
                                        }
                                    }
                                }

                                if (edgeBelongsToStair) {
                                    break;
                                }
                            }

                            if (edgeBelongsToStair) {
                                continue;
                            }

                            var pointsIndexes = new int[] { indexStr, indexEnd };
                            var oneRailingItem = new List<int>( pointsIndexes );
                            Ixnotec.FlatText.Railing railingObj;
                            railingObj = Ixnotec.FlatText.Railing.Create();
                            railingObj.BorderType = borderType;
                            railingObj.Points = oneRailingItem;
                            if (railingObj != null) {
                                railingObj.Parent = model.Railings;
                                railingObj.Number = model.Railings.Items.Count + 1;
                                model.Railings.Items.Add( railingObj.Number, railingObj );
                                model.AddLink( railingObj, ElementId.InvalidElementId.IntegerValue );
                            }
                        }
                    }
                }
            }

            GC.KeepAlive( this );
        }

        /// <summary>
        /// Returns the element's instance comments, or an empty string when the parameter is
        /// missing or holds no value, so the result is never null. Each \r\n pair is replaced by a
        /// space, so "a\r\nb" becomes "a b" and multi-line text stays on one line inside the
        /// semicolon-separated comments; a lone \n is left unchanged.
        /// </summary>
        private string GetRevitComment( Element element )
        {
            string comment = string.Empty;
            Parameter commentsParam = element.get_Parameter( BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS );
            if (commentsParam != null) {
                comment = commentsParam.AsString();
                if (comment == null)
                    comment = string.Empty;
            }

            comment = comment.Replace( "\r\n", " " );

            GC.KeepAlive( this );
            return comment;
        }
    }
}
