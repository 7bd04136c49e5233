/*
 * Computes a column summary over the nodes an iterator passes to Execute, with the answer read
 * from Result afterwards. The base class decides from the recursively flag whether children are
 * visited. Sum converts each cell to decimal, Average builds on Sum and counts the nodes, and
 * MinMax keeps the extreme value using NodesComparer.InternalCompare.
 */
using System;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	public abstract class TreeListOperationCalcSummary : TreeListOperation {
		protected TreeListColumn fColumn;
		protected SummaryItemType fItem;
		private bool recursively;
		public abstract object Result {
			get;
		}

		public TreeListOperationCalcSummary(TreeListColumn column, SummaryItemType item, bool recursively) {
			fColumn = column;
			fItem = item;
			this.recursively = recursively;
		}
		public override bool NeedsVisitChildren(TreeListNode node) {
			return recursively;
		}
	}

	public class TreeListOperationCalcSummarySum : TreeListOperationCalcSummary {
		protected decimal fSum;
		public TreeListOperationCalcSummarySum(TreeListColumn column, SummaryItemType item, bool recursively) 
			: base(column, item, recursively) {
			this.fSum = 0;
		}
		public override object Result {
			get { return fSum; }
		}


		public override void Execute(TreeListNode node) {
			object val = node[fColumn];
			decimal num = 0;
			// Cells that Convert.ToDecimal cannot convert, such as the text "abc", add 0 rather
			// than stopping the sum.
			try {
				num = Convert.ToDecimal(val);
			}
			catch {
				num = 0;
			}
			fSum += num;
		}
	}

	public class TreeListOperationCalcSummaryAverage : TreeListOperationCalcSummarySum {
		int count;
		public TreeListOperationCalcSummaryAverage(TreeListColumn column, SummaryItemType item, bool recursively) : base(column, item, recursively) {
			count = 0;
		}
		public override object Result {
			get {
				// Every visited node is counted, including cells that fell back to 0, so values 4,
				// "x", 8 give 12 / 3 = 4.
				if (count == 0) return 0m;
				return fSum / count;
			}
		}
		public override void Execute(TreeListNode node) {
			base.Execute(node);
			count++;
		}
	}

	public class TreeListOperationCalcSummaryMinMax : TreeListOperationCalcSummary {
		bool calcMin;
		object min_max;
		public TreeListOperationCalcSummaryMinMax(TreeListColumn column, SummaryItemType item, bool recursively) : base(column, item, recursively) {
			calcMin = item == SummaryItemType.Min;
			min_max = null;
		}
		public override object Result {
			get { return min_max; }
		}

		public override void Execute(TreeListNode node) {
			object val = node[fColumn];
			// A null cell leaves min_max null, so the next node's value becomes the starting
			// value.
			if (min_max == null) {
				min_max = val;
				return;
			}
			// A positive result means the current extreme is greater than val, so Min takes val;
			// otherwise Max takes val, which on equal values keeps the later one.
			if(NodesComparer.InternalCompare(min_max, val) > 0) {
				if(calcMin) min_max = val;
			}
			else if (!calcMin)
				min_max = val;
		}
	}
}
