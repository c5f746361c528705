/*
 * Runs solver work for the add-in inside Revit's external event context. Other code queues a
 * request id and a sender; Execute takes both and sends control to one of three private methods.
 * The calculation and report paths share the same checks: a project document, an active 3D
 * analytical view and a valid fire model. Each then builds a solver from the chosen server and
 * task entries and passes it, with the session work directory, to CalculationService. Saving
 * received data copies every file in the session directory into the current session inside one
 * transaction.
 */
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Requests;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.Debug;
using Alviria.Revit.Services;
using Alviria.Revit.Sessions;
using Alviria.Revit.Solvers;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Alviria.Revit.ExternalEvents.Handlers
{


    public class SolverExternalEventHandler : IExternalEventHandlerBase
    {
        /// <summary>
        /// The values are compared with the int that Execute takes from the request, so a queued id
        /// must match one of these numbers exactly.
        /// </summary>
        public enum RequestIds
        {
            CreateModelCalculationResults = 3000,
            CreateModelReport = 3001,
            SaveRecivedData = 3002,
        };

        /// <summary>
        /// The request object and the external event bound to this handler are created once, here;
        /// Revit later calls Execute through that event.
        /// </summary>
        public SolverExternalEventHandler()
        {
            this._name = "Solver handler";
            this._request = new Request();
            this._event = ExternalEvent.Create(this);
        }

        public override void Execute(UIApplication uiapp)
        {
            // With no active document the request is left in place and nothing runs; only the
            // keep-alive call is made.
            if ((object)uiapp.ActiveUIDocument != null
                && (object)uiapp.ActiveUIDocument.Document != null)
            {
                try
                {
                    // Sender and id are both taken before the switch, so each queued request is
                    // handled at most once, even when a branch ignores it.
                    object sender = _request.TakeSender();
                    int requestId = _request.Take();
                    switch (requestId)
                    {
                        case (int)RequestIds.CreateModelCalculationResults:
                            {
                                this.CreateModelCalculationResults(uiapp);
                            }
                            break;
                        case (int)RequestIds.CreateModelReport:
                            {
                                // Only a sender whose direct base type is AnalysisManagePanel
                                // passes; an AnalysisManagePanel instance itself, or a deeper
                                // subclass, silently skips the report.
                                if (sender != null
                                      && sender.GetType().BaseType == typeof(AnalysisManagePanel))
                                {
                                    this.CreateModelReport(uiapp, (AnalysisManagePanel)sender);
                                }
                            }
                            break;
                        case (int)RequestIds.SaveRecivedData:
                            {
                                this.SaveRecivedData(uiapp);
                            }
                            break;
                        default:
                            {
                                MessageBox.Show(string.Format("{0}:\r\n{1}", "EUR001", "Unknown request"));
                            }
                            break;
                    }

                }
                catch (System.Exception ex)
                {
                    string errorMessage = ex.Message;
                    string stackTrace = ex.StackTrace;
                    MessageBox.Show(string.Format("{0}:\r\n{1}", errorMessage, stackTrace));
                }

                // Keeps this handler reachable at least until this point, in both branches of the
                // document check.
                GC.KeepAlive(this);
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        // Создание результатов расчетной модели.
        private void CreateModelCalculationResults(UIApplication uiapp)
        {
            Autodesk.Revit.DB.Document doc = uiapp.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            // An exact type match is needed; a subclass of View3D is rejected as well.
            if (doc.ActiveView.GetType() != typeof(Autodesk.Revit.DB.View3D))
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            if (!Alviria.Revit.Analysis.AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            CalculationService calculationService
                = ServiceProvider.Instance.GetService<CalculationService>();

            if (calculationService == null)
            {
                GC.KeepAlive(this);

                return;
            }

            // The cast cannot fail here because the exact type check above already passed.
            Alviria.Revit.Analysis.FireAnalyticalModel model
                = new Analysis.FireAnalyticalModel((Autodesk.Revit.DB.View3D)doc.ActiveView);

            if (!model.IsValid())
            {
                GC.KeepAlive(this);

                return;
            }

            Alviria.Revit.Ixnotec.FlatText.IxnotecModel flatTextModel
                = Alviria.Revit.Ixnotec.FlatText.IxnotecModel.Create(model);

            // Model properties are loaded before UpdateComments and the validation, so both see
            // the stored property values.
            flatTextModel.loadFromModelPropertyObject(model.GetModelPropertyElement());
            flatTextModel.UpdateComments();

            Alviria.Revit.Ixnotec.FlatText.ModelValidator modelValidator = new Ixnotec.FlatText.ModelValidator();
            if (!modelValidator.Validate(flatTextModel))
            {
                // Validator messages are joined with no separator and printed to the calculation
                // log panel; nothing is shown in a dialog.
                StringBuilder builder = new StringBuilder();
                foreach (var message in modelValidator.GetMessages())
                    builder.Append(message);

                ManagePanelHolder.Instance.Calculation.GetLogControlsHolder().Print(builder.ToString());

                GC.KeepAlive(this);

                return;
            }

            CalculationCfg calculationCfg = CalculationCfg.Instance;

            // Host and task names come from the calculation panel and are looked up by name in
            // CalculationCfg; a null from either lookup stops with its own message.
            string calculationHost
                = ManagePanelHolder.Instance.Calculation.GetHost();

            ServerEntry serverEntry = calculationCfg.GetServerByName(calculationHost);
            if (serverEntry == null)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_SELECTED_SOLVER_MISSING;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            TaskEntry taskEntry
                = serverEntry.GetTaskByName(ManagePanelHolder.Instance.Calculation.GetTask());
            if (taskEntry == null)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_SELECTED_TASK_NOT_AVAIL_FOR_SELECTED_SOLVER;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            SolverBase solver = null;

            // The server type is compared case-insensitively, so "Remote" and "REMOTE" both select
            // HttpSolver. Any other value leaves solver null and leads to the local program branch
            // below.
            if (string.Equals(serverEntry.Type.ToLower(), "remote"))
            {
                solver = new HttpSolver();
            }
            else if (string.Equals(serverEntry.Type.ToLower(), "local"))
            {
                solver = new LocalSolver();
            }

            // The project id element is created only when missing. It needs its own transaction
            // because the document is changed here, before the export that follows.
            if (Utils.GuidUtils.GetDocumentGuidElement(doc) == null)
            {
                Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc,
                    "ALVIRIA:Ixnotec - Обновление идентификатора проекта");
                transaction.Start();
                Utils.GuidUtils.CreateDocumentGuidElement(doc);
                transaction.Commit();
            }

            Alviria.Revit.Ixnotec.FlatTextExporter flatTextExport
                = new Ixnotec.FlatTextExporter(doc, model.Representation);

            // Normalize runs after validation and before either export, so the bytes sent and the
            // monolith file both hold the normalized model.
            flatTextModel.Normalize();

            if (solver != null)
            {
                // Обработка запроса на расчетной станции.
                solver.SetAddress(serverEntry.Address);

                solver.SetUser(Alviria.Revit.Ixnotec.ManagePanelHolder.Instance.Calculation.GetLogin());

                // Установка провайдера журнала работы.
                solver.SetLogFilename(Logger.Instance.Filepath);
                solver.AddLogProvider(Logger.Instance);
                solver.AddLogProvider(Alviria.Revit.Ixnotec.ManagePanelHolder.Instance.Calculation.GetLogControlsHolder());

                // Установка провайдера отображения хода выполнения расчетов.
                solver.SetProgressProvider(Alviria.Revit.Ixnotec.ManagePanelHolder.Instance.Calculation.GetProgressControlsHolder());

                // Установка задачи расчетов.
                solver.SetTaskId(taskEntry.Name);
                solver.SetHandlerCode(taskEntry.Code);
                solver.SetReciveType(taskEntry.ReciveDataCode);

                foreach (var set in serverEntry.Keys)
                {
                    string value = set.Value;
                    string key = set.Key;
                    solver.SetKey(key, value);
                }

                RecivedFile file = new RecivedFile();
                // Builds the sent file name from the model's LKID, the exporter's model number and
                // the view element id; for example LKID 7, model number 2 and id 12345 give
                // "7#1=A2-Model-12345.txt".
                file.Filename = string.Format("{0}#1=A{1}-Model-{2}.txt",
                            flatTextModel.LKID, Alviria.Revit.Ixnotec.FlatTextExporter.ModelNumber, model.Representation.Id.IntegerValue);
                file.Type = RecivedFileType.EAPICRFT_TXT;
                file.BinaryData = flatTextExport.ExportAsBytes(flatTextModel);
                solver.AppendSentFile(file);

                // The work is only sent when a session exists; without one the solver is built but
                // never run. SetUpdateData(true) is used here, while the report path uses false.
                if (SessionManager.Instance.CurrentSession != null)
                {
                    calculationService.SetWorkDirectory(SessionManager.Instance.CurrentSession.Directory);
                    calculationService.SetUpdateData(true);
                    calculationService.Execute(solver);
                }
            }
            else if (SessionManager.Instance.CurrentSession != null)
            {
                // The monolith file goes into the session directory, and its full path is passed
                // to the program in quotes so spaces in folder names stay in one argument.
                flatTextExport.SetOutputDir(SessionManager.Instance.CurrentSession.Directory);
                flatTextExport.ExportAsMonolithFile(flatTextModel);

                string filename = flatTextExport.GetOutputFilename();
                string outputDir = flatTextExport.GetOutputDir();
                string path = Path.Combine(outputDir, filename);

                string argument = string.Format("\"{0}\"", path);

                Process.Start(serverEntry.Address, argument);
            }

            GC.KeepAlive(this);
        }

        // Создание отчета.
        private void CreateModelReport(UIApplication uiapp, AnalysisManagePanel managePanel)
        {
            if (SessionManager.Instance.CurrentSession == null)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_NEED_EXPORT_MODEL_BEFOR_REPORT_CREATION;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            Autodesk.Revit.DB.Document doc = uiapp.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            if (doc.ActiveView.GetType() != typeof(Autodesk.Revit.DB.View3D))
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            if (!Alviria.Revit.Analysis.AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            CalculationService calculationService
                = ServiceProvider.Instance.GetService<CalculationService>();

            if (calculationService == null)
            {
                GC.KeepAlive(this);

                return;
            }

            Alviria.Revit.Analysis.FireAnalyticalModel model
                = new Analysis.FireAnalyticalModel(doc.ActiveView as Autodesk.Revit.DB.View3D);

            if (!model.IsValid())
            {
                GC.KeepAlive(this);

                return;
            }

            // Server and task are looked up in ReportCfg using names taken from the passed panel,
            // not from the calculation panel.
            ReportCfg serverCfg = ReportCfg.Instance;

            string reportHost = managePanel.GetReportHost();

            ServerEntry serverEntry = serverCfg.GetServerByName(reportHost);
            if (serverEntry == null)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_SELECTED_SOLVER_MISSING;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            TaskEntry taskEntry
                = serverEntry.GetTaskByName(managePanel.GetReportTask());
            if (taskEntry == null)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                string message = StringConstants.MESSAGES_SELECTED_TASK_NOT_AVAIL_FOR_SELECTED_SOLVER;
                messageService.ShowMessage(message);

                GC.KeepAlive(this);

                return;
            }

            SolverBase solver;

            // Unlike the calculation path, a type other than remote or local throws here, and
            // Execute shows the message.
            if (string.Equals(serverEntry.Type.ToLower(), "remote"))
            {
                solver = new HttpSolver();
            }
            else
            {
                if (!string.Equals(serverEntry.Type.ToLower(), "local"))
                {
                    throw new Exception("Undefined solver type.");
                }

                solver = new LocalSolver();
            }

            if (Utils.GuidUtils.GetDocumentGuidElement(doc) == null)
            {
                Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc,
                    "ALVIRIA:Ixnotec - Обновление идентификатора проекта");
                transaction.Start();
                Utils.GuidUtils.CreateDocumentGuidElement(doc);
                transaction.Commit();
            }

            solver.SetAddress(serverEntry.Address);

            // The login still comes from the calculation panel, even though host, task and report
            // type come from the passed panel.
            solver.SetUser(Ixnotec.ManagePanelHolder.Instance.Calculation.GetLogin());

            // Установка провайдера журнала работы.
            solver.SetLogFilename(Logger.Instance.Filepath);
            solver.AddLogProvider(Logger.Instance);
            solver.AddLogProvider(Ixnotec.ManagePanelHolder.Instance.Calculation.GetLogControlsHolder());

            // Установка провайдера отображения хода выполнения расчетов.
            solver.SetProgressProvider(Ixnotec.ManagePanelHolder.Instance.Calculation.GetProgressControlsHolder());

            // Установка задачи расчетов.
            solver.SetTaskId(taskEntry.Name);
            solver.SetHandlerCode(taskEntry.Code);
            solver.SetReciveType(taskEntry.ReciveDataCode);

            // RF carries the panel's report type; TR and TT start at "1". The server keys are
            // added after these defaults, and the template values below are set after the server
            // keys.
            solver.SetKey("RF", managePanel.GetReportType().ToString());
            solver.SetKey("TR", "1");
            solver.SetKey("TT", "1");

            foreach (var set in serverEntry.Keys)
            {
                string value = set.Value;
                string key = set.Key;
                solver.SetKey(key, value);
            }

            ReportCfg reportCfg = ReportCfg.Instance;

            string templateName = managePanel.GetReportTemplate();
            TemplateEntry templateEntry = reportCfg.GetTemplateByName(templateName);
            // With a template entry, TR becomes its code and a custom template also sets TT to
            // "2". For example a custom template with code 15 sends TR "15" and TT "2".
            if (templateEntry != null)
            {
                int code = templateEntry.Code;
                solver.SetKey("TR", code.ToString());

                if (templateEntry.Type == TemplateEntryType.TET_CUSTOM)
                {
                    solver.SetKey("TT", "2");
                }
            }

            Alviria.Revit.Ixnotec.FlatText.TemplateScheldue flatTextTemplateScheldue = null;
            Alviria.Revit.Ixnotec.FlatText.ReportItem flatTextReportItem = null;

            // Only custom templates load a file, read from the add-in assembly folder. When the
            // file is missing the TR and TT keys stay set, but no template or report item is
            // built.
            if (templateEntry != null && templateEntry.Type == TemplateEntryType.TET_CUSTOM)
            {
                string filename = templateEntry.Filename;
                string path = Path.Combine(MainCfg.Instance.AssemblyFolder, filename);

                if (System.IO.File.Exists(path))
                {
                    flatTextTemplateScheldue
                        = Ixnotec.FlatText.TemplateScheldue.Create(File.ReadAllText(path), null);

                    flatTextTemplateScheldue.Number = templateEntry.Code;

                    flatTextReportItem = Ixnotec.FlatText.ReportItem.Create();
                    flatTextReportItem.Number = templateEntry.Code;
                    flatTextReportItem.Style = 0;
                    // The report item uses the template code as its own number and as its single
                    // section template, which ties the two together.
                    flatTextReportItem.SectionTemplates.Add(templateEntry.Code);
                }
            }

            // Задача формирования сценария в модели.
            if (managePanel.GetType() == typeof(CalculationManagePanel))
            {
                // For this panel type the current model is not exported again. The template and a
                // new report schedule with the single item are written into the session directory,
                // then added to the sent files.
                if (flatTextReportItem != null && flatTextTemplateScheldue != null)
                {
                    flatTextTemplateScheldue.WriteAsFile(SessionManager.Instance.CurrentSession.Directory);

                    Alviria.Revit.Ixnotec.FlatText.ReportScheldue flatTextReportScheldue
                        = Ixnotec.FlatText.ReportScheldue.Create();
                    flatTextReportScheldue.Items.Add(flatTextReportItem.Number, flatTextReportItem);
                    flatTextReportScheldue.WriteAsFile(SessionManager.Instance.CurrentSession.Directory);
                }

                // Every .txt file under the session directory, subfolders included, is sent under
                // its bare file name, so files of the same name in different folders arrive with
                // the same name.
                foreach (var files in Directory.EnumerateFiles(SessionManager.Instance.CurrentSession.Directory, "*.txt", SearchOption.AllDirectories))
                {
                    RecivedFile file = new RecivedFile();
                    file.Filename = Path.GetFileName(files);
                    file.Type = RecivedFileType.EAPICRFT_TXT;
                    file.BinaryData = System.IO.File.ReadAllBytes(files);
                    solver.AppendSentFile(file);
                }
            }
            else
            {
                // Экспорт сценария из модели.
                Alviria.Revit.Ixnotec.FlatText.IxnotecModel flatTextModel
                    = Ixnotec.FlatText.IxnotecModel.Create(model);

                flatTextModel.loadFromModelPropertyObject(model.GetModelPropertyElement());

                // The custom template is attached to the model, and its report item either
                // replaces an existing item with the same number or is added as a new one.
                if (flatTextReportItem != null && flatTextTemplateScheldue != null)
                {
                    flatTextTemplateScheldue.Parent = flatTextModel;
                    flatTextModel.Templates.Add(flatTextTemplateScheldue);

                    if (flatTextModel.Reports.Items.ContainsKey(flatTextReportItem.Number))
                    {
                        flatTextModel.Reports.Items[flatTextReportItem.Number] = flatTextReportItem;
                    }
                    else
                    {
                        flatTextModel.Reports.Items.Add(flatTextReportItem.Number, flatTextReportItem);
                    }
                }

                // Экспорт сценария из модели.
                Alviria.Revit.Ixnotec.FlatTextExporter flatTextExport
                    = new Ixnotec.FlatTextExporter(doc, model.Representation);
                flatTextExport.SetOutputDir(SessionManager.Instance.CurrentSession.Directory);
                // The model is exported as a folder into the session directory, and then every
                // file there of any extension is sent, all typed as text.
                flatTextExport.ExportAsFolder(flatTextModel);

                foreach (var files in Directory.EnumerateFiles(SessionManager.Instance.CurrentSession.Directory, "*.*", SearchOption.AllDirectories))
                {
                    RecivedFile file = new RecivedFile();
                    file.Filename = Path.GetFileName(files);
                    file.Type = RecivedFileType.EAPICRFT_TXT;
                    file.BinaryData = System.IO.File.ReadAllBytes(files);
                    solver.AppendSentFile(file);
                }
            }

            // Отправка запроса на расчетную станцию.
            if (SessionManager.Instance.CurrentSession != null)
            {
                calculationService.SetWorkDirectory(SessionManager.Instance.CurrentSession.Directory);
                // Report requests are run with SetUpdateData(false), while calculation requests
                // use true.
                calculationService.SetUpdateData(false);
                calculationService.Execute(solver);
            }

            GC.KeepAlive(this);
        }

        // Обработка полученных данных из расчета.
        private void SaveRecivedData(UIApplication uiapp)
        {
            if (SessionManager.Instance.CurrentSession != null)
            {
                string outputDir = SessionManager.Instance.CurrentSession.Directory;
                if (Directory.Exists(outputDir))
                {
                    Autodesk.Revit.DB.Transaction transaction
                        = new Autodesk.Revit.DB.Transaction(uiapp.ActiveUIDocument.Document,
                        "ALVIRIA:Ixnotec - Case data update");

                    // All SetData calls run inside this single transaction, which is committed
                    // only after the whole loop; an exception in the loop rolls the transaction
                    // back and goes to the handler in Execute.
                    transaction.Start();

                    try
                    {
                        foreach (string filepath
                            in Directory.EnumerateFiles(outputDir, "*.*", SearchOption.AllDirectories))
                        {
                            SessionManager.Instance.CurrentSession
                                .SetData(Path.GetFileName(filepath), File.ReadAllBytes(filepath));
                        }

                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.RollBack();
                        throw;
                    }
                    finally
                    {
                        transaction.Dispose();
                    }
                }
            }

            GC.KeepAlive(this);
        }
    }
}
