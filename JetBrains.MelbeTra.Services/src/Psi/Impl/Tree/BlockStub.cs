/*
 * Gives a tree node of type 179 its brace and statement roles, and exposes the braces and the
 * statement list through lookups by those roles.
 */
using System;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal abstract class BlockStub : StatementBase
  {
    public const ChildRole CSHARP_LBRACE = ChildRole.CSHARP_LBRACE;
    /// <summary>
    /// STATEMENT
    /// </summary>
    public const ChildRole STATEMENT = (ChildRole)36;
    public const ChildRole CSHARP_RBRACE = ChildRole.CSHARP_RBRACE;
    public BlockStub() : base(179)
    {
    }
    /// <summary>
    /// Gets the child role for a subnode
    /// </summary>
    /// <param name="child">
    /// The child node to get the role for    /// </param>
    /// <returns>
    /// The child's role
    /// </returns>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short _type = child.type;
      // Roles here depend on type alone, with no position or parent check. So any number of
      // statements, in any order, between or outside the braces, are all tagged.
      switch (_type)
      {
        case 91: {
          return ChildRole.CSHARP_LBRACE;
        }
        case 92: {
          return ChildRole.CSHARP_RBRACE;
        }
        case 209:
        case 217:
        case 180:
        case 215:
        case 199:
        case 266:
        case 193:
        case 234:
        case 184:
        case 201:
        case 257:
        case 275:
        case 262:
        // 179 is this class's own type code, so a nested block counts as a statement.
        case 179:
        case 222:
        case 195:
        case 223:
        case 263:
        case 265:
        case 221:
        case 230:
        case 271:
        case 285:
        case 286:
        case 281: {
          return STATEMENT;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public ITokenNode LBrace
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LBRACE);
      }
    }
    public ITokenNode RBrace
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RBRACE);
      }
    }
    public IStatement[] Statements
    {
      get
      {
        // The empty array is passed in as the fallback for when no child holds STATEMENT.
        return (IStatement[])FindChildrenByRole(STATEMENT, EmptyArrays.EMPTY_IStatement);
      }
    }
    public virtual IStatement AddStatementBefore(IStatement param, IStatement anchor)
    {
      throw new NotImplementedException("AddStatementBefore");
    }
    public virtual IStatement AddStatementAfter(IStatement param, IStatement anchor)
    {
      throw new NotImplementedException("AddStatementAfter");
    }
    public virtual void RemoveStatement(IStatement param)
    {
      throw new NotImplementedException("RemoveStatement");
    }
    public override string ToString()
    {
      return "IBlock";
    }
  }
}
