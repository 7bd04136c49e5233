/*
 * Hands out increasing integers from a static counter, starting at zero.
 */
namespace JetBrains.MelbeTra.Shell
{
  public static class TimeStamp
  {
    private static int ourCurrentValue;

    public static int NextValue
    {
      get { return ourCurrentValue++; }
    }
  }
}
