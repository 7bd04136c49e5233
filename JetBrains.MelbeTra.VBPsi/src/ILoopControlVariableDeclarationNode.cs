/*
 * Defines a loop control variable declarator made of an identifier, an As token and a type usage.
 * The name and type have setters, but the As token does not.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILoopControlVariableDeclarationNode : IVBTreeNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode AsKeyword{get;}
    JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode Name{get;}
    JetBrains.MelbeTra.VB.Psi.ITypeUsageNode Type{get;}

    JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode SetName(JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode param);
    JetBrains.MelbeTra.VB.Psi.ITypeUsageNode SetType(JetBrains.MelbeTra.VB.Psi.ITypeUsageNode param);
  }
}
