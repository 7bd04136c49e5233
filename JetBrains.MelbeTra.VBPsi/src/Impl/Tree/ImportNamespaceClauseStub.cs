/*
 * Represents the namespace form of a VB import clause, whose only child with a role is a reference
 * name. GetChildRole marks that child with NAMESPACE_REFERENCE so the getters can find it. The two
 * setters replace, insert or delete that child inside a write lock created from IsPhysical(). The
 * setters take the same steps and differ only in the interface type they accept and return.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

// MelbeTra disable RedundantEmptyObjectCreationArgumentList
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ImportNamespaceClauseStub : VBCompositeElement, IImportNamespaceClauseNode, IImportNamespaceClause
  {
    public const short NAMESPACE_REFERENCE = 101;

    internal ImportNamespaceClauseStub() : base (ElementType.IMPORT_NAMESPACE_CLAUSE)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitImportNamespaceClause(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitImportNamespaceClauseNode(this);
    }

    /// <summary>
    /// Only a REFERENCE_NAME element gets a role; every other child gets 0 and is ignored by both
    /// getters.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.REFERENCE_NAME)
        return NAMESPACE_REFERENCE;
      return 0;
    }

    public IReferenceName ImportedNamespace { get {return (IReferenceName)FindChildByRole(NAMESPACE_REFERENCE);} }
    public IReferenceNameNode ImportedNamespaceNode { get {return (IReferenceNameNode)FindChildByRole(NAMESPACE_REFERENCE);} }
    /// <summary>
    /// Looks only at the first filtered child. If it is a reference name, it is replaced by param,
    /// or deleted when param is null. If it is some other child, param is inserted before it. If
    /// there are no filtered children, param is added to this node. The return value is the
    /// inserted or replacing node, and null after a deletion. A null param with no existing
    /// reference name changes nothing.
    /// </summary>
    public virtual IReferenceName SetImportedNamespace(IReferenceName param) {
      WriteLockCookie writeLock = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null) {
          if (firstChild.type == ElementType.REFERENCE_NAME) {
            if (param != null) {
              // ReplaceChild's result is returned rather than param, so callers should use the
              // returned node.
              anchor = result =
                (TreeElement)ModificationUtil.ReplaceChild(firstChild, (ITreeNode)param);
            }
            else {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            if (param == null) {
              return null;
            }
            result = (TreeElement)ModificationUtil.AddChildBefore(firstChild, (ITreeNode)param);
            anchor = firstChild;
          }
        }
        else {
          if (param == null) {
            return null;
          }
          // No filtered children exist, so param is added through AddChildAfter with anchor still
          // null.
          result = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        return (IReferenceName)result;
      }
      finally {
        // Disposing in finally releases the lock on every path, including the early null returns
        // and any exception thrown by ModificationUtil.
        writeLock.Dispose();
      }
    }

    /// <summary>
    /// Uses the same steps as SetImportedNamespace, for the node-typed interface. Here param is
    /// already a tree node and needs no cast to ITreeNode.
    /// </summary>
    public virtual IReferenceNameNode SetImportedNamespaceNode(IReferenceNameNode param) {
      WriteLockCookie writeLock = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null) {
          if (firstChild.type == ElementType.REFERENCE_NAME) {
            if (param != null) {
              anchor = result =
                (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
            }
            else {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            if (param == null) {
              return null;
            }
            result = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
        }
        else {
          if (param == null) {
            return null;
          }
          result = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
        }
        return (IReferenceNameNode)result;
      }
      finally {
        writeLock.Dispose();
      }
    }

    public override String ToString()
    {
      return "IImportNamespaceClause";
    }
  }
}
