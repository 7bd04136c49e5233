/*
 * Connects popup code, whose escape callbacks take a view, with editor escape handlers, which take
 * a sender and key args. Each registration wraps the callback in a proxy bound to this manager's
 * view. The proxy is stored under the callback, so the same proxy's method can be unhooked later.
 */
namespace JetBrains.MelbeTra.UI.PopupManager.Impl
{
    using System.Collections;
    using JetBrains.MelbeTra.Editor;

    public class EscapeManager
    {
        class EditorEscapeHandlerProxy
        {
            EscapeEventHandler myEscapeEventHandler;
            IView myView;

            public EditorEscapeHandlerProxy(EscapeEventHandler myEscapeEventHandler, IView myView)
            {
                this.myEscapeEventHandler = myEscapeEventHandler;
                this.myView = myView;
            }

            public void HandleEscape(object sender, KeyPressedEventArgs args)
            {
                // The key press is marked handled before the callback runs.
                args.Handled = true;
                myEscapeEventHandler(myView);
            }
        }

        IView myView;
        Hashtable myProxies = new Hashtable();

        public EscapeManager(IView view)
        { 
            myView = view;
        }

        public void AddEscapeHandler(IEditor editor, EscapeEventHandler escapeEventHandler)
        {
            EditorEscapeHandlerProxy proxy = new EditorEscapeHandlerProxy(escapeEventHandler, myView);
            // Hashtable.Add throws if the same callback is registered twice.
            myProxies.Add(escapeEventHandler, proxy);
            EditorActionsManager.Instance.AddEscapeHandler(editor, new EditorEscapeHandler(proxy.HandleEscape));
        }
        
        public void RemoveEscapeHandler(IEditor editor, EscapeEventHandler escapeEventHandler)
        {
            // A callback that was never registered is ignored.
            EditorEscapeHandlerProxy proxy = (EditorEscapeHandlerProxy)myProxies[escapeEventHandler];
            if (proxy != null)
            {
                myProxies.Remove(escapeEventHandler);
                // A new delegate on the same proxy method compares equal to the one added, so the
                // removal finds it.
                EditorActionsManager.Instance.RemoveEscapeHandler(editor, new EditorEscapeHandler(proxy.HandleEscape));
            }
        }
    }
}
