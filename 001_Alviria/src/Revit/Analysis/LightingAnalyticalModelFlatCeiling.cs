/*
 * Lighting-model variant of the flat-ceiling analytical element. One constructor builds from a
 * native CGroup pointer and accepts any AnalyticalModel owner, the other builds from an existing
 * DirectShape, and both defer wholly to the base class.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using RoomSplitter;

namespace Alviria.Revit.Analysis;

public class LightingAnalyticalModelFlatCeiling : AnalyticalFlatCeiling
{
	public unsafe LightingAnalyticalModelFlatCeiling(CGroup* flat, AnalyticalModel owner, AnalyticalFlat associatingAnalyticalRoomsGroup, double heightScale, int heightType)
		: base(flat, owner, associatingAnalyticalRoomsGroup, heightScale, heightType)
	{
	}

	public LightingAnalyticalModelFlatCeiling(DirectShape directShape, LightingAnalyticalModel owner)
		: base(directShape, (AnalyticalModel)(object)owner)
	{
	}

	public override void UpdateEntity()
	{
		base.UpdateEntity();
	}
}
