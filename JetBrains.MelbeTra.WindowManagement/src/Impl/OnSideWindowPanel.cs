/*
 * Side panel for one edge of the main form that accepts dragged tool controls as a drop target and
 * passes added tool windows on to the OnSideControl registered for the same side, while keeping
 * their buttons itself.
 */
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal class OnSideWindowPanel : ToolWindowPanel, IDropTarget
    {
        private DropType myType;
        public DropType Side
        {
            get
            {
                return myType;
            }
        }

        private OnSideControl myOnSideControl = null;

        public OnSideWindowPanel(DropType type) : base(DropTypeUtil.IsDropVertical(type))
        {
            myType = type;
        }

        internal OnSideControl OnSideControl
        {
            get
            {
                return myOnSideControl;
            }
            set
            {
                myOnSideControl = value;
            }
        }

        /// <summary>
        /// Refuses anything that is not a NamedToolControl and any tool window whose button already
        /// sits in this panel; otherwise offers the side's cursor and a frame around OnSideControl.
        /// </summary>
        public DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
        {
            if (!(src is NamedToolControl))
            {
                return null;
            }
            ToolWindow tw = src as ToolWindow;
            if (tw != null && ((ToolWindowButton) tw.Button).Parent == this)
            {
                return null;
            }
            return new UIDragDropPresentation(myType, new TargetFrame(myType, OnSideControl));
        }

        /// <summary>
        /// Detaches the dragged control between BeginRemoveFromParent and EndRemoveFromParent,
        /// wraps it in a new ToolWindow and has the window manager dock it onto this panel.
        /// </summary>
        public void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
        {
            WindowManagerImpl manager = WindowManagerImpl.Instance;
            NamedToolControl namedToolControl = (NamedToolControl) src;
            namedToolControl.BeginRemoveFromParent();
            ToolWindow toolWindow = ToolWindow.New(namedToolControl);
            manager.DockToolWindow(toolWindow, this);
            namedToolControl.EndRemoveFromParent();
        }

        public void AddToolWindow(ToolWindow tw)
        {
            OnSideControl.AddToolWindow(tw);
            AddButton((ToolWindowButton) tw.Button);
        }

        /// <summary>
        /// True when the panel has child controls yet its desired size is empty.
        /// </summary>
        public bool ContainsFakeButtonsOnly
        {
            get
            {
                return HasChildren && DesiredSize == Size.Empty;
            }
        }
        
    }
}
