/*
 * Builds a fixed two-room building in a fresh Document and gives command tests ways to find its
 * elements and run a command against it. Create lays out levels, walls, rooms bounded by those
 * walls, openings, a stair, one phase set on every categorised non-level element, and an active 3D
 * view. The lookups list elements of one class ordered by id, so First returns the earliest
 * created. StartAddin repeats the add-in's start-up steps so commands find their settings,
 * strings, services and schema ready.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace Alviria.Tests
{
	// Lays out a small building in the stand-in document: two adjacent rooms 5 x 4 m, 3 m high, walls 0.2 m thick,
	// a door in the wall between them, a window in the south wall, a stair (run + landing) in room 2, one phase, an active 3D view.
	public static class TestBuilding
	{
		/// <summary>
		/// In metres; M converts them to the feet the API works in.
		/// </summary>
		public const double Thickness = 0.2, Height = 3.0;

		// the add-in's start-up steps ahead of the licence check (OnStartup itself stops there): cfg, strings, services, case schema
		public static void StartAddin()
		{
			string dir = MainCfg.Instance.AssemblyFolder;
			// Settings, strings, services and schema are set up in the same order as the add-in's
			// start-up.
			Alviria.Revit.Utils.Configuration.Init(Path.Combine(dir, "cfg.txt"));
			typeof(MainCfg).Assembly.GetType("StringConstants").GetMethod("Localize", new[] { typeof(string) }).Invoke(null, new object[] { dir });
			typeof(ZenveRix.Ixnotec.Plugin_Ixnotec).GetMethod("RegisterServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ZenveRix.Ixnotec.Plugin_Ixnotec(), null);
			AnalyticalModelElementBase.InitSchema();
		}

		// metres to the API's internal feet
		public static double M(double metres) => metres / 0.3048;
		static XYZ P(double x, double y, double z = 0) => new XYZ(M(x), M(y), M(z));
		static Line L(double x0, double y0, double x1, double y1) => Line.CreateBound(P(x0, y0), P(x1, y1));

		public static Document Create(string title = "TestBuilding")
		{
			Document doc = new Document(title);
			Level level = Level.Create(doc, 0); level.Name = "Level 0";
			Level top = Level.Create(doc, M(Height)); top.Name = "Level 1";
			WallType wallType = new WallType(doc, "Wall 200", M(Thickness));
			// Room 1 spans x 0 to 5 m, the middle wall 5 to 5.2 m, room 2 from 5.2 to 10.2 m, both
			// rooms y 0 to 4 m; h offsets each wall axis to the wall centre, e.g. the south axis
			// at y = -0.1 m.
			double h = Thickness / 2, x1 = 5, x2 = 5 + Thickness, x3 = 10 + Thickness, y1 = 4;
			Wall AddWall(Line axis, string name) { Wall w = Wall.Create(doc, axis, wallType.Id, level.Id, M(Height), 0, false, false); w.Name = name; return w; }
			// each wall's line runs so that its exterior side (right of the line) faces out
			Wall south = AddWall(L(-Thickness, -h, x3 + Thickness, -h), "South");
			Wall east = AddWall(L(x3 + h, -Thickness, x3 + h, y1 + Thickness), "East");
			Wall north = AddWall(L(x3 + Thickness, y1 + h, -Thickness, y1 + h), "North");
			Wall west = AddWall(L(-h, y1 + Thickness, -h, -Thickness), "West");
			// The middle wall's axis at x = 5.1 m spans only 0 to 4 m, between the inner faces of
			// the south and north walls.
			Wall middle = AddWall(L(x1 + h, 0, x1 + h, y1), "Middle");
			Room AddRoom(double xa, double xb, Wall left, Wall right, string number)
			{
				// The loop runs counter-clockwise along the inner faces, each segment carrying the
				// id of the wall that bounds it.
				var loop = new List<BoundarySegment>
				{
					new BoundarySegment(L(xa, 0, xb, 0), south.Id), new BoundarySegment(L(xb, 0, xb, y1), right.Id),
					new BoundarySegment(L(xb, y1, xa, y1), north.Id), new BoundarySegment(L(xa, y1, xa, 0), left.Id)
				};
				return new Room(doc, level, new List<IList<BoundarySegment>> { loop }, M(Height)) { Name = "Room " + number, Number = number, UpperLimit = top };
			}
			AddRoom(0, x1, west, middle, "1");
			AddRoom(x2, x3, middle, east, "2");
			FamilySymbol door = new FamilySymbol(new Family(doc, "Door", BuiltInCategory.OST_Doors), "Door 900 x 2100", M(0.9), M(2.1));
			FamilySymbol window = new FamilySymbol(new Family(doc, "Window", BuiltInCategory.OST_Windows), "Window 1200 x 1500", M(1.2), M(1.5));
			// The door sits on the middle wall's axis halfway along, at y = 2 m.
			new FamilyInstance(doc, door, P(x1 + h, 2), middle, level);
			// The window sits in the south wall at x = 2.5 m with its base 0.9 m up.
			new FamilyInstance(doc, window, P(2.5, -h, 0.9), south, level);
			Stairs stairs = new Stairs(doc, level, top);
			// The run follows y = 1 m from x 5.7 to 8.7 m, inside room 2.
			new StairsRun(stairs, L(x2 + 0.5, 1, x2 + 3.5, 1), M(1), 0, M(1.5));
			// The landing is a 1.2 x 1 m square from x 8.7 to 9.9 m that starts where the run
			// ends.
			new StairsLanding(stairs, CurveLoop.Create(new List<Curve> { L(x2 + 3.5, 0.5, x2 + 4.7, 0.5), L(x2 + 4.7, 0.5, x2 + 4.7, 1.5), L(x2 + 4.7, 1.5, x2 + 3.5, 1.5), L(x2 + 3.5, 1.5, x2 + 3.5, 0.5) }), M(1.5), M(0.2));
			Phase phase = new Phase(doc, "New Construction");
			// Levels are left out; every other categorised instance element gets the one phase.
			foreach (Element e in new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements().Where(e => e.Category != null && e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Levels))
				e.CreatedPhaseId = phase.Id;
			ViewFamilyType viewType = new ViewFamilyType(doc, "3D View", ViewFamily.ThreeDimensional);
			View3D view = View3D.CreateIsometric(doc, viewType.Id);
			// The view is given the same phase as the elements.
			view.Name = "{3D}"; view.PhaseId = phase.Id;
			doc.ActiveView = view;
			return doc;
		}

		// a mass 6 m wide and 10 m high, 5 m south of the building, on the base level
		public static FamilyInstance AddMass(Document doc) =>
			new FamilyInstance(doc, new FamilySymbol(new Family(doc, "Mass", BuiltInCategory.OST_Mass), "Mass 6 x 10", M(6), M(10)), P(3, -5), null, BaseLevel(doc));

		/// <summary>
		/// Ordering by id makes the lookups below return the earliest created element of a class.
		/// </summary>
		static List<T> All<T>(Document doc) where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().OrderBy(e => e.Id.IntegerValue).ToList();
		/// <summary>
		/// Base and top level are picked by elevation, not by id.
		/// </summary>
		public static Level BaseLevel(Document doc) => All<Level>(doc).OrderBy(l => l.Elevation).First();
		public static Level TopLevel(Document doc) => All<Level>(doc).OrderBy(l => l.Elevation).Last();
		public static List<Wall> Walls(Document doc) => All<Wall>(doc);
		public static Wall WallNamed(Document doc, string name) => Walls(doc).First(w => w.Name == name);
		public static List<Room> Rooms(Document doc) => All<Room>(doc);
		public static FamilyInstance Door(Document doc) => All<FamilyInstance>(doc).First(f => f.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors);
		public static FamilyInstance Window(Document doc) => All<FamilyInstance>(doc).First(f => f.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows);
		public static Stairs Stairs(Document doc) => All<Stairs>(doc).First();
		public static Phase Phase(Document doc) => All<Phase>(doc).First();
		public static View3D View(Document doc) => All<View3D>(doc).First();

		// The host's side of a command run: the application, the active document and the command data handed to Execute.
		public static UIApplication UIApplication(Document doc, UIControlledApplication controlled = null, string version = "2024") =>
			new UIApplication(new Application(version)) { ActiveUIDocument = new UIDocument(doc), ControlledApplication = controlled };
		public static ExternalCommandData CommandData(Document doc, UIControlledApplication controlled = null) => new ExternalCommandData(UIApplication(doc, controlled));
		public static Result Run(IExternalCommand command, Document doc, out string message, UIControlledApplication controlled = null)
		{
			message = "";
			// The message starts empty and no elements are passed; the command's Result is
			// returned as is.
			return command.Execute(CommandData(doc, controlled), ref message, new ElementSet());
		}
	}
}
