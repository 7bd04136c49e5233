/*
 * Types shared by the diff code: an index comparer, side and fragment kinds, and a builder that
 * receives runs of equal items and changes.
 */
namespace JetBrains.MelbeTra.Vcs.Diff.Impl
{
  public delegate bool DiffComparer(int x, int y);
  
  public enum DiffSide
  {
    OLD,
    NEW
  }

  public enum DiffFragmentType
  {
    EQUAL,
    ADDED,
    DELETED,
    MODIFIED
  }

  public interface IDiffBuilder
  {
    void AddEqual(int length);
    
    void AddChange(int first, int second);
  }
}
