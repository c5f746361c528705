/*
 * Property object variant tied to a FireAnalyticalModel owner; both constructors forward to the
 * base class unchanged.
 */
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    public class FireAnalyticalPropertyObject : AnalyticalPropertyObject
    {

        public FireAnalyticalPropertyObject(FireAnalyticalModel owner) : base(owner)
        {
        }

        public FireAnalyticalPropertyObject(DirectShape directShape, FireAnalyticalModel owner) : base(directShape, owner)
        {
        }


        /// <summary>
        /// Empty override, so the base UpdateEntity is not run.
        /// </summary>
        public override void UpdateEntity()
        {
        }

        public void SetParameters()
        {
        }
    }

}
