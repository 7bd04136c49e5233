/*
 * Defines the syntax node for an interface's Inherits clause, made of the keyword, the inherited
 * declared-type usages and the commas between them.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInterfaceBaseClauseNode : IVBTreeNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode[] Comma{get;}
    JetBrains.MelbeTra.Psi.ITokenNode InheritsKeyword{get;}
    JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode[] InheritsTypes{get;}

    /// <summary>
    /// Inherited types are inserted before or after an existing anchor type-usage node, or removed.
    /// The keyword and commas have getters only.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode AddInheritsTypeBefore(JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode param, JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode anchor);
    JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode AddInheritsTypeAfter(JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode param, JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode anchor);
    void RemoveInheritsType(JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode param);
  }
}
