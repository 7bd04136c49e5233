/*
 * Checks whether an abstract class can become an interface. It reports one conflict if the class
 * has a superclass other than object, and one for each member that is neither abstract nor a
 * nested type. SearchConflicts must run first, because NonResolveableConflicts stays null until it
 * does. FixResolveableConflicts does nothing.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass
{
  public class AbstractClassToInterfaceConflictSearcher : IConflictSearcher
  {
    #region Conflicts

    class HasSuperclassConflict : IConflict
    {
      public string Description 
      {
        get { return ResourcesMessages.GetHasSuperclassConflictDescription(); }
      }
    }

    class HasNonAbstractMemberConflict : IConflict
    {
      ITypeMember myTypeMember;

      public HasNonAbstractMemberConflict(ITypeMember typeMember)
      {
        myTypeMember = typeMember;
      }

      public string Description
      {
        get { return ResourcesMessages.GetHasNonAbstractMemberConflictDescription(myTypeMember.ShortName); }
      }
    }
    #endregion
    IClass myClass;
    IConflict[] myConflicts;

    public AbstractClassToInterfaceConflictSearcher(IClass @class)
    {
      Logger.Assert(@class != null, "@class != null");
      if (@class == null)
      {
        throw new ArgumentNullException("@class");
      }

      Logger.Assert(@class.IsValid(), "@class.IsValid()");
      if(!@class.IsValid())
      {
        throw new ArgumentException("@class.IsValid()");
      }
      
      myClass = @class;
    }

    public IConflict[] NonResolveableConflicts
    {
      get { return myConflicts; }
    }

    public void FixResolveableConflicts()
    {
    }

    public void SearchConflicts()
    {
      ArrayList conflicts = new ArrayList();
      // Compares the superclass element with the predefined object type element; any other base
      // class produces a single conflict.
      if (myClass.GetSuperClass() != myClass.GetManager().Predefined.Type.Object.GetTypeElement())
        conflicts.Add(new HasSuperclassConflict());
      

      foreach (ITypeMember typeMember in myClass.GetMembers())
      {
        if (typeMember.IsAbstract)
          continue;

        // Nested types are not reported, matching the refactoring, which moves nested type
        // declarations into the interface.
        if (typeMember is ITypeElement)
          continue;

        conflicts.Add(new HasNonAbstractMemberConflict(typeMember));
      }

      myConflicts = (IConflict[]) conflicts.ToArray(typeof(IConflict));
    }
  }
}
