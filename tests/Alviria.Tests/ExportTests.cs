/*
 * Tests the export handler's requests and the Export command by reading back the files each export
 * writes. Model saves a building in a fresh temporary folder, runs the Create handler, and sets
 * SessionManager's private current session to the newest session of the model's LKID. This is
 * needed because the session-based exports write into that session's Directory. Export runs one
 * request through a new ExportExternalEventHandler under Dialogs.Run, which answers a folder
 * picker with the given folder and returns the texts of other modal windows. Dispose closes the
 * session after each test, so the next test's Model selects a fresh one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Alviria.Revit.Analysis;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Sessions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Xunit;
using ZenveRix.IxnotecPlugin.Commands;
using Ids = Alviria.Revit.ExternalEvents.Handlers.ExportExternalEventHandler.RequestIds;

namespace Alviria.Tests
{
	// The exports as the Properties pane and the Export command raise them (requests 1000-1006), on a model made by the Create handler.
	[Collection("WinForms")]
	public class ExportTests : IDisposable
	{
		static ExportTests()
		{
			TestBuilding.StartAddin();
		}

		/// <summary>
		/// xUnit creates and disposes an instance per test, so the session is closed after every
		/// test.
		/// </summary>
		public void Dispose() => SessionManager.Instance.CloseSession();

		/// <summary>
		/// A GUID name gives each call its own empty folder.
		/// </summary>
		static string NewDir() { string d = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(d); return d; }
		static string Msg(string name) => (string)typeof(MainCfg).Assembly.GetType("StringConstants").GetField(name).GetValue(null);

		// The building saved in a fresh folder and its model made by the Create handler (5000). Its last step opens the session
		// and names it in the Calculation pane (WPF, not made under Mono): the test selects that session as the pane would.
		static UIApplication Model(out Document doc, out IxnotecModel stored)
		{
			doc = TestBuilding.Create();
			doc.PathName = Path.Combine(NewDir(), "building.rvt");
			UIApplication app = TestBuilding.UIApplication(doc);
			var create = new ModelCreationExternalEventHandler();
			create.Request.Make((int)ModelCreationExternalEventHandler.RequestIds.CreateModel);
			Dialogs.Run(() => create.Execute(app));
			Assert.True(AnalyticalModel.IsAnalytical(doc.ActiveView));
			stored = Stored(doc);
			// The highest session id of the model's LKID is taken as the session Create opened
			// last.
			Session session = SessionManager.Instance.GetSession(stored.LKID, SessionManager.Instance.GetSessionIds(stored.LKID).Max());
			// The non-public field is set by reflection, standing in for the selection the pane
			// would make.
			typeof(SessionManager).GetField("currentSession_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionManager.Instance, session);
			return app;
		}

		static FireAnalyticalModel Analytical(Document doc) => new FireAnalyticalModel((View3D)doc.ActiveView);
		static IxnotecModel Stored(Document doc)
		{
			IxnotecModel m = IxnotecModel.Create();
			Assert.True(m.loadFromModelPropertyObject(Analytical(doc).GetModelPropertyElement()));
			return m;
		}

		static List<string> Export(UIApplication app, Ids id, string folder = null)
		{
			var handler = new ExportExternalEventHandler();
			handler.Request.Make((int)id, null);
			return Dialogs.Run(() => handler.Execute(app), folder);
		}

		/// <summary>
		/// Reads the current session each time, so it follows CloseSession and the session that
		/// Model selects.
		/// </summary>
		static string Session => SessionManager.Instance.CurrentSession.Directory;
		/// <summary>
		/// Gives the expected export name once an export has run. ModelNumber minus one is the
		/// number of that export. For example, LKID K, ModelNumber 5 and view id 123 give
		/// "K#1=A4-Model-123.txt".
		/// </summary>
		static string ModelName(Document doc, IxnotecModel m, string ext = "") => $"{m.LKID}#1=A{FlatTextExporter.ModelNumber - 1}-Model-{doc.ActiveView.Id.IntegerValue}{ext}";

		[Fact]
		public void File_WritesTheModelIntoTheSessionFolder()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			// Empty means the export showed no message.
			Assert.Empty(Export(app, Ids.ExportAsFile));
			string file = Directory.GetFiles(Session, "*.txt").Single();
			Assert.Equal(ModelName(doc, stored, ".txt"), Path.GetFileName(file));
			IxnotecModel read = IxnotecModel.Create();
			Assert.True(read.Parse(File.ReadAllText(file)));
			Assert.Equal(2, read.Comps.Items.Count);
			Assert.Single(read.Passes.Items);  // the building's door
			Assert.Single(read.VentsV.Items);  // and window
			// the same text as a string and as bytes
			var exporter = new FlatTextExporter(doc, doc.ActiveView);
			// The same exporter yields identical text as a string and as UTF-8 bytes, matching the
			// written file.
			Assert.Equal(File.ReadAllText(file), exporter.ExportAsString(read));
			Assert.Equal(File.ReadAllText(file), Encoding.UTF8.GetString(exporter.ExportAsBytes(read)));
		}

		[Fact]
		public void Folder_WritesBlockFilesAndTheModelsSavedImage()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			// a picture the user saved in the model: image set item 1 (user data) and its content
			byte[] png = { 137, 80, 78, 71, 1, 2, 3 };
			// Item 1 in the user image set plus its content are saved into the model, so the
			// folder export has a picture to write.
			ImgSetItem item = ImgSetItem.Create();
			item.Number = 1;
			stored.AImageSet.Items.Add(1, item);
			stored.AImages.Add(AImgScheldue.Create(AImgFormat.PNG, png, stored));
			stored.saveToModelPropertyObject(Analytical(doc).GetModelPropertyElement());

			// the Export command raises 1001; the host runs the event at once
			Assert.True(new ExportCommandAvail().IsCommandAvailable(app, new CategorySet()));
			// The host application is set so the raised event runs at once. It is cleared in
			// finally so later tests do not run events directly.
			ExternalEvent.CurrentApplication = app;
			string message = "";
			try { Assert.Empty(Dialogs.Run(() => Assert.Equal(Result.Succeeded, new ExportCommand().Execute(new ExternalCommandData(app), ref message, new ElementSet())))); }
			finally { ExternalEvent.CurrentApplication = null; }
			// The folder export writes into a folder named like the model, without an extension.
			// The assertion message lists the files present if A-COMP.txt is missing.
			string folder = Path.Combine(Session, ModelName(doc, stored));
			Assert.True(File.Exists(Path.Combine(folder, "A-COMP.txt")), string.Join(", ", Directory.GetFiles(folder).Select(Path.GetFileName)));
			IxnotecModel read = IxnotecModel.Create();
			Assert.True(read.ParseFromFolder(folder));
			Assert.Equal(2, read.Comps.Items.Count);
			// The saved image is written byte for byte as A-IMG-1-PNG.png.
			Assert.Equal(png, File.ReadAllBytes(Path.Combine(folder, "A-IMG-1-PNG.png")));
		}

		// 1002 has no export of its own; without a session, or in a 3D view that is no model, nothing is written; the other
		// views and family documents are refused with a message
		[Fact]
		public void ZipAndGuards()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			// the not-implemented message is a WPF MessageBox (read): under Mono it ends in the handler's catch, one message
			Assert.Single(Export(app, Ids.ExportAsZipFolder));
			// The zip request writes nothing into the session folder.
			Assert.Empty(Directory.GetFileSystemEntries(Session));

			// The folder path is kept before closing, because Session can no longer name it
			// afterwards.
			string session = Session;
			SessionManager.Instance.CloseSession();
			// Without a session, the file export shows nothing; the later check of the kept folder
			// shows it also writes nothing.
			Assert.Empty(Export(app, Ids.ExportAsFile));
			View3D model = (View3D)doc.ActiveView;
			doc.ActiveView = TestBuilding.View(doc);
			// On the building's other 3D view the export also stays silent, and the kept session
			// folder is still empty.
			Assert.Empty(Export(app, Ids.ExportAsFile));
			Assert.Empty(Directory.GetFileSystemEntries(session));

			// On a floor plan, each of the four exports shows exactly one message, the
			// not-analytical one.
			doc.ActiveView = new View(doc, ViewType.FloorPlan);
			string notAnalytical = Msg("MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL");
			foreach (Ids id in new[] { Ids.ExportAsFile, Ids.ExportAsBimml, Ids.ExportAsGltf, Ids.ExportAsPDF3d })
				Assert.Contains(notAnalytical, Assert.Single(Export(app, id)));
			doc.ActiveView = model;
			// In a family document, every request except the two folder exports shows exactly one
			// message, the family one.
			doc.IsFamilyDocument = true;
			foreach (Ids id in Enum.GetValues(typeof(Ids)).Cast<Ids>().Where(i => i != Ids.ExportAsZipFolder && i != Ids.ExportResultsAsFolder))
				Assert.Contains(Msg("MSG_ACTIVE_DOCUMENT_IS_A_FAMILY"), Assert.Single(Export(app, id)));
		}

		[Fact]
		public void ResultsFolder_WritesTheLoadedResults()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			// The stored model's binary string is placed as LoadedResults, so the results export
			// has data. It is written to the session's Results folder and parsed back.
			Analytical(doc).SetStringProperty("LoadedResults", stored.ToBinaryString());
			Assert.Empty(Export(app, Ids.ExportResultsAsFolder));
			IxnotecModel read = IxnotecModel.Create();
			Assert.True(read.ParseFromFolder(Path.Combine(Session, "Results")));
			Assert.Equal(2, read.Comps.Items.Count);
		}

		[Fact]
		public void Bimml_WritesTheModelsObjectsIntoThePickedFolder()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			string dir = NewDir();
			// The only recorded window is the folder picker. The file takes the view's name with a
			// .bimml extension.
			Assert.Equal(new[] { "folder: " + dir }, Export(app, Ids.ExportAsBimml, dir));
			XDocument x = XDocument.Load(Path.Combine(dir, doc.ActiveView.Name + ".bimml"));
			FireAnalyticalModel model = Analytical(doc);
			// The XML has one level element for each analytical level and one object element for
			// each model element.
			Assert.Equal(model.GetAnalyticalLevelsMap().Count, x.Descendants("level").Count());
			Assert.Equal(model.GetElements().Count, x.Descendants("object").Count());
			XElement room = x.Descendants("object").First(o => (string)o.Attribute("category") == "AOT_Room");
			Assert.NotEmpty(room.Elements("face").Elements("triangle"));
			Assert.Contains(room.Elements("property"), p => (string)p.Attribute("name") == "ObjectType" && (string)p.Attribute("value") == "1");
			// The stair group lists its two members.
			Assert.Equal(2, x.Descendants("group").Single(g => (string)g.Attribute("type") == "AG_Stairs").Elements("member").Count());
			// With no folder, the picker is cancelled. Skip(1) drops its record and checks that
			// nothing else was shown.
			Assert.Empty(Export(app, Ids.ExportAsBimml).Skip(1));   // cancelled: nothing more
		}

		[Fact]
		public void Gltf_WritesTheViewsGeometry()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			string dir = NewDir();
			Export(app, Ids.ExportAsGltf, dir);
			var root = SharpGLTF.Schema2.ModelRoot.Load(Path.Combine(dir, doc.ActiveView.Name + ".gltf"));
			Assert.Contains(root.LogicalMeshes, m => m.Name == "(1) Room");
			// metres, Y up: the rooms span 0..10.2 m in x, the ceilings lie at 3 m
			var points = root.LogicalMeshes.SelectMany(m => m.Primitives).SelectMany(p => p.GetVertexAccessor("POSITION").AsVector3Array()).ToList();
			Assert.Equal(10.2, points.Max(p => p.X), 3);
			Assert.Equal(3.0, points.Max(p => p.Y), 3);
		}

		[Fact]
		public void Pdf3d_WritesThePdfWithTheU3dAndTheModel()
		{
			UIApplication app = Model(out Document doc, out IxnotecModel stored);
			string dir = NewDir();
			Assert.Equal(new[] { "folder: " + dir }, Export(app, Ids.ExportAsPDF3d, dir));
			// The model text file is written beside the PDF and U3D of the same base name.
			string model = Directory.GetFiles(dir, "*.txt").Single();
			// ISO-8859-1 maps each byte to one character, so the binary PDF can be searched as
			// text.
			string pdf = File.ReadAllText(Path.ChangeExtension(model, ".pdf"), Encoding.GetEncoding("ISO-8859-1"));
			Assert.StartsWith("%PDF", pdf);
			Assert.Contains("/EmbeddedFiles", pdf);
			Assert.Contains(Path.GetFileName(Path.ChangeExtension(model, ".u3d")), pdf);
			// the first page shows the U3D as a 3D annotation over the message
			var page = PdfSharp.Pdf.IO.PdfReader.Open(Path.ChangeExtension(model, ".pdf"), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).Pages[0];
			// The first annotation of the first page is resolved from its indirect reference.
			var annotation = (PdfSharp.Pdf.PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)page.Elements.GetArray("/Annots").Elements[0]).Value;
			Assert.Equal("/3D", annotation.Elements.GetName("/Subtype"));
			var u3d = annotation.Elements.GetDictionary("/3DD");
			Assert.Equal("/U3D", u3d.Elements.GetName("/Subtype"));
			// The embedded 3D stream holds exactly the bytes of the written U3D file.
			Assert.Equal(File.ReadAllBytes(Path.ChangeExtension(model, ".u3d")), u3d.Stream.UnfilteredValue);
			Assert.True(annotation.Elements.GetRectangle("/Rect").Height > 300);
		}

		// the host's export in the flat-text format: one document group for each room's shapes and for each group of kind 2
		[Fact]
		public void OnDocumentExporting_GroupsEachRoomAndEachKind2Group()
		{
			Model(out Document doc, out IxnotecModel stored);
			// Create makes one group whose type has kind 2, and its name is expected among the
			// exported groups.
			string stair = stored.Groups.Items.Values.Single(g => stored.GroupTypes.Items[g.GroupType].Kind == 2).Name;  // Create's own kind-2 group: the stair's
			GroupTypeItem kind2 = GroupTypeItem.Create(0, 2, 0), kind1 = GroupTypeItem.Create(0, 1, 0);
			kind2.Number = 7; kind1.Number = 8;
			kind2.ObjectTypes.Add(LinkObjectType.LOT_COMP); kind1.ObjectTypes.Add(LinkObjectType.LOT_COMP);
			stored.GroupTypes.Items.Add(7, kind2); stored.GroupTypes.Items.Add(8, kind1);
			GroupItem flat = GroupItem.Create(7), other = GroupItem.Create(8);
			flat.Number = 11; flat.Name = "Flat"; other.Number = 12; other.Name = "Other";
			foreach (Comp comp in stored.Comps.Items.Values) { flat.AddMember(comp); other.AddMember(comp); }
			flat.Objects[LinkObjectType.LOT_COMP].Add(99);   // no such object: left out
			stored.Groups.Items.Add(11, flat); stored.Groups.Items.Add(12, other);
			// Group 11 (kind 2) and group 12 (kind 1) both hold every compartment. The model is
			// saved so the exporting handler reads them.
			stored.saveToModelPropertyObject(Analytical(doc).GetModelPropertyElement());

			List<Group> Groups() => new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().ToList();
			var plugin = new ZenveRix.Ixnotec.Plugin_Ixnotec();
			// The first call uses an unknown format and creates no groups. The flat-text call
			// groups each room, Flat and the stair group, but not the kind-1 group Other.
			plugin.OnDocumentExporting(null, new FileExportingEventArgs(doc, "x", ImportExportFileFormat.Unknown));
			Assert.Empty(Groups());
			plugin.OnDocumentExporting(null, new FileExportingEventArgs(doc, "x", ImportExportFileFormat.FlatText));
			Assert.Equal(new[] { "(1) Room", "(2) Room", "Flat", stair }, Groups().Select(g => g.Name).OrderBy(n => n));
			Group group = Groups().Single(g => g.Name == "Flat");
			// Flat holds two shapes, one for each compartment. Its unknown member 99 adds nothing.
			Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).ToElements().Count(e => e.GroupId == group.Id));
		}
	}
}
