/*
 * A navigation target that can compare itself with another result and show itself.
 */
namespace IDE
{
  public interface INavigationResult
  {
    bool Equals(INavigationResult otherResult);
    void Show();
  }
}
