/*
 * Tests the plug-in's start-up path, its string localization and the readers for cfg.txt,
 * main_cfg.txt, calc_cfg.txt and a classifier file, reaching non-public members through
 * reflection. The constructor snapshots the writable static fields of the listed types, the
 * localization dictionary and the registered services as a list of restore actions, and Dispose
 * replays them so each test begins from the same global state. The helpers S, Call and Dir read a
 * static string field, invoke a method by name, and build a fresh temp folder of files. Files
 * written next to the assembly are removed again in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Alviria.Revit.ExternalEvents.Handlers;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Xunit;
using ZenveRix.Ixnotec;

namespace Alviria.Tests
{
	// Start-up, strings and configuration. The static strings, localizers, services and plug-in fields they touch
	// are saved before each test and put back after it; the settings are read again from the shipped cfg.txt.
	[Collection("WinForms")]
	public class StartupTests : IDisposable
	{
		/// <summary>
		/// Every type below is looked up by name in this assembly; GetType(name, true) throws, so a
		/// misspelt or moved type fails loudly instead of being skipped.
		/// </summary>
		static readonly Assembly A = typeof(Plugin_Ixnotec).Assembly;
		/// <summary>
		/// One flag set finds private and public members, static or instance, so the same value
		/// serves fields, methods and event backing fields.
		/// </summary>
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		/// <summary>
		/// The bare "StringConstants" is the type in the global namespace, distinct from the two
		/// namespaced ones.
		/// </summary>
		static readonly string[] StaticTypes = { "StringConstants", "Alviria.Revit.Analysis.StringConstants", "Alviria.Revit.Ixnotec.FlatText.StringConstants",
			"ZenveRix.LocaleUtils.Localizer", "Alviria.Utils.Locale.Localizer", "ZenveRix.Ixnotec.Plugin_Ixnotec" };
		readonly List<Action> restore = new List<Action>();

		/// <summary>
		/// A dictionary is copied through its type's constructor taking the source dictionary, so
		/// later edits to the live one leave the snapshot alone; any other value is kept as the
		/// same reference.
		/// </summary>
		static object Copy(object v) => v is IDictionary ? Activator.CreateInstance(v.GetType(), v) : v;
		void Keep(FieldInfo f, object target)
		{
			// The value is copied when saved and again on each restore, so the field gets a fresh
			// dictionary and a later test's edits cannot reach back into the snapshot.
			object v = Copy(f.GetValue(target));
			restore.Add(() => f.SetValue(target, Copy(v)));
		}

		public StartupTests()
		{
			// Only static fields that are neither readonly nor const are saved, since only those
			// can be reassigned by the code under test.
			foreach (string t in StaticTypes)
				foreach (FieldInfo f in A.GetType(t, true).GetFields(All).Where(f => f.IsStatic && !f.IsInitOnly && !f.IsLiteral))
					Keep(f, null);
			Keep(typeof(LocalizationService).GetField("_dict", All), LocalizationService.Instance);
			// The services dictionary is restored in place: snapshot entries are written back into
			// the same live object, so keys a test adds that are not in the snapshot stay.
			var services = (IDictionary)typeof(ServiceProvider).GetField("_services", All).GetValue(ServiceProvider.Instance);
			var saved = (IDictionary)Copy(services);
			restore.Add(() => { foreach (DictionaryEntry e in saved) services[e.Key] = e.Value; });
			// Settings are reloaded from the shipped cfg.txt rather than saved field by field.
			restore.Add(() => Configuration.Init(Path.Combine(MainCfg.Instance.AssemblyFolder, "cfg.txt")));
		}

		/// <summary>
		/// Restore actions run in the order they were added.
		/// </summary>
		public void Dispose() => restore.ForEach(r => r());

		static string S(string type, string name) => (string)A.GetType(type, true).GetField(name, All).GetValue(null);
		static object Call(object target, string method, params object[] args) => target.GetType().GetMethod(method, All).Invoke(target, args);
		/// <summary>
		/// Arguments come in pairs of relative path and content, e.g. Dir("lang/de.txt", text)
		/// creates the lang subfolder and then writes de.txt; with no arguments the folder is
		/// empty.
		/// </summary>
		static string Dir(params string[] files)
		{
			// The "N" format gives 32 hex digits with no hyphens, making a new folder name on each
			// call.
			string dir = Path.Combine(Path.GetTempPath(), "startup-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			for (int i = 0; i < files.Length; i += 2)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, files[i])));
				File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
			}
			return dir;
		}

		[Fact]
		public void OnStartup_ReadsSettingsThenStopsAtLicenceCheck()
		{
			foreach (var (version, text) in new[] { ("2024", "LC100 The license has expired."), ("2019", "LC101 The plugin is not designed for the current version of Revit.") })
			{
				// Zeroed first so the later check for 0.1 proves OnStartup read the settings
				// before stopping.
				Configuration.CurtainWallPanelGroupAlgorithmParam_dV = 0;
				var app = new UIControlledApplication(new ControlledApplication(version));
				// Starts as Succeeded so the Failed assertion proves OnStartup returned a value.
				Result result = Result.Succeeded;
				List<string> shown = Dialogs.Run(() => result = new Plugin_Ixnotec().OnStartup(app));
				Assert.Equal(Result.Failed, result);
				Assert.Equal("ALVIRIA:Ixnotec: " + text, Assert.Single(shown));
				// No tab or pane exists because start-up stops before the UI is built, yet the
				// controlled application is already stored.
				Assert.Empty(app.RibbonTabs);
				Assert.Empty(app.DockablePanes);
				Assert.Same(app, Plugin_Ixnotec.ControlledApplication);
				Assert.Equal(0.1, Configuration.CurtainWallPanelGroupAlgorithmParam_dV);
			}
			// After both runs the strings still hold their English values.
			Assert.Equal("Rooms", S("Alviria.Revit.Analysis.StringConstants", "DefaultRoomsGroupName"));
			Assert.Equal("11.0.40229", Plugin_Ixnotec.BuildVersion);
		}

		// SetupModelPanel/SetupAnalysisPanel load each button's icons as WPF bitmaps (RibbonUtils.GetIcon), which Mono cannot run:
		// the tab/panel steps and the command classes their buttons name are checked here, the buttons by reading.
		[Fact]
		public void SetupSteps_RegisterServicesAndSchemaHookEventsAndNameCommands()
		{
			var app = new UIControlledApplication(new ControlledApplication("2024"));
			var plugin = new Plugin_Ixnotec();
			// RegisterServices must report success, and each of the five service types then
			// resolves through the generic GetService, built with MakeGenericMethod because the
			// type is only known at run time.
			Assert.True((bool)Call(plugin, "RegisterServices"));
			foreach (Type t in new[] { typeof(ResultsDisplayService), typeof(MappingService), typeof(CalculationService), typeof(ImagingService), typeof(MessageService) })
				Assert.NotNull(typeof(ServiceProvider).GetMethod("GetService").MakeGenericMethod(t).Invoke(ServiceProvider.Instance, null));
			AnalyticalModelElementBase.InitSchema();
			// InitSchema fills this private static field.
			Assert.NotNull(typeof(AnalyticalModelElementBase).GetField("s_AnalyticalObjectEntitySchema", All).GetValue(null));

			Type ribbon = A.GetType("Alviria.Revit.Utils.RibbonUtils", true);
			object[] args = { app, S("StringConstants", "RIBBON_TAB_TITLE") };
			// The first call creates the tab and returns true; the second finds it already there
			// and returns false.
			Assert.True((bool)ribbon.GetMethod("TryCreateRibbonTab").Invoke(null, args));
			Assert.False((bool)ribbon.GetMethod("TryCreateRibbonTab").Invoke(null, args));
			// Panel arguments are the application, the tab title and the group title, in that
			// order.
			object[] panel = args.Concat(new[] { S("StringConstants", "RIBBON_GROUP_TITLE") }).ToArray();
			// A repeated request returns the same panel object rather than a second panel.
			Assert.Same(ribbon.GetMethod("TryCreateRibbonPanel").Invoke(null, panel), ribbon.GetMethod("TryCreateRibbonPanel").Invoke(null, panel));
			// The default tab title is "Ixnotec", and a panel prints as tab/panel.
			Assert.Equal(new[] { "Ixnotec/Model" }, app.GetRibbonPanels("Ixnotec").Select(p => p.ToString()));
			foreach (string name in new[] { "Create", "Update", "Clear", "Properties", "Import", "Preprocessor", "SourceData", "Calculation" })
				foreach (var (suffix, contract) in new[] { ("Command", typeof(IExternalCommand)), ("CommandAvail", typeof(IExternalCommandAvailability)) })
				{
					Type t = A.GetType("ZenveRix.IxnotecPlugin.Commands." + name + suffix, true);
					// Each command and availability class exposes a static FullClassName that must
					// resolve back to that same class, and it must implement the matching host
					// interface.
					Assert.Same(t, A.GetType((string)t.GetProperty("FullClassName").GetValue(null)));
					Assert.True(contract.IsAssignableFrom(t), t.Name);
				}

			// OnViewActivated itself reaches the panes' external events, whose handlers hold WPF panes: hooked, not raised here.
			Call(plugin, "SetupEventHandlers", app);
			// Reads the event's backing delegate field through reflection and lists its
			// subscribers.
			Func<object, string, Delegate[]> hooked = (o, e) => ((Delegate)o.GetType().GetField(e, All).GetValue(o)).GetInvocationList();
			foreach (string e in new[] { "ViewActivated", "DockableFrameVisibilityChanged" })
				Assert.Contains(hooked(app, e), d => d.Target == plugin);
			foreach (string e in new[] { "DocumentOpened", "DocumentSavingAs" })
				Assert.Contains(hooked(app.ControlledApplication, e), d => d.Target == plugin);
		}

		[Fact]
		public void Localize_LangFileReplacesStrings_OtherwiseEmbeddedEnglish()
		{
			const string Ana = "Alviria.Revit.Analysis.StringConstants", Flat = "Alviria.Revit.Ixnotec.FlatText.StringConstants";
			// Invokes StringConstants.Localize on a folder and requires that no dialog was shown.
			Action<string> localize = dir => Assert.Empty(Dialogs.Run(() => A.GetType("StringConstants").GetMethod("Localize", new[] { typeof(string) }).Invoke(null, new object[] { dir })));
			// Clears both localizers' active dictionaries and the service dictionary so each pass
			// starts with no language loaded.
			Action reset = () =>
			{
				foreach (string t in new[] { "ZenveRix.LocaleUtils.Localizer", "Alviria.Utils.Locale.Localizer" })
					A.GetType(t).GetField("s_ActiveLanguageDict", All).SetValue(null, null);
				typeof(LocalizationService).GetField("_dict", All).SetValue(LocalizationService.Instance, null);
			};
			// Captured before any reset, so the empty-folder pass can check this message is left
			// at its embedded value.
			string ftmv = S(Flat, "MSG_FTMV100_MISSING_FLOAD_FILE");
			reset();
			localize(Dir());
			Assert.Equal(new[] { "Rooms", "Pass", "Ixnotec", ftmv }, new[] { S(Ana, "DefaultRoomsGroupName"), S(Flat, "FLAT_TEXT_MODEL_OBJECT_TYPE_PASS"),
				S("StringConstants", "RIBBON_TAB_TITLE"), S(Flat, "MSG_FTMV100_MISSING_FLOAD_FILE") });

			// The first line gives language code and name; each later line is a key, a space, then
			// the rest of the line as its value.
			string lang = "de Deutsch\nRIBBON_TAB_TITLE Ixnotec DE\nDefaultRoomsGroupName Räume\nMSG_FTMV100_MISSING_FLOAD_FILE FTMV100 Keine Brandlasten\n";
			string root = Dir("lang.text", lang), sub = Dir("lang/de.txt", lang);
			// LoadDict finds lang.text in the given folder itself, not lang/de.txt in a subfolder.
			Assert.True(LocalizationService.Instance.LoadDict(root));
			Assert.False(LocalizationService.Instance.LoadDict(sub));
			// An unknown key yields the supplied default.
			Assert.Equal("x", LocalizationService.Instance.LOC("NONE", "x"));
			// With the service dictionary loaded from root, localizing from either folder yields
			// the German values.
			foreach (string dir in new[] { root, sub })
			{
				reset();
				LocalizationService.Instance.LoadDict(root);
				localize(dir);
				Assert.Equal(new[] { "Räume", "Ixnotec DE", "FTMV100 Keine Brandlasten" },
					new[] { S(Ana, "DefaultRoomsGroupName"), S("StringConstants", "RIBBON_TAB_TITLE"), S(Flat, "MSG_FTMV100_MISSING_FLOAD_FILE") });
			}
		}

		[Fact]
		public void Configuration_ReadsNameValueLines()
		{
			// Covers a comment line, a trailing # comment, a relative path, an RGB triple, an
			// unknown key and a line with no '='; none of these stops the read.
			string dir = Dir("cfg.txt", "# settings\nRoomHeightRatio = 0.75 # tail\nMaterialsFilepath = m.txt\nPropertyObjectBrush = 1 2 3\n"
				+ "PropertyObjectTransparency = 7\nUnknown = 5\nno value line\n");
			Configuration.Init(Path.Combine(dir, "cfg.txt"));
			Assert.Equal(0.75, Configuration.RoomHeightRatio);
			// A relative path is joined to the folder cfg.txt was read from.
			Assert.Equal(Path.Combine(dir, "m.txt"), Configuration.MaterialsFilepath);
			Assert.Equal(new byte[] { 1, 2, 3 }, new[] { Configuration.PropertyObjectBrush.Red, Configuration.PropertyObjectBrush.Green, Configuration.PropertyObjectBrush.Blue });
			Assert.Equal(7, Configuration.PropertyObjectTransparency);
			// A missing file leaves earlier values in place.
			Configuration.Init(Path.Combine(dir, "missing.txt"));
			Assert.Equal(0.75, Configuration.RoomHeightRatio);
		}

		[Fact]
		public void MainCfg_InitPutsFoldersUnderAssemblyAndReadsMainCfg()
		{
			// main_cfg.txt sits beside the assembly, so the finally block deletes it and runs Init
			// again to bring back the defaults asserted below.
			string dir = Path.GetDirectoryName(A.Location), file = Path.Combine(dir, "main_cfg.txt");
			MainCfg cfg = MainCfg.Instance;
			try
			{
				File.WriteAllText(file, "{ \"LogFolder\": \"Logs\", \"ScaleTitleType\": 2 }");
				cfg.Init();
				// A relative folder from main_cfg.txt is placed under the assembly folder.
				Assert.Equal(Path.Combine(dir, "Logs"), cfg.LogFolder);
				Assert.Equal(2, cfg.ScaleTitleType);
			}
			finally
			{
				File.Delete(file);
				cfg.Init();
			}
			// With no main_cfg.txt the folders default to Log, Mapping and Preprocessor under the
			// assembly folder and ScaleTitleType to 1.
			Assert.Equal(new[] { "Log", "Mapping", "Preprocessor" }.Select(f => Path.Combine(dir, f)), new[] { cfg.LogFolder, cfg.MappingFolder, cfg.PreprocessorFolder });
			Assert.Equal(1, cfg.ScaleTitleType);
			Assert.Equal(cfg.PreprocessorFolder, Alviria.Revit.Pyrotext.MainCfg.Instance.PreprocessorFolder);
		}

		[Fact]
		public void CalculationCfg_ReadsCalcCfgAndReloadsWhenItChanges()
		{
			// Reads the calc_cfg.txt shipped beside the assembly.
			CalculationCfg cfg = CalculationCfg.Instance;
			ServerEntry server = cfg.GetServerByName("Server");
			Assert.Equal(new[] { "remote", "127.0.0.1:8765" }, new[] { server.Type, server.Address });
			TaskEntry task = Assert.Single(server.Tasks);
			Assert.Same(cfg.Tasks.Single(t => t.Name == "fire"), task);
			// A server finds a task by its full display title, not by its short name.
			Assert.Same(task, server.GetTaskByName("FIRE AND EVACUATION CALCULATION (fire)"));
			Assert.Null(server.GetTaskByName("fire"));
			Assert.Equal(new[] { "1-1", "11", "21" }, new[] { task.Code, task.SendDataCode, task.ReciveDataCode });
			Assert.Equal(new[] { "21", "31" }, task.ResultsRequests);
			// A relative local address is resolved to a full path against the current directory.
			Assert.Equal(Path.GetFullPath("SolverServer.exe"), cfg.GetServerByName("Local").Address);

			var reloaded = new ManualResetEventSlim();
			var observer = new Observer(() => reloaded.Set());
			cfg.AddObserver(observer);
			try
			{
				string file = Path.Combine(Path.GetDirectoryName(A.Location), "calc_cfg.txt");
				// Rewriting the same text changes the file's write time, which triggers a reload
				// that notifies observers; the wait allows up to 15 seconds.
				File.WriteAllText(file, File.ReadAllText(file));
				Assert.True(reloaded.Wait(15000));
				// A reload builds new task objects rather than updating the old ones.
				Assert.NotSame(task, cfg.GetServerByName("Server").Tasks.Single());
			}
			finally
			{
				// Removed so a later change to the file does not signal this test's event.
				cfg.RemoveObserver(observer);
			}
		}

		[Fact]
		public void MappingService_ClassifiesByCodeOrPattern()
		{
			// Lines are code;pattern;properties; the file also has a comment line, an entry with
			// an empty code and a line with no separators.
			string dir = Dir("classes.txt", "// code;pattern;properties\nOF;^office;tenant 3\nST;stair|landing;fload 1\n;x;y\nbad line\n");
			var m = new MappingService();
			// Initialize fails with an empty plug-in name and succeeds with one.
			Assert.False(m.Initialize(dir, ""));
			Assert.True(m.Initialize(dir, "IxnotecPlugin"));
			Assert.False(m.LoadClassificatorFile("2", "test", "comment", "missing.txt"));
			Assert.True(m.LoadClassificatorFile("1", "test", "comment", "classes.txt"));
			// A loaded classifier is not valid until it is activated by its id.
			Assert.False(m.IsValid());
			m.ActivateClassificator("1");
			Assert.True(m.IsValid());
			// Patterns match regardless of case, so "Main LANDING" falls under stair|landing.
			int office = m.GetClaccificatorCodeId("Office 12"), stair = m.GetClaccificatorCodeId("Main LANDING");
			Assert.Equal(new[] { "OF", "ST" }, new[] { m.GetCode(office), m.GetCode(stair) });
			// A trailing "_st" code marker classifies the text as ST even though no pattern
			// matches it.
			Assert.Equal(stair, m.GetClaccificatorCodeId("room 5 _st"));
			Assert.Equal(-1, m.GetClaccificatorCodeId("corridor"));
			// The properties string gets the marker appended, and classifying that string finds
			// the same entry again.
			string comment = m.GetPropertiesStringById(office, "_OF");
			Assert.Equal("tenant 3 _OF", comment);
			Assert.Equal(office, m.GetClaccificatorCodeId(comment));
			// Release clears the classifier: it is no longer valid and codes come back empty.
			m.Release();
			Assert.False(m.IsValid());
			Assert.Equal(string.Empty, m.GetCode(office));
		}

		/// <summary>
		/// Adapts an Action to IObserver so a test can wait on a notification.
		/// </summary>
		class Observer : IObserver
		{
			readonly Action a;
			public Observer(Action a) { this.a = a; }
			public void Notify() => a();
		}
	}
}
