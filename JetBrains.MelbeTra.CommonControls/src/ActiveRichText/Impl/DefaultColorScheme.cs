/*
 * Shared color scheme that maps names to colors. Every public static SystemColors property is
 * stored under its own name. ForeColor, BackColor and LinkColor are added for WindowText, Window
 * and HotTrack. Unknown names give black; a null or empty name throws.
 */
using System.Collections;
using System.Drawing;
using System;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
  public class DefaultColorScheme : IColorScheme
  {
    private readonly Hashtable myColors = new Hashtable();
    private DefaultColorScheme()
    {
      foreach (System.Reflection.PropertyInfo propertyInfo in
        typeof(SystemColors).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.GetProperty))
      {
        // The values are read once by reflection when Instance is created; for example,
        // "Highlight" maps to SystemColors.Highlight.
        myColors[propertyInfo.Name] = propertyInfo.GetValue(null, new Object[]{});
      }

      myColors["ForeColor"] = SystemColors.WindowText;
      myColors["BackColor"] = SystemColors.Window;
      myColors["LinkColor"] = SystemColors.HotTrack;
    }

    public Color GetColor(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");
      if (name.Length <=0)
        throw new ArgumentException("name.Length > 0");

      if (myColors[name] != null)
        return (Color)myColors[name];

      return Color.Black;
    }

    public static readonly DefaultColorScheme Instance = new DefaultColorScheme();
  }
}
