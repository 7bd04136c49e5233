/*
 * Builds the syntax-tree node for a use of one of Visual Basic's built-in type keywords.
 * GetChildRole maps each of sixteen keyword tokens to the TYPE_NAME role and every other child to
 * 0. TypeName returns the child found under that role, cast to a token node.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class PredefinedDeclaredTypeUsageStub : VBCompositeElement, IPredefinedDeclaredTypeUsageNode
  {
    public const short TYPE_NAME = 101;
    internal PredefinedDeclaredTypeUsageStub() : base(ElementType.PREDEFINED_DECLARED_TYPE_USAGE) { }

    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitPredefinedDeclaredTypeUsageNode(this); }
    /// <summary>
    /// Every test returns the same role, so their order does not change the result. A keyword token
    /// not listed here gets role 0, and TypeName will not find it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.OBJECT_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.CHAR_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.ULNG_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.DECIMAL_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.BOOLEAN_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.SINGLE_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.SHORT_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.USHORT_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.DATE_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.INTEGER_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.STRING_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.BYTE_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.SBYTE_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.LONG_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.UINT_KEYWORD)
        return TYPE_NAME;
      if (child.type == TokenType.DOUBLE_KEYWORD)
        return TYPE_NAME;
      return 0;
    }

    // children
    public ITokenNode TypeName { get { return (ITokenNode) FindChildByRole(TYPE_NAME); } }

    /// <summary>
    /// Returns the interface name rather than the keyword text.
    /// </summary>
    public override string ToString() { return "IPredefinedDeclaredTypeUsage"; }
  }
}
