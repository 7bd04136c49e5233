/*
 * Abstract set of UI fonts resolved as a shell component. Instance asks the shell for the
 * registered implementation on every access, so callers never construct one. Only the lookup font
 * and its use-editor-font flag are writable.
 */
using System.Drawing;
using JetBrains.MelbeTra.Component;
using System.Drawing.Drawing2D;

namespace JetBrains.MelbeTra.CommonControls
{
  [JetBrains.MelbeTra.Shell.ShellComponentInterface(ProgramConfigurations.All)]
  public abstract class FontsManager
  {
    public static FontsManager Instance
    {
      get { return (FontsManager)Shell.Shell.Instance.GetComponent(typeof(FontsManager)); }
    }

    public abstract bool UseEditorFontForLookups { get; set; }

    public abstract Font EditorFont { get; }

    public abstract Font LookupFont { get; set; }

    public abstract Font ListFont { get; }

    public abstract Font TipFont { get; }

    public abstract Font DialogFont { get; }

    public abstract Font MenuFont { get; }
  }
}
