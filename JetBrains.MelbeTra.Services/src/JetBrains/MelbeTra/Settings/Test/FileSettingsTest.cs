/*
 * Fixture rooted at the settings test-data folder; a private property gives the full test name of
 * its settings.xml.
 */
using NUnit.Framework;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Settings.Test
{
  [TestFixture]
  public class FileSettingsTest : BaseTest
  {
    protected override string LocalTestDataPath
    {
      get { return @"settings"; }
    }

    private string TestFileName
    {
      get { return GetFullTestName("settings.xml"); }
    }
  }
}
