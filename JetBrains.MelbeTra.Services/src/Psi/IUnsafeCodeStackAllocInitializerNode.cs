/*
 * Syntax-node view of a stackalloc initializer, giving its keyword, its bracket tokens and the
 * element type usage; only the type usage has a setter here.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUnsafeCodeStackAllocInitializerNode : IVariableInitializerNode, ITreeNode  {
    ITokenNode LBracket { get; }
    ITokenNode RBracket { get; }
    ITokenNode StackallocKeyword { get; }
    ITypeUsageNode TypeUsage { get; }
    ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
  }
}
