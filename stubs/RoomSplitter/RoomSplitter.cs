// Stand-in for the maker's native room splitter: rooms of a level joined by doors form flats (connected groups); native memory as in the original.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RoomSplitter
{
	public struct CPoint { public double x, y, z; }

	public unsafe struct CRoom { public int id; public int type; public CPoint* points; public int pointCount; public double elevation; public double height; }

	public unsafe struct CHole { public CPoint* points; public int pointCount; }

	public struct CRoomNode { public int room; public int group; }

	// A room type (key) and the flags it carries: 1 habitable (daylight), 2 habitable (insolation), 4 year-round, 8 common (splits flats).
	public struct CRoomTypeMask { public int type; public int mask; }

	public unsafe struct CRoomTypeMasks { public CRoomTypeMask* items; public int count; }

	public unsafe struct LightClassificators { public CRoomTypeMasks masks; }

	// A flat: its rooms (room ids), outer contour of its rooms' points, floor elevation and height.
	public unsafe struct CGroup { public int* rooms; public int roomCount; public CPoint* points; public int pointCount; public double elevation; public double height; }

	public unsafe struct LevelObjectsGraph { public CRoom* rooms; public int roomCount; public int* links; public int linkCount; public CGroup* groups; public int groupCount; }

	public static unsafe class Splitter
	{
		static T* Alloc<T>(int count) where T : unmanaged
		{
			return (T*)Marshal.AllocHGlobal(Math.Max(1, count) * sizeof(T));
		}

		public static CRoomTypeMasks* CreateMasks(IList<CRoomTypeMask> masks)
		{
			CRoomTypeMasks* m = Alloc<CRoomTypeMasks>(1);
			m->count = masks.Count;
			m->items = Alloc<CRoomTypeMask>(masks.Count);
			for (int i = 0; i < masks.Count; i++) m->items[i] = masks[i];
			return m;
		}

		public static int GetMask(CRoomTypeMasks* masks, int type)
		{
			for (int i = 0; masks != null && i < masks->count; i++)
				if (masks->items[i].type == type) return masks->items[i].mask;
			return 0;
		}

		public static void ReleaseMasks(CRoomTypeMasks* masks)
		{
			if (masks == null) return;
			Marshal.FreeHGlobal((IntPtr)masks->items);
			Marshal.FreeHGlobal((IntPtr)masks);
		}

		// rooms: (id, type, contour, elevation, height); links: pairs of room ids joined by a door.
		public static LevelObjectsGraph* CreateGraph(IList<Tuple<int, int, IList<CPoint>, double, double>> rooms, IList<Tuple<int, int>> links)
		{
			LevelObjectsGraph* g = Alloc<LevelObjectsGraph>(1);
			g->roomCount = rooms.Count;
			g->rooms = Alloc<CRoom>(rooms.Count);
			for (int i = 0; i < rooms.Count; i++)
			{
				CRoom* r = g->rooms + i;
				r->id = rooms[i].Item1; r->type = rooms[i].Item2; r->elevation = rooms[i].Item4; r->height = rooms[i].Item5;
				r->pointCount = rooms[i].Item3.Count;
				r->points = Alloc<CPoint>(r->pointCount);
				for (int k = 0; k < r->pointCount; k++) r->points[k] = rooms[i].Item3[k];
			}
			g->linkCount = links.Count;
			g->links = Alloc<int>(2 * links.Count);
			for (int i = 0; i < links.Count; i++) { g->links[2 * i] = links[i].Item1; g->links[2 * i + 1] = links[i].Item2; }
			g->groups = null;
			g->groupCount = 0;
			return g;
		}

		// Flats: rooms joined by doors, never through a room whose type is common (mask flag 8); common rooms stay out.
		public static int Split(LevelObjectsGraph* g, CRoomTypeMasks* masks)
		{
			var index = new Dictionary<int, int>();
			int[] parent = new int[g->roomCount];
			for (int i = 0; i < g->roomCount; i++) { index[g->rooms[i].id] = i; parent[i] = i; }
			Func<int, int> find = null;
			find = x => parent[x] == x ? x : (parent[x] = find(parent[x]));
			Func<int, bool> common = i => (GetMask(masks, g->rooms[i].type) & 8) != 0;
			for (int l = 0; l < g->linkCount; l++)
			{
				int a, b;
				if (!index.TryGetValue(g->links[2 * l], out a) || !index.TryGetValue(g->links[2 * l + 1], out b) || common(a) || common(b)) continue;
				parent[find(a)] = find(b);
			}
			var groups = new Dictionary<int, List<int>>();
			for (int i = 0; i < g->roomCount; i++)
			{
				if (common(i)) continue;
				List<int> list;
				if (!groups.TryGetValue(find(i), out list)) groups[find(i)] = list = new List<int>();
				list.Add(i);
			}
			ReleaseGroups(g);
			g->groupCount = groups.Count;
			g->groups = Alloc<CGroup>(groups.Count);
			int n = 0;
			foreach (List<int> members in groups.Values)
			{
				CGroup* grp = g->groups + n++;
				grp->roomCount = members.Count;
				grp->rooms = Alloc<int>(members.Count);
				int points = 0;
				grp->elevation = double.MaxValue; grp->height = 0;
				for (int k = 0; k < members.Count; k++)
				{
					CRoom* r = g->rooms + members[k];
					grp->rooms[k] = r->id;
					points += r->pointCount;
					grp->elevation = Math.Min(grp->elevation, r->elevation);
					grp->height = Math.Max(grp->height, r->height);
				}
				var hull = new List<CPoint>();
				for (int k = 0; k < members.Count; k++)
				{
					CRoom* r = g->rooms + members[k];
					for (int p = 0; p < r->pointCount; p++) hull.Add(r->points[p]);
				}
				hull = ConvexHull(hull);
				grp->pointCount = hull.Count;
				grp->points = Alloc<CPoint>(hull.Count);
				for (int p = 0; p < hull.Count; p++) { CPoint c = hull[p]; c.z = grp->elevation; grp->points[p] = c; }
			}
			return g->groupCount;
		}

		// Outer contour of a flat (the splitter's contour builder is not rebuilt: convex hull of its rooms in plan).
		static List<CPoint> ConvexHull(List<CPoint> pts)
		{
			pts.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
			if (pts.Count < 3) return pts;
			var hull = new List<CPoint>();
			for (int pass = 0; pass < 2; pass++)
			{
				int start = hull.Count;
				for (int i = 0; i < pts.Count; i++)
				{
					CPoint p = pass == 0 ? pts[i] : pts[pts.Count - 1 - i];
					while (hull.Count >= start + 2)
					{
						CPoint a = hull[hull.Count - 2], b = hull[hull.Count - 1];
						if ((b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x) > 1e-9) break;
						hull.RemoveAt(hull.Count - 1);
					}
					hull.Add(p);
				}
				hull.RemoveAt(hull.Count - 1);
			}
			return hull;
		}

		public static CGroup* GetGroup(LevelObjectsGraph* g, int i)
		{
			return i >= 0 && i < g->groupCount ? g->groups + i : null;
		}

		static void ReleaseGroups(LevelObjectsGraph* g)
		{
			for (int i = 0; i < g->groupCount; i++)
			{
				Marshal.FreeHGlobal((IntPtr)g->groups[i].rooms);
				Marshal.FreeHGlobal((IntPtr)g->groups[i].points);
			}
			if (g->groups != null) Marshal.FreeHGlobal((IntPtr)g->groups);
			g->groups = null;
			g->groupCount = 0;
		}

		// Frees what the graph holds; the graph block itself is freed by Free.
		public static void Destroy(LevelObjectsGraph* g)
		{
			if (g == null) return;
			ReleaseGroups(g);
			for (int i = 0; i < g->roomCount; i++) Marshal.FreeHGlobal((IntPtr)g->rooms[i].points);
			Marshal.FreeHGlobal((IntPtr)g->rooms);
			Marshal.FreeHGlobal((IntPtr)g->links);
			g->rooms = null; g->links = null; g->roomCount = g->linkCount = 0;
		}

		public static void Free(void* block)
		{
			Marshal.FreeHGlobal((IntPtr)block);
		}
	}
}
