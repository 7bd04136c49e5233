using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
    /// <summary>
    ///     <p>Internal concrete implementation of IDocCommentSyntaxError.</p>
    /// </summary>
    internal class DocCommentSyntaxError : IDocCommentError
    {
        /// <summary>
        /// Kept relative to the doc comment's contents, not to the file.
        /// </summary>
        private TextRange myRange;


        /// <summary>
        ///     <p>Default constructor.</p>
        /// </summary>
        public DocCommentSyntaxError(TextRange range)
        {
            myRange = range;
        }


        /// <summary>
        ///     <p>Get the type of this doc comment error.</p>
        /// </summary>
        /// <value>This doc comment error's type.</value>
        /// <returns>This doc comment error's type.</returns>
        public DocCommentErrorType Type
        {
            get { return DocCommentErrorType.SYNTAX; }
        }

        /// <summary>
        ///     <p>Get the text range of this doc comment error relative to the contents of the
        ///     containing doc comment.</p>
        /// </summary>
        /// <value>This doc comment error's local text range.</value>
        /// <returns>This doc comment error's local text range.</returns>
        public TextRange LocalRange
        {
            get { return myRange; }
            // Settable so that the range can be moved when the comment text shifts.
            set { myRange = value; }
        }
    }
}
