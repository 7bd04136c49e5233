/*
 * Serves as the common base of IForStatementNode and IForEachStatementNode. It exposes the loop
 * body block, the line-terminator tokens and a setter for the block.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILoopStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.VB.Psi.IBlockNode Block{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator{get;}

    new JetBrains.MelbeTra.VB.Psi.IBlockNode SetBlock(JetBrains.MelbeTra.VB.Psi.IBlockNode param);
  }
}
