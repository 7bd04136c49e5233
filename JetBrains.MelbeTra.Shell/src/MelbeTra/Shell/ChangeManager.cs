using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// Interface collection changes that can be performed to apply to AST
  /// </summary>
  public interface IChangeUnit: System.IComparable
  {
    string PresentableName { get; }
    /// <summary>
    /// A work amount, presumably matched against the units passed to IProgressIndicator.Start.
    /// </summary>
    int TotalWork { get; }
  }

  /// <summary>
  /// Provider that could collect changes
  /// </summary>
  public interface IChangeProvider
  {
    /// <summary>
    /// Takes the map of changes that other providers have already made, so a provider can build on
    /// what its dependencies produced.
    /// </summary>
    IChange Execute(IChangeMap changeMap);
  }

  public interface IChangeMap
  {
    IEnumerator GetProviderEnumerator();
    IChange GetChange(IChangeProvider changeProvider);
  }
  /// <summary>
  /// What a provider changed; the change manager hands it on to the providers that depend on it.
  /// </summary>
  public interface IChange
  {
  }

  /// <summary>
  /// Keeps the change providers and the dependencies between them (ChangeManagerImpl).
  /// </summary>
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public abstract class ChangeManager : IShellComponent
  {
    public static ChangeManager Instance
    {
      get { return (ChangeManager) Shell.Instance.GetComponent(typeof (ChangeManager)); }
    }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }

    public abstract void RegisterChangeProvider(IChangeProvider changeProvider);
    public abstract void UnregisterChangeProvider(IChangeProvider changeProvider);
    public abstract void AddDependency(IChangeProvider provider, IChangeProvider dependsUpon);
    public abstract void RemoveDependency(IChangeProvider provider, IChangeProvider dependsUpon);
    public abstract void OnProviderChanged(IChangeProvider changeProvider, IChange changeDeltas, ITaskExecutor executor);
    public abstract bool IsInChange { get; }
    public abstract void ExecuteAfterChange(Action action);
    public abstract void Dump(TextWriter to);
    public abstract event ChangedEventHandler Changed;
  }
}
