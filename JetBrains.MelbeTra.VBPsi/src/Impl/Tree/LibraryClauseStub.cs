/*
 * Models a VB library clause node made of a Lib keyword and a string literal name. GetChildRole
 * tags those two token kinds with separate roles, and LibKeyword and LibName fetch children by
 * those roles.
 */
using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class LibraryClauseStub : VBCompositeElement, ILibraryClauseNode
  {
    internal LibraryClauseStub()
      : base(ElementType.LIBRARY_CLAUSE)
    {
    }

    /// <summary>
    /// The two role values differ, so FindChildByRole can tell the keyword from the name.
    /// </summary>
    public const short LIB_KEYWORD = 101;
    public const short STRING = 102;

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitLibraryClauseNode(this);
    }

    public override short GetChildRole(TreeElement child)
    {
      // Only these two token kinds get a role; every other child maps to 0 and is not returned by
      // either property.
      if (child.type== TokenType.STRING_LITERAL)
        return STRING; 
      if (child.type== TokenType.LIB_KEYWORD)
        return LIB_KEYWORD;
      return 0;
    }

 #region ILibraryClauseNode Members

    public ITokenNode LibKeyword
    {
      get { return (ITokenNode)FindChildByRole(LIB_KEYWORD); }
    }

    public ITokenNode LibName
    {
      get { return (ITokenNode)FindChildByRole(STRING); }
    }

    #endregion

    public override string ToString()
    {
      return "ILibraryClause";
    }
  }
}
