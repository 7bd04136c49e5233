/*
 * Holds a declaration's modifier tokens and inserts new ones in the modifier order set by the
 * generator profile's code style. HasModifier scans the tokens for a token type. Insertions and
 * removals run under a write lock.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.Psi.CodeStyle;

    internal class ModifiersList : ModifiersListStub, IModifiersListNode, _IModifiersListNode, ITreeNode
    {
        public bool HasModifier(short tType)
        {
            foreach (var modifier in Modifiers)
                if (modifier is ITokenNode && ((ITokenNode) modifier).GetTokenType() == tType)
                    return true;
            return false;
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitModifiersListNode(this);
        }

        public void AddModifier(ITokenNode modifierNode)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                ITokenNode before = null;
                // before stays non-null only when the loop breaks at the first existing modifier
                // that should follow the new one. Otherwise it is reset to null after each pass,
                // and null is what gets passed to AddChildBefore.
                foreach (var current in Modifiers)
                {
                    before = current;
                    if (ModifiersUtil.CompareModifierOrder(modifierNode, current,
                                                           CodeFormatter.GENERATOR_PROFILE.Settings) < 0)
                        break;
                    before = null;
                }
                ModifyUtil.AddChildBefore(ToTreeNode(), before, modifierNode);
            }
        }

        public void RemoveModifier(ITokenNode modifierNode)
        {
            using (WriteLockCookie.Create(IsPhysical()))
                ModifyUtil.DeleteChild(modifierNode);
        }
    }
}
