/*
 * Opens an editor on a navigable's project item, moves the caret to the start of its navigation
 * range and scrolls that line to the top. It returns early when there is no item or the range is
 * invalid.
 */
namespace MelbeTra.FindResults.Views {
  using JetBrains.MelbeTra.IDE.Search.FindResults;

  #region IMelbeTra.Core imports
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Util;
  #endregion

  public sealed class NavigationUtil {
    /// <summary>
    /// Only static members are used, so no instances are created.
    /// </summary>
    private NavigationUtil() {}
    
    public static void GotoNavigable(Nodes.INavigable navigable) {
      IProjectItem file = navigable.ProjectItem;
      if (file == null) return;
      TextRange range = navigable.NavigationRange;
      if (range == TextRange.InvalidRange) return;
      IEditor editor = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor(file.Location);
      editor.CaretModel.MoveToOffset(range.StartOffset);
      editor.ScrollToCaret(ScrollType.MAKE_FIRST_LINE);
    }
  } 
}
