/*
 * Declares an empty Main entry point; running it does nothing.
 */
namespace DupCodeSearch
{
  public class TEMP
  {
    public static void Main(string[] args)
    {
    }
  }
}
