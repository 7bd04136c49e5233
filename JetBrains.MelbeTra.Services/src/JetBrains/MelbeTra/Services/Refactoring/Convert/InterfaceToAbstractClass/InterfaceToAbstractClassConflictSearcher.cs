/*
 * Before an interface becomes an abstract class, this checks which of its inheritors and
 * implementing members cannot follow that change and records one conflict object for each. The
 * refactoring passes in the inheritor types and implementing members it has already found.
 * SearchConflicts clears the list and rebuilds it, and NonResolveableConflicts reads the list
 * afterwards. Each nested conflict class keeps the elements it refers to and builds its message
 * only when Description is read.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.CodeInsight;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass
{
  public class InterfaceToAbstractClassConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// inheritors and implementingMembers are asserted non-null because SearchConflicts enumerates
    /// both. The interface is stored without a check.
    /// </summary>
    public InterfaceToAbstractClassConflictSearcher(IInterface i, ITypeElement[] inheritors, IOverridableMember[] implementingMembers, bool leaveInterface)
    {
      Logger.Assert(inheritors != null, "inheritors != null");
      Logger.Assert(implementingMembers != null, "impmenentingMembers != null");
      myInterface = i;
      myInheritors = inheritors;
      myImplementingMembers = implementingMembers;
      myLeaveInterface = leaveInterface;
    }

    public IConflict[] NonResolveableConflicts
    {
      // Copies the list into a typed array on every read. Before SearchConflicts runs, the result
      // is empty because myConflicts starts as an empty list.
      get { return (IConflict[])myConflicts.ToArray(typeof (IConflict)); }
    }

    public void FixResolveableConflicts()
    {
    }

    public void SearchConflicts()
    {
      // Clearing first means calling SearchConflicts again gives fresh results rather than
      // duplicate entries.
      myConflicts.Clear();

      foreach (ITypeElement typeElement in myInheritors)
      {
        IClass inheritorClass = typeElement as IClass;
        if (inheritorClass != null)
        {
          // A class with a base other than object cannot also take the new abstract class as its
          // base, since C# allows a single base class. For example, class Foo : Bar, IThing is
          // flagged, but class Foo : IThing is not, because its base is object. A null superclass
          // also passes.
          if (inheritorClass.GetSuperClass() != null && inheritorClass.GetSuperClass() != inheritorClass.GetManager().Predefined.Type.Object.GetTypeElement())
          {
            myConflicts.Add(new ClassAlreadyHasSuperclassConflict(myInterface, inheritorClass));
          }
        }
        else
        {
          // Structs cannot derive from a class, so every struct inheritor is flagged. Interface
          // inheritors match neither test and produce no conflict.
          IStruct inheritorStruct = typeElement as IStruct;
          if (inheritorStruct != null)
          {
            myConflicts.Add(new InterfaceImplementedByStructConflict(inheritorStruct));
          }
        }
      }

      // Set of the inheritors, used for the membership test in the member loop below.
      HashSet inheritorsSet = new HashSet(myInheritors);
      foreach (IOverridableMember member in myImplementingMembers)
      {
        // Flags only members that are declared in one of the found inheritors and carry a
        // qualifying interface type, such as void IThing.Run(). Execute later rewrites exactly
        // these members as public overrides.
        if (inheritorsSet.Contains(member.GetContainingType()) && member.QualifyingInterfaceType != null)
        {
          myConflicts.Add(new InterfaceMemberImplementedExplicitlyConflict(member));
        }
      }
    }

    private class ClassAlreadyHasSuperclassConflict : IConflict
    {
      public ClassAlreadyHasSuperclassConflict(IInterface @interface, IClass @class)
      {
        myInterface = @interface;
        myClass = @class;
      }

      // IConflict implementation.

      public string Description
      {
        get
        {
          // Reads the class's superclass when the message is built, not when the conflict was
          // recorded.
          return Resources.ResourcesMessages.GetClassAlreadyHasSuperclassConflictDescription(
            myClass.QualifiedName, myInterface.QualifiedName, myClass.GetSuperClass().QualifiedName);
        }
      }

      private IInterface myInterface;
      private IClass myClass;
    }

    private class InterfaceMemberIsImplementedInBaseClassConflict : IConflict
    {
      public InterfaceMemberIsImplementedInBaseClassConflict(ITypeMember typeMember)
      {
        myTypeMember = typeMember;
      }

      // IConflict implementation.

      public string Description
      {
        get
        {
          // The member is shown with its kind and qualified name, and the resulting message is
          // capitalized.
          string memberName = DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(myTypeMember);
          return StringUtil.Capitalize(Resources.ResourcesMessages.GetInterfaceMemberIsImplementedInBaseClassConflictDescription(memberName));
        }
      }

      private ITypeMember myTypeMember;
    }

    private class InterfaceImplementedByStructConflict : IConflict
    {
      public InterfaceImplementedByStructConflict(IStruct @struct)
      {
        myStruct = @struct;
      }

      // IConflict implementation.

      public string Description
      {
        get { return Resources.ResourcesMessages.GetInterfaceImplementedByStructConflictDescription(myStruct.QualifiedName); }
      }

      private IStruct myStruct;
    }

    private class InterfaceMemberImplementedExplicitlyConflict : IConflict
    {
      public InterfaceMemberImplementedExplicitlyConflict(IOverridableMember overridableMember)
      {
        myOverridableMember = overridableMember;
      }

      // IConflict implementation.

      public string Description
      {
        get { return StringUtil.Capitalize(Resources.ResourcesMessages.GetInterfaceMemberImplementedExplicitlyConflictDescription(DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(myOverridableMember))); }
      }

      private IOverridableMember myOverridableMember;
    }

    private IInterface myInterface;
    private ITypeElement[] myInheritors;
    private IOverridableMember[] myImplementingMembers;
    private bool myLeaveInterface;
    /// <summary>
    /// Holds IConflict instances and is filled only by SearchConflicts.
    /// </summary>
    private ArrayList myConflicts = new ArrayList();
  }
}
