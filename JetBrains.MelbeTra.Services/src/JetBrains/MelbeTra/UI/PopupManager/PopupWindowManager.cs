/*
 * Abstract shell component that shows popup windows. Instance resolves the registered
 * implementation from the shell's component container, and the lifecycle methods do nothing.
 */
namespace JetBrains.MelbeTra.UI.PopupManager
{
    using JetBrains.MelbeTra.Component;
    using JetBrains.MelbeTra.Shell;

    public abstract class PopupWindowManager : IShellComponent
    {
        public static PopupWindowManager Instance => (PopupWindowManager) ((IComponentContainer) Shell.Instance).GetComponent(typeof(PopupWindowManager));

        public abstract IPopupWindow ShowPopupWindow(IConstrainableControl constrainableControl,
            IPositionProvider positionProvider, HideFlags hideFlags);

        public void Dispose()
        {
        }

        public string Name => "PopupWindowManager";

        public void Init()
        {
        }

        public void OnShellStartup()
        {
        }
    }
}
