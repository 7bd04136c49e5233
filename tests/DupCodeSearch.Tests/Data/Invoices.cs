using System;

namespace Sample
{
  public class Invoices
  {
    public static int Count;

    public static string Print(string title, int columns)
    {
      Count++;
      // the same steps as Orders.Describe, with other names
      int size = title.Length;
      int surface = columns * size; // cells
      string label = title.ToUpper();
      label = label + surface;
      Console.WriteLine(label);
      return label.Trim();
    }
  }
}
