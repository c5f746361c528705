namespace Alviria.Revit.Ixnotec
{
    // One row of the slice table: SliceSection 0 - X, 1 - Y, 2 - Z; SliceType 0 global, 1 local; SliceValue 0 projection, 1 approximation.
    public class SliceInfo
    {
        public int Number { get; set; }
        public bool SliceDisplay { get; set; }
        public int SliceType { get; set; }
        public int SliceValue { get; set; }
        public int SliceSection { get; set; }
        public double SliceCoord { get; set; }
    }
}
