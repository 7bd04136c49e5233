
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal interface IModifiersListOwnerNode : ITreeNode
  {
    IModifiersListNode ModifiersList { get; }
    /// <summary>
    /// Replaces the modifiers list; the returned node may differ from the argument.
    /// </summary>
    IModifiersListNode SetModifiersList(IModifiersListNode param);
  }
}
