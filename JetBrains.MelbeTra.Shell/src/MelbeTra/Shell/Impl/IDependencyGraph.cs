namespace JetBrains.MelbeTra.Shell.Impl
{
  internal interface IDependencyGraph
  {
    /// <summary>
    /// Dependents and dependencies are two directions of the same graph edges.
    /// </summary>
    IChangeProvider[] GetDependentNodes(IChangeProvider provider);
    IChangeProvider[] GetDependsUponNodes(IChangeProvider provider);
  }
}
