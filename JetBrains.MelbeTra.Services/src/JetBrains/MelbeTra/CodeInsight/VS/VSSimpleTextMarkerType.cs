/*
 * Describes a text marker type to Visual Studio: its display names, default colors, font flags,
 * line style, visual style and priority. For glyph markers it also draws the glyph through a
 * custom painter. Each constructor sets up one kind of marker: one styled by line and font, one
 * with an explicit visual style, or a glyph marker with a painter. VsMarkerType must be set before
 * DrawGlyphWithColors runs, because that value selects the colors read from the host's color set.
 * Dispose passes disposal on to the painter when the painter is disposable.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.Shell;
using JetBrains.UI.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using TextManagerColorSet=Microsoft.VisualStudio.TextManager.Interop.IVsTextMarkerColorSet;
using RECT = Microsoft.VisualStudio.OLE.Interop.RECT;

namespace JetBrains.MelbeTra.CodeInsight.VS
{
  internal class VSSimpleTextMarkerType: IVsPackageDefinedTextMarkerType, IVsMergeableUIItem, IDisposable
  {
    string myDescription;
    COLORINDEX myForegroundColor;
    COLORINDEX myBackgroundColor;
    FONTFLAGS myFontflags;
    LINESTYLE myLineStyle;
    MARKERVISUAL myVisualStyle;
    ICustomMarkerPainter myPainter;

    public int VsMarkerType { set { myVsMarkerType = value; } }
    /// <summary>
    /// Used when a constructor receives a negative priority.
    /// </summary>
    int myPriority = 91;
    int myVsMarkerType;

    public VSSimpleTextMarkerType(string description, COLORINDEX foregroundColor, COLORINDEX backgroundColor, FONTFLAGS fontfalgs,
      LINESTYLE linestyle, int priority)
    {
      myDescription = description;
      myForegroundColor = foregroundColor;
      myBackgroundColor = backgroundColor;
      myFontflags = fontfalgs;
      myLineStyle = linestyle;
      if (priority >= 0) myPriority = priority;

      // A marker with a line style gets MV_BORDER, and one without gets MV_COLOR_ALWAYS. Either
      // way a tip is added for its body.
      if (myLineStyle != LINESTYLE.LI_NONE)
        myVisualStyle = MARKERVISUAL.MV_BORDER;
      else
        myVisualStyle = MARKERVISUAL.MV_COLOR_ALWAYS;
      myVisualStyle |= MARKERVISUAL.MV_TIP_FOR_BODY;
    }

    /// <summary>
    /// The caller gives the visual style directly, with no font flags and no line style.
    /// </summary>
    public VSSimpleTextMarkerType(string description, COLORINDEX foregroundColor, COLORINDEX backgroundColor, MARKERVISUAL visualStyle, int priority)
    {
      myDescription = description;
      myForegroundColor = foregroundColor;
      myBackgroundColor = backgroundColor;
      myFontflags = 0;
      myLineStyle = LINESTYLE.LI_NONE;
      myVisualStyle = visualStyle;
      if (priority >= 0) myPriority = priority;
    }

    /// <summary>
    /// Glyph marker with a solid line style and a tip on the glyph. This is the only constructor
    /// that sets myPainter, which DrawGlyphWithColors dereferences.
    /// </summary>
    public VSSimpleTextMarkerType(string description, COLORINDEX foregroundColor, COLORINDEX backgroundColor,
      ICustomMarkerPainter customPaintHandler, int priority)
    {
      myDescription = description;
      myForegroundColor = foregroundColor;
      myBackgroundColor = backgroundColor;
      myFontflags = 0;
      myLineStyle = LINESTYLE.LI_SOLID;
      myVisualStyle = MARKERVISUAL.MV_GLYPH;
      myVisualStyle |= MARKERVISUAL.MV_TIP_FOR_GLYPH;
      myPainter = customPaintHandler;
      if (priority >= 0) myPriority = priority;
    }
    
    public int DrawGlyphWithColors(IntPtr hdc, RECT[] pRect, int iMarkerType, 
      TextManagerColorSet pMarkerColors, uint dwGlyphDrawFlags, int iLineHeight)
    {
      uint foreground, background;
      // The painter gets the colors that the color set reports for myVsMarkerType, converted from
      // COLORREF, rather than the stored COLORINDEX defaults.
      pMarkerColors.GetMarkerColors(myVsMarkerType, out foreground, out background);
      
      // Only the first rectangle is used, and its edges become a width and height, so left 2 and
      // right 14 give a width of 12.
      RECT rect = pRect[0];
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        myPainter.Paint(
          g, new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top),
          Win32Declarations.ColorFromCOLORREF(foreground),
          Win32Declarations.ColorFromCOLORREF(background));
      }

      return VSConstants.S_OK;
    }

    public int GetDefaultFontFlags(out uint pdwFontFlags)
    {
      pdwFontFlags = (uint)myFontflags;
      return VSConstants.S_OK;
    }

    public int GetPriorityIndex(out int piPriorityIndex)
    {
      piPriorityIndex = myPriority;
      return VSConstants.S_OK;
    }

    public int GetVisualStyle(out uint pdwVisualFlags)
    {
      pdwVisualFlags = (uint)myVisualStyle;
      return VSConstants.S_OK;
    }

    public int GetDefaultLineStyle(COLORINDEX[] piLineColor, LINESTYLE[] piLineIndex)
    {
      piLineColor[0] = myForegroundColor;
      piLineIndex[0] = myLineStyle;
      return VSConstants.S_OK;
    }

    public int GetBehaviorFlags(out uint pdwFlags)
    {
      if ((int)myVisualStyle != 0x100)
        pdwFlags = 6;
      else
        pdwFlags = 0;
      return VSConstants.S_OK;
    }

    public int GetDefaultColors(COLORINDEX[] piForeground, COLORINDEX[] piBackground)
    {
      piForeground[0] = myForegroundColor;
      piBackground[0] = myBackgroundColor;
      return VSConstants.S_OK;
    }
    
    /// <summary>
    /// The same description string answers the display name, canonical name and description
    /// queries.
    /// </summary>
    public int GetDisplayName(out string pbstrDisplayName)
    {
      pbstrDisplayName = myDescription;
      return VSConstants.S_OK;
    }
    
    public int GetMergingPriority(out int piMergingPriority)
    {
      piMergingPriority = 0;
      return VSConstants.S_OK;
    }

    public int GetCanonicalName(out string pbstrNonLocalizeName)
    {
      pbstrNonLocalizeName = myDescription;
      return VSConstants.S_OK;
    }

    public int GetDescription(out string pbstrDesc)
    {
      pbstrDesc = myDescription;
      return VSConstants.S_OK;
    }

    public void Dispose()
    {
      IDisposable disposablePainter = myPainter as IDisposable;
      if (disposablePainter != null)
        disposablePainter.Dispose();
    }
  }
}
