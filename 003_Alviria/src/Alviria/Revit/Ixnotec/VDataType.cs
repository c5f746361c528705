namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// VData record type codes saved with a view shot: the group tree (properties pane), the
    /// results selectors ("Value1"/"Value2") and the animation slider ("Slider").
    /// </summary>
    public static class VDataType
    {
        public const int DT_GROUPS = 201;
        public const int DT_RESULTS_CONTROL_HOLDER = 202;
        public const int DT_ANIMATION_CONTROL_HOLDER = 203;
    }
}
