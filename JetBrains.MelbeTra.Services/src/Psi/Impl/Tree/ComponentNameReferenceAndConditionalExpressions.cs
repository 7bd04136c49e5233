/*
 * Defines a reference that resolves the name written in a string literal on the source side of an
 * assignment, plus nodes for the conditional and, conditional or and ternary operators. The
 * reference builds a reference expression from the literal's unquoted text, gives it the
 * assignment as resolve context, and delegates resolution to it. Binding rewrites the literal and
 * rebuilds that expression. The ternary node derives its type from its two branches and folds to a
 * constant when all three operands are constant.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class ComponentNameReference: DefaultUserDataHolderImpl, IQualifiableReference
  {
    private const short StringLiteralTokenType = 11;

    /// <summary>
    /// These hold the assignment whose source literal carries the name, and the reference
    /// expression built from that name. The reference stays null when the factory returns no
    /// expression.
    /// </summary>
    private IAssignmentExpression myExpresion = null;
    private IReference myReference = null;

    public ComponentNameReference(IAssignmentExpression expr) {
      myExpresion = expr;
      BuildUnderlyingReference();
    }

    /// <summary>
    /// Assumes the assignment's source is a literal expression; otherwise the cast throws
    /// InvalidCastException.
    /// </summary>
    private ITokenNode Token {
      get {
        return ((ILiteralExpressionNode)myExpresion.Source.ToTreeNode()).Literal;
      }
    }

    /// <summary>
    /// Parses the name as a reference expression and sets the assignment as its resolve context, so
    /// it resolves as if written at that place. It must run again whenever the literal changes, as
    /// BindTo does.
    /// </summary>
    void BuildUnderlyingReference() {
      IElementFactory factory = myExpresion.GetManager().ElementFactory;
      IReferenceExpression refExp = factory.CreateReferenceExpression(GetName());
      if (refExp != null) {
        refExp.ToTreeNode().SetResolveContextForDummyContainer(myExpresion.ToTreeNode());
        myReference = refExp.Reference;
      }
    }

    #region IReference Members
    public ReferenceType ReferenceType {
      get {
        return ReferenceType.COMPONENT;
      }
    }

    public IElement GetElement() {
      return myExpresion;
    }

    /// <summary>
    /// Trims every double quote at both ends, so a literal written as "abc" with its quotes gives
    /// abc.
    /// </summary>
    public string GetName() {
      string text = ((ITreeNode)Token).GetText();
      return text.Trim(new char[]{'"'});
    }
    
    public bool HasMultipleNames {
      get { return false; }
    }

    public string[] GetAllNames() {
      return new string[] { GetName() };
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      return null;
    }
    
    public IDeclaredElement Resolve() {
      if (myReference == null) {
        return null;
      }
      return myReference.Resolve();
    }
   
    /// <summary>
    /// Excludes the quotes, so a literal at offsets 10 to 15 gives 11 to 14. A literal of two
    /// characters or fewer is returned whole, so the range never becomes inverted.
    /// </summary>
    public TextRange GetRange() {
      TextRange tokenRange = Token.GetRange();
      if (tokenRange.Length <= 2)
        return tokenRange;
      return new TextRange(tokenRange.StartOffset + 1, tokenRange.EndOffset - 1);
    }

    public ResolveErrorType CheckResolveResult(){
      if (Resolve() != null){
        return ResolveErrorType.OK;
      }
      return ResolveErrorType.NOT_RESOLVED;
    }

    /// <summary>
    /// Replaces the literal with a new string-literal token holding the element's short name in
    /// quotes. It then rebuilds the underlying reference so later resolves see the new name, and
    /// returns this same reference object.
    /// </summary>
    public IReference BindTo(IDeclaredElement element) {
      using (WriteLockCookie.Create(myExpresion.IsPhysical())) {
        string newLiteralText = "\"" + element.ShortName + "\"";
        ITokenNode newLiteral = new Token(StringLiteralTokenType, newLiteralText.ToCharArray(),
          0, newLiteralText.Length);
        ModifyUtil.ReplaceChild(this.Token, newLiteral);
        BuildUnderlyingReference();
      }
      return this;
    }
    
    public IAccessContext GetAccessContext() {
      return null;
    }

    #endregion
    #region IElementReference Members
    public bool IsValid() {
      return myExpresion.IsValid();
    }
    
    /// <summary>
    /// Symbol-table resolution always gives an empty result here; the parameterless Resolve goes
    /// through the underlying reference instead.
    /// </summary>
    public IResolveResult Resolve(ISymbolTable table, IAccessContext context) {
      return ResolveResult.EMPTY;
    }
    
    #endregion
    #region IQualifiableReference Members

    public bool IsQualified() {
      return false;
    }

    public IQualifier GetQualifier() {
      return null;
    }
    #endregion
  }

  // now we parse them as binary expressions
  internal class ConditionalAndExpression : ConditionalAndExpressionStub, IConditionalAndExpressionNode, IConditionalAndExpression {
      public override string GetName() {
          return "&";
      }
  }
  internal class ConditionalOrExpression : ConditionalOrExpressionStub, IConditionalOrExpressionNode, IConditionalOrExpression {
      public override string GetName() {
          return "|";
      }
  }

  internal class ConditionalTernaryExpression : ConditionalTernaryExpressionStub, IConditionalTernaryExpressionNode, IConditionalTernaryExpression {
    
    /// <summary>
    /// When both branches are present and their types are equal, that type wins. Otherwise the type
    /// only one branch converts to is chosen, so then int and else long, where int converts to long
    /// but not back, gives long. Conversion in both directions or in neither, or a missing branch,
    /// gives Unknown.
    /// </summary>
    public override IType Type() {
      IExpression first = ThenResult;
      IExpression second = ElseResult;
      if (first == null || second == null)
        return GetManager().Predefined.Type.Unknown;
      IType t1 = first.Type();
      IType t2 = second.Type();
      if (t1.Equals(t2))
        return t1;
      bool firstToSecond = first.IsAssignableTo(t2);
      bool secondToFirst = second.IsAssignableTo(t1);
      if (firstToSecond && !secondToFirst)
        return t2;
      if (secondToFirst && !firstToSecond)
        return t1;
      return GetManager().Predefined.Type.Unknown;
    }

    /// <summary>
    /// All three operands must exist and each must be a compile-time constant.
    /// </summary>
    public override bool IsCompileTimeConstant() {
      IExpression condition = ConditionOperand;
      IExpression first = ThenResult;
      IExpression second = ElseResult;
      return condition != null && first != null && second != null &&
        condition.IsCompileTimeConstant() &&
        first.IsCompileTimeConstant() &&
        second.IsCompileTimeConstant();
    }

    /// <summary>
    /// Falls back to the base result when the operands are not constant or the condition does not
    /// fold to a boolean. Otherwise it folds the branch chosen by the condition and converts it
    /// implicitly to Type(), so when Type() is long, "true ? 1 : 2L" yields 1 as a long.
    /// </summary>
    protected override ConstantValue CompileTimeConstantValueInternal() {
      if (!IsCompileTimeConstant())
        return base.CompileTimeConstantValueInternal();

      ConstantValue condition = ConditionOperand.CompileTimeConstantValue();
      if (!condition.IsBoolean())
        return base.CompileTimeConstantValueInternal();

      return (condition.BooleanValue() ? ThenResult.CompileTimeConstantValue() :
        ElseResult.CompileTimeConstantValue()).ToTypeImplicit(Type());
    }
  }
}
