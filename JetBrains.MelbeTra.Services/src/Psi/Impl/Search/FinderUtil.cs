/*
 * Static helpers for the find code. They gather the names and aliases under which declared
 * elements can appear in text, and use the word index to shrink a search domain to the files that
 * mention those names. They also copy element arrays with extra entries added. NarrowSearchDomain
 * relies on CollectNames and IsUnnamed, and ReferenceSearchCallback also calls IsUnnamed.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class FinderUtil
  {
    /// <summary>
    /// Collects names of elements.
    /// </summary>
    /// <param name="elements">Elements to process.</param>
    /// <returns>Array of unique names. Note, that is some of the initial elements are accessible with aliases 
    /// (like this, base, operators), their names are also added in this array.</returns>
    public static string[] CollectNames(IDeclaredElementInfo[] elements)
    {
      // The set drops repeats, so an alias equal to a short name, or two elements with the same
      // name, gives a single entry.
      HashSet result = new HashSet();
      foreach(IDeclaredElementInfo elementInfo in elements)
      {
        result.Add(elementInfo.ShortName);

        string[] aliases = AliasUtil.GetPossibleAliasesForElement(elementInfo);
        foreach(string alias in aliases)
        {
          result.Add(alias);
        }
      }
      return (string[]) result.ToArray(typeof(string));
    }

    
    public static ISearchDomain NarrowSearchDomain(ISearchDomain searchDomain, IDeclaredElementInfo[] elements)
    {
      // An empty domain cannot shrink any further, so it is returned without touching the word
      // index.
      if(searchDomain.Equals(EmptySearchDomain.Instance))
      {
        return searchDomain;
      }

      foreach(IDeclaredElementInfo element in elements)
      {
        // If any element is an indexer or operator without a searchable name, narrowing by words
        // is skipped and the whole domain is kept.
        if(IsUnnamed(element))
        {
          return searchDomain;
        }
      }
      ISolution solution = searchDomain.GetRootProjectElement().GetSolution();
      
      WordIndex wordIndex = WordIndex.GetInstance(solution);
      string[] names = CollectNames(elements);
      // The result keeps two parts of the domain: the files the word index returns for the names,
      // and everything that lies in libraries, whatever the word index says about them.
      IProjectItem[] fileInfos = wordIndex.GetFilesContainingWords(names);
      ISearchDomain wordIndexDomain = SearchDomainFactory.CreateSearchDomain(fileInfos);
      
      return SearchDomainFactory.CreateUnionDomain(
        SearchDomainFactory.CreateIntersectionDomain(searchDomain, wordIndexDomain),
        SearchDomainFactory.CreateIntersectionDomain(searchDomain, SearchDomainFactory.CreateLibrariesDomain(solution)));
    }

    public static bool IsUnnamed(IDeclaredElementInfo element)
    {
      DeclaredElementType type = element.GetSymbolType();
      // Indexers, conversion operators and sign operators count as unnamed. Every other kind
      // returns false.
      switch (type)
      {
        case DeclaredElementType.INDEXER:
        case DeclaredElementType.CONVERSION_OPERATOR:
        case DeclaredElementType.SIGN_OPERATOR:
          return true;
      }
      return false;
    }

    public static IDeclaredElement[] AddElement(IDeclaredElement[] array, IDeclaredElement element)
    {
      // Both helpers copy into a new array and leave the input array unchanged. A null input array
      // makes the ArrayList constructor throw.
      ArrayList list = new ArrayList(array);
      list.Add(element);
      return (IDeclaredElement[])list.ToArray(typeof(IDeclaredElement));
    }

    public static IDeclaredElement[] AddElements(IDeclaredElement[] array, IDeclaredElement[] elements)
    {
      ArrayList list = new ArrayList(array);
      list.AddRange(elements);
      return (IDeclaredElement[])list.ToArray(typeof(IDeclaredElement));
    }
  }
}
