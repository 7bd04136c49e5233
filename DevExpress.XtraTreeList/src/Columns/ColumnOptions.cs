/*
 * Bit flags for per-column options. Each option has its own bit, so options combine with OR, and
 * None is zero.
 */
using System;
namespace DevExpress.XtraTreeList.Columns {
	[Flags]
	public enum ColumnOptions {
		None = 0,
		CanMoved = 1 << 0,
		CanResized = 1 << 1,
		CanSorted = 1 << 2,
		ReadOnly = 1 << 3,
		FixedWidth = 1 << 4,
		CanFocused = 1 << 5,
		ShowInCustomizationForm = 1 << 6,
		CanMovedToCustomizationForm = 1 << 7,
		// Names the callers' designer code uses besides the ones above.
		CanFiltered = 1 << 8,
		/// <summary>
		/// Aliases reuse an existing bit, so CanFilter, CanFocus and CanMove test exactly like
		/// CanFiltered, CanFocused and CanMoved.
		/// </summary>
		CanFilter = CanFiltered,
		CanFocus = CanFocused,
		CanMove = CanMoved,
		NonEditable = 1 << 9,
		Editable = 1 << 11,
		NoSortOnHeaderClick = 1 << 10
	}
}
