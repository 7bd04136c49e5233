
/*
 * Tree node that owns a modifiers list, read through a property and replaced through a setter that
 * returns a node.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  public interface IModifiersListOwnerNode : ITreeNode, IElement
  {
    IModifiersListNode ModifiersList { get; }
    IModifiersListNode SetModifiersList(IModifiersListNode param);
  }
}
