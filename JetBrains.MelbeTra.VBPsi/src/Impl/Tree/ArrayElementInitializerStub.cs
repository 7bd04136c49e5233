/*
 * Represents a brace-delimited array element initializer node in the VB syntax tree, such as {1,
 * {2, 3}}, and exposes its braces, commas and element initializers as typed views over its
 * children. GetChildRole tags each child with a role number, and the properties read children back
 * by that number through FindChildrenByRole and FindChildByRole, so the numbers used in both
 * places must agree. The static set of expression node types decides which children count as
 * initializers.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    internal class ArrayElementInitializerStub : VBCompositeElement, IArrayElementInitializerNode, IVariableInitializerNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, IArrayElementInitializer, IVariableInitializer, IVBElement, JetBrains.MelbeTra.Psi.IElement {
      public virtual IVariableInitializerNode AddInitializerAfter(IVariableInitializerNode param, IVariableInitializerNode anchor) {
        throw new System.NotImplementedException("AddInitializerAfter");
      }

      public virtual IVariableInitializerNode AddInitializerBefore(IVariableInitializerNode param, IVariableInitializerNode anchor) {
        throw new System.NotImplementedException("AddInitializerBefore");
      }

      public virtual void RemoveInitializer(IVariableInitializerNode param) {
        throw new System.NotImplementedException("RemoveInitializer");
      }


            
            /// <summary>
            /// Role numbers for each kind of child. GetChildRole and the properties use the same
            /// values as literals rather than these names, so a changed number must be changed in
            /// both places to keep them in step.
            /// </summary>
            public const short VB_LBRACE = 9;
            
            public const short VB_INITIALIZER = 34;
            
            public const short VB_COMMA = 5;
            
            public const short VB_RBRACE = 10;
            
            /// <summary>
            /// Node types whose children get role 34. It is built once in the static constructor
            /// and only read afterward.
            /// </summary>
            private static readonly JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet CHILD_ROLE_0;
            
            static ArrayElementInitializerStub() {
                // The length of 31 must match the number of slots filled below, because any slot
                // left unset stays null in the array handed to NodeTypeSet.
                JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType[] types = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType[31];
                types[0] = ElementType.ADDITIVE_EXPRESSION;
                types[1] = ElementType.ADDRESS_OF_EXPRESSION;
                types[2] = ElementType.ARRAY_CREATION_EXPRESSION;
                // ARRAY_ELEMENT_INITIALIZER is in the set, so a nested brace initializer counts as
                // one element of its parent, as {2, 3} does inside {1, {2, 3}}.
                types[3] = ElementType.ARRAY_ELEMENT_INITIALIZER;
                types[4] = ElementType.BUILT_IN_TYPE_NAME_EXPRESSION;
                types[5] = ElementType.CAST_EXPRESSION;
                types[6] = ElementType.CONCATENATION_EXPRESSION;
                types[7] = ElementType.DICTIONARY_ACCESS_EXPRESSION;
                types[8] = ElementType.EXPONENTIATION_EXPRESSION;
                types[9] = ElementType.GET_TYPE_EXPRESSION;
                types[10] = ElementType.INDEX_EXPRESSION;
                types[11] = ElementType.INSTANCE_EXPRESSION;
                types[12] = ElementType.INTEGER_DIVISION_EXPRESSION;
                types[13] = ElementType.IS_EXPRESSION;
                types[14] = ElementType.IS_NOT_EXPRESSION;
                types[15] = ElementType.LIKE_EXPRESSION;
                types[16] = ElementType.LITERAL_EXPRESSION;
                types[17] = ElementType.LOGICAL_AND_EXPRESSION;
                types[18] = ElementType.LOGICAL_NOT_EXPRESSION;
                types[19] = ElementType.LOGICAL_OR_EXPRESSION;
                types[20] = ElementType.LOGICAL_XOR_EXPRESSION;
                types[21] = ElementType.MODULUS_EXPRESSION;
                types[22] = ElementType.MULTIPLICATIVE_EXPRESSION;
                types[23] = ElementType.NAMESPACE_PREFIX_EXPRESSION;
                types[24] = ElementType.OBJECT_CREATION_EXPRESSION;
                types[25] = ElementType.PARENTHESIZED_EXPRESSION;
                types[26] = ElementType.REFERENCE_EXPRESSION;
                types[27] = ElementType.RELATIONAL_EXPRESSION;
                types[28] = ElementType.SHIFT_EXPRESSION;
                types[29] = ElementType.TYPE_OF_IS_EXPRESSION;
                types[30] = ElementType.UNARY_NEGATION_EXPRESSION;
                CHILD_ROLE_0 = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet(types);
            }
            
            /// <summary>
            /// Tags the node with ARRAY_ELEMENT_INITIALIZER, the same type listed in CHILD_ROLE_0,
            /// which lets it sit in another initializer's element list.
            /// </summary>
            internal ArrayElementInitializerStub()
                : base(ElementType.ARRAY_ELEMENT_INITIALIZER) {
            }
            
            /// <summary>
            /// Double dispatch: each visitor kind gets the overload for this node, one for the
            /// element view and one for the tree-node view.
            /// </summary>
            public override void Accept(ElementVisitor visitor) {
                visitor.VisitArrayElementInitializer(this);
            }
            
            public override void Accept(TreeNodeVisitor visitor) {
                visitor.VisitArrayElementInitializerNode(this);
            }
            
            /// <summary>
            /// Checks run in the order comma, left brace, initializer set, right brace, and the
            /// first match wins. Any other child, including an expression type absent from
            /// CHILD_ROLE_0, gets 0 and is seen by none of the properties. For {1, 2} the children
            /// get 9, 34, 5, 34, 10.
            /// </summary>
            public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
                if ((object)child.type == (object)TokenType.COMMA) {
                    return 5;
                }
                if ((object)child.type == (object)TokenType.LBRACE) {
                    return 9;
                }
                if (CHILD_ROLE_0[child.type]) {
                    return 34;
                }
                if ((object)child.type == (object)TokenType.RBRACE) {
                    return 10;
                }
                return 0;
            }
            
            /// <summary>
            /// Returns every separator token. For a list of n elements written with single commas
            /// this holds n minus 1 tokens, so {1, 2, 3} gives two.
            /// </summary>
            public ITokenNode[] Comma {
                get {
                    return ((ITokenNode[])(base.FindChildrenByRole(5, EmptyArrays.EMPTY_ITokenNode)));
                }
            }
            
            /// <summary>
            /// Returns every child whose type is in CHILD_ROLE_0. The cast to
            /// IVariableInitializerNode[] relies on each such node implementing that interface.
            /// </summary>
            public IVariableInitializerNode[] Initializer {
                get {
                    return ((IVariableInitializerNode[])(base.FindChildrenByRole(34, EmptyArrays.EMPTY_IVariableInitializerNode)));
                }
            }
            
            /// <summary>
            /// LBrace and RBrace each look up a single child by role rather than collecting an
            /// array.
            /// </summary>
            public ITokenNode LBrace {
                get {
                    return ((ITokenNode)(this.FindChildByRole(9)));
                }
            }
            
            public ITokenNode RBrace {
                get {
                    return ((ITokenNode)(this.FindChildByRole(10)));
                }
            }
            
            /// <summary>
            /// Returns a fixed interface-name label, not the source text of the node.
            /// </summary>
            public override string ToString() {
                return "IArrayElementInitializer";
            }
        }
}
