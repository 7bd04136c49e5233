/*
 * Supplies the string choices offered for a given grid row.
 */
namespace JetBrains.MelbeTra.UI.SourceGrid {
    public interface IChoiceProvider {
        string[] GetChoices(int rowNum);
    }
}
