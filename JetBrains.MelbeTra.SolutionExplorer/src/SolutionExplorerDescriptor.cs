/*
 * Describes the solution explorer tool window: a fixed id, the display name "Solution Explorer",
 * no image and an empty shortcut. The attribute carries the HAS_ENVIRONMENT configuration flag.
 */
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  /// <summary>
  /// Solution explorer tool window descriptor
  /// </summary>
  [ToolDescriptor(ProgramConfigurations.HAS_ENVIRONMENT)]
  public class SolutionExplorerDescriptor : IToolDescriptor
  {
    /// <summary>
    /// A constant, so other code can refer to this tool window's id without creating a descriptor.
    /// </summary>
    public const string ID = "SolutionExplorer";
    public string Id
    {
      get
      {
        return ID;
      }
    }

    public Image Image
    {
      get { return null; }
    }

    public string Name
    {
      get
      {
        return "Solution Explorer";
      }
    }

    public string ShortcutString
    {
      get
      {
        return string.Empty;
      }
    }
  }

}
