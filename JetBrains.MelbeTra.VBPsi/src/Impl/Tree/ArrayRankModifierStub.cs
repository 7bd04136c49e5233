/*
 * Implements the tree node for a parenthesised, comma-separated array rank marker. GetChildRole
 * gives each child token a role number from the constants below. Commas, LPar and RPar then look
 * children up by those same numbers through FindChildrenByRole and FindChildByRole.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

// MelbeTra disable RedundantEmptyObjectCreationArgumentList
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ArrayRankModifierStub : VBCompositeElement, IArrayRankModifierNode
  {
    public const short VB_LPARENTH = 7;
    public const short VB_COMMA = 5;
    public const short VB_RPARENTH = 8;

    internal ArrayRankModifierStub() : base (ElementType.ARRAY_RANK_MODIFIER)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitArrayRankModifierNode(this);
    }

    /// <summary>
    /// The role depends only on the child's token type, so every comma gets VB_COMMA. Any other
    /// child gets 0, and none of the accessors return it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.RPARENTH)
        return VB_RPARENTH;
      if (child.type == TokenType.COMMA)
        return VB_COMMA;
      if (child.type == TokenType.LPARENTH)
        return VB_LPARENTH;
      return 0;
    }

    /// <summary>
    /// When no child has the comma role, the fallback EMPTY_ITokenNode array is passed in, so
    /// callers get an empty array rather than null.
    /// </summary>
    public ITokenNode[] Commas { get {return (ITokenNode[])FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);} }
    public ITokenNode LPar { get {return (ITokenNode)FindChildByRole(VB_LPARENTH);} }
    public ITokenNode RPar { get {return (ITokenNode)FindChildByRole(VB_RPARENTH);} }
    public override String ToString()
    {
      return "IArrayRankModifier";
    }
  }
}
