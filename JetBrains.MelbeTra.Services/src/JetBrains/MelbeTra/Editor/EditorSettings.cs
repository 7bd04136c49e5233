/*
 * Holds fixed editor options: the plain and bold fonts, tab size, whether tabs are used, and
 * indent size. It also holds a table of gutter colors by highlight kind. The constructor fills
 * that table with seven entries. GetGutterColor reads a color back and returns Color.Empty for any
 * kind not listed. Colors are stored as packed ARGB integers in an integer hash table through a
 * nested wrapper.
 */
using System.Drawing;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Class hold underlying editor settings.
  /// </summary>
  public class EditorSettings
  {
    //---------------------------------------------

    private readonly Font myPlainFont;
    private readonly Font myBoldFont;
    private readonly uint myTabSize;
    private readonly bool myUseTabs;
    private readonly uint myIndentSize;
    
    private readonly MyHighlightInfoTypeToColorHashtable myHighlightInfoTypeToGutterColorMap = new MyHighlightInfoTypeToColorHashtable();
    //---------------------------------------------
    public EditorSettings( Font plainFont, Font boldFont, uint tabSize, bool useTabs, uint indentSize )
    {
      myPlainFont = plainFont;
      myBoldFont = boldFont;
      myTabSize = tabSize;
      myUseTabs = useTabs;
      myIndentSize = indentSize;
      
      // Both error kinds share red, while warnings, strict warnings and dead code share orange, so
      // the gutter does not tell those kinds apart.
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.ERROR] = Color.Red;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.ERROR_UNDERLINED] = Color.Red;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.WARNING] = Color.Orange;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.STRICT_WARNING] = Color.Orange;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.USAGE] = Color.DeepSkyBlue;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.WRITE_USAGE] = Color.LightBlue;
      myHighlightInfoTypeToGutterColorMap[HighlightInfoType.DEADCODE] = Color.Orange;
    }
    //---------------------------------------------

    //- Editor Options  --------------------------

    public bool UseTabs
    {
      get { return myUseTabs; }
    }

    public uint IndentSize
    {
      get { return myIndentSize; }
    }

    public uint TabSize
    {
      get { return myTabSize; }
    }

    public Font PlainFont
    {
      get { return myPlainFont; }
    }

    public Font BoldFont
    {
      get { return myBoldFont; }
    }
    //---------------------------------------------
    
    public Color GetGutterColor( HighlightInfoType type )
    {
      return myHighlightInfoTypeToGutterColorMap[type];
    }

    //---------------------------------------------

    class MyHighlightInfoTypeToColorHashtable : IntHashTableOfInt
    {
      public Color this[HighlightInfoType type]
      {
        get
        {
          // An absent key yields MissingKeyValue, which is mapped to Color.Empty instead of being
          // decoded as a color.
          int i = base[(int) type];
          if (i == MissingKeyValue)
            return Color.Empty;
          return Color.FromArgb(i);
        }
        // The setter stores the color's ARGB packing, and FromArgb reverses it on reading. A named
        // color such as Color.Red therefore comes back as an unnamed color with the same ARGB
        // value.
        set { base[(int) type] = value.ToArgb(); }
      }
    }
  }
}
