/*
 * Parser entry points, each returning one construct kind: a block, a member declaration, a
 * statement or an expression.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVBParser : JetBrains.MelbeTra.Parsing.IParser
    {
        IBlockNode ParseBlock();
        ITypeMemberDeclarationNode ParseMemberDeclaration();
        IStatementNode ParseStatement();
        IExpressionNode ParseExpression();
    }
}
