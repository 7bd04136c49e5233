/*
 * Makes an overriding invocable's signature match the one base member it corresponds to. FindOwner
 * asks QuickFixUtil.FindBaseOverridableMember to run OverridableTester over the base members. The
 * tester collects every candidate with the same element kind and escaped short name. The owner is
 * only found when exactly one candidate matches; otherwise the fix is unavailable and its caption
 * is ERROR. Execution copies the owner's signature, parameter names and return type into each
 * declaration of the member.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class FixSignatureFix : FixOverridableFixBase
  {
    #region Life cycle
    public FixSignatureFix(IDeclaredElement element)
      : base(element as IOverridableMember)
    {
    }
    #endregion

    #region Why
    public override string Text
    {
      get
      {
        IDeclaredElement owner = FindOwner();
        if (owner == null)
        {
          return ERROR;
        }
        return Resources.ResourcesMessages.GetQFixFixSignature(Presenter.Format(owner));
      }
    }
    #endregion

    #region Actual logic
    protected override bool IsAvailableEx()
    {
      return myOverridableMember is IInvocable && FindOwner() != null;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IInvocable owner = FindOwner();
      IParameter[] parameters = owner.Parameters;
      // Names are escaped once and shared, so every declaration receives the same parameter names
      // as the base member.
      string[] parameterNames = new string[parameters.Length];
      for (int i = 0; i < parameters.Length; i++)
      {
        parameterNames[i] = Escape(parameters[i].ShortName);
      }
      foreach (IDeclaration overridableDeclaration in myOverridableMember.GetDeclarations())
      {
        // The cast assumes each declaration of an invocable has parameters, which IsAvailableEx
        // supports by requiring IInvocable.
        IDeclarationWithParameters decwp = (IDeclarationWithParameters)overridableDeclaration;
        base.ExecuteEx(decwp, owner.Signature, parameterNames);
        FixReturnType(decwp, owner.ReturnType);
      }
    }

    private IInvocable FindOwner()
    {
      if (myOverridableMember == null)
      {
        return null;
      }

      ITypeElement typeElement = myOverridableMember.GetContainingType();
      OverridableTester tester = new OverridableTester(myOverridableMember);
      QuickFixUtil.FindBaseOverridableMember(typeElement, new QuickFixUtil.TestOverridable(tester.Test));
      return tester.GetResult();
    }

    /// <summary>
    /// Stateful predicate: Test records matches as a side effect and returns false for every
    /// candidate, and GetResult is read after the search ends.
    /// </summary>
    private class OverridableTester
    {
      #region Cached data
      private DeclaredElementType myType;
      private ArrayList myResults;
      private string myName;
      #endregion

      #region Life cycle
      public OverridableTester(IOverridableMember member)
      {
        myType = member.GetElementType();
        myName = Escape(member.ShortName);
        myResults = new ArrayList();
      }

      public IInvocable GetResult()
      {
        // Zero matches or an ambiguous set, such as base overloads Foo(int) and Foo(string), both
        // give null.
        if (myResults.Count != 1)
        {
          return null;
        }
        return myResults[0] as IInvocable;
      }
      #endregion

      #region Test logic
      public bool Test(IOverridableMember overridableMember)
      {
        if (overridableMember.GetElementType() != myType)
        {
          return false;
        }
        if (Escape(overridableMember.ShortName) == myName)
        {
          myResults.Add(overridableMember);
        }
        return false;
      }
      #endregion
    }
    #endregion

    #region Ooops...
    private static DeclaredElementPresenter ourPresenter;    
    /// <summary>
    /// Lazily built, shared presenter for the caption: short name, parameter types, and the
    /// containing type with its kind in parentheses.
    /// </summary>
    private static DeclaredElementPresenter Presenter
    {
      get
      {
        if (ourPresenter == null)
        {
          ourPresenter = new DeclaredElementPresenter();
          ourPresenter.MemberContainerQualified = true;
          ourPresenter.ShowName = NameStyle.SHORT;
          ourPresenter.ShowMemberContainer = MemberContainerStyle.AFTER_IN_PARENTHESIS_WITH_KIND;
          ourPresenter.ShowParameterTypes = true;
        }
        return ourPresenter;
      }
    }
    #endregion
  }
}
