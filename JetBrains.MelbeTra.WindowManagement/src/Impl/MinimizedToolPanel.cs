/*
 * Holds NamedToolControl items and computes each item's desired size before adding it; any other
 * ToolControl passed to AddItem or RemoveItem is ignored. Find returns the panel linked to the
 * nearest NamedToolControl at or above a given control, or null when there is none.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Controls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  internal class MinimizedToolPanel : ContainerWithDesiredSize {
    public MinimizedToolPanel() : base(true) {
      // Not selectable and out of the tab order, so clicks on the panel do not take focus.
      SetStyle( ControlStyles.Selectable, false );
      this.TabStop	= false;
    }

    public void AddItem( ToolControl toolControl ) {
      NamedToolControl item = toolControl as NamedToolControl;
      if( item != null ) {
        item.CalculateDesiredSize();
        AddControl( item );
      }
    }

    public void RemoveItem( ToolControl toolControl ) {
      NamedToolControl item = toolControl as NamedToolControl;
      if( item != null ) {
        RemoveControl( item );
      }
    }

    public static MinimizedToolPanel Find( Control This ) {
      for( Control c = This; c != null; c = c.Parent ) {

        // Check button group is a button when we drag it down
        NamedToolControl item = c as NamedToolControl;
        if( item != null ) {
          return item.MinimizedPanel;
        }
      }

      return null;
    }

    protected override void OnPaint( PaintEventArgs e ) {
      // Paints only a flat beige background over the whole client area.
      using( SolidBrush brush = new SolidBrush( Color.Beige ) ) {
        e.Graphics.FillRectangle( brush, this.ClientRectangle );
      }
    }
  }
}
