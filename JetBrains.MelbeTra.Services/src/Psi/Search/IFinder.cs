/*
 * Search service over a search domain that finds references, inheritors, implementing members,
 * delegate targets and predicate-matching elements. Most methods take a progress indicator and
 * send each hit to an IFindResultConsumer, whose AddOccurrence returns a bool.
 */
using JetBrains.MelbeTra.Progress;

namespace JetBrains.MelbeTra.Psi.Search {
    /// <summary>
	/// Summary description for IFinder.
	/// </summary>
  public interface IFinder {
    /// <summary>
    /// The only form that returns references as an array; the other FindReferences overloads stream
    /// them to a consumer.
    /// </summary>
    IReference[] FindReferences(IDeclaredElement element, ISearchDomain domain, IProgressIndicator pi);
    void FindReferences(IDeclaredElement element, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi);
    /// <summary>
    /// Takes element infos rather than declared elements, so several elements are searched in one
    /// call.
    /// </summary>
    void FindReferences(IDeclaredElementInfo[] elements, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi);
    void FindInheritors(ITypeElement typeElement, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi);
    void FindImplementingMembers(IOverridableMember member, ISearchDomain domain, IFindResultConsumer consumer, bool searchQuasi, IProgressIndicator pi);
    void FindImmediateImplementingMembers (IOverridableMember member, ISearchDomain domain, IFindResultConsumer consumer, bool searchQuasi, IProgressIndicator pi);
    void FindMethodsReferencedByDelegate(IDelegate @delegate, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi);
    /// <summary>
    /// Because SearchPattern is a flags enum, one call can ask for several kinds, e.g. FIND_USAGES
    /// | FIND_DERIVED_TYPES, which is 0x0007.
    /// </summary>
    void Find(IDeclaredElement[] elements, ISearchDomain domain, IFindResultConsumer consumer, SearchPattern pattern, IProgressIndicator pi);
    void FindElements(SourceElementPredicate predicate, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi);
    /// <summary>
    /// Unlike the other searches, this one takes no domain, consumer or progress indicator.
    /// </summary>
    IDeclaredElement[] FindBaseElements(IDeclaredElement declaredElement);
    /// <summary>
    /// One overload returns an array and the other feeds a consumer.
    /// </summary>
    ITypeElement[]     FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IProgressIndicator pi);
    void               FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IFindResultConsumer consumer, IProgressIndicator pi);
  }

  /// <summary>
  /// Test that FindElements applies to tree nodes in the domain.
  /// </summary>
  public delegate bool SourceElementPredicate (ITreeNode element);
}
