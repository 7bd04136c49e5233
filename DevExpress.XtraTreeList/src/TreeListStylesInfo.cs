/*
 * Defines the default look for each tree list style slot. The integer ids 0–16 double as indexes
 * into the name list and into the per-style color and alignment tables. InitStyle applies every
 * default to a ViewStyle between BeginUpdate and CancelUpdate. GetStyleIdByName maps a name back
 * to its id by its position in DefaultStyleNames, so every table must keep the same order as the
 * ids.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraTreeList {
	public class TreeListStylesInfo {
		public const int HeaderPanelId = 0;
		public const int FooterPanelId = 1;
		public const int RowId = 2;
		public const int EvenRowId     = 3;
		public const int OddRowId      = 4;
		public const int HorzLineId    = 5;
		public const int VertLineId    = 6;
		public const int PreviewId     = 7;
		public const int PressedColumnId = 8;
		public const int FocusedRowId = 9;
		public const int FocusedCellId = 10;
		public const int GroupButtonId = 11;
		public const int TreeLineId = 12;
		public const int GroupFooterId = 13;
		public const int EmptyId = 14;
		public const int SelectedRowId = 15;
		public const int HideSelectionRowId = 16;
		
		/// <summary>
		/// Entry i is the name for id i, so DefaultStyleNames[RowId] is "Row", and GetStyleIdByName
		/// relies on this ordering.
		/// </summary>
		public static readonly string[] DefaultStyleNames = new string[] {
													"HeaderPanel",
													"FooterPanel",
													"Row",
													"EvenRow",
													"OddRow",
													"HorzLine",
													"VertLine",
													"Preview",
													"PressedColumn",
													"FocusedRow",
													"FocusedCell",
													"GroupButton",
													"TreeLine",
													"GroupFooter",
													"Empty",
													"SelectedRow",
													"HideSelectionRow"
												};
		public static readonly int[] Ids = new int[] { HeaderPanelId,FooterPanelId,RowId,EvenRowId,
														OddRowId,HorzLineId,VertLineId,PreviewId,
														PressedColumnId, FocusedRowId, FocusedCellId, 
														GroupButtonId, TreeLineId, GroupFooterId, EmptyId,
													 	SelectedRowId, HideSelectionRowId
													 };
		
		/// <summary>
		/// RowId itself is not in this list. DefaultOptions handles it separately.
		/// </summary>
		public static int[] RowStyleIds = new int[] { EvenRowId, OddRowId, FocusedCellId, FocusedRowId, SelectedRowId, HideSelectionRowId };
		
		protected static string DefaultParentStyleName(int styleId) {
			// Only PressedColumn gets a parent, the HeaderPanel style at index 0. All other styles
			// get an empty parent name.
			if(styleId == PressedColumnId) return DefaultStyleNames[0];
			return string.Empty;
		}
		protected static bool DefaultWordWrap(int styleId) {
			if(styleId == PreviewId) return true;
			return false;
		}
		protected static bool DefaultStyleEnabled(int styleId) {
			// Even and odd row styles start disabled, and InitStyle removes StyleEnabled from
			// their options.
			if(styleId == EvenRowId || styleId == OddRowId) return false;
			return true;
		}
		protected static Color DefaultStyleBackColor(int styleId) {
			// The table is indexed by id, so any styleId outside 0–16 throws
			// IndexOutOfRangeException. The array is rebuilt on every call.
			Color[] colors = new Color[] {
				SystemColors.Control,
				SystemColors.Control,
				SystemColors.Window,
				Color.LightSkyBlue,
				Color.LightSalmon,
				SystemColors.Control,
				SystemColors.Control,
				SystemColors.Window,
				SystemColors.ControlDark,
				SystemColors.Highlight,
				SystemColors.Window,
				SystemColors.Control,
				SystemColors.Window,
				SystemColors.Control,
				SystemColors.Window,
				SystemColors.Highlight,
				SystemColors.InactiveCaption
			};
			// For example, EvenRowId 3 gives LightSkyBlue and OddRowId 4 gives LightSalmon.
			return colors[styleId];
		}
		protected static Color DefaultStyleForeColor(int styleId) {
			Color[] colors = new Color[] {
										   SystemColors.ControlText,
										   SystemColors.ControlText,
										   SystemColors.WindowText,
										   SystemColors.WindowText,
										   SystemColors.WindowText,
										   SystemColors.Control,
										   SystemColors.Control,
										   Color.Blue,
										   SystemColors.ControlLightLight,
										   SystemColors.HighlightText,
										   SystemColors.WindowText,
										   SystemColors.ControlText,
										   SystemColors.ControlDark,
										   SystemColors.ControlText,
										   SystemColors.Window,
										   SystemColors.HighlightText,
										   SystemColors.InactiveCaptionText
									   };
			return colors[styleId];
		}
		protected static HorzAlignment DefaultStyleHAlignment(int styleId) {
			// The inline labels mark which id each entry serves, and the array index must equal
			// that id.
			HorzAlignment[] a = new HorzAlignment[] {/*HeaderPanelId*/HorzAlignment.Near,
													 /*FooterPanelId*/HorzAlignment.Far,
													 /*RowId*/HorzAlignment.Default,
													 /*EvenRowId*/HorzAlignment.Default,
													 /*OddRowId*/HorzAlignment.Default,
													 /*HorzLineId*/HorzAlignment.Default,
													 /*VertLineId*/HorzAlignment.Near,
													 /*PreviewId*/HorzAlignment.Near,
													 /*PressedColumnId*/HorzAlignment.Near,
													 /*FocusedRowId*/HorzAlignment.Default,
													 /*FocusedCellId*/HorzAlignment.Default,
													 /*GroupButtonId*/HorzAlignment.Default,
													 /*TreeLineId*/HorzAlignment.Default,
													 /*GroupFooterId*/HorzAlignment.Far,
													 /*EmptyId*/HorzAlignment.Default,
													 /*SelectedRowId*/HorzAlignment.Default,
													 /*HideSelectionRowId*/HorzAlignment.Default
												   };
			return a[styleId];
			}

		protected static VertAlignment DefaultStyleVAlignment(int styleId) {
			return VertAlignment.Center;
		}
		/// <summary>
		/// Later assignments override earlier ones. PressedColumnId 8 gets StyleEnabled plus
		/// UseBackColor and UseForeColor. FocusedRowId 9 is in RowStyleIds, so it gets the default
		/// options minus end ellipsis, both alignments and word wrap. EvenRowId 3 first gets those
		/// defaults, then is reset to StyleEnabled alone, and InitStyle then clears that flag.
		/// </summary>
		protected static StyleOptions DefaultOptions(int styleId) {
			StyleOptions res = StyleOptions.StyleEnabled;
			if(styleId == PressedColumnId) res |= (StyleOptions.UseBackColor | StyleOptions.UseForeColor);
			StyleOptions ds = ViewStyle.DefaultStyleOptions;
			ds &= ~(StyleOptions.UseDrawEndEllipsis | StyleOptions.UseHorzAlignment | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap);
			if(Array.IndexOf(RowStyleIds, styleId) != -1) res = ds;
			if(styleId == RowId || styleId == EvenRowId || styleId == OddRowId) res = StyleOptions.StyleEnabled;
			return res;
		}

		public static void	InitStyle(int styleId, ViewStyle s) {
			s.BeginUpdate();
			s.ParentStyleName = string.Empty;
			// The parent name stays empty while the individual properties are set and receives its
			// default only after Options.
			s.SetStyleAsInternal();
			s.BackColor = DefaultStyleBackColor(styleId);
			s.ForeColor = DefaultStyleForeColor(styleId);
			s.Font = ViewStyle.DefaultFont;
			s.HAlignment = DefaultStyleHAlignment(styleId);
			s.VAlignment = DefaultStyleVAlignment(styleId);
			s.WordWrap = DefaultWordWrap(styleId);
			s.Options = DefaultOptions(styleId);
			if(!DefaultStyleEnabled(styleId)) 
				s.Options &= ~StyleOptions.StyleEnabled;
			s.ParentStyleName = DefaultParentStyleName(styleId);
			s.CancelUpdate();
		}

		/// <summary>
		/// Returns -1 for an unknown name. The match is an exact, case-sensitive string comparison.
		/// </summary>
		public static int GetStyleIdByName(string name) {
			return Array.IndexOf(DefaultStyleNames, name);
		}
	}
}
