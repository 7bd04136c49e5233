/*
 * Holds only a private constructor, so it offers no lookups and no instances.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UsingDirectiveNavigator
    {
        private UsingDirectiveNavigator()
        {
        }
    }
}
