/*
 * Each method computes width times (width + 1), takes the two apart, prints the result and returns
 * it. Renamed follows First under other names and comments; Swapped reverses the subtraction.
 */
using System;

namespace Sample
{
  public class Locals
  {
    public static int First(int width)
    {
      int length = width + 1;
      int area = width * length;
      area = area - length;
      Console.WriteLine(area);
      return area;
    }

    public static int Renamed(int width)
    {
      int size = width + 1; // the same as length
      int surface = width * /* rows */ size;
      /* one less row */
      surface = surface - size;
      Console.WriteLine(surface);
      return surface;
    }

    public static int Swapped(int width)
    {
      int length = width + 1;
      int area = width * length;
      // For width 2: length 3, area 6, result 3 - 6 = -3, where First gives 6 - 3 = 3.
      area = length - area;
      Console.WriteLine(area);
      return area;
    }
  }
}
