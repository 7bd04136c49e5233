using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Utils
{
  /// <summary>
  /// Hands a long task's many small steps on to another indicator in steps of at least a hundredth of the work.
  /// </summary>
  public class GreateProgressIndicator : IProgressIndicator
  {
    private readonly IProgressIndicator myIndicator;
    private double myStep;
    private double myPending;

    public GreateProgressIndicator(IProgressIndicator indicator)
    {
      myIndicator = indicator;
    }

    public void Start(int totalWorkUnits)
    {
      myStep = totalWorkUnits / 100.0;
      myPending = 0;
      myIndicator.Start(totalWorkUnits);
    }

    public void Start()
    {
      myStep = 0;
      myIndicator.Start();
    }

    public void Advance(double units)
    {
      myPending += units;
      if (myPending >= myStep)
      {
        myIndicator.Advance(myPending);
        myPending = 0;
      }
    }

    public void Stop()
    {
      if (myPending > 0)
        myIndicator.Advance(myPending);
      myPending = 0;
      myIndicator.Stop();
    }

    public string CurrentItemText
    {
      set { myIndicator.CurrentItemText = value; }
    }

    public bool IsCanceled
    {
      get { return myIndicator.IsCanceled; }
    }
  }
}
