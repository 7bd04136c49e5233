/*
 * Lists three outcomes: success, failure, or changes detected.
 */
namespace JetBrains.MelbeTra.Util
{
  public enum EnsureWritableResult
  {
    SUCCESS,
    FAILURE,
    CHANGES_DETECTED,
  }
}
