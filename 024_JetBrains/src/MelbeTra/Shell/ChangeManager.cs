using System.Collections;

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
}
