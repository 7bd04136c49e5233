/*
 * Declares one callback, Clicked, for objects that react to a click.
 */
namespace MelbeTra
{
  internal interface IClickable
  {
    void Clicked();
  }
}
