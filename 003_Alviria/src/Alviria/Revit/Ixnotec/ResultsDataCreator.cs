using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec
{
    public class ResultsDataCreator
    {
        double xOffset;
        double yOffset;
        double minValue;
        double maxValue;
        double unitVectorLength;
        int viewOption;
        public ResultsDataCreator()
        {
            this.xOffset = 0;
            this.yOffset = 0;
            this.unitVectorLength = Utils.UnitConverter.ToInternalFromMeters(1);
            this.minValue = double.MaxValue;
            this.maxValue = double.MinValue;
            this.viewOption = -1;
        }
        public double XOffset
        {
            get
            {
                return this.xOffset;
            }
            set
            {
                this.xOffset = value;
            }
        }
        public double YOffset
        {
            get
            {
                return this.yOffset;
            }
            set
            {
                this.yOffset = value;
            }
        }
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
        public double UnitVectorLength
        {
            get { return this.unitVectorLength; }
            set { this.unitVectorLength = value; }
        }
        public int ViewOption
        {
            get { return this.viewOption; }
            set { this.viewOption = value; }
        }
    }
}
