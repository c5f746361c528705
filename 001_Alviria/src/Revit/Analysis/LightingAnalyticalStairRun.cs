/*
 * Stair run for lighting analysis whose geometry, connected rooms and stored properties all come
 * from AnalyticalStair; this class adds the parameter step. SetParameters copies the parent run's
 * mark and name and writes the object type from m_AnalyticalType, which the DirectShape
 * constructor may have set to run or landing. It picks the material string from MaterialAnalyzer
 * when enabled, or a fixed fallback otherwise, then sets phases. The empty UpdateEntity override
 * means AnalyticalStair's room-id and elevation properties are not written through this type.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;

namespace Alviria.Revit.Analysis
{
	public class LightingAnalyticalStairRun : AnalyticalStair
	{
		public LightingAnalyticalStairRun(StairsRun parentStair, LightingAnalyticalModel owner, Transform transform) : base(parentStair, owner, transform)
		{
		}

		public LightingAnalyticalStairRun(DirectShape directShape, LightingAnalyticalModel owner) : base(directShape, owner)
		{
		}

		public void SetParameters()
		{
			// The cast relies on the owner being a LightingAnalyticalModel, which both
			// constructors require.
			LightingModelParameters parameters = ((LightingAnalyticalModel)_owner).GetParameters();
			Document document = m_Document;
			Element element = document.GetElement(m_ParentId);
			if (element != null)
			{
				Parameter parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
				if (parameter != null)
				{
					string tagParameterName = StringConstants.SolarisTagParameterName;
					string text = parameter.AsString();
					SetParameter(tagParameterName, text);
				}
				string titleParameterName = StringConstants.SolarisTitleParameterName;
				string name = element.Name;
				SetParameter(titleParameterName, name);
			}
			string objectType = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
			string objectTypeParameterName = StringConstants.SolarisObjectTypeParameterName;
			SetParameter(objectTypeParameterName, objectType);
			// Analysis needs both the MaterialAnalysis flag and an existing parent element;
			// otherwise the fallback string is written.
			if (parameters.MaterialAnalysis && element != null)
			{
				MaterialAnalyzer materialAnalyzer = new MaterialAnalyzer();
				AnalyticalMaterial analyticalMaterial = materialAnalyzer.Analyze(element);
				string laMatParameterName = StringConstants.LAMatParameterName;
				// Only DiffuseReflection passes through unclamped, and negative direct reflection,
				// transmittance or scattering become 0. For example, a result of 60, 5, -1, -1 is
				// written as "60,5,0,0".
				int value = analyticalMaterial.DiffuseReflection;
				int value2;
				if (analyticalMaterial.DirectReflection < 0)
				{
					value2 = 0;
				}
				else
				{
					value2 = analyticalMaterial.DirectReflection;
				}
				int value3;
				if (analyticalMaterial.Transmittance < 0)
				{
					value3 = 0;
				}
				else
				{
					value3 = analyticalMaterial.Transmittance;
				}
				int value4;
				if (analyticalMaterial.Scattering < 0)
				{
					value4 = 0;
				}
				else
				{
					value4 = analyticalMaterial.Scattering;
				}
				string materialValues = $"{value},{value2},{value3},{value4}";
				SetParameter(laMatParameterName, materialValues);
			}
			else
			{
				SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
			}
			// The creation phase is always set, while a DemolitionPhaseId of -1 leaves
			// PHASE_DEMOLISHED unset.
			SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(parameters.CreationPhaseId));
			if (parameters.DemolitionPhaseId != -1)
			{
				SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(parameters.DemolitionPhaseId));
			}
			GC.KeepAlive(this);
		}

		public override void UpdateEntity()
		{
		}
	}
}
