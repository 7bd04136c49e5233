using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Header of a foreach loop: the iterator declaration, the "in" keyword and the collection
  /// expression, held in that order as children.
  /// </summary>
  internal class ForeachHeaderStub : CompositeElement, IForeachHeaderNode
  {

    public const ChildRole DECL = (ChildRole)35;

    public const ChildRole KEYWORD = (ChildRole)36;

    public const ChildRole EXPR = (ChildRole)37;

    internal ForeachHeaderStub()
      : base(ElementType.FOREACH_HEADER)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForeachHeaderNode(this);
    }

    /// <summary>
    /// Roles 35, 36 and 37 here match the DECL, KEYWORD and EXPR constants; any other child, such
    /// as whitespace, gets no role.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short elementType = child.type;
      if (elementType == CSharpTokenType.IN_KEYWORD)
        return (ChildRole)36;
      if (elementType == ElementType.FOREACH_VARIABLE_DECLARATION)
        return (ChildRole)35;
      // Every element type in this list counts as an expression and takes the collection role;
      // ForInitializerStub keeps the same list, so both must change together.
      switch (elementType)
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
          return (ChildRole)37;
      }
      return ChildRole.NONE;
    }

    public IExpressionNode Collection
    {
      get
      {
        // Returns null when no child has the collection role.
        return (IExpressionNode)this.FindChildByRole((ChildRole)37);
      }
    }

    public ITokenNode InKeyword
    {
      get
      {
        return (ITokenNode)this.FindChildByRole((ChildRole)36);
      }
    }

    public IForeachVariableDeclarationNode IteratorDeclaration
    {
      get
      {
        return (IForeachVariableDeclarationNode)this.FindChildByRole((ChildRole)35);
      }
    }

    /// <summary>
    /// Walks the children in their fixed order to find the slot after "in"; if the "in" keyword is
    /// absent, nothing changes and null is returned.
    /// </summary>
    public virtual IExpressionNode SetCollection(IExpressionNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        // The lookup after the declaration passes result1, still null, so it starts again from the
        // first child rather than from the declaration.
        TreeElement elementSuspiciously1 = this.GetNextFilteredChild((TreeElement)null);
        if (elementSuspiciously1 != null && elementSuspiciously1.type == ElementType.FOREACH_VARIABLE_DECLARATION)
        {
          TreeElement elementSuspiciously2 = this.GetNextFilteredChild(result1);
          if (elementSuspiciously2 == null)
            return (IExpressionNode)result2;
          if (elementSuspiciously2.type == ElementType.FOREACH_VARIABLE_DECLARATION)
            result1 = elementSuspiciously2;
          else
            return (IExpressionNode)result2;
        }
        TreeElement elementSuspiciously3 = this.GetNextFilteredChild(result1);
        if (elementSuspiciously3 == null)
          return (IExpressionNode)result2;
        if (elementSuspiciously3.type == CSharpTokenType.IN_KEYWORD)
          result1 = elementSuspiciously3;
        else
          return (IExpressionNode)result2;
        TreeElement elementSuspiciously4 = this.GetNextFilteredChild(result1);
        // Nothing follows "in": the new collection is appended after the keyword.
        if (elementSuspiciously4 == null)
          result2 = result1 = (TreeElement) ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)result1, (ITreeNode)param);
        else if (elementSuspiciously4.type == 164 || elementSuspiciously4.type == 167 || elementSuspiciously4.type == 169 || elementSuspiciously4.type == 170
          || elementSuspiciously4.type == 175 || elementSuspiciously4.type == 176 || elementSuspiciously4.type == 177 || elementSuspiciously4.type == 178
          || elementSuspiciously4.type == 181 || elementSuspiciously4.type == 183 || elementSuspiciously4.type == 187 || elementSuspiciously4.type == 188
          || elementSuspiciously4.type == 189 || elementSuspiciously4.type == 200 || elementSuspiciously4.type == 206 || elementSuspiciously4.type == 226
          || elementSuspiciously4.type == 227 || elementSuspiciously4.type == 231 || elementSuspiciously4.type == 242 || elementSuspiciously4.type == 245
          || elementSuspiciously4.type == 248 || elementSuspiciously4.type == 249 || elementSuspiciously4.type == 254 || elementSuspiciously4.type == 256
          || elementSuspiciously4.type == 258 || elementSuspiciously4.type == 264 || elementSuspiciously4.type == 268 || elementSuspiciously4.type == 269
          || elementSuspiciously4.type == 270 || elementSuspiciously4.type == 272 || elementSuspiciously4.type == 277 || elementSuspiciously4.type == 278
          || elementSuspiciously4.type == 279)
        {
          // A null argument deletes the existing collection and the method returns null.
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously4, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously4);
        }
        else
          result2 = result1 = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode)elementSuspiciously4, (ITreeNode)param);
        return (IExpressionNode)result2;
      }
    }

    /// <summary>
    /// The declaration is always the first filtered child, so only that child is checked: it is
    /// replaced, deleted for null, or the new declaration goes in front of it.
    /// </summary>
    public virtual IForeachVariableDeclarationNode SetIteratorDeclaration(IForeachVariableDeclarationNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        TreeElement elementSuspiciously = this.GetNextFilteredChild((TreeElement)null);
        // Empty header: the declaration is added with no anchor, so it becomes the only child.
        if (elementSuspiciously == null)
          result2 = result1 = (TreeElement) ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)result1, (ITreeNode)param);
        else if (elementSuspiciously.type == ElementType.FOREACH_VARIABLE_DECLARATION)
        {
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously);
        }
        else
          result2 = result1 = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode)elementSuspiciously, (ITreeNode)param);
        return (IForeachVariableDeclarationNode)result2;
      }
    }

    public override string ToString()
    {
      return "IForeachHeader";
    }
  }
}
