/*
 * Models a stair landing in a lighting analytical model, built from a Revit landing plus transform
 * or from an existing DirectShape, and writes tag, title, type, material and phase parameters from
 * the source element and owner settings.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Alviria.Revit.Analysis {
    public class LightingAnalyticalStairLanding : AnalyticalStair {
        public LightingAnalyticalStairLanding(StairsLanding parentStair, LightingAnalyticalModel owner, Transform transform)
            : base(parentStair, owner, transform) { }

        public LightingAnalyticalStairLanding(DirectShape directShape, LightingAnalyticalModel owner)
            : base(directShape, owner) { }

        /// <summary>
        /// The cast requires _owner to be a LightingAnalyticalModel, or it throws.
        /// </summary>
        public void SetParameters() {
            LightingModelParameters modelParams = ((LightingAnalyticalModel)_owner).GetParameters();

            // When no parent element is found, tag and title are skipped and the material falls
            // back to the default string.
            Element elem = m_Document.GetElement(m_ParentId);

            if (elem != null) {
                Parameter typeMark = elem.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                if (typeMark != null) {
                    string mark = typeMark.AsString();
                    SetParameter(StringConstants.SolarisTagParameterName, mark);
                }
                string name = elem.Name;
                SetParameter(StringConstants.SolarisTitleParameterName, name);
            }

            string type = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            SetParameter(StringConstants.SolarisObjectTypeParameterName, type);

            if (modelParams.MaterialAnalysis && elem != null) {

                MaterialAnalyzer matAnalysis = new MaterialAnalyzer();
                AnalyticalMaterial mat = matAnalysis.Analyze(elem);

                // Negative direct reflection, transmittance and scattering are written as 0, while
                // diffuse reflection is written unchanged.
                string analysisMat = string.Format("{0},{1},{2},{3}",
                    mat.DiffuseReflection, mat.DirectReflection < 0 ? 0 : mat.DirectReflection,
                    mat.Transmittance < 0 ? 0 : mat.Transmittance,
                    mat.Scattering < 0 ? 0 : mat.Scattering);
                SetParameter(StringConstants.LAMatParameterName, analysisMat);
            } else {
                SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
            }

            SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(modelParams.CreationPhaseId));
            // A demolition phase id of -1 means none, so PHASE_DEMOLISHED stays unset.
            if (modelParams.DemolitionPhaseId != -1)
                SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(modelParams.DemolitionPhaseId));

            // Keeps this object reachable until the parameter writes above finish.
            System.GC.KeepAlive(this);
        }

        public override void UpdateEntity() {

        }
    }
}
