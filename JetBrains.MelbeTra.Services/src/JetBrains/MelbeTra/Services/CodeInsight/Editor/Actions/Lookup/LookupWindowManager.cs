/*
 * Static access point for lookup windows: LookupFont returns the editor font or the dedicated
 * lookup font, depending on the fonts manager's setting at each read. Instance forwards to the UI
 * manager's lookup window manager. The private constructor prevents instances.
 */
using System.Drawing;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor.RangeMarkers;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
  public class LookupWindowManager
  {
    public static Font LookupFont
    {
      get
      {
        if ( FontsManager.Instance.UseEditorFontForLookups )
        {
          return FontsManager.Instance.EditorFont;
        }
        else
        {
          return FontsManager.Instance.LookupFont;
        }
      }
    }


    public static ILookupWindowManager Instance
    {
      get { return UIManager.Instance.LookupWindowManager; }
    }

    private LookupWindowManager( )
    {
    }
  }
}
