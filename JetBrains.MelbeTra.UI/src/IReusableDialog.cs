/*
 * Contract for a dialog that can be set up again with a fresh argument array.
 */
namespace JetBrains.MelbeTra.UI {
    public interface IReusableDialog {
        void Initialize(object[] args);
    }
}
