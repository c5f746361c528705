/*
 * Writes the lighting-analysis parameters onto a room shell's DirectShape. These are the parent's
 * mark as tag, the associated analytical room's name as title, the object type string, a fixed
 * material string, and the phases from the owner's LightingModelParameters. The shell geometry
 * itself is built entirely by AnalyticalRoomShell.
 */
using Autodesk.Revit.DB;
using System;

namespace Alviria.Revit.Analysis
{
	public class LightingAnalyticalModelRoomShell : AnalyticalRoomShell
	{
		public LightingAnalyticalModelRoomShell(LightingAnalyticalModelRoom parentRoom, SpatialElementGeometryResults spatialElementGeometryResults, LightingAnalyticalModel owner) : base(parentRoom, spatialElementGeometryResults, owner)
		{
		}

		public LightingAnalyticalModelRoomShell(DirectShape directShape, LightingAnalyticalModel owner) : base(directShape, owner)
		{
		}

		public void SetParameters()
		{
			// The cast relies on the owner being a LightingAnalyticalModel, which both constructor
			// signatures require.
			LightingModelParameters parameters = ((LightingAnalyticalModel)_owner).GetParameters();
			Document document = m_Document;
			Element element = document.GetElement(m_ParentId);
			if (element != null)
			{
				Parameter parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
				if (parameter != null)
				{
					string text = parameter.AsString();
					string tagParameterName = StringConstants.SolarisTagParameterName;
					SetParameter(tagParameterName, text);
				}
			}
			AnalyticalRoom associatedAnalyticalRoom = GetAssociatedAnalyticalRoom();
			if (associatedAnalyticalRoom != null)
			{
				// The title comes from the analytical room, not from the parent element's own name
				// as in the shading and stair classes.
				string name = associatedAnalyticalRoom.Name;
				string titleParameterName = StringConstants.SolarisTitleParameterName;
				SetParameter(titleParameterName, name);
			}
			string objectType = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
			string objectTypeParameterName = StringConstants.SolarisObjectTypeParameterName;
			SetParameter(objectTypeParameterName, objectType);
			// Room shells always get this fixed material string; no material analysis is done for
			// them.
			SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
			SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(parameters.CreationPhaseId));
			// The creation phase is always set, while a DemolitionPhaseId of -1 leaves
			// PHASE_DEMOLISHED unset.
			if (parameters.DemolitionPhaseId != -1)
			{
				SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(parameters.DemolitionPhaseId));
			}
			GC.KeepAlive(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}
	}
}
