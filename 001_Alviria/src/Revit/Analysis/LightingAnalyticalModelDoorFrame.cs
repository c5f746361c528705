/*
 * Represents a door frame in the lighting analytical model. It is built either from a door family
 * instance with its analysis geometry, or from a DirectShape read back from the document. After
 * construction, SetParameters copies the door's mark and type name, the analytical object type, a
 * material string and the phase ids onto the shape.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

namespace Alviria.Revit.Analysis
{
    public class LightingAnalyticalModelDoorFrame : AnalyticalDoorFrame
    {
        /// <summary>
        /// Builds the frame from the source door, its analytical door and its geometry, leaving all
        /// of the work to the base class.
        /// </summary>
        public LightingAnalyticalModelDoorFrame(FamilyInstance parentDoor, LightingAnalyticalModelDoor analyticalDoor,
            List<GeometryObject> analyticalGeometry, LightingAnalyticalModel owner) :
            base(parentDoor, analyticalDoor, analyticalGeometry, owner)
        {
        }

        /// <summary>
        /// Rebuilds the frame from a DirectShape that already exists in the document.
        /// </summary>
        public LightingAnalyticalModelDoorFrame(DirectShape directShape, LightingAnalyticalModel owner) :
            base(directShape, owner)
        {
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }

        /// <summary>
        /// Reads the owning model's parameters once and uses them for both the material and the
        /// phases. The parent is looked up by id, so if the door is gone only the object type, the
        /// fallback material and the phases are written.
        /// </summary>
        public void SetParameters()
        {
            LightingModelParameters lmp = ((LightingAnalyticalModel)_owner).GetParameters();

            Element e = m_Document.GetElement(m_ParentId);
            if (e != null)
            {
                // This is an exact type check, so an element whose type is a subclass of
                // FamilyInstance is skipped here.
                if (e.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance fi = (FamilyInstance)e;
                    Autodesk.Revit.DB.Parameter p = fi.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                    if (p != null)
                    {
                        string parameterValue = p.AsString();
                        string parameterName = StringConstants.SolarisTagParameterName;
                        SetParameter(parameterName, parameterValue);
                    }

                    // The title is the door's family type name, not the instance name.
                    string titleParameterValue = fi.Symbol.Name;
                    string titleParameterName = StringConstants.SolarisTitleParameterName;
                    SetParameter(titleParameterName, titleParameterValue);
                }
            }
            string objParameterValue = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            string objParameterName = StringConstants.SolarisObjectTypeParameterName;
            SetParameter(objParameterName, objParameterValue);

            
            // Analysis runs only when it is enabled and the parent exists. Negative direct
            // reflection, transmittance and scattering are clamped to zero, while diffuse is
            // passed through, so 40, -5, 10, 0 is written as "40,0,10,0".
            if (lmp.MaterialAnalysis && e!=null)
            {
                MaterialAnalyzer ma = new MaterialAnalyzer();
                AnalyticalMaterial am = ma.Analyze(e);
                object[] matparams = new object[] { am.DiffuseReflection,
                    am.DirectReflection < 0 ? 0 : am.DirectReflection,
                    am.Transmittance < 0 ? 0 : am.Transmittance,
                    am.Scattering < 0 ? 0 : am.Scattering };
                string valueString = string.Format("{0},{1},{2},{3}", matparams);
                string valueName = StringConstants.LAMatParameterName;
                SetParameter(valueName, valueString);
            }
            else
            {
                // This fixed fallback is written whenever analysis is off or the parent is
                // missing, so the material parameter is set on every call.
                SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
            }

            SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(lmp.CreationPhaseId));
            // A demolition id of -1 means there is none, so the demolished phase is left unset.
            if (lmp.DemolitionPhaseId != -1)
                SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(lmp.DemolitionPhaseId));
            
            // Keeps this object reachable until this point while the calls above run.
            GC.KeepAlive(this);
        }
    }
}
