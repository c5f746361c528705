/*
 * Checks that the flat-text model reads and writes its blocks. It parses the sample data file,
 * writes it back as one string and as a folder of files, and checks that each block lands in its
 * schedule. It also covers the result lookups, loading and validating static type data, and
 * building the model from the test building into Revit shapes and a stored copy. The static
 * constructor sets up configuration and the mapping service once for all tests. Blocks turns text
 * into a form that can be compared, and Load is the usual way to create and parse a model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Autodesk.Revit.DB;
using Xunit;

namespace Alviria.Tests
{
	// The flat-text model: its blocks, schedules and rows, and the model built from the small building.
	public class FlatTextModelTests
	{
		/// <summary>
		/// The sample model sits in a Data folder next to the test assembly, so it resolves the
		/// same way wherever the tests run.
		/// </summary>
		static readonly string DataFile = Path.Combine(Path.GetDirectoryName(typeof(FlatTextModelTests).Assembly.Location), "Data", "flat_model.txt");

		static FlatTextModelTests()
		{
			Configuration.Init(Path.Combine(Path.GetDirectoryName(typeof(Configuration).Assembly.Location), "cfg.txt"));
			// The mapping service is registered only when none is registered yet.
			if (ServiceProvider.Instance.GetService<MappingService>() == null) ServiceProvider.Instance.AddService(new MappingService());
		}

		// block header -> its non-empty, trimmed rows
		static Dictionary<string, string> Blocks(string text)
		{
			// Maps each '@' header to its rows, so comparisons ignore line endings, indentation
			// and blank lines. For example, "@A\r\n 1 2\r\n\r\n@B" gives {"@A": "1 2\n", "@B":
			// ""}. A header seen twice restarts its rows. The text must open with a header,
			// because a row before any header would use a null key.
			var r = new Dictionary<string, string>(); string key = null;
			foreach (string l in text.Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0))
				if (l.StartsWith("@")) r[key = l] = ""; else r[key] += l + "\n";
			return r;
		}

		static IxnotecModel Load(string text) { var m = IxnotecModel.Create(); m.Parse(text); return m; }

		/// <summary>
		/// The "N" format gives a folder name with no hyphens; every caller deletes the folder in a
		/// finally block.
		/// </summary>
		static string TempDir() { string d = Path.Combine(Path.GetTempPath(), "ft-" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(d); return d; }

		[Fact]
		public void EveryBlock_ParsesAndWritesBack_AsTextAndAsFolder()
		{
			string text = File.ReadAllText(DataFile);
			IxnotecModel model = Load(text);
			var expected = Blocks(text);
			Assert.Equal(expected, Blocks(model.AsString()));
			string dir = TempDir();
			try
			{
				model.WriteAsFolder(dir);
				// Writing as a folder gives one .txt file per block, so the file count equals the
				// block count.
				Assert.Equal(expected.Count, Directory.GetFiles(dir, "*.txt").Length);
				var fromFolder = IxnotecModel.Create();
				Assert.True(fromFolder.ParseFromFolder(dir));
				Assert.Equal(expected, Blocks(fromFolder.AsString()));
			}
			finally { Directory.Delete(dir, true); }
		}

		[Fact]
		public void Blocks_GoToTheirSchedules()
		{
			IxnotecModel m = Load(File.ReadAllText(DataFile));
			Assert.Contains("LKID: 4f2a9c0d7e1b", m.Info.Description);
			Assert.Single(m.Reports.Items);                  // @P-REPORT is a report, not a tag
			Assert.Single(m.Tags.Items);
			Assert.Equal(2, m.Tenants.Items.Count);           // two tenants of one type
			Assert.Single(m.Groups.Items);
			// Items are keyed by row number, not by position: Layout has two items, one of which
			// has number 2.
			Assert.Equal(new List<double> { 0, 1, 3, 1 }, m.VolumeTypes.Items[1].Params);
			Assert.Equal(2, m.Layout.Items.Count);
			Assert.Equal(LayoutElementType.FT_LET_FUNCTIONAL_PART, m.Layout.Items[2].ElementType);
			Assert.Equal(1, m.References.Items[1].TimePeriod);
			// Empty undefined schedules are filtered out, so only blocks that hold rows are
			// counted.
			Assert.Equal(new[] { "@A-GTEN" }, m.UndefinedScheldues.Where(u => !u.IsEmpty()).Select(u => u.Name));
			Assert.Equal(2, m.ObstDatas.Items.Count);
			Assert.Equal(2, m.NLinks[0].Items.Count);
			Assert.Equal(0.5, m.MFDatas.Single().Items[1].Params[0]);
		}

		[Fact]
		public void ResultLookups_AnswerOnResultBlocks()
		{
			IxnotecModel m = Load(File.ReadAllText(DataFile));
			Assert.Equal(120, m.GetModelingTime(1, 1));
			Assert.Equal(60, m.GetModelingTime(1, 2));        // no @R01-MVALUE-2: the default
			Assert.Equal(new List<double> { 0, 1, 2 }, m.GetTimeRow(1, 1).Moments);
			Assert.Null(m.GetTimeRow(2, 1));
			// Compared to six decimal places, because the step is found by following the chain of
			// numbers shown.
			Assert.Equal(0.3, m.GetDTimeStep(1), 6);            // @Q-SIM 1 -> @A-DSOLV 1 -> @A-DTIME 1
			Assert.Equal(1.0, m.GetDTimeStep(2));
			Assert.Equal(new List<double> { 20.5, 21 }, m.GetOValueScheldue(1, 1, 1, 10).Items.Values.Single().Values);
			Assert.NotNull(m.GetPValueScheldue(1, 1, 10));
			Assert.Null(m.GetPValueScheldue(1, 2, 10));
			Assert.Equal(2, m.GetSValueScheldue(1, 1, 1, 10, 2).Items.Count);
			Assert.NotNull(m.GetMValueScheldue(1, 1));
			Assert.NotNull(m.GetPLinkScheldue(1, 1));
			Assert.NotNull(m.GetVNameScheldue(1).Get(10));
			// result blocks made in code carry their '@' header
			Assert.Equal("@R02-OVALUE-3-1-8100", OValueScheldue.Create(2, 1, 3, 8100, m).Name);
			Assert.Equal("@R01-PVALUE-1-10", PValueScheldue.Create(1, 1, 10, m).Name);
			Assert.Equal("@R01-SVALUE-1-1-10-2", SValueScheldue.Create(1, 1, 1, 10, 2, m).Name);
		}

		[Fact]
		public void StaticData_IsFilteredAndChecked()
		{
			string dir = TempDir();
			// The exclusion list is shared configuration, so the finally block removes the added
			// name to keep it out of other tests.
			var excluded = Alviria.Revit.Pyrotext.MainCfg.Instance.ExcludedTypeData;
			try
			{
				string file = Path.Combine(dir, "type.txt");
				File.WriteAllText(file, "@A-TSPAN\r\n1 600\r\n@A-GTEN\r\n1 105 2\r\n@A-XTRA\r\n1 2\r\n");
				// The name is added in lower case but is expected to drop the upper-case @A-XTRA
				// block, so exclusion must not depend on case.
				excluded.AddExludingName("@a-xtra");
				IxnotecModel m = Load("@A-REF\r\n1 0 1 1 10 0 0 0 1 5 1\r\n");
				// A missing file gives false rather than an exception.
				Assert.False(m.LoadStaticData(Path.Combine(dir, "none.txt")));
				Assert.True(m.LoadStaticData(file));
				Assert.Equal(new[] { "@A-TSPAN", "@A-GTEN" }, m.UndefinedScheldues.Select(u => u.Name));
				var validator = new ModelValidator();
				// The single @A-REF row points at time period 5, while the static data defines
				// only period 1.
				Assert.False(validator.Validate(m));                 // reference to time period 5: missing
				Assert.Contains(validator.GetMessages(), s => s.EndsWith("(5)"));
				m.References.Items[1].TimePeriod = 1;
				Assert.True(new ModelValidator().Validate(m));
				m.UndefinedScheldues.RemoveAt(0);
				// Each check uses its own validator, so the single message expected below belongs
				// to this last run only.
				validator = new ModelValidator();
				Assert.False(validator.Validate(m));                 // no @A-TSPAN at all
				Assert.Single(validator.GetMessages());
			}
			finally { excluded.GetExcludingNames().Remove("@a-xtra"); Directory.Delete(dir, true); }
		}

		/// <summary>
		/// The model is created inside a transaction because it changes the document; the
		/// analytical objects are made after the commit.
		/// </summary>
		static FireAnalyticalModel CreateAnalytical(Document doc)
		{
			View3D view = TestBuilding.View(doc);
			var p = new FireModelParameters { ParentViewId = view.Id, CreationPhaseId = TestBuilding.Phase(doc).Id.IntegerValue };
			p.Name = FireAnalyticalModel.CreateViewName(view, p.SubTypeId);
			FireAnalyticalModel model;
			using (var t = new Transaction(doc, "create")) { t.Start(); model = FireAnalyticalModel.CreateModel(doc, p); t.Commit(); }
			Assert.True(model.CreateAnalyticalObjects());
			return model;
		}

		[Fact]
		public void Building_GivesModel_Shapes_AndStoredCopy()
		{
			Document doc = TestBuilding.Create();
			FireAnalyticalModel analytical = CreateAnalytical(doc);
			IxnotecModel model = IxnotecModel.Create();
			Assert.True(model.Initialize(analytical, false));
			model.UpdateLKID();
			Assert.Equal(2, model.Comps.Items.Count);
			Assert.Single(model.Passes.Items);
			Assert.Single(model.VentsV.Items);
			Assert.Equal(2, model.Stairs.Items.Count);                // run + landing
			Pass door = model.Passes.Items[1];
			Assert.Equal(2.1, model.PassTypes.Items[door.PassType].Height, 3);
			// Each room's contour shares exactly two points with the door.
			Assert.True(model.Comps.Items.Values.All(c => door.Contour.Count(c.Contour.Contains) == 2)); // the door splits both rooms' walls

			model.UpdateComments();
			Assert.True(model.PassCases.Items.ContainsKey(1));
			model.Normalize();
			// After Normalize the door keeps four contour points.
			Assert.Equal(4, door.Contour.Count);
			Assert.Equal(2, model.VentsV.Items[1].Contour.Count(model.Comps.Items[1].Contour.Contains)); // the window keeps its points on room 1's wall

			var shapes = new List<DirectShape>();
			using (var t = new Transaction(doc, "objects"))
			{
				// Groups, shapes and the property object are all made in one transaction, groups
				// first.
				t.Start();
				analytical.CreateAnalyticalGroups();
				shapes.AddRange(model.Passes.Items.Values.Select(p => p.ToRevitObject(analytical, false)));
				shapes.AddRange(model.Stairs.Items.Values.Select(s => s.ToRevitObject(analytical)));
				shapes.AddRange(model.Comps.Items.Values.Select(c => c.ToRevitObject(analytical)));
				analytical.CreatePropertyObject();
				t.Commit();
			}
			// Five shapes are expected: one pass, two stairs and two rooms, each a DirectShape
			// that exists in the document.
			Assert.Equal(5, shapes.Count(s => s != null && doc.GetElement(s.Id) is DirectShape));

			// The copy is stored in the model's property element and read back through a model
			// created from the same analytical model; it must match both in LKID and in full text.
			Assert.True(model.saveToModelPropertyObject(analytical.GetModelPropertyElement()));
			IxnotecModel stored = IxnotecModel.Create(analytical);
			Assert.True(stored.loadFromModelPropertyObject(analytical.GetModelPropertyElement()));
			Assert.Equal(model.LKID, stored.LKID);
			Assert.Equal(model.AsString(), stored.AsString());
		}

		[Fact]
		public void Rules_TheModelRestsOn()
		{
			// equality operators take null
			VentTypeItem vt = null; ReportItem ri = null; VDataItem vd = null; StairType st = null;
			// Each type's equality operator must accept null on either side without throwing.
			Assert.True(vt == null && ri == null && vd == null && st == null);
			Assert.False(VentTypeItem.Create() == null || StairType.Create() == null);
			MValueItem mv = null;
			Assert.True(mv == null && MValueItem.Create() != null);
			// volume types are told apart by their parameters too
			IxnotecModel m = IxnotecModel.Create();
			int a = m.AddVolumeType(VolumeSymbol.VS_COEF, new List<double> { 1 });
			// The same symbol with the same parameters returns the existing number, while other
			// parameters make a new type.
			Assert.Equal(a, m.AddVolumeType(VolumeSymbol.VS_COEF, new List<double> { 1 }));
			Assert.NotEqual(a, m.AddVolumeType(VolumeSymbol.VS_COEF, new List<double> { 2 }));
			// a pass data row keeps its number, cases and passes
			IxnotecModel p = Load("@A-PASSDATA\r\n1 0.5 1 2 0 4 5 \" \"\r\n");
			Assert.Equal("1 0.5 1 2 0 4 5 \" \"", p.PassDatas.Items[1].AsString()); // a blank name is kept
			// an unknown block survives a round trip; one without rows is not written
			IxnotecModel u = Load("@A-NEWKIND\r\n1 2.5 3\r\n@A-EMPTY\r\n");
			Assert.Contains("@A-NEWKIND\r\n1 2.5 3\r\n", u.AsString());
			// A block with no rows is not written at all.
			Assert.DoesNotContain("@A-EMPTY", u.AsString());
		}

		[Fact]
		public void SavedRows_ReadBackAsWritten()
		{
			// the 0 before a pass's or vent's own points is no point; job parameters, a report without templates
			// and a room without ceiling are kept; a repeated number is taken by its last row
			string[] rows = { "1 1 1 2 3 4 0 5 6 7 8", "1 1 13 14 0 15 16", "1 0 1 2.5 3", "3 0", "1 1 5 6 4 1 -21", "1 0 1 1 1 0 0 2 3 4", "1 2 3 4 5.5 6 7" };
			// Rows are built so that each one can be searched for on its own after a round trip.
			// @A-LEVAXIS has two rows with number 1, so only the last one stays.
			IxnotecModel m = Load("@A-PASS\r\n" + rows[0] + "\r\n@A-VENTV\r\n" + rows[1] + "\r\n@P-JOB\r\n" + rows[2] + "\r\n@P-REPORT\r\n" + rows[3]
				+ "\r\n@A-COMP\r\n" + rows[4] + "\r\n@A-LEVAXIS\r\n1 1 0\r\n1 1 3\r\n@A-ECASE\r\n" + rows[5] + "\r\n@A-RECAP\r\n1 1 1\r\n" + rows[6] + "\r\n");
			// In "1 1 1 2 3 4 0 5 6 7 8", the 0 separates the leading numbers from the pass's own
			// points 5 to 8.
			Assert.Equal(new List<int> { 5, 6, 7, 8 }, m.Passes.Items[1].AllPoints);
			Assert.Equal(new List<int> { 15, 16 }, m.VentsV.Items[1].AllPoints);
			Assert.Equal(new List<double> { 2.5, 3 }, m.PJob.Items[1].Params);
			Assert.False(m.Comps.Items[1].HasCeiling);
			Assert.Equal(new List<int> { 5, 6, 4, 1 }, m.Comps.Items[1].Contour);
			Assert.Single(m.LevAxis.Items);
			// The model is parsed, written, parsed and written again; each original row must
			// appear after a CRLF.
			string again = Load(m.AsString()).AsString();
			foreach (string row in rows)
				Assert.Contains("\r\n" + row, again);
			// a layout row reads back where the decimal separator is a comma
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// The culture is per thread, so it is restored in finally to keep the comma separator
			// from reaching later tests on this thread.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try { Assert.Contains("\r\n3 1 0 0 0 0 2.5 3 3 1.5", Load("@A-LAYOUT\r\n3 1 0 0 0 0 2.5 3 3 1.5\r\n").AsString()); }
			finally { Thread.CurrentThread.CurrentCulture = culture; }
		}
	}
}
