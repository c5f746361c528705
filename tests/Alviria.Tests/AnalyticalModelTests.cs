/*
 * Exercises the add-in's analytical models against a document that TestBuilding builds anew for
 * each fact. Each model test creates a model view inside a transaction, fills it with
 * CreateAnalyticalObjects, and checks the counts, materials, groups and geometry of what was made.
 * Some tests then rebuild a model from the same view to check what was stored. The static
 * constructor runs once before any test: it loads cfg.txt from beside the test assembly and
 * registers a MappingService only when none is registered yet, so a second registration is
 * skipped. The WinForms collection keeps these tests from running in parallel with other tests in
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Alviria.Revit.Analysis;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Autodesk.Revit.DB;
using Xunit;
using GroupType = Alviria.Revit.Analysis.AnalyticalModelElementReferenceGroup.GroupType;

namespace Alviria.Tests
{
	[Collection("WinForms")]
	public class AnalyticalModelTests
	{
		static AnalyticalModelTests()
		{
			Configuration.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cfg.txt"));
			if (ServiceProvider.Instance.GetService<MappingService>() == null) ServiceProvider.Instance.AddService(new MappingService());
		}

		/// <summary>
		/// Fills in the parent view, the creation phase and a name from CreateViewName. The name
		/// reads SubTypeId before set runs, so a test that changes SubTypeId does not change the
		/// name. The model is created and committed inside its own transaction, because Revit only
		/// accepts document changes while a transaction is open.
		/// </summary>
		static FireAnalyticalModel Create(Document doc, Action<FireModelParameters> set = null)
		{
			View3D view = TestBuilding.View(doc);
			var p = new FireModelParameters { ParentViewId = view.Id, CreationPhaseId = TestBuilding.Phase(doc).Id.IntegerValue };
			p.Name = FireAnalyticalModel.CreateViewName(view, p.SubTypeId);
			set?.Invoke(p);
			using (Transaction t = new Transaction(doc, "create"))
			{
				t.Start();
				FireAnalyticalModel model = FireAnalyticalModel.CreateModel(doc, p);
				t.Commit();
				return model;
			}
		}

		/// <summary>
		/// Looks up the analytical material entry whose Revit material is the given one and returns
		/// its type id; First throws when no entry matches, which fails the calling test.
		/// </summary>
		static int MaterialType(Document doc, ElementId materialId) => AnalyticalModelMaterialManager.GetAnalyticalMaterials(doc).First(m => m.Material.Id == materialId).AnalyticalElementTypeId;
		/// <summary>
		/// Reads the material of the first face of the first solid in the shape's geometry; any
		/// other faces are not checked.
		/// </summary>
		static ElementId ShapeMaterial(AnalyticalModelElementBase e) => e.DirectShape.get_Geometry(new Options()).OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>()).Select(f => f.MaterialElementId).First();
		/// <summary>
		/// Searches each group's subgroups before the group itself, because Append puts the group
		/// last. A shape listed in both a subgroup and its parent therefore reports the subgroup's
		/// type.
		/// </summary>
		static GroupType GroupOf(FireAnalyticalModel m, AnalyticalModelElementBase e) =>
			m.GetGroups().Values.SelectMany(g => g.SubGroups.Values.Append(g)).First(g => g.Members.ContainsKey(e.DirectShape.Id)).AnalyticalType;

		[Fact]
		public void FireModel_CreatesViewObjectsReopensAndClears()
		{
			Document doc = TestBuilding.Create();
			FireAnalyticalModel model = Create(doc, p => p.OpeningsTolerance = 0.25);
			View3D view = model.Representation;
			// The model's representation is an analytical view distinct from the parent view it
			// was made from.
			Assert.True(AnalyticalModel.IsAnalytical(view) && view.Id != TestBuilding.View(doc).Id);
			// The stored properties echo the parameters: ParentId is the parent view's integer id
			// and OpeningsTolerance is the 0.25 passed to Create. IncludeWindows comes back true
			// although the test never sets it.
			Assert.Equal(200, model.GetIntProperty("TypeId"));
			Assert.Equal(TestBuilding.View(doc).Id.IntegerValue, model.GetIntProperty("ParentId"));
			Assert.Equal(0.25, model.GetDoubleProperty("OpeningsTolerance"));
			Assert.True(model.GetBoolProperty("IncludeWindows"));

			// The test building yields exactly one door, door frame, window frame, window, stair
			// run and stair landing.
			Assert.True(model.CreateAnalyticalObjects());
			FireAnalyticalModelDoor door = Assert.Single(model.GetAnalyticalDoors());
			FireAnalyticalModelDoorFrame doorFrame = Assert.Single(model.GetAnalyticalDoorFrames());
			FireAnalyticalModelWindowFrame windowFrame = Assert.Single(model.GetAnalyticalWindowFrames());
			Assert.Single(model.GetAnalyticalWindows());
			Assert.Single(model.GetAnalyticalStairRuns());
			Assert.Single(model.GetAnalyticalStairLandings());
			Assert.NotNull(model.GetModelPropertyElement());
			// The door and its frame get different analytical materials; 207 is the type id that
			// the configuration test checks for the Fire_Door entry.
			Assert.Equal(207, MaterialType(doc, ShapeMaterial(door)));
			Assert.Equal(208, MaterialType(doc, ShapeMaterial(doorFrame)));
			// The door lands in the external-doors group, and the window frame, not the window, is
			// the object checked against the external-windows group.
			Assert.Equal(GroupType.AG_ExternalDoors, GroupOf(model, door));
			Assert.Equal(GroupType.AG_ExternalWindows, GroupOf(model, windowFrame));
			Assert.Equal(TestBuilding.Door(doc).Id, door.ParentId);

			// A model constructed from the existing view reads back the stored state: the same
			// element ids, property element, tolerance, external flags and level keys.
			FireAnalyticalModel reopened = new FireAnalyticalModel(view);
			Assert.Equal(model.GetElements().Keys.OrderBy(k => k.IntegerValue), reopened.GetElements().Keys.OrderBy(k => k.IntegerValue));
			Assert.Equal(model.GetModelPropertyElement().DirectShape.Id, reopened.GetModelPropertyElement().DirectShape.Id);
			Assert.Equal(0.25, reopened.GetParameters().OpeningsTolerance);
			Assert.True(reopened.GetAnalyticalDoors()[0].IsExternal && reopened.GetAnalyticalWindowFrames()[0].IsExternal);
			Assert.Equal(TestBuilding.M(1.5), reopened.GetAnalyticalStairLandings()[0].Elevation, 6); // the landing's top
			Assert.NotEmpty(model.GetAnalyticalLevelsMap());
			Assert.Equal(model.GetAnalyticalLevelsMap().Select(l => l.Item1), reopened.GetAnalyticalLevelsMap().Select(l => l.Item1));
			Assert.Equal(TestBuilding.View(doc).Id, reopened.GetParameters().ParentViewId);

			// After Clear, a collector over the whole document finds no DirectShape, and a fresh
			// model on the same view finds no elements.
			reopened.Clear();
			Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).ToElements());
			Assert.Empty(new FireAnalyticalModel(view).GetElements());
			// the update's rebuild on the reopened model
			Assert.True(reopened.CreateAnalyticalObjects());
			Assert.Single(reopened.GetAnalyticalDoors());
			// The rebuild yields as many elements as the first build; only the counts are
			// compared, not the ids.
			Assert.Equal(model.GetElements().Count, new FireAnalyticalModel(view).GetElements().Count);
		}

		[Fact]
		public void MassesModel_CreatesWindowsStairsAndExternalShell()
		{
			Document doc = TestBuilding.Create();
			View3D parent = TestBuilding.View(doc);
			var p = new MassesModelParameters { ParentViewId = parent.Id, CreationPhaseId = TestBuilding.Phase(doc).Id.IntegerValue, Name = MassesAnalyticalModel.CreateViewName(parent, 0) };
			// Every wall except the one named Middle is marked external by its faces whose normal
			// matches the wall's orientation. ComputeReferences must be on, otherwise Revit leaves
			// the faces' Reference null.
			foreach (Wall w in TestBuilding.Walls(doc).Where(w => w.Name != "Middle"))
				p.ExternalShellObjectsMap[w.Id] = new HashSet<Reference>(w.get_Geometry(new Options { ComputeReferences = true }).OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>())
					.Where(f => f is PlanarFace pf && pf.FaceNormal.IsAlmostEqualTo(w.Orientation)).Select(f => f.Reference));
			// The window and the stairs join the shell map with empty face sets.
			p.ExternalShellObjectsMap[TestBuilding.Window(doc).Id] = new HashSet<Reference>();
			p.ExternalShellObjectsMap[TestBuilding.Stairs(doc).Id] = new HashSet<Reference>();
			// The mass is added before the model is created, so it is present when the shading
			// object checked below is built.
			TestBuilding.AddMass(doc);
			MassesAnalyticalModel model;
			using (Transaction t = new Transaction(doc, "create")) { t.Start(); model = MassesAnalyticalModel.CreateModel(doc, p); t.Commit(); }
			Assert.True(model.CreateAnalyticalObjects());
			Assert.Single(model.GetAnalyticalWindows());
			Assert.Single(model.GetAnalyticalWindowFrames());
			Assert.Single(model.GetAnalyticalStairRuns());
			Assert.Equal(4, model.GetAnalyticalExternallShellObjects().Count);
			AssertMassShape(model.GetAnalyticalShadingObjects().Single());
		}

		// the mass's shading object has the mass's size: 6 m wide, 10 m high
		static void AssertMassShape(AnalyticalShadingObject shading)
		{
			// A null view makes get_BoundingBox return the element's model box; width is measured
			// along X and height along Z, to six decimal places.
			BoundingBoxXYZ box = shading.DirectShape.get_BoundingBox(null);
			Assert.Equal(TestBuilding.M(6), box.Max.X - box.Min.X, 6);
			Assert.Equal(TestBuilding.M(10), box.Max.Z - box.Min.Z, 6);
		}

		[Fact]
		public void LightingModel_CreatesRoomsFlatsAndWindows()
		{
			Document doc = TestBuilding.Create();
			View3D parent = TestBuilding.View(doc);
			var p = new LightingModelParameters { ParentViewId = parent.Id, CreationPhaseId = TestBuilding.Phase(doc).Id.IntegerValue, Name = "Lighting" };
			TestBuilding.AddMass(doc);
			LightingAnalyticalModel model;
			using (Transaction t = new Transaction(doc, "create")) { t.Start(); model = LightingAnalyticalModel.CreateModel(doc, p); t.Commit(); }
			Assert.True(model.CreateAnalyticalObjects());
			// The test building gives two rooms and one flat once a lighting model is built on it.
			Assert.Equal(2, model.Get<LightingAnalyticalModelRoom>().Count);
			Assert.Single(model.Get<LightingAnalyticalModelFlat>());
			Assert.Single(model.Get<LightingAnalyticalModelWindow>());
			// the reopened window's glass keeps the glass material
			ElementId glass = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)AnalyticalObjectType.AOT_WindowGlass).Material.Id;
			// The window is read back from a model rebuilt on the view, so the check covers stored
			// geometry rather than the objects just created.
			LightingAnalyticalModelWindow window = new LightingAnalyticalModel(model.Representation).Get<LightingAnalyticalModelWindow>().Single();
			List<Face> faces = window.FullGeometry.OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>()).ToList();
			Assert.NotEmpty(faces);
			Assert.All(faces, f => Assert.Equal(glass, f.MaterialElementId));
			AssertMassShape(model.Get<LightingAnalyticalShadingObject>().Single());
			// the exit ids and the flat-exit ids each select their own openings
			LightingAnalyticalModelFlat flat = model.Get<LightingAnalyticalModelFlat>().Single();
			LightingAnalyticalModelWindowFrame frame = model.Get<LightingAnalyticalModelWindowFrame>().Single();
			// Adding the frame's parent id to ExitIds makes the exits list return exactly that
			// frame, while the flat-exits list stays empty, showing that the two id lists select
			// separately.
			flat.ExitIds.Add(frame.ParentId);
			Assert.Equal(new AnalyticalModelElementBase[] { frame }, flat.GetAssociatedExitsList());
			Assert.Empty(flat.GetAssociatedFlatExitsList());
		}

		[Fact]
		public void Configuration_InitReadsShippedCfg()
		{
			// These values come from the cfg.txt loaded by the static constructor, so they tie the
			// test to the shipped file's contents.
			Assert.Equal(0.1, Configuration.AnalyticalLevelTolerance);
			Assert.Equal(0.8, Configuration.WindowSillElevation_Lz);
			Assert.Equal(50, Configuration.PropertyObjectTransparency);
			Assert.Equal(new byte[] { 255, 255, 0 }, new[] { Configuration.PropertyObjectBrush.Red, Configuration.PropertyObjectBrush.Green, Configuration.PropertyObjectBrush.Blue });
			Assert.True(File.Exists(Configuration.MaterialsFilepath));
			Assert.Contains(AnalyticalModelMaterialManager.GetMaterialsFromConfigFile(), m => m.Key == "Fire_Door" && m.Value.Item1 == 207);
		}

		[Fact]
		public void MappingDictionary_StoredInDocumentIsParsedByTheModel()
		{
			Document doc = TestBuilding.Create();
			// Traced through the asserts below: the // line is dropped, '@room  Rooms' opens a
			// block keyed room with the trailing word ignored, 'Office / comment' keeps only
			// Office, the blank line is skipped, and '@door' opens door holding D1.
			const string map = "// rooms\n@room  Rooms\nOffice / comment\n\n@door\nD1\n";
			using (Transaction t = new Transaction(doc, "map")) { t.Start(); Assert.True(MappingManager.AddDictionary(doc, "map", map)); t.Commit(); }
			FireAnalyticalModel model = Create(doc, p => p.TextMapping = "map");
			Assert.Equal(map, MappingDictionary.Content);
			// The parsed patterns sit in a private static field, so they are read through
			// reflection; renaming m_Patterns breaks this test, and the field holds whatever the
			// last parse left.
			var patterns = (Dictionary<string, List<string>>)typeof(MappingDictionary).GetField("m_Patterns", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Equal(new[] { "room", "door" }, patterns.Keys);
			Assert.Equal(new[] { "Office" }, patterns["room"]);
			Assert.Equal(new[] { "D1" }, patterns["door"]);
		}

		[Fact]
		public void FireModel_OnAViewWithoutModelIsInvalid()
		{
			Document doc = TestBuilding.Create();
			// A model constructed on an ordinary view that holds no stored model reports itself
			// invalid and returns no elements, instead of throwing.
			FireAnalyticalModel model = new FireAnalyticalModel(TestBuilding.View(doc));
			Assert.False(model.IsValid());
			Assert.Empty(model.GetElements());
		}
	}
}
