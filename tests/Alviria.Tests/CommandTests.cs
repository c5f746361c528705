using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Alviria.Revit.Analysis;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Sessions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Xunit;
using ZenveRix.IxnotecPlugin.Commands;

namespace Alviria.Tests
{
	// The ribbon commands as the host runs them: availability first, then Execute; raised external events run at once.
	[Collection("WinForms")]
	public class CommandTests
	{
		static CommandTests()
		{
			TestBuilding.StartAddin();
			// Mono fails the first compile of a method naming a pane type (WPF), then compiles it with only the pane's uses
			// failing. Fail them here once (after the handlers, whose fields name panes, are made), so that every test sees
			// the same: the pane request handler runs its steps, a new session is made and only its pane update fails.
			Assert.NotNull(ExternalEventService.Instance.GetEventHandler<ModelCreationExternalEventHandler>());
			Type pane = typeof(ModelCreationExternalEventHandler).Assembly.GetType("Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler");
			var paneHandler = (IExternalEventHandlerBase)typeof(ExternalEventService).GetMethod("GetEventHandler").MakeGenericMethod(pane).Invoke(ExternalEventService.Instance, null);
			try { paneHandler.Execute(new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2024"))); } catch (TypeLoadException) { }
			try { SessionManager.Instance.CreateSession(new Document("Warm-up"), "", SessionDataStoringType.SDST_PROJECT); } catch (Exception) { }
		}

		static IxnotecModel Stored(View3D view)
		{
			IxnotecModel ix = IxnotecModel.Create();
			Assert.True(ix.loadFromModelPropertyObject(new FireAnalyticalModel(view).GetModelPropertyElement()));
			return ix;
		}

		// asks the availability class, runs the command (its raised events at once) and closes the boxes it shows;
		// an exception out of Execute (the host would report it) is kept with the boxes and gives no result
		static Result? Command(IExternalCommand cmd, IExternalCommandAvailability avail, Document doc, out List<string> boxes, string file = null)
		{
			UIApplication app = TestBuilding.UIApplication(doc);
			Assert.True(avail.IsCommandAvailable(app, new CategorySet()));
			ExternalEvent.CurrentApplication = app;
			Result? result = null;
			string message = "";
			Exception error = null;
			try { boxes = Answer(() => { try { result = cmd.Execute(new ExternalCommandData(app), ref message, new ElementSet()); } catch (Exception ex) { error = ex; } }, file); }
			finally { ExternalEvent.CurrentApplication = null; }
			if (error != null) boxes.Add(error.ToString());
			return result;
		}

		// A new session ends by listing it in the Calculation pane (WPF: not loadable under Mono, never set up here); that step's failure is the only one allowed.
		static void WpfOnly(List<string> boxes) => Assert.True(boxes.All(b => b.Contains("PresentationFramework") || b.Contains("SessionManager.CreateSession")), string.Join("\n", boxes));

		// Runs an action while a timer answers the modal windows it opens: an open-file dialog gets `file` (Mono's dialog:
		// type the name, press Open; cancelled when null), any other window is closed and its text recorded.
		static List<string> Answer(Action action, string file)
		{
			const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
			List<string> texts = new List<string>();
			using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 })
			{
				t.Tick += (s, e) =>
				{
					foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
						if (file != null && f.GetType().GetField("owner", Private)?.GetValue(f) is System.Windows.Forms.FileDialog d)
						{
							((System.Windows.Forms.ComboBox)typeof(System.Windows.Forms.FileDialog).GetField("fileNameComboBox", Private).GetValue(d)).Text = file;
							((System.Windows.Forms.Button)typeof(System.Windows.Forms.FileDialog).GetField("openSaveButton", Private).GetValue(d)).PerformClick();
						}
						else
						{
							texts.Add(f.Text + ": " + (f.GetType().GetField("msgbox_text", Private)?.GetValue(f) ?? f.GetType().Name));
							f.Close();
						}
				};
				t.Start();
				action();
			}
			return texts;
		}

		static View3D CreateModel(Document doc, View3D before = null)
		{
			if (before == null) doc.PathName = Path.Combine(Path.GetTempPath(), "cmd-" + Guid.NewGuid().ToString("N"), "Building.rvt");
			Result? result = Command(new CreateCommand(), new CreateCommandAvail(), doc, out List<string> boxes);
			WpfOnly(boxes);
			Assert.Equal(Result.Succeeded, result);
			return new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>().Single(v => AnalyticalModel.IsAnalytical(v) && v.Id != before?.Id);
		}

		[Fact]
		public void Create_BuildsAnalyticalViewObjectsStoredModelAndSession()
		{
			Document doc = TestBuilding.Create();
			View3D view = CreateModel(doc);
			FireAnalyticalModel model = new FireAnalyticalModel(view);
			Assert.True(model.IsValid());
			Assert.Equal(TestBuilding.View(doc).Id.IntegerValue, model.GetIntProperty("Parent"));
			Assert.Equal(2, model.GetAnalyticalRooms().Count);
			IxnotecModel ix = Stored(view);
			Assert.Equal(2, ix.Comps.Items.Count);
			Assert.Single(ix.Passes.Items);  // the door
			Assert.Single(ix.VentsV.Items);  // the window
			// the rooms' level as a class with its group type and group, read back
			OClassItem level = ix.OClasses.Items.Values.Single(c => c.Tag == TestBuilding.BaseLevel(doc).Id.IntegerValue);
			Assert.Contains(ix.Groups.Items.Values, g => ix.GroupTypes.Items[g.GroupType].Class == level.Number);
			Assert.Single(SessionManager.Instance.GetSessionIds(ix.LKID));
			// every shape is the model's: hidden in the building's view, made on that view's phase
			Assert.Empty(new FilteredElementCollector(doc, TestBuilding.View(doc).Id).OfClass(typeof(DirectShape)).ToElements());
			Assert.All(Shapes(doc, view), e => Assert.Equal(TestBuilding.Phase(doc).Id, e.get_Parameter(BuiltInParameter.PHASE_CREATED).AsElementId()));
		}

		[Fact]
		public void Update_RebuildsFromTheChangedBuildingWithNewLkid()
		{
			Document doc = TestBuilding.Create();
			View3D view = CreateModel(doc);
			string lkid = Stored(view).LKID;
			doc.Delete(TestBuilding.Rooms(doc)[1].Id);
			doc.ActiveView = view;
			Command(new UpdateCommand(), new UpdateCommandAvail(), doc, out List<string> boxes);
			WpfOnly(boxes);
			IxnotecModel ix = Stored(view);
			Assert.Single(ix.Comps.Items);
			Assert.Single(ix.Passes.Items);
			Assert.Single(ix.VentsV.Items);
			Assert.NotEqual(lkid, ix.LKID);
			Assert.Single(SessionManager.Instance.GetSessionIds(ix.LKID));

			// the model-creation handler's own update request does the same rebuild
			ModelCreationExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<ModelCreationExternalEventHandler>();
			handler.Request.Make((int)ModelCreationExternalEventHandler.RequestIds.UpdateModel);
			doc.ActiveView = view;
			ExternalEvent.CurrentApplication = TestBuilding.UIApplication(doc);
			try { WpfOnly(Answer(() => handler.Event.Raise(), null)); }
			finally { ExternalEvent.CurrentApplication = null; }
			IxnotecModel again = Stored(view);
			Assert.Single(again.Comps.Items);
			Assert.NotEqual(ix.LKID, again.LKID);
			Assert.Single(SessionManager.Instance.GetSessionIds(again.LKID));
		}

		[Fact]
		public void Update_ParentGone_RunsTheModelScriptWithItsKeys()
		{
			Document doc = TestBuilding.Create();
			View3D view = CreateModel(doc);
			string dir = Path.Combine(Path.GetTempPath(), "preproc-" + Guid.NewGuid().ToString("N")), output = Path.Combine(dir, "out.txt");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "rebuild.py"), "with open(r'" + output + "', 'w') as f: f.write(keys)\n__result__ = 1\n");
			AnalyticalModel.SetStringProperty(view, "Script", "rebuild.py");
			AnalyticalModel.SetStringProperty(view, "ScriptKeys", "-floors 2");
			doc.Delete(TestBuilding.View(doc).Id);
			doc.ActiveView = view;
			string old = MainCfg.Instance.PreprocessorFolder;
			MainCfg.Instance.PreprocessorFolder = dir;
			try { Assert.Equal(Result.Cancelled, Command(new UpdateCommand(), new UpdateCommandAvail(), doc, out _)); }
			finally { MainCfg.Instance.PreprocessorFolder = old; }
			Assert.Equal("-floors 2", File.ReadAllText(output));
		}

		static List<Element> Shapes(Document doc, View3D view) => new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).ToElements()
			.Where(e => AnalyticalModelElementBase.GetIntProperty(e, "TargetView") == view.Id.IntegerValue).ToList();

		[Fact]
		public void Clear_RemovesObjectsOfDeletedViewsOnly()
		{
			Document doc = TestBuilding.Create();
			View3D gone = CreateModel(doc);
			doc.ActiveView = TestBuilding.View(doc);
			View3D live = CreateModel(doc, gone);
			int orphans = Shapes(doc, gone).Count, kept = Shapes(doc, live).Count;
			Assert.True(orphans > 0 && kept > 0);
			doc.Delete(gone.Id);
			Assert.Equal(Result.Succeeded, Command(new ClearCommand(), new ClearCommandAvail(), doc, out List<string> boxes));
			Assert.EndsWith(": " + orphans, boxes.Single());
			Assert.Empty(Shapes(doc, gone));
			Assert.Equal(kept, Shapes(doc, live).Count);
		}

		[Fact]
		public void Import_FlatTextFileBecomesAnAnalyticalModel()
		{
			Document source = TestBuilding.Create();
			View3D made = CreateModel(source);
			FlatTextExporter exporter = new FlatTextExporter(source, made);
			exporter.SetOutputDir(Directory.CreateDirectory(Path.GetDirectoryName(source.PathName)).FullName);
			exporter.ExportAsMonolithFile(Stored(made));
			string file = Path.Combine(exporter.GetOutputDir(), exporter.GetOutputFilename());

			Document doc = TestBuilding.Create("Target");
			Result? result = Command(new ImportCommand(), new ImportCommandAvail(), doc, out List<string> boxes, file: file);
			Assert.True(boxes.Count == 0, string.Join("\n", boxes));
			Assert.Equal(Result.Succeeded, result);
			View3D view = (View3D)doc.ActiveView;
			Assert.True(AnalyticalModel.IsAnalytical(view));
			Assert.Equal(2, new FireAnalyticalModel(view).GetAnalyticalRooms().Count);
			IxnotecModel imported = Stored(view);
			Assert.Equal(2, imported.Comps.Items.Count);
			Assert.Single(imported.Passes.Items);
			Assert.Single(imported.VentsV.Items);
		}

		static List<string> ProjectGuids(Document doc)
		{
			Schema schema = Schema.Lookup(new Guid("8BECCB8C-7804-4209-8C77-BB9EDB181799"));
			return new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).ToElements()
				.Select(e => schema == null ? null : e.GetEntity(schema)).Where(x => x != null && x.IsValid()).Select(x => x.Get<string>("guid")).ToList();
		}

		[Fact]
		public void ProjectId_CreatedOnceUpdatedOnRequestThenExportRequested()
		{
			Document doc = TestBuilding.Create();
			View3D view = CreateModel(doc);
			Assert.Equal(Result.Succeeded, Command(new UpdateIdCommand(), new UpdateIdCommandAvail(), doc, out _));
			string first = ProjectGuids(doc).Single();
			Assert.Equal(Result.Succeeded, Command(new UpdateIdCommand(), new UpdateIdCommandAvail(), doc, out _));
			string second = ProjectGuids(doc).Single();
			Assert.NotEqual(first, second);

			// the session the model creation opened, selected as SessionManager.SelectSession does (its pane step is WPF)
			string lkid = Stored(view).LKID;
			Session session = SessionManager.Instance.GetSession(lkid, SessionManager.Instance.GetSessionIds(lkid).Single());
			typeof(SessionManager).GetField("currentSession_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionManager.Instance, session);
			try
			{
				// the export handler writes the folder, then its saved-image replay names the panes (WPF)
				Assert.Equal(Result.Succeeded, Command(new ExportCommand(), new ExportCommandAvail(), doc, out List<string> boxes));
				WpfOnly(boxes);
			}
			finally { SessionManager.Instance.CloseSession(); }
			Assert.NotEqual(second, ProjectGuids(doc).Single());
			string folder = Directory.GetDirectories(session.Directory).Single();
			Assert.StartsWith(lkid + "#", Path.GetFileName(folder));
			Assert.NotEmpty(Directory.GetFiles(folder));
		}

		[Fact]
		public void Availability_FollowsDocumentAndViewKind()
		{
			Document doc = TestBuilding.Create();
			View3D plain = TestBuilding.View(doc), analytical = CreateModel(doc);
			var classes = new IExternalCommandAvailability[] { new CreateCommandAvail(), new UpdateCommandAvail(), new ExportCommandAvail(), new ClearCommandAvail(), new UpdateIdCommandAvail(), new ImportCommandAvail(),
				new PropertiesCommandAvail(), new PreprocessorCommandAvail(), new SourceDataCommandAvail(), new CalculationCommandAvail() };
			Func<UIApplication, string> ask = app => string.Concat(classes.Select(c => c.IsCommandAvailable(app, new CategorySet()) ? "1" : "0"));
			Assert.Equal("0001000000", ask(new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2024"))));
			doc.ActiveView = plain;
			Assert.Equal("1001111111", ask(TestBuilding.UIApplication(doc)));
			doc.ActiveView = analytical;
			Assert.Equal("0111111111", ask(TestBuilding.UIApplication(doc)));
			doc.ActiveView = new View(doc, ViewType.FloorPlan);
			Assert.Equal("0001111111", ask(TestBuilding.UIApplication(doc)));
		}
	}
}
