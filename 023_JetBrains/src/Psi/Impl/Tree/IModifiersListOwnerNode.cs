using JetBrains.MelbeTra.VSIP.Helper.Primitives;
using Psi.Impl.CodeStyle;
using Psi.Tree;

namespace Psi.Impl.Tree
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
