/*
 * Defines a Finally statement node, which exposes the Finally token, the body block and the
 * line-terminator tokens; only the block has a setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IFinallyStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.VB.Psi.IBlockNode Block{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode FinallyKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator{get;}

    new JetBrains.MelbeTra.VB.Psi.IBlockNode SetBlock(JetBrains.MelbeTra.VB.Psi.IBlockNode param);
  }
}
