/*
 * Two-value choice, Top or Bottom, for aligning tab strip pages.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  public enum TabStripPageAlignment
  {
    Top,
    Bottom
  }
}
