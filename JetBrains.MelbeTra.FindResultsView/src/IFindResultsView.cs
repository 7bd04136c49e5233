/*
 * Declares the view-level toggles (grouping, read and write filters, merging, autoscroll) and the
 * expand, collapse, usage-stepping and rerun commands that a find-results display exposes.
 */
namespace JetBrains.MelbeTra.FindResultsView
{
// The outlet UI for a find-results view.
  public interface IFindResultsView
  {
    Grouping Grouping { get; set; }
    bool ShowReads { get; set; }
    bool ShowWrites { get; set; }
    bool MergeOccurences { get; set; }

    bool AutoscrollToSource { get; set; }

    void ExpandAll();
    void CollapseAll();
    void GoToNextUsage();
    void GoToPreviousUsage();

    void RerunSearch();
  }
}
