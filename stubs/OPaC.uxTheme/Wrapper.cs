// Stand-in for OPaC.uxTheme's Wrapper, the managed face of the Windows XP visual styles library (uxtheme.dll).
// There are no visual styles here, so it reports none and the controls take their classic drawing; a themed part
// asked for all the same is drawn as a plain control-coloured area. Only the members the tab control calls.
using System;
using System.Drawing;

namespace OPaC.uxTheme
{
  public class Wrapper
  {
    /// <summary>No visual style is active.</summary>
    public static bool UseXPTheme
    {
      get { return false; }
    }

    /// <summary>
    /// Draws the part (class, part and state name) into the rectangle (x, y, width, height) of the
    /// device context, clipped to the clip rectangle: with no theme, the control colour.
    /// </summary>
    public static void DrawBackground(string className, string partName, string stateName, IntPtr hdc,
      int x, int y, int width, int height, int clipX, int clipY, int clipWidth, int clipHeight)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        g.SetClip(new Rectangle(clipX, clipY, clipWidth, clipHeight));
        g.FillRectangle(SystemBrushes.Control, x, y, width, height);
      }
    }
  }
}
