/*
 * Outline shown on screen to mark where a dragged tool window would land. It is a plain rectangle,
 * one side of a control's rectangle picked by DropType, or a tab-shaped region joining a control
 * area to a tab strip. The region is built in the constructor, and Draw and Clear do not move it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Summary description for TargetFrame.
  /// </summary>
  internal class TargetFrame : DragDropFrame, IDragDropFrame {

    public TargetFrame(Rectangle screenRect) : base( screenRect ) {
    }

    public TargetFrame(DropType type, Control tgt) : this( type, DropTypeUtil.ControlRectangle( tgt ) ) {
    }

    public TargetFrame(DropType type, Rectangle r) : base( DropTypeUtil.TargetRectangle( r, type ) ) {
    }

    /**
    * creates target frame for tabbed pane
    * 20 - height of window panel
    */
    public TargetFrame(Control tgt) {
      // Example: a 300x200 target gives a control rectangle 180 high and a tab 20 high in the
      // strip removed below it, min(150, 100) = 100 wide; 2*20+4*15 is that 100-pixel cap.
      int BORDER_SHIFT = 20;
      Rectangle controlRect = DropTypeUtil.ControlRectangle( tgt );

      // exclude window panel from tgt rect
      controlRect.Height	= controlRect.Height - BORDER_SHIFT;

      Rectangle tabRect = new Rectangle(
        controlRect.Left,
        controlRect.Bottom,
        Math.Min( tgt.Width / 2, ( 2*BORDER_SHIFT + 4 * 15 ) ),
        BORDER_SHIFT );

      myFrame = CreateTabTargetFrame( DropType.DROP_BOTTOM, controlRect, tabRect );
    }

    public TargetFrame(DropType orient, Rectangle controlRect, Rectangle tabRect) {
      myFrame = CreateTabTargetFrame( orient, controlRect, tabRect );
    }


    private static Region CreateTabTargetFrame( DropType orient, Rectangle controlRect, Rectangle tabRect ) {
      Rectangle panelRect = tabRect;

      // 20 high on-side window panel
      Rectangle borderRect = Rectangle.Empty;
      switch( orient ) {
        case DropType.DROP_BOTTOM:
          // For a bottom tab, the panel runs from the control's bottom edge down to the tab's
          // bottom, and the border strip, 2*DEFAULT_INDENT high and inset by DEFAULT_INDENT on
          // each side, straddles the seam between them.
          panelRect.Y	= controlRect.Bottom;
          panelRect.Height	= tabRect.Bottom - panelRect.Top;
          borderRect	= new Rectangle(
            panelRect.X + DEFAULT_INDENT,
            panelRect.Y - DEFAULT_INDENT,
            panelRect.Width - 2 * DEFAULT_INDENT, 2 * DEFAULT_INDENT );
          break;
        case DropType.DROP_TOP:
          // For a top tab, the panel is the tab itself and the strip straddles its bottom edge;
          // any other orientation leaves the strip empty.
          borderRect	= new Rectangle(
            panelRect.X + DEFAULT_INDENT,
            panelRect.Bottom - DEFAULT_INDENT,
            panelRect.Width - 2 * DEFAULT_INDENT, 2 * DEFAULT_INDENT );
          break;
      }
      return CreateDragFrame( new Rectangle[] {
                                controlRect,
                                panelRect,
                                borderRect
                              }, DEFAULT_INDENT );
    }

    #region IDragDropFrame

    /// <summary>
    /// Both methods ignore the point and call the same base Draw, because the frame stays where it
    /// was built.
    /// </summary>
    public void Clear( Point screenPoint ) {
      Draw();
    }

    public void Draw( Point screenPoint ) {
      Draw();
    }

    #endregion
  }
}
