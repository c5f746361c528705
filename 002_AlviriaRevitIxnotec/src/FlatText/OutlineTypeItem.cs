/*
 * Holds one numbered outline type with three lengths (elevation, wall height and height) and
 * converts it to and from a single text line. Numbers are always written and read with the en-US
 * culture, so the decimal separator is a point whatever the machine settings are. AsString and
 * Parse use the same field order and must be changed together. The static Create methods are the
 * only way to get an instance.
 */
using System;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class OutlineTypeItem : IObjectBase
  {
    /// <summary>
    /// Defaults are elevation 0 and both heights 3.
    /// </summary>
    protected OutlineTypeItem()
    {
      m_elevation = 0;
      m_height = ( 3 );
      m_wallHeight = ( 3 );
    }

    private double m_elevation;
    public double Elevation
    {
      get { return m_elevation; }
      set { m_elevation = value; }
    }
    
    private double m_wallHeight;
    public double WallHeight
    {
      get { return m_wallHeight; }
      set { m_wallHeight = value; }
    }

    private double m_height;
    public double Height
    {
      get { return m_height; }
      set { m_height = value; }
    }


    /// <summary>
    /// The 0.### format keeps at most three decimals, so 1.23456 is written as 1.235 and 3.0 as 3.
    /// </summary>
    public override string AsString()
    {
      string result = null;
      result = string.Format(
           CultureInfo.CreateSpecificCulture( "en-US" ),
          "{0} {1:0.###} {2:0.###} {3:0.###}",
          Number,
          m_elevation,
          m_wallHeight,
          m_height
       );

      AppendNameComment( ref result );

      var trim = result.Trim();
      GC.KeepAlive( this );
      return trim;
    }

    /// <summary>
    /// Requires exactly four tokens. Fields are assigned as each token parses, so a failure on a
    /// later token leaves Number and the earlier fields already updated while Parse returns false.
    /// </summary>
    public override bool Parse( string input )
    {
      ParseNameComment( ref input );

      string[] parts = input.Split(
         new string[] { " ", "\t" },
         StringSplitOptions.RemoveEmptyEntries
      );
      if ( parts.Length == 4 )
      {
        try
        {
          int pos = 0;

          Number = int.Parse( parts[ 0 ] );
          pos = 1;

          double elevation = double.Parse(
             parts[ 1 ],
             NumberStyles.Float,
            CultureInfo.CreateSpecificCulture( "en-US" )
          );
          m_elevation = elevation;
          pos = 2;

          double wallHeight = double.Parse(
             parts[ 2 ],
             NumberStyles.Float,
            CultureInfo.CreateSpecificCulture( "en-US" )
          );
          m_wallHeight = wallHeight;

          pos = 3;

          double height = double.Parse(
             parts[ 3 ],
             NumberStyles.Float,
            CultureInfo.CreateSpecificCulture( "en-US" )
          );
          
          m_height = height;
          pos = 4;

          GC.KeepAlive( this );
          return true;
        }
        catch ( Exception ex )
        {
        }

      }
      return false;
    }

    public static OutlineTypeItem Create( double elevation, double wallHeight, double height )
    {
      OutlineTypeItem result = new OutlineTypeItem();
      result.m_elevation = elevation;
      result.m_wallHeight = wallHeight;
      result.m_height = height;

      return result;
    }

    public static OutlineTypeItem Create()
    {
      return new OutlineTypeItem();
    }

    /// <summary>
    /// Compares the three lengths within 0.001 and ignores Number. Because AsString rounds to three
    /// decimals, a value that is written and reparsed still compares equal: 1.2344 becomes 1.234, a
    /// difference of 0.0004.
    /// </summary>
    public static bool operator ==( OutlineTypeItem a, OutlineTypeItem b )
    {
      if ( object.ReferenceEquals( a, b ) ) return true;
      if ( object.ReferenceEquals( a, null ) || object.ReferenceEquals( b, null ) ) return false;
      return
        ( Math.Abs( a.m_elevation - b.m_elevation ) < 0.001 &&
        Math.Abs( a.m_wallHeight - b.m_wallHeight ) < 0.001 &&
        Math.Abs( a.m_height - b.m_height ) < 0.001 );
    }

    public static bool operator !=( OutlineTypeItem a, OutlineTypeItem b )
    {
      return !( a == b );
    }
  }
}
