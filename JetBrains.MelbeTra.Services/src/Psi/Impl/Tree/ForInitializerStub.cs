using JetBrains.MelbeTra.Lexing;
using System;


using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  
  /// <summary>
  /// Initializer of a for loop: either a declaration or a comma-separated list of expressions.
  /// </summary>
  internal class ForInitializerStub : CompositeElement, IForInitializerNode
  {
    
    public const ChildRole EXPR = (ChildRole)35;
    
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public const ChildRole DECL = (ChildRole)37;

    internal ForInitializerStub()
      : base(ElementType.FOR_INITIALIZER)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForInitializerNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // Type 241 takes the declaration role, 37; the expression list below is the same one
      // ForeachHeaderStub uses and must stay in step with it.
      switch (child.type)
      {
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
        case 241:
          return (ChildRole) 37;
        default:
          switch (child.type)
          {
            case 164:
            case 167:
            case 169:
            case 170:
            case 175:
            case 176:
            case 177:
            case 178:
            case 181:
            case 183:
            case 187:
            case 188:
            case 189:
            case 200:
            case 206:
            case 226:
            case 227:
            case 231:
            case 242:
            case 245:
            case 248:
            case 249:
            case 254:
            case 256:
            case 258:
            case 264:
            case 268:
            case 269:
            case 270:
            case 272:
            case 277:
            case 278:
            case 279:
              return (ChildRole) 35;
            default:
              return ChildRole.NONE;
          }
      }
    }

    public ITokenNode[] Comma
    {
      get
      {
        // Role 10 is the comma role; an empty array comes back when there are no commas.
        return (ITokenNode[])this.FindChildrenByRole((ChildRole)10, (Array)EmptyArrays.EMPTY_ITokenNode);
      }
    }

    public IMultipleLocalVariableDeclarationNode Declaration
    {
      get
      {
        return (IMultipleLocalVariableDeclarationNode)this.FindChildByRole((ChildRole)37);
      }
    }

    public IExpressionNode[] Expressions
    {
      get
      {
        return (IExpressionNode[])this.FindChildrenByRole((ChildRole)35, (Array)EmptyArrays.EMPTY_IExpressionNode);
      }
    }

    /// <summary>
    /// Only a first child of type 241 is replaced, or deleted for null. Otherwise nothing is added
    /// and null is returned.
    /// </summary>
    public virtual IMultipleLocalVariableDeclarationNode SetDeclaration(IMultipleLocalVariableDeclarationNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        TreeElement elementSuspiciously = this.GetNextFilteredChild((TreeElement)null);
        // The first filtered child is dereferenced without a null check, so an empty initializer
        // throws here.
        if (elementSuspiciously.type == 241)
        {
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously);
        }
        return (IMultipleLocalVariableDeclarationNode)result2;
      }
    }

    public override string ToString()
    {
      return "IForInitializer";
    }

    public IExpressionNode AddExpressionBefore(IExpressionNode param, IExpressionNode anchor)
    {
      return (IExpressionNode) ChildRoleUtil.AddItemBefore(this, param, anchor, EXPR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public IExpressionNode AddExpressionAfter(IExpressionNode param, IExpressionNode anchor)
    {
      return (IExpressionNode) ChildRoleUtil.AddItemAfter(this, param, anchor, EXPR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public void RemoveExpression(IExpressionNode param)
    {
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
