namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// A view of occurences (usages) that the next/previous occurence commands walk.
  /// </summary>
  public interface INavigateOccurenceProvider
  {
    bool PreviousExists { get; }
    bool NextExists { get; }
    void MoveToNextOccurence();
    void MoveToPreviousOccurence();
  }
}
