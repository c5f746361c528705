using System;
using System.Text;
using Autodesk.Revit.DB;
using Alviria;
using Alviria.Revit;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
	public class FireAnalyticalRoomsDivider : AnalyticalRoomsDivider 
    {
        public FireAnalyticalRoomsDivider(Curve dividerCurve, AnalyticalModel owner) :
            base(dividerCurve, owner)
        {
        }


        /// <summary>
        /// Konstruktor obiektu reprezentującego podział pomieszczeń.
        /// </summary>
        /// 
        /// <param name="directShape">
        /// Bezpośredni kształt Revitowy reprezentujący obiekt podziału.
        /// </param>
        /// <param name="owner">
        /// Model analityczny, do którego należy obiekt.
        /// </param>
        public FireAnalyticalRoomsDivider(DirectShape directShape, FireAnalyticalModel owner) :
            base(directShape, owner)
        {
        }


        /// <summary>
        /// Aktualizuje własności podziału.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }


        /// <summary>
        /// Ustawia wartości właściwości obiektu.
        /// </summary>
        public void SetParameters()
        {
            string objectType = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            SetParameter(StringConstants.SolarisObjectTypeParameterName, objectType);
            GC.KeepAlive(this);
        }
    }
}
