/*
 * Adds visit methods for preprocessor directives and doc comment blocks; unless overridden, both
 * fall back to VisitNode. Calling it through base skips any override of VisitNode in a subclass.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Parsing;

namespace JetBrains.MelbeTra.Psi
{
  public abstract class TreeNodeVisitor : _TreeNodeVisitor
  {
    public virtual void VisitPreprocessorDirectiveNode(IPreprocessorDirectiveNode preprocessorDirective)
    {
      base.VisitNode(preprocessorDirective);
    }
    public virtual void VisitDocCommentBlockNode(IDocCommentBlockNode xmlDoc)
    {
      base.VisitNode(xmlDoc);
    }
  }
}
