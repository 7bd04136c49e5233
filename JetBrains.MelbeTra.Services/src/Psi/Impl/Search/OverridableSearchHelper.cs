/*
 * Collects the members that implement or override a given interface member or overridable class
 * member. It searches the hierarchy below the containing type through the finder's
 * immediate-inheritor lookup. Search stores the member, domain and flags in fields, then walks
 * interfaces with FindImplementingMembersOfInterface and classes with
 * FindImplementingMembersInSubclasses. At the end it passes each collected member to the consumer.
 * FindImplementingMembersInSubclasses and FindImplementingMembersInClass call each other one level
 * at a time, and the interface walk switches into them once it finds an overridable
 * implementation. The shared visited set means each type is entered once, and the results set
 * means each member is reported once.
 */
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class OverridableSearchHelper
  {
    private IFinder myFinder = null;
    private ISearchDomain mySearchDomain = null;
    /// <summary>
    /// Types already entered, shared by every walk of a search. Nothing here clears this set or
    /// myResults between Search calls on the same instance.
    /// </summary>
    private HashSet myVisited = new HashSet();
    private HashSet myResults = new HashSet();
    private bool mySearchQuasi = true;
    private IOverridableMember myOverridableMember = null;
    private bool mySearchOnlyImmediate = false;

    public OverridableSearchHelper(IFinder finder)
    {
      myFinder = finder;
    }

    public void Search(IOverridableMember overridableMember, ISearchDomain domain, IFindResultConsumer consumer, bool searchQuasi, bool onlyImmediate)
    {
      ITypeElement containingType = overridableMember.GetContainingType();

      // Interface members go on whatever IsOverridable says. Class members that cannot be
      // overridden give no results.
      if( (!(containingType is IInterface)) && (!overridableMember.IsOverridable) )
      {
        return;
      }

      if(overridableMember.IsStatic)
      {
        return;
      }

      mySearchDomain = domain;
      mySearchQuasi = searchQuasi;
      myOverridableMember = overridableMember;
      mySearchOnlyImmediate = onlyImmediate;

      if(containingType is IInterface)
      {
        FindImplementingMembersOfInterface(containingType, containingType);
      }
      else
      {
        FindImplementingMembersInSubclasses(containingType);
      }
      
      // Results reach the consumer only after the whole walk, and the consumer's return value is
      // not checked.
      foreach (IOverridableMember member in myResults)
      {
        consumer.AddOccurrence(member);
      }
    }

    private void FindImplementingMembersOfInterface(ITypeElement type, ITypeElement origin)
    {
      myVisited.Add(type);

      // For an interface, each unvisited immediate inheritor the finder returns is searched with
      // the same origin interface. If the finder returns null, the method ends.
      if (type is IInterface)
      {
        ITypeElement[] immediateInheritors = myFinder.FindImmediateInheritors(type, mySearchDomain, NullProgressIndicator.INSTANCE);
        if (immediateInheritors != null)
        {
          foreach (ITypeElement immediateInheritor in immediateInheritors)
          {
            if (!myVisited.Contains(immediateInheritor))
            {
              FindImplementingMembersOfInterface(immediateInheritor, origin);
            }
          }
          return;
        }
      }
      else
      {
        IOverridableMember [] members2 = OverridableMemberImpl.FindOverridableInTypeByExample(type, myOverridableMember);

        // An explicit implementation qualified by the origin interface is taken first, and ends
        // the walk for this type without going deeper.
        foreach (IOverridableMember item in members2)
        {
          if (!item.IsStatic && item.QualifyingInterfaceType != null)
          {
            ITypeElement qualifingInterfaceType = item.QualifyingInterfaceType.GetTypeElement();
            if (qualifingInterfaceType == origin)
            {
              myResults.Add(item);
              return;
            }
          }
        }

        // Failing that, the first public, non-static, unqualified member with a matching signature
        // counts as the implementation. Its overriders are searched for only when it is
        // overridable and more than immediate results were asked for.
        foreach (IOverridableMember item in members2)
        {
          if (!item.IsStatic && item.QualifyingInterfaceType == null &&
            item.GetAccessRights() == AccessRights.PUBLIC)
          {
            myResults.Add(item);
            if (!mySearchOnlyImmediate && item.IsOverridable)
            {
              FindImplementingMembersInSubclasses(type);
            }
            return;
          }
        }

        if (type is IClass)
        {
          IClass typeClass = (IClass)type;
          while ((typeClass = typeClass.GetSuperClass()) != null)
          {
            // Reaching a base class that was already entered ends the climb.
            if (myVisited.Contains(typeClass))
            {
              return;
            }
            IOverridableMember[] members = OverridableMemberImpl.FindOverridableInTypeByExample(typeClass, myOverridableMember);

            foreach (IOverridableMember member in members)
            {
              if (member.QualifyingInterfaceType == null && !member.IsStatic)
              {
                if (mySearchQuasi)
                {
                  myResults.Add(member);
                }
                if (member.IsOverridable)
                {
                  FindImplementingMembersInSubclasses(type);
                }
                return;
              }
            }

            // The climb stops after object, even when no member was found.
            if (typeClass == Predefined.GetInstance(typeClass.GetManager().Solution).Type.Object.GetTypeElement())
            {
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Checks one derived type for members that match the example, then decides whether to go
    /// further down.
    /// </summary>
    private void FindImplementingMembersInClass(ITypeElement type)
    {
      myVisited.Add(type);
      bool processChildren = true;

      IOverridableMember[] members = OverridableMemberImpl.FindOverridableInTypeByExample(type, myOverridableMember);

      foreach (IOverridableMember member in members)
      {
        if (member.QualifyingInterfaceType == null && !member.IsStatic)
        {
          // An override is a result. When only immediate results are wanted, its own subclasses
          // are not searched.
          if (member.IsOverride)
          {
            myResults.Add(member);
            if (mySearchOnlyImmediate)
            {
              processChildren = false;
            }
          }
          else
          {
            // A member with a matching signature that is not an override, for instance one
            // declared new, ends the chain, so the subclasses below it are not searched.
            processChildren = false;
          }
        }
      }
      // A type with no matching member passes the search on to its subclasses.
      if (processChildren)
      {
        FindImplementingMembersInSubclasses(type);
      }
    }

    private void FindImplementingMembersInSubclasses(ITypeElement type)
    {
      myVisited.Add(type);

      // A null array from the finder is treated as no inheritors.
      ITypeElement[] immediateInheritors = myFinder.FindImmediateInheritors(type, mySearchDomain, NullProgressIndicator.INSTANCE);
      if (immediateInheritors != null)
      {
        foreach (ITypeElement immediateInheritor in immediateInheritors)
        {
          if (!myVisited.Contains(immediateInheritor))
          {
            FindImplementingMembersInClass(immediateInheritor);
          }
        }
      }
    }
  }
}
