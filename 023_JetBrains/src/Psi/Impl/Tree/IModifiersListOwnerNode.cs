using JetBrains.MelbeTra.VSIP.Helper.Primitives;
using JetBrains.MelbeTra.Psi.Impl.CodeStyle;
using JetBrains.MelbeTra.Psi.Tree;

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
