/*
 * Defines the syntax node for one group of local variables. It holds the declarator array with its
 * commas, followed by the As, = and New tokens, a type usage, an initializer and an argument list.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILocalDeclarationListNode : IVBTreeNode
  {
    JetBrains.MelbeTra.VB.Psi.IArgumentListNode ArgumentList{get;}
    JetBrains.MelbeTra.Psi.ITokenNode AsKeyword{get;}
    JetBrains.MelbeTra.Psi.ITokenNode[] Comma{get;}
    /// <summary>
    /// Type, Initializer and ArgumentList are single children of the group, not of each declarator.
    /// For a, b As Integer, Declarations would hold two nodes and Type one.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode[] Declarations{get;}
    JetBrains.MelbeTra.Psi.ITokenNode EqSign{get;}
    JetBrains.MelbeTra.VB.Psi.IVariableInitializerNode Initializer{get;}
    JetBrains.MelbeTra.Psi.ITokenNode NewKeyword{get;}
    JetBrains.MelbeTra.VB.Psi.ITypeUsageNode Type{get;}

    /// <summary>
    /// Setters exist for the three shared children. Declarators are edited only by inserting before
    /// or after an anchor declarator, or by removing one.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.IArgumentListNode SetArgumentList(JetBrains.MelbeTra.VB.Psi.IArgumentListNode param);
    JetBrains.MelbeTra.VB.Psi.IVariableInitializerNode SetInitializer(JetBrains.MelbeTra.VB.Psi.IVariableInitializerNode param);
    JetBrains.MelbeTra.VB.Psi.ITypeUsageNode SetType(JetBrains.MelbeTra.VB.Psi.ITypeUsageNode param);
    JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode AddDeclarationBefore(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param, JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode anchor);
    JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode AddDeclarationAfter(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param, JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode anchor);
    void RemoveDeclaration(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param);
  }
}
