/*
 * Turns mouse messages seen by a thread-local WH_MOUSE hook into WinForms MouseEventArgs and
 * passes them to the hook's registered input handlers. The base hook hands each call over as
 * HookEventArgs. Its wParam carries the message id and its lParam points at the native mouse hook
 * structure. OnHookInvoked unpacks both and picks a button, click count or wheel delta. Wheel
 * messages go to MouseWheeled, moves go to MouseMoved, and every other message goes to
 * MouseClicked.
 */
namespace JetBrains.MelbeTra.UI.Hooks
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    using JetBrains.UI.Interop;

    public class LocalMouseHook : LocalWindowsHook
    {
        public LocalMouseHook()
            : base(HookType.WH_MOUSE)
        { }

        /// <summary>
        /// Every handler receives the same event args object for a given message.
        /// </summary>
        protected override void OnHookInvoked(HookEventArgs e)
        {
            int iMessage = (int)e.wParam;
            IntPtr hookStruct = e.lParam;

            MOUSEHOOKSTRUCTEX mouseHookStruct =
                (MOUSEHOOKSTRUCTEX)Marshal.PtrToStructure(hookStruct, typeof(MOUSEHOOKSTRUCTEX));
            MOUSEHOOKSTRUCT mh = mouseHookStruct.MOUSEHOOKSTRUCT;

            // Button-down messages, and any message not listed below, keep None and zero clicks,
            // yet they still reach MouseClicked through the final else branch.
            MouseButtons mouseButton = MouseButtons.None;
            int nClickCount = 0;
            int delta = 0;
            // Do we have a mouse button event?
            switch (iMessage)
            {
                case Win32Constants.WM_LBUTTONUP: mouseButton |= MouseButtons.Left; nClickCount = 1; break;
                case Win32Constants.WM_RBUTTONUP: mouseButton |= MouseButtons.Right; nClickCount = 1; break;
                case Win32Constants.WM_MBUTTONUP: mouseButton |= MouseButtons.Middle; nClickCount = 1; break;
                case Win32Constants.WM_LBUTTONDBLCLK: mouseButton |= MouseButtons.Left; nClickCount = 2; break;
                case Win32Constants.WM_RBUTTONDBLCLK: mouseButton |= MouseButtons.Right; nClickCount = 2; break;
                case Win32Constants.WM_MBUTTONDBLCLK: mouseButton |= MouseButtons.Middle; nClickCount = 2; break;
                // The wheel distance is the high word of mouseData, cast to short so that downward
                // rotation stays negative: a high word of 0xFF88 gives -120.
                case Win32Constants.WM_MOUSEWHEEL: delta = (short)Win32Declarations.HIWORD(mouseHookStruct.mouseData); break;
            }

            // Create Event Args for the underlying events
            MouseEventArgs e2 = new MouseEventArgs(mouseButton, nClickCount, mh.pt.x, mh.pt.y, delta);

            if (iMessage == Win32Constants.WM_MOUSEWHEEL)
                foreach (IInputEventHandler handler in myEventHandlers)
                    handler.MouseWheeled(this, e2);
            else if (iMessage == Win32Constants.WM_MOUSEMOVE)
                foreach (IInputEventHandler handler in myEventHandlers)
                    handler.MouseMoved(this, e2);
            else
                foreach (IInputEventHandler handler in myEventHandlers)
                    handler.MouseClicked(this, e2);
        }
    }

    public class HookEventArgs : EventArgs
    {
        public int HookCode; // Hook code
        public IntPtr wParam; // WPARAM argument
        public IntPtr lParam; // LPARAM argument

        public override string ToString()
        {
            return "(HookCode=" + HookCode + ",wParam=" + wParam + ",lParam=" + lParam + ")";
        }
    }
}
