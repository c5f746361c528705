/*
 * Represents a numbered pass case that carries no data besides its number. It is written and read
 * as a line holding that number, with the name comment handled by AppendNameComment and
 * ParseNameComment.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class PassCaseItem : IObjectBase
  {
    protected PassCaseItem()
    {
    }

    
    public override string AsString()
    {
      string result = null;
      result = string.Format("{0} ", Number);
      AppendNameComment( ref result );

      var trim = result.Trim();
      GC.KeepAlive( this );
      return trim;
    }


    /// <summary>
    /// Any line whose first token is an integer parses, and further tokens are ignored.
    /// </summary>
    public override bool Parse(string input)
    {
      ParseNameComment( ref input );

      string[] parts = input.Split(
         new string[] { " ", "\t" },
         StringSplitOptions.RemoveEmptyEntries
      );
      if ( parts.Length >= 1 )
      {
        try
        {
          int pos = 0;

          Number = int.Parse( parts[ 0 ] );
          pos = 1;
          
          GC.KeepAlive( this );
          return true;
        }
        catch ( Exception ex )
        {
        }

      }
      return false;
    }


    public static PassCaseItem Create()
    {
      return new PassCaseItem();
    }

    /// <summary>
    /// Equality depends only on Number.
    /// </summary>
    public static bool operator ==( PassCaseItem a, PassCaseItem b )
    {
      return( a.Number == b.Number );
    }

    public static bool operator !=( PassCaseItem a, PassCaseItem b )
    {
      return !( a == b );
    }
  }
}
