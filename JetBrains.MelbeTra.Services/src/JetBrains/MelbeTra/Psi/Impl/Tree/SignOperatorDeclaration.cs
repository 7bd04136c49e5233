/*
 * Lets a sign operator declaration act as both a syntax node and its own declared element, so one
 * object answers naming, typing and visitor calls. Its name is the operator sign's text, and
 * renaming throws. Parameters come from the parameter declaration list and are edited through
 * shared list helpers that are given the comma role and token.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class SignOperatorDeclaration : SignOperatorDeclarationStub, ISignOperator, ISignOperatorDeclaration
  {
    /// <summary>
    /// The range runs from the start of the operator keyword to the end of the sign, so both tokens
    /// count as the name; with no sign the range is invalid.
    /// </summary>
    public override TextRange GetNameRange()
    {
      if (OperatorSign != null)
        return new TextRange(OperatorKeyword.GetRange().StartOffset, OperatorSign.GetRange().EndOffset);
      else
        return TextRange.InvalidRange;
    }

    public override string DeclaredName
    {
      // A missing sign gives the shared placeholder for a missing declaration name rather than
      // null.
      get { return OperatorSign != null ? OperatorSign.GetText() : SharedImplUtil.MISSING_DECLARATION_NAME; }
    }

    public override void SetName(string name)
    {
      // An operator's name is its sign token, and renaming is not supported.
      throw new System.InvalidOperationException();
    }

    public bool IsPredefined
    {
      get { return false; }
    }

    public IType ReturnType
    {
      // Built afresh from the type usage on each read.
      get { return TypeFactory.CreateType(TypeUsage); }
    }

    public override bool HasAttributes
    {
      get { return Attributes.Length > 0; }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitSignOperator(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.SIGN_OPERATOR;
    }

    #region IInvocable
    public IParameter[] Parameters
    {
      get { return SharedImplUtil.Parameters(ParameterDeclarations); }
    }

    public InvocableSignature Signature
    {
      get { return new InvocableSignature(this); }
    }

    public int GetParameterIndex(IParameter parameter)
    {
      // Looks up the parameter's position by its child role in the parameter list; the cast
      // requires a tree-based parameter.
      return ((CompositeElement) ParameterDeclarationsList).GetIndexByChildAndRole((TreeElement) parameter);
    }
    #endregion IInvocable

    public IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      // Inserts before the anchor in the parameters child, passing the parameter and comma roles
      // and the comma token to the shared helper.
      return (IParameterDeclaration) SharedImplUtil.AddListItemBefore(this, PARAMETERS,
        ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      return (IParameterDeclaration) SharedImplUtil.AddListItemAfter(this, PARAMETERS,
        ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public void RemoveParameterDeclaration(IParameterDeclaration param)
    {
      // Removal is given the comma role as well, so the helper can handle the separator next to
      // the parameter.
      SharedImplUtil.RemoveListItem(this, PARAMETERS, ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, param);
    }

    public override IBlock SetBody(IBlock param)
    {
      return SharedImplUtil.SetFunctionBody(this, param);
    }
  }
}
