/*
 * Finds the types that derive from a given type, either one level down or the whole subtree, and
 * reports those inside the search domain to a consumer. FindInheritors takes candidate
 * declarations from a declarations cache and keeps those that list the base among their direct
 * super types. It hands each one to the nested RecursiveProcessor. The processor reports the type
 * and, unless only immediate inheritors are wanted, calls FindInheritors again with that type as
 * the new base, so the two recurse down the hierarchy. Two sets held by the processor stop a type
 * or a declaration info from being handled twice.
 */
using System;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class InheritorsSearchHelper
  {
    /// <summary>
    /// Holds the state for one search: the type elements already found and the declaration infos
    /// already visited.
    /// </summary>
    private class RecursiveProcessor
    {
      private HashSet myFoundInheritors = new HashSet();
      private HashSet myVisitedElementInfos = new HashSet();
      private InheritorsSearchHelper myOwner;
      private IFindResultConsumer myResultConsumer;

      public RecursiveProcessor(InheritorsSearchHelper owner, IFindResultConsumer consumer)
      {
        myOwner = owner;
        myResultConsumer = consumer;
        // Seeding the set with the root type means a hierarchy that leads back to it neither
        // reports it nor walks it again.
        myFoundInheritors.Add(myOwner.myTypeElement);
      }

      public void ProcessRecursively(ITypeElement subType)
      {
        if(subType != null && !myFoundInheritors.Contains(subType))
        {
          myFoundInheritors.Add(subType);
          // Domain membership only decides reporting. The descent still continues through types
          // outside the domain, so their inheritors inside it are found.
          if (myOwner.mySearchDomain.ContainsElement(subType))
          {
            myResultConsumer.AddOccurrence(subType);
          }
          
          if(!myOwner.myFindOnlyImmediateInheritors)
          {
            myOwner.FindInheritors(subType);
          }
        }
      }

      public object[] GetResults()
      {
        return myResultConsumer.GetResults();
      }

      /// <summary>
      /// Returns true when the info was seen before, and records it otherwise, so only the first
      /// caller for each info goes on.
      /// </summary>
      public bool MarkVisited(IDeclaredElementInfo info)
      {
        bool result = myVisitedElementInfos.Contains(info);
        if (!result)
        {
          myVisitedElementInfos.Add(info);
        }
        return result;
      }
    }

    private RecursiveProcessor myRecursiveProcessor;
    private ISearchDomain mySearchDomain;
    private ITypeElement myTypeElement;
    private bool myFindOnlyImmediateInheritors;
    private IDeclarationsCache myCache;

    public InheritorsSearchHelper(ITypeElement typeElement, IFindResultConsumer resultConsumer, ISearchDomain searchDomain, bool onlyImmediateInheritors)
    {
      myTypeElement = typeElement;
      mySearchDomain = searchDomain;
      myFindOnlyImmediateInheritors = onlyImmediateInheritors;
      myRecursiveProcessor = new RecursiveProcessor(this, resultConsumer);
      // The cache covers the whole solution of the domain's root element, not just the domain.
      // Candidates are checked against the domain later, in ProcessRecursively.
      DeclarationsCacheScope declarationScope = DeclarationsCacheScope.SolutionScope(mySearchDomain.GetRootProjectElement().GetSolution(), true);
      myCache = new DeclarationsCache(declarationScope);
    }

    private void FindInheritors(ITypeElement baseType)
    {
      IType objectType = baseType.GetManager().Predefined.Type.Object;
      IType baseDeclaredType = TypeFactory.CreateType(baseType);
      IDeclaredElementInfo[] possibleInheritorsInfo;
      // For object, the candidates are every declared element under every short name in the
      // solution cache. Other bases use the by-name possible-inheritors lookup instead.
      if(baseDeclaredType.Equals(objectType))
      {
        PsiManager manager = baseType.GetManager();
        HashSet allElements = new HashSet();
        IDeclarationsCache declarationsCache = manager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(manager.Solution, true));
        string[] possibleNames = declarationsCache.GetAllShortNames();
        foreach(string possibleName in possibleNames)
        {
          IDeclaredElementInfo[] declaredElementInfos = declarationsCache.GetElementsByShortName(possibleName);
          foreach(IDeclaredElementInfo declaredElementInfo in declaredElementInfos)
          {
            allElements.Add(declaredElementInfo);
          }
        }
        possibleInheritorsInfo = (IDeclaredElementInfo[]) allElements.ToArray(typeof(IDeclaredElementInfo));
      }
      else
      {
        possibleInheritorsInfo = myCache.GetPossibleInheritors(baseType.ShortName);
      }
      foreach(IDeclaredElementInfo possibleInheritorInfo in possibleInheritorsInfo)
      {
        ITypeElement possibleInheritor = possibleInheritorInfo.GetDeclaredElement() as ITypeElement;
        if(possibleInheritor != null)
        {
          IDeclaredType[] superTypes = possibleInheritor.GetSuperTypes();
          foreach(IDeclaredType superType in superTypes)
          {
            // Only direct super types are compared; deeper levels come from the recursion. The
            // break stops at the first matching super type, so a candidate is processed once per
            // base.
            if (baseType.Equals(superType.GetTypeElement()))
            {
              if (!myRecursiveProcessor.MarkVisited(possibleInheritorInfo))
              {
                myRecursiveProcessor.ProcessRecursively(possibleInheritor);
              }
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Entry point. It starts from the type given to the constructor and delivers results only
    /// through the consumer.
    /// </summary>
    public void FindInheritors()
    {
      FindInheritors(myTypeElement);
    }
  }
}
