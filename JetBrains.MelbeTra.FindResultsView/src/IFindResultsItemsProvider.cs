/*
 * Describes a source of find results: a title, its sections, an initial section index, and a
 * search that can be rerun, with an event raised when rerun availability changes.
 */
using System;

namespace JetBrains.MelbeTra.FindResultsView
{
  public interface IFindResultsItemsProvider
  {
    string Title { get; }
    FindResultsViewSection[] Sections ();

    int InitialSection { get; }
    void RerunSearch();
    bool CanRerunSearch { get; }

    event EventHandler CanRerunSearchChanged;
  }
}
