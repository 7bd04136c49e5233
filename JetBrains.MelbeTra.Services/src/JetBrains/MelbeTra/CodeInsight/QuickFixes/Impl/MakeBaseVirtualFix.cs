/*
 * Offers to make virtual the base member that corresponds to the given member; FindOwner locates
 * it with an OverridableTester as the predicate, and the text names it qualified by its container.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeBaseVirtualFix : ModifierFixBase
  {
    private IOverridableMember myMember;
    private static DeclaredElementPresenter ourPresenter;

    public MakeBaseVirtualFix(IDeclaredElement element)
      : base(FindOwner(element as IOverridableMember))
    {
      myMember = element as IOverridableMember;
    }

    protected override bool IsAvailableEx()
    {
      // Available only while the search still yields the same member that was handed to the base
      // constructor.
      return FindOwner(myMember) == myOwner;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetVirtual(true);
    }

    protected override string ModifiersText
    {
      get { return Presenter.Format((IDeclaredElement) myOwner) + " virtual"; }
    }

    private static IOverridableMember FindOwner(IOverridableMember member)
    {
      if (member == null) return null;
      ITypeElement type = member.GetContainingType();
      OverridableTester tester = new OverridableTester(member);
      // Passes the containing type and the tester's Test as the predicate; a null member
      // short-circuits to a null owner.
      return QuickFixUtil.FindBaseOverridableMember(
        type, new QuickFixUtil.TestOverridable(tester.Test));
    }

    /// <summary>
    /// Created on first use and shared by every instance; container qualification shows which
    /// member becomes virtual.
    /// </summary>
    private static DeclaredElementPresenter Presenter
    {
      get
      {
        if (ourPresenter == null)
        {
          ourPresenter = new DeclaredElementPresenter();
          ourPresenter.MemberContainerQualified = true;
          ourPresenter.ShowMemberContainer = MemberContainerStyle.AFTER_IN_PARENTHESIS_WITH_KIND;
        }
        return ourPresenter;
      }
    }

    private class OverridableTester
    {
      private string myName;
      private IInvocable myInvocable;
      private DeclaredElementType myType;

      public OverridableTester(IOverridableMember member)
      {
        myInvocable = member as IInvocable;
        myName = Escape(member.ShortName);
        myType = member.GetElementType();
      }

      public bool Test(IOverridableMember overridableMember)
      {
        // Candidates of another element kind, or ones already virtual, are rejected. Invocable
        // members must match by signature, so an invocable never matches a non-invocable; other
        // members match by escaped short name.
        if (overridableMember.GetElementType() != myType || overridableMember.IsVirtual)
        {
          return false;
        }
        if (myInvocable != null)
        {
          IInvocable invocable = overridableMember as IInvocable;
          if (invocable != null)
          {
            return invocable.Signature.Equals(myInvocable.Signature);
          }
          return false;
        }
        return myName == Escape(overridableMember.ShortName);
      }
    }
  }
}
