/*
 * Represents a VB #Region preprocessor directive as a tree node whose child tokens are classified
 * by token type alone: the sharp token, an identifier for the Region word, and a string literal
 * for the region name. Each property fetches its token through FindChildByRole, and only the
 * tree-node visitor overload of Accept is overridden here.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class RegionPreprocessorDirectiveStub : VBPreprocessorElementBase,
    IRegionPreprocessorDirectiveNode
  {
    public const short SHARP = 101;
    public const short REGION = 102;
    public const short REGION_NAME = 103;

    internal RegionPreprocessorDirectiveStub()
      : base(ElementType.REGION_PREPROCESSOR_DIRECTIVE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitRegionPreprocessorDirectiveNode(this);
    }

    /// <summary>
    /// Roles depend only on token type, not on position, so any identifier child gets REGION and
    /// any string-literal child gets REGION_NAME.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.STRING_LITERAL)
        return REGION_NAME;
      if (child.type == TokenType.IDENTIFIER)
        return REGION;
      if (child.type == TokenType.SHARP)
        return SHARP;
      return 0;
    }

    public ITokenNode RegionName
    {
      get { return (ITokenNode) FindChildByRole(REGION_NAME); }
    }

    public ITokenNode RegionWord
    {
      get { return (ITokenNode) FindChildByRole(REGION); }
    }

    public ITokenNode Sharp
    {
      get { return (ITokenNode) FindChildByRole(SHARP); }
    }

    public override string ToString()
    {
      return "IRegionPreprocessorDirective";
    }
  }
}
