/*
 * Prints and returns the upper-cased name followed by width times the name's length, trimmed.
 */
using System;

namespace Sample
{
  public class Orders
  {
    public static string Describe(string name, int width)
    {
      int length = name.Length;
      int area = width * length;
      string text = name.ToUpper();
      text = text + area;
      Console.WriteLine(text);
      return text.Trim();
    }
  }
}
