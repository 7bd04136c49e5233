/*
 * Shows a list of members as a flat tree with three parts: an include checkbox, a custom-drawn
 * name cell with member and inheritance icons, and an optional make-abstract checkbox column. Each
 * node carries its IMemberInfo in Tag and holds no cell values. The display-value, editor and draw
 * events read the member for every cell, and checkbox edits write back to all selected members.
 * Rows with errors or warnings get red or blue text and a tooltip from a replaced handler state.
 * The constructor fixes column positions 0, 1 and 2, and the handlers switch on those indices.
 */
using System.Windows.Forms;
using System.Collections;

using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Handler;
using JetBrains.MelbeTra.Shell;
using JetBrains.UI.Components;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Util;
using Psi=JetBrains.MelbeTra.Psi;
using Resources=JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.UI.Fonts;
using MelbeTra;

namespace MelbeTra
{

	public class MemberListTreeControl : TreeList
	{
		/// <summary>
		/// Editable checkbox used for the include column and for make-abstract cells that may
		/// change; its CheckedChanged handler posts the edit at once.
		/// </summary>
		RepositoryItemCheckEdit myRepositoryCheckBox;
		/// <summary>
		/// Disabled, read-only checkbox shown in make-abstract cells of members that are not
		/// included or cannot change the abstract flag.
		/// </summary>
		RepositoryItemCheckEdit myRepositoryDisabledCheckBox;

		/// <summary>
		/// Name formatter shared by every instance of the control and configured once in the static
		/// constructor.
		/// </summary>
		private static Psi.DeclaredElementPresenter ourPresenter;

		public IMemberInfo[] MemberInfos
		{
			// Rebuilds all nodes, one per member, then reselects the nodes whose Tag is the same
			// object as a previously selected member. Matching is by reference, so a member passed
			// in as a new instance is not reselected. BeginUpdate and EndUpdate bracket the
			// rebuild so the tree is not redrawn node by node.
			set
			{
				Logger.Assert(value != null, "value != null");
				IMemberInfo[] selectedMembers = new IMemberInfo[Selection.Count];
				for (int i = 0; i < Selection.Count; i++)
					selectedMembers[i] = (IMemberInfo) Selection[i].Tag;
				BeginUpdate();
				ClearNodes();
				foreach (IMemberInfo memberInfo in value)
				{
					// Nodes get no cell values here; OnGetNodeDisplayValue supplies them from the
					// Tag each time a cell is shown.
					object[] args = new object[0];
					TreeListNode node = AppendNode(args, - 1);
					node.Tag = memberInfo;
				}
				foreach (IMemberInfo memberInfo in selectedMembers)
					foreach (TreeListNode node in Nodes)
						if (node.Tag == memberInfo)
							Selection.Add(node);

				EndUpdate();
			}
		}

		static MemberListTreeControl()
		{
			ourPresenter = new Psi.DeclaredElementPresenter();
			ourPresenter.LengthLimit = 20;
			ourPresenter.ShowName = Psi.NameStyle.EscapedName;
			ourPresenter.ShowParameterTypes = true;
			ourPresenter.ShowType = Psi.TypeStyle.Short;
		}

		/// <summary>
		/// A null title leaves out the make-abstract column, so the handlers' branches for column
		/// index 2 never run.
		/// </summary>
		public MemberListTreeControl(string makeAbstractColumnTitle)
		{
			myRepositoryCheckBox = new RepositoryItemCheckEdit();
			myRepositoryCheckBox.BeginInit();
			myRepositoryCheckBox.AutoHeight = false;
			myRepositoryCheckBox.CheckedChanged += new System.EventHandler(MyRepositoryCheckBox_OnCheckedChanged);
			myRepositoryCheckBox.EndInit();

			myRepositoryDisabledCheckBox = new RepositoryItemCheckEdit();
			myRepositoryDisabledCheckBox.BeginInit();
			myRepositoryDisabledCheckBox.Enabled = false;
			myRepositoryDisabledCheckBox.ReadOnly = true;
			myRepositoryDisabledCheckBox.AutoHeight = false;
			myRepositoryDisabledCheckBox.EndInit();

			ViewOptions = ViewOptionsFlags.NoFocusedFrameStyle;

			BehaviorOptions = BehaviorOptionsFlags.FocusAndDragColumnsFitsClient |
				BehaviorOptionsFlags.AutoSelectAllInEditor |
				BehaviorOptionsFlags.SelectOnStartingEdit |
				BehaviorOptionsFlags.AutoSelectLastColumnEnabled |
				BehaviorOptionsFlags.DisableRowAutoHeight;

			// Both checkbox items are registered with the tree so the per-cell editor event can
			// hand them out.
			RepositoryItems.AddRange(new RepositoryItem[] { myRepositoryCheckBox, myRepositoryDisabledCheckBox } );

			// The focused cell is drawn with the system highlight colors, so it looks like a
			// selected row.
			Styles.AddReplace("FocusedCell", new ViewStyle("FocusedCell",
				"DevExpressTreeControl",new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))), "FocusedRow", StyleOptions.None, true, false, false,
				HorzAlignment.Default, VertAlignment.Center, null,
				System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));

			GetNodeDisplayValue += new GetNodeDisplayValueEventHandler(OnGetNodeDisplayValue);
			GetCustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(OnGetCustomNodeCellEdit);
			CellValueChanged += new CellValueChangedEventHandler(OnCellValueChanged);
			ShowingEditor += new System.ComponentModel.CancelEventHandler(OnShowingEditor);
			CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(OnCustomDrawNodeCell);

			// Column 0 is the 20-pixel include checkbox and column 1 the member name; the handlers
			// below identify them only by these positions.
			TreeListColumn includedColumn = new TreeListColumn();
			includedColumn.Options = ColumnOptions.CanFocus | ColumnOptions.CanMove;
			includedColumn.VisibleIndex = 0;
			includedColumn.Width = 20;
			TreeListColumn nameColumn = new TreeListColumn();
			nameColumn.Caption = Resources.ResourcesMessages.GetExtractSuperclassDialogMemberColumnTitle();
			nameColumn.VisibleIndex = 1;
			nameColumn.Options = ColumnOptions.CanFocus |  ColumnOptions.Editable;

			if (makeAbstractColumnTitle != null)
			{
				TreeListColumn makeAbstractColumn = new TreeListColumn();
				makeAbstractColumn.Caption = makeAbstractColumnTitle;
				makeAbstractColumn.Options = ColumnOptions.CanFocus | ColumnOptions.CanMove;
				makeAbstractColumn.VisibleIndex = 2;
				makeAbstractColumn.Width = 100;
				Columns.AddRange(new TreeListColumn[] { includedColumn, nameColumn, makeAbstractColumn });
			}
			else
				Columns.AddRange(new TreeListColumn[] { includedColumn, nameColumn });
		}

		protected override void OnLoaded()
		{
			base.OnLoaded();
			// Column widths are fitted after the control has loaded.
			BestFitColumns(true);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The include column is focused before the base handles the key, so base key handling
			// works on that column whatever cell was focused.
			FocusedColumn = Columns[0];
			base.OnKeyDown(e);
		}

		private void OnCustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
		{
			// Only the name column is painted here, and Handled stops default drawing for it;
			// other columns keep default drawing. Each icon is centered vertically: a 20-pixel row
			// with a 16-pixel icon gives an offset of 2. When GetIcons returns only the member
			// icon, the text still starts after the width of implements.gif, so names line up with
			// rows that show an inheritance icon. The text is centered by its typographic measured
			// height.
			if (e.Column.AbsoluteIndex == 1)
			{
				System.Drawing.Brush backBrush = ViewInfo.RowsInfo[e.Node].Style.BackBrush;
				System.Drawing.Brush foreBrush = ViewInfo.RowsInfo[e.Node].Style.ForeBrush;
				e.Graphics.FillRectangle(backBrush, e.Bounds);

				System.Drawing.Image[] icons = GetIcons((IMemberInfo) e.Node.Tag);
				float currentPosition = e.Bounds.Left;
				foreach (System.Drawing.Image icon in icons)
				{
					int diff = (e.Bounds.Height - icon.Height)/2;
					e.Graphics.DrawImage(icon, currentPosition, e.Bounds.Top + diff, icon.Width, icon.Height);
					currentPosition += icon.Width;
				}
				//KLUDGE: image size is incorrect for 'overrides'
				if (icons.Length == 1)
					currentPosition += Resources.ResourceLoader.GetImage("implements.gif").Width;

				string memberName = GetString((IMemberInfo) e.Node.Tag);
				System.Drawing.SizeF stringSize =
					e.Graphics.MeasureString(memberName, FontsManager.Instance.DialogFont,
											   System.Drawing.PointF.Empty, System.Drawing.StringFormat.GenericTypographic);
				e.Graphics.DrawString(memberName, FontsManager.Instance.DialogFont,
										GetBrush(foreBrush, e.Node), currentPosition, e.Bounds.Top + (e.Bounds.Height - stringSize.Height)/2.0f);
				e.Handled = true;
			}
			else
				e.Handled = false;
		}

		private System.Drawing.Brush GetBrush(System.Drawing.Brush foreBrush, TreeListNode node)
		{
			// An error color takes precedence over a warning color. Selected rows keep the style
			// brush, so their text stays in the highlight color.
			if (!node.TreeList.Selection.Contains(node))
			{
				IMemberInfo memberInfo = (IMemberInfo) node.Tag;
				if (memberInfo.HasError)
					return System.Drawing.Brushes.Red;
				if (memberInfo.HasWarning)
					return System.Drawing.Brushes.Blue;
			}
			return foreBrush;
		}

		private string GetString(IMemberInfo memberInfo)
		{
			return ourPresenter.Format(memberInfo.DeclaredElement);
		}

		private System.Drawing.Image[] GetIcons(IMemberInfo memberInfo)
		{
			// The first image is always the member icon. At most one inheritance icon follows, and
			// it is the combined icon when the member both implements and overrides, so the array
			// holds one or two entries.
			ArrayList icons = new ArrayList();
			icons.Add(Shell.Instance.ModelIconsManager.GetImage(memberInfo.DeclaredElement, true));
			Psi.IOverridableMember overridableMember = memberInfo.DeclaredElement as Psi.IOverridableMember;
			if (overridableMember != null)
			{
				MemberPresentationUtil.IconInfo iconInfo = MemberPresentationUtil.GetInheritanceInfo(overridableMember);
				if (iconInfo.Implements && iconInfo.Overrides)
					icons.Add(Resources.ResourceLoader.GetImage("overridesAndImplements.gif"));
				else
				{
					if (iconInfo.Implements)
						icons.Add(Resources.ResourceLoader.GetImage("implements.gif"));
					if (iconInfo.Overrides)
						icons.Add(Resources.ResourceLoader.GetImage("overrides.gif"));
				}
			}
			return (System.Drawing.Image[]) icons.ToArray(typeof (System.Drawing.Image));
		}

		private void OnShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Blocks the make-abstract editor for members that are not included or may not change
			// the flag; this matches the disabled checkbox chosen in OnGetCustomNodeCellEdit.
			if (FocusedColumn.AbsoluteIndex == 2)
			{
				IMemberInfo memberInfo = (IMemberInfo) FocusedNode.Tag;
				e.Cancel = !memberInfo.CanChangeAbstract || !memberInfo.Included;
			}
		}

		private void MyRepositoryCheckBox_OnCheckedChanged(object sender, System.EventArgs e)
		{
			// Posting the value on each click raises CellValueChanged at once, not when the editor
			// closes; Focus then returns keyboard focus to the tree.
			PostEditor();
			Focus();
		}

		/// <summary>
		/// A checkbox change applies to every selected member, not only the edited row; the
		/// make-abstract box only to those whose own box is enabled (see OnGetCustomNodeCellEdit).
		/// </summary>
		private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			IMemberInfo[] selectedMembers = new IMemberInfo[Selection.Count];
			for (int i = 0; i < Selection.Count; i++)
				selectedMembers[i] = (IMemberInfo) Selection[i].Tag;
			switch(e.Column.AbsoluteIndex)
			{
				case 0:
					foreach (IMemberInfo infoMember in selectedMembers)
						infoMember.Included = (bool) e.Value;
					// Repaint is needed because the editor and enabled state of each make-abstract
					// cell depend on Included.
					Refresh();
					break;
				case 2:
					foreach (IMemberInfo infoMember in selectedMembers)
						if (infoMember.Included && infoMember.CanHaveAbstract && infoMember.CanChangeAbstract)
							infoMember.MakeAbstract = (bool) e.Value;
					break;
			}
		}

		private void OnGetCustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
		{
			if (e.Column.AbsoluteIndex == 0)
				e.RepositoryItem = myRepositoryCheckBox;
			else if (e.Column.AbsoluteIndex == 2)
			{
				IMemberInfo memberInfo = (IMemberInfo) e.Node.Tag;
				// Members that cannot have the abstract flag get no checkbox in column 2, and
				// OnGetNodeDisplayValue leaves their value unset.
				if (memberInfo.CanHaveAbstract)
				{
					if (!memberInfo.Included || !memberInfo.CanChangeAbstract)
						e.RepositoryItem = myRepositoryDisabledCheckBox;
					else
						e.RepositoryItem = myRepositoryCheckBox;
				}
			}
		}

		private void OnGetNodeDisplayValue(object sender, GetNodeDisplayValueEventArgs e)
		{
			IMemberInfo memberInfo = (IMemberInfo) e.Node.Tag;
			if (e.Column.AbsoluteIndex == 0)
				e.Value = memberInfo.Included;
			else if (e.Column.AbsoluteIndex == 1)
				e.Value = "";
			else if (e.Column.AbsoluteIndex == 2 && memberInfo.CanHaveAbstract)
				e.Value = memberInfo.MakeAbstract;
		}

		/// <summary>
		/// Supplies the view info below, which changes how hit tests report object tips.
		/// </summary>
		protected override TreeListViewInfo CreateViewInfo()
		{
			return new MyViewInfo(this);
		}

		protected override TreeListHandler CreateHandler()
		{
			// Supplies the handler below, whose regular state builds the error and warning
			// tooltips.
			return new MyTreeHandler(this);
		}

		private class MyTreeHandler : TreeListHandler
		{
			public MyTreeHandler(TreeList treeList) : base(treeList)
			{
			}

			protected override TreeListControlState CreateState(TreeListState state)
			{
				switch(state)
				{
					// Only the regular state is replaced; every other state comes from the base
					// handler.
					case TreeListState.Regular : return new MyRegularState(this); 
					default : return base.CreateState(state);
				}
			}

			private class MyRegularState : TreeListHandler.RegularState 
			{
				public MyRegularState(TreeListHandler handler) : base(handler) {} 

				/// <summary>
				/// Name cells of members with an error or a warning get a tooltip with the member's
				/// ToolTip text. It shows the error icon, or the warning icon when there is no
				/// error. Every other point falls back to the base result.
				/// </summary>
				public override ToolTipControlInfo GetObjectTipInfo(System.Drawing.Point point)
				{
					TreeListHitTest hitTest = GetHitTest(point);
					if (hitTest.HitInfoType == HitInfoType.CellObjectTip && hitTest.Column.AbsoluteIndex == 1)
					{
						IMemberInfo memberInfo = (IMemberInfo) hitTest.Node.Tag;
						if (memberInfo.HasError || memberInfo.HasWarning)
						{
							string tipText = memberInfo.ToolTip;
							ToolTipIconType iconType = ToolTipIconType.None;
							if (memberInfo.HasError)
								iconType = ToolTipIconType.Error;
							else if (memberInfo.HasWarning)
								iconType = ToolTipIconType.Warning;
							return new ToolTipControlInfo(hitTest.CellInfo, tipText, true, iconType);
						}
						else
							return base.GetObjectTipInfo(point);
					}
					return base.GetObjectTipInfo(point);
				}
			}
		}

		private class MyViewInfo: TreeListViewInfo
		{
			public MyViewInfo(TreeList treeList) : base(treeList) {}

			public override TreeListHitTest GetHitTest(System.Drawing.Point pt)
			{
				// A hit reported as ObjectTip becomes NothingSpecial, so no tip is offered for it;
				// CellObjectTip hits pass through to MyRegularState.
				TreeListHitTest hitTest = base.GetHitTest(pt);
				if (hitTest.HitInfoType == HitInfoType.ObjectTip)
					hitTest.HitInfoType = HitInfoType.NothingSpecial;
				return hitTest;
			}
		}
	}
}
