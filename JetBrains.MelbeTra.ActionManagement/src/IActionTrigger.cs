/*
 * Internal view of an item that may be a separator, with settable visibility.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  interface IActionTrigger
  {
    bool IsSeparator { get; }
    bool Visible { get; set; }
  }
}
