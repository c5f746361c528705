/*
 * Holds one numbered pass-data record: an opening coefficient plus two lists of integers,
 * PassCases and Passes, and turns it into one text line and back. On the line the two lists are
 * separated by a 0 token, which AsString and Parse both rely on, so neither list can hold 0 across
 * a round trip. Numbers are formatted and parsed with the en-US culture, so the decimal separator
 * is always a point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class PassDataItem : IObjectBase
  {
    protected PassDataItem()
    {
      m_passCases = new List< int > ();
      m_passes = new List< int > ();
    }

    private double m_openCoef;
    public double OpenCoef
    {
      get { return m_openCoef; }
      set { m_openCoef = value; }
    }

    private List<int> m_passCases;
    public List<int> PassCases
    {
      get { return m_passCases; }
      set { m_passCases = value; }
    }

    private List<int> m_passes;
    public List<int> Passes
    {
      get { return m_passes; }
      set { m_passes = value; }
    }


    /// <summary>
    /// For Number 2, OpenCoef 0.5, PassCases [1, 3] and Passes [4], the line is "2 0.5 1 3 0 4"
    /// before the name comment. The 0 separator is written even when both lists are empty.
    /// </summary>
    public override string AsString()
    {
      string result = null;
      result = string.Format(
        CultureInfo.CreateSpecificCulture( "en-US" ),
        "{0} {1:0.###} ",
        Number, m_openCoef
      );

      foreach ( int passCase in m_passCases )
      {
        string text = string.Format( "{0} ", passCase );
        result = result + text;
      }

      result = result + "0 ";

      foreach ( int pass in m_passes )
      {
        string text = string.Format( "{0} ", pass );
        result = result + text;
      }

      AppendNameComment( ref result );

      var trim = result.Trim();
      GC.KeepAlive( this );
      return trim;
    }


    /// <summary>
    /// Needs at least four tokens: the number, the coefficient, and at least two list values or
    /// separators. All tokens from the third onward are read.
    /// </summary>
    public override bool Parse( string input )
    {
      ParseNameComment( ref input );

      string[] parts = input.Split(
         new string[] { " ", "\t" },
         StringSplitOptions.RemoveEmptyEntries
      );
      if ( parts.Length >= 4 )
      {
        try
        {
          int pos = 0;

          Number = int.Parse( parts[ 0 ] );
          m_openCoef = double.Parse( parts[ 1 ], NumberStyles.Float, CultureInfo.CreateSpecificCulture( "en-US" ) );
          pos = 2;

          // Lists are cleared before reading, so earlier contents are replaced. A bad token later
          // still leaves them partly filled, and Parse returns false.
          m_passCases.Clear();
          m_passes.Clear();

          bool beforeSeparator = true;
          while ( pos < parts.Length )
          {
            int value = int.Parse( parts[ pos ] );

            // Every 0 switches to Passes and is itself skipped, so "2 0.5 1 0 4 0 5" gives
            // PassCases [1] and Passes [4, 5].
            if ( value == 0 )
            {
              ++pos;
              beforeSeparator = false;
              continue;
            }

            if ( beforeSeparator )
              m_passCases.Add( value );
            else
              m_passes.Add( value );

            ++pos;
          }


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
    /// Compares only the two lists, not Number or OpenCoef, and ignores order. Counts must match,
    /// and every value seen in either list must appear in both.
    /// </summary>
    public static bool operator ==( PassDataItem a, PassDataItem b )
    {
      if ( a.PassCases.Count != b.PassCases.Count )
        return false;

      if ( a.Passes.Count != b.Passes.Count )
        return false;

      HashSet< int > distinct = new HashSet< int >();

      foreach ( int x in a.PassCases )
        distinct.Add( x );
      foreach ( int x in b.PassCases )
        distinct.Add( x );

      foreach ( int x in distinct )
      {
        if ( !a.PassCases.Contains( x ) || !b.PassCases.Contains( x ) )
          return false;
      }

      distinct.Clear();

      foreach ( int x in a.Passes )
        distinct.Add( x );
      foreach ( int x in b.Passes )
        distinct.Add( x );

      foreach ( int x in distinct )
      {
        if ( !a.Passes.Contains( x ) || !b.Passes.Contains( x ) )
          return false;
      }

      return true;
    }

    public static bool operator !=( PassDataItem a, PassDataItem b )
    {
      return !( a == b );
    }

    /// <summary>
    /// Stores the given list instances rather than copies, so later changes to those lists show
    /// through in this item.
    /// </summary>
    public static PassDataItem Create( double openCoef, List< int > passCaseNums, List< int > passNums )
    {
      PassDataItem result = new PassDataItem();
      result.m_openCoef = openCoef;
      result.m_passCases = passCaseNums;
      result.m_passes = passNums;
      return result;
    }

    public static PassDataItem Create()
    {
      return new PassDataItem();
    }
  }
}
