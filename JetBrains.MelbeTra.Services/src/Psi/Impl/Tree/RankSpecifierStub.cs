/*
 * Models an array rank specifier node. GetChildRole gives each bracket or comma token its role,
 * and the Commas, LBracket and RBracket properties fetch children by those same roles, so the role
 * table and the accessors must stay in step. Any other child type maps to NONE and is never
 * returned by the accessors.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// <c>[]</c>, <c>[,]</c>, <c>[,,,,]</c>, etc.
  /// </summary>
  internal class RankSpecifierStub : CompositeElement, IRankSpecifierNode
  {
    /// <summary>
    /// These roles reuse the shared ChildRole values instead of casting local numbers as other
    /// stubs do.
    /// </summary>
    public const ChildRole CSHARP_LBRACKET = (ChildRole)ChildRole.CSHARP_LBRACKET;
    public const ChildRole CSHARP_COMMA = (ChildRole)ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_RBRACKET = (ChildRole)ChildRole.CSHARP_RBRACKET;
    internal RankSpecifierStub () : base (ElementType.RANK_SPECIFIER)
    {
    }


    /// <summary>
    /// Dispatches to the visitor's rank-specifier method, so visitors handle this node by its own
    /// kind.
    /// </summary>
    public override void Accept (TreeNodeVisitor visitor)
    {
      visitor.VisitRankSpecifierNode (this);
    }


    /// <summary>
    /// Rank equals the comma count plus one, so [,,] gives two commas and rank 3.
    /// </summary>
    public override ChildRole GetChildRole (TreeElement child)
    {
      switch (child.type) {
      case (short)CSharpTokenType.RBRACKET:
        return (ChildRole)ChildRole.CSHARP_RBRACKET;
      case (short)CSharpTokenType.LBRACKET:
        return (ChildRole)ChildRole.CSHARP_LBRACKET;
      case (short)CSharpTokenType.COMMA:
        return (ChildRole)ChildRole.CSHARP_COMMA;
      default:
        return ChildRole.NONE;
      }
    }


    /// <summary>
    /// Returns an empty array for [] rather than null.
    /// </summary>
    public ITokenNode[] Commas {
      get { return (ITokenNode[])FindChildrenByRole (CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }


    public ITokenNode LBracket {
      // Yields null when the bracket token is absent, as in incomplete source.
      get { return (ITokenNode)FindChildByRole (CSHARP_LBRACKET); }
    }


    public ITokenNode RBracket {
      get { return (ITokenNode)FindChildByRole (CSHARP_RBRACKET); }
    }


    public override string ToString ()
    {
      return "IRankSpecifier";
    }
  }
}
