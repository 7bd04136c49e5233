namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    /// <summary>
    /// Represents an arbitrary alias clause. <dl><dt><b>Definition:</b></dt><dd><code>
    /// <pre>// Alias clause         <br/>// AliasClause ::= 'Alias' 'StringLiteral' ;         <br/></pre>
    /// </code></dd></dl>
    /// </summary>
    /// <remarks>
    /// Element type : <see cref="ElementType"/>
    /// <br/>
    /// Syntax: 
    /// <br/>
    /// 	<see cref="IAliasClause">IAliasClause</see>::=     'Alias''StringLiteral';
    /// 
    /// <para> Representation: AliasKeyword -> AliasName <br/>
    /// <img src="RepresentationOfAliasClause_9alnj9_24.png"/>
    /// 
    /// </para>
    /// </remarks>
    /// <seealso cref="IAliasClause"/>
    /// <seealso cref="IAliasClauseNode"/>
    internal class AliasClauseStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBCompositeElement, IAliasClauseNode
    {
        /// <summary>
        /// Index of <c>'Alias'</c> keyword token node, with or without surrounding whitespace according to 'parse and format settings'. Role value: <see cref="TokenType.ALIAS_KEYWORD"/>.
        /// 
        /// </summary>
        /// <seealso cref="AliasKeyword"/>
        /// <seealso cref="AliasClauseStub.GetChildRole"/>
        public const short ALIAS_KEWORD = (short)101;
        
        /// <summary>
        /// Index of <c>'StringLiteral'</c> token node, with or without surrounding whitespace according to 'parse and format settings'. Role value: <see cref="TokenType.STRING_LITERAL"/>.
        /// 
        /// </summary>
        /// <seealso cref="AliasName"/>
        /// <seealso cref="AliasClauseStub.GetChildRole"/>
        public const short STRING = (short)102;
        
        /// <summary>
        /// The constructor.
        /// 
        /// </summary>
        internal AliasClauseStub() : 
                base(ElementType.ALIAS_CLAUSE)
        {
        }
        
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitAliasClauseNode(this);
        }
        
        /// <summary>
        /// Returns child role, or 0, if unsuccessful.
        /// 
        /// </summary>
        /// <param name="child">Whose role will be obtained.</param>
        /// <returns>Child role that is valid for AliasClause.</returns>
        /// <see cref="this.ALIAS_KEWORD">this.ALIAS_KEWORD</see>
        /// <see cref="this.STRING">this.STRING</see>
        public override short GetChildRole(TreeElement child)
        {
            // The two checks do not overlap, so their order does not matter; any other child,
            // whitespace included, gets role 0.
            if (child.type == TokenType.ALIAS_KEYWORD)
            {
                return ALIAS_KEWORD;
            }
            
            if (child.type == TokenType.STRING_LITERAL)
            {
                return STRING;
            }
            // A clause without a string literal leaves AliasName null.
            return 0;
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IAliasClauseNode.
        /// </summary>
        /// <seealso cref="this.ALIAS_KEWORD">this.ALIAS_KEWORD</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode AliasKeyword
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(ALIAS_KEWORD)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IAliasClauseNode.
        /// </summary>
        /// <seealso cref="this.STRING">this.STRING</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode AliasName
        {
            get
            {
                // Returns the literal token itself, with its quotes; nothing here unquotes the
                // text.
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(STRING)));
            }
        }
        
        /// <summary>
        /// Returns string representation as in Reflector.           
        /// </summary>
        public override string ToString()
        {
            return "IAliasClause";
        }
    }
}
