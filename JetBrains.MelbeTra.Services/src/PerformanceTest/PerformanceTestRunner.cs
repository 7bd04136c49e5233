/*
 * Runs one performance test inside a unit-test shell. Initialize reads the test's library paths
 * and source data from its XML node, and the unpack command from the shared configuration node.
 * RunTest then starts the shell, passes those values to the test's Run and returns the test's
 * Ticks. The shell is shut down and released whether or not the test throws.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.TestFramework;

namespace PerformanceTest
{
  /// <summary>
  /// Summary description for PerformanceTestRunner.
  /// </summary>
  [Serializable]
  public class PerformanceTestRunner : IPerformanceTestRunner
  {
    private const string LIBRARY_TAG = "Library";
    private const string UNPACK_CMD_TAG = "UnpackCmd";
    private const string SOURCE_DATA_TAG = "Source";

    public string[] Libraries;
    public string SourceData;
    public string UnpackCmd;

    /// <summary>
    /// Libraries gets one entry per Library child of testNode, in document order; no such children
    /// gives an empty array. A missing UnpackCmd or Source element makes SelectSingleNode return
    /// null, and reading InnerText then throws NullReferenceException.
    /// </summary>
    public void Initialize( XmlNode configNode, XmlNode testNode )
    {
      System.Collections.ArrayList list = new System.Collections.ArrayList();
      foreach( XmlNode node in testNode.SelectNodes( LIBRARY_TAG ) )
        list.Add( node.InnerText );
      Libraries = (string[])list.ToArray( typeof( string ) );

      UnpackCmd = configNode.SelectSingleNode( UNPACK_CMD_TAG ).InnerText;
      SourceData = testNode.SelectSingleNode( SOURCE_DATA_TAG ).InnerText;
    }

    public int RunTest( object testInstance )
    {
      BasePerformanceTest test = (BasePerformanceTest)testInstance;

      // The shell model must be initialised before Instance is used. The finally block shuts it
      // down and releases it even when Run throws, so the next run starts fresh.
      try
      {
        JetBrains.MelbeTra.Shell.Shell.InitUnitTestModel();

        JetBrains.MelbeTra.Shell.Shell.Instance.Startup();

        test.Run( SourceData, Libraries, UnpackCmd );
      }
      finally
      {
        JetBrains.MelbeTra.Shell.Shell.Instance.Shutdown();
        JetBrains.MelbeTra.Shell.Shell.Release();
      }

      // Ticks is read after the shell is released, so it holds what Run recorded.
      return test.Ticks;
    }
  }
}
