/*
 * Tells apart the two C# literal forms: regular and @-prefixed verbatim.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  public enum StringType
  {
    REGULAR,
    VERBATIM
  }
}
