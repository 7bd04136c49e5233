/*
 * Serves the children of an Implements clause by role. GetChildRole gives each child a role number
 * from its type, and the engine's FindChildByRole and FindChildrenByRole read those numbers back
 * to fill the typed accessors. Each of the two Accept overloads calls the visitor method made for
 * this clause.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Node for the Implements clause of a member: the Implements keyword followed by the
  /// implemented members, separated by commas. The members have role 102, as the navigator of a
  /// member specifier reads it.
  /// </summary>
  internal class ImplementsClauseStub : VBCompositeElement, IImplementsClauseNode, IImplementsClause
  {
    /// <summary>
    /// These three role numbers must stay distinct and nonzero: zero is UNKNOWN_ROLE, and both
    /// GetChildRole and the accessors find children only by these numbers.
    /// </summary>
    public const short IMPLEMENTS_KEYWORD = 101;
    public const short MEMBER_SPECIFIER = 102;
    public const short VB_COMMA = 5;

    internal ImplementsClauseStub() : base(ElementType.IMPLEMENTS_CLAUSE)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitImplementsClause(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitImplementsClauseNode(this);
    }

    public override short GetChildRole(TreeElement child)
    {
      // The role depends only on the child's type, so every comma, Implements keyword and
      // reference name directly under this node gets a role; any other child gets UNKNOWN_ROLE and
      // no accessor returns it.
      if (child.type == TokenType.COMMA) return VB_COMMA;
      if (child.type == TokenType.IMPLEMENTS_KEYWORD) return IMPLEMENTS_KEYWORD;
      if (child.type == ElementType.REFERENCE_NAME) return MEMBER_SPECIFIER;
      return UNKNOWN_ROLE;
    }

    public ITokenNode[] Comma
    {
      get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }

    public ITokenNode ImplementsKeyword
    {
      get { return (ITokenNode) FindChildByRole(IMPLEMENTS_KEYWORD); }
    }

    public IReferenceNameNode[] MemberSpecifiersNode
    {
      // Reads the same children as MemberSpecifiers below and differs only in the array type it
      // asks for, one for the tree-node interface and one for the element interface.
      get { return (IReferenceNameNode[]) FindChildrenByRole(MEMBER_SPECIFIER, EmptyArrays.EMPTY_IReferenceNameNode); }
    }

    public IReferenceName[] MemberSpecifiers
    {
      get { return (IReferenceName[]) FindChildrenByRole(MEMBER_SPECIFIER, EmptyArrays.EMPTY_IReferenceName); }
    }

    /// <summary>
    /// Editing the specifier list is not implemented, as for the Handles clause.
    /// </summary>
    public virtual IReferenceNameNode AddMemberSpecifiersNodeBefore(IReferenceNameNode param, IReferenceNameNode anchor)
    {
      throw new NotImplementedException("AddMemberSpecifiersNodeBefore");
    }

    public virtual IReferenceNameNode AddMemberSpecifiersNodeAfter(IReferenceNameNode param, IReferenceNameNode anchor)
    {
      throw new NotImplementedException("AddMemberSpecifiersNodeAfter");
    }

    public virtual void RemoveMemberSpecifiersNode(IReferenceNameNode param)
    {
      throw new NotImplementedException("RemoveMemberSpecifiersNode");
    }

    public virtual IReferenceName AddMemberSpecifierBefore(IReferenceName param, IReferenceName anchor)
    {
      throw new NotImplementedException("AddMemberSpecifierBefore");
    }

    public virtual IReferenceName AddMemberSpecifierAfter(IReferenceName param, IReferenceName anchor)
    {
      throw new NotImplementedException("AddMemberSpecifierAfter");
    }

    public virtual void RemoveMemberSpecifier(IReferenceName param)
    {
      throw new NotImplementedException("RemoveMemberSpecifier");
    }

    public override string ToString()
    {
      // Returns a fixed name, not the clause's source text.
      return "IImplementsClause";
    }
  }
}
