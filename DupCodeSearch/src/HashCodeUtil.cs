/*
 * Hashes a fragment with a new calculator, so no state is shared between calls.
 */
namespace DupCodeSearch
{
  public class HashCodeUtil
  {
    public static int CalcHashCode(CodeFragment fragment)
    {
      HashCodeCalculator calculator = new HashCodeCalculator();
      calculator.Initialize(fragment);
      return calculator.HashCode;
    }
  }
}
