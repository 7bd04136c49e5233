/*
 * Declares a delegate comparing two int arguments, returning a bool.
 */
namespace JetBrains.MelbeTra.Util.Diff
{
  public delegate bool DiffComparer(int x, int y);
}
