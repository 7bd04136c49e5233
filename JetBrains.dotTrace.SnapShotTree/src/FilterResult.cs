/*
 * Three outcomes a node filter reports: excluded, included, partially included.
 */
namespace JetBrains.dotTrace.SnapShotTree
{
	public enum FilterResult
	{
		Excluded = 0,
		Included = 1,
		PartiallyIncluded = 2,
	}
}
