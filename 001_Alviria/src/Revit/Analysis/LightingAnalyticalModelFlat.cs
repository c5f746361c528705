/*
 * Lighting-model flat that adds nothing to AnalyticalFlat. It is built either from a native
 * room-splitter group with level and flat numbers, or from a stored DirectShape.
 */
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    public class LightingAnalyticalModelFlat : AnalyticalFlat
    {
        /// <summary>
        /// Must be declared unsafe because it receives a raw CGroup pointer.
        /// </summary>
        public unsafe LightingAnalyticalModelFlat(RoomSplitter.CGroup* CGroup, AnalyticalModel owner, ElementId levelId, int levelNum, int flatNum) :
            base(CGroup, owner, levelId, levelNum, flatNum)
        {
        }

        public LightingAnalyticalModelFlat(DirectShape directShape, LightingAnalyticalModel owner) :
            base(directShape, owner)
        {
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }
    }
}
