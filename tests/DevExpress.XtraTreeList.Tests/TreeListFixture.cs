using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.About;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using NUnit.Framework;

namespace DevExpress.XtraTreeList.Tests {
	/// <summary>The trial dialog of the control shows once per process; the tests close it as a user would, with its OK button.</summary>
	[SetUpFixture]
	public class LicenceDialog {
		public static int ShownCount;
		[OneTimeSetUp]
		public void CloseTrialDialogWhenShown() {
			AboutProductsEx.DialogShown += delegate(object sender, EventArgs e) {
				ShownCount++;
				((AboutProductsEx)sender).OkButton.PerformClick();
			};
		}
	}

	/// <summary>A tree list with input and paint reachable from a test: events go through the control's own overrides.</summary>
	public class TestTreeList : TreeList {
		public void Click(Point p) {
			OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
		}
		public void Drag(Point from, Point to) {
			OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
			OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
			OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
		}
		public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
		public Bitmap Paint() {
			Bitmap bmp = new Bitmap(Width, Height);
			using(Graphics g = Graphics.FromImage(bmp)) OnPaint(new PaintEventArgs(g, ClientRectangle));
			return bmp;
		}
	}

	/// <summary>Two columns and three levels of unbound nodes, built the way a caller builds them.</summary>
	public abstract class TreeFixture {
		protected TestTreeList tree;
		protected TreeListColumn name, size;
		protected TreeListNode root, childA, grandChild, childB, root2;
		[SetUp]
		public void CreateTree() {
			tree = new TestTreeList();
			tree.Size = new Size(400, 300);
			tree.BeginUpdate();
			name = tree.Columns.Add("Name"); name.VisibleIndex = 0; name.Width = 200;
			size = tree.Columns.Add("Size"); size.VisibleIndex = 1; size.Width = 100;
			tree.EndUpdate();
			tree.BeginUnboundLoad();
			root = tree.AppendNode(new object[] { "Root", 3 }, null);
			childA = tree.AppendNode(new object[] { "Child A", 1 }, root);
			grandChild = tree.AppendNode(new object[] { "Grandchild", 10 }, childA);
			childB = tree.AppendNode(new object[] { "Child B", 2 }, root);
			root2 = tree.AppendNode(new object[] { "Second root", 5 }, null);
			tree.EndUnboundLoad();
			tree.LayoutChanged();
		}
		[TearDown]
		public void DisposeTree() { tree.Dispose(); }
		protected Point CellPoint(TreeListNode node, TreeListColumn column) {
			Rectangle r = tree.ViewInfo.RowsInfo[node][column].Bounds;
			return new Point(r.Left + 3, r.Top + r.Height / 2);
		}
		protected Point ButtonPoint(TreeListNode node) {
			Rectangle r = tree.ViewInfo.RowsInfo[node].ButtonRect;
			return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
		}
	}
}
