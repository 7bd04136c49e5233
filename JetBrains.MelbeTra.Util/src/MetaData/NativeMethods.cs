/*
 * Tests HRESULTs by sign: any negative value fails, so S_FALSE, which is 1, counts as succeeded.
 */
namespace JetBrains.MelbeTra.Util.MetaData
{
  public class NativeMethods
  {
    public static bool Succeeded( int hr)
    {
      return hr >= 0 ;
    }

    public static bool Failed(int hr)
    {
      return hr < 0 ;
    }
  }

}
