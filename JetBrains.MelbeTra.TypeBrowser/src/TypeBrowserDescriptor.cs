/*
 * Describes the type browser tool to window management: a fixed id that TypeBrowserTool also uses,
 * a display name, no image and an empty shortcut, tagged with the VS_ADDIN program configuration.
 */
using System;
using System.Drawing;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.TypeBrowser
{
  [ToolDescriptorAttribute(ProgramConfigurations.VS_ADDIN)]
  public class TypeBrowserDescriptor : IToolDescriptor
  {
    public const string ID = "TypeBrowser";

    public string Id
    {
      get
      {
        return ID;
      }
    }

    public Image Image
    {
      get
      {
        return null;
      }
    }

    public string Name
    {
      get
      {
        return "Type Browser";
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
