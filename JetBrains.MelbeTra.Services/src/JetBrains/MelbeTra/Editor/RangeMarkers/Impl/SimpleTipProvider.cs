namespace JetBrains.MelbeTra.Editor.RangeMarkers.Impl
{
	/// <summary>
	/// Class providing simpliest tool tip text functionality for RangeHighlighters.
	/// </summary>
	public class SimpleTipProvider : IRangeMarkerTipProvider
	{
		private string myTooltip;
		public SimpleTipProvider( string s )
		{
			myTooltip = s;
		}

		/// <summary>
		/// The same text is returned for every marker, and the argument is not consulted.
		/// </summary>
		public string GetTipText(IRangeMarker marker)
		{
			return myTooltip;
		}

	}
}
