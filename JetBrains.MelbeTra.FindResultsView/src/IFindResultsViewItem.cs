/*
 * Defines one result entry, which is comparable for ordering and disposable. It builds its
 * presentation on demand and raises PresentationChanged when that presentation should be fetched
 * again. It can navigate to its source and exposes grouping keys, read and write flags, its
 * containing code elements and its file location. CreateMergeNode combines several entries into
 * one.
 */
using System;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.FindResultsView
{
  

public delegate void PresentationChangedHandler(IFindResultsViewItem item);

public interface IFindResultsViewItem : IComparable, IDisposable
{
  FindResultsViewItemPresentation  GetPresentation(ItemPresentationContext context);

  event PresentationChangedHandler PresentationChanged;

  void Navigate(bool transferFocus);

  string GroupName { get; }
  object GroupID { get; }
  IFindResultsViewItem CreateMergeNode(IFindResultsViewItem[] items);

  bool IsRead { get; }
  bool IsWrite { get; }
  ITypeMember TypeMember { get; }
  ITypeElement TypeElement { get; }
  INamespace Namespace { get; }

  string File { get; }
  string Directory { get; }
  int Occurences { get; }
}
}
