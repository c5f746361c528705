/*
 * Railing variant of the analytical model, built from a sketch curve and height, a DirectShape or
 * a Revit Railing, each passed straight to the base class; SetParameters writes its object type
 * onto a parameter.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Alviria.Revit.Analysis
{
    public class FireAnalyticalRailing : AnalyticalRailing
    {
        public FireAnalyticalRailing(Curve sketchCurve, double height, AnalyticalModel owner) : base(sketchCurve, height, owner)
        {


        }

        public FireAnalyticalRailing(DirectShape directShape, FireAnalyticalModel owner) : base(directShape, owner)
        {

        }

        public FireAnalyticalRailing(Autodesk.Revit.DB.Architecture.Railing railing, AnalyticalModel owner) : base(railing, owner)
        {

        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

        }
        public void SetParameters()
        {
            string parameterName;

            // objektu tipo
            string objectType = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            parameterName = StringConstants.SolarisObjectTypeParameterName;
            SetParameter(parameterName, objectType);

            // Keeps this object reachable until after SetParameter returns, so the garbage
            // collector cannot reclaim it earlier.
            GC.KeepAlive(this);
        }

    }

}
