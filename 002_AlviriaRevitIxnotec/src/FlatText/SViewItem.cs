/*
 * Holds a numbered entry that pairs a brush number with a pen number, and converts it to and from
 * the whitespace-separated line "number brush pen". Parse reads tokens in the same order AsString
 * writes them. Brush and pen both default to 1.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class SViewItem : IObjectBase
  {
    protected SViewItem()
    {
      m_brushNum = 1;
      m_penNum = 1;
    }

    private int m_brushNum;
    public int Brush
    {
      get { return m_brushNum; }
      set { m_brushNum = value; }
    }

    private int m_penNum;
    public int Pen
    {
      get { return m_penNum; }
      set { m_penNum = value; }
    }


    /// <summary>
    /// For Number 4, brush 2 and pen 5 this gives "4 2 5" before the name comment is appended.
    /// </summary>
    public override string AsString()
    {
      string result = null;
      result = string.Format( "{0} {1} {2} ", Number, m_brushNum, m_penNum );
      AppendNameComment( ref result );

      var trim = result.Trim();
      GC.KeepAlive( this );
      return trim;
    }


    /// <summary>
    /// Needs at least three tokens, and further tokens are ignored. Number is set before brush and
    /// pen are read, so a bad brush or pen token still changes Number while Parse returns false.
    /// </summary>
    public override bool Parse( string input )
    {
      ParseNameComment( ref input );

      string[] parts = input.Split(
         new string[] { " ", "\t" },
         StringSplitOptions.RemoveEmptyEntries
      );
      if ( parts.Length >= 3 )
      {
        try
        {
          int pos = 0;

          Number = int.Parse( parts[ 0 ] );
          pos = 1;

          int BrushNum = int.Parse( parts[ 1 ] );
          m_brushNum = BrushNum;
          pos = 2;

          int PenNum = int.Parse( parts[ 2 ] );
          m_penNum = PenNum;
          pos = 3;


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
    /// Compares only brush and pen, not Number.
    /// </summary>
    public static bool operator ==( SViewItem a, SViewItem b )
    {

      return ( ( a.m_brushNum == b.m_brushNum ) && ( a.m_penNum == b.m_penNum ) );
    }

    public static bool operator !=( SViewItem a, SViewItem b )
    {
      return !( a == b );
    }

    public static SViewItem Create( int brushNum, int penNum )
    {
      SViewItem result = new SViewItem();
      result.m_brushNum = brushNum;
      result.m_penNum = penNum;

      return result;
    }

    public static SViewItem Create()
    {
      return new SViewItem();
    }
  }
}
