/*
 * Internal error for a malformed syntax tree. It carries a TreeContext that either starts empty,
 * has the offending node stored in it, or is replaced by a supplied context, depending on the
 * constructor used.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  public class BadTreeStructureException : InternalErrorException {
    TreeContext errorContext = new TreeContext();

    public BadTreeStructureException(string details)
      : base(details) {
    }

    public BadTreeStructureException(string details, ITreeNode node)
      : base(details) {
      errorContext.node = node;
    }

    public BadTreeStructureException(string details, TreeContext context)
      : base(details) {
      errorContext = context;
    }
  }
}
