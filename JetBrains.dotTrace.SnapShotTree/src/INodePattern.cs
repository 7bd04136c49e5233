/*
 * Tests a single snapshot node, answering only whether it matches.
 */
namespace JetBrains.dotTrace.SnapShotTree
{
	public interface INodePattern
	{
		bool Match ( SnapShotNode node );
	}
}
