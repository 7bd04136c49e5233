/*
 * Runs a registered parameterless handler when a subscribed control's KeyDown matches its
 * key-plus-modifiers combination; unregistered combinations do nothing.
 */
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Util {
    public class ShortcutHelper {
        public ShortcutHelper() {
            myKeys = new Hashtable();
        }

        public void Subscribe(Control control) {
            control.KeyDown += OnKeyDown;
        }

        public delegate void ShortcutHandler();

        public void AddShortcut(Keys shortcut, ShortcutHandler handler) {
            // Hashtable.Add throws if this combination is already registered.
            myKeys.Add(shortcut, handler);
        }

        private void OnKeyDown(object sender, KeyEventArgs e) {
            // Lookup key example: Keys.S | Keys.Control.
            ShortcutHandler handler = (ShortcutHandler) myKeys[e.KeyCode | e.Modifiers];

            if (handler != null)
                handler();
        }

        private Hashtable myKeys;
    }
}
