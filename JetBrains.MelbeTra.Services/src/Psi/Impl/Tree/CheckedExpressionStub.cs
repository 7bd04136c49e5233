/*
 * Models a checked expression laid out as the checked keyword, left parenthesis, operand and right
 * parenthesis. GetChildRole classifies children by element type so the getters can fetch them by
 * role. SetOperand rewrites the operand slot under a write lock after confirming the keyword and
 * the parenthesis that precede it.
 */
using JetBrains.MelbeTra.Lexing;
using TreeNodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

  internal abstract class CheckedExpressionStub : ExpressionBase, ICheckedExpressionNode
  {
    public const ChildRole KEYWORD = (ChildRole)35;

    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;

    /// <summary>
    /// Role 37 marks the operand, but the switch and Operand use the literal 37, so editing this
    /// constant alone changes neither.
    /// </summary>
    public const ChildRole OP = (ChildRole)37;

    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    public CheckedExpressionStub() : base(TreeNodeTypes.CHECKED_EXPRESSION)
    {
    }

    /// <summary>
    /// ElementVisitor receives this node through its ICheckedExpression interface, while
    /// TreeNodeVisitor receives it through the node interface.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCheckedExpression((ICheckedExpression) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitCheckedExpressionNode(this);
    }

    /// <summary>
    /// The checked keyword gets role 35, and each of the 33 operand-capable type codes gets role
    /// 37. That list must stay equal to the one in SetOperand, since the setter picks what to
    /// replace by element type while Operand reads by role.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (((TreeElement) child).type)
      {
        case (short)CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;

        case (short)CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;

        case (short)CSharpTokenType.CHECKED_KEYWORD:
          return (ChildRole) 35;

        case 164:
          return (ChildRole) 37;

        case 167:
          return (ChildRole) 37;

        case 169:
          return (ChildRole) 37;

        case 170:
          return (ChildRole) 37;

        case 175:
          return (ChildRole) 37;

        case 176:
          return (ChildRole) 37;

        case 177:
          return (ChildRole) 37;

        case 178:
          return (ChildRole) 37;

        case (short)TreeNodeTypes.CAST_EXPRESSION:
          return (ChildRole) 37;

        case (short)TreeNodeTypes.CHECKED_EXPRESSION:
          return (ChildRole) 37;

        case 187:
          return (ChildRole) 37;

        case 188:
          return (ChildRole) 37;

        case 189:
          return (ChildRole) 37;

        case 200:
          return (ChildRole) 37;

        case 206:
          return (ChildRole) 37;

        case 226:
          return (ChildRole) 37;

        case 227:
          return (ChildRole) 37;

        case 231:
          return (ChildRole) 37;

        case 242:
          return (ChildRole) 37;

        case 245:
          return (ChildRole) 37;

        case 248:
          return (ChildRole) 37;

        case 249:
          return (ChildRole) 37;

        case 254:
          return (ChildRole) 37;

        case 256:
          return (ChildRole) 37;

        case 258:
          return (ChildRole) 37;

        case 264:
          return (ChildRole) 37;

        case 268:
          return (ChildRole) 37;

        case 269:
          return (ChildRole) 37;

        case 270:
          return (ChildRole) 37;

        case 272:
          return (ChildRole) 37;

        case 277:
          return (ChildRole) 37;

        case 278:
          return (ChildRole) 37;

        case 279:
          return (ChildRole) 37;

        default:
          return ChildRole.NONE;
      }
    }

    public ITokenNode CheckedKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole((ChildRole)35);
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public IExpression Operand
    {
      get
      {
        return (IExpression)FindChildByRole((ChildRole) 37);
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    /// <summary>
    /// Requires the checked keyword and then the left parenthesis as the first filtered children;
    /// if either is missing or out of place, it returns null and changes nothing. The lock is
    /// created with IsPhysical() and disposed in finally, so it is released on the early returns
    /// and when an edit throws.
    /// </summary>
    public virtual IExpression SetOperand(IExpression param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());

      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        // A null anchor starts the walk at the first filtered child, so that child has to be the
        // checked keyword.
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IExpression) returnValue;

        if (nextReplacedElement.type == CSharpTokenType.CHECKED_KEYWORD)
          anchor = nextReplacedElement;
        else
          return (IExpression) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IExpression) returnValue;

        if (nextReplacedElement.type == CSharpTokenType.LPARENTH)
          anchor = nextReplacedElement;
        else
          return (IExpression) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        // Nothing follows the parenthesis, as in an unfinished "checked(", so param is appended
        // after it and returned.
        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, (ITreeNode) param);
        }
        else if (nextReplacedElement.type == 169 || 
                 nextReplacedElement.type == 175 || 
                 nextReplacedElement.type == 264 || 
                 nextReplacedElement.type == 277 || 
                 nextReplacedElement.type == 242 || 
                 nextReplacedElement.type == 245 || 
                 nextReplacedElement.type == 189 || 
                 nextReplacedElement.type == TreeNodeTypes.CHECKED_EXPRESSION || 
                 nextReplacedElement.type == 170 || 
                 nextReplacedElement.type == 164 || 
                 nextReplacedElement.type == 278 || 
                 nextReplacedElement.type == 226 || 
                 nextReplacedElement.type == 231 || 
                 nextReplacedElement.type == 227 || 
                 nextReplacedElement.type == 256 || 
                 nextReplacedElement.type == 176 || 
                 nextReplacedElement.type == 249 || 
                 nextReplacedElement.type == 187 || 
                 nextReplacedElement.type == 258 || 
                 nextReplacedElement.type == 269 || 
                 nextReplacedElement.type == 206 || 
                 nextReplacedElement.type == 177 || 
                 nextReplacedElement.type == 272 || 
                 nextReplacedElement.type == 254 || 
                 nextReplacedElement.type == 268 || 
                 nextReplacedElement.type == TreeNodeTypes.CAST_EXPRESSION || 
                 nextReplacedElement.type == 248 || 
                 nextReplacedElement.type == 270 || 
                 nextReplacedElement.type == 200 || 
                 nextReplacedElement.type == 279 || 
                 nextReplacedElement.type == 167 || 
                 nextReplacedElement.type == 178 || 
                 nextReplacedElement.type == 188)
        {
          // The slot holds an operand of one of the listed types. A non-null param replaces it and
          // the inserted node is returned; a null param deletes it, and the result is null.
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
          // A child of another kind stays in place and param is inserted before it. An example is
          // the right parenthesis of an empty "checked()", which cannot equal any listed code
          // because all of them are cases of one switch.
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

    public override string ToString()
    {
      return "ICheckedExpression";
    }
  }
}
