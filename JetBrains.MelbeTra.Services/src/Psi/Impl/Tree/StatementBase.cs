using System.IO;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Base class for statement nodes
  /// </summary>
  internal class StatementBase : CompositeElement
  {
    public StatementBase(short type) : base(type)
    {
    }
    /// <summary>
    /// This operation replaces this node with the parameter
    /// </summary>
    /// <param name="stmt">
    /// The new statement
    /// </param>
    public IStatement ReplaceBy(IStatement stmt)
    {
      IStatement result;
      // The lock is taken per replace and released in finally, even if ReplaceChild throws.
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        // Returns the node now in the tree, which callers should use instead of this one.
        result = (IStatement)ModifyUtil.ReplaceChild(ToTreeNode(), stmt.ToTreeNode()).ToElement();
      }
      finally
      {
        cookie.Dispose();
      }
      return result;
    }
  }
}
