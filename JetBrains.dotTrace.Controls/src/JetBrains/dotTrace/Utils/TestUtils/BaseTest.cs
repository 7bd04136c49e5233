using System;
using System.IO;

namespace JetBrains.dotTrace.Utils.TestUtils
{
  /// <summary>
  /// The profiler tests' data folder: "data" beside the test assembly.
  /// </summary>
  public class BaseTest
  {
    public static string BaseTestPath
    {
      get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
    }
  }
}
