using Psi.Impl.XmlTreeNode;
using Psi.Common;

namespace Psi
{
	/// <summary>
	/// Holds no lookups; the private constructor prevents instances.
	/// </summary>
	public sealed class LiteralExpressionNavigator
	{
		private LiteralExpressionNavigator()
		{
		}
	}
}
