/*
 * Tests that drive the tree list through its real paths for painting, mouse and keyboard input,
 * in-place editing, layout persistence and data binding. Each test starts from the fresh tree that
 * TreeFixture builds before it and disposes after it. Input goes through TestTreeList's Click,
 * Drag, Key and Paint, which call the control's own overrides, and CellPoint and ButtonPoint read
 * their positions from ViewInfo, so a test calls LayoutChanged after changing columns or values
 * and before it locates a point. The bound-data tests build separate TreeList instances, and the
 * last test reads the counter kept by the LicenceDialog set-up fixture.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using NUnit.Framework;

namespace DevExpress.XtraTreeList.Tests {
	/// <summary>The jobs of the control, each through its own code path.</summary>
	[TestFixture]
	public class TreeListJobTests : TreeFixture {
		[Test]
		public void DrawsRowsButtonsLinesAndCells() {
			root.Expanded = true;
			int drawnCells = 0;
			tree.CustomDrawNodeCell += delegate(object s, CustomDrawNodeCellEventArgs e) { drawnCells++; };
			using(Bitmap bmp = tree.Paint()) {
				RowInfo rootRow = tree.ViewInfo.RowsInfo[root];
				// With root expanded, the rows are Root, Child A, Child B and Second root;
				// Grandchild stays hidden under collapsed Child A, which gives 4 rows.
				Assert.AreEqual(4, tree.ViewInfo.RowsInfo.Rows.Count);
				Assert.IsFalse(rootRow.ButtonRect.IsEmpty, "root has an expand button");
				Assert.IsTrue(tree.ViewInfo.RowsInfo[childA].ButtonRect.Left > rootRow.ButtonRect.Left, "child button is indented");
				Assert.IsTrue(tree.ViewInfo.RowsInfo[childB].Lines.Count > 0, "tree lines");
				// 4 rows times 2 visible columns gives the 8 cell draws counted during the single
				// Paint call.
				Assert.AreEqual(8, drawnCells);
				// Samples the bitmap at the centre of root's button, which must differ from the
				// window background.
				Color centerOfButton = bmp.GetPixel(rootRow.ButtonRect.Left + rootRow.ButtonRect.Width / 2, rootRow.ButtonRect.Top + rootRow.ButtonRect.Height / 2);
				Assert.AreNotEqual(SystemColors.Window.ToArgb(), centerOfButton.ToArgb(), "the minus sign is drawn");
			}
		}
		[Test]
		public void ClickOnButtonExpandsAndCollapses() {
			ArrayList expanded = new ArrayList();
			tree.AfterExpand += delegate(object s, NodeEventArgs e) { expanded.Add(e.Node); };
			// ButtonPoint uses the button bounds that the fixture's LayoutChanged computed.
			tree.Click(ButtonPoint(root));
			Assert.IsTrue(root.Expanded);
			CollectionAssert.AreEqual(new object[] { root }, expanded);
			// Refreshes ViewInfo so that the second ButtonPoint reads the button bounds after the
			// expansion.
			tree.LayoutChanged();
			tree.Click(ButtonPoint(root));
			Assert.IsFalse(root.Expanded);
		}
		[Test]
		public void KeysMoveFocusAndExpand() {
			ArrayList focused = new ArrayList();
			tree.FocusedNodeChanged += delegate(object s, FocusedNodeChangedEventArgs e) { focused.Add(e.Node); };
			Assert.AreSame(root, tree.FocusedNode, "the first node is focused");
			tree.Key(Keys.Right);
			Assert.IsTrue(root.Expanded, "Right expands");
			tree.Key(Keys.Down);
			Assert.AreSame(childA, tree.FocusedNode);
			tree.Key(Keys.Down);
			Assert.AreSame(childB, tree.FocusedNode, "collapsed child A is skipped");
			tree.Key(Keys.Left);
			Assert.AreSame(root, tree.FocusedNode, "Left on a leaf goes to the parent");
			tree.Key(Keys.Left);
			Assert.IsFalse(root.Expanded, "Left collapses");
			// Right only expands and the second Left only collapses, so just three focus changes
			// are recorded.
			CollectionAssert.AreEqual(new object[] { childA, childB, root }, focused);
		}
		[Test]
		public void RightPastTheOnlyColumnMovesToNextRow() {
			// Hiding Size leaves Name as the only column, so Right on Child B's last cell moves
			// focus to the next visible row, Second root.
			size.VisibleIndex = -1;
			tree.OptionsBehavior.AutoMoveRowFocus = true;
			root.Expanded = true;
			tree.FocusedNode = childB;
			tree.Key(Keys.Right);
			Assert.AreSame(root2, tree.FocusedNode);
			Assert.AreSame(name, tree.FocusedColumn);
		}
		[Test]
		public void ClickOnCheckCellTogglesValue() {
			TreeListColumn done = tree.Columns.Add("Done");
			done.VisibleIndex = 2;
			done.ColumnEdit = new RepositoryItemCheckEdit();
			// The value is set before LayoutChanged so the check cell is laid out with it.
			root.SetValue(done, false);
			tree.LayoutChanged();
			// Root is already focused as the first node, so this click is on the focused node.
			tree.Click(CellPoint(root, done));
			Assert.AreEqual(true, root[done], "the first click on the focused node flips the check");
			tree.FocusedNode = root;
			// Space on the focused check cell toggles the value back to false.
			tree.Key(Keys.Space);
			Assert.AreEqual(false, root[done]);
		}
		[Test]
		public void DraggingHeaderEdgeResizesColumn() {
			// Without AutoWidth, the width gained by the drag is not redistributed among the
			// columns.
			tree.OptionsView.AutoWidth = false;
			tree.LayoutChanged();
			ColumnInfo ci = tree.ViewInfo.ColumnsInfo[name];
			// A point 2 pixels inside the right edge of the Name header, which hit-testing must
			// report as the column edge.
			Point edge = new Point(ci.Bounds.Right - 2, ci.Bounds.Top + 3);
			Assert.AreEqual(HitInfoType.ColumnEdge, tree.CalcHitInfo(edge).HitInfoType);
			tree.Drag(edge, new Point(edge.X + 30, edge.Y));
			// 200 from the fixture plus the 30-pixel drag gives 230.
			Assert.AreEqual(230, name.Width);
			// The mouse-up ends the resize and returns the control to its regular state.
			Assert.AreEqual(TreeListState.Regular, tree.State);
		}
		[Test]
		public void OldFlagsAndStylesDrawLikeOptionsAndAppearance() {
			// The old flags property and OptionsView show one setting: the asserts read the
			// options that this raw value sets, and the last assert reads an option change back
			// through the flags.
			tree.ViewOptions = (ViewOptionsFlags)516;
			Assert.IsTrue(tree.OptionsView.ShowButtons && tree.OptionsView.ShowRoot);
			Assert.IsFalse(tree.OptionsView.ShowColumns || tree.OptionsView.ShowIndicator);
			// With the column headers hidden, the header panel takes no height.
			Assert.AreEqual(0, tree.ViewInfo.GetColumnPanelHeight());
			// A Row style with UseBackColor and a yellow back colour; once LayoutChanged runs, it
			// reaches both the view's row appearance and each cell's paint appearance.
			tree.Styles.AddReplace(new ViewStyle("Row", "TreeList", new Font("Arial", 8f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor,
				false, false, false, HorzAlignment.Default, VertAlignment.Center, null, Color.Yellow, Color.Black));
			tree.LayoutChanged();
			Assert.AreEqual(Color.Yellow, tree.ViewInfo.PaintAppearance.Row.BackColor);
			Assert.AreEqual(Color.Yellow, tree.ViewInfo.RowsInfo[root2][name].PaintAppearance.BackColor);
			tree.OptionsView.ShowColumns = true;
			Assert.AreEqual(ViewOptionsFlags.ShowColumns, tree.ViewOptions & ViewOptionsFlags.ShowColumns);
		}
		[Test]
		public void NodeCellStyleChangesPaintAppearance() {
			// The handler runs for each cell during LayoutChanged and colours only Second root's
			// cells.
			tree.NodeCellStyle += delegate(object s, GetCustomNodeCellStyleEventArgs e) {
				if(e.Node == root2) e.Appearance.ForeColor = Color.Red;
			};
			tree.LayoutChanged();
			Assert.AreEqual(Color.Red, tree.ViewInfo.RowsInfo[root2][name].PaintAppearance.ForeColor);
			Assert.AreNotEqual(Color.Red, tree.ViewInfo.RowsInfo[root][name].PaintAppearance.ForeColor);
		}
		[Test]
		public void GetNodeDisplayValueReplacesShownValue() {
			tree.GetNodeDisplayValue += delegate(object s, GetNodeDisplayValueEventArgs e) {
				// Prefixes the shown Size values with "#", so Second root's 5 is displayed as
				// "#5".
				if(e.Column == size) e.Value = "#" + e.Value;
			};
			tree.LayoutChanged();
			Assert.AreEqual("#5", tree.ViewInfo.RowsInfo[root2][size].EditorViewInfo.DisplayText);
			Assert.AreEqual(5, root2[size], "the data keeps its value");
		}
		[Test]
		public void FindNodeByFieldValueSearchesUnboundCells() {
			// The search reaches Grandchild two levels down; with no match it returns null.
			Assert.AreSame(grandChild, tree.FindNodeByFieldValue("Name", "Grandchild"));
			Assert.IsNull(tree.FindNodeByFieldValue("Name", "none"));
		}
		[Test]
		public void LayoutSavedAndRestored() {
			tree.OptionsView.AutoWidth = false;
			// Size sorted descending puts Second root (5) before Root (3) among the roots.
			name.Width = 150; size.VisibleIndex = 0; size.SortOrder = SortOrder.Descending;
			// The width is read back after it is set, so the comparison uses what the control
			// kept.
			int nameWidth = name.Width;
			MemoryStream stream = new MemoryStream();
			tree.SaveLayoutToStream(stream);
			name.Width = 90; size.VisibleIndex = 1; size.SortOrder = SortOrder.None;
			// The stream is rewound so the restore reads from the start of what was saved.
			stream.Position = 0;
			tree.RestoreLayoutFromStream(stream);
			Assert.AreEqual(nameWidth, name.Width);
			Assert.AreEqual(0, size.VisibleIndex);
			Assert.AreEqual(SortOrder.Descending, size.SortOrder);
			Assert.AreSame(root2, tree.Nodes[0], "restored sort applies");
		}
		[Test]
		public void LayoutSavedToRegistryAndRestored() {
			// A key under the current user's hive; the finally block removes its parent, and the
			// false argument stops the delete from throwing when that parent is missing.
			const string key = "Software\\MelbeTraTests\\TreeListLayout";
			try {
				name.Caption = "Title";
				tree.SaveLayoutToRegistry(key);
				name.Caption = "Other";
				tree.RestoreLayoutFromRegistry(key);
				Assert.AreEqual("Title", name.Caption);
			}
			finally { Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\MelbeTraTests", false); }
		}
		[Test]
		public void InPlaceEditorPostsOnCloseAndCancelsOnHide() {
			// ShowEditor opens an editor on the focused node and column, so both are set first.
			tree.FocusedNode = root2;
			tree.FocusedColumn = name;
			tree.ShowEditor();
			Assert.AreEqual(TreeListState.Editing, tree.State);
			tree.ActiveEditor.EditValue = "Renamed";
			// CloseEditor writes the editor's value into the node and ends editing, which leaves
			// no active editor.
			tree.CloseEditor();
			Assert.AreEqual("Renamed", root2[name]);
			Assert.IsNull(tree.ActiveEditor);
			tree.ShowEditor();
			tree.ActiveEditor.EditValue = "Dropped";
			// HideEditor discards the typed value, so the node keeps "Renamed".
			tree.HideEditor();
			Assert.AreEqual("Renamed", root2[name]);
		}
		[Test]
		public void BoundListBuildsTreeFromKeyAndParentFields() {
			ArrayList list = new ArrayList();
			// Items 1 and 4 have parent 0 and become the two roots; 2 and 3 name 1 as their parent
			// and become its children, in list order.
			list.Add(new Item(1, 0, "a")); list.Add(new Item(2, 1, "b")); list.Add(new Item(3, 1, "c")); list.Add(new Item(4, 0, "d"));
			using(TreeList bound = new TreeList()) {
				// The control sits on no form, so it gets its own BindingContext before the data
				// source is set.
				bound.BindingContext = new BindingContext();
				bound.DataSource = list;
				bound.PopulateColumns();
				Assert.AreEqual(2, bound.Nodes.Count);
				Assert.AreEqual(2, bound.Nodes[0].Nodes.Count);
				Assert.AreEqual("c", bound.Nodes[0].Nodes[1]["Text"]);
				Assert.IsNotNull(bound.Columns["Text"]);
			}
		}
		[Test]
		public void DataViewBuildsTree() {
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("ID", typeof(int)); table.Columns.Add("ParentID", typeof(int)); table.Columns.Add("Text", typeof(string));
			table.Rows.Add(1, 0, "a"); table.Rows.Add(2, 1, "b");
			using(TreeList bound = new TreeList()) {
				bound.BindingContext = new BindingContext();
				bound.DataSource = table.DefaultView;
				Assert.AreEqual(1, bound.Nodes.Count);
				Assert.AreEqual("b", bound.Nodes[0].Nodes[0]["Text"]);
			}
		}
		[Test]
		public void RowsAddedToDataViewJoinTheTreeOnce() {
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("ID", typeof(int)); table.Columns.Add("ParentID", typeof(int)); table.Columns.Add("Text", typeof(string));
			table.Rows.Add(1, 0, "a"); table.Rows.Add(2, 1, "b");
			using(TreeList bound = new TreeList()) {
				bound.BindingContext = new BindingContext();
				bound.DataSource = table.DefaultView;
				// Rows added after binding reach the tree through the view's change notifications;
				// the counts show each row joined once: c under a, and d as a second root.
				table.Rows.Add(3, 1, "c");
				table.Rows.Add(4, 0, "d");
				Assert.AreEqual(2, bound.Nodes.Count);
				Assert.AreEqual(2, bound.Nodes[0].Nodes.Count);
				Assert.AreEqual("c", bound.Nodes[0].Nodes[1]["Text"]);
				Assert.AreEqual("d", bound.Nodes[1]["Text"]);
			}
		}
		[Test]
		public void FirstPopulatedColumnGetsTreeIndentPastServiceFields() {
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("ID", typeof(int)); table.Columns.Add("ParentID", typeof(int)); table.Columns.Add("Text", typeof(string));
			table.Rows.Add(1, 0, "a"); table.Rows.Add(2, 1, "b");
			using(TreeList bound = new TreeList()) {
				bound.OptionsView.AutoWidth = false;
				bound.BindingContext = new BindingContext();
				bound.DataSource = table.DefaultView;
				bound.PopulateColumns();
				// Text is the first shown column, ID and ParentID being the key and parent fields,
				// so its expected width is 75 plus the view's first-column indent.
				Assert.AreEqual(75 + bound.ViewInfo.FirstColumnIndent, bound.Columns["Text"].Width, "the first shown column holds the tree indent");
			}
		}
		/// <summary>
		/// Read-only ID and ParentID with a settable Text, the row shape that the bound-list test
		/// feeds to the control.
		/// </summary>
		public class Item {
			int id, parentID; string text;
			public Item(int id, int parentID, string text) { this.id = id; this.parentID = parentID; this.text = text; }
			public int ID { get { return id; } }
			public int ParentID { get { return parentID; } }
			public string Text { get { return text; } set { text = value; } }
		}
		[Test]
		public void TrialDialogShownOnceAndClosed() {
			// The counter belongs to the set-up fixture and spans every test in the namespace, so
			// creating another TreeList must leave it at one showing.
			using(TreeList another = new TreeList()) { }
			Assert.AreEqual(1, LicenceDialog.ShownCount);
		}
	}
}
