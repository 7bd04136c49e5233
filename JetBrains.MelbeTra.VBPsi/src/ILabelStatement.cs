/*
 * Defines an abstract label statement that exposes the label declaration it contains, with a
 * setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILabelStatement : IStatement
  {
    new JetBrains.MelbeTra.VB.Psi.ILabelDeclaration Declaration{get;}

    new JetBrains.MelbeTra.VB.Psi.ILabelDeclaration SetDeclaration(JetBrains.MelbeTra.VB.Psi.ILabelDeclaration param);
  }
}
