namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree
{
  /// <summary>
  /// The plain tree of the newer views: one column of rich-text nodes, the expanders and root lines shown, no indicator.
  /// </summary>
  public class SimpleTreeControl : DevExpressTreeControl
  {
    public SimpleTreeControl()
    {
      OptionsView.ShowIndicator = false;
    }
  }
}
