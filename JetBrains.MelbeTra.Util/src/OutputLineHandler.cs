namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Receives one line a process wrote, without its line break (see <see cref="ProcessRunner"/>).
  /// </summary>
  public delegate void OutputLineHandler(string line);
}
