/*
 * Defines the data a tree list uses for mouse hit-testing, for sorting nodes and columns, and for
 * footer and line layout. A TreeListHitTest is filled in with view-info objects for one point, and
 * TreeListHitInfo.Parse turns it into a read-only public result holding just a column and a node.
 * NodesComparer sorts nodes by their sort columns and lets a handler on the tree list override
 * each comparison. When all columns tie, it falls back to each node's position in its owner
 * collection, which is cached only between BeforeSort and AfterSort. StyleHashTable tells its tree
 * list whenever a stored style value changes.
 */
namespace DevExpress.XtraTreeList {
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using DevExpress.XtraTreeList.Columns;
	using DevExpress.XtraTreeList.Nodes;
	using DevExpress.Utils;
	using DevExpress.XtraTreeList.ViewInfo;
	using DevExpress.Data;
	using System.ComponentModel.Design.Serialization;

	public class TreeListHitTest {
		/// <summary>
		/// The hit type decides which of the info fields below matter; TreeListHitInfo.Parse reads
		/// them according to this value.
		/// </summary>
		public HitInfoType HitInfoType;
		public ColumnInfo ColumnInfo;
		public RowInfo RowInfo;
		public CellInfo CellInfo;
		public RowFooterInfo RowFooterInfo;
		public FooterItem FooterItem;   
		public Rectangle MouseDest;
		public Point MousePoint;

		public TreeListHitTest() {
			Clear();
		}

		/// <summary>
		/// The constructor calls this, so a new instance starts at None with every reference null
		/// and both geometry fields empty.
		/// </summary>
		public void Clear() {
			HitInfoType = HitInfoType.None;
			ColumnInfo = null;
			RowInfo = null;
			CellInfo = null;
			RowFooterInfo = null;
			FooterItem = null;
			MouseDest = Rectangle.Empty;
			MousePoint = Point.Empty;
		}

		public TreeListNode Node { get { return RowInfo != null ? RowInfo.Node : null; } }

		public TreeListColumn Column { 
			get { return ColumnInfo != null ? ColumnInfo.Column : null; } 
		}

		/// <summary>
		/// Only the hit type and bounds are compared, so two points inside the same element count
		/// as equal even though MousePoint and the info objects differ.
		/// </summary>
		public bool IsEqual(TreeListHitTest ht) {
			if(HitInfoType != ht.HitInfoType) return false;
			return MouseDest.Equals(ht.MouseDest);
		}
	}
	public class NodesComparer : INodesComparer, IComparer {
		ArrayList sortColumns;
		TreeList treeList;
		Hashtable nodeIndices;
		public NodesComparer(TreeList treeList, ArrayList sortColumns) {
			this.sortColumns = sortColumns;
			this.treeList = treeList;
			this.nodeIndices = null;
		}
		/// <summary>
		/// Nulls and DBNull sort before any other value, so (null, 5) gives -1 and (5,
		/// DBNull.Value) gives 1. Values that are not IComparable are compared by their ToString
		/// text. If CompareTo throws, for example on mismatched types, the values are treated as
		/// equal.
		/// </summary>
		internal static int InternalCompare(object x, object y) {
			if(object.ReferenceEquals(x, y)) return 0;
			if(x == null || x == DBNull.Value) return -1;
			if(y == null || y == DBNull.Value) return 1;
			IComparable x1 = x as IComparable;
			if (x1 == null) x1 = x.ToString();
			IComparable y1 = y as IComparable;
			if (y1 == null) y1 = y.ToString();
			int valueCompare = 0;
			try {
				valueCompare = x1.CompareTo(y1);
			}
			catch {}
			return valueCompare;
		}
		/// <summary>
		/// Sort columns are checked in list order and the first nonzero result decides. For a
		/// descending column the sign is flipped to ±1. A tie on every column falls back to the
		/// index difference in the owner collection, so nodes at indices 3 and 7 give -4 and keep
		/// their original order.
		/// </summary>
		int IComparer.Compare(object x, object y) {
			int result = 0;
			TreeListNode xNode = x as TreeListNode;
			TreeListNode yNode = y as TreeListNode;

			foreach(TreeListColumn column in sortColumns) {
				object xValue = xNode[column];
				object yValue = yNode[column];
				result = InternalCompare(xValue, yValue);
				// When the tree list has a compare handler, its result replaces the default
				// comparison before the sort order is applied.
				if(treeList.ExistsCompareNodeValuesHandler) {
					result = treeList.InternalGetCompareResult(new CompareNodeValuesEventArgs(xNode, yNode, xValue, yValue, column, column.SortOrder, result));
				}
				if(result != 0) {
					if(column.SortOrder == SortOrder.Ascending)
						return result;
					else return result > 0 ? -1 : 1;
				}
			}
			if(result == 0) {
				// GetNodeIndex needs nodeIndices, which exists only after BeforeSort, so a
				// tie-break needs BeforeSort to have been called first.
				int nodeIndex1 = this.GetNodeIndex(xNode), nodeIndex2 = this.GetNodeIndex(yNode);
				result = nodeIndex1 - nodeIndex2;
			}
			return result;
		}
		void INodesComparer.BeforeSort() {
			this.nodeIndices = new Hashtable();
		}
		void INodesComparer.AfterSort() {
			this.nodeIndices.Clear();
			this.nodeIndices = null;
		}
		/// <summary>
		/// Each node's index is looked up once and then cached, so repeated tie-breaks during one
		/// sort skip the IndexOf search. AfterSort drops the cache.
		/// </summary>
		int GetNodeIndex(TreeListNode node) {
			object index = this.nodeIndices[node];
			if(index == null) {
				index = node.owner.IndexOf(node);
				this.nodeIndices[node] = index;
			}
			return (int)index;
		}
	}

	public class VisibleColumnIndexComparer : IComparer {
		public int Compare(object x, object y) {
			TreeListColumn col1 = x as TreeListColumn;
			TreeListColumn col2 = y as TreeListColumn;

			// Columns are ordered by ascending VisibleIndex.
			return col1.VisibleIndex - col2.VisibleIndex;
		}
	}

	public class FooterItem {
		public Rectangle ItemBounds;
		public string  ItemText;
		public TreeListColumn Column;
		public SummaryItemType ItemType;
		public FooterItem() : this(Rectangle.Empty, string.Empty, null, SummaryItemType.None) {}
		public FooterItem(Rectangle iR, string iT, TreeListColumn column, SummaryItemType itp) {
			this.ItemBounds = iR; this.ItemText = iT; Column = column; ItemType = itp;
		}
		/// <summary>
		/// ItemBounds is a field, so Offset moves the stored rectangle in place.
		/// </summary>
		public void OffsetContent(int cx, int cy) {
			ItemBounds.Offset(cx, cy);
		}
	}

	/// <summary>
	/// Depending on the constructor, either Brush or Appearance is set and the other stays null.
	/// </summary>
	class LineInfo {
		public Rectangle Rect;
		public AppearanceObject Appearance;
		public System.Drawing.Brush Brush;
		public LineInfo(Rectangle r, System.Drawing.Brush brush) {
			Rect = r;
			Brush = brush;
		}
		public LineInfo(int x, int y, int width, int height, System.Drawing.Brush brush) : this(new Rectangle(x, y, width, height), brush) {
		}
		public LineInfo(Rectangle r, AppearanceObject appearance) {
			Rect = r;
			Appearance = appearance;
		}
		public LineInfo(int x, int y, int width, int height, AppearanceObject appearance) {
			Rect = new Rectangle(x, y, width, height);
			Appearance = appearance;
		}

		public void OffsetContent(int cx, int cy) {
			Rect.Offset(cx, cy);
		}
	}

	[
	DesignerSerializer("DevExpress.XtraTreeList.Design.Serializers.ViewStylesCodeDomSerializer, DevExpress.XtraTreeList.v6.2.Design", 
	 "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")
	]
	public class StyleHashTable : Hashtable {
		protected TreeList dest;
		public StyleHashTable(TreeList dest) {
			this.dest = dest;
		}
		[ Description("Gets or sets the value associated with a specific key.") ]
		public override object this[object key] {
			get { return base[key]; }
			// The old value is read first so the tree list is notified only on a real change. Over
			// a missing or null entry, any non-null value counts as changed, and setting an equal
			// value again sends no notice.
			set {
				object last = this[key];
				base[key] = value;
				bool changed = false;
				if(last == null) changed = last != value;
				else changed = !last.Equals(value);
				if(changed)
                    dest.OnViewStyleValueChanged(value);
			}
		}

		/// <summary>
		/// Remove comes before Add because Hashtable.Add rejects an existing key. Unlike the
		/// indexer, this notifies even when the new value equals the old one.
		/// </summary>
		public virtual void AddReplace(object key, object value) {
			if(Contains(key)) Remove(key);
			base.Add(key, value);
			dest.OnViewStyleValueChanged(value);
		}
	}

	public class TreeListHitInfo {
		TreeListColumn column;
		TreeListNode node;
		HitInfoType hitInfoType;
		Point mousePoint;
		Rectangle bounds;

		public TreeListHitInfo() {
			Clear();
		}

		internal TreeListHitInfo(TreeListHitTest ht) {
			Clear();
			Parse(ht);
		}

		internal void Clear() {
			this.column = null;
			this.node = null;
			this.hitInfoType = HitInfoType.None;
			this.mousePoint = Point.Empty;
			this.bounds = Rectangle.Empty;
		}

		/// <summary>
		/// Point, type and bounds are always copied. Column and node are set only for the hit types
		/// listed and are otherwise left unchanged.
		/// </summary>
		internal void Parse(TreeListHitTest ht) {
			mousePoint = ht.MousePoint;
			hitInfoType = ht.HitInfoType;
			bounds = ht.MouseDest;
			switch(ht.HitInfoType) {
				case HitInfoType.Empty:
				case HitInfoType.ColumnButton:
				case HitInfoType.BehindColumn:
					break;
				case HitInfoType.Column:
				case HitInfoType.ColumnEdge:
					this.column = ht.ColumnInfo.Column;
					break;
				case HitInfoType.CustomizationForm:
					if(ht.ColumnInfo != null)
						this.column = ht.ColumnInfo.Column;
					break;
				case HitInfoType.RowIndicator:
				case HitInfoType.RowIndicatorEdge:
				case HitInfoType.RowIndent:
				case HitInfoType.Row:
				case HitInfoType.RowPreview:
				case HitInfoType.Button:
				case HitInfoType.StateImage:
				case HitInfoType.SelectImage:
					this.node = ht.RowInfo.Node;
					break;
				case HitInfoType.RowFooter:
					this.node = ht.RowFooterInfo.Node;
					// The column is taken only when a footer item was recorded.
					if(ht.FooterItem != null) this.column = ht.FooterItem.Column; 
					break;
				case HitInfoType.Cell:
					this.node = ht.RowInfo.Node;
					this.column = ht.ColumnInfo.Column;
					break;
				case HitInfoType.SummaryFooter:
					if(ht.FooterItem != null) this.column = ht.FooterItem.Column;
					break;
			}
		}

		public TreeListColumn Column { get { return column; } }
		public TreeListNode Node { get { return node; } }
		public HitInfoType HitInfoType { get { return hitInfoType; } }
		public Point MousePoint { get { return mousePoint; } }
		public Rectangle Bounds { get { return bounds; } }
	}
}
