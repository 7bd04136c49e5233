
/*
 * Declares only a private constructor, so the class cannot be instantiated and offers no lookups.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class LabelReferenceElementNavigator
	{
		private LabelReferenceElementNavigator()
		{
		}
	}
}
