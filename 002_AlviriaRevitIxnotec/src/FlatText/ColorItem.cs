/*
 * Holds one numbered colour as four integer channels and converts it to and from a single
 * whitespace-separated text line. AsString writes the number, then red, green, blue and alpha in
 * that order, and Parse reads them back in the same order, so the two must change together.
 * Instances come only from the static Create methods because the constructor is protected.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class ColorItem : IObjectBase
  {
    /// <summary>
    /// Each channel starts at 128 when no values are given.
    /// </summary>
    protected ColorItem()
    {
      m_red = 128;
      m_green = 128;
      m_blue = 128;
      m_Alpha = 128;
    }

    private int m_red;
    public int Red
    {
      get { return m_red; }
      set { m_red = value; }
    }

    private int m_green;
    public int Green
    {
      get { return m_green; }
      set { m_green = value; }
    }

    private int m_blue;
    public int Blue
    {
      get { return m_blue; }
      set { m_blue = value; }
    }

    private int m_Alpha;
    public int Alpha
    {
      get { return m_Alpha; }
      set { m_Alpha = value; }
    }


    /// <summary>
    /// For Number 3 with channels 255, 0, 0 and 128 this gives "3 255 0 0 128" before the name
    /// comment is appended. Trim removes the trailing space left by the format. Channel values are
    /// written exactly as stored, with no range check.
    /// </summary>
    public override string AsString()
    {
      string result = null;
      result = string.Format(
         "{0} {1} {2} {3} {4} ",
         Number,
         m_red,
         m_green,
         m_blue,
         m_Alpha
      );
      AppendNameComment( ref result );

      var trim = result.Trim();
      GC.KeepAlive( this );
      return trim;
    }


    /// <summary>
    /// Needs at least five tokens, split on spaces or tabs with empty entries removed. Tokens after
    /// the fifth are ignored.
    /// </summary>
    public override bool Parse( string input )
    {
      ParseNameComment( ref input );

      string[] parts = input.Split(
         new string[] { " ", "\t" },
         StringSplitOptions.RemoveEmptyEntries
      );
      if ( parts.Length >= 5 )
      {
        try
        {
          int pos = 0;

          int number = int.Parse( parts[ 0 ] );
          pos = 1;

          int red = int.Parse( parts[ 1 ] );
          pos = 2;

          int green = int.Parse( parts[ 2 ] );
          pos = 3;

          int blue = int.Parse( parts[ 3 ] );
          pos = 4;

          int Alpha = int.Parse( parts[ 4 ] );
          pos = 5;

          // Fields are set only after all five tokens parse. A malformed or overflowing token
          // therefore leaves the item unchanged, and Parse returns false.
          Number = number;
          m_red = red;
          m_green = green;
          m_blue = blue;
          m_Alpha = Alpha;

          GC.KeepAlive( this );
          return true;
        }
        catch ( Exception ex )
        {
        }

      }
      return false;
    }

    /// <summary>
    /// Compares only the four channels, not Number. Two entries with different numbers but the same
    /// colour are equal.
    /// </summary>
    public static bool operator ==( ColorItem a, ColorItem b )
    {
      if ( object.ReferenceEquals( a, b ) )
        return true;
      if ( object.ReferenceEquals( a, null ) || object.ReferenceEquals( b, null ) )
        return false;
      return (
        a.m_red == b.m_red &&
        a.m_green == b.m_green &&
        a.m_blue == b.m_blue &&
        a.m_Alpha == b.m_Alpha );
    }

    public static bool operator !=( ColorItem a, ColorItem b )
    {
      return !( a == b );
    }

    public static ColorItem Create( int red, int green, int blue, int alpha )
    {
      ColorItem result = new ColorItem();
      result.m_red = red;
      result.m_green = green;
      result.m_blue = blue;
      result.m_Alpha = alpha;

      return result;
    }

    public static ColorItem Create()
    {
      return new ColorItem();
    }
  }
}
