/*
 * A drop target around an inner control that accepts NamedToolControl drags onto one of four
 * sides. Allowed sides are kept as a bitmask. The pointer's dock zone is mapped to a side, and a
 * presentation with a target frame is returned only for allowed sides. On drop, the target's inner
 * control is wrapped in an OnSideControl if needed, the control is handed to the main form's panel
 * for that side, and that side is forbidden from then on.
 */
namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  using System.Drawing;
  using System.Windows.Forms;


  internal class InternalControl : InternalControlBase, IDropTarget
  {
    /// <summary>
    /// One bit per side, shifted by the DropType's numeric value; a value of 2, for example, maps
    /// to bit 4.
    /// </summary>
    public static readonly int CAN_DROP_ALL = CanDropMask(DropType.DROP_LEFT) | CanDropMask(DropType.DROP_BOTTOM) | CanDropMask(DropType.DROP_RIGHT) | CanDropMask(DropType.DROP_TOP);

    public static int CanDropMask(DropType type)
    {
      return 1 << (int)type;
    }

    protected int myCanDrop = 0;

    public bool CanDrop(DropType action)
    {
      return (myCanDrop & (1 << (int)action)) != 0;
    }

    public void AllowDrop(DropType action)
    {
      myCanDrop |= (1 << (int)action);
    }

    public void ForbidDrop(DropType action)
    {
      myCanDrop &= ~(1 << (int)action);
    }

    public InternalControl(int canDrop, Control innerControl) : base(innerControl)
    {
      myCanDrop = canDrop;
      InnerControl = innerControl;
    }

    private OnSideWindowPanel GetWindowPanel(DropType side)
    {
      return ((MainForm)WindowManager.Instance.MainForm).GetWindowPanel(side);
    }

    /// <summary>
    /// Corner zones count as left or right. Any other zone keeps DROP_TAB, which gets through only
    /// if the DROP_TAB bit is set.
    /// </summary>
    public DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
    {
      if (!(src is NamedToolControl))
      {
        return null;
      }
      DropType type = DropType.DROP_TAB;

      DockZone dz = DragDropUtils.GetDockZone(myInnerControl, PointToScreen(point));
      switch (dz)
      {
        case DockZone.ZONE_LEFT:
        case DockZone.ZONE_LEFT_BOTTOM:
        case DockZone.ZONE_LEFT_TOP:
          type = DropType.DROP_LEFT;
          break;
        case DockZone.ZONE_RIGHT:
        case DockZone.ZONE_RIGHT_BOTTOM:
        case DockZone.ZONE_RIGHT_TOP:
          type = DropType.DROP_RIGHT;
          break;
        case DockZone.ZONE_BOTTOM:
          type = DropType.DROP_BOTTOM;
          break;
        case DockZone.ZONE_TOP:
          type = DropType.DROP_TOP;
          break;
      }

      return CanDrop(type) ? GetDropPresentation(type) : null;
    }

    /// <summary>
    /// Recomputes the presentation from the point, so it must be non-null: drops are expected only
    /// where GetDropPresentation accepted them.
    /// </summary>
    public void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
    {
      UIDragDropPresentation presentation;
      presentation = (UIDragDropPresentation)GetDropPresentation(point, modifierKeys, src);
      AddItem(presentation.DropType, (NamedToolControl)src);
    }

    protected UIDragDropPresentation GetDropPresentation(DropType type)
    {
      return new UIDragDropPresentation(type, new TargetFrame(type, GetDropTargetControl(type).InnerControl));
    }

    /// <summary>
    /// Wraps the target's inner control in a new OnSideControl unless it already is one for this
    /// side, then relays it out. Forbidding the side afterwards makes a second drop there return no
    /// presentation.
    /// </summary>
    public virtual void AddItem(DropType dropType, NamedToolControl dropControl)
    {
      int typ = (int)dropType;

      InternalControlBase ctrl = GetDropTargetControl(dropType);
      OnSideControl onSide = ctrl.InnerControl as OnSideControl;
      if (onSide == null || (int)onSide.Side != typ)
      {
        onSide = new OnSideControl(dropType, ctrl.InnerControl);
        ctrl.InnerControl = onSide;
        ctrl.LayoutControls();
      }

      GetWindowPanel(dropType).DropItem(Point.Empty, Keys.None, dropControl);
      ForbidDrop(dropType);
    }

    /// <summary>
    /// Looks one level deep: if the inner control is an OnSideControl whose Side value is lower
    /// than the drop type's value, for example 1 against 3, that control becomes the target;
    /// otherwise this control does.
    /// </summary>
    private InternalControlBase GetDropTargetControl(DropType dropType)
    {
      int typ = (int)dropType;

      InternalControlBase dropControl = this;

      OnSideControl onSide = dropControl.InnerControl as OnSideControl;
      if (onSide != null && (int)onSide.Side < typ)
        dropControl = onSide;

      return dropControl;
    }
  }
}
