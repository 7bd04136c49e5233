/*
 * Represents the Inherits clause of an interface as a tree node: the Inherits keyword takes role
 * 101, commas take role 5 and each inherited type takes role 30. A type usage of either element
 * kind in CHILD_ROLE_0 counts, so for `Inherits IA, IB` InheritsTypes holds the usages of IA and
 * IB and Comma holds one token.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class InterfaceBaseClauseStub : VBCompositeElement, IInterfaceBaseClauseNode
  {
    #region Roles
    public const short INHERITS_KEYWORD = 101;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_COMMA = 5;
    #endregion
    #region Constructor
    internal InterfaceBaseClauseStub() : base(ElementType.INTERFACE_BASE_CLAUSE) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitInterfaceBaseClauseNode(this); }
    /// <summary>
    /// Treats predefined and user-declared type usages alike as inherited types; any other element
    /// gets role 0, so InheritsTypes never returns it.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
    ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE
    );
    public override short GetChildRole(TreeElement child) {
      if (CHILD_ROLE_0[child.type]) return (short)30;
      if (child.type == TokenType.COMMA) return (short)5;
      if (child.type == TokenType.INHERITS_KEYWORD) return (short)101;
      return 0;
    }
    #endregion
    #region IInterfaceBaseClauseNode Members
    public ITokenNode[] Comma {
      get { return (ITokenNode[]) base.FindChildrenByRole((short)5, EmptyArrays.EMPTY_ITokenNode); }
    }
    public ITokenNode InheritsKeyword {
      get { return (ITokenNode) FindChildByRole((short)101); }
    }
    /// <summary>
    /// Gathers all role 30 children in one lookup, so predefined and user-declared usages come back
    /// together rather than in separate lists.
    /// </summary>
    public IDeclaredTypeUsageNode[] InheritsTypes {
      get { return (IDeclaredTypeUsageNode[]) base.FindChildrenByRole((short)30, EmptyArrays.EMPTY_IDeclaredTypeUsageNode); }
    }
    public virtual IDeclaredTypeUsageNode AddInheritsTypeBefore(IDeclaredTypeUsageNode param,IDeclaredTypeUsageNode anchor) {
      throw new NotImplementedException("AddInheritsTypeBefore");
    }
    public virtual IDeclaredTypeUsageNode AddInheritsTypeAfter(IDeclaredTypeUsageNode param,IDeclaredTypeUsageNode anchor) {
      throw new NotImplementedException("AddInheritsTypeAfter");
    }
    public virtual void RemoveInheritsType(IDeclaredTypeUsageNode param) {
      throw new NotImplementedException("RemoveInheritsType");
    }
    #endregion
    #region User code
    public override string ToString() { return "IInterfaceBaseClause"; }
    #endregion
  }
}
