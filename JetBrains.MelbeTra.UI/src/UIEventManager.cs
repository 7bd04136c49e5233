/*
 * Routes raw window messages to per-control callbacks. The one instance acts as an application
 * message filter. PreFilterMessage maps each message's window handle to a control with
 * Control.FromChildHandle and, if that control has a registered action, calls it with the message
 * by reference. Messages are never consumed, because it always returns false.
 */
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI {
    public class UIEventManager : IMessageFilter {
        public const int NonClientMouseMove = 0xa0;
        public const int NonClientMouseLButtonDown = 0xa1;
        public const int NonClientMouseLButtonUp = 0xa2;
        public const int NonClientMouseOver = 0x2a0;
        public const int NonClientMouseLeave = 0x2a2;
        public const int ClientMouseOver = 0x2a1;
        public const int ClientMouseLeave = 0x2a3;

        public delegate void PerformAction(ref Message m);
        /// <summary>
        /// Keyed by Control; Hashtable.Add throws if the same control is attached twice, so a
        /// control must be detached before it is attached again.
        /// </summary>
        private static Hashtable controls = new Hashtable();

        private static UIEventManager instance = new UIEventManager();

        /// <summary>
        /// The constructor registers the filter with the application; the single instance is
        /// created by the static field initializer.
        /// </summary>
        private UIEventManager()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m) 
        {
            Control ctrl=Control.FromChildHandle(m.HWnd);
            if (ctrl==null)  
                return false;
            PerformAction action = (PerformAction)controls[ctrl];
            if (action==null)
                return false;
            action(ref m);
            return false;
        }

        public static void AttachToAllControlEvents(Control ctrl, PerformAction action) {
            controls.Add(ctrl, action);
        }

        public static void DetachFromControlEvents(Control ctrl) {
            controls.Remove(ctrl);
        }
    }
}
