using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Alviria.Revit.Analysis;
using Alviria.Revit.Entities;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.Debug;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Sessions;
using Alviria.Revit.Solvers;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Xunit;
using ZenveRix.IxnotecPlugin.Commands;

namespace Alviria.Tests
{
	// Calculation (3000/3002), report (3001/4012) and sessions against the solver-server stand-in on a free loopback port.
	// The handler's own steps name the Calculation pane (WPF: host, task, login, log come from it; Session.SetData and
	// SessionManager.Create/Select/RemoveSession update it), so the tests run the steps it joins: the model export, the
	// solver set up from the config entries, CalculationService, the session folder and data.
	[Collection("WinForms")]
	public class CalculationTests
	{
		static readonly string Dir = MainCfg.Instance.AssemblyFolder;

		static CalculationTests()
		{
			TestBuilding.StartAddin();
		}

		// as from the host's UI thread (default task scheduler, a context of its own): the service runs the solver on a task and saves on that context
		static void Execute(CalculationService service, SolverBase solver)
		{
			var thread = new Thread(() => { SynchronizationContext.SetSynchronizationContext(new SynchronizationContext()); service.Execute(solver); });
			thread.Start();
			thread.Join();
		}

		// the solver off the test's context, as the service runs it
		static bool Run(SolverBase solver) => System.Threading.Tasks.Task.Run(() => solver.Execute()).Result;

		class Log : ILogProvider
		{
			public readonly List<string> Lines = new List<string>();
			public override void Clear() => Lines.Clear();
			public override void Print(int errorNum, List<ElementId> elementIds, string message) => Print(message);
			public override void Print(int errorNum, string message) => Print(message);
			public override void Print(string s) { lock (Lines) Lines.Add(s); }
			public string Text { get { lock (Lines) return string.Join("\n", Lines); } }
		}

		static Type Internal(string name) => typeof(Session).Assembly.GetType(name, true);

		static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// a config file beside the assembly for the run, the shipped one put back afterwards
		static void WithConfig(string file, string json, Action init, Action run)
		{
			string path = Path.Combine(Dir, file), saved = File.ReadAllText(path);
			try { File.WriteAllText(path, json); init(); run(); }
			finally { File.WriteAllText(path, saved); init(); }
		}

		// the config watcher reloads on a change (clearing the lists first): look up until the entry is there
		static T Find<T>(Func<T> find) where T : class
		{
			for (int i = 0; i < 50; i++, Thread.Sleep(100))
				if (find() is T found) return found;
			return null;
		}

		static string Servers(int port, string tasks) =>
			$"\"Servers\": {{ \"1\": {{ \"Name\": \"Local\", \"Comment\": \"\", \"Type\": \"local\", \"Address\": \"{Path.Combine(Dir, "SolverServer.exe")}\", \"Tasks\": [{tasks}], \"Keys\": {{ \"IDLE\": \"20\" }} }},"
			+ $" \"2\": {{ \"Name\": \"Server\", \"Comment\": \"\", \"Type\": \"remote\", \"Address\": \"127.0.0.1:{port}\", \"Tasks\": [{tasks}], \"Keys\": {{}} }} }}";

		static string CalcCfg(int port) => "{ \"Tasks\": { \"1\": { \"Name\": \"fire\", \"Comment\": \"Fire\", \"Code\": \"1-1\", \"SendDataCode\": \"11\", \"ReciveDataCode\": \"21\", \"ServiceRequests\": [], \"ResultsRequests\": [\"21\", \"31\"] },"
			+ " \"2\": { \"Name\": \"bad\", \"Comment\": \"Bad\", \"Code\": \"9-1\", \"SendDataCode\": \"11\", \"ReciveDataCode\": \"21\" } }, " + Servers(port, "\"fire\", \"bad\"") + " }";

		// the building, its created model (CreateCommand) and a saved document with its project id, as request 3000 finds them
		static (Document doc, FireAnalyticalModel model, IxnotecModel ix) CreatedModel()
		{
			Document doc = TestBuilding.Create();
			doc.PathName = Path.Combine(Path.GetTempPath(), "calc-" + Guid.NewGuid().ToString("N"), "TestBuilding.rvt");
			Directory.CreateDirectory(Path.GetDirectoryName(doc.PathName));
			UIApplication app = TestBuilding.UIApplication(doc);
			ExternalEvent.CurrentApplication = app;
			string message = "";
			try { Dialogs.Run(() => new CreateCommand().Execute(new ExternalCommandData(app), ref message, new ElementSet())); }
			finally { ExternalEvent.CurrentApplication = null; }
			doc.ActiveView = new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>().Single(v => AnalyticalModel.IsAnalytical(v));
			var model = new FireAnalyticalModel((View3D)doc.ActiveView);
			Assert.True(model.IsValid());
			var ix = IxnotecModel.Create(model);
			ix.loadFromModelPropertyObject(model.GetModelPropertyElement());
			ix.UpdateComments();
			Assert.True(new ModelValidator().Validate(ix));
			Transaction t = new Transaction(doc, "id");
			t.Start();
			Internal("Alviria.Revit.Utils.GuidUtils").GetMethod("CreateDocumentGuidElement").Invoke(null, new object[] { doc });
			t.Commit();
			ix.Normalize();
			return (doc, model, ix);
		}

		static Session NewSession(Document doc, string lkid, SessionDataStoringType type, string name = "calc")
		{
			Transaction t = new Transaction(doc, "case");
			t.Start();
			Session s = Session.Create(doc, lkid, name, type);
			t.Commit();
			return s;
		}

		// the solver as CreateModelCalculationResults sets it up from the server and task entries, with the exported model
		static SolverBase Solver(ServerEntry server, string task, Log log, (Document doc, FireAnalyticalModel model, IxnotecModel ix) m)
		{
			TaskEntry taskEntry = server.GetTaskByName(task);
			SolverBase solver = server.Type.ToLower() == "remote" ? new HttpSolver() : (SolverBase)new LocalSolver();
			solver.SetAddress(server.Address);
			solver.SetUser("tester");
			solver.AddLogProvider(log);
			solver.SetTaskId(taskEntry.Name);
			solver.SetHandlerCode(taskEntry.Code);
			solver.SetReciveType(taskEntry.ReciveDataCode);
			foreach (var key in server.Keys) solver.SetKey(key.Key, key.Value);
			if (m.ix != null)
				solver.AppendSentFile(new RecivedFile
				{
					Filename = string.Format("{0}#1=A{1}-Model-{2}.txt", m.ix.LKID, FlatTextExporter.ModelNumber, m.model.Representation.Id.IntegerValue),
					Type = RecivedFileType.EAPICRFT_TXT,
					BinaryData = new FlatTextExporter(m.doc, m.model.Representation).ExportAsBytes(m.ix)
				});
			return solver;
		}

		static string WaitForFile(string dir, string pattern)
		{
			for (int i = 0; i < 1200; i++, Thread.Sleep(100))
			{
				string f = Directory.EnumerateFiles(dir, pattern).FirstOrDefault();
				if (f != null) { Thread.Sleep(200); return f; }
			}
			return null;
		}

		// upper-layer temperature of a 5 x 4 x 3 m room after 60 s of the stand-in's t-squared fire (0.012 t^2 kW, 1 s steps)
		static readonly double Expected60 = 20 + 0.7 * Enumerable.Range(0, 60).Sum(k => 0.012 * k * k) / (1.2 * 5 * 4 * 3);

		static void CheckResults(string file, IxnotecModel sent)
		{
			IxnotecModel results = IxnotecModel.Create();
			Assert.True(results.Parse(File.ReadAllText(file)));
			OValueScheldue temperature = results.GetOValueScheldue(1, 1, 101, (int)LinkObjectType.OBJECT);
			Assert.Equal(sent.Comps.Items.Count, temperature.Items.Count);
			Assert.Equal(60.0, results.GetTimeRow(1, 1).Moments[6]);
			Assert.All(temperature.Items.Values, row => Assert.Equal(Expected60, row.Values[6], 2));
		}

		[Fact]
		public void Calculate_OverHttp_BringsResultsOfTheModelIntoTheSession()
		{
			var m = CreatedModel();
			int port = FreePort();
			using (var server = new SolverServer.Server("127.0.0.1:" + port))
			{
				server.Start();
				WithConfig("calc_cfg.txt", CalcCfg(port), CalculationCfg.Instance.Init, () =>
				{
					var log = new Log();
					Session session = NewSession(m.doc, m.ix.LKID, SessionDataStoringType.SDST_HDD);
					CalculationService service = ServiceProvider.Instance.GetService<CalculationService>();
					service.SetWorkDirectory(session.Directory);
					service.SetUpdateData(true);
					Execute(service, Solver(Find(() => CalculationCfg.Instance.GetServerByName("Server")), "Fire (fire)", log, m));
					string file = WaitForFile(session.Directory, "*Results*");
					Assert.True(file != null, log.Text);
					Assert.Equal($"{m.ix.LKID}#1=A{FlatTextExporter.ModelNumber}-Results-{m.model.Representation.Id.IntegerValue}.txt", Path.GetFileName(file));
					CheckResults(file, m.ix);
					Assert.Contains("Compartment 1 \"Room 1\": area 20 m2, volume 60 m3", log.Text);
					// 3002 is queued for the host; its SaveRecivedData stores the folder's files with Session.SetData, which updates the pane (read)
					var handler = ExternalEventService.Instance.GetEventHandler<SolverExternalEventHandler>();
					Assert.Equal((int)SolverExternalEventHandler.RequestIds.SaveRecivedData, handler.Request.Take());
					Dialogs.Run(() => { try { ExternalEvent.RunPending(TestBuilding.UIApplication(m.doc)); } catch (Exception) { } });
				});
			}
		}

		[Fact]
		public void Calculate_WithTheLocalEngine_BringsResultsIntoTheSession()
		{
			var m = CreatedModel();
			WithConfig("calc_cfg.txt", CalcCfg(FreePort()), CalculationCfg.Instance.Init, () =>
			{
				var log = new Log();
				Session session = NewSession(m.doc, m.ix.LKID, SessionDataStoringType.SDST_HDD);
				ServerEntry local = Find(() => CalculationCfg.Instance.GetServerByName("Local"));
				Assert.True(Path.IsPathRooted(local.Address));
				CalculationService service = new CalculationService();
				service.SetWorkDirectory(session.Directory);
				Execute(service, Solver(local, "Fire (fire)", log, m));
				string file = WaitForFile(session.Directory, "*Results*");
				Assert.True(file != null, log.Text);
				CheckResults(file, m.ix);
			});
		}

		[Fact]
		public void Calculate_UnreachableServerAndErrorAnswers_AreLoggedNotThrown()
		{
			var m = CreatedModel();
			int port = FreePort();
			WithConfig("calc_cfg.txt", CalcCfg(port), CalculationCfg.Instance.Init, () =>
			{
				ServerEntry remote = Find(() => CalculationCfg.Instance.GetServerByName("Server"));
				var log = new Log();
				Assert.False(Run(Solver(remote, "Fire (fire)", log, m)));
				Assert.NotEmpty(log.Lines);
				using (var server = new SolverServer.Server("127.0.0.1:" + port))
				{
					server.Start();
					log = new Log();
					Assert.False(Run(Solver(remote, "Bad (bad)", log, m)));
					Assert.Contains("Unknown task type '9-1'", log.Text);
					// a model without compartments: the run fails on the server; its log reports it, nothing is received and the run is a failure
					log = new Log();
					SolverBase solver = Solver(remote, "Fire (fire)", log, (m.doc, m.model, null));
					solver.AppendSentFile(new RecivedFile { Filename = "empty-Model.txt", BinaryData = System.Text.Encoding.UTF8.GetBytes("@A-POINT\r\n1 0 0 0\r\n") });
					Assert.False(Run(solver));
					Assert.Null(solver.GetRecivedFiles());
					Assert.Contains("The model has no compartments", log.Text);
				}
			});
		}

		[Fact]
		public void Report_WithDefaultAndCustomTemplate_IsReceivedIntoTheSessionAndShown()
		{
			var m = CreatedModel();
			string cfg = "{ \"Templates\": { \"1\": { \"Name\": \"custom\", \"Comment\": \"Custom\", \"Code\": 15, \"Filename\": \"calc-test-template.txt\" } },"
				+ " \"Tasks\": { \"1\": { \"Name\": \"report\", \"Comment\": \"Report\", \"Code\": \"2-1\", \"SendDataCode\": \"11\", \"ReciveDataCode\": \"21\" } }, " + Servers(FreePort(), "\"report\"") + " }";
			File.WriteAllText(Path.Combine(Dir, "calc-test-template.txt"), "1 0 \"Title\"\r\n");
			WithConfig("report_cfg.txt", cfg, ReportCfg.Instance.Init, () =>
			{
				TemplateEntry custom = Find(() => ReportCfg.Instance.GetTemplateByName("custom"));
				Assert.Equal(TemplateEntryType.TET_CUSTOM, custom.Type);
				Session session = NewSession(m.doc, m.ix.LKID, SessionDataStoringType.SDST_HDD);
				// as CreateModelReport for the Source-data pane: the custom template joins the model, which goes to the session as a folder, every file sent
				TemplateScheldue template = TemplateScheldue.Create(File.ReadAllText(Path.Combine(Dir, custom.Filename)), null);
				template.Number = custom.Code;
				template.Parent = m.ix;
				m.ix.Templates.Add(template);
				FlatTextExporter exporter = new FlatTextExporter(m.doc, m.model.Representation);
				exporter.SetOutputDir(session.Directory);
				exporter.ExportAsFolder(m.ix);
				foreach (var (tr, tt) in new[] { ("1", "1"), (custom.Code.ToString(), "2") })
				{
					var log = new Log();
					foreach (string f in Directory.EnumerateFiles(session.Directory, "report*")) File.Delete(f);
					SolverBase solver = Solver(Find(() => ReportCfg.Instance.GetServerByName("Local")), "Report (report)", log, (m.doc, m.model, null));
					foreach (string f in Directory.EnumerateFiles(session.Directory, "*.*", SearchOption.AllDirectories))
						solver.AppendSentFile(new RecivedFile { Filename = Path.GetFileName(f), Type = RecivedFileType.EAPICRFT_TXT, BinaryData = File.ReadAllBytes(f) });
					solver.SetKey("RF", "2");
					solver.SetKey("TR", tr);
					solver.SetKey("TT", tt);
					CalculationService service = ServiceProvider.Instance.GetService<CalculationService>();
					service.SetWorkDirectory(session.Directory);
					service.SetUpdateData(false);
					Execute(service, solver);
					string report = WaitForFile(session.Directory, "report.html");
					Assert.True(report != null, log.Text);
					string html = File.ReadAllText(report);
					Assert.Contains($"template {tr} ({(tt == "2" ? "custom" : "standard")})", html);
					Assert.Contains("<td>Room 1</td><td>20</td><td>3</td><td>60</td>", html);
				}
				// 4012 opens the first report file of the work folder with the shell
				var display = new ResultsDisplayExternalEventHandler();
				Exception shown = Record.Exception(() => display.ShowReport(TestBuilding.UIApplication(m.doc)));
				Assert.True(shown == null || shown is System.ComponentModel.Win32Exception, shown?.ToString());
			});
		}

		[Fact]
		public void Sessions_CreateStoreInProjectOrOnDisk_LoadAndExport()
		{
			var m = CreatedModel();
			Session project = NewSession(m.doc, m.ix.LKID, SessionDataStoringType.SDST_PROJECT, "p");
			Session disk = NewSession(m.doc, m.ix.LKID, SessionDataStoringType.SDST_HDD, "d");
			Assert.Equal(disk.Id, project.Id + 1);
			Assert.Equal(Path.Combine(Path.GetDirectoryName(m.doc.PathName), "Ixnotec", project.ProjectLKID, m.ix.LKID, project.Id.ToString()), project.Directory);
			Assert.True(Directory.Exists(project.Directory));
			// project storing: the data lives in the case entity (loading a disk session's files goes through SetData, which updates the pane: read)
			Transaction t = new Transaction(m.doc, "data");
			t.Start();
			new CaseEntitySchema().SetData(project.DataStorage, new Dictionary<string, byte[]> { ["a.txt"] = new byte[] { 1, 2 } });
			t.Commit();
			SessionManager.Instance.Init(m.doc);
			Assert.Equal(new List<int> { project.Id, disk.Id }, SessionManager.Instance.GetSessionIds(m.ix.LKID).Where(id => id >= project.Id).ToList());
			Session loaded = SessionManager.Instance.GetSession(m.ix.LKID, project.Id);
			Assert.Equal(new byte[] { 1, 2 }, loaded.Data["a.txt"]);
			Assert.Equal(SessionDataStoringType.SDST_HDD, SessionManager.Instance.GetSession(m.ix.LKID, disk.Id).DataStoringType);
			// export (pane request): one folder dialog per data file; SelectSession updates the pane, so the current session is set directly
			typeof(SessionManager).GetField("currentSession_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionManager.Instance, loaded);
			string target = Path.Combine(Path.GetDirectoryName(m.doc.PathName), "export");
			Directory.CreateDirectory(target);
			Type pane = Internal("Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler");
			try { Dialogs.Run(() => pane.GetMethod("ExportSession").Invoke(Activator.CreateInstance(pane, true), new object[] { TestBuilding.UIApplication(m.doc) }), target); }
			finally { SessionManager.Instance.CloseSession(); }
			Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(target, "a.txt")));
			// remove (the pane request names the case from the pane): folder and storage go, then the pane's list is updated (read)
			t = new Transaction(m.doc, "remove");
			t.Start();
			Record.Exception(() => SessionManager.Instance.RemoveSession(m.doc, m.ix.LKID, disk.Id));
			t.Commit();
			Assert.False(Directory.Exists(disk.Directory));
			Assert.False(disk.DataStorage.IsValidObject);
			Assert.Equal(new List<int> { project.Id }, SessionManager.Instance.GetSessionIds(m.ix.LKID).Where(id => id >= project.Id).ToList());
		}
	}
}
