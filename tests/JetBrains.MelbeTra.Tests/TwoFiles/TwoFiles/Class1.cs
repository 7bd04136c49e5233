/*
 * Doubles a value by passing it twice to Class2.Add, so 3 gives 6.
 */
namespace TwoFiles
{
  public class Class1
  {
    public int Twice(int value)
    {
      return new Class2().Add(value, value);
    }
  }
}
