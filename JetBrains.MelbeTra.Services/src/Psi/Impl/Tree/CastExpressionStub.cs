/*
 * Models a cast expression laid out as left parenthesis, target type usage, right parenthesis and
 * operand. GetChildRole assigns each child a role from its element type, and the getters read
 * children back by role, so the role constants, the switch and the setters must agree. SetOp and
 * SetTargetType edit the tree under a write lock. They walk the filtered children from the start
 * and check the tokens that must come before the slot they change. TypeName and SetTypeName reach
 * one level deeper, into the type usage child.
 */
using JetBrains.MelbeTra.Lexing;
using TreeNodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

  internal abstract class CastExpressionStub : ExpressionBase, ICastExpressionNode
  {
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;

    public const ChildRole CSHARP_OPERAND_TYPE = ChildRole.CSHARP_OPERAND_TYPE;

    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    /// <summary>
    /// Role 38 marks the operand, but the switch and Op use the literal 38 rather than this
    /// constant, so changing the constant alone changes neither.
    /// </summary>
    public const ChildRole OP = (ChildRole)38;

    public CastExpressionStub() : base(TreeNodeTypes.CAST_EXPRESSION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCastExpression((ICastExpression) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitCastExpressionNode(this);
    }

    /// <summary>
    /// Each operand-capable type code maps to role 38, and the type usage maps to the operand-type
    /// role. This set of 19 codes must match the list in SetOp; otherwise a child that SetOp
    /// replaces would not be returned by Op, or the reverse.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (((TreeElement) child).type)
      {
        case (short)CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;

        case (short)CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;

        case 167:
          return (ChildRole)38;

        case 175:
          return (ChildRole)38;

        case (short)TreeNodeTypes.CAST_EXPRESSION:
          return (ChildRole)38;

        case (short)TreeNodeTypes.CHECKED_EXPRESSION:
          return (ChildRole)38;

        case 200:
          return (ChildRole)38;

        case 226:
          return (ChildRole)38;

        case 231:
          return (ChildRole)38;

        case 245:
          return (ChildRole)38;

        case 248:
          return (ChildRole)38;

        case 249:
          return (ChildRole)38;

        case 254:
          return (ChildRole)38;

        case 264:
          return (ChildRole)38;

        case (short)TreeNodeTypes.TYPE_USAGE:
          return ChildRole.CSHARP_OPERAND_TYPE;

        case 268:
          return (ChildRole)38;

        case 269:
          return (ChildRole)38;

        case 270:
          return (ChildRole)38;

        case 272:
          return (ChildRole)38;

        case 277:
          return (ChildRole)38;

        case 278:
          return (ChildRole)38;

        case 279:
          return (ChildRole)38;

        default:
          return ChildRole.NONE;
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public IExpression Op
    {
      get
      {
        return (IExpression)FindChildByRole((ChildRole) 38);
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    public ITypeUsageNode TargetType
    {
      get
      {
        return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_OPERAND_TYPE);
      }
    }

    /// <summary>
    /// Looks up the operand-type child, then the child inside it that holds CSHARP_TYPE. For
    /// (Foo)x, it is that inner child of the type usage holding Foo. It returns null when either
    /// the type usage or the inner child is absent.
    /// </summary>
    public IReferenceName TypeName
    {
      get
      {
        CompositeElement @this = (CompositeElement) this;
        IReferenceName referenceName = (IReferenceName)null;
        CompositeElement compositeElement = (CompositeElement) @this.FindChildByRole(ChildRole.CSHARP_OPERAND_TYPE);
        
        if (compositeElement != null)
        {
          TreeElement treeElement = compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
         
          if (treeElement != null)
            referenceName = (IReferenceName)treeElement;
        }

        return referenceName;
      }
    }

    /// <summary>
    /// Requires the filtered children to begin with a left parenthesis, a type usage and a right
    /// parenthesis, in that order. If any of them is missing or has another type, it returns null
    /// and leaves the tree untouched.
    /// </summary>
    public virtual IExpression SetOp(IExpression param)
    {
      // The lock is created with IsPhysical() before any lookup, and the finally block releases it
      // on the early returns and when an edit throws.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());

      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        // The walk begins from a null anchor, so the first child checked has to be the left
        // parenthesis.
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IExpression) returnValue;

        if (nextReplacedElement.type == CSharpTokenType.LPARENTH)
          anchor = nextReplacedElement;
        else
          return (IExpression) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IExpression) returnValue;

        if (nextReplacedElement.type == TreeNodeTypes.TYPE_USAGE)
          anchor = nextReplacedElement;
        else
          return (IExpression) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IExpression) returnValue;

        if (nextReplacedElement.type == CSharpTokenType.RPARENTH)
          anchor = nextReplacedElement;
        else
          return (IExpression) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        // Nothing follows the right parenthesis, as in an unfinished (int), so param is appended
        // after it and the new node is returned.
        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, (ITreeNode) param);
        }
        else if (nextReplacedElement.type == 269 || 
                 nextReplacedElement.type == 175 || 
                 nextReplacedElement.type == 272 || 
                 nextReplacedElement.type == 264 || 
                 nextReplacedElement.type == 254 || 
                 nextReplacedElement.type == 277 || 
                 nextReplacedElement.type == 268 || 
                 nextReplacedElement.type == 245 || 
                 nextReplacedElement.type == TreeNodeTypes.CAST_EXPRESSION || 
                 nextReplacedElement.type == 248 || 
                 nextReplacedElement.type == TreeNodeTypes.CHECKED_EXPRESSION || 
                 nextReplacedElement.type == 270 || 
                 nextReplacedElement.type == 200 || 
                 nextReplacedElement.type == 167 || 
                 nextReplacedElement.type == 279 || 
                 nextReplacedElement.type == 278 || 
                 nextReplacedElement.type == 226 || 
                 nextReplacedElement.type == 231 || 
                 nextReplacedElement.type == 249)
        {
          // The slot holds an operand of one of the listed types. A non-null param replaces it and
          // the inserted node is returned; a null param deletes it, and the method returns null.
          if (param != null)
          {
            returnValue = anchor = (TreeElement) ModifyUtil.ReplaceChild(nextReplacedElement, (ITreeNode) param);
          }
          else
          {
            anchor = GetNextFilteredChild(nextReplacedElement);
            ModifyUtil.DeleteChild(nextReplacedElement);
          }
        }
        else
        {
          // The child after the parenthesis is not an operand, so it stays in place, and param is
          // inserted before it and returned.
          returnValue = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode) nextReplacedElement, (ITreeNode) param);
          anchor = nextReplacedElement;
        }

        return (IExpression) returnValue;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Uses the same walk as SetOp with a shorter prefix: only the left parenthesis must come
    /// first, and the slot after it is the type usage. For (int)x, SetTargetType(t) replaces the
    /// int type usage with t. A null param deletes the type usage and returns null.
    /// </summary>
    public virtual ITypeUsageNode SetTargetType(ITypeUsageNode param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());

      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (ITypeUsageNode) returnValue;

        if (nextReplacedElement.type == CSharpTokenType.LPARENTH)
          anchor = nextReplacedElement;
        else
          return (ITypeUsageNode) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, param);
        }
        else if (nextReplacedElement.type == TreeNodeTypes.TYPE_USAGE)
        {
          if (param != null)
          {
            returnValue = anchor = (TreeElement) ModifyUtil.ReplaceChild(nextReplacedElement, param);
          }
          else
          {
            anchor = GetNextFilteredChild(nextReplacedElement);
            ModifyUtil.DeleteChild(nextReplacedElement);
          }
        }
        else
        {
          // Something other than a type usage follows the parenthesis, for example the right
          // parenthesis of "()", which differs from TYPE_USAGE because both are cases of one
          // switch. That child is kept, and param is inserted before it.
          returnValue = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode) nextReplacedElement, param);
          anchor = nextReplacedElement;
        }

        return (ITypeUsageNode) returnValue;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Calls SetQualification on the operand-type child when it is a TypeUsageStub and returns that
    /// result. A missing child, or one of another class, gives null and no change.
    /// </summary>
    public virtual IReferenceName SetTypeName(IReferenceName param)
    {
      CompositeElement compositeElement = (CompositeElement) this;
      compositeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_OPERAND_TYPE);
     
      if (compositeElement == null)
        return (IReferenceName)null;
      
      TypeUsageStub typeUsageStub = compositeElement as TypeUsageStub;
      
      if (typeUsageStub != null)
        return (IReferenceName) typeUsageStub.SetQualification((IReferenceNameNode) param);
      
      return (IReferenceName)null;
    }

    public override string ToString()
    {
      return "ICastExpression";
    }
  }
}
