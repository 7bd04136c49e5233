namespace JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve
{
  /// <summary>
  /// Marks a declaration whose name the resolve of its language finds in the tree.
  /// </summary>
  public interface IResolveDeclaration : IDeclaration
  {
  }
}
