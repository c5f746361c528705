/*
 * Holds the entries of the @A-SVIEW section, keyed by number, and converts the section to and from
 * text. AsString writes a header with the section name, then one SViewItem line per entry in
 * ascending number order. Parse hands each usable input line to a new SViewItem and stores those
 * that parse.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public class SViewScheldue : IScheldueBase
  {
    protected SViewScheldue( IxnotecModel parent )
      : this()
    {
      Parent = parent;
    }
    
    protected SViewScheldue()
    {
      Name = "@A-SVIEW";
      m_items = new SortedDictionary< int,SViewItem >();
    }
    
    private SortedDictionary<int,SViewItem > m_items;
    public SortedDictionary<int, SViewItem> Items {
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
    /// An empty section returns an empty string with no header. Otherwise each item's line is
    /// followed by CRLF.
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

      foreach ( KeyValuePair< int, SViewItem > item in Items )
      {
        text = item.Value.AsString();
        row = "{0}\r\n";
        result += string.Format( row, text );
      }
      GC.KeepAlive( this );
      return result;
    }
    
    
    /// <summary>
    /// Skips empty lines and lines beginning with // after trimming, ignores rejected lines, and
    /// always returns true.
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
          SViewItem item = SViewItem.Create();
          item.Parent = this;

          // Add throws ArgumentException when a number repeats, and that exception leaves Parse
          // uncaught.
          if ( item.Parse( str.Trim() ) )
            Items.Add( item.Number, item );
        }
        str = reader.ReadLine();
      }
      while ( str != null );
      
      GC.KeepAlive( this );
      return true;
    }
    
    public static SViewScheldue Create( IxnotecModel parent )
    {
      return new SViewScheldue( parent );
    }
    
    public static SViewScheldue Create()
    {
      return new SViewScheldue();
    }
  }
}
