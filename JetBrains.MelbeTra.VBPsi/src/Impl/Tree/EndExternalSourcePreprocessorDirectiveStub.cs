namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    /// <summary>
    /// Stub for end external source preprocessor directive. If the preprocessor's directive keyword is "End" and the next keyword is "ExternalSource", the directive is treated as an end external source preprocessor directive. In this case the directive must have the following form: "# End ExternalSource".  The "#" stands for "#" (sharp), the "End" stands for "End" (any further case insensetive version of these characters or Unicode versions of them are also recognized), the "ExternalSource" stands for any case insensitive version of "ExternalSource" or Unicode versions of these characters ("#" sharp, "End" and "ExternalSource"). No characters are allowed between them. The directive must be the only directive on the logical line.           
    /// <dl>
    /// <dt>Definition:</dt>
    /// <dd>
    /// <code>EndExternalSourcePreprocessorDirective::=SHARP 'End' 'ExternalSource';</code>
    /// </dd>
    /// </dl>
    /// </summary>
    /// <seealso cref="IEndExternalSourcePreprocessorDirective"/>
    internal class EndExternalSourcePreprocessorDirectiveStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBPreprocessorElementBase, IEndExternalSourcePreprocessorDirectiveNode
    {
        /// <summary>
        /// Role numbers 101 to 103 only need to be distinct within this node.
        /// </summary>
        public const short SHARP = (short)101;
        
        public const short END_KEYWORD = (short)102;
        
        public const short EXTERNALSOURCE = (short)103;
        
        internal EndExternalSourcePreprocessorDirectiveStub() : 
                base(ElementType.END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE)
        {
        }
        
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitEndExternalSourcePreprocessorDirectiveNode(this);
        }
        
        /// <summary>
        /// Every identifier child gets the EXTERNALSOURCE role; the text is never checked, so any
        /// identifier after End is taken as the ExternalSource word.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.END_KEYWORD)
            {
                return END_KEYWORD;
            }
            
            if (child.type == TokenType.IDENTIFIER)
            {
                return EXTERNALSOURCE;
            }
            
            if (child.type == TokenType.SHARP)
            {
                return SHARP;
            }
            return 0;
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IEndExternalSourcePreprocessorDirectiveNode.
        /// </summary>
        /// <seealso cref="this.END_KEYWORD">this.END_KEYWORD</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode EndKeyword
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(END_KEYWORD)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IEndExternalSourcePreprocessorDirectiveNode.
        /// </summary>
        /// <seealso cref="this.EXTERNALSOURCE">this.EXTERNALSOURCE</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode ExternalSourceWord
        {
            get
            {
                // Finds the first identifier child, whatever its text.
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(EXTERNALSOURCE)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IEndExternalSourcePreprocessorDirectiveNode.
        /// </summary>
        /// <seealso cref="this.SHARP">this.SHARP</seealso>
        public JetBrains.MelbeTra.Psi.ITokenNode Sharp
        {
            get
            {
                return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(SHARP)));
            }
        }
        
        /// <summary>
        /// Returns string representation as in Reflector.           
        /// </summary>
        public override string ToString()
        {
            return "IEndExternalSourcePreprocessorDirective";
        }
    }
}
