using System.Collections;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// An overridable member as a type sees it: the member, with the types its declaring type's type
  /// parameters stand for there (C# 2.0; empty for types with none).
  /// </summary>
  public class OverridableMemberInstance
  {
    private readonly IOverridableMember myMember;
    private readonly ISubstitution mySubstitution;

    public OverridableMemberInstance(IOverridableMember member) : this(member, Psi.Substitution.EMPTY)
    {
    }

    public OverridableMemberInstance(IOverridableMember member, ISubstitution substitution)
    {
      myMember = member;
      mySubstitution = substitution;
    }

    public IOverridableMember Member
    {
      get { return myMember; }
    }

    public ISubstitution Substitution
    {
      get { return mySubstitution; }
    }

    /// <summary>
    /// IOverridableMember.GetImmediateSuperMembers, each as the member's type sees it.
    /// </summary>
    public static OverridableMemberInstance[] GetImmediateSuperMembers(IOverridableMember member, bool searchQuasi)
    {
      return Instances(member, member.GetImmediateSuperMembers(searchQuasi));
    }

    /// <summary>
    /// IOverridableMember.GetRootSuperMembers, each as the member's type sees it.
    /// </summary>
    public static OverridableMemberInstance[] GetRootSuperMembers(IOverridableMember member, bool searchQuasi)
    {
      return Instances(member, member.GetRootSuperMembers(searchQuasi));
    }

    private static OverridableMemberInstance[] Instances(IOverridableMember member, IOverridableMember[] superMembers)
    {
      ArrayList result = new ArrayList();
      foreach (IOverridableMember superMember in superMembers)
      {
        ISubstitution substitution = TypeElementUtil.GetAncestorSubstitution(member.GetContainingType(), superMember.GetContainingType());
        result.Add(new OverridableMemberInstance(superMember, substitution != null ? substitution : Psi.Substitution.EMPTY));
      }
      return (OverridableMemberInstance[]) result.ToArray(typeof (OverridableMemberInstance));
    }
  }
}
