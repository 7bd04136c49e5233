/*
 * Holds the grouping in effect for presenting items, fixed at construction and read-only.
 */
namespace JetBrains.MelbeTra.FindResultsView
{
	public class ItemPresentationContext
	{
		private Grouping myGrouping;

		public Grouping Grouping
		{
			get { return myGrouping; }
		}

		public ItemPresentationContext(Grouping grouping)
		{
			myGrouping = grouping;
		}
	}
}
