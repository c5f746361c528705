/*
 * Models an external shell element in the lighting analytical model and classifies it by the rooms
 * it generates. Built from a live element, it derives its class from the owning model's rooms.
 * Built from a DirectShape, it reads the class back from the integer property that UpdateEntity
 * writes, so the class is kept across save and reload. SetParameters adds the mark, name, object
 * type, material and phases of the parent element to the base parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    public class LightingAnalyticalModelExternalShellObject : AnalyticalExternallShellObject
    {
        /// <summary>
        /// The type starts at Unknown, but DefineExternallShellObjectType always assigns Visible
        /// first, so a shell built from an element is never left Unknown.
        /// </summary>
        public LightingAnalyticalModelExternalShellObject(Element parentElement, LightingAnalyticalModel owner, HashSet<Reference> references) :
            base(parentElement, owner, references)
        {
            type_ = LightingAnalyticalModelExternalShellObjectType.LAMESOT_Unknown;
            DefineExternallShellObjectType();
        }
        public LightingAnalyticalModelExternalShellObject(DirectShape directShape, LightingAnalyticalModel owner) :
            base(directShape, owner)
        {
            type_ = LightingAnalyticalModelExternalShellObjectType.LAMESOT_Unknown;
            // If the property dictionary or the key is missing, the type stays Unknown. The stored
            // integer is cast without a range check.
            Dictionary<string, int> intProperties = GetIntProperties(directShape);
            if (intProperties != null && intProperties.ContainsKey("ExternalShellType"))
                type_ = (LightingAnalyticalModelExternalShellObjectType)(intProperties["ExternalShellType"]);
            GC.KeepAlive(this);
        }

        public override void UpdateEntity()
        {
            // Stores only the type, under the same key that the DirectShape constructor reads
            // back.
            SetIntProperty("ExternalShellType", (int)type_);
        }
        public LightingAnalyticalModelExternalShellObjectType Type { get { return type_; } }
        /// <summary>
        /// Backing field for Type; it is protected so derived classes can assign it.
        /// </summary>
        protected LightingAnalyticalModelExternalShellObjectType type_;

        /// <summary>
        /// Defaults to Visible and then scans the model's rooms twice. The first pass looks for a
        /// room generated by this element whose Code is exactly "R11" or "R12", which gives Main.
        /// The second pass looks for a Code containing "R2", which gives Addition. The first pass
        /// wins, so an element generating both "R12" and "R21" rooms becomes Main, while "R23"
        /// alone gives Addition. A missing parent stays Visible.
        /// </summary>
        private void DefineExternallShellObjectType()
        {
            type_ = LightingAnalyticalModelExternalShellObjectType.LAMESOT_Visible;
            LightingAnalyticalModel lam = (LightingAnalyticalModel)_owner;
            Element e = m_Document.GetElement(m_ParentId);
            if (e != null)
            {
                foreach (LightingAnalyticalModelRoom room in lam.Get<LightingAnalyticalModelRoom>())
                {
                    if (room.GeneratingElementIds.Contains(e.Id) &&
                        ((room.Code == "R11") || (room.Code == "R12")))
                    {
                        type_ = LightingAnalyticalModelExternalShellObjectType.LAMESOT_Main;
                        GC.KeepAlive(this);
                        return;
                    }
                }
                foreach (LightingAnalyticalModelRoom room in lam.Get<LightingAnalyticalModelRoom>())
                {
                    if (
                        room.GeneratingElementIds.Contains(e.Id) &&
                        (room.Code.Contains("R2"))
                       )
                    {
                        type_ = LightingAnalyticalModelExternalShellObjectType.LAMESOT_Addition;
                        GC.KeepAlive(this);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base parameter setup first and then writes this class's own values after it.
        /// </summary>
        public void SetParameters()
        {
            base.SetParameters();

            LightingModelParameters lmp = ((LightingAnalyticalModel)_owner).GetParameters();

            Element e = m_Document.GetElement(m_ParentId);
            if (e != null)
            {
                // Any element type is accepted here, unlike the door frame, which reads the mark
                // only from a FamilyInstance.
                Autodesk.Revit.DB.Parameter p = e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                if (p != null)
                {
                    string parameterValue = p.AsString();
                    string parameterName = StringConstants.SolarisTagParameterName;
                    SetParameter(parameterName, parameterValue);
                }

                // The title is the element's own Name, not a family type name.
                string titleParameterValue = e.Name;
                string titleParameterName = StringConstants.SolarisTitleParameterName;
                SetParameter(titleParameterName, titleParameterValue);
            }
            string objParameterValue = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            string objParameterName = StringConstants.SolarisObjectTypeParameterName;
            SetParameter(objParameterName, objParameterValue);

            
            // Negative direct reflection, transmittance and scattering are clamped to zero, so a
            // transmittance of -0.2 is written as 0. Diffuse reflection is kept as is.
            if (lmp.MaterialAnalysis && e != null)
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
                // Fallback used when analysis is disabled or the parent element can no longer be
                // found.
                SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
            }

            SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(lmp.CreationPhaseId));
            // A demolition id of -1 means there is none, so no demolished phase is set.
            if (lmp.DemolitionPhaseId != -1)
                SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(lmp.DemolitionPhaseId));
            
            GC.KeepAlive(this);
        }
    }
}
