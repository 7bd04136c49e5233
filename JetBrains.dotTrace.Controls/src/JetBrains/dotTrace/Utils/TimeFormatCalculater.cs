namespace JetBrains.dotTrace.Utils
{
  /// <summary>
  /// The number format of the milliseconds of a view, chosen from the time of its root (in seconds) so that the
  /// root shows at least three digits: 12345 ms as "12345", 12.3 ms as "12.3", 0.123 ms as "0.123".
  /// </summary>
  public class TimeFormatCalculater
  {
    private TimeFormatCalculater()
    {
    }

    public static string CalculateTimeFormat(float timeInRoot)
    {
      double ms = 1000.0 * timeInRoot;
      if (ms >= 100)
        return "0";
      if (ms >= 10)
        return "0.0";
      if (ms >= 1)
        return "0.00";
      return "0.000";
    }
  }
}
