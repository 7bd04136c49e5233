/*
 * Parses program arguments into leading /key or /key=value switches and the positional parameters
 * that follow. Values are stored under the key as written and under its invariant lower-case form,
 * so lookups can be case-sensitive or not. A repeated key collects all its values in order.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.Collections;
  using System.Globalization;

  public class CommandLine : ICommandLine
  {
    private Hashtable myKeyValues = new Hashtable();
    private Hashtable myLoweredKeyValues = new Hashtable();
    private string[] myKeys;
    private string[] myParameters;

    public CommandLine( string[] args )
    {
      int i = 0;
      ArrayList keys = new ArrayList();

      // Parsing stops at the first argument not starting with '/', so any later switch-like text
      // stays a parameter.
      for ( ; i < args.Length; i++ )
      {
        string arg = args[ i ];
        // An empty argument is not a switch, so it starts the positional parameters.
        if ( arg.Length == 0 || arg[ 0 ] != '/' )
          break;
        string value = null;
        int p = arg.IndexOf( '=' );
        string key;
        // Examples: "/v" gives key v with no value; "/out=a.txt" gives key out and value a.txt;
        // "/out=" gives value "" rather than null, so it is still recorded.
        if ( p == -1 )
          key = arg.Substring( 1 );
        else
        {
          key = arg.Substring( 1, p - 1 );
          value = p == arg.Length - 1 ? "" : arg.Substring( p + 1 );
        }
        // Keys are recorded in order, duplicates included, whether or not they carry a value.
        keys.Add( key );

        if ( value != null )
        {
          ArrayList list = (ArrayList) myKeyValues[ key ];
          if ( list == null )
          {
            list = new ArrayList();
            myKeyValues[ key ] = list;
          }
          list.Add( value );

          string loweredKey = key.ToLower( CultureInfo.InvariantCulture );
          list = (ArrayList) myLoweredKeyValues[ loweredKey ];
          if ( list == null )
          {
            list = new ArrayList();
            myLoweredKeyValues[ loweredKey ] = list;
          }
          list.Add( value );
        }
      }

      myKeys = (string[]) keys.ToArray( typeof( string ) );

      // Example: for "/a x y" the loop stops at i = 1, so Parameters is {x, y}.
      int l = args.Length - i;
      myParameters = new string[ l ];
      if ( l > 0 )
        Array.Copy( args, i, myParameters, 0, l );
    }

    public string[] Keys
    {
      get
      {
        return myKeys;
      }
    }

    public bool IsKeyDefined( string key, bool caseSensitive )
    {
      if ( !caseSensitive )
        key = key.ToLower( CultureInfo.InvariantCulture );
      for ( int i = 0, n = myKeys.Length; i < n; i++ )
      {
        string key2 = myKeys[ i ];
        if ( !caseSensitive )
          key2 = key2.ToLower( CultureInfo.InvariantCulture );
        if ( key2 == key )
          return true;
      }
      return false;
    }

    public string GetKeyValue( string key, bool caseSensitive )
    {
      // Null when the key has no value or has more than one; GetKeyValues returns them all.
      ArrayList list = (ArrayList) ( caseSensitive ? myKeyValues[ key ] : myLoweredKeyValues[ key.ToLower( CultureInfo.InvariantCulture ) ] );
      if ( list == null )
        return null;
      if ( list.Count != 1 )
        return null;
      return (string) list[ 0 ];
    }

    public string[] GetKeyValues( string key, bool caseSensitive )
    {
      ArrayList list = (ArrayList) ( caseSensitive ? myKeyValues[ key ] : myLoweredKeyValues[ key.ToLower( CultureInfo.InvariantCulture ) ] );
      if ( list == null )
        return new string[ 0 ];
      return (string[]) list.ToArray( typeof( string ) );
    }

    public string[] Parameters
    {
      get
      {
        return myParameters;
      }
    }
  }
}
