/*
 * Receives requests posted from the add-in's dockable panels and carries them out inside the Revit
 * API context, where reading and changing the document is allowed. The constructor registers the
 * handler with an ExternalEvent. When that event is raised, Revit calls Execute, which takes the
 * pending sender and request id from the shared _request object and switches to one handler
 * method. Most model handlers follow one chain: check that the active view is an analytical 3D
 * view, wrap it in a FireAnalyticalModel, check IsValid, build a IxnotecModel from the view's
 * model property element, edit it through a dialog, then save it back to that element. Session
 * handlers work on SessionManager.Instance.CurrentSession, its directory and its Data entries, and
 * wrap document-changing steps in named transactions. Other handlers capture viewport images,
 * build an occupancy report per scenario and per level, and make one screenshot per level.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Alviria.Revit.Analysis;
using Alviria.Revit.Dialogs;
using Alviria.Revit.ExternalEvents.Requests;
using Alviria.Revit.Utils;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.Dialogs;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Sessions;

using View = Autodesk.Revit.DB.View;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    /// <summary>
    /// Дополнительный обработчик внешних событий, связанных с панелью расчетов MansgePanel
    /// </summary>
    internal partial class DockableManagePaneRequestHandler : IExternalEventHandlerBase
    {
        /// <summary>
        /// Идентификаторы запросов
        /// </summary>
        public enum RequestIds
        {
            /// <summary>
            /// Members are numbered implicitly from 0 in declaration order. Execute casts the int
            /// returned by _request.Take() to this enum, so inserting or reordering a member shifts
            /// the value of every member after it. Any value with no matching case falls to the
            /// default branch and does nothing.
            /// </summary>
            None = 0,
            HideGroups,
            ImportResults,
            LoadResults,
            ImportGeometry,
            SelectTypeTextFile,
            ViewPyrotext,
            AppendImageToPyrotext,
            SaveImage,
            SaveImageWithScale,
            ViewPyrotextImages,
            ViewPyrotextModelImages,
            AppendImageToPyrotextModel,
            EditPyrotextModelDescription,
            ImportMacro,
            ImportImageToPyrotextModel,
            ImportTemplateToPyrotextModel,
            EditTags,
            OnPropertiesManagePanelUpdate,
            CopyPyrotextModelStructure,
            UpdateSessionData,
            RemoveSession,
            ExportSession,
            CaseCreation,
            UpdateCasesList,
            OpenCaseFolder,
            SetLayout,
            MakeTenantScreenshots,
            EditTitul,
            CalculateModelEvacuationParameters
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DockableManagePaneRequestHandler()
        {
            // _request holds the pending request id and sender between posting and execution.
            // _event is the ExternalEvent that, once raised, makes Revit call Execute on this
            // instance.
            _name = "Dockable manage pane request handler";
            _request = new Request();
            _event = ExternalEvent.Create(this);
        }

        /// <summary>
        /// Вызяваем метод метод в контексте Revit api
        /// </summary>
        /// <param name="d">Делегат метода</param>
        /// <param name="argv">Массив параметров метода</param>
        /// <returns>Значение, возвращаемое методом</returns>
        public virtual object InvokeMethod(Delegate d, params object[] argv)
        {
            // Dispatcher.Invoke runs the delegate synchronously on the dispatcher's thread and
            // returns its result. The "as" cast yields null unless this instance is a
            // DispatcherObject through its base class, so the call depends on that base.
            object result = (((object)this as System.Windows.Threading.DispatcherObject)?.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher).Invoke(d, argv);
            // Keeps this handler reachable until the dispatched call has returned.
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Обработка запроса
        /// </summary>
        /// <param name="uiapp">Экземпляр <c>UIApplication</c></param>
        public override void Execute(UIApplication uiapp)
        {
            // Without an open document the method returns before anything is taken from _request,
            // so the pending request stays there.
            if (uiapp.ActiveUIDocument == null || uiapp.ActiveUIDocument.Document == null)
            {
                return;
            }

            try
            {
                // The sender is read before the id. It is passed on only to
                // ImportTemplateToPyrotextModel and MakeTenantScreenshots, which branch on the
                // sender's type.
                object sender = _request.TakeSender();
                switch ((RequestIds)_request.Take())
                {
                    case RequestIds.HideGroups:
                        HideGroups(uiapp);
                        break;
                    case RequestIds.ImportResults:
                        ImportResults(uiapp);
                        break;
                    case RequestIds.LoadResults:
                        LoadResults(uiapp);
                        break;
                    case RequestIds.ImportGeometry:
                        ImportGeometry(uiapp);
                        break;
                    case RequestIds.SelectTypeTextFile:
                        SelectTypeTextFile(uiapp);
                        break;
                    case RequestIds.ViewPyrotext:
                        ViewPyrotext(uiapp);
                        break;
                    case RequestIds.AppendImageToPyrotext:
                        AppendImageToPyrotextResults(uiapp);
                        break;
                    case RequestIds.SaveImage:
                        SaveImage(uiapp, false);
                        break;
                    case RequestIds.SaveImageWithScale:
                        SaveImage(uiapp, true);
                        break;
                    case RequestIds.ViewPyrotextImages:
                        ViewPyrotextImages(uiapp);
                        break;
                    case RequestIds.ViewPyrotextModelImages:
                        ViewPyrotextModelImages(uiapp);
                        break;
                    case RequestIds.AppendImageToPyrotextModel:
                        AppendImageToPyrotextModel(uiapp);
                        break;
                    case RequestIds.EditPyrotextModelDescription:
                        EditPyrotextModelDescription(uiapp);
                        break;
                    case RequestIds.ImportMacro:
                        ImportMacroToPyrotextModel(uiapp);
                        break;
                    case RequestIds.ImportImageToPyrotextModel:
                        ImportImageToPyrotextModel(uiapp);
                        break;
                    case RequestIds.ImportTemplateToPyrotextModel:
                        ImportTemplateToPyrotextModel(uiapp, sender);
                        break;
                    case RequestIds.EditTags:
                        EditTags(uiapp);
                        break;
                    case RequestIds.OnPropertiesManagePanelUpdate:
                        OnPropertiesManagePanelUpdate(uiapp);
                        break;
                    case RequestIds.CopyPyrotextModelStructure:
                        CopyPyrotextModelStructure(uiapp);
                        break;
                    case RequestIds.UpdateSessionData:
                        UpdateSessionData(uiapp);
                        break;
                    case RequestIds.RemoveSession:
                        RemoveSession(uiapp);
                        break;
                    case RequestIds.ExportSession:
                        ExportSession(uiapp);
                        break;
                    case RequestIds.CaseCreation:
                        CaseCreation(uiapp);
                        break;
                    case RequestIds.UpdateCasesList:
                        UpdateCasesList(uiapp);
                        break;
                    case RequestIds.OpenCaseFolder:
                        OpenCaseFolder(uiapp);
                        break;
                    case RequestIds.SetLayout:
                        SetLayout(uiapp);
                        break;
                    case RequestIds.MakeTenantScreenshots:
                        // Only a sender whose immediate base class is AnalysisManagePanel passes
                        // this check. An instance of AnalysisManagePanel itself, or of a class two
                        // levels below it, has a different BaseType and is ignored.
                        if (sender != null)
                        {
                            Type t = typeof(AnalysisManagePanel);
                            if (sender.GetType().BaseType == t)
                            {
                                MakeTenantScreenshots(uiapp, sender as AnalysisManagePanel);
                            }
                        }
                        break;
                    case RequestIds.EditTitul:
                        EditTitul(uiapp);
                        break;
                    case RequestIds.CalculateModelEvacuationParameters:
                        CalculateModelEvacuationParameters(uiapp);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                string stackTrace = ex.StackTrace;
                string message = ex.Message;

                // Any exception from a handler ends here and is shown as its message plus stack
                // trace. Execute then returns normally, so the error never reaches Revit.
                MessageBox.Show(string.Format("{0}:\r\n{1}", message, stackTrace));
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Расчет параметров эвакуации
        /// </summary>
        /// <param name="uiApplication"></param>
        public void CalculateModelEvacuationParameters(UIApplication uiApplication)
        {
            // Builds a plain-text evacuation report and shows it. Nothing is saved and no
            // transaction is opened.
            Document doc = uiApplication.ActiveUIDocument.Document;
            // Unlike the other model handlers, this one returns silently, without a message, when
            // the view is not analytical.
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                return;
            }

            FireAnalyticalModel fireAnalyticalModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalyticalModel.IsValid())
            {
                return;
            }

            IxnotecModel model = IxnotecModel.Create(fireAnalyticalModel);
            model.loadFromModelPropertyObject(fireAnalyticalModel.GetModelPropertyElement());
            // UpdateComments is called on the freshly loaded model. The model is only read after
            // this point.
            model.UpdateComments();
            
            // Список групп, связанных с уровнями модели
            List<GroupItem> stairsGroums = new List<GroupItem>();            
            using (var elementCollector = new FilteredElementCollector(doc))
            {                
                // A group counts as a level group only when it has objects, its group type exists,
                // that type's OClass exists, and the OClass Tag, read as an element id, equals the
                // id of a Level in the document. For example, a class with Tag 312 qualifies only
                // if a Level with id 312 exists.
                ICollection<ElementId> lvlList = elementCollector.OfClass(typeof(Level)).ToElementIds();
                foreach (KeyValuePair<int, GroupItem> p in model.Groups.Items)
                {                    
                    if (p.Value.Objects.Count > 0)
                    {
                        if (model.GroupTypes.Items.ContainsKey(p.Value.GroupType))
                        {
                            GroupTypeItem item = model.GroupTypes.Items[p.Value.GroupType];
                            if (model.OClasses.Items.ContainsKey(item.Class))
                            {
                                OClassItem oClassItem = model.OClasses.Items[item.Class];
                                ElementId oclassItemId = new ElementId(oClassItem.Tag);
                                if (lvlList.Contains(oclassItemId))
                                {
                                    stairsGroums.Add(p.Value);
                                }                               
                            }
                        }
                    }
                }
            }

            // Maps each compartment number to an area in square meters. The area is the sum of
            // every face of every Solid in the linked element's geometry, so it is the solid's
            // whole surface. For example, a 10 × 5 × 3 m box gives 2·50 + 2·30 + 2·15 = 190. Only
            // objects whose exact type is Solid are summed, so geometry nested inside other
            // geometry objects adds nothing. A compartment with no link, no element or no geometry
            // is still recorded, with 0.
            Dictionary<int, double> cellNetArea = new Dictionary<int, double>();
            foreach (KeyValuePair<int, Comp> c in model.Comps.Items)
            {                
                Link l = model.GetLink(c.Value);
                double area = 0.0;
                if (l != null)
                {
                    Element el = doc.GetElement(l.GetRevitId());
                    if(el != null)
                    {
                        GeometryElement geom = el.get_Geometry(new Options());
                        if (geom != null)
                        {
                            foreach (GeometryObject geomObject in geom)
                            {
                                if (geomObject.GetType() == typeof(Solid))
                                {
                                    Solid solid = geomObject as Solid;
                                    foreach (Face face in solid.Faces)
                                    {
                                        area = area + face.Area;
                                    }
                                }
                            }

                        }

                    }
                }               
                // Keys come from a keyed collection, so the check only guards against a repeated
                // key. The first value stays.
                if (!cellNetArea.ContainsKey(c.Key))
                    cellNetArea.Add(c.Key, UnitConverter.SquareMeters(area));                
            }

            // For each evacuation case key, dict collects tuples of (compartment number,
            // pedestrian group number, people). usedGroups gathers the group number of every
            // tenant type used in any case, even when none of its cells has a known area.
            SortedSet<int> usedGroups = new SortedSet<int>();
            Dictionary<int, List<Tuple<int, int, double>>> dict = new Dictionary<int, List<Tuple<int, int, double>>>();
            foreach (KeyValuePair<int, ECaseItem> ecase in model.ECase.Items)
            {
                List<Tuple<int, int, double>> caseTuples = new List<Tuple<int, int, double>>();
                dict.Add(ecase.Key, caseTuples);
                foreach (KeyValuePair<int, TenantItem> tenant in model.Tenants.Items)
                {
                    // A tenant belongs to a case when its CaseNums list contains the case's
                    // TCaseNum. Tenants whose type number is not in TenTypes are skipped.
                    if (!tenant.Value.CaseNums.Contains(ecase.Value.TCaseNum))
                        continue;

                    if (!model.TenTypes.Items.ContainsKey(tenant.Value.TenTypeNum))
                        continue;

                    TenTypeItem tenTypeItem = model.TenTypes.Items[tenant.Value.TenTypeNum];
                    usedGroups.Add(tenTypeItem.GroupNum);

                    foreach (int cellNum in tenant.Value.CompNums)
                    {
                        if (cellNetArea.ContainsKey(cellNum))
                        {
                            double area = cellNetArea[cellNum];
                            // People per cell = Population + Brutto·area + Netto·area. For
                            // example, Population 2, Brutto 0.1, Netto 0.2 and area 50 give 2 + 5
                            // + 10 = 17. Population is added once per cell, so a tenant over three
                            // cells adds it three times.
                            double brutto = tenTypeItem.Brutto * area;
                            double person = tenTypeItem.Population + brutto;
                            double people = (tenTypeItem.Netto * area) + person;
                            Tuple<int, int, double> pTuple = Tuple.Create(cellNum, tenTypeItem.GroupNum, people);
                            dict[ecase.Key].Add(pTuple);   
                        }
                    }
                }

            }

            // The report is built by plain string concatenation with CRLF line ends, in this
            // order: header, model counts, area table, scenario totals, then per-level tables for
            // each scenario.
            string modelProperties = string.Empty;

            // Шапка
            modelProperties = modelProperties + string.Format("{0}\r\n\r\n", "Evacuation similation data");
            modelProperties = modelProperties + string.Format("{0}: {1}\r\n", "Project", doc.Title);
            modelProperties = modelProperties + string.Format("{0}: {1}\r\n", "View", doc.ActiveView.Title);
            // DateTime.Now is formatted with the current thread culture. Only the area figures
            // below use an explicit en-US culture.
            modelProperties = modelProperties + string.Format("{0}: {1}\r\n\r\n", "Date/time", DateTime.Now);

            // Колличество уроней
            modelProperties = modelProperties + string.Format("{0}\r\n", "MODEL");
            // The level count is the number of level groups found above. Scenarios are the keys of
            // dict, and pedestrian groups are the distinct group numbers in usedGroups.
            modelProperties = modelProperties + string.Format("{0} - {1}\r\n", "Levels", stairsGroums.Count);
            modelProperties = modelProperties + string.Format("{0} - {1}\r\n", "Scenarios", dict.Count);
            modelProperties = modelProperties + string.Format("{0} - {1}\r\n", "Pedestrian groups", usedGroups.Count);

            // Площади
            modelProperties = modelProperties + string.Format("{0}:\r\n", "Compartments area");
            // Each level group that has compartments sums the areas of its compartment numbers
            // found in cellNetArea. Groups without a Comp entry are left out of both the rows and
            // the total. Both numeric columns print the same value. "0.#" with en-US gives at most
            // one decimal and a dot separator, for example 190.26 → "190.3" and 50.0 → "50".
            double total_area = 0.0;
            string modelLevelsAreaString = string.Empty;
            foreach (GroupItem groupItem in stairsGroums)
            {                                          
                if (groupItem.Objects.ContainsKey(LinkObjectType.Comp))
                {
                    double area = 0.0;
                    foreach(int i in groupItem.Objects[LinkObjectType.Comp])
                    {
                        if(cellNetArea.ContainsKey(i))
                        {
                            area = area + cellNetArea[i];
                        }
                    }
                    total_area = area + total_area;
                    modelLevelsAreaString = modelLevelsAreaString + string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0}     {1:0.#}     {2:0.#}\r\n", groupItem.Name, area, area);
                }
            }

            // The column header and the Total row are placed before the per-level rows, so the
            // total is printed first even though it is summed last.
            modelLevelsAreaString = string.Format("{0},     {1},     {2}:\r\n", 
                "Level number", 
                "area (m2)", 
                "area netto (m2)") +
                string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0}     {1:0.#}     {2:0.#}\r\n", 
                "Total", 
                total_area, total_area) + modelLevelsAreaString;
            modelProperties = modelProperties + modelLevelsAreaString;

            // Люди
            modelProperties = modelProperties + string.Format("\r\n{0}\r\n", "TOTAL POPULATION (persons)");

            // Люди - сценарии
            string peopleInScenariosHeaderString = string.Format("{0},     {1}", 
                "Scenario", 
                "total");

            // Header columns follow usedGroups in ascending group number. Each scenario row gives
            // one value per group in usedGroups, 0 for a group absent from that scenario.
            foreach (int groupId in usedGroups)
            {
                peopleInScenariosHeaderString = peopleInScenariosHeaderString + string.Format(",     {0} {1}", 
                    "group", groupId);
            }
            peopleInScenariosHeaderString = peopleInScenariosHeaderString + "\r\n";

            string peopleInScenariosString = string.Empty;
            foreach (KeyValuePair<int, List<Tuple<int, int, double>>> kvp in dict)
            {
                int scenarioNumber = kvp.Key;
                string scenarioString = string.Format("{0}-{1}", 
                    "Scenario",
                    scenarioNumber);
      
                double scenarioNumberofPeopleTotal = 0.0;
                SortedDictionary<int, double> scenarioGroupsDict = new SortedDictionary<int, double>();

                // Each tuple adds its people to the scenario total and to the running sum for its
                // group number. A group missing from the dictionary is first added with 0.
                foreach (Tuple<int, int, double> kvpValue in kvp.Value)
                {
                    scenarioNumberofPeopleTotal = kvpValue.Item3 + scenarioNumberofPeopleTotal;

                    if (!scenarioGroupsDict.ContainsKey(kvpValue.Item2))
                        scenarioGroupsDict.Add(kvpValue.Item2, 0.0);

                    scenarioGroupsDict[kvpValue.Item2] = scenarioGroupsDict[kvpValue.Item2] + kvpValue.Item3;

                }
                // The (int) cast truncates toward zero, and the total and each group sum are
                // truncated separately. For example, two groups of 8.6 print a total of 17 but
                // group values of 8 and 8.
                scenarioString = scenarioString + string.Format("     {0}", (int)scenarioNumberofPeopleTotal);
                foreach (int groupId in usedGroups)
                {
                    double groupPeople = scenarioGroupsDict.ContainsKey(groupId) ? scenarioGroupsDict[groupId] : 0.0;
                    scenarioString = scenarioString + string.Format("     {0}", (int)groupPeople);
                }

                peopleInScenariosString = peopleInScenariosString + string.Format("{0}\r\n", scenarioString);
            }
            
            modelProperties = modelProperties + peopleInScenariosHeaderString + peopleInScenariosString;

            // Люди - по уровням для каждого сценария
            modelProperties = modelProperties + string.Format("\r\n{0}\r\n", "POPULATION (persons)");

            // For each scenario, each level group gets one row. Only the scenario's tuples whose
            // compartment number is in that group's Comp list are counted, with the same
            // truncation as in the totals table.
            foreach (KeyValuePair<int, List<Tuple<int, int, double>>> p in dict)
            {
                // Номер сценария
                int scenarioNumber = p.Key;
                modelProperties = modelProperties + "\r\n";
                modelProperties = modelProperties + string.Format("{0}-{1}\r\n", "SCENARIO", scenarioNumber);

                modelProperties = modelProperties + string.Format("{0},     {1}", 
                    "Level",
                    "total");

                foreach(int groupId in usedGroups)
                {
                    modelProperties = modelProperties + string.Format(",     {0} {1}", 
                        "group", groupId);
                }
                modelProperties = modelProperties + "\r\n";
                
                foreach (GroupItem groupItem in stairsGroums)
                {
                    if (groupItem.Objects.ContainsKey(LinkObjectType.Comp))
                    {
                        double scenarioGroupNumberofPeople = 0.0;
                        SortedDictionary<int, double> scenarioGroupsDict = new SortedDictionary<int, double>();

                        List<int> compList = groupItem.Objects[LinkObjectType.Comp];              
                        foreach (Tuple<int, int, double> kvpValue in p.Value)
                        {

                            // compList is a List, so Contains is a linear search made for every
                            // tuple of the scenario and for every level.
                            if (!compList.Contains(kvpValue.Item1)) 
                                continue;

                            scenarioGroupNumberofPeople = kvpValue.Item3 + scenarioGroupNumberofPeople;

                            if (!scenarioGroupsDict.ContainsKey(kvpValue.Item2))
                                scenarioGroupsDict.Add(kvpValue.Item2, 0.0);

                            scenarioGroupsDict[kvpValue.Item2] = scenarioGroupsDict[kvpValue.Item2] + kvpValue.Item3;


                        }
                        modelProperties = modelProperties + string.Format("{0}     {1}", groupItem.Name, (int)scenarioGroupNumberofPeople);
                        foreach (int groupId in usedGroups)
                        {
                            double groupPeople = scenarioGroupsDict.ContainsKey(groupId) ? scenarioGroupsDict[groupId] : 0.0;
                            modelProperties = modelProperties + string.Format("     {0}", (int)groupPeople);
                        }

                        modelProperties = modelProperties + "\r\n";
                    }
                    
                }
            }

            // The report text is only displayed here and is not written anywhere.
            new ModelParametersBrowserDialog(modelProperties).ShowDialog();
        }

        /// <summary>
        /// Редактирование титульного листа модели
        /// </summary>
        /// <param name="uiApplication"></param>
        public void EditTitul(UIApplication uiApplication)
        {
            // The title page is edited on a freshly loaded model, so cancelling the dialog
            // discards every change made in it.
            var doc = uiApplication.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            var tituleDialog = new TitulEditDialog(model);

            // The model is written back only when the dialog returns OK.
            if (tituleDialog.ShowDialog() == DialogResult.OK)
                model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

        }

        /// <summary>
        /// Редактирование описания модели
        /// </summary>
        /// <param name="uiApplication"></param>
        public void EditPyrotextModelDescription(UIApplication uiApplication)
        {
            // Loads the stored model and hands it to EditDescription, which both edits it and
            // saves it.
            var doc = uiApplication.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            EditDescription(uiApplication, model);
        }

        /// <summary>
        /// Добавление изображения к PyrotextModel
        /// </summary>
        /// <param name="uiApplication"></param>
        public void AppendImageToPyrotextModel(UIApplication uiApplication)
        {
            // Adds an image to the model stored with the active view, using the fixed data type
            // (dataTypeSelectable is false).
            var doc = uiApplication.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            AppendImageToPyrotext(uiApplication, model, false);
            // The model is written back whether or not the append dialog was confirmed. On cancel,
            // an unchanged model is saved.
            model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
        }

        /// <summary>
        /// Добавление изображения к PyrotextModel результатов расчета
        /// </summary>
        /// <param name="uiApplication"></param>
        public void AppendImageToPyrotextResults(UIApplication uiApplication)
        {
            // Adds an image to the calculation results of the current session rather than to the
            // view's model.
            var doc = uiApplication.ActiveUIDocument.Document;
            var activeView = doc.ActiveView;
            
            if (SessionManager.Instance.CurrentSession != null)
            {
                // Each Data entry is first written out as a file in the session directory, when
                // that directory exists. ParseFromFolder then reads from that directory.
                if (Directory.Exists(SessionManager.Instance.CurrentSession.Directory))
                {
                    foreach (var item in SessionManager.Instance.CurrentSession.Data)
                    {
                        string filename = item.Key;
                        byte[] buffer = item.Value;
                        File.WriteAllBytes(Path.Combine(SessionManager.Instance.CurrentSession.Directory, filename), buffer);
                    }
                }
                
                var model = IxnotecModel.Create();
                if (model.ParseFromFolder(SessionManager.Instance.CurrentSession.Directory))
                {
                    AppendImageToPyrotext(uiApplication, model, true);
                    
                    // After the image is appended, the whole model is written back as files into
                    // the same directory.
                    model.WriteAsFolder(SessionManager.Instance.CurrentSession.Directory);
                    
                    // Notify is called inside a named transaction, so any document changes it
                    // makes are committed as one undoable step.
                    var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_UPDATE_DATA));
                    transaction.Start();
                    SessionManager.Instance.CurrentSession.Notify();
                    transaction.Commit();
                }
            }
            else
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_CASE_NOT_SELECTED);
            }
        }

        /// <summary>
        /// Просмотр изображений PyrotextModel
        /// </summary>
        /// <param name="uiApplication"></param>
        public void ViewPyrotextModelImages(UIApplication uiApplication)
        {
            var doc = uiApplication.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            BrowseImages(uiApplication, model);
        }

        /// <summary>
        /// Просмотр изображений PyrotextModel результатов расчета
        /// </summary>
        /// <param name="uiApplication"></param>
        public void ViewPyrotextImages(UIApplication uiApplication)
        {
            // GetImportedResults may return null. BrowseImages then does nothing.
            var model = ManagePanelHolder.Instance.Calculation.GetImportedResults();
            BrowseImages(uiApplication, model);
        }

        /// <summary>
        /// Просмотр и удаление изображений PyrotextModel
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="model"></param>
        public void BrowseImages(UIApplication uiApplication, IxnotecModel model)
        {
            if (model != null)
            {
                string folder = string.Empty;

                // Filepath may be a folder or a file. A file's containing folder is used. If
                // neither exists, folder stays empty and no dialog is shown.
                if (Directory.Exists(model.Filepath))
                {
                    folder = model.Filepath;
                }
                else if (File.Exists(model.Filepath))
                {
                    folder = Path.GetDirectoryName(model.Filepath);
                }

                if (!string.IsNullOrEmpty(folder))
                {
                    using (var dialog = new ImageBrowseDialog())
                    {
                        // The four image sets are passed before Init receives the folder. The
                        // using block disposes the dialog after it closes.
                        dialog.SetImagesA(model.AImageSet);
                        dialog.SetImagesD(model.DImageSet);
                        dialog.SetImagesR(model.RImageSet);
                        dialog.SetImagesJ(model.JImageSet);
                        dialog.Init(folder);

                        dialog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Редактирование описания модели
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="model"></param>
        public void EditDescription(UIApplication uiApplication, IxnotecModel model)
        {
            // A null model does nothing.
            if (model != null)
            {
                var doc = uiApplication.ActiveUIDocument.Document;
                var view = doc.ActiveView;

                // One tab page is created per entry in Docs. Name, description and tag are added
                // only when DocSet has an item with the same Number.
                var dialog = new DescriptionEditDialog(string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_FLAT_TEXT_MODEL_DESCRIPTION_EDIT_DIALOG_TITLE), true, true);
                dialog.TabPrefix = "@A-DOC";
                foreach (var docItem in model.Docs)
                {
                    var page = new AdvancedTabPage();
                    page.Number = docItem.Number;
                    page.TextBox.Text = docItem.Content;
                    if (model.DocSet.Items.ContainsKey(docItem.Number))
                    {
                        var docSetItem = model.DocSet.Items[docItem.Number];
                        page.Name = docSetItem.Name;
                        page.Description = docSetItem.Comment;
                        page.Tag = docSetItem.Tag;
                    }
                    dialog.AddPage(page);
                }
                // On OK, Docs and DocSet are cleared and rebuilt from the dialog's pages. Pages
                // removed in the dialog disappear, and page numbers become the new keys.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    FireAnalyticalModel fireAnalysisModel = null;
                    // The model is saved only when the active view is a View3D. For other views
                    // the edited model stays only in memory.
                    if (Common.IsInstance(view, typeof(View3D)))
                        fireAnalysisModel = new FireAnalyticalModel(view as View3D);

                    model.Docs.Clear();
                    model.DocSet.Items.Clear();
                    foreach (var docItem in dialog.GetTabPages())
                    {
                        var str = docItem.Content;
                        var item = DocScheldue.Create(docItem.Number, str, model);
                        model.Docs.Add(item);

                        var docSetItem = DocSetItem.Create();
                        docSetItem.Parent = model.DocSet;
                        docSetItem.Number = docItem.Number;
                        docSetItem.Name = docItem.Name;
                        docSetItem.Comment = docItem.Description;
                        docSetItem.Tag = docItem.Tag;
                        // Every rebuilt DocSet entry gets Type 0, whatever type it had before.
                        docSetItem.Type = 0;
                        model.DocSet.Items.Add(docSetItem.Number, docSetItem);
                    }

                    if (fireAnalysisModel != null)
                        model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                }
            }
        }

        /// <summary>
        /// Добавление изображения к PyrotextModel
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="model"></param>
        /// <param name="dataTypeSelectable"></param>
        public void AppendImageToPyrotext(UIApplication uiApplication, IxnotecModel model, bool dataTypeSelectable)
        {
            byte[] byteData = null;
            ImgSetItem item = null;
            View3D view3d = null;
            ViewOrientation3D viewOrientation = null;
            VCamItem camera = null;
            VShotItem data = null;
            VDataItem dataItemTv = null;
            VDataItem dataItemElapsedTime = null;
            VDataItem dataItemCompartmentStatis = null;
            VDataItem dataItemAnimation = null;
            // A null model does nothing. Otherwise the dialog chooses the data type, number, name,
            // tag, description and scale option for the new image.
            if (model != null)
            {
                Document doc = uiApplication.ActiveUIDocument.Document;
                View view = doc.ActiveView;
                string filename = null;
                var addImageDialog = new ImageAppendingDialog(model, view.Name, string.Empty, dataTypeSelectable);
                if (addImageDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The image set is chosen by the data type picked in the dialog. If none
                        // exists for that type, no image is captured, but the file write at the
                        // end still runs.
                        var imageset = model.GetImageSetByDataType(addImageDialog.GetSaveType());
                        if (imageset != null)
                        {
                            int number = addImageDialog.GetImageNumber();
                            // When the number is taken, Yes keeps it (AddImage is called with
                            // true), No switches to the first free number of the set, and Cancel
                            // ends without changes.
                            if (imageset.Items.ContainsKey(number))
                            {
                                DialogResult result = ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_IMAGE_WITH_SAME_NUMBER_ALREADY_EXISTS, MessageBoxButtons.YesNoCancel);

                                if (result == DialogResult.Cancel)
                                {
                                    GC.KeepAlive(this);
                                    return;
                                }
                                else if (result == DialogResult.No)
                                {
                                    number = imageset.GetFirstFreeNumber();
                                }
                            }

                            imageset.DataType = addImageDialog.GetSaveType();
                            imageset.Modeling = 1;

                            // The view is exported to a temporary file at ImageWidth from
                            // AnimationCfg, with a scale image at 600 DPI when requested (1) or
                            // none requested (-1). The file is read into memory and then deleted.
                            filename = Path.GetTempFileName();
                            bool scale = addImageDialog.GetScale();

                            ImageResolution resolution = ImageResolution.DPI_600;
                            byte[] imageScaleBytes = ManagePanelHolder.Instance.Calculation.GetScaleImage((scale) ? (1) : (-1), resolution);
                            ImageUtils.ExportViewAsImage(doc, filename, AnimationCfg.Instance.ImageWidth, imageScaleBytes);

                            byteData = File.ReadAllBytes(filename);

                            string description = addImageDialog.GetDescription();
                            string name = addImageDialog.GetName();
                            int tag = addImageDialog.GetTag();
                            int imageType = addImageDialog.GetImageType();
                            int saveType = addImageDialog.GetSaveType();

                            // The capture is always stored as JPG, whatever the image type chosen
                            // in the dialog.
                            item = model.AddImage(saveType, number, imageType, tag, AImgFormat.JPG, name, description, byteData, true);

                            File.Delete(filename);

                            // Camera and view-state data are recorded only for 3D views. A 2D view
                            // gets the image alone.
                            if (Common.IsInstance(view, typeof(View3D)))
                            {
                                view3d = view as View3D;
                                viewOrientation = view3d.GetOrientation();

                                camera = VCamItem.Create();
                                camera.OriginX = viewOrientation.EyePosition.X;
                                camera.OriginY = viewOrientation.EyePosition.Y;
                                camera.OriginZ = viewOrientation.EyePosition.Z;
                                camera.DirectionX = viewOrientation.ForwardDirection.X;
                                camera.DirectionY = viewOrientation.ForwardDirection.Y;
                                camera.DirectionZ = viewOrientation.ForwardDirection.Z;
                                camera.ViewUpX = viewOrientation.UpDirection.X;
                                camera.ViewUpY = viewOrientation.UpDirection.Y;
                                camera.ViewUpZ = viewOrientation.UpDirection.Z;
                                // The field of view is fixed at 45 and the ratio at 1.0; they are
                                // not read from the view.
                                camera.HVF = 45.0;
                                camera.Ratio = 1.0;

                                // New numbers are Count + 1, which expects entries to be numbered
                                // 1 to Count. For example, with three cameras the new one is
                                // number 4.
                                camera.Number = model.VCams.Items.Count + 1;
                                camera.Parent = model.VCams;
                                model.VCams.Items.Add(camera.Number, camera);

                                // A VShot ties the camera to four VData entries: tree view state,
                                // elapsed-time results, compartment statistics and animation
                                // state. The shot is added to VShots only after all four are
                                // attached.
                                data = VShotItem.Create();
                                data.Number = model.VShots.Items.Count + 1;
                                data.Parent = model.VShots;

                                data.Camera = camera.Number;

                                dataItemTv = ManagePanelHolder.Instance.Properties.GetTreeViewAsVData();
                                // Each VData number is computed after the previous insert, so the
                                // four get consecutive numbers. For example, if VDatas held 5
                                // items they become 6, 7, 8 and 9.
                                dataItemTv.Number = model.VDatas.Items.Count + 1;
                                dataItemTv.Parent = model.VDatas;
                                model.VDatas.Items.Add(dataItemTv.Number, dataItemTv);
                                data.Params.Add(dataItemTv.Number);

                                dataItemElapsedTime = ManagePanelHolder.Instance.Calculation.GetResultsControlHolderAsVData();
                                dataItemElapsedTime.Number = model.VDatas.Items.Count + 1;
                                dataItemElapsedTime.Parent = model.VDatas;
                                model.VDatas.Items.Add(dataItemElapsedTime.Number, dataItemElapsedTime);
                                data.Params.Add(dataItemElapsedTime.Number);

                                dataItemCompartmentStatis = ManagePanelHolder.Instance.Calculation.GetResultsControlHolderAsVData2();
                                dataItemCompartmentStatis.Number = model.VDatas.Items.Count + 1;
                                dataItemCompartmentStatis.Parent = model.VDatas;
                                model.VDatas.Items.Add(dataItemCompartmentStatis.Number, dataItemCompartmentStatis);
                                data.Params.Add(dataItemCompartmentStatis.Number);

                                dataItemAnimation = ManagePanelHolder.Instance.Calculation.GetAnimationControlHolderAsVData();
                                dataItemAnimation.Number = model.VDatas.Items.Count + 1;
                                dataItemAnimation.Parent = model.VDatas;
                                model.VDatas.Items.Add(dataItemAnimation.Number, dataItemAnimation);
                                data.Params.Add(dataItemAnimation.Number);

                                model.VShots.Items.Add(data.Number, data);

                                // ParamsType 1 with a single parameter, the shot number, links the
                                // image to the view state just recorded. Any earlier parameters
                                // are cleared.
                                item.ParamsType = 1;
                                item.Params.Clear();
                                item.Params.Add(data.Number);
                            }
                        }

                        // The file is rewritten only when Filepath is an existing file. For models
                        // stored in a folder or in the view's property element, the caller saves
                        // them.
                        if (File.Exists(model.Filepath))
                        {
                            string fileContent = model.AsString();
                            File.WriteAllText(model.Filepath, fileContent);
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                    {
                        if (filename != null && File.Exists(filename))
                            File.Delete(filename);
                        ServiceProvider.Instance.GetService<MessageService>().ShowMessage(ex.Message);
                        GC.KeepAlive(this);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Сохранение снимка видовой экрана
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="includeScale"></param>
        public void SaveImage(UIApplication uiApplication, bool includeScale)
        {
            Document doc = uiApplication.ActiveUIDocument.Document;
            View view = doc.ActiveView;

            // Nothing is exported unless the user confirms a target file name. Only the .jpg
            // filter is offered.
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = StringConstants.DIALOGS_SAVE_IMAGE_DIALOG_DEFAULT_FILENAME;
            saveFileDialog.Filter = "JPG files (*.jpg)|*.jpg";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FireAnalyticalModel fireAnalysisModel = null;
                if (AnalyticalModel.IsAnalytical(view))
                {
                    fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                }

                // Virtual elements of an analytical model are hidden while the view is exported
                // and shown again afterwards, so they do not appear in the image.
                if (fireAnalysisModel != null)
                    fireAnalysisModel.SetVirtualElementsVisability(false);

                ImageResolution resolution = ImageResolution.DPI_600;
                // 1 asks for the scale image and -1 for none, at 600 DPI.
                byte[] imageScaleBytes = ManagePanelHolder.Instance.Calculation.GetScaleImage((includeScale) ? (1) : (-1), resolution);

                ImageUtils.ExportViewAsImage(doc, saveFileDialog.FileName, AnimationCfg.Instance.ImageWidth, imageScaleBytes);

                if (fireAnalysisModel != null)
                    fireAnalysisModel.SetVirtualElementsVisability(true);
            }
        }

        /// <summary>
        /// Просмотр результатов расчета
        /// </summary>
        /// <param name="uiApplication"></param>
        public void ViewPyrotext(UIApplication uiApplication)
        {
            // Shows the imported results as text in one page. Nothing is shown when no results are
            // imported.
            var model = ManagePanelHolder.Instance.Calculation.GetImportedResults();
            if(model!=null)
            {
                var dialog = new PyrotextViewDialog();
                dialog.CreatePage(model.Name, model.AsString());
                dialog.ShowDialog();
            }            
        }

        /// <summary>
        /// Отображение\скрытие объектов
        /// </summary>
        /// <param name="uiApplication"></param>
        public void HideGroups(UIApplication uiApplication)
        {
            var doc = uiApplication.ActiveUIDocument.Document;
            if (doc == null)
            {
                return;
            }

            var view = doc.ActiveView;
            if (view == null)
            {
                return;
            }

            // Only a view whose exact type is View3D is handled. Subclasses and other views return
            // without changes.
            if (view.GetType() == typeof(View3D))
            {
                if (AnalyticalModel.IsAnalytical(view))
                {
                    var fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                    if (fireAnalysisModel.IsValid())
                    {
                        // Every group's visibility is set inside one transaction, so the change is
                        // a single undo step.
                        var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_OBJECTS_HIDING));
                        transaction.Start();

                        // The panel's tree items are read once and passed to each group.
                        // Visibility is passed as null to every call.
                        List<GroupTreeViewItem> items = ManagePanelHolder.Instance.Properties.GetListViewItems();
                        foreach (var item in fireAnalysisModel.GetGroups())
                        {
                            bool? visability = null;
                            SetGroupsVisability(item.Value, items, visability);
                        }

                        transaction.Commit();
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Выводит на экран сообщение "функция еще не доработана"
        /// </summary>
        public void NotImplementedMessage()
        {
            // Shows the not-implemented message from the string constants.
            ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_FUNCTION_NOT_IMPLEMENTED);
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Import Results
        /// </summary>
        /// <param name="uiapp"></param>
        public void ImportResults(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            View view = doc.ActiveView;

            // The exact-type check and the analytical check show the same message.
            if (view.GetType() != typeof(View3D))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                GC.KeepAlive(this);
                return;
            }

            if (!AnalyticalModel.IsAnalytical(view))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                GC.KeepAlive(this);
                return;
            }

            AnalyticalModel fireAnalysisModel = new FireAnalyticalModel(view as View3D);
            if (!fireAnalysisModel.IsValid())
            {
                GC.KeepAlive(this);
                return;
            }

            var openFileDialog = new OpenFileDialog();
            if (SessionManager.Instance.CurrentSession != null)
            {
                openFileDialog.InitialDirectory = SessionManager.Instance.CurrentSession.Directory;
            }

            // The chosen file is parsed only to validate it. The parsed model is then discarded
            // and only the raw file bytes are kept.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!File.Exists(openFileDialog.FileName))
                {
                    GC.KeepAlive(this);
                    return;
                }
                else
                {
                    IxnotecModel model = IxnotecModel.Create();
                    if (model.Parse(File.OpenRead(openFileDialog.FileName)))
                    {
                        // Without a current session, a valid file is parsed and then dropped. With
                        // one, the bytes are stored under the bare file name inside a transaction.
                        // Storing a file with the same name again goes through the same SetData
                        // call.
                        if (SessionManager.Instance.CurrentSession != null)
                        {
                            var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_LOADING_RESULTS_DATA));
                            transaction.Start();

                            SessionManager.Instance.CurrentSession.SetData(Path.GetFileName(openFileDialog.FileName), File.ReadAllBytes(openFileDialog.FileName));

                            transaction.Commit();
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Import Geometry
        /// </summary>
        /// <param name="uiapp"></param>
        public void ImportGeometry(UIApplication uiapp)
        {
            var openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen file is passed to FlatTextImporter.ImportAsMonolithFile with no
                // further checks here.
                var formImporter = new FlatTextImporter(uiapp);

                formImporter.ImportAsMonolithFile(openFileDialog.FileName);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Выбор файла с описанием помещений
        /// </summary>
        /// <param name="uiapp"></param>
        public void SelectTypeTextFile(UIApplication uiapp)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = MainCfg.Instance.TypeTextFolder;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!File.Exists(openFileDialog.FileName))
                {
                    GC.KeepAlive(this);
                    return;
                }
                else
                {
                    // The configuration's TypeText is replaced before the model is checked, so it
                    // changes even when the active view holds no valid model.
                    MainCfg.Instance.TypeText = File.ReadAllText(openFileDialog.FileName);

                    var fireAnalysisModel = new FireAnalyticalModel(uiapp.ActiveUIDocument.Document.ActiveView as View3D);
                    if (fireAnalysisModel.IsValid())
                    {
                        IxnotecModel model = IxnotecModel.Create(fireAnalysisModel);
                        model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                        // The model is saved only when LoadStaticData reports success for the
                        // chosen file.
                        if (model.LoadStaticData(openFileDialog.FileName))
                        {
                            model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Импорт макросов
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="model"></param>
        public void ImportMacro(UIApplication uiapp, IxnotecModel model)
        {
            // A null model does nothing.
            if (model != null)
            {
                var document = uiapp.ActiveUIDocument.Document;
                var view = document.ActiveView;

                FireAnalyticalModel fireAnalysisModel = null;
                if (Common.IsInstance(view, typeof(View3D)) && AnalyticalModel.IsAnalytical(view))
                {
                    fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                }

                // Macros are copied into new TMacroItem objects for the dialog, so cancelling
                // leaves the model untouched.
                var macroList = new List<TMacroItem>();
                foreach (var macro in model.Macro.Items)
                {
                    var macroItem = TMacroItem.Create();
                    macroItem.VariableName = macro.Value.VariableName;
                    macroItem.VariableValue = macro.Value.VariableValue;
                    macroItem.Name = macro.Value.Name;
                    macroItem.Comment = macro.Value.Comment;
                    macroList.Add(macroItem);
                }
                MacroEditDialog dialog = new MacroEditDialog(macroList);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // On OK, the macros are replaced and renumbered 1 to n in the order the dialog
                    // returns them. Original numbers are not kept; for example, keeping two of
                    // three macros gives numbers 1 and 2.
                    model.Macro.Items.Clear();
                    foreach (var macroItem in dialog.GetMacros())
                    {
                        macroItem.Parent = model.Macro;
                        macroItem.Number = model.Macro.Items.Count + 1;
                        model.Macro.Items.Add(macroItem.Number, macroItem);
                    }
                    model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                }
            }
        }

        /// <summary>
        /// Импорт макросов
        /// </summary>
        /// <param name="uiapp"></param>
        public void ImportMacroToPyrotextModel(UIApplication uiapp)
        {
            // Loads the view's stored model and hands it to ImportMacro, which edits it and saves
            // it.
            var doc = uiapp.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            ImportMacro(uiapp, model);
        }

        /// <summary>
        /// Импорт изображений
        /// </summary>
        /// <param name="uiapp"></param>
        public void ImportImageToPyrotextModel(UIApplication uiapp)
        {
            // Loads the view's stored model and hands it to ImportImageToPyrotext, which edits it
            // and saves it.
            var doc = uiapp.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            ImportImageToPyrotext(uiapp, model);
        }

        /// <summary>
        /// Импорт изображений
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="model"></param>
        public void ImportImageToPyrotext(UIApplication uiapp, IxnotecModel model)
        {
            // A null model does nothing. The file is chosen before the image metadata dialog
            // opens, and its bytes are read at once.
            if (model != null)
            {
                View view = uiapp.ActiveUIDocument.Document.ActiveView;

                OpenFileDialog openFileDialog = new OpenFileDialog();
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string extension = Path.GetExtension(openFileDialog.FileName).ToLower();

                    byte[] buffer = File.ReadAllBytes(openFileDialog.FileName);

                    var addImageDialog = new ImageAppendingDialog(model, Path.GetFileNameWithoutExtension(openFileDialog.FileName), StringConstants.DIALOGS_IMAGE_APPENDING_DIALOG_IMPORTED_IMAGE_DESCRIPTION, true);
                    if (addImageDialog.ShowDialog() == DialogResult.OK)
                    {
                        FireAnalyticalModel fireAnalysisModel = null;
                        if (Common.IsInstance(view, typeof(View3D)))
                        {
                            fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                        }

                        // The format comes from the lower-cased extension. Any extension not
                        // listed, such as .bmp or .tif, is stored as BMP.
                        var format = AImgFormat.BMP;
                        if (extension == ".gif")
                        {
                            format = AImgFormat.GIF;
                        }
                        else if (extension == ".jpg" || extension == ".jpeg")
                        {
                            format = AImgFormat.JPG;
                        }
                        else if (extension == ".png")
                        {
                            format = AImgFormat.PNG;
                        }
                        else if (extension == ".svg")
                        {
                            format = AImgFormat.SVG;
                        }
                        int number = addImageDialog.GetImageNumber();
                        int imageType = addImageDialog.GetImageType();
                        int saveType = addImageDialog.GetSaveType();
                        string name = addImageDialog.GetName();
                        int tag = addImageDialog.GetTag();
                        string description = addImageDialog.GetDescription();
                        // The last argument false asks AddImage not to replace an entry. This code
                        // treats a null result as a number already in use.
                        var item = model.AddImage(saveType, number, imageType, tag, format, name, description, buffer, false);

                        if (item == null)
                        {
                            var result = ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_IMAGE_WITH_SAME_NUMBER_ALREADY_EXISTS, MessageBoxButtons.YesNoCancel);
                            // Cancel stops. No starts the whole import again from file selection.
                            // Yes re-reads the dialog fields and adds the image with replacement
                            // allowed, keeping the number first chosen.
                            if (result == DialogResult.Cancel)
                            {
                                GC.KeepAlive(this);
                                return;
                            }
                            else if (result == DialogResult.No)
                            {
                                ImportImageToPyrotext(uiapp, model);
                                return;
                            }
                            else
                            {
                                description = addImageDialog.GetDescription();
                                name = addImageDialog.GetName();
                                tag = addImageDialog.GetTag();
                                imageType = addImageDialog.GetImageType();
                                saveType = addImageDialog.GetSaveType();

                                item = model.AddImage(saveType, number, imageType, tag, format, name, description, buffer, true);
                            }
                        }

                        // The model is saved only for a 3D active view and only after an image was
                        // actually added.
                        if (fireAnalysisModel != null && item != null)
                        {
                            model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Импорт Титульного листа
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="model"></param>
        public void ImportTemplateToPyrotext(UIApplication uiapp, IxnotecModel model)
        {
            // A null model does nothing.
            if (model != null)
            {
                var doc = uiapp.ActiveUIDocument.Document;
                var view = doc.ActiveView;

                var fireAnalysisModel = new FireAnalyticalModel(view as View3D);

                // The passed model, with the chosen template added, is then saved into the active
                // view's property element, whatever its source.
                if (AddTemplateFromFile(model))
                    model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a template read from a chosen file to the model without saving it: the file's text
        /// becomes a new template numbered Count + 1, added at the end. False when no file is chosen.
        /// </summary>
        /// <param name="model"></param>
        private bool AddTemplateFromFile(IxnotecModel model)
        {
            var openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return false;
            var template = TemplateScheldue.Create(File.ReadAllText(openFileDialog.FileName), model);
            template.Number = model.Templates.Count + 1;
            model.Templates.Add(template);
            return true;
        }

        /// <summary>
        /// Загрузка шаблона из папки с сохранеными результатами (если они еще не загружены)
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="sender"></param>
        public void ImportTemplateToPyrotextModel(UIApplication uiapp, object sender)
        {
            // The sender's exact type picks the source model: session results for
            // CalculationManagePanel, the view's stored model for SourceDataManagePanel. Any other
            // sender is ignored.
            if (sender != null)
            {
                var doc = uiapp.ActiveUIDocument.Document;

                if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
                {
                    ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_CASE_NOT_SELECTED);
                    GC.KeepAlive(this);
                    return;
                }

                var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
                if (!fireAnalysisModel.IsValid()) return;

                // Subclasses of either panel do not match, because the type must be equal, not
                // assignable.
                if (sender.GetType() == typeof(CalculationManagePanel))
                {
                    if (SessionManager.Instance.CurrentSession != null)
                    {
                        foreach (var item in SessionManager.Instance.CurrentSession.Data)
                        {
                            // Matching is case-insensitive. The entry's name must contain the
                            // session's ModelLKID and the text "model".
                            string filename = item.Key.ToLower();
                            var bytes = item.Value;
                            if (filename.Contains(SessionManager.Instance.CurrentSession.ModelLKID.ToLower()))
                            {
                                if (filename.Contains("model"))
                                {
                                    // The entry is decoded as UTF-8 and parsed. An entry that does
                                    // not parse is skipped, and the search goes on.
                                    string content = Encoding.UTF8.GetString(bytes);
                                    var model = IxnotecModel.Create();
                                    if (model.Parse(content))
                                    {
                                        AddTemplateFromFile(model);

                                        // After the template is added, the model is serialized
                                        // back to UTF-8 and stored under the entry's original,
                                        // non-lowercased key, inside a transaction.
                                        string strContent = model.AsString();
                                        byte[] btContent = Encoding.UTF8.GetBytes(strContent);

                                        var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_UPDATE_DATA));
                                        transaction.Start();

                                        SessionManager.Instance.CurrentSession.SetData(item.Key, btContent);

                                        transaction.Commit();

                                        // The loop ends right after the first successful update,
                                        // so no further entries are read once Data has been
                                        // changed.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_CASE_NOT_SELECTED);
                    }
                }
                else if (sender.GetType() == typeof(SourceDataManagePanel))
                {
                    IxnotecModel model = IxnotecModel.Create(fireAnalysisModel);
                    model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

                    ImportTemplateToPyrotext(uiapp, model);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Редактирование штамп-таблицы
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="model"></param>
        public void EditTags(UIApplication uiapp, IxnotecModel model)
        {
            // A null model does nothing.
            if (model != null)
            {
                var doc = uiapp.ActiveUIDocument.Document;
                var view = doc.ActiveView;

                var fireAnalysisModel = new FireAnalyticalModel(view as View3D);

                string prefix = "@A-TAG";
                var dialog = new DescriptionEditDialog(
                    string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_FLAT_TEXT_MODEL_TAGS_EDIT_DIALOG_TITLE),
                    false, false);
                dialog.TabPrefix = prefix;

                // All tags are serialized one per line into a single page with the same prefix as
                // the dialog.
                string s = string.Empty;
                foreach (var tag in model.Tags.Items)
                {
                    string c = tag.Value.AsString();
                    s = s + string.Format("{0}\r\n", c);
                }
                dialog.CreatePage(prefix, s);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Each page is parsed into a fresh TagScheldue. Only a successful parse
                    // replaces the model's Tags and saves. A page that fails to parse leaves the
                    // existing tags in place.
                    foreach (var page in dialog.GetTabPages())
                    {
                        var item = TagScheldue.Create(model);
                        if (item.Parse(page.Content))
                        {
                            model.Tags = item;
                            model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Редактирование штамп-таблицы
        /// </summary>
        /// <param name="uiapp"></param>
        public void EditTags(UIApplication uiapp)
        {
            // Loads the view's stored model and hands it to EditTags, which edits it and saves it.
            var doc = uiapp.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            EditTags(uiapp, model);
        }

        /// <summary>
        /// Обновление дерева свойств
        /// </summary>
        /// <param name="uiapp"></param>
        public void OnPropertiesManagePanelUpdate(UIApplication uiapp)
        {
            var doc = uiapp.ActiveUIDocument.Document;
            var view = doc.ActiveView;
            uiapp.GetDockablePane(ManagePanelHolder.Instance.Properties.PaneGUID);

            // A non-analytical view clears the list and the properties by passing null. An
            // analytical view whose model is invalid updates neither, so the panel keeps its
            // previous content.
            if (AnalyticalModel.IsAnalytical(view))
            {
                var fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                if (fireAnalysisModel.IsValid())
                {
                    ManagePanelHolder.Instance.Properties.UpdateListView(fireAnalysisModel);
                    ManagePanelHolder.Instance.Properties.UpdateModelProperties(fireAnalysisModel);
                }
            }
            else
            {
                ManagePanelHolder.Instance.Properties.UpdateListView(null);
                ManagePanelHolder.Instance.Properties.UpdateModelProperties(null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Копирование структуры PyrotextModel из модели образца
        /// </summary>
        /// <param name="uiapp"></param>
        public void CopyPyrotextModelStructure(UIApplication uiapp)
        {
            // Copies selected parts of another analytical 3D view's model into the active view's
            // model.
            var doc = uiapp.ActiveUIDocument.Document;
            if (AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
                if (fireAnalysisModel != null && fireAnalysisModel.IsValid())
                {
                    var copyDataDialog = new PyrotextCopyDataDialog(doc);
                    if (copyDataDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The destination is the active view's stored model. Copied items are
                        // added to what it already holds.
                        var destinationModel = IxnotecModel.Create();
                        destinationModel.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

                        using (FilteredElementCollector collector = new FilteredElementCollector(doc))
                        {
                            string viewTitle = copyDataDialog.DataSourceViewTitle;
                            // Only non-type View3D elements are searched. The first one whose
                            // title matches and which is analytical is the source, and the loop
                            // stops there.
                            IList<Element> views = collector.OfClass(typeof(View3D)).WhereElementIsNotElementType().ToElements();
                            foreach (View3D view in views)
                            {
                                if (view.Title == viewTitle)
                                {
                                    if (AnalyticalModel.IsAnalytical(view))
                                    {
                                        var fireAnalysisModelFrom = new FireAnalyticalModel(view);
                                        var sourceModel = IxnotecModel.Create();
                                        sourceModel.loadFromModelPropertyObject(fireAnalysisModelFrom.GetModelPropertyElement());

                                        if (copyDataDialog.NeedCopyCamerasData)
                                        {
                                            // For each of the A, D, R and J image sets, the listed
                                            // fields of every item are copied into a new item. An
                                            // item whose number already exists in the destination
                                            // is skipped, so destination entries win.
                                            foreach (var item in sourceModel.AImageSet.Items)
                                            {
                                                var newImgSetItem = ImgSetItem.Create();
                                                newImgSetItem.Name = item.Value.Name;
                                                newImgSetItem.Comment = item.Value.Comment;
                                                newImgSetItem.Number = item.Value.Number;
                                                newImgSetItem.Tag = item.Value.Tag;
                                                newImgSetItem.Type = item.Value.Type;
                                                newImgSetItem.PartNumber = item.Value.PartNumber;
                                                newImgSetItem.MediaType = item.Value.MediaType;
                                                newImgSetItem.Parent = destinationModel.AImageSet;
                                                newImgSetItem.ParamsType = item.Value.ParamsType;
                                                newImgSetItem.Params.AddRange(item.Value.Params);
                                                if (!destinationModel.AImageSet.Items.ContainsKey(newImgSetItem.Number))
                                                {
                                                    destinationModel.AImageSet.Items.Add(newImgSetItem.Number, newImgSetItem);
                                                }
                                            }

                                            foreach (var item in sourceModel.DImageSet.Items)
                                            {
                                                var newImgSetItem = ImgSetItem.Create();
                                                newImgSetItem.Name = item.Value.Name;
                                                newImgSetItem.Comment = item.Value.Comment;
                                                newImgSetItem.Number = item.Value.Number;
                                                newImgSetItem.Tag = item.Value.Tag;
                                                newImgSetItem.Type = item.Value.Type;
                                                newImgSetItem.PartNumber = item.Value.PartNumber;
                                                newImgSetItem.MediaType = item.Value.MediaType;
                                                newImgSetItem.Parent = destinationModel.DImageSet;
                                                newImgSetItem.ParamsType = item.Value.ParamsType;
                                                newImgSetItem.Params.AddRange(item.Value.Params);
                                                if (!destinationModel.DImageSet.Items.ContainsKey(newImgSetItem.Number))
                                                {
                                                    destinationModel.DImageSet.Items.Add(newImgSetItem.Number, newImgSetItem);
                                                }
                                            }

                                            foreach (var item in sourceModel.RImageSet.Items)
                                            {
                                                var newImgSetItem = ImgSetItem.Create();
                                                newImgSetItem.Name = item.Value.Name;
                                                newImgSetItem.Comment = item.Value.Comment;
                                                newImgSetItem.Number = item.Value.Number;
                                                newImgSetItem.Tag = item.Value.Tag;
                                                newImgSetItem.Type = item.Value.Type;
                                                newImgSetItem.PartNumber = item.Value.PartNumber;
                                                newImgSetItem.MediaType = item.Value.MediaType;
                                                newImgSetItem.Parent = destinationModel.RImageSet;
                                                newImgSetItem.ParamsType = item.Value.ParamsType;
                                                newImgSetItem.Params.AddRange(item.Value.Params);
                                                if (!destinationModel.RImageSet.Items.ContainsKey(newImgSetItem.Number))
                                                {
                                                    destinationModel.RImageSet.Items.Add(newImgSetItem.Number, newImgSetItem);
                                                }
                                            }

                                            foreach (var item in sourceModel.JImageSet.Items)
                                            {
                                                var newImgSetItem = ImgSetItem.Create();
                                                newImgSetItem.Name = item.Value.Name;
                                                newImgSetItem.Comment = item.Value.Comment;
                                                newImgSetItem.Number = item.Value.Number;
                                                newImgSetItem.Tag = item.Value.Tag;
                                                newImgSetItem.Type = item.Value.Type;
                                                newImgSetItem.PartNumber = item.Value.PartNumber;
                                                newImgSetItem.MediaType = item.Value.MediaType;
                                                newImgSetItem.Parent = destinationModel.JImageSet;
                                                newImgSetItem.ParamsType = item.Value.ParamsType;
                                                newImgSetItem.Params.AddRange(item.Value.Params);
                                                if (!destinationModel.JImageSet.Items.ContainsKey(newImgSetItem.Number))
                                                {
                                                    destinationModel.JImageSet.Items.Add(newImgSetItem.Number, newImgSetItem);
                                                }
                                            }
                                        }

                                        if (copyDataDialog.NeedCopyDocsData)
                                        {
                                            // Documents are appended without a number check, so
                                            // copying twice adds the same documents twice.
                                            foreach (var doc1 in sourceModel.Docs)
                                            {
                                                var newDoc = DocScheldue.Create(destinationModel);
                                                newDoc.Name = doc1.Name;
                                                newDoc.Comment = doc1.Comment;
                                                newDoc.Number = doc1.Number;
                                                newDoc.Content = doc1.Content;
                                                destinationModel.Docs.Add(newDoc);
                                            }
                                        }

                                        if (copyDataDialog.NeedCopyTemplatesData)
                                        {
                                            foreach (var template in sourceModel.Templates)
                                            {
                                                var newTemplate = TemplateScheldue.Create(template.Content, destinationModel);
                                                newTemplate.Number = template.Number;
                                                destinationModel.Templates.Add(newTemplate);
                                            }
                                        }

                                        if (copyDataDialog.NeedCopyMacrosData)
                                        {
                                            foreach (var mac in sourceModel.Macro.Items)
                                            {
                                                var newMac = TMacroItem.Create();
                                                newMac.Name = mac.Value.Name;
                                                newMac.Comment = mac.Value.Comment;
                                                newMac.Number = mac.Value.Number;
                                                newMac.Parent = destinationModel.Macro;
                                                newMac.VariableName = mac.Value.VariableName;
                                                newMac.VariableValue = mac.Value.VariableValue;

                                                // Macros whose number already exists in the
                                                // destination are skipped.
                                                if (!destinationModel.Macro.Items.ContainsKey(newMac.Number))
                                                    destinationModel.Macro.Items.Add(newMac.Number, newMac);
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        // The destination is saved even when no source view matched, which writes
                        // it back unchanged.
                        destinationModel.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                    }
                }
            }
            else
            {
                var messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Загрузка результатов расчета текущей сессии
        /// </summary>
        /// <param name="uiapp"></param>
        public void LoadResults(UIApplication uiapp)
        {
            var doc = uiapp.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                // Every path that cannot load results calls Init(null), so the panel is cleared
                // rather than left with the previous results.
                ManagePanelHolder.Instance.Calculation.Init(null);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid())
            {
                ManagePanelHolder.Instance.Calculation.Init(null);
                return;
            }

            if (SessionManager.Instance.CurrentSession != null)
            {
                var model = IxnotecModel.Create();
                // Results are parsed from the current session's directory, not from its stored
                // Data.
                if (model.ParseFromFolder(SessionManager.Instance.CurrentSession.Directory))
                {
                    ManagePanelHolder.Instance.Calculation.Init(model);
                }
                else
                {
                    ManagePanelHolder.Instance.Calculation.Init(null);
                }
            }
            else
            {
                ManagePanelHolder.Instance.Calculation.Init(null);
            }
        }

        /// <summary>
        /// Обновление данных текущей сессии
        /// </summary>
        /// <param name="uiapp"></param>
        public void UpdateSessionData(UIApplication uiapp)
        {
            // Selects the session chosen in the panel by its key and id, then reloads the results
            // for that session.
            int selectedSession = ManagePanelHolder.Instance.Calculation.GetSessionId();
            string lkid = ManagePanelHolder.Instance.Calculation.GetSessionLkid();
            SessionManager.Instance.SelectSession(lkid, selectedSession);
            LoadResults(uiapp);
        }

        /// <summary>
        /// Удаление текущей сессии
        /// </summary>
        /// <param name="uiapp"></param>
        public void RemoveSession(UIApplication uiapp)
        {
            var doc = uiapp.ActiveUIDocument.Document;
            int selectedSession = ManagePanelHolder.Instance.Calculation.GetSessionId();
            string lkid = ManagePanelHolder.Instance.Calculation.GetSessionLkid();

            // The removal runs inside a transaction, together with selecting the next session.
            var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_REMOVING));
            transaction.Start();

            if (SessionManager.Instance.RemoveSession(uiapp.ActiveUIDocument.Document, lkid, selectedSession))
            {
                // After a successful removal, the first remaining id is selected. When none
                // remain, FirstOrDefault gives 0 and SelectSession receives 0.
                int i = SessionManager.Instance.GetSessionIds(lkid).FirstOrDefault();
                SessionManager.Instance.SelectSession(lkid, i);
            }

            transaction.Commit();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Экспорт данных текущей сессии
        /// </summary>
        /// <param name="uiapp"></param>
        public void ExportSession(UIApplication uiapp)
        {
            if (SessionManager.Instance.CurrentSession != null)
            {
                // The folder dialog opens once per data entry. Cancelling it skips only that file,
                // and each file can go to a different folder.
                var folderBrowserDialog = new FolderBrowserDialog();
                foreach (var item in SessionManager.Instance.CurrentSession.Data)
                {
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        string filename = item.Key;
                        File.WriteAllBytes(Path.Combine(folderBrowserDialog.SelectedPath, filename), item.Value);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Создания новой сессии расчета
        /// </summary>
        /// <param name="uiapp"></param>
        public void CaseCreation(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            // A session is created only for a valid analytical view, and only when the dialog is
            // confirmed.
            if (AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
                if (fireAnalysisModel != null && fireAnalysisModel.IsValid())
                {
                    var model = IxnotecModel.Create();
                    model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

                    var caseDialog = new CaseCreationDialog();
                    if (caseDialog.ShowDialog() == DialogResult.OK)
                    {
                        var transaction = new Transaction(doc, string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.TRANSACTIONS_CASE_CREATION));
                        transaction.Start();

                        // The dialog's storage type integer is cast directly to
                        // SessionDataStoringType. The new session is keyed by the model's LKID and
                        // selected at once, inside the same transaction.
                        int dataType = caseDialog.GetDataStoringType();
                        string caseName = caseDialog.GetCaseName();
                        string lkid = model.LKID;
                        int session = SessionManager.Instance.CreateSession(doc, lkid, caseName, (SessionDataStoringType)dataType);
                        SessionManager.Instance.SelectSession(model.LKID, session);

                        transaction.Commit();
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Обновление списка сессий расчетов
        /// </summary>
        /// <param name="uiapp"></param>
        public void UpdateCasesList(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            View view = doc.ActiveView;

            if (AnalyticalModel.IsAnalytical(view))
            {
                var fireAnalysisModel = new FireAnalyticalModel(view as View3D);
                if (fireAnalysisModel != null && fireAnalysisModel.IsValid())
                {
                    IxnotecModel model = IxnotecModel.Create(fireAnalysisModel);
                    model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

                    // Ids are listed for the model's LKID. An empty list gives 0 from
                    // FirstOrDefault, and the i > 0 test then sends control to the clearing
                    // branch.
                    List<int> ids = SessionManager.Instance.GetSessionIds(model.LKID);
                    int i = ids.FirstOrDefault();
                    if (i > 0)
                    {
                        var strlist = new List<string>();
                        foreach (int id in ids)
                        {
                            // Each entry reads "Id-Name"; for example, session 3 named Fire A
                            // gives "3-Fire A". Ids with no session found are left out. The first
                            // id in the list is then selected.
                            Session session = SessionManager.Instance.GetSession(model.LKID, id);
                            if (session != null)
                            {
                                string name = session.Name;
                                strlist.Add(string.Format("{0}-{1}", session.Id, name));
                            }
                        }

                        ManagePanelHolder.Instance.Calculation.UpdateCasesList(strlist);
                        SessionManager.Instance.SelectSession(model.LKID, i);
                        GC.KeepAlive(this);
                        return;
                    }
                }
            }

            // Reached for a non-analytical or invalid view, or when the first session id is not
            // positive. Both the case list and the data view are cleared.
            ManagePanelHolder.Instance.Calculation.UpdateCasesList(null);
            ManagePanelHolder.Instance.Calculation.UpdateData(null);
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Открыть директорию, с которой рабтает сессия
        /// </summary>
        /// <param name="uiapp"></param>
        public void OpenCaseFolder(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            if (SessionManager.Instance.CurrentSession != null)
            {
                // Explorer is started only for an existing session directory.
                if (Directory.Exists(SessionManager.Instance.CurrentSession.Directory))
                {
                    string folder = SessionManager.Instance.CurrentSession.Directory;
                    System.Diagnostics.Process.Start("explorer.exe", folder);
                }
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Выгрузка скриншотов по арендаторам 
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="managePanel"></param>
        public void MakeTenantScreenshots(UIApplication uiApplication, AnalysisManagePanel managePanel)
        {
            // Makes one image per level. Everything outside a level's group is hidden, the image
            // is captured, and the hidden elements are shown again.
            var doc = uiApplication.ActiveUIDocument.Document;
            if (doc.ActiveView.GetType() == typeof(View3D))
            {
                var view = doc.ActiveView as View3D;
                if (AnalyticalModel.IsAnalytical(view))
                {
                    var fireAnalysisModel = new FireAnalyticalModel(view);
                    if (fireAnalysisModel.IsValid())
                    {
                        var current = IxnotecModel.Create(fireAnalysisModel);
                        current.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());


                        // Получаем ассоциацию между <id уровня> -> <объекты группы>
                        Dictionary<int, Dictionary<LinkObjectType, List<int>>> ixnotecObjectsDictionary = new Dictionary<int, Dictionary<LinkObjectType, List<int>>>();
                        // Maps a level's element id value, taken from the OClass Tag of a group's
                        // type, to that group's objects. Groups with a missing type or class are
                        // skipped, and only the first group found for each tag is kept.
                        foreach (KeyValuePair<int, GroupItem> groupItem in current.Groups.Items)
                        {
                            GroupTypeItem groupType = null;
                            if (current.GroupTypes.Items.ContainsKey(groupItem.Value.GroupType))
                            {
                                groupType = current.GroupTypes.Items[groupItem.Value.GroupType];
                            }

                            if (groupType == null) continue;

                            OClassItem oClass = null;
                            if (current.OClasses.Items.ContainsKey(groupType.Class))
                            {
                                oClass = current.OClasses.Items[groupType.Class];
                            }

                            if (oClass == null) continue;

                            if (!ixnotecObjectsDictionary.ContainsKey(oClass.Tag))
                                ixnotecObjectsDictionary.Add(oClass.Tag, groupItem.Value.Objects);
                        }

                        // Идем в цикле по всем уровням
                        ICollection<ElementId> lvlList;
                        using (FilteredElementCollector levelCollector = new FilteredElementCollector(uiApplication.ActiveUIDocument.Document))
                        {
                            lvlList = levelCollector.OfClass(typeof(Level)).ToElementIds();
                        }

                        foreach (ElementId levelElementId in lvlList)
                        {
                            // Получаем все элементы DirectShape текущего вида
                            ICollection<ElementId> collection;
                            // DirectShape ids are collected again for each level from the active
                            // view. Elements hidden in the view are not returned, so the
                            // collection holds what is visible before that level's hiding.
                            using (FilteredElementCollector currentViewCollector = new FilteredElementCollector(
                                uiApplication.ActiveUIDocument.Document, uiApplication.ActiveUIDocument.Document.ActiveView.Id))
                            {
                                collection = currentViewCollector.OfClass(typeof(DirectShape)).ToElementIds();
                            }

                            // Если такой уровень есть в ассоциации
                            if (ixnotecObjectsDictionary.ContainsKey(levelElementId.IntegerValue))
                            {
                                // Получаем группы, связанные с этим объектом
                                var groupsDictionary = ixnotecObjectsDictionary[levelElementId.IntegerValue];

                                if (groupsDictionary.Count == 0) continue;

                                foreach (KeyValuePair<LinkObjectType, List<int>> kvp in groupsDictionary)
                                {
                                    foreach (int i in kvp.Value)
                                    {
                                        // Every linked object of the level's group is removed from
                                        // the collection. What remains are the DirectShapes of
                                        // other levels, which are then hidden.
                                        var link = current.GetLink(i, kvp.Key);

                                        if (link != null)
                                        {
                                            var id = link.GetRevitId();
                                            if (collection.Contains(id))
                                            {
                                                collection.Remove(id);
                                            }

                                        }
                                    }
                                }

                                // When nothing remains to hide, no image is made for that level.
                                if (collection.Count > 0)
                                {
                                    // Скрывем все помещения, которые не относятся к уровню
                                    Transaction hidingTransaction = new Transaction(uiApplication.ActiveUIDocument.Document,
                                        string.Format("{0} - {1}", StringConstants.APPLICATION_NAME,
                                        StringConstants.TRANSACTIONS_OBJECTS_HIDING));
                                    hidingTransaction.Start();
                                    uiApplication.ActiveUIDocument.Document.ActiveView.HideElements(collection);
                                    hidingTransaction.Commit();

                                    // The append dialog opens once per level. The unhide
                                    // transaction after it runs whether the user saved an image or
                                    // cancelled.
                                    AppendImageToPyrotext(uiApplication, current, false);

                                    // Возвращаем видимость скрытым элементам
                                    Transaction unhidingTransaction = new Transaction(uiApplication.ActiveUIDocument.Document,
                                        string.Format("{0} - {1}", StringConstants.APPLICATION_NAME,
                                        StringConstants.TRANSACTIONS_OBJECTS_UNHIDING));
                                    unhidingTransaction.Start();
                                    uiApplication.ActiveUIDocument.Document.ActiveView.UnhideElements(collection);
                                    unhidingTransaction.Commit();
                                }
                            }

                        }

                        current.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
                    }
                }
            }

            GC.KeepAlive(this);
        }
    }
}
