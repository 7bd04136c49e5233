/*
 * Gives the C# array initializer node, the braced element list, its child roles and accessors.
 * GetChildRole gives the initializer role to nested array initializers and to three numbered node
 * types alike, so ElementInitializers returns all of them in one array typed as
 * IVariableInitializer. Element edits go through ChildRoleUtil, with COMMA as the separator and
 * CSHARP_RBRACE as the role that bounds the list.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using NodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  #region Definitions
  internal class ArrayInitializerStub: CompositeElement, IArrayInitializerNode, IArrayInitializer {
    public const ChildRole CSHARP_LBRACE = ChildRole.CSHARP_LBRACE;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_RBRACE = ChildRole.CSHARP_RBRACE;
  	internal ArrayInitializerStub()
      : base(168) {}
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitArrayInitializer(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArrayInitializerNode(this);
    }
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case CSharpTokenType.LBRACE:
          return ChildRole.CSHARP_LBRACE;
        case CSharpTokenType.RBRACE:
          return ChildRole.CSHARP_RBRACE;
        // A nested array initializer shares the element role with the other three types, so an
        // element list can mix nested initializers with plain elements.
        case NodeTypes.ARRAY_INITIALIZER:
        case 208:
        case 274:
        case 280:
          return ChildRole.CSHARP_INITIALIZER;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
      }
      return ChildRole.NONE;
    }
    public ITokenNode[] Comma {
      get { return (ITokenNode[])FindChildrenByRole((ChildRole)CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }
    /// <summary>
    /// For { a, b } this returns the two element nodes; the comma between them comes from Comma
    /// instead.
    /// </summary>
    public IVariableInitializer[] ElementInitializers {
      get { return (IVariableInitializer[])FindChildrenByRole((ChildRole)CSHARP_INITIALIZER, EmptyArrays.EMPTY_IVariableInitializer); }
    }
    public ITokenNode LBrace {
      get { return (ITokenNode)FindChildByRole(CSHARP_LBRACE); }
    }
    public ITokenNode RBrace {
      get { return (ITokenNode)FindChildByRole(CSHARP_RBRACE); }
    }
    public override string ToString() {
      return "IArrayInitializer";
    }

    /// <summary>
    /// A null anchor is passed on as null instead of being converted to a tree node.
    /// </summary>
    public IVariableInitializer AddElementInitializerBefore(IVariableInitializer param, IVariableInitializer anchor)
    {
      return (IVariableInitializer) ChildRoleUtil.AddItemBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), CSHARP_INITIALIZER, CSharpTokenType.COMMA, CSHARP_RBRACE);
    }

    public IVariableInitializer AddElementInitializerAfter(IVariableInitializer param, IVariableInitializer anchor)
    {
      return (IVariableInitializer) ChildRoleUtil.AddItemAfter(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), CSHARP_INITIALIZER, CSharpTokenType.COMMA, CSHARP_RBRACE);
    }

    /// <summary>
    /// Passes the comma type, since elements form a comma-separated list.
    /// </summary>
    public void RemoveElementInitializer(IVariableInitializer param)
    {
      ChildRoleUtil.RemoveItem(this, param.ToTreeNode(), CSharpTokenType.COMMA);
    }
  }
  #endregion
}
