/*
 * Names the activity ids whose usage is counted to decide when feature tips fall due.
 */
namespace JetBrains.MelbeTra.Tips {
  public class ActivityId {
    public const string ANY              = "any";
    public const string EDITING          = "editing";
    public const string CSHARP_VIEWING   = "c#";
    public const string CSHARP_EDITING   = "c# editing";
  }
}
