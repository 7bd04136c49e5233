/*
 * Gives documentation comments their own node type, otherwise behaving exactly like Comment.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree{
  internal class DocComment : Comment, IDocCommentNode {
    public DocComment(short type, char[] buffer, int startOffset, int endOffset)
      : base(type, buffer, startOffset, endOffset) {
  }
  
  }
}
