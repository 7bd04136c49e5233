/*
 * Represents a break statement node made of the break keyword and a closing semicolon.
 * GetChildRole maps each child's element type to a role, and the getters read children back by
 * role through FindChildByRole.
 */
using JetBrains.MelbeTra.Lexing;
using TreeNodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;

  internal class BreakStatementStub : StatementBase, IBreakStatementNode, IBreakStatement
  {
    public const ChildRole KEYWORD = (ChildRole)35;

    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    internal BreakStatementStub() : base(TreeNodeTypes.BREAK_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitBreakStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitBreakStatementNode(this);
    }

    /// <summary>
    /// A child with type code 95 gets the semicolon role, and the break keyword gets role 35, the
    /// value KEYWORD also holds. Any other child gets NONE, so neither getter can return it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (((TreeElement) child).type)
      {

        case 95:
          return ChildRole.CSHARP_SEMICOLON;

        case (short)CSharpTokenType.BREAK_KEYWORD:
          return (ChildRole) 35;

        default:
          return ChildRole.NONE;
      }
    }

    public ITokenNode BreakKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole((ChildRole)35);
      }
    }

    public ITokenNode Semicolon
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    public override string ToString()
    {
      return "IBreakStatement";
    }
  }
}
