/*
 * Tells a grid column whether a given row is enabled for editing and normal painting.
 */
namespace JetBrains.MelbeTra.UI.SourceGrid {
    public interface ISettingsProvider {
        bool IsEnabled(int row);
    }
}
