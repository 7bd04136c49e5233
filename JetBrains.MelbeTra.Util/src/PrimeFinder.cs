namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Picks prime table sizes for hash tables.
  /// </summary>
  public static class PrimeFinder
  {
    /// <summary>
    /// The smallest prime not less than the number (2 for anything below 2).
    /// </summary>
    public static int NextPrime(int number)
    {
      if (number <= 2)
        return 2;
      if (number % 2 == 0)
        number++;
      while (!IsPrime(number))
        number += 2;
      return number;
    }

    private static bool IsPrime(int number)
    {
      for (int divisor = 3; (long) divisor * divisor <= number; divisor += 2)
      {
        if (number % divisor == 0)
          return false;
      }
      return true;
    }
  }
}
