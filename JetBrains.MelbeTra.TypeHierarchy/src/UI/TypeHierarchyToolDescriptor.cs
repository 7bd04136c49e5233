/*
 * Describes the type hierarchy tool window to the window framework: its ID, display name, and no
 * image or shortcut.
 */
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.TypeHierarchy.UI
{
  [ToolDescriptor(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  internal class TypeHierarchyToolDescriptor : IToolDescriptor
  {
    /// <summary>
    /// TypeHierarchyWindowManager keys the container and every tab's layout on this ID.
    /// </summary>
    public const string ID = "TypeHierarchyTool2";

    public string Id
    {
      get { return ID; }
    }

    public Image Image
    {
      get { return null; }
    }

    public string Name
    {
      get { return "Type Hierarchy"; }
    }

    public string ShortcutString
    {
      get { return null; }
    }
  }
}
