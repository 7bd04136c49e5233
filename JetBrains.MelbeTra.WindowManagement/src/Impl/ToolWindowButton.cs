/*
 * Draws a button for one tool window with caption text and an optional image, sizing itself from
 * them and redrawing when the window is hidden or shown or the caption changes size. System
 * preference changes reset the caption font. It is also a drop target that merges a dragged tool
 * control into its window, and it leaves removal and relayout to its parent ToolWindowPanel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

using JetBrains.MelbeTra.WindowManagement;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.WindowManagement.Impl;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal partial class ToolWindowButton : 
        UIButtonBase,
        IDropTarget,
        IToolWindowButton
    {
        /// <summary>
        /// Margin in pixels around the content, also used as the gap before the image.
        /// </summary>
        const int OFFSET = 3;

        public IToolWindow ToolWindow
        {
            get
            {
                return myToolWindow;
            }
        }

        private IToolWindow myToolWindow = null;
        private CaptionText myCaptionText = null;
        private CaptionImage myCaptionImage = null;
        private Rectangle myImageRectangle;
        private bool myIsHorizontal = true;

        /// <summary>
        /// Hooks the tool window's hidden flag and the caption's size changes so the button
        /// repaints and resizes by itself, then computes its first desired size.
        /// </summary>
        public ToolWindowButton(IToolWindow toolWindow)
        {
            myToolWindow = toolWindow;
            myToolWindow.HiddenChanged += new HiddenChangedHandler(OnToolWindowHiddenChanged);
            myCaptionText = new CaptionText(toolWindow.ToolName, this, true);
            myCaptionImage = new CaptionImage(toolWindow.ToolImage, this);
            SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
            myCaptionText.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionDesiredSizeChanged);
            CalculateDesiredSize();
        }

        private void OnToolWindowHiddenChanged(IToolWindow toolWindow)
        {
            Invalidate();
        }

        private void OnCaptionDesiredSizeChanged(IPreferredSize iPreferredSize, Size size)
        {
            CalculateDesiredSize();
        }

        /// <summary>
        /// Keeps the caption in the system menu font after a user preference change.
        /// </summary>
        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            myCaptionText.Font = SystemInformation.MenuFont;
        }

        public Image Image
        {
            set
            {
                myCaptionImage.Image = value;
                CalculateDesiredSize();
                Invalidate();
            }
        }

        public override string Text
        {
            set
            {
                myCaptionText.Text = value;
                CalculateDesiredSize();
                Invalidate();
            }
        }

        public bool IsHorizontal
        {
            get
            {
                return myIsHorizontal;
            }
            set
            {
                myIsHorizontal = value;
                myCaptionText.IsHorizontal = value;
            }
        }

        /// <summary>
        /// Adds OFFSET on each side of the text and, with an image, one more OFFSET plus the text's
        /// thickness. Horizontal example: text 40 by 14 gives 46 by 20, and with an image 46 + 3 +
        /// 14 = 63 wide. Vertical buttons add the image to the height using textSize.Width.
        /// </summary>
        public override Size CalculateDesiredSize()
        {
            Size textSize = myCaptionText != null ? myCaptionText.DesiredSize : new Size(0, 0);
            Size size = new Size( 2*OFFSET + textSize.Width, 2*OFFSET + textSize.Height);

            if (IsHorizontal)
            {
                if (myCaptionImage != null && myCaptionImage.HasImage)
                {
                    size.Width  = size.Width  + OFFSET + textSize.Height;
                }
            }
            else
            {
                if (myCaptionImage != null && myCaptionImage.HasImage)
                {
                    size.Height = size.Height + OFFSET + textSize.Width;
                }
            }
            return DesiredSize = size;
        }

        /// <summary>
        /// Active while a tool window exists and is not hidden.
        /// </summary>
        private bool IsToolWindowActive()
        {
            return myToolWindow != null && !myToolWindow.Hidden;
        }

        public bool IsToolWindowFake()
        {
            return myToolWindow.IsFake;
        }

        /// <summary>
        /// An active window looks sunken in normal and hover states and raised while pushed, the
        /// reverse of an inactive one. Sunken borders shift the content by one pixel, and a
        /// disabled button returns after its border without caption or image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(new Point(0, 0), Size);
            using(SolidBrush brush = new SolidBrush(SystemColors.Control))
            {
                e.Graphics.FillRectangle(brush, r);
            }
            
            Rectangle contentRect = new Rectangle(
                OFFSET,
                OFFSET,
                Width - 2*OFFSET,
                Height - 2*OFFSET
                );

            switch(State)
            {
                case EState.BUTTON_DISABLED :
                    ControlPaint.DrawButton(e.Graphics, r, ButtonState.Inactive);
                    return;
                case EState.BUTTON_NORMAL :
                case EState.MOUSE_OVER :
                    if (IsToolWindowActive())
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Sunken);
                        contentRect.Offset(1, 1);
                    }
                    else
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Raised);
                    }
                    break;

                case EState.BUTTON_PUSHED :
                    if (IsToolWindowActive())
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Raised);
                    }
                    else
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Sunken);
                        contentRect.Offset(1, 1);
                    }
                    break;
            }

            // Layout runs on every paint with the possibly shifted content rectangle, so the
            // caption moves with a sunken border.
            LayoutControls(contentRect);
            myCaptionText.Draw(e.Graphics);
            myCaptionImage.Draw(e.Graphics, myImageRectangle);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Offers a tab drop for any named tool control other than this button's own window.
        /// </summary>
        public DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
        {
            if ((src as NamedToolControl) == null || src == myToolWindow)
            {
                return null;
            }
            return new UIDragDropPresentation(DropType.DROP_TAB, new TargetFrame(this));
        }

        /// <summary>
        /// Splits the button's tool window to insert the dragged control, with
        /// Begin/EndRemoveFromParent around it.
        /// </summary>
        public void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
        {
            NamedToolControl target = (NamedToolControl) myToolWindow;
            NamedToolControl toolControl = (NamedToolControl) src;
            toolControl.BeginRemoveFromParent();
            target.InsertBySplit(toolControl, true, false, 0.5);
            toolControl.EndRemoveFromParent();
        }

        /// <summary>
        /// Direct cast: a parent that is not a ToolWindowPanel throws InvalidCastException, while
        /// no parent gives null.
        /// </summary>
        private ToolWindowPanel Panel
        {
            get
            {
                return (ToolWindowPanel) Parent;
            }
        }

        /// <summary>
        /// Does nothing while the button has no parent.
        /// </summary>
        public void RemoveFromParent()
        {
            if (Panel != null)
            {
                Panel.RemoveButton(this);
            }
        }

        /// <summary>
        /// Asks the parent panel to relayout; does nothing without a parent.
        /// </summary>
        public void UpdateParent()
        {
            if (Panel != null)
            {
                Panel.LayoutControls();
            }
        }

    }
}
