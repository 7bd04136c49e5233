/*
 * Declares an internal builder fed equal-run lengths and two-int changes.
 */
namespace JetBrains.MelbeTra.Util.Diff
{
  internal interface IDiffBuilder
  {
    void AddEqual(int length);
    void AddChange(int first, int second);
  }
}
