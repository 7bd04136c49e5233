/*
 * Represents a VB declaration's modifier list in the syntax tree and exposes its modifier keyword
 * tokens. GetChildRole gives role 35 to each of a fixed set of modifier keywords, and Modifiers
 * collects the children with that role.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    internal class ModifierListStub : VBCompositeElement, IModifierListNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement {
            
            /// <summary>
            /// Same value as the literal returned in GetChildRole and passed to FindChildrenByRole;
            /// changing one without the others breaks the match.
            /// </summary>
            public const short VB_MODIFIER = 35;
            
            internal ModifierListStub()
                : base(ElementType.MODIFIER_LIST) {
            }
            
            /// <summary>
            /// Only the TreeNodeVisitor overload is overridden for this node.
            /// </summary>
            public override void Accept(TreeNodeVisitor visitor) {
                visitor.VisitModifierListNode(this);
            }
            
            /// <summary>
            /// All 22 keyword checks return the same role, so their order does not change the
            /// result. For Public Shared, both tokens get 35 and appear in Modifiers.
            /// </summary>
            public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
                if ((object)child.type == (object)TokenType.NOTOVERRIDABLE_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.PARTIAL_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.PUBLIC_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.OVERRIDABLE_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.DEFAULT_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.DIM_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.WRITEONLY_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.FRIEND_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.SHADOWS_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.PROTECTED_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.READONLY_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.MUSTOVERRIDE_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.OVERLOADS_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.NOTINHERITABLE_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.SHARED_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.MUSTINHERIT_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.WIDENING_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.OVERRIDES_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.NARROWING_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.WITHEVENTS_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.PRIVATE_KEYWORD) {
                    return 35;
                }
                if ((object)child.type == (object)TokenType.CUSTOM_KEYWORD) {
                    return 35;
                }
                // Any child not in the keyword list gets 0, which keeps it out of Modifiers.
                return 0;
            }
            
            /// <summary>
            /// Returns every child tagged 35, so Private ReadOnly yields two tokens. A modifier
            /// keyword appears here only if GetChildRole has a check for its token type.
            /// </summary>
            public ITokenNode[] Modifiers {
                get {
                    return ((ITokenNode[])(base.FindChildrenByRole(35, EmptyArrays.EMPTY_ITokenNode)));
                }
            }
            
            /// <summary>
            /// Returns a fixed interface-name label, not the modifier text.
            /// </summary>
            public override string ToString() {
                return "IModifierList";
            }
        }
}
