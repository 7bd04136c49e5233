/*
 * Exposes the parts of a type parameter's constraint clause through role numbers. GetChildRole
 * gives each child a role by comparing its node type by reference, and each property reads back
 * children with one of those same numbers through FindChildByRole or FindChildrenByRole. A child
 * that matches no check gets role 0, so none of the properties returns it. The brace and comma
 * roles use the same values, 9, 10 and 5, as the array initializer node does.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    /// <summary>
    /// Constraint list of a type parameter: an As keyword, then one constraint or several inside
    /// braces separated by commas.
    /// </summary>
    internal class TypeParameterConstraintListStub : VBCompositeElement, ITypeParameterConstraintListNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement {
      public virtual ITypeParameterConstraintNode AddConstraintAfter(ITypeParameterConstraintNode param, ITypeParameterConstraintNode anchor) {
        throw new System.NotImplementedException("AddConstraintAfter");
      }

      public virtual ITypeParameterConstraintNode AddConstraintBefore(ITypeParameterConstraintNode param, ITypeParameterConstraintNode anchor) {
        throw new System.NotImplementedException("AddConstraintBefore");
      }

      public virtual void RemoveConstraint(ITypeParameterConstraintNode param) {
        throw new System.NotImplementedException("RemoveConstraint");
      }


            
            /// <summary>
            /// Roles 101 and 102 differ from the brace and comma roles, so no child can show up
            /// under two properties.
            /// </summary>
            public const short AS_KEYWORD = 101;
            
            public const short CONSTRAINT = 102;
            
            public const short VB_LBRACE = 9;
            
            public const short VB_COMMA = 5;
            
            public const short VB_RBRACE = 10;
            
            /// <summary>
            /// Passes TYPE_PARAMETER_CONSTRAINT_LIST to the base, which sets the node type this
            /// list reports.
            /// </summary>
            internal TypeParameterConstraintListStub()
                : base(ElementType.TYPE_PARAMETER_CONSTRAINT_LIST) {
            }
            
            public override void Accept(TreeNodeVisitor visitor) {
                visitor.VisitTypeParameterConstraintListNode(this);
            }
            
            /// <summary>
            /// Constraint nodes get role 102 and the As keyword gets role 101; these values come
            /// from the constants declared above and must stay in step with them.
            /// </summary>
            public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
                // Each branch compares against a single node type, so a new kind of constraint
                // child needs its own check here, or it falls through to role 0.
                if ((object)child.type == (object)ElementType.TYPE_PARAMETER_CONSTRAINT) {
                    return 102;
                }
                if ((object)child.type == (object)TokenType.COMMA) {
                    return 5;
                }
                if ((object)child.type == (object)TokenType.AS_KEYWORD) {
                    return 101;
                }
                if ((object)child.type == (object)TokenType.LBRACE) {
                    return 9;
                }
                if ((object)child.type == (object)TokenType.RBRACE) {
                    return 10;
                }
                // Whitespace, comments and unexpected tokens all land here and stay hidden from
                // every property.
                return 0;
            }
            
            public ITokenNode AsKeyword {
                get {
                    // Null when no As keyword is present.
                    return ((ITokenNode)(this.FindChildByRole(101)));
                }
            }
            
            public ITokenNode[] Comma {
                get {
                    // Commas come back in source order, and the array is empty rather than null
                    // when there are none; for {A, B, C} this holds two commas while Constraint
                    // holds three nodes.
                    return ((ITokenNode[])(base.FindChildrenByRole(5, EmptyArrays.EMPTY_ITokenNode)));
                }
            }
            
            public ITypeParameterConstraintNode[] Constraint {
                get {
                    // A single unbraced constraint also appears here as a one-element array, and
                    // LBrace and RBrace are then null.
                    return ((ITypeParameterConstraintNode[])(base.FindChildrenByRole(102, EmptyArrays.EMPTY_ITypeParameterConstraintNode)));
                }
            }
            
            public ITokenNode LBrace {
                get {
                    return ((ITokenNode)(this.FindChildByRole(9)));
                }
            }
            
            /// <summary>
            /// Each brace is looked up separately, so in incomplete source LBrace can be found
            /// while RBrace is null.
            /// </summary>
            public ITokenNode RBrace {
                get {
                    return ((ITokenNode)(this.FindChildByRole(10)));
                }
            }
            
            public override string ToString() {
                // Returns the interface name, not the source text, so it shows the kind of node
                // rather than its constraints.
                return "ITypeParameterConstraintList";
            }
        }
}
