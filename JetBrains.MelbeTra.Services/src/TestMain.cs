/*
 * Console entry for the test assembly. With no arguments, or a first argument starting with "-r",
 * it prints the home path. With "-g" it creates every test fixture in this assembly and calls its
 * public Gold method where one exists. Any other argument does nothing.
 */
using System;
using System.Reflection;

using JetBrains.MelbeTra.Util;

using NUnit.Framework;

public sealed class TestMain
{
	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	public static void Main( string[] argv )
  {
    if( argv.Length < 1 || argv[ 0 ].StartsWith( "-r" ) )
    {
      Console.WriteLine( "Home path={0}", PathUtil.HomePath );
      return;
    }

    if( argv[ 0 ].StartsWith( "-g" ) ) // regenerate test data
    {
      Console.WriteLine( "Regenerating tests..." );
      Type[] types = Assembly.GetExecutingAssembly().GetTypes();
      for( int i = 0; i < types.Length; i++ )
      {
        foreach( object attribute in types[ i ].GetCustomAttributes( false ) )
        {
          if( attribute is TestFixtureAttribute )
          {
            // Needs a public parameterless constructor; without one, GetConstructor returns null
            // and the Invoke call throws. Fixtures with no Gold method are skipped.
            object obj = types[ i ].GetConstructor( new Type[ 0 ] ).Invoke( new object[ 0 ] );
            MethodInfo goldMethod = obj.GetType().GetMethod( "Gold" );
            if( goldMethod == null )
              continue;
            goldMethod.Invoke( obj, new object[ 0 ] );
          }
        }
      }
    }
  }
}
