/*
 * Shows a tool window that lists the tree list's hidden columns whose options allow them in the
 * customization form. Its list box is filled from the tree list's columns, its rows are as tall as
 * the column panel, its height fits CustomizationRowCount rows, and it takes the tree list's look
 * and feel. Hit-test helpers map form coordinates to list-box coordinates through screen
 * coordinates. PressedColumn tracks one pressed entry and repaints the old and new items when it
 * changes.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Handler;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Localization;

namespace DevExpress.XtraTreeList.Columns {
	[ToolboxItem(false)]
	public class TreeListCustomizationForm : System.Windows.Forms.Form {
		/// <summary>No location: the form opens at the bottom right of the tree list's parent.</summary>
		public static readonly Point DefaultFormLocation = new Point(-1, -1);
		/// <summary>Bounds the form can take: empty stays empty, else at least a small window that lies on a screen.</summary>
		public static Rectangle CheckCustomizationFormBounds(Rectangle bounds) {
			if(bounds.IsEmpty) return bounds;
			// A 10x10 rectangle grows to 60x60; it is then kept only if it touches the working
			// area of some screen, otherwise Empty is returned.
			bounds.Width = System.Math.Max(bounds.Width, 60);
			bounds.Height = System.Math.Max(bounds.Height, 60);
			foreach(Screen screen in Screen.AllScreens) if(screen.WorkingArea.IntersectsWith(bounds)) return bounds;
			return Rectangle.Empty;
		}
		TreeList treeList;
		TreeListCustomizationListBox listBox; 
		TreeListColumn pressedColumn;
		TreeListHandler handler;
		public TreeListCustomizationForm(TreeList treeList, TreeListHandler handler) {
			// Stays hidden until ShowCustomization places and shows it.
			this.Visible = false;
			this.Text = TreeListLocalizer.Active.GetLocalizedString(TreeListStringId.ColumnCustomizationText);
			this.treeList = treeList;
			this.handler = handler;
			this.pressedColumn = null;
			this.listBox = new TreeListCustomizationListBox(this);
			listBox.Dock = DockStyle.Fill;
			listBox.ItemHeight = this.treeList.ViewInfo.GetColumnPanelHeight();
			this.Controls.Add(listBox);
			UpdateSize();
			UpdateStyle();
			this.ShowInTaskbar = false;
			this.MinimizeBox = this.MaximizeBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.StartPosition = FormStartPosition.Manual;
			FillListBox();
			UpdateSize();
		}
		internal void FillListBox() {
			listBox.Items.BeginUpdate();
			try {
				listBox.Items.Clear();
				foreach(TreeListColumn column in treeList.Columns) {
					// A negative VisibleIndex marks a hidden column; visible columns and those
					// without the option are left out.
					if(column.VisibleIndex < 0 && column.IsOption(ColumnOptions.ShowInCustomizationForm)) 
						listBox.Items.Add(column);
				}
			} finally {
				listBox.Items.EndUpdate();
			}
		}
		public void UpdateSize() {
			// Width is fixed at 120, and height fits the rows plus 4 pixels, e.g. item height 20
			// and 7 rows give 144.
			this.ClientSize = new Size(120, listBox.ItemHeight * treeList.CustomizationRowCount + 4);
		}
		protected internal void UpdateStyle() {
			listBox.LookAndFeel.ParentLookAndFeel = treeList.LookAndFeel;
		}
		internal void ShowCustomization(Point location) {
			// An X of -1, as in DefaultFormLocation, puts the form's bottom-right corner on the
			// bottom-right corner of the parent's client area, in screen coordinates.
			if(location.X == -1) {
				location = treeList.Parent.PointToScreen(
					new Point(treeList.Parent.ClientRectangle.Right, treeList.Parent.ClientRectangle.Bottom));
				location.Offset(-this.Size.Width, -this.Size.Height);
			}
			this.Location = location;
			this.Visible = true;
			// Focus goes back to the tree list after the form is shown.
			treeList.Focus();
		}
		internal bool ListBoxContains(Point pt) {
			// pt arrives in form client coordinates and is converted through screen coordinates
			// into list-box coordinates.
			pt = listBox.PointToClient(PointToScreen(pt));
			return listBox.ContainsPoint(pt);
		}
		internal ColumnInfo GetColumnInfoByPoint(Point pt) {
			pt = listBox.PointToClient(PointToScreen(pt));
			return listBox.GetColumnInfoByPoint(pt);
		}
		internal TreeList TreeList { get { return treeList; } }
		internal TreeListHandler Handler { get { return handler; } }
		public TreeListColumn PressedColumn { 
			get { return pressedColumn; } 
			set { 
				// Setting the same column does nothing; otherwise the old and new items are both
				// repainted.
				if(this.PressedColumn != value) {
					listBox.InvalidateItem(pressedColumn);
					pressedColumn = value;
					listBox.InvalidateItem(pressedColumn);
				}
			} 
		}
	}
}
