/*
 * Turns an existing Form into a popup that follows a position provider and closes on the view
 * events that HideFlags selects. The constructor subscribes to the provider's view and places the
 * form with UpdatePosition. If the controller is still valid, it then tracks resizes, position
 * changes and activation. Closing the form raises Closed, after which Detach drops the
 * subscriptions and marks the controller invalid. Around activation, the handlers set the editor
 * view's static IsSettingFocusToPopupWindow flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.UI.PopupManager.Impl
{
    public class PopupFormController 
        : IPopupWindow
        , IWin32Window
    {
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int SW_SHOWNOACTIVATE = 4;

        Form myContentForm;
        IPositionProvider myPositionProvider;
        HideFlags myHideFlags;
        public event EventHandler Closed;
        /// <summary>
        /// Cleared by Detach once the form has closed.
        /// </summary>
        bool myIsValid = true;

        /// <summary>
        /// Set while this class resizes or moves the form, so that the Resize this causes does not
        /// recurse into UpdatePosition.
        /// </summary>
        bool myIsChangingSize = false;

        private bool HideOnAnyAction => (myHideFlags & HideFlags.AnyAction) != 0;

        private bool HideOnScrolling => (myHideFlags & HideFlags.Scrolling) != 0;

        private bool HideOnEscapePressed => (myHideFlags & HideFlags.EscapePressed) != 0;

        private bool HideOnSelectionChanged => (myHideFlags & HideFlags.SelectionChanged) != 0;

        public PopupFormController(Form contentForm, IPositionProvider positionProvider, HideFlags hideFlags)
        {
            myContentForm = contentForm;
            myPositionProvider = positionProvider;
            myHideFlags = hideFlags;

            if (myPositionProvider.View != null)
            {
                myPositionProvider.View.AnyAction += (AnyActionEventHandler) AnyActionPerformed;
                myPositionProvider.View.Scroll += (ScrollingEventHandler) Scroll;
                myPositionProvider.View.SelectionChanged += (SelectionChangeEventHandler) SelectionChanged;
                myPositionProvider.View.Closed += (ClosedEventHandler) ViewClosed;

                if (HideOnEscapePressed)
                {
                    myPositionProvider.View.AddEscapeHandler((EscapeEventHandler) EscapePressed);
                }
            }

            myContentForm.Closed += OnClosed;

            // Placement may close the form when the provider has no position for it.
            UpdatePosition();

            // Once Detach has already run, the remaining subscriptions are skipped so nothing
            // stays attached.
            if (!myIsValid) return;

            myContentForm.Resize += ControlSizeChanged;

            myPositionProvider.PositionChanged += PositionChanged;

            // The content form must implement IFocusControlledForm; otherwise this cast throws.
            var focusControlled = (IFocusControlledForm) contentForm;

            focusControlled.BeforeActivate += BeforeActivate;
            focusControlled.AfterActivate += AfterActivate;
        }

        void AfterActivate(object sender, EventArgs e)
        {
            EditorView.IsSettingFocusToPopupWindow = false;
        }

        void BeforeActivate(object sender, EventArgs e)
        {
            EditorView.IsSettingFocusToPopupWindow = true;
        }

        void ProcessFormMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                EditorView.IsSettingFocusToPopupWindow = true;
            }

            if (m.Msg == WM_ACTIVATE)
            {
                EditorView.IsSettingFocusToPopupWindow = false;
            }
        }

        public void Show()
        {
            // SW_SHOWNOACTIVATE shows the form without activating it, so keyboard focus stays
            // where it was.
            Win32Declarations.ShowWindow(myContentForm.Handle, SW_SHOWNOACTIVATE);
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Listeners see Closed before the handlers are removed.
            if (Closed != null) Closed(this, EventArgs.Empty);
            Detach();
        }

        private void ControlSizeChanged(object sender, EventArgs e)
        {
            if (myIsChangingSize) return;

            UpdatePosition();
        }

        private void UpdatePosition()
        {
            Size size = myContentForm.Size;
            // The provider may change the size through the ref argument, and it returns
            // Point.Empty when the popup cannot be placed.
            Point p = myPositionProvider.GetPosition(ref size);
            if (p.Equals(Point.Empty))
            {
                // An unplaceable popup is closed rather than merely hidden.
                HideWindow();
                return;
            }
            if (!size.Equals(myContentForm.Size))
            {
                myIsChangingSize = true;
                myContentForm.Size = size;
                myIsChangingSize = false;
            }
            // The guard also covers the move, and finally clears it even if positioning throws.
            myIsChangingSize = true;
            try
            {
                WindowUtil.SetFormScreenPosition(myContentForm, p);
            }
            finally
            {
                myIsChangingSize = false;
            }
        }

        private void PositionChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        private void ViewClosed(IView sender)
        {
            // A closed view closes the popup regardless of the hide flags.
            HideWindow();
        }

        private void SelectionChanged(IView sender)
        {
            if (HideOnSelectionChanged)
                HideWindow();
        }

        private void Scroll(IView sender)
        {
            if (HideOnScrolling)
                HideWindow();
        }

        private void EscapePressed(IView sender)
        {
            if (HideOnEscapePressed)
                HideWindow();
        }

        private void AnyActionPerformed(IView sender)
        {
            if (HideOnAnyAction)
                HideWindow();
        }

        public Control ContentControl => myContentForm;

        public void HideWindow()
        {
            myContentForm.Close();
        }

        public bool IsValid => myIsValid;

        public Rectangle Bounds => myContentForm.Bounds;

        public IntPtr Handle => myContentForm.Handle;

        private void Detach()
        {
            myIsValid = false;

            // The removals build delegates from the same methods, and these compare equal to the
            // ones added.
            if (myPositionProvider.View != null)
            {
                myPositionProvider.View.AnyAction -= (AnyActionEventHandler) AnyActionPerformed;
                myPositionProvider.View.Scroll -= (ScrollingEventHandler) Scroll;
                myPositionProvider.View.SelectionChanged -= (SelectionChangeEventHandler) SelectionChanged;
                myPositionProvider.View.Closed -= (ClosedEventHandler) ViewClosed;

                if (HideOnEscapePressed)
                {
                    myPositionProvider.View.RemoveEscapeHandler((EscapeEventHandler) EscapePressed);
                }
            }

            myContentForm.Resize -= ControlSizeChanged;

            myPositionProvider.PositionChanged -= PositionChanged;
        }
    }
}
