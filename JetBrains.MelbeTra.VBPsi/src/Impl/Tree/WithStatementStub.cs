/*
 * Represents a VB With statement in the syntax tree: the With keyword, an expression, any line
 * terminators, a block and the End With token. GetChildRole maps each child's type to a short role
 * code, and the property getters look children up by those codes. The setters instead walk the
 * filtered children from the start, checking for the With keyword and then an expression type, to
 * find where the new child belongs. Every setter edits the tree under a write-lock cookie created
 * from IsPhysical(), and both Accept overloads dispatch to the With-specific visitor methods.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

// MelbeTra disable ConvertIfToOrExpression
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class WithStatementStub : VBCompositeElement, IWithStatementNode, IStatementNode, IVBTreeNode, ITreeNode, IWithStatement, IStatement, IVBElement, IElement
    {
        /// <summary>
        /// Tags the node with the WITH_STATEMENT element type.
        /// </summary>
        internal WithStatementStub() : base(ElementType.WITH_STATEMENT)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitWithStatement(this);
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitWithStatementNode(this);
        }

        /// <summary>
        /// Checks run in order, and any type not listed gets role 0, so no getter below can find
        /// that child. Example: a LITERAL_EXPRESSION child is in CHILD_ROLE_0 and gets role EXPR.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.END_WITH) return VB_END_DECLARATION;
            if (child.type == TokenType.WITH_KEYWORD) return WITH_KEYWORD;
            if (CHILD_ROLE_0[child.type]) return EXPR;
            if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
            if (child.type == ElementType.BLOCK) return VB_BLOCK;
            return 0;
        }

        /// <summary>
        /// Casts whatever child holds the VB_BLOCK role.
        /// </summary>
        public IBlockNode Block { 
            get {
                return (IBlockNode) FindChildByRole(VB_BLOCK);
            }
        }

        public ITokenNode EndWith { 
            get {
                return (ITokenNode) FindChildByRole(VB_END_DECLARATION);
            }
        }

        /// <summary>
        /// Expression and ExpressionNode read the same EXPR child, typed through different
        /// interfaces.
        /// </summary>
        public IExpression Expression { 
            get {
                return (IExpression) FindChildByRole(EXPR);
            }
        }

        public IExpressionNode ExpressionNode { 
            get {
                return (IExpressionNode) FindChildByRole(EXPR);
            }
        }

        public ITokenNode WithKeyword { 
            get {
                return (ITokenNode) FindChildByRole(WITH_KEYWORD);
            }
        }

        /// <summary>
        /// Collects every child in the LINE_TERMINATOR role as an array.
        /// </summary>
        public ITokenNode[] lineTerminator {
            get {
                return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
            }
        }

        /// <summary>
        /// Role codes returned by GetChildRole and used by the getters; the five values must stay
        /// distinct or two children would share a lookup key.
        /// </summary>
        public const short WITH_KEYWORD = 101;
        public const short EXPR = 102;
        public const short LINE_TERMINATOR = 103;
        public const short VB_BLOCK = 39;
        public const short VB_END_DECLARATION = 40;
        /// <summary>
        /// Expression element types accepted as the With expression; adding a type here changes
        /// both GetChildRole and the two expression setters.
        /// </summary>
        static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);

        /// <summary>
        /// Returns null without editing if the first child is not the With keyword or the second is
        /// not an expression; a null param deletes an existing block.
        /// </summary>
        public virtual IBlockNode SetBlock(IBlockNode param) {
            // Disposed in finally, so the lock is released on every early return as well.
            WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
            try {
                TreeElement insertAfter = GetNextFilteredChild(null);
                if (insertAfter == null || insertAfter.type != TokenType.WITH_KEYWORD) return null;
                TreeElement childAfter = GetNextFilteredChild(insertAfter);
                if (childAfter == null || !CHILD_ROLE_0[childAfter.type]) return null;
                insertAfter = childAfter;
                childAfter = GetNextFilteredChild(insertAfter);
                // Skips line terminators so the block lands after them; with "With x", two
                // terminators and nothing more, the block is added after the second terminator.
                while (childAfter != null && childAfter.type == TokenType.LINE_TERMINATOR) {
                    insertAfter = childAfter;
                    childAfter = GetNextFilteredChild(insertAfter);
                }
                // Nothing follows, so the block is appended at the end.
                if (childAfter == null) {
                    if (param == null) return null;
                    return (IBlockNode)ModificationUtil.AddChildAfter(this, insertAfter, param);
                }
                // An existing block is replaced by param or, when param is null, removed.
                if (childAfter.type == ElementType.BLOCK) {
                    if (param != null) return (IBlockNode)ModificationUtil.ReplaceChild(childAfter, param);
                    ModificationUtil.DeleteChild(childAfter);
                    return null;
                }
                if (param == null) return null;
                // Any other following child, such as End With, gets the new block inserted before
                // it.
                return (IBlockNode)ModificationUtil.AddChildBefore(childAfter, param);
            } finally {
                cookie.Dispose();
            }
        }

        /// <summary>
        /// The expression slot is the child right after the With keyword; it is replaced, deleted
        /// on null, or filled by inserting before whatever child follows.
        /// </summary>
        public virtual IExpression SetExpression(IExpression param) {
            WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
            try {
                TreeElement insertAfter = GetNextFilteredChild(null);
                if (insertAfter == null || insertAfter.type != TokenType.WITH_KEYWORD) return null;
                TreeElement childAfter = GetNextFilteredChild(insertAfter);
                if (childAfter == null) {
                    if (param == null) return null;
                    // param is cast to ITreeNode for the ModificationUtil call, and the result is
                    // cast back to IExpression.
                    return (IExpression)ModificationUtil.AddChildAfter(this, insertAfter, (ITreeNode)param);
                }
                if (CHILD_ROLE_0[childAfter.type]) {
                    if (param != null) return (IExpression)ModificationUtil.ReplaceChild(childAfter, (ITreeNode)param);
                    ModificationUtil.DeleteChild(childAfter);
                    return null;
                }
                if (param == null) return null;
                return (IExpression)ModificationUtil.AddChildBefore(childAfter, (ITreeNode)param);
            } finally {
                cookie.Dispose();
            }
        }

        /// <summary>
        /// Same placement rules as SetExpression, but the parameter is already a tree node, so no
        /// ITreeNode cast is needed.
        /// </summary>
        public virtual IExpressionNode SetExpressionNode(IExpressionNode param) {
            WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
            try {
                TreeElement insertAfter = GetNextFilteredChild(null);
                if (insertAfter == null || insertAfter.type != TokenType.WITH_KEYWORD) return null;
                TreeElement childAfter = GetNextFilteredChild(insertAfter);
                if (childAfter == null) {
                    if (param == null) return null;
                    return (IExpressionNode)ModificationUtil.AddChildAfter(this, insertAfter, param);
                }
                if (CHILD_ROLE_0[childAfter.type]) {
                    if (param != null) return (IExpressionNode)ModificationUtil.ReplaceChild(childAfter, param);
                    ModificationUtil.DeleteChild(childAfter);
                    return null;
                }
                if (param == null) return null;
                return (IExpressionNode)ModificationUtil.AddChildBefore(childAfter, param);
            } finally {
                cookie.Dispose();
            }
        }

        /// <summary>
        /// Returns a fixed type label, not the statement's text.
        /// </summary>
        public override string ToString() {
            return "IWithStatement";
        }
    }
}
