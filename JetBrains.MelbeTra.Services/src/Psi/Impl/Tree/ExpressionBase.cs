/*
 * Base for expression nodes. It supplies what qualifier and access-context callers need:
 * conversion checks, a cached compile-time constant, the access kind (read, write, both, out,
 * partial), the staticness used for member lookup, and replacement that adds parentheses when
 * precedence requires. Subclasses provide Type and, for constants,
 * CompileTimeConstantValueInternal. The constant is computed once and remembered in this field,
 * with the manager's ConstantValueCache recording that the field holds a result.
 */
using System;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
internal abstract class ExpressionBase : CompositeElement, IExpression, IQualifier, IAccessContext {
	/// <summary>
	/// Holds a result only once the manager's constant cache contains this node.
	/// </summary>
	private ConstantValue myCompileTimeConstantValue;

  public abstract IType Type();
	
	protected ExpressionBase(short elementType) : base(elementType)
	{}

  /// <summary>
  /// Climbs the parents to the nearest expression node; null when there is none.
  /// </summary>
  public IExpression GetContainingExpression() {
    TreeElement current = parent;
    while (current != null && !(current is IExpressionNode)) current = current.parent;
    if (current != null) return (IExpression) current.ToElement();
    else return null;
  }

  public virtual bool IsAssignableTo(IType type) {
    // The constant check comes first, so a constant whose value fits the target can pass even when
    // its type does not convert implicitly; a null Type asserts and yields false.
    if (IsCompileTimeConstant()) {
      if (this.CompileTimeConstantValue().IsAssignableTo(type)) return true;
    }
    
    IType exprType = Type();
    if (exprType == null) {
      Logger.Assert(false, "Type() == null for expression " + GetText() + " (" + this.GetType() + ")");
      return false;
    }
    return exprType.IsImplicitlyConvertibleTo(type);
  }

	public virtual bool IsCompileTimeConstant() {
		return false;
	}
	
	/// <summary>
	/// Computes once until the cache drops this node. Overflow and division by zero become special
	/// values instead of exceptions; any other exception propagates and the node is not marked as
	/// cached.
	/// </summary>
	public ConstantValue CompileTimeConstantValue() {
    ConstantValueCache cache = ((PsiManagerImpl)GetManager()).ConstantValueCache;
    if (!cache.Contains(this)) {    
      try {
			        myCompileTimeConstantValue = CompileTimeConstantValueInternal();
      }
      catch (OverflowException) { 
        myCompileTimeConstantValue = ConstantValue.OVERFLOW_VALUE; }
      catch (DivideByZeroException) {
        myCompileTimeConstantValue = ConstantValue.DIVISION_BY_ZERO_VALUE;
      }
      cache.Put(this);
    }
		return myCompileTimeConstantValue;
	}

	protected virtual ConstantValue CompileTimeConstantValueInternal() {
		return ConstantValue.BAD_VALUE;
	}
	
  public IType GetImplicitlyConvertedTo() {
    ExpectedTypes.ExpectedType[] expectedTypes = ExpectedTypes.ExpectedTypesUtil.GetExpectedTypes(this);
    // The default type of the first expected type wins; with no expected type, or a null default,
    // the expression's own type is used.
    IType type = expectedTypes.Length > 0 ? expectedTypes[0].Constraint.GetDefaultType() : null;
    return type != null ? type : Type();
  }

	public ExpressionAccessType GetAccessType() {
    // A call argument is judged by its kind alone: out gives OutParameter, ref gives ReadWrite,
    // anything else Read.
    IArgument argument = ArgumentNavigator.GetByValue(this);
    if (argument != null) {
      switch (argument.Kind) {
        case ParameterKind.OUTPUT:
          return ExpressionAccessType.OutParameter;
        case ParameterKind.REFERENCE:
          return ExpressionAccessType.ReadWrite;
        default:
          return ExpressionAccessType.Read;
      }
    }
  
		IExpression expression = GetContainingExpression();
		if (expression == null) return ExpressionAccessType.Read;

		if (expression is IAssignmentExpression) {
      IAssignmentExpression assignment = (IAssignmentExpression) expression;
			if (assignment.Dest == this) {
				ExpressionAccessType result = ExpressionAccessType.Write;
        // For x += 1, x gets Write plus Read; the right-hand side of any assignment is only read.
        if (assignment.IsCompoundAssignment) result |= ExpressionAccessType.Read;
				return result;
			}
			else return ExpressionAccessType.Read;
		}

		if (expression is IPostfixOperatorExpression) 
			return ExpressionAccessType.ReadWrite;

		if (expression is IUnaryOperatorExpression) {
      string opSign = ((IUnaryOperatorExpressionNode) expression).OperatorSign.GetText();
			if ((opSign == "--") || (opSign == "++")) {
				return ExpressionAccessType.ReadWrite;
			}
      else return ExpressionAccessType.Read;
		}

		if (expression is IReferenceExpression) {
      // This expression qualifies a reference. If it has a struct type and the reference resolves
      // to an instance field, writing the field writes part of this value: in p.X = 1 with p a
      // struct, p takes the reference's access type plus Partial.
      IDeclaredType exprType = Type() as IDeclaredType;
      if ((exprType != null) && (exprType.GetTypeElement() is IStruct)) {
        IDeclaredElement element = ((IReferenceExpression) expression).Reference.Resolve();
        if (element is IField && !((IField) element).IsStatic) {
          return ((IReferenceExpression) expression).GetAccessType() | ExpressionAccessType.Partial;
        }
      }
      return ExpressionAccessType.Read;
		}
				
		return ExpressionAccessType.Read;		
	}

  public virtual ISymbolTable GetSymbolTable() {
    return ResolveUtil.GetSymbolTable(Type());
  }

  public virtual QualifierKind GetKind() {
    return QualifierKind.OBJECT;
  }

  /// <summary>
  /// Only the member-declaration path is cached; the qualifier and constructor-initializer results
  /// are recomputed on each call.
  /// </summary>
  private bool myStaticnessEvaluated = false;
  private Staticness myStaticness = Staticness.Any;
  /// <summary>
  /// Order: a qualifier staticness other than Any wins; no enclosing member gives OnlyStatic; code
  /// inside a constructor initializer gives OnlyStatic, since C# bars instance access there;
  /// otherwise the member's IsStatic decides.
  /// </summary>
  public virtual Staticness GetStaticness() {
    if (myStaticnessEvaluated) return myStaticness;

    if (this is IQualifiableReference) {
      IQualifiableReference qualifiableRef = (IQualifiableReference) this;
      Staticness qualifierStaticness = AccessUtil.GetQualifierStaticness(qualifiableRef.GetQualifier());
      if (qualifierStaticness != Staticness.Any)
        return qualifierStaticness;
    }
    
    ITypeMemberDeclaration memberDeclaration = (ITypeMemberDeclaration) ResolveUtil.GetContainingElement(this, typeof(ITypeMemberDeclaration));
    if (memberDeclaration == null) return Staticness.OnlyStatic;

    if (memberDeclaration is IConstructorDeclaration && ResolveUtil.GetContainingElement(this, typeof(IConstructorInitializer)) != null) {
      return Staticness.OnlyStatic;
    } 

    myStaticness = (Staticness) (memberDeclaration.IsStatic ? 1 : 0);
    myStaticnessEvaluated = true;
    return myStaticness;
  }
  
  public virtual QualifierKind GetQualifierKind() {
    return QualifierKind.NONE;
  }

  public virtual ITypeElement GetQualifierTypeElement() {
    return null;
  }

  /// <summary>
  /// False exactly when Type equals the predefined unknown type of the solution.
  /// </summary>
  public virtual bool Resolved {
    get {
      return !Type().Equals(Predefined.GetInstance(GetManager().Solution).Type.Unknown);
    }
  }

  public IAccessContext GetAccessContext() {
    return this;
  }

  public ITypeElement GetAccessContainingTypeElement() {
    ITypeDeclaration declaration = (ITypeDeclaration) ResolveUtil.GetContainingElement(this, typeof(ITypeDeclaration));
    if (declaration != null) return declaration.DeclaredElement;
    else return null;
  }

  public IFile GetAccessContainingFile() {
    return (IFile) ResolveUtil.GetContainingElement(this, typeof(IFile));
  }

  /// <summary>
  /// Precedence rank where a higher number binds tighter: primary 13 down to assignment 0. Is, as
  /// and relational share 8, and an unlisted kind gives -1.
  /// </summary>
  private static int CalcExpressionPriority(IExpressionNode expr) {
    if (expr is IPrimaryExpressionNode) return 13;
    
    if (expr is IUnaryExpressionNode) return 12;
    
    if (expr is IMultiplicativeExpressionNode) return 11;
    
    if (expr is IAdditiveExpressionNode) return 10;
    
    if (expr is IShiftExpressionNode) return 9;
    
    if (expr is IIsExpressionNode) return 8;
    if (expr is IAsExpressionNode) return 8;
    if (expr is IRelationalExpressionNode) return 8;
    
    if (expr is IEqualityExpressionNode) return 7;
    
    if (expr is IBitwiseAndExpressionNode) return 6;
    
    if (expr is IBitwiseExclusiveOrExpressionNode) return 5;
    
    if (expr is IBitwiseInclusiveOrExpressionNode) return 4;
    
    if (expr is IConditionalAndExpressionNode) return 3;
    
    if (expr is IConditionalOrExpressionNode) return 2;
    
    if (expr is IConditionalTernaryExpressionNode) return 1;
    
    if (expr is IAssignmentExpressionNode) return 0;

    return -1;
  }

  /// <summary>
  /// No parentheses are needed when this node is directly an argument's value. Otherwise they are
  /// needed when the new expression is unparenthesized and ranks below this node, and the
  /// containing expression ranks at least as high and is not parenthesized. Replacing x in x * 2
  /// with a + b: 13 &gt; 10 and 11 &gt;= 10, giving (a + b) * 2.
  /// </summary>
  private bool NeedToParenthise(IExpression expr) {
    IArgument argument = GetContainingElement(typeof(IArgument), false) as IArgument;
    if (argument != null && argument.Value == this) return false;

    int exprPriority = CalcExpressionPriority((IExpressionNode) expr.ToTreeNode());
    if (!(expr is IParenthesizedExpressionNode) && CalcExpressionPriority((IExpressionNode) this) > exprPriority) {
      IExpression containingExpr = GetContainingExpression();
      if (containingExpr != null && CalcExpressionPriority((IExpressionNode) containingExpr.ToTreeNode()) >= exprPriority 
        && !(containingExpr is IParenthesizedExpression)) {
        return true;
      }
    }
    return false;
  }

  public IExpression ReplaceBy(IExpression expr) {
    using(WriteLockCookie.Create(IsPhysical())) {
      // When wrapped, the inner expression is returned rather than the parenthesized node, so
      // callers always get the expression they passed in its new place.
      if (NeedToParenthise(expr)) {
        ITreeNode newNode = GetManager().ElementFactory.CreateExpression("($0)", expr).ToTreeNode();
        IParenthesizedExpression parenExpr = (IParenthesizedExpression) ModifyUtil.ReplaceChild(ToTreeNode(), newNode).ToElement();
        return parenExpr.Expression;
      }
      else return (IExpression) ModifyUtil.ReplaceChild(ToTreeNode(), expr.ToTreeNode());
    }
  }
}

}
