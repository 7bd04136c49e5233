/*
 * Shared behaviour for binary-operator expression nodes, plus the tree node for + and -
 * expressions. BinaryExpressionBase acts as a reference to an operator. Its name is the sign's
 * text, it resolves through ResolveUtil, and it checks the resolved operator for two parameters
 * and assignable operand types. The references and the name are cached per node and cleared on
 * clone and on any subtree change. It also folds constant operands by dispatching on the sign text
 * to ConstantValue. AdditiveExpressionStub finds each child's role by walking left operand, sign,
 * right operand in order, and its setters walk the same path to insert, replace or delete an
 * operand under a write lock.
 */
using JetBrains.MelbeTra.Lexing;
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Operands and the sign are read through casts to IBinaryExpression and IBinaryExpressionNode,
  /// so every subclass must implement both interfaces or these members throw.
  /// </summary>
  internal abstract class BinaryExpressionBase : ExpressionBase, IInternalReference
  {
    /// <summary>
    /// Set from outside through SetResolveError. CheckResolveResult returns it only when resolution
    /// does not give an ISignOperator.
    /// </summary>
    private ResolveErrorType myResolveErrorType;
    public void SetResolveError(ResolveErrorType error)
    {
      myResolveErrorType = error;
    }

    protected BinaryExpressionBase(short elementType) : base(elementType)
    {
    }

    public IExpressionNode LeftOperandNode
    {
      // Converts the semantic operand to its tree node, or gives null when that operand slot is
      // empty.
      get { IExpression operand = ((IBinaryExpression) this).LeftOperand; return operand != null ? (IExpressionNode) operand.ToTreeNode() : null; }
    }

    public IExpressionNode RightOperandNode
    {
      get { IExpression operand = ((IBinaryExpression) this).RightOperand; return operand != null ? (IExpressionNode) operand.ToTreeNode() : null; }
    }

    /// <summary>
    /// Both caches are filled lazily. They depend on the children, since the sign text and the
    /// references come from them.
    /// </summary>
    private IReference[] myCachedReferences = null;
    private string myCachedName = null;

    /// <summary>
    /// The clone gets empty caches, so it builds its own references and name instead of sharing the
    /// source node's.
    /// </summary>
    public override object Clone()
    {
      BinaryExpressionBase clone = (BinaryExpressionBase) base.Clone();
      clone.myCachedReferences = null;
      clone.myCachedName = null;
      return clone;
    }

    /// <summary>
    /// An edit anywhere under this node can change the sign or the operands, so both cached values
    /// are dropped before passing the notification on.
    /// </summary>
    public override void SubTreeChanged()
    {
      myCachedReferences = null;
      myCachedName = null;
      base.SubTreeChanged();
    }

    /// <summary>
    /// Built once with SharedImplUtil from this node and the base references, then reused until
    /// SubTreeChanged or Clone clears it.
    /// </summary>
    public override IReference[] GetReferences()
    {
      // cache references
      if (myCachedReferences == null)
        myCachedReferences = SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
      return myCachedReferences;
    }

    /// <summary>
    /// Gives the resolved operator's return type. When resolution yields anything other than an
    /// ISignOperator, including null, it gives the predefined unknown type.
    /// </summary>
    public override IType Type()
    {
      if(Resolve() is ISignOperator) return ((ISignOperator) Resolve()).ReturnType;
      else return GetManager().Predefined.Type.Unknown;
    }

    public ReferenceType ReferenceType
    {
      get
      {
        return ReferenceType.OPERATOR;
      }
    }

    public IElement GetElement()
    {
      return this;
    }

    /// <summary>
    /// The name is the sign's text, such as "+" for a + b, kept until the subtree changes. It needs
    /// a sign token to be present.
    /// </summary>
    public virtual string GetName()
    {
      if(myCachedName == null)
        myCachedName = ((IBinaryExpressionNode)this).OperationSign.GetText();
      return myCachedName;
    }

    public bool HasMultipleNames
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// A binary operator reference has exactly one name, matching HasMultipleNames being false.
    /// </summary>
    public string[] GetAllNames()
    {
      return new string[] { GetName() };
    }

    /// <summary>
    /// No symbol table is supplied. Operators are resolved by ResolveBinaryOperator from the
    /// operands instead of by name lookup.
    /// </summary>
    public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
    {
      return null;
    }

    public IDeclaredElement Resolve()
    {
      return ResolveUtil.ResolveWithCache(this);
    }

    /// <summary>
    /// The direct computation, passing this node and both operands, which may be null, to
    /// ResolveUtil.ResolveBinaryOperator.
    /// </summary>
    public IResolveResult ResolveWithoutCache()
    {
      return ResolveUtil.ResolveBinaryOperator(this, ((IBinaryExpression)this).LeftOperand, ((IBinaryExpression)this).RightOperand);
    }

    public Psi.Resolve.ISymbolTable AdaptedSymbolTable(Psi.Resolve.ISymbolTable original)
    {
      return original;
    }

    /// <summary>
    /// The reference covers only the sign token, not the whole expression; in a + b it is the range
    /// of the "+".
    /// </summary>
    JetBrains.MelbeTra.Util.TextRange IReference.GetRange()
    {
      IBinaryExpressionNode expr = (IBinaryExpressionNode) this;
      return expr.OperationSign.GetRange();
    }

    /// <summary>
    /// The checks run in a fixed order. A result that is not an operator returns the stored error.
    /// An operator whose parameter count is not 2 gives INCORRECT_PARAMETER_NUMBER before any type
    /// is examined. Operand types that do not fit give INCORRECT_PARAMETER_TYPE.
    /// </summary>
    public ResolveErrorType CheckResolveResult()
    {
      if (!(Resolve() is ISignOperator)) return myResolveErrorType;

      ISignOperator signOperator = (ISignOperator) Resolve();
      if(!new ParameterNumberFilter(2).Accepts(signOperator))
        return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
      else if(!new OperandTypesAssignableFilter(((IBinaryExpression)this).LeftOperand, ((IBinaryExpression)this).RightOperand).Accepts(signOperator))
        return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
      return ResolveErrorType.OK;
    }

    /// <summary>
    /// Constant only when both operands exist and are constant, so a missing operand makes the
    /// whole expression non-constant.
    /// </summary>
    public override bool IsCompileTimeConstant()
    {
      IExpression leftOperand = ((IBinaryExpression)this).LeftOperand;
      IExpression rightOperand = ((IBinaryExpression)this).RightOperand;
      return leftOperand != null && rightOperand != null
        && leftOperand.IsCompileTimeConstant()
        && rightOperand.IsCompileTimeConstant();
    }

    /// <summary>
    /// Returns the base result when the node is not constant or has no sign. Otherwise it evaluates
    /// both operands and matches the exact sign text. For example, 2 &lt;&lt; 3 matches "&lt;&lt;"
    /// and calls operatorLeftShift with the two operand values. A sign not listed here also gets
    /// the base result.
    /// </summary>
    protected override ConstantValue CompileTimeConstantValueInternal()
    {
      if (!IsCompileTimeConstant())
        return base.CompileTimeConstantValueInternal();
      
      ITokenNode opSign = ((IBinaryExpressionNode)this).OperationSign;
      if (opSign == null)
        return base.CompileTimeConstantValueInternal();
      string opText = opSign.GetText();

      ConstantValue left = ((IBinaryExpression)this).LeftOperand.CompileTimeConstantValue();
      ConstantValue right = ((IBinaryExpression)this).RightOperand.CompileTimeConstantValue();

      if (opText == "+")
        return ConstantValue.operatorPlus(left, right);
      else if (opText == "-")
        return ConstantValue.operatorMinus(left, right);
      else if (opText == "*")
        return ConstantValue.operatorMultiply(left, right);
      else if (opText == "/")
        return ConstantValue.operatorDivide(left, right);
      else if (opText == "%")
        return ConstantValue.operatorRemainder(left, right);
      else if (opText == "<<")
        return ConstantValue.operatorLeftShift(left, right);
      else if (opText == ">>")
        return ConstantValue.operatorRightShift(left, right);
      else if (opText == "&")
        return ConstantValue.operatorBitwiseAnd(left, right);
      else if (opText == "|")
        return ConstantValue.operatorBitwiseOr(left, right);
      else if (opText == "^")
        return ConstantValue.operatorBitwiseXor(left, right);
      else if (opText == "&&")
        return ConstantValue.operatorAnd(left, right);
      else if (opText == "||")
        return ConstantValue.operatorOr(left, right);
      else if (opText == "==")
        return ConstantValue.operatorEquals(left, right);
      else if (opText == "!=")
        return ConstantValue.operatorNotEquals(left, right);
      else if (opText == "<")
        return ConstantValue.operatorLess(left, right);
      else if (opText == ">")
        return ConstantValue.operatorGreater(left, right);
      else if (opText == "<=")
        return ConstantValue.operatorLessOrEquals(left, right);
      else if (opText == ">=")
        return ConstantValue.operatorGreaterOrEquals(left, right);
      else return base.CompileTimeConstantValueInternal();
    }

    /// <summary>
    /// Operator references cannot be rebound, and every call throws InvalidOperationException.
    /// </summary>
    public IReference BindTo(IDeclaredElement element)
    {
      throw new InvalidOperationException();
    }
  }

  /// <summary>
  /// Node for a left operand, a + or - sign and a right operand, using the fixed numeric type list
  /// as its operand types.
  /// </summary>
  internal class AdditiveExpressionStub : BinaryExpressionBase, IAdditiveExpressionNode, IAdditiveExpression
  {
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = ChildRole.OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;

    internal AdditiveExpressionStub() : base(ElementType.ADDITIVE_EXPRESSION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitAdditiveExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAdditiveExpressionNode(this);
    }

    /// <summary>
    /// A PLUS or MINUS child is the sign wherever it sits. Any other child gets its role from a
    /// walk over the filtered children. First comes an operand type (OP1), then + or -, then an
    /// operand type (OP2). The child takes the role of the step where it is met. For a - b the walk
    /// gives a as OP1 and b as OP2.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        case CSharpTokenType.PLUS: return ChildRole.OP_SIGN;
        case CSharpTokenType.MINUS: return ChildRole.OP_SIGN;

        default:
          TreeElement element = GetNextFilteredChild(null);
          if (element == null) return ChildRole.NONE;
          // A child that belongs to another parent never gets a role here.
          if (child.parent != this) return ChildRole.NONE;
          // A first child that is not an operand type stops the walk, so every non-sign child gets
          // NONE.
          if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
          {
            if (element == child) return ChildRole.CSHARP_OP1;
            element = GetNextFilteredChild(element);
            if (element == null) return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          
          if (element.type == CSharpTokenType.PLUS)
          {
            if (element.type == CSharpTokenType.PLUS)
            {
              if (element == child) return ChildRole.OP_SIGN;
              element = GetNextFilteredChild(element);
              if (element == null) return ChildRole.NONE;
            }
            else return ChildRole.NONE;
          }
          else if (element.type == CSharpTokenType.MINUS)
          {
            if (element.type == CSharpTokenType.MINUS)
            {
              if (element == child) return ChildRole.OP_SIGN;
              element = GetNextFilteredChild(element);
              if (element == null) return ChildRole.NONE;
            }
            else return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          
          // A child reached only after the right operand, or after a mismatch, gets NONE.
          if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
          {
            if (element == child) return ChildRole.CSHARP_OP2;
            element = GetNextFilteredChild(element);
            if (element == null) return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          // Only three slots exist, so anything past the right operand has no role.
          return ChildRole.NONE;
      }
    }

    public IExpression LeftOperand
    {
      get
      {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    public ITokenNode OperationSign
    {
      get
      {
        return (ITokenNode) FindChildByRole(ChildRole.OP_SIGN);
      }
    }

    public IExpression RightOperand
    {
      get
      {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }

    /// <summary>
    /// Edits the first filtered child. An empty node gets param added. An operand-typed child is
    /// replaced, or deleted when param is null. Any other first child, such as a leading sign, gets
    /// param inserted before it. Returns the node placed in the tree, or null after a deletion.
    /// </summary>
    public virtual IExpression SetLeftOperand(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstchild = null;
        
        TreeElement element = GetNextFilteredChild(anchor);
        if (element == null) firstchild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
        {
          if (param != null) firstchild = anchor = (TreeElement) ModifyUtil.ReplaceChild(element, param);
          else
          {
            anchor = GetNextFilteredChild(element);
            ModifyUtil.DeleteChild(element);
          }
        }
        else
        {
          firstchild = (TreeElement) ModifyUtil.AddChildBefore(element, param);
          anchor = element;
        }
        return (IExpression) firstchild;
      }
    }

    /// <summary>
    /// Edits only when the node already has a left operand followed by + or -. Otherwise it returns
    /// null without touching the tree.
    /// </summary>
    public virtual IExpression SetRightOperand(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstchild = null;
        
        TreeElement element = GetNextFilteredChild(anchor);
        if (element == null) return (IExpression) firstchild;
        // The left operand becomes the anchor, so the next fetch reaches the sign.
        if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279) anchor = element;
        else return (IExpression) firstchild;
        
        element = GetNextFilteredChild(anchor);
        if (element == null) return (IExpression) firstchild;
        if (element.type == CSharpTokenType.PLUS)
        {
          element = GetNextFilteredChild(anchor);
          if (element == null) return (IExpression) firstchild;
          if (element.type == CSharpTokenType.PLUS) anchor = element;
          else return (IExpression) firstchild;
        }
        else if (element.type == CSharpTokenType.MINUS)
        {
          element = GetNextFilteredChild(anchor);
          if (element == null) return (IExpression) firstchild;
          if (element.type == CSharpTokenType.MINUS) anchor = element;
          else return (IExpression) firstchild;
        }
        else return null;
        
        // The third child is handled like the first one in SetLeftOperand. When it is missing,
        // param is added after the sign; for "a +" it is added after "+". An operand is replaced,
        // or deleted when param is null, and param is inserted before anything else.
        element = GetNextFilteredChild(anchor);
        if (element == null) firstchild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
        {
          if (param != null) firstchild = anchor = (TreeElement) ModifyUtil.ReplaceChild(element, param);
          else
          {
            anchor = GetNextFilteredChild(element);
            ModifyUtil.DeleteChild(element);
          }
        }
        else
        {
          firstchild = (TreeElement) ModifyUtil.AddChildBefore(element, param);
          anchor = element;
        }
        // The node inserted or put in as the replacement, or null after a deletion.
        return (IExpression) firstchild;
      }
    }

    public override string ToString()
    {
      return "IAdditiveExpression";
    }
  }
}
