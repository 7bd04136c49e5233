using System.Collections;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass
{
  /// <summary>
  /// <see cref="IConflictSearcher"/> for ExtractSuperclass refactoring. Finds <see cref="ImplementingMemberNotIncludedConflict"/> and
  /// <see cref="UsedMemberNotIncludedConflict"/> conflicts.
  /// </summary>
  public class ExtractSuperclassConflictSearcher : IConflictSearcher
  {
    private readonly ExtractSuperclassModel myModel;
    private IConflict[] myConflicts;

    public ExtractSuperclassConflictSearcher(ExtractSuperclassModel model)
    {
      Logger.Assert(model != null, "model != null");
      myModel = model;
    }

    #region IConflictSearcher Members

    public IConflict[] NonResolveableConflicts
    {
      get
      {
        // Null until SearchConflicts has run.
        return myConflicts;
      }
    }

    public void FixResolveableConflicts()
    {
    }

    /// <summary>
    /// Reports two kinds of conflict: an included interface whose implementing members are left
    /// behind, and an included member moved as a body (not made abstract) that uses members left
    /// behind.
    /// </summary>
    public void SearchConflicts()
    {
      ArrayList result = new ArrayList();
      foreach (ExtractSuperclassModel.InterfaceEntry interfaceEntry in myModel.IncludedInterfaceEntries)
        foreach (ExtractSuperclassModel.MemberEntry memberEntry in myModel.GetDependentEntries(interfaceEntry))
          if (!memberEntry.Include)
            result.Add(new ImplementingMemberNotIncludedConflict(memberEntry.Member, interfaceEntry.Interface));
      foreach (ExtractSuperclassModel.MemberEntry memberEntry in myModel.IncludedMemberEntries)
        if (!memberEntry.MakeAbstract)
          foreach (ExtractSuperclassModel.MemberEntry memberEntry2 in myModel.GetDependentEntries(memberEntry))
            if (!memberEntry2.Include)
              result.Add(new UsedMemberNotIncludedConflict(memberEntry2.Member, memberEntry.Member));
      myConflicts = (IConflict[]) result.ToArray(typeof(IConflict));
    }

    #endregion

    private class ImplementingMemberNotIncludedConflict : IConflict
    {
      private ITypeMember myMember;
      private IInterface myInterface;

      public ITypeMember Member
      {
        get
        {
          return myMember;
        }
      }

      public IInterface Interface
      {
        get
        {
          return myInterface;
        }
      }

      public ImplementingMemberNotIncludedConflict(ITypeMember member, IInterface @interface)
      {
        myMember = member;
        myInterface = @interface;
      }

      #region IConflict Members

      public string Description
      {
        get
        {
          return
            StringUtil.Capitalize(
              Resources.ResourcesMessages.GetInterfaceMemberIsNotIncludedConflictDescription(
                DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myMember),
                DeclaredElementPresenter.NAME_PRESENTER.Format(myInterface)));
        }
      }

      #endregion
    }

    private class UsedMemberNotIncludedConflict : IConflict
    {
      private ITypeMember myUsedMember;
      private ITypeMember myUsingMember;

      public ITypeMember UsedMember
      {
        get
        {
          return myUsedMember;
        }
      }

      public ITypeMember UsingMember
      {
        get
        {
          return myUsingMember;
        }
      }

      public UsedMemberNotIncludedConflict(ITypeMember usedMember, ITypeMember usingMember)
      {
        myUsedMember = usedMember;
        myUsingMember = usingMember;
      }

      #region IConflict Members

      public string Description
      {
        get
        {
          return
            StringUtil.Capitalize(
              Resources.ResourcesMessages.GetUsedMemberIsNotIncludedConflictDescription(
                DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myUsingMember),
                DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myUsedMember)));
        }
      }

      #endregion
    }
  }

  /// <summary>
  /// Model for ExtractSuperclass refactoring. It holds class name and <see cref="MemberEntry"/> and <see cref="InterfaceEntry"/> data.
  /// </summary>
  public sealed class ExtractSuperclassModel
  {
    /// <summary>
    /// Entries are built once in the constructor; only their Include and MakeAbstract flags change
    /// afterwards.
    /// </summary>
    private readonly IClass myClass;
    private readonly MemberEntry[] myMemberEntries;
    private readonly InterfaceEntry[] myInterfaceEntries;

    /// <summary>
    /// The class the refactoring operates on.
    /// </summary>
    public IClass Class
    {
      get
      {
        return myClass;
      }
    }

    private string mySuperclassName;
    /// <summary>
    /// The name to use for the new superclass.
    /// </summary>
    public string SuperclassName
    {
      get
      {
        return mySuperclassName;
      }
      set
      {
        mySuperclassName = value;
      }
    }
    /// <summary>
    /// Array of all <see cref="MemberEntry"/> (representing <see cref="ITypeMember"/>s).
    /// </summary>
    public MemberEntry[] MemberEntries
    {
      get
      {
        return myMemberEntries;
      }
    }
    /// <summary>
    /// Array of all <see cref="InterfaceEntry"/> (representing <see cref="IInterface"/>s).
    /// </summary>
    public InterfaceEntry[] InterfaceEntries
    {
      get
      {
        return myInterfaceEntries;
      }
    }
    /// <summary>
    /// Array of <see cref="MemberEntry"/>s to include in the execution of the refactoring.
    /// </summary>
    public MemberEntry[] IncludedMemberEntries
    {
      get
      {
        ArrayList result = new ArrayList();
        foreach(MemberEntry memberEntry in myMemberEntries)
          if (memberEntry.Include)
            result.Add(memberEntry);
        return (MemberEntry[]) result.ToArray(typeof(MemberEntry));
      }
    }
    /// <summary>
    /// Array of <see cref="InterfaceEntry"/>s to include in the execution of the refactoring.
    /// </summary>
    public InterfaceEntry[] IncludedInterfaceEntries
    {
      get
      {
        ArrayList result = new ArrayList();
        foreach (InterfaceEntry interfaceEntry in myInterfaceEntries)
          if (interfaceEntry.Include)
            result.Add(interfaceEntry);
        return (InterfaceEntry[]) result.ToArray(typeof(InterfaceEntry));
      }
    }

    /// <summary>
    /// Maps each InterfaceEntry and each MemberEntry to the array of MemberEntry values it depends
    /// on; it is filled once by EvaluateDependencies.
    /// </summary>
    private Hashtable myDependentEntries = new Hashtable();

    public ExtractSuperclassModel(IClass @class, string superclassName)
    {
      Logger.Assert(@class != null, "@class != null");
      Logger.Assert(superclassName != null, "superclassName != null");
      myClass = @class;
      mySuperclassName = superclassName;
      ArrayList memberEntries = new ArrayList();
      ArrayList interfaceEntries = new ArrayList();
      foreach(ITypeMember typeMember in ((ITypeElement) myClass).GetMembers())
        memberEntries.Add(new MemberEntry(typeMember));
      // Only supertypes that resolve to interfaces become entries; the base class is ignored.
      foreach(IDeclaredType declaredType in myClass.GetSuperTypes())
      {
        IInterface @interface = declaredType.GetTypeElement() as IInterface;
        if (@interface != null)
          interfaceEntries.Add(new InterfaceEntry(@interface));
      }
      myMemberEntries = (MemberEntry[]) memberEntries.ToArray(typeof(MemberEntry));
      myInterfaceEntries = (InterfaceEntry[]) interfaceEntries.ToArray(typeof(InterfaceEntry));
      EvaluateDependencies();
    }

    /// <summary>
    /// Must run after both entry arrays are built, because GetMemberEntry searches myMemberEntries.
    /// </summary>
    private void EvaluateDependencies()
    {
      foreach (InterfaceEntry interfaceEntry in myInterfaceEntries)
      {
        ArrayList dependentEntries = new ArrayList();
        foreach (IOverridableMember overridableMember in PsiUtil.GetMembers(interfaceEntry.Interface))
        {
          ITypeMember implementingMember = PsiUtil.GetImplementingMember(overridableMember, myClass);
          if (implementingMember != null)
            dependentEntries.Add(GetMemberEntry(implementingMember));
        }
        MemberEntry[] memberEntries = (MemberEntry[]) dependentEntries.ToArray(typeof(MemberEntry));
        myDependentEntries.Add(interfaceEntry, memberEntries);
      }
      foreach (MemberEntry memberEntry in myMemberEntries)
      {
        ITypeMember[] typeMembers = DependencyUtil.GetDependentTypeMembers(memberEntry.Member);
        MemberEntry[] memberEntries = new MemberEntry[typeMembers.Length];
        for (int i = 0; i < typeMembers.Length; i++)
        {
          ITypeMember typeMember = typeMembers[i];
          memberEntries[i] = GetMemberEntry(typeMember);
        }
        myDependentEntries.Add(memberEntry, memberEntries);
      }
    }

    /// <summary>
    /// Returns the <see cref="MemberEntry"/> for the specified <see cref="ITypeMember"/>. If no <see cref="MemberEntry"/> for the
    /// specified <see cref="ITypeMember"/> exists, <c>null</c> is returned.
    /// </summary>
    /// <param name="typeMember">The <see cref="ITypeMember"/> to return the <see cref="MemberEntry"/> for.</param>
    /// <returns>The <see cref="MemberEntry"/> for the specified <see cref="ITypeMember"/> or <c>null</c> if no
    /// <see cref="MemberEntry"/> exists.</returns>
    public MemberEntry GetMemberEntry(ITypeMember typeMember)
    {
      Logger.Assert(typeMember != null, "typeMember != null");
      // Linear search by reference equality, so lookups cost time proportional to the member
      // count.
      foreach (MemberEntry memberEntry in myMemberEntries)
        if (memberEntry.Member == typeMember)
          return memberEntry;
      return null;
    }

    /// <summary>
    /// Returns the <see cref="InterfaceEntry"/> for the specified <see cref="IInterface"/>. If no <see cref="InterfaceEntry"/>
    /// for the specified <see cref="IInterface"/> exists, <c>null</c> is returned.
    /// </summary>
    /// <param name="interface">The <see cref="IInterface"/> to return the <see cref="InterfaceEntry"/> for.</param>
    /// <returns>The <see cref="InterfaceEntry"/> for the specified <see cref="IInterface"/> or <c>null</c> if no
    /// <see cref="InterfaceEntry"/> exists.</returns>
    public InterfaceEntry GetInterfaceEntry(IInterface @interface)
    {
      Logger.Assert(@interface != null, "@interface != null");
      foreach (InterfaceEntry interfaceEntry in myInterfaceEntries)
        if (interfaceEntry.Interface == @interface)
          return interfaceEntry;
      return null;
    }

    public MemberEntry[] GetDependentEntries(InterfaceEntry interfaceEntry)
    {
      Logger.Assert(interfaceEntry != null, "interfaceEntry != null");
      // Returns null for an entry not created by this model, since the Hashtable has no key for
      // it.
      return (MemberEntry[]) myDependentEntries[interfaceEntry];
    }

    public MemberEntry[] GetDependentEntries(MemberEntry memberEntry)
    {
      Logger.Assert(memberEntry != null, "memberEntry != null");
      return (MemberEntry[]) myDependentEntries[memberEntry];
    }

    /// <summary>
    /// Class to associate an <see cref="ITypeMember"/> to a bool flag <see cref="MakeAbstract"/> which states whether the
    /// <see cref="ITypeMember"/> has to be made abstract on the new superclass.
    /// </summary>
    public class MemberEntry
    {
      private ITypeMember myMember;
      private bool myMakeAbstract;
      private bool myInclude;

      public ITypeMember Member
      {
        get
        {
          return myMember;
        }
      }

      /// <summary>
      /// If set to <c>true</c> the <see cref="Member"/> will be declared <c>abstract</c> in the new superclass.
      /// If set to <c>false</c> the <see cref="Member"/> is moved to the superclass.
      /// </summary>
      /// <exception cref="LoggerAssertion">Thrown if the specified value is <c>true</c> and the <see cref="Member"/> is
      /// not an <see cref="IOverridableMember"/> or is declared <c>static</c>.</exception>
      public bool MakeAbstract
      {
        get
        {
          return myMakeAbstract;
        }
        set
        {
          // These checks enforce the rules also checked in the constructor: only non-static
          // overridable members may be made abstract, and an abstract member must stay abstract.
          Logger.Assert(myMember is IOverridableMember || !value, "myMember is IOverridableMember || !value");
          Logger.Assert(!myMember.IsStatic || !value, "!myMember.IsStatic || !value");
          Logger.Assert(!myMember.IsAbstract || value, "!myMember.IsAbstract || value");
          myMakeAbstract = value;
        }
      }

      public bool Include
      {
        get
        {
          return myInclude;
        }
        set
        {
          myInclude = value;
        }
      }

      /// <summary>
      /// Abstract members start with MakeAbstract set, which the last assertion requires; Include
      /// starts false.
      /// </summary>
      public MemberEntry(ITypeMember member) : this(member, member.IsAbstract)
      {
      }

      /// <summary>
      /// Constructs a new <see cref="MemberEntry"/> instance with the specified <see cref="ITypeMember"/>. Depending on whether
      /// <paramref name="makeAbstract"/> is set to <c>true</c> the member will either be declared abstract in the new superclass
      /// or moved to the superclass.
      /// </summary>
      /// <param name="member">The <see cref="ITypeMember"/> to operate on.</param>
      /// <param name="makeAbstract">If set to <c>true</c> the member will be declared <c>abstract</c> in the new superclass.
      /// If set to <c>false</c> the member is moved to the superclass.</param>
      /// <exception cref="LoggerAssertion">Thrown if the <paramref name="member"/> was null or <paramref name="makeAbstract"/>
      /// was set to <c>true</c> and <paramref name="member"/> is not an <see cref="IOverridableMember"/> or is declared
      /// <c>static</c>.</exception>
      public MemberEntry(ITypeMember member, bool makeAbstract)
      {
        Logger.Assert(member != null, "member != null");
        Logger.Assert(member is IOverridableMember || !makeAbstract, "member is IOverridableMember || !makeAbstract");
        Logger.Assert(!member.IsStatic || !makeAbstract, "!member.IsStatic || !makeAbstract");
        Logger.Assert(!member.IsAbstract || makeAbstract, "!member.IsAbstract || makeAbstract");
        myMember = member;
        myMakeAbstract = makeAbstract;
      }
    }

    /// <summary>
    /// Class to associate an <see cref="IInterface"/>.
    /// </summary>
    public class InterfaceEntry
    {
      private IInterface myInterface;
      private bool myInclude;

      public IInterface Interface
      {
        get
        {
          return myInterface;
        }
      }

      public bool Include
      {
        get
        {
          return myInclude;
        }
        set
        {
          myInclude = value;
        }
      }

      public InterfaceEntry(IInterface @interface)
      {
        // Include starts false, so no interface is moved until it is selected.
        Logger.Assert(@interface != null, "@interface != null");
        myInterface = @interface;
      }
    }
  }
}
