/*
 * Tells a reference search over a fixed set of declared elements which names to look for, and
 * whether a resolved declaration is one of the targets. The constructor indexes each element's
 * info under its short name and aliases, and a constructor can also be reached as base and this.
 * It also records whether any element is unnamed. IsDeclarationAccepted tests membership in a set
 * whose hash and equality come from HashSetHelper, so an info and the element it declares match
 * each other. With the implementors-usages pattern, it also accepts members that override a target
 * with the same short name.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class ReferenceSearchCallback : IReferenceSearchCallback
  {
    /// <summary>
    /// One stateless helper serves as both the hash provider and the comparer for every instance.
    /// </summary>
    private static readonly HashSetHelper ourHelper = new HashSetHelper();

    private class HashSetHelper : IHashCodeProvider, IComparer
    {
      /// <summary>
      /// Hashes infos and elements alike by short name, so an info and an element with the same
      /// name land in the same bucket. Any other object trips the assert and hashes to zero.
      /// </summary>
      public int GetHashCode(object obj)
      {
        IDeclaredElementInfo declaredElementInfo = obj as IDeclaredElementInfo;
        if(declaredElementInfo != null)
        {
          return declaredElementInfo.ShortName.GetHashCode();
        }
        else
        {
          IDeclaredElement declaredElement = obj as IDeclaredElement;
          if(declaredElement != null)
          {
            return declaredElement.ShortName.GetHashCode();
          }
        }
        Logger.Assert(false);
        return 0;
      }

      private IDeclaredElement GetDeclaredElement(object x)
      {
        IDeclaredElement declaredElement = x as IDeclaredElement;
        if(declaredElement != null)
        {
          return declaredElement;
        }
        else
        {
          IDeclaredElementInfo info = x as IDeclaredElementInfo;
          if(info != null)
          {
            return info.GetDeclaredElement();
          }
        }
        return null;
      }

      /// <summary>
      /// Only equality matters to the set. Both sides are turned into declared elements and
      /// compared by reference: the result is 0 for the same object and -1 otherwise.
      /// </summary>
      public int Compare(object x, object y)
      {
        if(GetDeclaredElement(x) != GetDeclaredElement(y))
        {
          return -1;
        }
        return 0;
      }
    }
    
    private HashSet myElements = new HashSet(ourHelper, ourHelper);
    /// <summary>
    /// Maps each searchable name, aliases included, to the list of infos that can appear under it.
    /// Its keys become myElementNames.
    /// </summary>
    private Hashtable myShortNameToElements = new Hashtable();
    private string[] myElementNames;
    private bool myHasUnnamedElement;
    private void AddToElementsByName(string name, IDeclaredElementInfo declaredElement)
    {
      // A name seen for the first time gets a new list, so several elements, or an element and an
      // alias, can share one key.
      ArrayList list = (ArrayList)myShortNameToElements[name];
      if(list == null)
      {
        list = new ArrayList();
        myShortNameToElements[name] = list;
      }
      list.Add(declaredElement);
    }
    private SearchPattern mySearchPattern;
    
    public ReferenceSearchCallback(IDeclaredElementInfo[] elements, SearchPattern pattern)
    {
      mySearchPattern = pattern;
      myHasUnnamedElement = false;
      foreach(IDeclaredElementInfo element in elements)
      {
        myElements.Add(element);
        AddToElementsByName(element.ShortName, element);

        // Add aliases
        if(element.GetSymbolType() == DeclaredElementType.CONSTRUCTOR)
        {
          AddToElementsByName("base", element); //$NON-NLS-1$
          AddToElementsByName("this", element); //$NON-NLS-1$
        }
        
        string[] aliases = AliasUtil.GetPossibleAliasesForElement(element);
        foreach(string alias in aliases)
        {
          AddToElementsByName(alias, element);
        }

        if(FinderUtil.IsUnnamed(element))
        {
          myHasUnnamedElement = true;
        }
      }
      
      // Hashtable keys are distinct, so each name appears once in the returned array.
      myElementNames = (string[]) (new ArrayList(myShortNameToElements.Keys).ToArray(typeof(string))); 
    }

    #region IReferenceSearchCallback Members
    public string[] GetDeclarationNames()
    {
      return myElementNames;
    }

    public bool HasUnnamedElement
    {
      get
      {
        return myHasUnnamedElement;
      }
    }

    public bool IsDeclarationAccepted(IDeclaredElement element)
    {
      // Every bit of FIND_IMPLEMENTORS_USAGES must be set for the override check to run.
      if((mySearchPattern & SearchPattern.FIND_IMPLEMENTORS_USAGES) == SearchPattern.FIND_IMPLEMENTORS_USAGES)
      {
        IOverridableMember overridableMember = element as IOverridableMember;
        if(overridableMember != null)
        {
          // Targets are looked up by the candidate's short name, so only targets indexed under
          // that name are tested as super members, quasi implementations included.
          ArrayList list = (ArrayList)myShortNameToElements[element.ShortName];
          if(list != null)
          {
            foreach(IDeclaredElementInfo sourceInfo in list)
            {
              IOverridableMember sourceMember = sourceInfo.GetDeclaredElement() as IOverridableMember;
              if(sourceMember != null && sourceMember.IsSuperMemberFor(overridableMember, true))
              {
                return true;
              }
            }
          }
        }
      }

      // Otherwise, or when no super member matches, the declaration must be one of the targets
      // themselves.
      return myElements.Contains(element);
    }
  
    #endregion
  }
}
