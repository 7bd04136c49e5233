/*
 * Parameterless bool-returning delegate, passed to IActionHandler.Update as nextUpdate.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public delegate bool DelegateUpdate();
}
