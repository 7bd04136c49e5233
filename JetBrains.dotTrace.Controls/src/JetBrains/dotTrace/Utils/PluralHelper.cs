/*
 * Formats a count of calls, singular only for exactly one; zero takes the plural.
 */
namespace JetBrains.dotTrace.Utils
{
  public class PluralHelper
  {
    private PluralHelper()
    {
    }

    /// <summary>
    /// "1 call", "2 calls".
    /// </summary>
    public static string Calls(long calls)
    {
      return calls == 1 ? "1 call" : calls + " calls";
    }
  }
}
