/*
 * Provides two popup forms. FormOwnedByMainWindow is a form parented to the main window that can
 * follow an editor text offset while the editor scrolls. PopupWindow hosts a constrainable control
 * as a non-top-level popup placed by a position provider. PopupWindow subscribes to the provider's
 * view in its constructor and repositions on load, content resize and provider moves. When the
 * provider shrinks the size, it asks the content to constrain itself, and it closes on the view
 * events HideFlags selects. Closing runs Detach, which removes those subscriptions and marks the
 * window invalid.
 */
namespace JetBrains.MelbeTra.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using JetBrains.MelbeTra.Editor;

    public class FormOwnedByMainWindow : System.Windows.Forms.Form, IOnEditorWindow
    {
        /// <summary>
        /// Editor, text offset and form-to-offset distance recorded by AttachToEditor; myEditor is
        /// null while detached.
        /// </summary>
        JetBrains.MelbeTra.Editor.IEditor myEditor;
        int myOffset;
        Size myDeltaSize;

        public FormOwnedByMainWindow()
        {}

        /// <summary>
        /// Keeps the form where it is now relative to the screen point of offset, and moves it with
        /// that point while the editor scrolls, until DetachFromEditor.
        /// </summary>
        public void AttachToEditor(JetBrains.MelbeTra.Editor.IEditor editor, int offset)
        {
            // Detaching first means a second attach does not leave the previous editor's handler
            // subscribed.
            DetachFromEditor();
            myEditor = editor;
            myOffset = offset;
            Point p = myEditor.GetScreenPositionFromOffset(myOffset);
            // With the form at (300, 200) and the offset on screen at (280, 180), the delta is
            // (20, 20). After a scroll moves the offset to (280, 140), VisibleAreaChanged puts the
            // form at (300, 160).
            myDeltaSize = new Size(Location.X - p.X, Location.Y - p.Y);
            myEditor.ScrollingModel.VisibleAreaChanged +=
                new VisibleAreaChangedEventHandler(VisibleAreaChanged);
        }

        public void DetachFromEditor()
        {
            if (myEditor != null)
            {
                // A fresh delegate on the same method compares equal to the subscribed one, so the
                // removal matches.
                myEditor.ScrollingModel.VisibleAreaChanged -=
                    new VisibleAreaChangedEventHandler(VisibleAreaChanged);
                myEditor = null;
            }
        }

        void VisibleAreaChanged(object sender, JetBrains.MelbeTra.Editor.VisibleAreaChangedEventArgs e)
        {
            Point p = myEditor.GetScreenPositionFromOffset(myOffset);
            p.Offset(myDeltaSize.Width, myDeltaSize.Height);
            Location = p;
        }
        
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Any failure while parenting to the main window is swallowed, and the form keeps its
            // defaults.
            try
            {
                // Owned by main window in order to get activated together with it
                WindowUtil.SetParentWindow(this, UIManager.Instance.GetMainWindow());

                ShowInTaskbar = false;
            }
            catch (Exception) {}
        }

        // Make form owned by main window in order to get activated together with it
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                try
                {
                    // Adds a style bit and makes the main window the parent at creation time; if
                    // that lookup throws, the unmodified parameters are used.
                    CreateParams result = base.CreateParams;
                    result.Style |= unchecked((int) 0x80000000);
                    result.Parent = UIManager.Instance.GetMainWindow().Handle;
                    return result;
                }
                catch (Exception)
                {
                    return base.CreateParams;
                }
            }
        }

        Rectangle IWindow.Bounds
        {
            get { return Bounds; }
        }
    }
}

namespace JetBrains.MelbeTra.UI.PopupManager.Impl
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using JetBrains.UI.Interop;

	public class PopupWindow
        : FormOwnedByMainWindow
		, IPopupWindow
	{
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int WM_MOUSEFIRST = 0x0200;
        private const int WM_MOUSELAST = 0x020D;
        private const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// This is the constrainable control's Control, hosted inside this form.
        /// </summary>
        Control myContentControl;
        IConstrainableControl myConstrainableControl;
        IPositionProvider myPositionProvider;
        HideFlags myHideFlags;
        public event EventHandler Closed;
        bool myIsValid = true;

        public bool IsValid => myIsValid;

        private bool HideOnAnyAction => (myHideFlags & HideFlags.AnyAction) != 0;

        private bool HideOnScrolling => (myHideFlags & HideFlags.Scrolling) != 0;

        private bool HideOnEscapePressed => (myHideFlags & HideFlags.EscapePressed) != 0;

        private bool HideOnSelectionChanged => (myHideFlags & HideFlags.SelectionChanged) != 0;

        public PopupWindow(IConstrainableControl constrainableControl, IPositionProvider positionProvider, HideFlags hideFlags)
        {
            myConstrainableControl = constrainableControl;
            Control contentControl = constrainableControl.Control;
            myContentControl = contentControl;
            myPositionProvider = positionProvider;
            myHideFlags = hideFlags;

            if (myPositionProvider.View != null)
            {
                myPositionProvider.View.AnyAction +=
                    new AnyActionEventHandler(AnyActionPerformed);
                myPositionProvider.View.Scroll +=
                    new ScrollingEventHandler(Scroll);
                myPositionProvider.View.SelectionChanged +=
                    new SelectionChangeEventHandler(SelectionChanged);
                myPositionProvider.View.Closed += 
                    new ClosedEventHandler(ViewClosed);

                if (HideOnEscapePressed)
                {
                    myPositionProvider.View.AddEscapeHandler(
                        new EscapeEventHandler(EscapePressed));
                }
            }

            Controls.Add(contentControl);

            // The form starts at the content's size; placement waits for Load.
            Size = contentControl.Size;

            InitializeComponent();

            // Content size changes reposition the form and pin its size to the content.
            contentControl.SizeChanged += ControlSizeChanged;

            myPositionProvider.PositionChanged += PositionChanged;

            // prevent focus capturing from focused window
            SetStyle(ControlStyles.Selectable, false);

            SetStyle(ControlStyles.UserMouse, true);

            Load += FormLoad;
        }

        private void ControlSizeChanged(object sender, EventArgs e)
        {
            // Positions first, then fixes the client, minimum and maximum size to the content so
            // the form cannot be resized away from it.
            UpdatePosition();
            ClientSize = myContentControl.Size;
            MaximumSize = myContentControl.Size;
            MinimumSize = myContentControl.Size;
        }

        void FormLoad(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        protected override Size DefaultSize
        {
            get
            {
                // DefaultSize can be read from the base constructor before myContentControl is
                // set, hence the null check.
                if (myContentControl != null)
                {
                    return myContentControl.Size;
                }

                return base.DefaultSize;
            }
        }

        void UpdatePosition()
        {
            Size contentControlSize = myContentControl.Size;
            // The provider may shrink the size through the ref argument, and it returns
            // Point.Empty when the popup cannot be placed.
            Point p = myPositionProvider.GetPosition(ref contentControlSize);

            if (p.Equals(Point.Empty))
            {
                HideWindow();
                return;
            }

            Size newWindowContentSize = contentControlSize;

            // A changed width or height is passed to the content as a constraint instead of
            // resizing the form; if the content then changes size, the form follows through
            // ControlSizeChanged.
            if (!newWindowContentSize.Width.Equals(myContentControl.Size.Width))
            {
                myConstrainableControl.ConstrainWidth(contentControlSize.Width);
            }

            if (!newWindowContentSize.Height.Equals(myContentControl.Size.Height))
            {
                myConstrainableControl.ConstrainHeight(contentControlSize.Height);
            }
            
            WindowUtil.SetFormScreenPosition(this, p);
        }

        private void PositionChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        void ViewClosed(IView sender)
        {
            // A closed view closes the popup regardless of the hide flags.
            HideWindow();
        }

        void SelectionChanged(IView sender)
        {
            if (HideOnSelectionChanged)
                HideWindow();
        }

        void Scroll(IView sender)
        {
            if (HideOnScrolling)
                HideWindow();
        }

        void EscapePressed(IView sender)
        {
            if (HideOnEscapePressed)
                HideWindow();
        }

        void AnyActionPerformed(IView sender)
        {
            if (HideOnAnyAction)
                HideWindow();
        }

        public void HideWindow()
        {
            // Closed is raised while the window is still visible; Close then runs OnClosed and
            // Detach, which sets IsValid to false.
            if (Closed != null) Closed(this, EventArgs.Empty);
            Hide();
            Close();
        }

        public void Show()
        {
            // SW_SHOWNOACTIVATE shows the popup without taking focus from the window that has it.
            Win32Declarations.ShowWindow(Handle, SW_SHOWNOACTIVATE);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Detach runs before the base call raises the form's own closed event.
            Detach();
            base.OnClosed(e);
        }

        void Detach()
        {
            myIsValid = false;

            if (myPositionProvider.View != null)
            {
                myPositionProvider.View.AnyAction -=
                    new AnyActionEventHandler(AnyActionPerformed);
                myPositionProvider.View.Scroll -=
                    new ScrollingEventHandler(Scroll);
                myPositionProvider.View.SelectionChanged -=
                    new SelectionChangeEventHandler(SelectionChanged);
                myPositionProvider.View.Closed -= 
                    new ClosedEventHandler(ViewClosed);

                if (HideOnEscapePressed)
                {
                    myPositionProvider.View.RemoveEscapeHandler(
                        new EscapeEventHandler(EscapePressed));
                }
            }

            myPositionProvider.PositionChanged -= PositionChanged;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skips the base paint and draws nothing itself; it only flushes the content control's
            // pending repaint.
            myContentControl.Update();
        }

        /// <summary>
        /// TopLevel false makes the popup a child window, and the Manual start position leaves
        /// placement to UpdatePosition.
        /// </summary>
        void InitializeComponent()
        {
            AutoScale = false;
            FormBorderStyle = FormBorderStyle.None;
            this.Name = "PopupWindow";
            ShowInTaskbar = false;
            TopLevel = false;
            StartPosition = FormStartPosition.Manual;
        }

        public Control ContentControl => myContentControl;

        protected override void WndProc(ref Message m)
        {
            // A click that would activate the popup sets the focus flag, and any mouse message in
            // the mouse range clears it again.
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                EditorView.IsSettingFocusToPopupWindow = true;
            }
            else if (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST)
            {
                EditorView.IsSettingFocusToPopupWindow = false;
            }

            base.WndProc(ref m);
        }

        Rectangle IWindow.Bounds
        {
            get { return Bounds; }
        }
    }
}
