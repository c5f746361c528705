/*
 * Runs the pane request handler against a test building whose analytical model comes from the
 * model-creation handler. Send creates the handler by reflection, turns a request name into its
 * RequestIds value, and executes it. Dialogs.Drive meanwhile answers the modal forms the request
 * opens, with the edits and the OK or Cancel each test chooses. Stored then reloads the flat-text
 * model from the model's property element to check what was saved. A Cancel run is paired with an
 * OK run in most tests, so both paths of a request are covered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alviria.Revit.Analysis;
using Alviria.Revit.Dialogs;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.Dialogs;
using Alviria.Revit.Ixnotec.FlatText;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace Alviria.Tests
{
	// Pane requests (DockableManagePaneRequestHandler 0-29) sent as the panes send them (Request.Make, then Execute in the API context),
	// on the building's model made by the Create handler; the modal dialogs are driven from the test side.
	[Collection("WinForms")]
	public class DockablePaneTests
	{
		/// <summary>
		/// throwOnError is true, so a missing type fails the class setup instead of leaving Pane
		/// null.
		/// </summary>
		static readonly Type Pane = typeof(MainCfg).Assembly.GetType("Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler", true);

		static DockablePaneTests()
		{
			// Runs once, before the first test of this class, so the add-in is started before any
			// handler is created.
			TestBuilding.StartAddin();
		}

		/// <summary>
		/// Expected message texts are read from the add-in's own StringConstants fields, so the
		/// assertions follow the add-in's wording.
		/// </summary>
		static string Str(string name) => (string)typeof(MainCfg).Assembly.GetType("StringConstants").GetField(name).GetValue(null);

		// the building and its model made by the Create handler (its active view is the model's view)
		static UIApplication Model(out Document doc, Document into = null)
		{
			// With into given, the existing document is reused: a second model is made in the same
			// document, keeping its path. Only a fresh building gets a new temporary folder, which
			// the tests later use for their input files.
			doc = into ?? TestBuilding.Create();
			if (into == null)
			{
				doc.PathName = Path.Combine(Path.GetTempPath(), "pane-" + Guid.NewGuid().ToString("N"), "building.rvt");
				Directory.CreateDirectory(Path.GetDirectoryName(doc.PathName));
			}
			UIApplication app = TestBuilding.UIApplication(doc);
			var create = new ModelCreationExternalEventHandler();
			create.Request.Make((int)ModelCreationExternalEventHandler.RequestIds.CreateModel);
			// Any message the Create handler shows is closed. The assertion confirms that the
			// active view has become the analytical model.
			Dialogs.Run(() => create.Execute(app));
			Assert.True(AnalyticalModel.IsAnalytical(doc.ActiveView));
			return app;
		}

		/// <summary>
		/// This reads the property element of the active view's model, so after the active view
		/// changes, Stored reads the other model.
		/// </summary>
		static FireAnalyticalPropertyObject Property(Document doc) => new FireAnalyticalModel((View3D)doc.ActiveView).GetModelPropertyElement();

		// the flat-text model stored on the model's property object
		static IxnotecModel Stored(Document doc)
		{
			IxnotecModel m = IxnotecModel.Create();
			// Asserts the load, so a model without stored data fails here rather than in a later
			// comparison.
			Assert.True(m.loadFromModelPropertyObject(Property(doc)));
			return m;
		}

		// the request as a pane raises it: the id, then the handler's Execute in the API context
		static void Send(UIApplication app, string request)
		{
			// A new handler is made for each send, so no pending request carries over between
			// sends.
			var handler = (IExternalEventHandlerBase)Activator.CreateInstance(Pane, true);
			// An unknown request name makes Enum.Parse throw.
			handler.Request.Make((int)Enum.Parse(Pane.GetNestedType("RequestIds"), request));
			handler.Execute(app);
		}

		/// <summary>
		/// GetMethod with a name only finds public methods. The TargetInvocationException is
		/// unwrapped so the test reports the method's own exception.
		/// </summary>
		static void Call(string method, params object[] args)
		{
			try { Pane.GetMethod(method).Invoke(Activator.CreateInstance(Pane, true), args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		[Fact]
		public void EditTitul_OkStoresTheTitulCancelDiscardsTheEdit()
		{
			UIApplication app = Model(out Document doc);
			// Drive returns only the texts of windows other than the driven form, so Empty means
			// the request showed no message.
			Assert.Empty(Dialogs.Drive<TitulEditDialog>(() => Send(app, "EditTitul"), d => { d.TitleBox.Text = "Mall"; d.LangCodeBox.Text = "en"; d.VersionBox.Value = 3; return DialogResult.OK; }));
			// name is a function, so each call reloads the stored model rather than reusing an
			// earlier copy.
			Func<NameTitulItem> name = () => Stored(doc).Titul.Items.Values.OfType<NameTitulItem>().Single();
			Assert.Equal(("Mall", "en"), (name().Title, name().LangCode));
			Assert.Equal(3, Stored(doc).Titul.Items.Values.OfType<VersionTitulItem>().Single().Version);
			// Reopening shows the stored title, and cancelling after editing it leaves the stored
			// title unchanged.
			Dialogs.Drive<TitulEditDialog>(() => Send(app, "EditTitul"), d => { Assert.Equal("Mall", d.TitleBox.Text); d.TitleBox.Text = "Other"; return DialogResult.Cancel; });
			Assert.Equal("Mall", name().Title);
		}

		[Fact]
		public void SetLayout_OkAddsTheStructureRecordCancelAddsNothing()
		{
			UIApplication app = Model(out Document doc);
			// The six box texts are stored in the same order as doubles, as the next assertions
			// check.
			string[] dims = { "0", "10.2", "0", "4", "0", "3" };
			Assert.Empty(Dialogs.Drive<LayoutCreationDialog>(() => Send(app, "SetLayout"), d => { d.NameBox.Text = "Floor 1"; for (int i = 0; i < 6; i++) d.DimensionBoxes[i].Text = dims[i]; return DialogResult.OK; }));
			var stored = Stored(doc).Layout.Items.Single();
			LayoutItem item = stored.Value;
			// The first layout record takes key 1 and element number 1. The next open proposes
			// number 2.
			Assert.Equal((1, 1, "Floor 1", LayoutElementType.FT_LET_FLOOR), (stored.Key, item.ElementNumber, item.Name, item.ElementType));
			Assert.Equal(new List<double> { 0, 10.2, 0, 4, 0, 3 }, item.DefinitionParams);
			// cancel adds nothing (the dialog's refusal of a missing value keeps it open from its FormClosing: that nested message loop spins under Mono, read only)
			Dialogs.Drive<LayoutCreationDialog>(() => Send(app, "SetLayout"), d => { Assert.Equal(2, d.NumberBox.Value); d.NameBox.Text = "Floor 2"; return DialogResult.Cancel; });
			Assert.Single(Stored(doc).Layout.Items);
		}

		[Fact]
		public void EditDescription_PagesBecomeTheModelDocuments()
		{
			UIApplication app = Model(out Document doc);
			// before counts the documents Create already made, so the test does not depend on that
			// number.
			int number = 0, before = Stored(doc).Docs.Count;
			// The page number is assigned by the dialog and read back here. That number keys both
			// the stored document and its DocSet entry.
			Dialogs.Drive<DescriptionEditDialog>(() => Send(app, "EditPyrotextModelDescription"), d => { var p = d.CreatePage(null, "Two floors, one stair"); p.Name = "General"; p.Tag = 7; number = p.Number; return DialogResult.OK; });
			IxnotecModel m = Stored(doc);
			Assert.Equal(before + 1, m.Docs.Count);
			Assert.Equal("Two floors, one stair", m.Docs.Single(x => x.Number == number).Content);
			Assert.Equal(("General", 7), (m.DocSet.Items[number].Name, m.DocSet.Items[number].Tag));
			// shown again as a page; cancel keeps the documents
			Dialogs.Drive<DescriptionEditDialog>(() => Send(app, "EditPyrotextModelDescription"), d => { Assert.Equal("General", d.GetTabPages().Single(p => p.Number == number).Name); d.Pages.TabPages.Clear(); return DialogResult.Cancel; });
			// Clearing the pages and cancelling leaves the stored documents as they were.
			Assert.Equal(before + 1, Stored(doc).Docs.Count);
		}

		[Fact]
		public void EditTags_ThePageIsParsedIntoTheTagList()
		{
			UIApplication app = Model(out Document doc);
			// Each line gives the tag key first, then numbers, then a quoted name. Traced: "1 5 7
			// "Floor"" yields tag 1 with params 5, 7 and the name Floor, and the second line
			// yields tag 2 named Exit.
			Dialogs.Drive<DescriptionEditDialog>(() => Send(app, "EditTags"), d => { d.GetTabPages().Single().Content = "1 5 7 \"Floor\"\r\n2 1 \"Exit\""; return DialogResult.OK; });
			var tags = Stored(doc).Tags.Items;
			Assert.Equal(new List<double> { 5, 7 }, tags[1].Params);
			Assert.Equal(("Floor", "Exit"), (tags[1].Name, tags[2].Name));
			// Reopening shows the stored tags as text again.
			Dialogs.Drive<DescriptionEditDialog>(() => Send(app, "EditTags"), d => { Assert.Contains("\"Exit\"", d.GetTabPages().Single().Content); return DialogResult.Cancel; });
		}

		[Fact]
		public void ImportMacro_OkReplacesTheMacrosCancelKeepsThem()
		{
			UIApplication app = Model(out Document doc);
			// The private click handlers are invoked directly with a null sender rather than
			// through the buttons.
			void Click(MacroEditDialog d, string button) => typeof(MacroEditDialog).GetMethod(button + "_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { null, EventArgs.Empty });
			Dialogs.Drive<MacroEditDialog>(() => Send(app, "ImportMacro"), d => { Click(d, "buttonAddMacro"); return DialogResult.OK; });
			TMacroItem macro = Stored(doc).Macro.Items.Values.Single();
			Assert.Equal((1, "$%testMacro%", "123454321"), (macro.Number, macro.VariableName, macro.VariableValue));
			// The dialog lists the stored macro. Removing it and cancelling leaves it stored.
			Dialogs.Drive<MacroEditDialog>(() => Send(app, "ImportMacro"), d => { Assert.Single(d.GetMacros()); Click(d, "buttonRemoveMacro"); return DialogResult.Cancel; });
			Assert.Single(Stored(doc).Macro.Items);
		}

		[Fact]
		public void CopyStructure_MacrosDocumentsAndTemplatesComeFromTheChosenModel()
		{
			UIApplication app = Model(out Document doc);
			View3D source = (View3D)doc.ActiveView;
			IxnotecModel m = Stored(doc);
			// A macro, a document and a template numbered 15 are added to the first model and
			// saved, as the data the copy must bring over.
			TMacroItem h = TMacroItem.Create("$%h%", "3.5");
			h.Number = 1;
			m.Macro.Items.Add(1, h);
			m.Docs.Add(DocScheldue.Create(1, "Source text", m));
			TemplateScheldue template = TemplateScheldue.Create("1 0 \"Title\"", m);
			template.Number = 15;
			m.Templates.Add(template);
			m.saveToModelPropertyObject(Property(doc));
			// The active view is switched to the building's other 3D view, and a second model is
			// created in the same document from it.
			doc.ActiveView = TestBuilding.View(doc);
			Model(out doc, doc);
			Assert.NotEqual(source.Id, doc.ActiveView.Id);
			// The copy dialog names the source model's view. OK copies its macro, document and
			// template into the active model.
			Dialogs.Drive<PyrotextCopyDataDialog>(() => Send(app, "CopyPyrotextModelStructure"), d => { Assert.Equal(source.Title, d.DataSourceViewTitle); return DialogResult.OK; });
			IxnotecModel copied = Stored(doc);
			Assert.Equal("3.5", copied.Macro.Items[1].VariableValue);
			Assert.Equal("Source text", copied.Docs.Single(x => x.Number == 1).Content);
			Assert.Equal("1 0 \"Title\"", copied.Templates.Single(x => x.Number == 15).Content);
		}

		[Fact]
		public void EvacuationParameters_ReportShowsTheModelCounts()
		{
			UIApplication app = Model(out Document doc);
			// Create makes two compartments on this building.
			Assert.Equal(2, Stored(doc).Comps.Items.Count);
			string text = null;
			Dialogs.Drive<ModelParametersBrowserDialog>(() => Send(app, "CalculateModelEvacuationParameters"), d => { text = d.ParametersText; return DialogResult.OK; });
			Assert.Contains("Project: " + doc.Title, text);
			Assert.Contains("View: " + doc.ActiveView.Title, text);
			Assert.Contains("Levels - 1\r\nScenarios - 0\r\nPedestrian groups - 0", text); // no evacuation cases
			Assert.Contains("Total     40     40\r\nLevel 0     40     40", text); // the created level group: the rooms' floors, 5 x 4 m each
		}

		[Fact]
		public void SelectTypeTextFile_ReplacesTheTypeTextAndStoresItsBlocks()
		{
			UIApplication app = Model(out Document doc);
			// saved holds the configured type text, and the finally block restores it so other
			// tests see the original even if an assertion fails.
			string file = Path.Combine(Path.GetDirectoryName(doc.PathName), "types.txt"), text = "@X-TYPES\r\n1 2 \"Office\"\r\n", saved = MainCfg.Instance.TypeText;
			File.WriteAllText(file, text);
			try
			{
				// With T as Form, every modal form other than a common dialog is cancelled once by
				// drive and not recorded. Only the file dialog receives the file.
				Dialogs.Drive<Form>(() => Send(app, "SelectTypeTextFile"), d => DialogResult.Cancel, file);
				Assert.Equal(text, MainCfg.Instance.TypeText);
				// The file's type block is stored among the model's undefined schedules.
				Assert.Contains(Stored(doc).UndefinedScheldues, s => s.AsString().Contains("\"Office\""));
				MainCfg.Instance.TypeText = saved;
				// With no file given, the file dialog is cancelled and the type text stays as
				// restored.
				Dialogs.Drive<Form>(() => Send(app, "SelectTypeTextFile"), d => DialogResult.Cancel);
				Assert.Equal(saved, MainCfg.Instance.TypeText);
			}
			finally { MainCfg.Instance.TypeText = saved; }
		}

		[Fact]
		public void ImportTemplate_TheFileBecomesTheNextTemplate()
		{
			UIApplication app = Model(out Document doc);
			string file = Path.Combine(Path.GetDirectoryName(doc.PathName), "template.txt");
			File.WriteAllText(file, "1 0 \"Title\"");
			int before = Stored(doc).Templates.Count;
			// The method is called directly with a freshly loaded model. Its result is checked by
			// reloading from the property element.
			Dialogs.Drive<Form>(() => Call("ImportTemplateToPyrotext", app, Stored(doc)), d => DialogResult.Cancel, file);
			TemplateScheldue t = Stored(doc).Templates.Last();
			// The new template is numbered one past the earlier count. Starting from 0 templates,
			// for example, the count and the number both become 1.
			Assert.Equal((before + 1, before + 1, "1 0 \"Title\""), (Stored(doc).Templates.Count, t.Number, t.Content));
		}

		[Fact]
		public void ImportImage_TheFileJoinsTheChosenImageSetOnceItsNumberIsTaken()
		{
			UIApplication app = Model(out Document doc);
			string file = Path.Combine(Path.GetDirectoryName(doc.PathName), "plan.png");
			using (var bmp = new System.Drawing.Bitmap(8, 8)) bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
			int type = -1, number = 0;
			// The dialog proposes the file name without its extension. The save type and number it
			// shows are kept to check the stored image.
			Dialogs.Drive<ImageAppendingDialog>(() => Send(app, "ImportImageToPyrotextModel"), d => { type = d.GetSaveType(); number = d.GetImageNumber(); Assert.Equal("plan", d.GetName()); return DialogResult.OK; }, file);
			IxnotecModel m = Stored(doc);
			AImgScheldue image = m.AImages.Single();
			Assert.Equal((AImgFormat.PNG, number, type), (image.Format, image.Number, image.DataType));
			Assert.Equal(File.ReadAllBytes(file), image.Content);
			Assert.Equal("plan", m.GetImageSetByDataType(type).Items[number].Name);
			// the same number again: the question is answered Cancel, nothing is added
			List<string> shown = Dialogs.Drive<ImageAppendingDialog>(() => Send(app, "ImportImageToPyrotextModel"), d =>
			{
				((NumericUpDown)typeof(ImageAppendingDialog).GetField("numericUpDownImageNumber", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).Value = number;
				return DialogResult.OK;
			}, file);
			// The recorded question text shows the duplicate was detected. The single stored image
			// shows nothing was added.
			Assert.Contains(shown, s => s.Contains(Str("MESSAGES_IMAGE_WITH_SAME_NUMBER_ALREADY_EXISTS")));
			Assert.Single(Stored(doc).AImages);
		}

		[Fact]
		public void ImportGeometry_TheChosenFlatTextFileBecomesAModel()
		{
			// A source model is exported as one flat-text file into its own folder. A separate
			// Target document then imports that file through the file dialog.
			Model(out Document source);
			var exporter = new FlatTextExporter(source, (View3D)source.ActiveView);
			exporter.SetOutputDir(Path.GetDirectoryName(source.PathName));
			exporter.ExportAsMonolithFile(Stored(source));
			Document doc = TestBuilding.Create("Target");
			UIApplication app = TestBuilding.UIApplication(doc);
			Dialogs.Drive<Form>(() => Send(app, "ImportGeometry"), d => DialogResult.Cancel, Path.Combine(exporter.GetOutputDir(), exporter.GetOutputFilename()));
			// The import leaves the target's active view analytical, with as many compartments as
			// the source.
			Assert.True(AnalyticalModel.IsAnalytical(doc.ActiveView));
			Assert.Equal(Stored(source).Comps.Items.Count, Stored(doc).Comps.Items.Count);
		}

		[Fact]
		public void Requests_OnAPlainViewOrWithoutADocument_ChangeNothing()
		{
			// Without the Create handler, the active view is a plain view and not an analytical
			// model.
			Document doc = TestBuilding.Create();
			UIApplication app = TestBuilding.UIApplication(doc);
			// Each request shows exactly one message, the not-analytical one. Substring drops the
			// "title: " prefix that Dialogs records.
			foreach (string r in new[] { "EditTitul", "SetLayout", "EditTags", "ImportMacro", "EditPyrotextModelDescription", "CopyPyrotextModelStructure" })
				Assert.Equal(new[] { Str("MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL") }, Dialogs.Run(() => Send(app, r)).Select(s => s.Substring(s.IndexOf(": ") + 2)));
			// The evacuation-parameters request shows nothing on a plain view.
			Assert.Empty(Dialogs.Run(() => Send(app, "CalculateModelEvacuationParameters")));
			// no document: the request stays pending
			var handler = (IExternalEventHandlerBase)Activator.CreateInstance(Pane, true);
			// An application created without a document runs the handler. Take then returns the
			// same id, so the request was not consumed.
			handler.Request.Make(28);
			handler.Execute(new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2024")));
			Assert.Equal(28, handler.Request.Take());
		}
	}
}
