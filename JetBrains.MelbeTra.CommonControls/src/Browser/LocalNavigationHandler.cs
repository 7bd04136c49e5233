/*
 * Delegate type whose handlers receive a single cref string argument.
 */
namespace JetBrains.MelbeTra.CommonControls.Browser
{
  public delegate void LocalNavigationHandler(string cref);
}
