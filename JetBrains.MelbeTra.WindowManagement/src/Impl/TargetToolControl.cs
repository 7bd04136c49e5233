/*
 * Base for tool controls that accept NamedToolControl drops. GetDropPresentation picks a side from
 * the dock zone under the pointer and returns a presentation carrying a TargetFrame. DropItem asks
 * for the presentation again to learn the side, then wraps this control and the dropped one in a
 * SplitPane or TabbedPane. The nearest enclosing holder then substitutes that pane for this
 * control, between the layout manager's BeginSubstitute and EndSubstitute.
 */
using System.Drawing;
using JetBrains.MelbeTra.WindowManagement.Controls;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  internal abstract class TargetToolControl : ToolControl, IDropTarget, IToolControlHolder
  {
    #region IDropTarget

    public virtual DragDropPresentation GetDropPresentation( Point point, Keys modifierKeys, IDragDropObject src ) {
      // No drop when IsParentControl holds for the source and this control; of the remaining
      // sources, only NamedToolControl gets a presentation.
      if( DragDropUtils.IsParentControl( src as Control, this ) ) {
        return null;
      }
      else if( src as NamedToolControl != null ) {
        // Inform window manager to highlight proper part of screen
        return DefaultDropPresentation( ClientRectangle, point );
      }
      return null;
    }

    public virtual void DropItem( Point point, Keys modifierKeys, IDragDropObject src ) {
      // The presentation is recomputed from the drop point instead of stored. It must be a
      // non-null UIDragDropPresentation, as when DragHandler delivers a drop whose presentation it
      // has just shown.
      UIDragDropPresentation presentation = (UIDragDropPresentation)
        GetDropPresentation( point, modifierKeys, src );
      NamedToolControl control = (NamedToolControl) src;
      control.BeginRemoveFromParent();

      // Left and right split side by side (bHorizontal true), while top and bottom stack; left and
      // top put the dropped control first, and each part starts with half the area.
      switch( presentation.DropType ) {
        case DropType.DROP_BOTTOM:
          AddNearBySplit( control, false, false, 0.5 );
          break;
        case DropType.DROP_LEFT:
          AddNearBySplit( control, true, true, 0.5 );
          break;
        case DropType.DROP_RIGHT:
          AddNearBySplit( control, true, false, 0.5 );
          break;
        case DropType.DROP_TOP:
          AddNearBySplit( control, false, true, 0.5 );
          break;
        // DefaultDropPresentation never returns DROP_TAB; this case serves overrides that do.
        case DropType.DROP_TAB:
          AddNearByTab( control, false );
          break;
      }
      control.EndRemoveFromParent();
    }
    #endregion

    #region IToolControlHolder

    public abstract void InsertBySplit( ToolControl control, bool bHorizontal, bool before, double size );
    public abstract void InsertByTab( ToolControl control, bool before );
    public abstract void SubstituteItem( ToolControl itemOld, ToolControl itemNew );

    #endregion
    #region Private methods

    protected UIDragDropPresentation OnSideDropAction( DropType type, Rectangle targetRect ) {
      return new UIDragDropPresentation( type,
                                         new TargetFrame( type, RectangleToScreen( targetRect ) ) );
    }

    protected UIDragDropPresentation DefaultDropPresentation( Rectangle r, Point pt ) {
        // Corner zones fall to the left or right side; zones not listed get no presentation.
        switch( DragDropUtils.GetDockZone( r, pt ) ) {
          case DockZone.ZONE_TOP:
            return OnSideDropAction( DropType.DROP_TOP, r );
          case DockZone.ZONE_BOTTOM:
            return OnSideDropAction( DropType.DROP_BOTTOM, r );
          case DockZone.ZONE_LEFT:
          case DockZone.ZONE_LEFT_TOP:
          case DockZone.ZONE_LEFT_BOTTOM:
            return OnSideDropAction( DropType.DROP_LEFT, r );
          case DockZone.ZONE_RIGHT:
          case DockZone.ZONE_RIGHT_TOP:
          case DockZone.ZONE_RIGHT_BOTTOM:
            return OnSideDropAction( DropType.DROP_RIGHT, r );
        }

      return null;
    }
    #endregion

    #region Public methods

    public virtual void AddNearBySplit( ToolControl control, bool bHorizontal, bool before,
                                        double size ) {
      WindowManagerBase.Instance.LayoutManager.BeginSubstitute( this );

      // Read before the SplitPane is built, while this control still sits under the holder; this
      // control must have an IToolControlHolder ancestor.
      IToolControlHolder holder = ToolControlHolderUtil.ParentToolControlHolder(this);

      ToolControl[] controls	= new ToolControl[] { this, control };
      // size is the dropped control's share. Example: size 0.3 with before false gives this
      // control 0.7 and the dropped one 0.3; with before true the order is the dropped control
      // 0.3, then this control 0.7.
      double[] areas			= new double[] { 1.0 - size, size };
      if (before)
      {
          controls[0] = control;
          controls[1] = this;
          areas[0]	= size;
          areas[1]	= 1.0 - size;
      }

      SplitPane split = new SplitPane( bHorizontal, controls, areas);

      // EndSubstitute receives the new pane before the holder swaps it in.
      WindowManagerBase.Instance.LayoutManager.EndSubstitute( split );
      holder.SubstituteItem( this, split );
    }

    public virtual void AddNearByTab( ToolControl control, bool before ) {
      WindowManagerBase.Instance.LayoutManager.BeginSubstitute( this );

      IToolControlHolder holder = ToolControlHolderUtil.ParentToolControlHolder(this);

      ToolControl[] controls		= new ToolControl[] { this, control };
      if (before)
      {
          controls[0] = control;
          controls[1] = this;
      }

      TabbedPane pane				= new TabbedPane( controls );

      WindowManagerBase.Instance.LayoutManager.EndSubstitute( pane );
      holder.SubstituteItem( this, pane );
    }
    #endregion

    /// <summary>
    /// Runs both halves of the removal back to back.
    /// </summary>
    public void RemoveItem( ToolControl item ) {
      BeginRemoveItem( item );
      EndRemoveItem( item );
    }
  }
}
