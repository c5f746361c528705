/*
 * Lighting-model variant of the flat-shell analytical element. Both constructors, one from a
 * native CGroup pointer and one from an existing DirectShape, require a LightingAnalyticalModel
 * owner and hand everything to the base, and UpdateEntity adds no work of its own.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using RoomSplitter;

namespace Alviria.Revit.Analysis;

public class LightingAnalyticalModelFlatShell : AnalyticalFlatShell
{
	public unsafe LightingAnalyticalModelFlatShell(CGroup* flat, LightingAnalyticalModel owner, AnalyticalFlat associatingAnalyticalRoomsGroup, double heightScale, int heightType)
		: base(flat, (AnalyticalModel)(object)owner, associatingAnalyticalRoomsGroup, heightScale, heightType)
	{
	}

	public LightingAnalyticalModelFlatShell(DirectShape directShape, LightingAnalyticalModel owner)
		: base(directShape, (AnalyticalModel)(object)owner)
	{
	}

	public override void UpdateEntity()
	{
		base.UpdateEntity();
	}
}
