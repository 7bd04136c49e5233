/*
 * Defines a Handles clause node, made of the Handles keyword and an ordered array of event
 * specifier nodes.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IHandlesClauseNode : IHandlesOrImplementsClauseNode
  {
    /// <summary>
    /// The Comma tokens between specifiers come from the inherited
    /// IHandlesOrImplementsClauseNode.Comma. Specifiers are edited by inserting before or after an
    /// existing anchor specifier, or by removing one.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode[] EventSpecifiers{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode HandlesKeyword{get;}

    new JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode AddEventSpecifierBefore(JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode param, JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode AddEventSpecifierAfter(JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode param, JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode anchor);
    new void RemoveEventSpecifier(JetBrains.MelbeTra.VB.Psi.IEventSpecifierNode param);
  }
}
