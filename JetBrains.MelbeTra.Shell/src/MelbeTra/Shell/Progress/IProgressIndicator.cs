namespace JetBrains.MelbeTra.Shell.Progress
{
  public interface IProgressIndicator : JetBrains.MelbeTra.Progress.IProgressIndicator
  {
    /// <summary>
    /// The overload without a count starts progress with no known total.
    /// </summary>
    void Start(int totalWorkUnits);
    void Start();
    void Advance(double units);
    void Stop();

    string CurrentItemText { set; }

    bool IsCanceled { get; }
  }
}
