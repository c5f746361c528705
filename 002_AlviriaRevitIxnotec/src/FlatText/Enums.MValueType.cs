namespace Alviria.Revit.Ixnotec.FlatText
{
    // Value kinds of MValue items (the first number of a row); 101 is the calculated time that GetModelingTime reads.
    public static class MValueType
    {
        public const int MV_CALC_TIME = 101;
    }
}
