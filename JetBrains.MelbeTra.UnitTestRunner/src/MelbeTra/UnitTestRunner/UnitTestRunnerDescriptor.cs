using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.UnitTestRunner
{
  /// <summary>
  /// The tool window of the unit test runner, which a run fills and ActivateUnitTestRunner shows. No icon, no
  /// shortcut.
  /// </summary>
  [ToolDescriptor(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  public class UnitTestRunnerDescriptor : IToolDescriptor
  {
    public const string ID = "UnitTestRunner";

    public string Id
    {
      get { return ID; }
    }

    public string Name
    {
      get { return "Unit Test Runner"; }
    }

    public Image Image
    {
      get { return null; }
    }

    public string ShortcutString
    {
      get { return string.Empty; }
    }
  }
}
