/*
 * Removes a local constant or variable from a declaration statement by casting its tree node to a
 * multiple-declaration member and deleting it through MultipleDeclarationUtil.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class DeclarationStatement : DeclarationStatementStub, IDeclarationStatement {

    override public void RemoveConstantDeclaration(ILocalConstantDeclaration param) {
      MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode) param.ToTreeNode());
    }

    override public void RemoveVariableDeclaration(ILocalVariableDeclaration param) {
      MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode) param.ToTreeNode());
    }
  }
}
