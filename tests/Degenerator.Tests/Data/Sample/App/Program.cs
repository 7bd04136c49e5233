/*
 * Exercises C# 2.0 features: generic collections, anonymous methods passed as Transform, one
 * reading an instance field and one changing a captured local. It prints the results, and its exit
 * code reports whether two computed values agree.
 */
using System;
using System.Collections.Generic;
using Sample.Core;

namespace Sample.App
{
  public delegate int Transform(int value);

  public class Program
  {
    private int myOffset = 1;

    static int Apply(Transform transform, int value)
    {
      return transform(value);
    }

    int Shift(int value)
    {
      // The anonymous method reads myOffset, so Shift(1) gives 1 + 1 = 2.
      return Apply(delegate(int x) { return x + myOffset; }, value);
    }

    public static int Main(string[] args)
    {
      Stack<int> stack = new Stack<int>();
      stack.Push(Apply(delegate(int x) { return x * 2; }, 21));
      int top = stack.Pop();
      List<string> names = new List<string>();
      names.Add("answer ");
      string[] all = names.ToArray();
      Inventory inventory = new Inventory();
      inventory.Add("apples", 40);
      List<int> counts = inventory.Counts();
      // Since Shift(1) is 2, apples equals top (42) only when counts[0] is 40.
      int apples = counts[0] + new Program().Shift(1);
      Console.WriteLine(all[0] + top + " " + apples + " " + inventory.CountOf("apples"));
      int calls = 0;
      EventHandler counted = delegate(object sender, EventArgs e) { calls++; };
      counted(null, null);
      Dictionary<string, int> map = new Dictionary<string, int>();
      map["calls"] = calls;
      foreach (KeyValuePair<string, int> pair in map)
        Console.WriteLine(pair.Key + " " + pair.Value);
      // Exit code 0 means top and apples agree; any other result gives 1.
      return top == apples ? 0 : 1;
    }
  }
}
