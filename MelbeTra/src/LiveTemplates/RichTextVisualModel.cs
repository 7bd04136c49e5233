/*
 * Draws and measures a grid cell's content as a rich text block supplied by an IRichTextProvider,
 * fetching a fresh block from the provider for each draw and size request. Selected cells are
 * outlined with the highlight colour, or filled with it and given highlight text colours when
 * UseBorder is false. Drawing and measuring both borrow the Graphics' HDC and release it in
 * finally. The standard appearance properties return fixed values and ignore assignments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using SourceGrid2;
using SourceGrid2.Cells;
using SourceGrid2.VisualModels;
using JetBrains.MelbeTra.UI.Fonts;

namespace MelbeTra.LiveTemplates
{
  /// <summary>
  /// RichText presenter for a cell.
  /// </summary>
  public class RichTextVisualModel : IVisualModel, ICloneable
  {
    private IRichTextProvider myRichTextProvider;
    /// <summary>
    /// True by default; false switches selection display from an outline to a fill.
    /// </summary>
    public bool UseBorder
    {
      get { return myUseBorder; }
      set { myUseBorder = value; }
    }
    private bool myUseBorder = true;
	
    public RichTextVisualModel(IRichTextProvider richTextProvider)    
    { 
      myRichTextProvider = richTextProvider;
    }

    #region IVisualModel Members

    /// <summary>
    /// Fixed values whose setters do nothing, because the appearance comes entirely from the rich
    /// text block.
    /// </summary>
    public Font Font { get {return null;} set{} }

    public Color BackColor { get {return Color.Empty;} set{} }

    public Color ForeColor { get {return Color.Empty;} set{} }

    public RectangleBorder Border { get {return RectangleBorder.NoBorder;} set{} }

    public bool WordWrap { get {return false;} set{} }

    public ContentAlignment TextAlignment 
    { 
      get {return ContentAlignment.BottomCenter;} 
      set{} 
    }

    public void DrawCell(ICellVirtual p_Cell, SourceGrid2.Position p_CellPosition,  PaintEventArgs e, Rectangle p_ClientRectangle) 
    {
      // Shrinks the rectangle by one pixel so the selection outline's right and bottom edges stay
      // inside the cell.
      p_ClientRectangle.Width -= 1;
      p_ClientRectangle.Height -= 1;

      JetBrains.UI.RichText.RichTextBlock richText = myRichTextProvider.GetText(p_CellPosition);
      if (richText == null)
        return;

      if (p_Cell.Grid.Selection.Contains(p_CellPosition))
      {
        if (myUseBorder)
          e.Graphics.DrawRectangle(new Pen( System.Drawing.Color.FromKnownColor(KnownColor.Highlight) ), p_ClientRectangle);
        else
        {
          // The filled selection needs contrasting text, so every line of the block is recoloured
          // before it is drawn.
          e.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.FromKnownColor(KnownColor.Highlight)), p_ClientRectangle);
          foreach (JetBrains.UI.RichText.RichText line in richText.Lines)
            line.SetColors(System.Drawing.Color.FromName("HighlightText"), System.Drawing.Color.FromName("Highlight"));
        }
      }
        
      // The HDC must be released before the Graphics can be used again, hence the finally.
      IntPtr hdc = e.Graphics.GetHdc();
      try
      {
        richText.Draw(hdc, p_ClientRectangle);
      }
      finally
      {
        e.Graphics.ReleaseHdc(hdc);
      }
    }

    public SizeF GetRequiredSize(Graphics p_Graphics, ICellVirtual p_Cell, SourceGrid2.Position p_CellPosition) 
    { 
      JetBrains.UI.RichText.RichTextBlock richText = myRichTextProvider.GetText(p_CellPosition);
      if (richText == null)
        return SizeF.Empty;

      IntPtr hdc = p_Graphics.GetHdc();
      try
      {
        SizeF size = richText.GetSize(hdc);
        // Adds 2 pixels in each direction to the measured size, covering the outline drawn inside
        // the cell.
        return size + new Size(2, 2);
      }
      finally
      {
        p_Graphics.ReleaseHdc(hdc);
      }
    }

    public void ExportHTML(ICellVirtual p_Cell, SourceGrid2.Position p_Position, IHTMLExport p_Export, XmlTextWriter p_Writer) 
    {
    }

    #endregion

    #region ICloneable Members

    public object Clone(bool p_bReadOnly)
    {
      return null;
    }

    #endregion

    #region IReadOnly Members

    public bool IsReadOnly
    {
      get { return true; }
    }

    public void MakeReadOnly()
    {
    }

    #endregion

    #region System.ICloneable Members

    public object Clone()
    {
      return null;
    }

    #endregion
  }
}
