/*
 * Declares three void callback signatures: one takes a FileChangeManagerAdapter, one takes an
 * OffsetAfterChange, and one takes a code string.
 */
namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
  public delegate void NeedWaitChanges(FileChangeManagerAdapter adapter);

  public delegate void NeedWaitUpdated(OffsetAfterChange change);

  public delegate void SaveChanges(string code);
}
