/*
 * Sums two integers; Class1.Twice calls it with one value twice to double it.
 */
namespace TwoFiles
{
  public class Class2
  {
    public int Add(int a, int b)
    {
      return a + b;
    }
  }
}
