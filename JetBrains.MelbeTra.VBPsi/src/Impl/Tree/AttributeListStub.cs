/*
 * Models a bracketed attribute list as a composite tree node: GetChildRole tags each child token
 * or element with a numeric role, and the property getters fetch children back by that role. The
 * angle brackets and commas are TokenType tokens and each attribute is an ElementType.ATTRIBUTE
 * element, so `<A, B>` gives the roles 3, 102, 5, 102, 4 in that order.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class AttributeListStub : VBCompositeElement, IAttributeListNode
  {
    #region Roles
    /// <summary>
    /// GetChildRole returns these values and the getters look them up, but both use literal numbers
    /// rather than these constants, so a change here has to be made there as well.
    /// </summary>
    public const short VB_LT = 3;
    public const short ATTTRIBUTE = 102;
    public const short VB_COMMA = 5;
    public const short VB_GT = 4;
    #endregion
    #region Constructor
    internal AttributeListStub() : base(ElementType.ATTRIBUTE_LIST) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitAttributeListNode(this); }
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.LT) return (short)3;
      if (child.type == TokenType.COMMA) return (short)5;
      if (child.type == ElementType.ATTRIBUTE) return (short)102;
      if (child.type == TokenType.GT) return (short)4;
      // A child of any other type gets role 0, which no getter here asks for.
      return 0;
    }
    #endregion
    #region IAttributeListNode Members
    /// <summary>
    /// Gathers every ATTRIBUTE child through role 102; Comma below does the same for role 5, so
    /// `&lt;A, B&gt;` yields two attributes and one comma.
    /// </summary>
    public IAttributeNode[] Attributes {
      get { return (IAttributeNode[]) base.FindChildrenByRole((short)102, EmptyArrays.EMPTY_IAttributeNode); }
    }
    public ITokenNode[] Comma {
      get { return (ITokenNode[]) base.FindChildrenByRole((short)5, EmptyArrays.EMPTY_ITokenNode); }
    }
    public ITokenNode LeftAngle {
      get { return (ITokenNode) FindChildByRole((short)3); }
    }
    public ITokenNode RightAngle {
      get { return (ITokenNode) FindChildByRole((short)4); }
    }
    public virtual IAttributeNode AddAttributeBefore(IAttributeNode param,IAttributeNode anchor) {
      throw new NotImplementedException("AddAttributeBefore");
    }
    public virtual IAttributeNode AddAttributeAfter(IAttributeNode param,IAttributeNode anchor) {
      throw new NotImplementedException("AddAttributeAfter");
    }
    public virtual void RemoveAttribute(IAttributeNode param) {
      throw new NotImplementedException("RemoveAttribute");
    }
    #endregion
    #region User code
    public override string ToString() { return "IAttributeList"; }
    #endregion
  }
}
