/*
 * Changes one parameter type of an operator declaration to the type that contains it. An instance
 * built with index -1 acts as a group: its Actions yields one concrete fix per parameter, and only
 * those concrete fixes execute. The fix is offered only when no parameter already has the
 * containing type, matching the C# rule that a user-defined operator needs such a parameter. For
 * operator+(int a, int b) in class Money there are two actions, each turning one parameter into
 * Money.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using System.Collections;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class FixOperatorParamTypeFix : FixBase
  {
    /// <summary>
    /// -1 marks the group instance; a value of zero or more is the index of the parameter this
    /// action rewrites.
    /// </summary>
    private int myParamNo;
    private ISignOperatorDeclaration myDeclaration;

    #region Life cycle
    public FixOperatorParamTypeFix(ISignOperatorDeclaration declaration)
      : this(-1, declaration)
    {
    }

    private FixOperatorParamTypeFix(int paramNo, ISignOperatorDeclaration declaration)
    {
      myParamNo = paramNo;
      myDeclaration = declaration;
    }
    #endregion

    #region Actions
    public override IQuickFixAction[] Actions
    {
      get
      {
        // Actions must be asked of the group instance only, since concrete instances would produce
        // nested groups.
        CodeInsightUtil.Assert(myParamNo == -1);
        IQuickFixAction[] result = new IQuickFixAction[myDeclaration.ParameterDeclarations.Length];
        for (int i = 0; i < result.Length; i++)
        {
          result[i] = new FixOperatorParamTypeFix(i, myDeclaration);
        }
        return result;
      }
    }
    #endregion

    #region Why
    public override string Text
    {
      get
      {
        // The group instance has no index of its own, so its caption names the first parameter.
        IParameterDeclaration declaration = myDeclaration.ParameterDeclarations[(myParamNo == -1) ? 0 : myParamNo];
        IParameter parameter = declaration.DeclaredElement as IParameter;
        if (parameter == null)
        {
          return ERROR;
        }
        return Resources.ResourcesMessages.GetQFixFixOperatorParamType(DeclaredElementPresenter.NAME_PRESENTER.Format(parameter));
      }
    }
    #endregion

    #region Is valid
    protected override bool IsValid
    {
      get
      {
        return Valid(myDeclaration);
      }
    }
    #endregion

    #region Actual logic
    protected override bool IsAvailableEx()
    {
      ITypeDeclaration typeDeclaration = myDeclaration.GetContainingTypeDeclaration();
      if (typeDeclaration == null)
      {
        return false;
      }
      ITypeElement typeElement = typeDeclaration.DeclaredElement;
      if (typeElement == null)
      {
        return false;
      }

      // A single parameter that already has the containing type, or that has no parameter element,
      // makes the fix unavailable.
      foreach (IParameterDeclaration parameterDeclaration in myDeclaration.ParameterDeclarations)
      {
        if (CheckParameterDeclaration(parameterDeclaration, typeElement))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns true both for a parameter whose declared type equals the containing type and for a
    /// declaration whose element is not an IParameter.
    /// </summary>
    private static bool CheckParameterDeclaration(IParameterDeclaration parameterDeclaration, ITypeElement typeElement)
    {
      IParameter parameter = parameterDeclaration.DeclaredElement as IParameter;
      if (parameter == null)
      {
        return true;
      }

      IDeclaredType type = parameter.Type as IDeclaredType;
      return type != null && type.Equals(TypeFactory.CreateType(typeElement));
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      // Only concrete instances run, and the parameter type is replaced with the type element's
      // declared type.
      CodeInsightUtil.Assert(myParamNo != -1);

      ITypeElement typeElement = myDeclaration.GetContainingTypeDeclaration().DeclaredElement;
      myDeclaration.ParameterDeclarations[myParamNo].SetType(TypeFactory.CreateType(typeElement));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { myDeclaration };
    }
    #endregion
  }
}
