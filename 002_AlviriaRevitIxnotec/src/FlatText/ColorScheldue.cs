/*
 * Keeps the colour entries of the @A-COLOR section, keyed by their number, and turns the whole
 * section into text and back. AsString emits a header line with the section name, followed by one
 * ColorItem line per entry in ascending number order. Parse builds a ColorItem from each usable
 * line of the input.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class ColorScheldue : IScheldueBase
  {
    protected ColorScheldue( IxnotecModel parent )
      : this()
    {
      Parent = parent;
    }
    
    protected ColorScheldue()
    {
      Name = "@A-COLOR";
      m_items = new SortedDictionary< int,ColorItem >();
    }
    
    private SortedDictionary<int,ColorItem > m_items;
    public SortedDictionary<int, ColorItem> Items {
      get { return m_items; }
      set { m_items = value; }
    }

    public override bool IsEmpty()
    {
      bool result = ( Items.Count == 0 );
      GC.KeepAlive( this );
      return result;
    }

    /// <summary>
    /// An empty collection yields an empty string with no header. Otherwise the text starts with a
    /// line break, as in "\r\n@A-COLOR\r\n1 255 0 0 128\r\n".
    /// </summary>
    public override string AsString()
    {
      if ( Items.Count == 0 )
      {
        GC.KeepAlive( this );
        return string.Empty;
      }

      string result, row, text;

      result = string.Format( "\r\n{0}\r\n", Name );

      foreach ( KeyValuePair< int, ColorItem > item in Items )
      {
        text = item.Value.AsString();
        row = "{0}\r\n";
        result += string.Format( row, text );
      }
      GC.KeepAlive( this );
      return result;
    }
    
    
    /// <summary>
    /// Skips empty lines and lines that start with // after trimming, and drops lines that
    /// ColorItem.Parse rejects. The method returns true in every case.
    /// </summary>
    public override bool Parse( string input )
    {
      StringReader reader = new StringReader( input );
      string str = string.Empty;
      
      str = reader.ReadLine();
      
      if ( str != null )
      do
      {
        if ( !str.Trim().StartsWith( "//" ) && !string.IsNullOrEmpty( str ) )
        {
          ColorItem item = ColorItem.Create();
          item.Parent = this;

          // Indexer assignment means a later line with the same number replaces the earlier entry
          // instead of throwing.
          if ( item.Parse( str.Trim() ) )
            Items[ item.Number ] = item;
        }
        str = reader.ReadLine();
      }
      while ( str != null );
      
      GC.KeepAlive( this );
      return true;
    }
    
    public static ColorScheldue Create( IxnotecModel parent )
    {
      return new ColorScheldue( parent );
    }
    
    public static ColorScheldue Create()
    {
      return new ColorScheldue();
    }
  }
}
