/*
 * The comparer orders range markers by their current Range, first by start offset and then by end
 * offset.
 */
using System;
using JetBrains.MelbeTra.Util;
using System.Collections;

namespace JetBrains.MelbeTra.Editor.RangeMarkers
{
	/// <summary>
	/// Compares range markers by start offset, then by end offset.
	/// </summary>
	public class RangeMarkersComparer : IComparer
	{
		public RangeMarkersComparer()
		{
		}

		public int Compare(object x, object y)
		{
            IRangeMarker rh1 = x as IRangeMarker;
            IRangeMarker rh2 = y as IRangeMarker;
			if ( rh1 == null || rh2 == null)
				throw new ArgumentException( "This comparer compares only range markers" );
			// For ranges [5,9] and [5,12] the starts tie, and 9 - 12 = -3 places the first range
			// earlier.
			TextRange tr1 = rh1.Range;
			TextRange tr2 = rh2.Range;
			if (tr1.StartOffset != tr2.StartOffset)
				return tr1.StartOffset - tr2.StartOffset;
			return tr1.EndOffset - tr2.EndOffset;
		}
	}
}
