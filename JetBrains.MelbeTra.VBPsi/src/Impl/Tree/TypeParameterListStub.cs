namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    /// <summary>
    /// This node is a list node. See: 1)<see cref="IElementFactory.CreateTypeParameterList"/>            
    /// 2)<see cref="ITypeParameterList"/>             
    /// <br>
    /// <b>Definition</b> <code>// Variable type parameters list         
    /// <br>
    /// TypeParameterList ::= LPAR 'OF' TypeParameter {COMMA TypeParameter} RPAR ;         
    /// </code>
    /// </br>
    /// </br>
    /// </summary>
    internal class TypeParameterListStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBCompositeElement, ITypeParameterListNode
    {
      public virtual ITypeParameterDeclarationNode AddTypeParameterDeclarationAfter(ITypeParameterDeclarationNode param, ITypeParameterDeclarationNode anchor) {
        throw new System.NotImplementedException("AddTypeParameterDeclarationAfter");
      }

      public virtual ITypeParameterDeclarationNode AddTypeParameterDeclarationBefore(ITypeParameterDeclarationNode param, ITypeParameterDeclarationNode anchor) {
        throw new System.NotImplementedException("AddTypeParameterDeclarationBefore");
      }

      public virtual void RemoveTypeParameterDeclaration(ITypeParameterDeclarationNode param) {
        throw new System.NotImplementedException("RemoveTypeParameterDeclaration");
      }


        /// <summary>
        /// Role values are local to this node type: 7 and 20 match those in GetTypeExpressionStub,
        /// but 103 is also EXTERNALSOURCE in another node.
        /// </summary>
        public const short VB_LPARENTH = (short)7;
        
        public const short VB_KEYWORD = (short)20;
        
        public const short TYPE_PARAMETER = (short)103;
        
        public const short VB_COMMA = (short)5;
        
        public const short VB_RPARENTH = (short)8;
        
        internal TypeParameterListStub() : 
                base(ElementType.TYPE_PARAMETER_LIST)
        {
        }
        
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitTypeParameterListNode(this);
        }
        
        /// <summary>
        /// Any child type not listed here, whitespace included, gets role 0 and is invisible to
        /// every accessor.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.RPARENTH)
            {
                return VB_RPARENTH;
            }
            
            if (child.type == TokenType.OF_KEYWORD)
            {
                return VB_KEYWORD;
            }
            
            if (child.type == TokenType.COMMA)
            {
                return VB_COMMA;
            }
            
            if (child.type == ElementType.TYPE_PARAMETER_DECLARATION)
            {
                return TYPE_PARAMETER;
            }
            
            if (child.type == TokenType.LPARENTH)
            {
                return VB_LPARENTH;
            }
            return 0;
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, ITypeParameterListNode.
        /// </summary>
        /// <seealso cref="this.VB_COMMA">this.VB_COMMA</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode[] Comma
        {
            get
            {
                // Returns all commas in document order; when there are none, the empty array
                // passed in is returned, never null.
                return ((JetBrains.MelbeTra.Psi.ITokenNode[])(this.FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, ITypeParameterListNode.
        /// </summary>
        /// <seealso cref="this.VB_LPARENTH">this.VB_LPARENTH</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode LPar
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(VB_LPARENTH)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, ITypeParameterListNode.
        /// </summary>
        /// <seealso cref="this.VB_KEYWORD">this.VB_KEYWORD</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode OfKeyword
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(VB_KEYWORD)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, ITypeParameterListNode.
        /// </summary>
        /// <seealso cref="this.VB_RPARENTH">this.VB_RPARENTH</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode RPar
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(VB_RPARENTH)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, ITypeParameterListNode.
        /// </summary>
        /// <seealso cref="this.TYPE_PARAMETER">this.TYPE_PARAMETER</seealso>
        public ITypeParameterDeclarationNode[] TypeParameterDeclarations
        {
            get
            {
                // In document order; a list with one parameter has no commas, so there is always
                // one declaration more than there are commas in a complete list.
                return ((ITypeParameterDeclarationNode[])(this.FindChildrenByRole(TYPE_PARAMETER, EmptyArrays.EMPTY_ITypeParameterDeclarationNode)));
            }
        }
        
        /// <summary>
        /// Returns string representation as in Reflector.           
        /// </summary>
        public override string ToString()
        {
            return "ITypeParameterList";
        }
    }
}
