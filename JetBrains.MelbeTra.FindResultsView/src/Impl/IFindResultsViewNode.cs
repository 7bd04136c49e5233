/*
 * Internal node contracts for the results tree. Every node can navigate. Grouping nodes also hold
 * children, supply text and an icon, count occurrences, and carry the merge and read/write filter
 * settings.
 */
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  public delegate void NodeEventHandler(IAbstractTreeNode node);

  internal interface IFindResultsViewNode
  {
    void Navigate(bool transferFocus);
  }

  internal interface IGroupingNode : IFindResultsViewNode
  {
    bool MergeOccurences { get; set; }
    bool ShowReads { get; set; }
    bool ShowWrites { get; set; }
    RichText Text { get; }
    Image Icon { get; }
    ICollection GetChildren();
    void Add(IFindResultsViewNode node);
    int OccurenceCount { get; }
  }
}
