/*
 * Checks tree list rules on the fixture's new tree: Root (size 3) holding Child A (1, with
 * Grandchild 10) and Child B (2), then Second root (5). Tests cover deleting and moving nodes,
 * expanding, focus, editor events, hit testing, option flags, selection and sorting, through the
 * control's public members and events.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using NUnit.Framework;

namespace DevExpress.XtraTreeList.Tests {
	/// <summary>The rules the jobs rest on.</summary>
	[TestFixture]
	public class TreeListRuleTests : TreeFixture {
		[Test]
		public void DeletingNodeRemovesSubtreeAndKeepsCellsOfOthers() {
			// Child A takes Grandchild with it: five nodes less two leaves three, and Root keeps
			// only Child B.
			tree.DeleteNode(childA);
			Assert.AreEqual(1, root.Nodes.Count);
			Assert.AreEqual(3, tree.AllNodesCount);
			Assert.AreEqual("Child B", childB[name], "later records keep their values after ids move down");
			Assert.AreEqual("Second root", root2[name]);
			Assert.AreEqual(5, root2[size]);
		}
		[Test]
		public void UnboundColumnsWithoutFieldNameKeepTheirOwnCells() {
			// The new columns come after Name and Size, so they take the third and fourth values,
			// c and d.
			TreeListColumn first = tree.Columns.Add(), second = tree.Columns.Add();
			TreeListNode node = tree.AppendNode(new object[] { "a", "b", "c", "d" }, null);
			Assert.AreEqual("c", node[first]);
			Assert.AreEqual("d", node[second]);
		}
		[Test]
		public void MovingNodeChangesParentAndVisibleOrder() {
			root.Expanded = true;
			Assert.IsTrue(tree.MoveNode(childB, root2));
			Assert.AreSame(root2, childB.ParentNode);
			Assert.IsTrue(root2.HasChildren);
			// Fails because Grandchild lies inside Root's own subtree.
			Assert.IsFalse(tree.MoveNode(root, grandChild), "a node cannot go under its own child");
		}
		[Test]
		public void BeforeExpandCanForbidAndCollapsedChildrenAreHidden() {
			// Only Child A is refused, so the visible rows are Root, Child A, Child B and Second
			// root: four, with Child B at index 2 and Grandchild at -1.
			tree.BeforeExpand += delegate(object s, BeforeExpandEventArgs e) { e.CanExpand = e.Node != childA; };
			root.Expanded = true;
			childA.Expanded = true;
			Assert.IsTrue(root.Expanded);
			Assert.IsFalse(childA.Expanded);
			Assert.AreEqual(4, tree.VisibleNodesCount);
			Assert.AreEqual(-1, tree.GetVisibleIndexByNode(grandChild));
			Assert.AreSame(childB, tree.GetNodeByVisibleIndex(2));
		}
		[Test]
		public void CollapsingParentMovesFocusOffHiddenNode() {
			tree.FullExpand();
			tree.FocusedNode = grandChild;
			// The collapse hides Grandchild, so focus falls to Root, its collapsed ancestor.
			root.Expanded = false;
			Assert.AreSame(root, tree.FocusedNode);
		}
		[Test]
		public void FocusedNodeMovedIntoCollapsedParentKeepsItsRow() {
			tree.FocusedNode = root2;
			// Second root lands under Child A after Grandchild, so the rows read Root, Child A,
			// Grandchild, Second root, and the row above it is Grandchild.
			Assert.IsTrue(tree.MoveNode(root2, childA));
			Assert.IsTrue(root.Expanded && childA.Expanded, "the focused node is made visible");
			Assert.AreSame(grandChild, tree.MovePrev(), "the row above is the leaf before it");
			Assert.AreSame(grandChild, tree.FocusedNode);
		}
		[Test]
		public void CellValueChangedRaisedAgainAfterHandlerThrew() {
			int raised = 0;
			tree.CellValueChanged += delegate(object s, CellValueChangedEventArgs e) {
				// Only the first call throws. With NoAction set below, that failure does not stop
				// the second edit, so raised ends at 2.
				if(++raised == 1) throw new InvalidOperationException("handler failed");
			};
			tree.InvalidValueException += delegate(object s, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e) { e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction; };
			tree.FocusedNode = root2;
			tree.FocusedColumn = name;
			tree.ShowEditor();
			tree.ActiveEditor.EditValue = "First";
			tree.CloseEditor();
			tree.ShowEditor();
			tree.ActiveEditor.EditValue = "Second";
			tree.CloseEditor();
			Assert.AreEqual(2, raised);
			Assert.AreEqual("Second", root2[name]);
		}
		[Test]
		public void BeforeFocusNodeCanKeepFocus() {
			// Refusing Second root keeps focus on Root, and the End key press must not move it
			// either.
			tree.BeforeFocusNode += delegate(object s, BeforeFocusNodeEventArgs e) { e.CanFocus = e.Node != root2; };
			tree.FocusedNode = root2;
			Assert.AreSame(root, tree.FocusedNode);
			tree.Key(Keys.End);
			Assert.AreSame(root, tree.FocusedNode);
		}
		[Test]
		public void HitTestFindsEachPart() {
			// With Root expanded and the layout recalculated, Child A has a row, so its button,
			// Size cell and indicator can each be hit, as can the Name header. A point just above
			// the bottom of the rows area counts as Empty.
			root.Expanded = true;
			tree.LayoutChanged();
			RowInfo row = tree.ViewInfo.RowsInfo[childA];
			Assert.AreEqual(HitInfoType.Button, tree.CalcHitInfo(new Point(row.ButtonRect.Left + 2, row.ButtonRect.Top + 2)).HitInfoType);
			TreeListHitInfo cell = tree.CalcHitInfo(new Point(tree.ViewInfo.RowsInfo[childA][size].Bounds.Left + 5, row.Bounds.Top + 3));
			Assert.AreEqual(HitInfoType.Cell, cell.HitInfoType);
			Assert.AreSame(childA, cell.Node);
			Assert.AreSame(size, cell.Column);
			Assert.AreEqual(HitInfoType.RowIndicator, tree.CalcHitInfo(new Point(row.IndicatorRect.Left + 2, row.Bounds.Top + 3)).HitInfoType);
			Assert.AreEqual(HitInfoType.Column, tree.CalcHitInfo(new Point(tree.ViewInfo.ColumnsInfo[name].Bounds.Left + 10, 5)).HitInfoType);
			Assert.AreEqual(HitInfoType.Empty, tree.CalcHitInfo(new Point(100, tree.ViewInfo.ViewRects.Rows.Bottom - 3)).HitInfoType);
		}
		[Test]
		public void BehaviorFlagsAndOptionsMapBothWays() {
			// A raw flags value must spread into OptionsSelection and OptionsBehavior and read
			// back unchanged.
			tree.BehaviorOptions = (BehaviorOptionsFlags)463078;
			Assert.IsTrue(tree.OptionsSelection.MultiSelect);
			Assert.IsTrue(tree.OptionsBehavior.MoveOnEdit && tree.OptionsBehavior.ShowToolTips && tree.OptionsBehavior.SmartMouseHover);
			Assert.IsFalse(tree.OptionsBehavior.Editable);
			Assert.AreEqual((BehaviorOptionsFlags)463078, tree.BehaviorOptions);
			tree.BehaviorOptions |= BehaviorOptionsFlags.NoExpandOnCtrlClick;
			Assert.AreEqual(BehaviorOptionsFlags.NoExpandOnCtrlClick, tree.BehaviorOptions & BehaviorOptionsFlags.NoExpandOnCtrlClick, "a flag with no option is kept");
			// Column Options flags map to OptionsColumn, and setting AllowSort sets CanSorted in
			// return.
			name.Options = ColumnOptions.CanResized | ColumnOptions.NonEditable;
			Assert.IsTrue(name.OptionsColumn.AllowSize);
			Assert.IsFalse(name.OptionsColumn.AllowEdit || name.OptionsColumn.AllowSort);
			name.OptionsColumn.AllowSort = true;
			Assert.AreEqual(ColumnOptions.CanSorted, name.Options & ColumnOptions.CanSorted);
		}
		[Test]
		public void ShiftMovesSelectRangeAndPlainMovesSelectOne() {
			tree.OptionsSelection.MultiSelect = true;
			root.Expanded = true;
			tree.LayoutChanged();
			// Clicking Root's Size cell focuses Root. Two Shift+Down steps extend the range to
			// Child B, three rows, and a plain Up focuses Child A and leaves it selected alone.
			tree.Click(CellPoint(root, size));
			tree.Key(Keys.Down | Keys.Shift);
			tree.Key(Keys.Down | Keys.Shift);
			Assert.AreSame(childB, tree.FocusedNode);
			Assert.AreEqual(3, tree.Selection.Count);
			Assert.IsTrue(root.Selected && childA.Selected && childB.Selected);
			tree.Key(Keys.Up);
			Assert.AreEqual(1, tree.Selection.Count);
			Assert.IsTrue(childA.Selected);
		}
		[Test]
		public void SortingByColumnOrdersEachLevel() {
			// Descending by size puts Second root (5) before Root (3) and Child B (2) before Child
			// A (1). Ascending puts Root first again.
			size.SortOrder = SortOrder.Descending;
			Assert.AreSame(root2, tree.Nodes[0]);
			Assert.AreSame(childB, root.Nodes[0]);
			size.SortOrder = SortOrder.Ascending;
			Assert.AreSame(root, tree.Nodes[0]);
		}
	}
}
