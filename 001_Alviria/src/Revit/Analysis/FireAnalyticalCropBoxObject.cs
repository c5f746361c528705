/*
 * Crop box variant tied to a FireAnalyticalModel owner; its three constructors hand their
 * arguments unchanged to the base class and add no state.
 */
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    public class FireAnalyticalCropBoxObject : AnalyticalCropBoxObject
    {

		public FireAnalyticalCropBoxObject(FireAnalyticalModel owner, double widthOffset, double depthOffset, double heightOffset) : base(owner, widthOffset, depthOffset, heightOffset)
		{
		}

		public FireAnalyticalCropBoxObject(FireAnalyticalModel owner) : base(owner)
        {
        }

        public FireAnalyticalCropBoxObject(DirectShape directShape, FireAnalyticalModel owner) : base(directShape, owner)
        {

        }



        /// <summary>
        /// Empty override: the base UpdateEntity is not called here.
        /// </summary>
        public override void UpdateEntity()
        {
		}

        public void SetParameters()
        {
        }


    }

}
