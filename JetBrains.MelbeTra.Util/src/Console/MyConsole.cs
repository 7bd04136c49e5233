namespace JetBrains.MelbeTra.Util.Console
{
  /// <summary>
  /// The text console a command-line progress display redraws itself on.
  /// </summary>
  public static class MyConsole
  {
    /// <summary>
    /// Starts from the normal colours (<see cref="ConsoleColor.Normal"/>).
    /// </summary>
    public static void Initialize()
    {
      System.Console.ResetColor();
    }

    /// <summary>
    /// Clears the screen for the next redraw. Output that goes to a file or pipe has no screen, so
    /// it is left as it is.
    /// </summary>
    public static void Clear()
    {
      if (!System.Console.IsOutputRedirected)
        System.Console.Clear();
    }
  }
}
