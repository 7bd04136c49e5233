/*
 * Represents a parenthesised VB parameter list made of an opening parenthesis, parameter
 * declarations separated by commas, and a closing parenthesis. GetChildRole gives each of these
 * child kinds its own role, and the properties collect children by role, returning arrays for the
 * repeating commas and declarations.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class ParameterListStub : VBCompositeElement, IParameterListNode
    {
      public virtual IParameterDeclarationNode AddParameterDeclarationAfter(IParameterDeclarationNode param, IParameterDeclarationNode anchor) {
        throw new System.NotImplementedException("AddParameterDeclarationAfter");
      }

      public virtual IParameterDeclarationNode AddParameterDeclarationBefore(IParameterDeclarationNode param, IParameterDeclarationNode anchor) {
        throw new System.NotImplementedException("AddParameterDeclarationBefore");
      }

      public virtual void RemoveParameterDeclaration(IParameterDeclarationNode param) {
        throw new System.NotImplementedException("RemoveParameterDeclaration");
      }


        // MelbeTra disable InconsistentNaming
        public new const short VB_LPARENTH = 7;

        public new const short PARAMETER_DECL = 102;

        public new const short VB_COMMA = 5;

        public new const short VB_RPARENTH = 8;
        // MelbeTra restore InconsistentNaming

        internal ParameterListStub() : base(ElementType.PARAMETER_LIST)
        {
        }

        /// <summary>
        /// Only the tree-node visitor overload is overridden in this class.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitParameterListNode(this);
        }

        /// <summary>
        /// Each token kind gets a separate role, so LPar and RPar never return the wrong
        /// parenthesis.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.RPARENTH)
            {
                return VB_RPARENTH;
            }
            if (child.type == TokenType.COMMA)
            {
                return VB_COMMA;
            }
            if (child.type == TokenType.LPARENTH)
            {
                return VB_LPARENTH;
            }
            if (child.type == ElementType.PARAMETER_DECLARATION)
            {
                return PARAMETER_DECL;
            }

            // Other children, such as whitespace, get 0 and are left out of every property below.
            return 0;
        }


        /// <summary>
        /// Collects every separator in the list, not just the first one.
        /// </summary>
        public ITokenNode[] Comma
        {
            get { return (ITokenNode[])FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode); }
        }

        public ITokenNode LPar
        {
            get { return (ITokenNode) FindChildByRole(VB_LPARENTH); }
        }

        /// <summary>
        /// Returns the declarations in a typed array built from every child with the PARAMETER_DECL
        /// role.
        /// </summary>
        public IParameterDeclarationNode[] ParameterDeclarations
        {
            get
            {
                return (IParameterDeclarationNode[])FindChildrenByRole(PARAMETER_DECL, EmptyArrays.EMPTY_IParameterDeclarationNode);
            }
        }

        /// <summary>
        /// Finds the closing parenthesis by its own role, kept apart from LPar's role.
        /// </summary>
        public ITokenNode RPar
        {
            get { return (ITokenNode)FindChildByRole(VB_RPARENTH); }
        }

        public override string ToString()
        {
            // Returns a fixed label naming the node kind, not its text.
            return "IParameterList";
        }
    }
}
