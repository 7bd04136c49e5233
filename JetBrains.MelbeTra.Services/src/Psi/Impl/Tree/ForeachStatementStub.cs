/*
 * Represents a foreach statement as a tree node and finds its parts by child role. GetChildRole
 * classifies each child by its element type, and the getters look children up by those roles.
 * Collection, IteratorDeclaration and IteratorNameInternal go through the header child (role 37)
 * and then into its own children. SetBody checks the expected child sequence under a write lock
 * before it edits the body. SetCollection and SetIteratorDeclaration hand the change to the header
 * node.
 */
using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal abstract class ForeachStatementStub : StatementBase
  {

    /// <summary>
    /// Role for the foreach keyword token. GetChildRole and ForeachKeyword use the literal 35
    /// directly, so changing only this constant would not change them.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole)35;

    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;

    /// <summary>
    /// Role for the header child. Collection, IteratorDeclaration, IteratorNameInternal and both
    /// header setters also use the literal 37 directly.
    /// </summary>
    public const ChildRole HEADER = (ChildRole)37;

    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

    public ForeachStatementStub()
      : base(ElementType.FOREACH_STATEMENT)
    {
    }

    /// <summary>
    /// The keyword, both parentheses and the header are checked before the switch. A fixed list of
    /// element types counts as the body, including FOREACH_STATEMENT itself, so a directly nested
    /// foreach becomes the body. Any other type yields NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short elementType = child.type;
      if (elementType == CSharpTokenType.FOREACH_KEYWORD)
        return (ChildRole)35;
      if (elementType == CSharpTokenType.LPARENTH)
        return ChildRole.CSHARP_LPAR;
      if (elementType == CSharpTokenType.RPARENTH)
        return ChildRole.CSHARP_RPAR;
      if (elementType == ElementType.FOREACH_HEADER)
        return (ChildRole)37;
      switch (elementType)
      {
        case 179:
        case 180:
        case 184:
        case 193:
        case 195:
        case 199:
        case 201:
        case 209:
        case 215:
        case ElementType.FOREACH_STATEMENT:
        case 221:
        case 222:
        case 223:
        case 230:
        case 234:
        case 257:
        case 262:
        case 263:
        case 265:
        case 266:
        case 271:
        case 275:
        case 281:
        case 285:
        case 286:
          return ChildRole.CSHARP_BODY;
      }
      return ChildRole.NONE;
    }

    public IStatement Body
    {
      get
      {
        // Returns null when no child has the body role. The cast assumes that any such child
        // implements IStatement.
        return (IStatement)this.FindChildByRole(ChildRole.CSHARP_BODY);
      }
    }

    public ITokenNode ForeachKeyword
    {
      get
      {
        return (ITokenNode)this.FindChildByRole((ChildRole)35);
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode)this.FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode)this.FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    public IExpression Collection
    {
      get
      {
        // Looks up the header by role 37, then takes the header's own role-37 child. A missing
        // header or a missing child gives null.
        CompositeElement compositeElement1 = (CompositeElement)this;
        IExpression child = (IExpression)null;
        CompositeElement childAs = (CompositeElement)compositeElement1.FindChildByRole((ChildRole)37);
        if (childAs != null)
        {
          TreeElement child_as = childAs.FindChildByRole((ChildRole)37);
          if (child_as != null)
            child = (IExpression)child_as;
        }
        return child;
      }
    }

    public IForeachVariableDeclaration IteratorDeclaration
    {
      get
      {
        CompositeElement compositeElement1 = (CompositeElement)this;
        IForeachVariableDeclaration child = (IForeachVariableDeclaration)null;
        CompositeElement childAs = (CompositeElement)compositeElement1.FindChildByRole((ChildRole)37);
        if (childAs != null)
        {
          // Inside the header, the iterator declaration is the child with role 35.
          TreeElement child_as = childAs.FindChildByRole((ChildRole)35);
          if (child_as != null)
            child = (IForeachVariableDeclaration)child_as;
        }
        return child;
      }
    }

    /// <summary>
    /// Walks three levels: the header, then its role-35 child, then that child's CSHARP_NAME child.
    /// It returns null if any level is missing.
    /// </summary>
    public IIdentifierNode IteratorNameInternal
    {
      get
      {
        CompositeElement compositeElement1 = (CompositeElement)this;
        IIdentifierNode child = (IIdentifierNode)null;
        CompositeElement childAs1 = (CompositeElement)compositeElement1.FindChildByRole((ChildRole)37);
        if (childAs1 != null)
        {
          CompositeElement childAs2 = (CompositeElement)childAs1.FindChildByRole((ChildRole)35);
          if (childAs2 != null)
          {
            TreeElement child_as = childAs2.FindChildByRole(ChildRole.CSHARP_NAME);
            if (child_as != null)
              child = (IIdentifierNode)child_as;
          }
        }
        return child;
      }
    }

    public virtual IStatement SetBody(IStatement param)
    {
      // The lock covers both the shape check and the change, so no other write can occur between
      // them.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        // Each step takes the next filtered child after the previous match and requires one
        // expected type. On a missing or different child it returns null without touching the
        // tree. For example, if the header is absent, the third check fails and nothing changes.
        TreeElement elementSuspiciously1 = this.GetNextFilteredChild((TreeElement)null);
        if (elementSuspiciously1 == null)
          return (IStatement)result2;
        if (elementSuspiciously1.type == CSharpTokenType.FOREACH_KEYWORD)
          result1 = elementSuspiciously1;
        else
          return (IStatement)result2;
        TreeElement elementSuspiciously2 = this.GetNextFilteredChild(result1);
        if (elementSuspiciously2 == null)
          return (IStatement)result2;
        if (elementSuspiciously2.type == CSharpTokenType.LPARENTH)
          result1 = elementSuspiciously2;
        else
          return (IStatement)result2;
        TreeElement elementSuspiciously3 = this.GetNextFilteredChild(result1);
        if (elementSuspiciously3 == null)
          return (IStatement)result2;
        if (elementSuspiciously3.type == ElementType.FOREACH_HEADER)
          result1 = elementSuspiciously3;
        else
          return (IStatement)result2;
        TreeElement elementSuspiciously4 = this.GetNextFilteredChild(result1);
        if (elementSuspiciously4 == null)
          return (IStatement)result2;
        if (elementSuspiciously4.type == CSharpTokenType.RPARENTH)
          result1 = elementSuspiciously4;
        else
          return (IStatement)result2;
        // If nothing follows the right parenthesis, param is added after it. If a body-role child
        // follows, it is replaced by param, or deleted when param is null. A following child with
        // any other role leaves the tree unchanged.
        TreeElement elementSuspiciously5 = this.GetNextFilteredChild(result1);
        if (elementSuspiciously5 == null)
          result2 = result1 = (TreeElement) ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)result1, (ITreeNode)param);
        else if (this.GetChildRole(elementSuspiciously5) == ChildRole.CSHARP_BODY)
        {
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously5, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously5);
        }
        // Holds the node that ModifyUtil placed in the tree. It stays null after a deletion or a
        // failed shape check.
        return (IStatement)result2;
      }
    }

    /// <summary>
    /// Null when there is no role-37 child or that child is not a ForeachHeaderStub. Otherwise the
    /// header's own SetCollection produces the result.
    /// </summary>
    public virtual IExpression SetCollection(IExpression param)
    {
      TreeElement treeElement = (TreeElement)this;
      TreeElement nodeSuspiciously = ((CompositeElement) treeElement).FindChildByRole((ChildRole)37);
      if (nodeSuspiciously == null)
        return (IExpression)null;
      ForeachHeaderStub foreachHeaderStub = nodeSuspiciously as ForeachHeaderStub;
      if (foreachHeaderStub != null)
        return (IExpression)foreachHeaderStub.SetCollection((IExpressionNode)param);
      else
        return (IExpression)null;
    }

    /// <summary>
    /// Same delegation as SetCollection, aimed at the header's iterator declaration.
    /// </summary>
    public virtual IForeachVariableDeclaration SetIteratorDeclaration(IForeachVariableDeclaration param)
    {
      TreeElement treeElement = (TreeElement)this;
      TreeElement nodeSuspiciously = ((CompositeElement) treeElement).FindChildByRole((ChildRole)37);
      if (nodeSuspiciously == null)
        return (IForeachVariableDeclaration)null;
      ForeachHeaderStub foreachHeaderStub = nodeSuspiciously as ForeachHeaderStub;
      if (foreachHeaderStub != null)
        return (IForeachVariableDeclaration)foreachHeaderStub.SetIteratorDeclaration((IForeachVariableDeclarationNode)param);
      else
        return (IForeachVariableDeclaration)null;
    }

    public override string ToString()
    {
      // Returns a fixed interface name, not the statement's source text.
      return "IForeachStatement";
    }
  }
}
