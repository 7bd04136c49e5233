/*
 * Represents a VB expression made of a single built-in type keyword such as Integer or String.
 * GetChildRole gives each of sixteen keyword token types the TYPE_NAME role, and the TypeName
 * property finds the keyword child through that role. The two Accept overloads pass the node to
 * the matching visitor method.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// The node gets its element type from the base constructor, and it is exposed both as a tree
    /// node and as a public expression interface.
    /// </summary>
    internal class BuiltInTypeNameExpressionStub : VBExpressionBase, IBuiltInTypeNameExpressionNode, IBuiltInTypeNameExpression
    {

        // MelbeTra disable InconsistentNaming
        new public const short TYPE_NAME = 101;

        // MelbeTra restore InconsistentNaming

        internal BuiltInTypeNameExpressionStub() : base(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)
        {
        }


        /// <summary>
        /// Passes the node to visitors that work on the public expression interface.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitBuiltInTypeNameExpression(this);
        }

        /// <summary>
        /// Passes the node to visitors that walk the raw tree through the node interface.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitBuiltInTypeNameExpressionNode(this);
        }

        /// <summary>
        /// Every keyword listed here maps to the same role, so TypeName finds the child whichever
        /// built-in type is written. For example, a child whose type is TokenType.DATE_KEYWORD gets
        /// role 101.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.OBJECT_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.CHAR_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.ULNG_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.DECIMAL_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.BOOLEAN_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.SINGLE_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.SHORT_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.USHORT_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.DATE_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.INTEGER_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.STRING_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.BYTE_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.SBYTE_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.LONG_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.UINT_KEYWORD)
            {
                return TYPE_NAME;
            }
            if (child.type == TokenType.DOUBLE_KEYWORD)
            {
                return TYPE_NAME;
            }
            // Any other child, for example whitespace, gets 0, so no role lookup on this node will
            // return it.
            return 0;
        }

        #region IBuiltInTypeNameExpressionNode Implementation

        public ITokenNode TypeName
        {
            // The cast to ITokenNode relies on GetChildRole giving TYPE_NAME only to keyword
            // tokens.
            get { return (ITokenNode)FindChildByRole(TYPE_NAME); }
        }

        #endregion

        public override string ToString()
        {
            // Returns a fixed label rather than the source text, so the debugger view names the
            // node kind only.
            return "IBuiltInTypeNameExpression";
        }
    }
}
