using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Alviria.Revit.Analysis;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Xunit;

namespace Alviria.Tests
{
	// The results display (requests 4000-4015) on a model made by the Create path whose session folder holds result blocks.
	[Collection("WinForms")]
	public class ResultsDisplayTests
	{
		static ResultsDisplayTests()
		{
			TestBuilding.StartAddin();
		}

		// The building's model (Create handler) and, in a folder laid out as a session's, the model and result blocks:
		// times, value names, modeling parameters, object values of the rooms (value type 1); parsed as LoadResults does.
		internal static UIApplication Results(out Document doc, out IxnotecModel results)
		{
			doc = TestBuilding.Create();
			doc.PathName = Path.Combine(Path.GetTempPath(), "results-" + Guid.NewGuid().ToString("N"), "building.rvt");
			Directory.CreateDirectory(Path.GetDirectoryName(doc.PathName));
			UIApplication app = TestBuilding.UIApplication(doc);
			var create = new ModelCreationExternalEventHandler();
			create.Request.Make((int)ModelCreationExternalEventHandler.RequestIds.CreateModel);
			Dialogs.Run(() => create.Execute(app)); // its last step, opening a session, tells the Calculation pane (WPF): not run here
			IxnotecModel model = IxnotecModel.Create();
			Assert.True(model.loadFromModelPropertyObject(new FireAnalyticalModel((View3D)doc.ActiveView).GetModelPropertyElement()));
			string dir = Path.Combine(Path.GetDirectoryName(doc.PathName), "session");
			Directory.CreateDirectory(dir);
			model.WriteAsFolder(dir);
			var blocks = new Dictionary<string, string>
			{
				["R01-TIME"] = "1 0 10 20 30",
				["R01-VNAME"] = "1 1 1 1 1 \"T\" Temperature\n2 2 1 1 1 \"V\" Visibility",
				["R01-MVALUE-1"] = "101 30 \"time\" Modeling time\n1 350.5 2 \"Tmax\"",
				["R01-OVALUE-1-1-1"] = string.Join("\n", model.Comps.Items.Keys.Select(c => $"{c} 1 {10 * c} {20 * c} {30 * c} {40 * c}")),
			};
			foreach (var b in blocks) File.WriteAllText(Path.Combine(dir, b.Key + ".txt"), b.Value);
			results = IxnotecModel.Create();
			Assert.True(results.ParseFromFolder(dir));
			return app;
		}

		// The handler's constructor makes its animation worker, whose field holds the Calculation pane (WPF): the type does not load under Mono,
		// so the handler is made without it (the methods run here do not use the worker).
		static ResultsDisplayExternalEventHandler Handler() => (ResultsDisplayExternalEventHandler)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ResultsDisplayExternalEventHandler));

		static SpatialFieldManager Display(Document doc) => SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView);

		// Runs an action while a timer drives the modal form of type T (drive returns the result it closes with); other windows are closed.
		internal static List<string> Drive<T>(Action action, Func<T, System.Windows.Forms.DialogResult> drive) where T : System.Windows.Forms.Form
		{
			var shown = new List<string>();
			using (var t = new System.Windows.Forms.Timer { Interval = 100 })
			{
				t.Tick += (s, e) =>
				{
					foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
					{
						shown.Add(f.GetType().Name);
						if (f is T form) form.DialogResult = drive(form); else f.Close();
					}
				};
				t.Start();
				action();
			}
			return shown;
		}

		[Fact]
		public void RefreshResults_BuildsFaceValuesAndAnalysisDisplay()
		{
			UIApplication app = Results(out Document doc, out IxnotecModel results);
			int comp = results.Comps.Items.Keys.Max();
			var creator = new ResultsDataCreator();
			Assert.Equal(0, creator.CreateResultsData(doc, results, 1, 1, 1, 1, (int)ResultsViewType.RVT_OBJECT, -1));
			Assert.Equal(Tuple.Create(10.0, 40.0 * comp), Tuple.Create(creator.MinValue, creator.MaxValue));
			// zone layers of a modeling without column names give no elements
			Assert.Equal(0, new ResultsDataCreator().CreateResultsData(doc, results, 2, 1, 1, 1, (int)ResultsViewType.RVT_LAYERS, -1));
			ElementId face = new ElementId(results.GetLink(comp, LinkObjectType.OBJ_COMP).ObjectId);
			ResultsDisplayItem stored = ServiceProvider.Instance.GetService<ResultsDisplayService>().GetResults(doc.ActiveView.Id);
			ScalarValuePoint point = stored.GetStorage(face).GetScalarValue(1, 1, 1).GetValuePoints().Single();
			Assert.Equal(Enumerable.Repeat(10.0, 10).Concat(new[] { 20.0 }).Select(v => (double?)v * comp), Enumerable.Range(0, 11).Select(i => point.GetValueAtTime(i)));
			// two data sets whose numbers give the same hash are both kept
			var storage = new ValuesStorage();
			var first = new ScalarValueData(1, 1, 1);
			var second = new ScalarValueData(1, 0, 32);
			storage.AddValue(first);
			storage.AddValue(second);
			Assert.Equal(new[] { first, second }, new[] { storage.GetScalarValue(1, 1, 1), storage.GetScalarValue(1, 0, 32) });
			// the display as RefreshResults draws it at slider time 10: the face's value into the view's analysis results
			var calc = new CalculationResults();
			calc.SetName("T-1");
			calc.SetDataType((int)ResultsViewType.RVT_OBJECT);
			calc.SetScalarsMap(new Dictionary<int, List<Tuple<XYZ, double>>> { [face.IntegerValue] = new List<Tuple<XYZ, double>> { Tuple.Create(new XYZ(point.X, point.Y, point.Z), point.GetValueAtTime(10).Value) } });
			var builder = new CalculationResultsBuilder();
			Assert.True(builder.SetView(doc.ActiveView));
			using (var t = new Transaction(doc, "ResultsBuild")) { t.Start(); builder.Clear(); builder.Build(calc, (int)ResultsViewType.RVT_OBJECT); t.Commit(); }
			SpatialFieldManager sfm = Display(doc);
			Assert.True(sfm.ResultsVisibleInView);
			Assert.Contains(sfm.Primitives.Values.SelectMany(p => p.Results.Values), r => r.Item2.Values != null && r.Item2.Values.Any(v => v.Values.Contains(20.0 * comp)));
			// back to the plain model: the display is cleared
			Handler().RegenerateModelView(app);
			Assert.Empty(sfm.Primitives);
		}

		[Fact]
		public void AnimationRecord_FramesFromViewExportMakeGifFileAndModelImage()
		{
			Document doc = TestBuilding.Create();
			string folder = Path.Combine(Path.GetTempPath(), "anim-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			byte[] scale;
			using (var bmp = new System.Drawing.Bitmap(40, 100)) using (var ms = new MemoryStream()) { bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png); scale = ms.ToArray(); }
			for (int i = 0; i < 5; i++)
				typeof(MainCfg).Assembly.GetType("Alviria.Revit.Utils.ImageUtils").GetMethod("ExportViewAsImage", new[] { typeof(Document), typeof(string), typeof(int), typeof(byte[]) }).Invoke(null, new object[] { doc, Path.Combine(folder, i + ".jpg"), 200, scale });
			using (var frame = System.Drawing.Image.FromFile(Path.Combine(folder, "0.jpg")))
				Assert.Equal(200 + 40, frame.Width); // the view with the scale beside it
			var service = ServiceProvider.Instance.GetService<ImagingService>();
			var options = new Alviria.Revit.Imaging.GifCreationOptions { SourceFolder = folder, OutputFilename = "animation.gif", FramesDelay = 200, LoopDelay = 1, IsLooped = true, FrameSkipFrequency = 2, SaveType = Alviria.Revit.Imaging.GifSaveType.AST_AUTO };
			service.MakeGif(options);
			using (var gif = System.Drawing.Image.FromFile(Path.Combine(folder, "animation.gif")))
				Assert.Equal(3, gif.GetFrameCount(System.Drawing.Imaging.FrameDimension.Time)); // frames 0, 2, 4
			byte[] inMemory = service.MakeGifInMemory(options);
			Assert.Equal("GIF89a", System.Text.Encoding.ASCII.GetString(inMemory, 0, 6));
			Assert.Null(service.MakeGifInMemory(new Alviria.Revit.Imaging.GifCreationOptions { SourceFolder = Path.Combine(folder, "none") }));
		}

		[Fact]
		public void SetupAnimationParameters_OkStoresTheChoicesCancelKeepsThem()
		{
			var handler = Handler();
			UIApplication app = TestBuilding.UIApplication(TestBuilding.Create());
			Type type = typeof(MainCfg).Assembly.GetType("Alviria.Revit.Ixnotec.AnimationCfg");
			object instance = type.GetProperty("Instance").GetValue(null);
			Func<(object, object, object)> cfg = () => (type.GetProperty("ImageWidth").GetValue(instance), type.GetProperty("IsLooped").GetValue(instance), type.GetProperty("FramesDelay").GetValue(instance));
			Drive<Alviria.Revit.Dialogs.SetupAnimationDialog>(() => handler.SetupAnimationParameters(app), d => { d.WidthComboBox.SelectedIndex = 3; d.LoopedComboBox.SelectedIndex = 1; d.FrameDelayBox.Value = 250; return System.Windows.Forms.DialogResult.OK; });
			Assert.Equal(((object)400, (object)false, (object)250), cfg());
			Drive<Alviria.Revit.Dialogs.SetupAnimationDialog>(() => handler.SetupAnimationParameters(app), d => { d.WidthComboBox.SelectedIndex = 1; d.FrameDelayBox.Value = 500; return System.Windows.Forms.DialogResult.Cancel; });
			Assert.Equal(((object)400, (object)false, (object)250), cfg());
		}

		// RefreshResults' second layer (a vector view type): drawn after the first layer without clearing it, its schema scaled by the
		// configured coefficient (MainCfg.AdditionalValueCoef).
		[Fact]
		public void RefreshResults_SecondLayerVectorsDrawnBesideTheFirst()
		{
			Results(out Document doc, out IxnotecModel results);
			int comp = results.Comps.Items.Keys.Max();
			Assert.Equal(0, new ResultsDataCreator().CreateResultsData(doc, results, 1, 1, 1, 1, (int)ResultsViewType.RVT_OBJECT, -1));
			ElementId face = new ElementId(results.GetLink(comp, LinkObjectType.OBJ_COMP).ObjectId);
			ScalarValuePoint point = ServiceProvider.Instance.GetService<ResultsDisplayService>().GetResults(doc.ActiveView.Id).GetStorage(face).GetScalarValue(1, 1, 1).GetValuePoints().Single();
			XYZ at = new XYZ(point.X, point.Y, point.Z), vector = new XYZ(1, 2, 0);
			var first = new CalculationResults();
			first.SetName("T-1");
			first.SetDataType((int)ResultsViewType.RVT_OBJECT);
			first.SetScalarsMap(new Dictionary<int, List<Tuple<XYZ, double>>> { [face.IntegerValue] = new List<Tuple<XYZ, double>> { Tuple.Create(at, 5.0) } });
			var second = new CalculationResults();
			second.SetName("V-2");
			second.SetDataType((int)ResultsViewType.RVT_VECTOR_FIELD);
			second.SetVectorsMap(new Dictionary<int, List<Tuple<XYZ, XYZ>>> { [face.IntegerValue] = new List<Tuple<XYZ, XYZ>> { Tuple.Create(at, vector) } });
			var builder = new CalculationResultsBuilder();
			var builder2 = new CalculationResultsBuilder { ScaleCoef = 2.5 };
			Assert.True(builder.SetView(doc.ActiveView) && builder2.SetView(doc.ActiveView));
			using (var t = new Transaction(doc, "ResultsBuild"))
			{
				t.Start();
				builder.Clear();
				builder.Build(first, (int)ResultsViewType.RVT_OBJECT);
				builder2.Build(second, (int)ResultsViewType.RVT_VECTOR_FIELD);
				t.Commit();
			}
			SpatialFieldManager sfm = Display(doc);
			var drawn = sfm.Primitives.Values.SelectMany(p => p.Results).ToList();
			Assert.Contains(drawn, r => r.Value.Item2.Values != null && r.Value.Item2.Values.Any(v => v.Values.Contains(5.0)));
			var vectors = drawn.Where(r => r.Value.Item2.Vectors != null).ToList();
			Assert.NotEmpty(vectors);
			Assert.All(vectors, r => Assert.True(r.Value.Item2.Vectors.All(v => v.Vectors.Single().IsAlmostEqualTo(vector)) && sfm.GetResultSchema(r.Key).Scale == 2.5));
		}

		// Load source model results (4013) wants an analytical 3D view: another view type gets the message, a plain 3D view nothing.
		// On the analytical view it hands the prepared model to the Source data pane (WPF): followed by reading.
		[Fact]
		public void LoadSourceModelResults_WantsAnAnalytical3DView()
		{
			Document doc = TestBuilding.Create();
			UIApplication app = TestBuilding.UIApplication(doc);
			Assert.Empty(Dialogs.Run(() => Handler().LoadSourceModelResults(app)));
			doc.ActiveView = new View(doc, ViewType.FloorPlan);
			string text = (string)typeof(MainCfg).Assembly.GetType("StringConstants").GetField("MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL").GetValue(null);
			Assert.EndsWith(text, Dialogs.Run(() => Handler().LoadSourceModelResults(app)).Single());
		}

		// Execute: without an active document the request stays queued; ids without a method (RefreshResults2, unknown ones) and a step
		// that fails are reported in a message, not thrown to the host; panel requests from no panel and a report request whose work
		// folder holds no report file (name with "report" and .html/.pdf) do nothing.
		[Fact]
		public void Execute_RoutesRequestsAndReportsUnknownIdsAndFailures()
		{
			var handler = Handler();
			var request = new Alviria.Revit.ExternalEvents.Requests.Request();
			typeof(IExternalEventHandlerBase).GetField("_request", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, request);
			UIApplication app = TestBuilding.UIApplication(TestBuilding.Create());
			Func<int, object, List<string>> run = (id, sender) => { request.Make(id, sender); return Dialogs.Run(() => handler.Execute(app)); };
			request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshScale);
			Assert.Empty(Dialogs.Run(() => handler.Execute(new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2024")))));
			Assert.Equal((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshScale, request.Take());
			Assert.All(new[] { (int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults2, 3999, 4016 }, id => Assert.Contains("EUR001:\r\nUnknown request", run(id, null).Single()));
			Assert.Single(run((int)ResultsDisplayExternalEventHandler.RequestIds.DrawMesh, null)); // the Calculation pane is missing here
			foreach (var id in new[] { ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, ResultsDisplayExternalEventHandler.RequestIds.SelectRegion, ResultsDisplayExternalEventHandler.RequestIds.ResetRegionView, ResultsDisplayExternalEventHandler.RequestIds.RefreshScale })
				Assert.Empty(run((int)id, "not a panel"));
			string work = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(work, "out"));
			File.WriteAllText(Path.Combine(work, "report.txt"), "");
			File.WriteAllText(Path.Combine(work, "out", "summary.html"), "");
			CalculationService calculation = ServiceProvider.Instance.GetService<CalculationService>();
			string previous = calculation.GetWorkDirectory();
			calculation.SetWorkDirectory(work);
			try { Assert.Empty(run((int)ResultsDisplayExternalEventHandler.RequestIds.ShowReport, null)); }
			finally { if (previous != null) calculation.SetWorkDirectory(previous); }
		}
	}
}
