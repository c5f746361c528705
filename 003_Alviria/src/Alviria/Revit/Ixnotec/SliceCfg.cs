/*
 * Holds three shared colours for section slices, slice contours and mesh contours in a
 * process-wide singleton. The defaults are set once when the type is initialized, and any caller
 * can read or replace them through Instance.
 */
namespace Alviria.Revit.Ixnotec
{
  public class SliceCfg
  {
    /// <summary>
    /// Private copy constructor that always throws, so the single instance cannot be duplicated.
    /// </summary>
    SliceCfg(SliceCfg A_0)
    {
      throw new System.InvalidOperationException("singleton cannot be copy-constructed");
    }

    private SliceCfg()
    {
      sliceColor_ = new Color(240, 240, 240, 50);
      sliceContourColor_ = new Color(255, 0, 0, 0);
      meshContourColor_ = new Color(0, 0, 255, 0);
    }

    public Color SliceColor
    {
      get { return sliceColor_; }
      set { sliceColor_ = value; }
    }

    public Color SliceContourColor
    {
      get { return sliceContourColor_; }
      set { sliceContourColor_ = value; }
    }

    public Color MeshContourColor
    {
      get { return meshContourColor_; }
      set { meshContourColor_ = value; }
    }

    public static SliceCfg Instance
    {
      get
      {
        return instance_;
      }
    }

    static readonly SliceCfg instance_ = new SliceCfg();

    Color sliceColor_;

    Color sliceContourColor_;

    Color meshContourColor_;
  }
}
