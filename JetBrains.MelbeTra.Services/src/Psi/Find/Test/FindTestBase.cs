/*
 * Shared helpers for the finder tests. They read the expectation comment that follows a tree node
 * and name a declared element the way those comments spell it.
 */
using EnvDTE;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Caches;

using JetBrains.MelbeTra.ProjectModel.Test;

namespace JetBrains.MelbeTra.Psi.Find.Test {
  [TestFixture]
  public abstract class FindTestBase : BaseTestWithSingleProject {
    /// <summary>
    /// Follows LastChild down to the node's last leaf. If that leaf is a token and the next token
    /// is a comment, returns that comment, and otherwise returns null, as it does for null input.
    /// </summary>
    static protected ICommentNode NextComment(ITreeNode element) {
      if (element == null) {
        return null;
      }

      ITreeNode last = element;
      while (last.LastChild != null) {
        last = last.LastChild;
      }

      ITokenNode token = last as ITokenNode;
      if (token == null) {
        return null;
      }        

      ICommentNode nextComment = token.GetNextToken() as ICommentNode;
      return nextComment;
    }

    /// <summary>
    /// Starts from the short name, which a type replaces with its qualified name. A type member is
    /// prefixed with its containing type and ::, e.g. N.C::M.
    /// </summary>
    static protected string LongName(IDeclaredElement declaredElement) {
      string result = declaredElement.ShortName;
      if (declaredElement is ITypeElement) {
        result = ((ITypeElement) declaredElement).QualifiedName;
      }
      ITypeElement containingType = declaredElement.GetContainingType();
      if (containingType != null && declaredElement is ITypeMember) {
        result = containingType.QualifiedName + "::" + result;
      }

      return result;
    }
  }
}
