/*
 * Lighting-analysis wrapper for a window frame, built from a curtain wall or window instance
 * together with its analytical window, or from an existing DirectShape; all construction goes to
 * the base class. SetParameters copies the parent element's mark and title, the analytical type
 * string, material values and phases onto the shape, using the owning LightingAnalyticalModel's
 * settings.
 */
namespace Alviria.Revit.Analysis
{
	public class LightingAnalyticalModelWindowFrame : AnalyticalWindowFrame
	{
		public LightingAnalyticalModelWindowFrame(Autodesk.Revit.DB.Wall parentCurtainWall, LightingAnalyticalModelWindow analyticalWindow, LightingAnalyticalModel owner)
			:
				base(parentCurtainWall, analyticalWindow, owner)
		{
		}

		public LightingAnalyticalModelWindowFrame(Autodesk.Revit.DB.FamilyInstance parentWindow, LightingAnalyticalModelWindow analyticalWindow, LightingAnalyticalModel owner)
			:
				base(parentWindow, analyticalWindow, owner)
		{
		}
		public LightingAnalyticalModelWindowFrame(Autodesk.Revit.DB.DirectShape directShape, LightingAnalyticalModel owner)
			:
				base(directShape, owner)
		{
		}
		public void SetParameters()
		{
			LightingModelParameters param = ((LightingAnalyticalModel)_owner).GetParameters();
			var document = DirectShape.Document;
			var elem = document.GetElement(m_ParentId);
			if(elem != null)
			{
				// Exact FamilyInstance parents give a tag from the mark parameter, when it exists,
				// and a title from the type name. Other parents only get their element name as the
				// title.
				if(elem.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					Autodesk.Revit.DB.FamilyInstance aux = (Autodesk.Revit.DB.FamilyInstance)elem;
					Autodesk.Revit.DB.Parameter mark = aux.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_MARK);
					if(mark != null)
					{
						var tag = mark.AsString();
						SetParameter(StringConstants.SolarisTagParameterName, tag);
					}
					var title = aux.Symbol.Name;
					SetParameter(StringConstants.SolarisTitleParameterName, title);
				}
				else
				{
					var title = elem.Name;
					SetParameter(StringConstants.SolarisTitleParameterName, title);
				}
			}
			var objstring = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
			SetParameter(StringConstants.SolarisObjectTypeParameterName, objstring);
			// Fields are diffuse reflection, direct reflection, transmittance and scattering.
			// Negative values of the last three become 0, for example a scattering of -0.5 is
			// written as 0. With analysis off or no parent element, the default string 50,0,0,0 is
			// written.
			if(param.MaterialAnalysis && elem != null)
			{
				var material = new Alviria.Revit.Analysis.MaterialAnalyzer().Analyze(elem);
				var parameterValue = string.Format(
																					"{0},{1},{2},{3}",
																					material.DiffuseReflection,
																					material.DirectReflection < 0 ? 0 : material.DirectReflection,
																					material.Transmittance < 0 ? 0 : material.Transmittance,
																					material.Scattering < 0 ? 0 : material.Scattering
																					);
				SetParameter(StringConstants.LAMatParameterName, parameterValue);
			}
			else
			{
				SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
			}
			// Creation phase is always written; the demolished phase is written only when its id
			// is not -1.
			SetParameter(Autodesk.Revit.DB.BuiltInParameter.PHASE_CREATED, new Autodesk.Revit.DB.ElementId(param.CreationPhaseId));
			if(param.DemolitionPhaseId != -1)
			{
				SetParameter(Autodesk.Revit.DB.BuiltInParameter.PHASE_DEMOLISHED, new Autodesk.Revit.DB.ElementId(param.DemolitionPhaseId));
			}
			System.GC.KeepAlive(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}
	}
}
