/*
 * Connects the tree list control to its bound list, printing, layout storage, XML data exchange, a
 * data navigator, tooltips and column management. A currency-manager position change moves node
 * focus, while printing and export calls go to a printer object and a print helper. Layout is
 * saved and restored through XML, registry or stream serializers. Node data is written and read as
 * XML through a serialization helper, and columns are focused, validated, best-fitted, customized
 * and resized. Most multi-step operations run between BeginUpdate and EndUpdate, and the
 * deserializing and list-changed counters are shared state that must stay balanced.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.Accessibility;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Accessibility;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {	
	public partial class TreeList : EditorContainer, DevExpress.XtraPrinting.IPrintable, IXtraSerializable, INavigatableControl, 
		IToolTipControlClient, IAppearanceOwner, ISupportLookAndFeel, IDXManagerPopupMenu, IAccessibleGrid, IXtraSerializableLayout {
		#region Currency manager
		/// <summary>
		/// Position is treated as a node Id here. For example, if the focused node has Id 3 and
		/// Position is 5, the node with Id 5 is looked up and focused; if they already match, only
		/// the handler is notified.
		/// </summary>
		protected virtual void CurrencyManager_PositionChanged(object sender, EventArgs e) {
			int position = FocusedNode == null ? -1 : FocusedNode.Id;
			if(position != Position) { 
				// While the focused node is the one being deleted, this returns before the handler
				// is notified, so focus is not moved away from the node that is being removed.
				if (FocusedNode != null && FocusedNode.Id == this.deletingNodeID) return; 
				TreeListNode focused = FindNodeByID(Position);
				FocusedNode = focused;
			}
			Handler.OnPositionChanged();
		}
		protected virtual void CurrencyManager_ItemChanged(object sender, ItemChangedEventArgs e) {
			// Only a reset of the currency manager, as decided by Data, triggers a full rebind;
			// other item changes are not handled here.
			if(Data.CurrencyManagerWasReset(sender as CurrencyManager, e)) UpdateDataSource(true);
		}
		protected internal virtual void BeginLockListChanged() {
			// Each call must be matched by a CancelLockListChanged call so the counter returns to
			// its earlier value.
			lockListChanged ++;
		}
		protected internal virtual void CancelLockListChanged() {
			lockListChanged --;
		}
		protected internal virtual void RejectCurrentChanges() {
			// This does nothing unless the focused node has unsaved edits; otherwise the edit is
			// cancelled, the flag is cleared and the rows are refreshed so the restored values are
			// shown.
			if(!IsFocusedNodeDataModified) return;
			CancelCurrentEdit();
			isFocusedNodeDataModified = false;
			RefreshRowsInfo();
		}
		#endregion Currency manager
		
		private void RefreshColumnHandles() {
			// Each column's handle becomes the position of its FieldName in the data columns, so
			// it must be rerun after the data columns change.
			foreach (TreeListColumn col in Columns) 
				col.columnHandle = Data.Columns.IndexOf(col.FieldName);			
		}
		
		#region Column visual offset
		protected TreeListColumn CreateColumn(DataColumnInfo info) {
			// Returns null when service columns are excluded and this name is one of them, or when
			// the collection declines to add the column.
			if(!OptionsBehavior.PopulateServiceColumns && InServiceColumns(info.ColumnName)) return null;
			TreeListColumn column = Columns.Add(info);
			if(column == null) return null;
			// A read-only data column makes the new column read-only, and its format is then set
			// up from the data type.
			if(info.ReadOnly) column.OptionsColumn.ReadOnly = true;
			((TreeListColumn.ColumnFormatInfo)column.Format).ApplyColumnType(info.Type);
			return column;
		}
		protected internal virtual void OnColumnUnboundChanged(TreeListColumn column) {
			// Data is told first so that the column's type is updated before the change is
			// applied; while loading, only the data side is updated.
			Data.OnColumnTypeChanged(column);
			if(!IsLoading) InternalColumnChanged(column);
		}
		#endregion Column visual offset
		#region IXtraSerializable Members

		public object InternalGetService(Type service) {
			// Three service types are answered directly from the control's own parts; a null or
			// any other type falls through to GetService.
			if(service != null){
				if(service.Equals(typeof(DataColumnInfoCollection))) return Data.Columns;
				if(service.Equals(typeof(IDesignNotified))) return Handler;
				if(service.Equals(typeof(TreeListPrintInfo))) return printer.PrintInfo;
			}
			return GetService(service);
		}

		#endregion
		#region IBasePrintable members
		void DevExpress.XtraPrinting.IBasePrintable.Finalize(IPrintingSystem ps, ILink link) {
			// The printer is released only if it exists; Initialize, by contrast, uses it without
			// a check.
			if (printer != null) printer.Release();
		}
		void DevExpress.XtraPrinting.IBasePrintable.Initialize(IPrintingSystem ps, ILink link) {
			// The current viewInfo is passed so that the printed output is built from the view's
			// present layout.
			printer.Initialize(ps, link, viewInfo);
		}
		void DevExpress.XtraPrinting.IBasePrintable.CreateArea(string areaName, DevExpress.XtraPrinting.IBrickGraphics graph) {
			printer.CreateArea(areaName, graph);
		}
		#endregion
		#region IPrintable members
		void DevExpress.XtraPrinting.IPrintable.AcceptChanges() {
			printer.AcceptChanges();
		}
		void DevExpress.XtraPrinting.IPrintable.RejectChanges() {
			printer.RejectChanges();
		}
		void DevExpress.XtraPrinting.IPrintable.ShowHelp() {
			printer.ShowHelp();
		}
		bool DevExpress.XtraPrinting.IPrintable.SupportsHelp() {
			return printer.SupportsHelp();
		}
		bool DevExpress.XtraPrinting.IPrintable.HasPropertyEditor() {
			return printer.HasPropertyEditor();
		}
		UserControl DevExpress.XtraPrinting.IPrintable.PropertyEditorControl {
			get {
				return printer.PropertyEditorControl;
			}
		}
		/// <summary>
		/// This property is write-only; it hands the cell being printed to the painter's drawnCell
		/// field.
		/// </summary>
		internal CellInfo PrintingCell { set { painter.drawnCell = value; } }
		#endregion Available Printing Functions
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsPrintingAvailable { get { return PrintHelper.IsPrintingAvailable; } }
		public void ShowPrintPreview() {
			PrintHelper.ShowPreview(this);
		}
		public void Print() {
			PrintHelper.Print(this);
		}

		#region IXtraSerializable members
		/// <summary>
		/// True while at least one deserialization started by OnStartDeserializing has not yet
		/// ended.
		/// </summary>
		protected virtual bool IsDeserializing { get { return lockDeserializing != 0; } }
		void IXtraSerializable.OnStartDeserializing(LayoutAllowEventArgs e) {
			RaiseBeforeLoadLayout(e);
			// If a BeforeLoadLayout handler sets Allow to false, the counter is left unchanged.
			if(!e.Allow)return;
			lockDeserializing++;
		}
		void IXtraSerializable.OnEndDeserializing(string restoredVersion) {
			// The counter is decremented unconditionally, and OnLoadedCore runs in the finally
			// block even if a LayoutUpgrade handler throws.
			lockDeserializing--;
			try {
				// The upgrade event fires only when the stored layout version differs from the
				// current LayoutVersion.
				if(restoredVersion != LayoutVersion)
				   RaiseLayoutUpgrade(new LayoutUpgadeEventArgs(restoredVersion));
			} finally{
				OnLoadedCore();
			}
		}
		/// <summary>
		/// Saving the layout needs no preparation or cleanup here.
		/// </summary>
		void IXtraSerializable.OnStartSerializing() {}
		void IXtraSerializable.OnEndSerializing() {}
		#endregion
		public virtual void SaveLayoutToXml(string xmlFile) { 
			// XML files and streams both use the XML serializer; only the registry methods use the
			// registry serializer.
			SaveLayoutCore(new XmlXtraSerializer(), xmlFile);
		}
		public virtual void RestoreLayoutFromXml(string xmlFile) {
			RestoreLayoutCore(new XmlXtraSerializer(), xmlFile);
		}
		public virtual void SaveLayoutToRegistry(string path) {
			SaveLayoutCore(new RegistryXtraSerializer(), path);
		}
		public virtual void RestoreLayoutFromRegistry(string path) {
			RestoreLayoutCore(new RegistryXtraSerializer(), path);
		}
		public virtual void SaveLayoutToStream(System.IO.Stream stream) {
			SaveLayoutCore(new XmlXtraSerializer(), stream);
		}
		public virtual void RestoreLayoutFromStream(System.IO.Stream stream) {
			RestoreLayoutCore(new XmlXtraSerializer(), stream);
		}
		protected virtual void SaveLayoutCore(XtraSerializer serializer, object path) {
			// The path is either a Stream or any other object whose ToString gives the target. The
			// runtime type name is used as the root name, so a derived control writes its layout
			// under its own type name.
			System.IO.Stream stream = path as System.IO.Stream;
			if(stream != null)
				serializer.SerializeObject(this, stream, GetType().Name);
			else 
				serializer.SerializeObject(this, path.ToString(), this.GetType().Name);
		}
		protected virtual void RestoreLayoutCore(XtraSerializer serializer, object path) {
			System.IO.Stream stream = path as System.IO.Stream;
			if(stream != null)
				serializer.DeserializeObject(this, stream, this.GetType().Name);
			else 
				serializer.DeserializeObject(this, path.ToString(), this.GetType().Name);
			// After restoring, LayoutChanged recalculates the view from the restored properties.
			LayoutChanged();
		}
		public virtual void ExportToRtf(System.IO.Stream stream){
			// Every export method silently does nothing when printing is not available.
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToRtf(this, stream);
		}
		public virtual void ExportToRtf(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToRtf(this, fileName);
		}
		public virtual void ExportToPdf(System.IO.Stream stream){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToPdf(this, stream);
		}
		public virtual void ExportToPdf(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToPdf(this, fileName);
		}
		public virtual void ExportToHtml(System.IO.Stream stream){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToHtml(this, stream);
		}
		public virtual void ExportToHtml(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToHtml(this, fileName);
		}
		public virtual void ExportToText(System.IO.Stream stream){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToText(this, stream);
		}
		public virtual void ExportToText(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToText(this, fileName);
		}
		public virtual void ExportToXls(System.IO.Stream stream){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToXls(this, stream);
		}
		public virtual void ExportToXls(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToXls(this, fileName);
		}
		/// <summary>
		/// The MHT overloads differ only in which of the charset, title and compression options
		/// they pass on to the print helper.
		/// </summary>
		public virtual void ExportToMht(System.IO.Stream stream, string htmlCharSet, string title, bool compressed) {
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToMht(this, stream, htmlCharSet, title, compressed);
		}
		public virtual void ExportToMht(string fileName){
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToMht(this, fileName);
		}
		public virtual void ExportToMht(string fileName, string htmlCharSet) {
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToMht(this, fileName, htmlCharSet);
		}
		public virtual void ExportToMht(string fileName, string htmlCharSet, string title, bool compressed) {
			if(PrintHelper.IsPrintingAvailable)
				PrintHelper.ExportToMht(this, fileName, htmlCharSet, title, compressed);
		}
		#region Xml Export/Import
		public virtual void ExportToXml(System.IO.Stream stream) { 
			// Each XML export and import builds a serializer for the helper type, and that helper
			// carries the node data.
			ExportToXmlCore(new XmlSerializer(typeof(TreeListXmlSerializationHelper)), stream); 
		}
		public virtual void ExportToXml(string xmlFile) { 
			ExportToXmlCore(new XmlSerializer(typeof(TreeListXmlSerializationHelper)), xmlFile); 
		}
		public virtual void ImportFromXml(System.IO.Stream stream) { 
			ImportFromXmlCore(new XmlSerializer(typeof(TreeListXmlSerializationHelper)), stream); 
		}
		public virtual void ImportFromXml(string xmlFile) { 
			ImportFromXmlCore(new XmlSerializer(typeof(TreeListXmlSerializationHelper)), xmlFile); 
		}
		protected virtual void ExportToXmlCore(XmlSerializer serializer, object path) {
			// An empty tree writes nothing, and with a file name no file is created.
			if(Nodes.Count == 0) return;
			TreeListXmlSerializationHelper xmlSerializationHelper = new TreeListXmlSerializationHelper();
			xmlSerializationHelper.TreeList = this;
			// The helper is given this tree and prepared before any stream is opened.
			xmlSerializationHelper.OnBeforeSerializing();
			System.IO.Stream stream = null;
			try {
				// A file name opens a FileStream with FileMode.Create, which overwrites any
				// existing file. If the path is neither a string nor a Stream, the stream stays
				// null and nothing is written.
				if(path is string) 
					stream = new System.IO.FileStream(path as string, System.IO.FileMode.Create);
				else 
					stream = path as System.IO.Stream;
				if(stream != null)
					serializer.Serialize(stream, xmlSerializationHelper);
			} 
			catch { throw; } 
			finally { if(stream is System.IO.FileStream) ((System.IO.FileStream)stream).Close(); }
		}
		protected virtual void ImportFromXmlCore(XmlSerializer serializer, object path) {
			// Import works only in unbound mode, and not while an update lock is held or the
			// control is being disposed.
			if(!IsUnboundMode || IsLockUpdate || TreeListDisposing) return;
			System.IO.Stream stream = null;
			// BeginUpdate and BeginUnboundLoad are undone in reverse order in the finally block,
			// which also runs on the early returns below.
			BeginUpdate();
			BeginUnboundLoad();
			try {
				if(path is string) 
					stream = new System.IO.FileStream(path as string, System.IO.FileMode.Open);
				else 
					stream = path as System.IO.Stream;
				XmlTextReader reader = new XmlTextReader(stream);
				// With XmlResolver set to null, the reader does not fetch external resources
				// referenced by the document.
				reader.XmlResolver = null;
				if(reader == null ||  !serializer.CanDeserialize(reader)) return;
				TreeListXmlSerializationHelper xmlSerializationHelper = null;
				// A null result ends the import with the tree unchanged, apart from the update and
				// load calls.
				if((xmlSerializationHelper = (TreeListXmlSerializationHelper)serializer.Deserialize(reader)) == null) return;
				xmlSerializationHelper.TreeList = this;
				// The helper applies its deserialized data to this tree.
				xmlSerializationHelper.OnAfterDeserializing();
			} 
			finally { 
				if(stream is System.IO.FileStream) ((System.IO.FileStream)stream).Close(); 
				EndUnboundLoad();
				EndUpdate();
			}
		}
		#endregion Xml Export/Import
		#region INavigatableControl Members
		void INavigatableControl.AddNavigator(INavigatorOwner owner) {
			// Navigator registration is forwarded to navigationHelper.
			navigationHelper.AddNavigator(owner);
		}
		void INavigatableControl.RemoveNavigator(INavigatorOwner owner) {
			navigationHelper.RemoveNavigator(owner);
		}

		/// <summary>
		/// The navigator sees visible nodes as records and the focused row index as its position,
		/// so it moves through rows as displayed and not through data source positions.
		/// </summary>
		int INavigatableControl.RecordCount { get { return VisibleNodesCount; } }
		int INavigatableControl.Position { get { return FocusedRowIndex; } }

		/// <summary>
		/// For example, with 20 visible nodes and 5 visible rows, focus at row 14 gives 14 + 5 &lt;
		/// 19, which is false, so NextPage is disabled. Focus at row 5 gives 5 - 5 &gt; -1, which
		/// is true, so PrevPage is enabled. Button types not listed return false.
		/// </summary>
		bool INavigatableControl.IsActionEnabled(DevExpress.XtraEditors.NavigatorButtonType type) {
			switch(type) {
				case DevExpress.XtraEditors.NavigatorButtonType.First:
				case DevExpress.XtraEditors.NavigatorButtonType.Prev:
					return FocusedRowIndex > 0;
				case DevExpress.XtraEditors.NavigatorButtonType.Last:
				case DevExpress.XtraEditors.NavigatorButtonType.Next:
					return FocusedRowIndex < ((INavigatableControl)this).RecordCount - 1;
				case DevExpress.XtraEditors.NavigatorButtonType.NextPage:
					return ((INavigatableControl)this).Position + ViewInfo.VisibleRowCount < ((INavigatableControl)this).RecordCount - 1;
				case DevExpress.XtraEditors.NavigatorButtonType.PrevPage:
					return ((INavigatableControl)this).Position - ViewInfo.VisibleRowCount > -1;
				case DevExpress.XtraEditors.NavigatorButtonType.Append:
					return Data.CanAdd;
				case DevExpress.XtraEditors.NavigatorButtonType.Remove:
					return FocusedNode != null && Data.CanRemove(FocusedNode);
				case DevExpress.XtraEditors.NavigatorButtonType.Edit:
					return CanShowEditor;
				case DevExpress.XtraEditors.NavigatorButtonType.EndEdit:
				case DevExpress.XtraEditors.NavigatorButtonType.CancelEdit:
					return ActiveEditor != null;
			}
			return false;
		}

		private TreeListNode AppendParent {
			get {
				// When Shift is held, the focused node becomes the parent of an appended node;
				// otherwise this returns null.
				if((Control.ModifierKeys & Keys.Shift)==0) return null;
				return FocusedNode;
			}
		}
		void INavigatableControl.DoAction(DevExpress.XtraEditors.NavigatorButtonType type) {
			switch(type) {
				case DevExpress.XtraEditors.NavigatorButtonType.First:
					FocusedRowIndex = 0;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Last:
					FocusedRowIndex = ((INavigatableControl)this).RecordCount - 1;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Next:
					FocusedRowIndex ++;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Prev:
					FocusedRowIndex --;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.PrevPage:
					FocusedRowIndex -= ViewInfo.VisibleRowCount;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.NextPage:
					FocusedRowIndex += ViewInfo.VisibleRowCount;
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Append:
					// Without Shift, -1 is passed as the parent Id.
					AppendNode(null, AppendParent == null ? -1 : AppendParent.Id);
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Remove:
					DeleteNode(FocusedNode);
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.CancelEdit:
					HideEditor();
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.EndEdit:
					CloseEditor();
					break;
				case DevExpress.XtraEditors.NavigatorButtonType.Edit:
					ShowEditor();
					break;
			}
		}
		#endregion INavigatableControl Members
		#region IToolTipControlClient Members
		bool IToolTipControlClient.ShowToolTips { get { return OptionsBehavior.ShowToolTips; } }
		ToolTipControlInfo IToolTipControlClient.GetObjectInfo(Point point) {
			return Handler.GetObjectTipInfo(point);
		}
		#endregion
		#region IAppearanceOwner Members
		bool IAppearanceOwner.IsLoading { get { return IsLoading; } }
		#endregion
		#region Column manipulations function
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeListColumn FocusedColumn {
			// The getter indexes VisibleColumns by FocusedCellIndex.
			get { return VisibleColumns[FocusedCellIndex]; }
			set {
				// Null, already-focused, non-focusable, foreign or hidden columns are ignored. The
				// editor is closed before the cell index moves, so a pending edit ends on the old
				// column.
				if(FocusedColumn == value) return;
				if(value == null) return;
				if(!value.OptionsColumn.AllowFocus) return;
				if(value.TreeList != this)return;
				if(value.VisibleIndex == -1)return;
				CloseEditor();
				FocusedCellIndex = value.VisibleIndex;
			}
		}
		[Browsable(false)]
		public int VisibleColumnCount {
			get { return VisibleColumns.Count; }
		}
		[Browsable(false)]
		public virtual bool HasColumnErrors { 
			get { return ErrorInfo.HasErrors; }
		}
		protected virtual ErrorInfo ErrorInfo { get { return errorInfo; } }
		protected internal virtual CloneInfoCollection CloneInfoList { get { return cloneInfoList; } }
		protected internal virtual string GetColumnError(TreeListColumn column, TreeListNode node) {
			// For the focused node or a null node, the single-argument overload is used, which
			// also checks errors set with SetColumnError. For other nodes, only the data-source
			// error is read, and a null column gives the row-level error.
			if(node == FocusedNode || node == null) return GetColumnError(column);
			if(column == null) return Data.GetErrorText(node.Id);
			return Data.GetColumnErrorText(node.Id, column.ColumnHandle);
		}
		public virtual string GetColumnError(TreeListColumn column) {
			// Errors set with SetColumnError take precedence when they are non-empty; otherwise
			// the data-source error for the focused node is returned, and a null column gives the
			// row-level text.
			if(this.FocusedNode == null) return null;
			string error = ErrorInfo[column];
			if(error != null && error.Length > 0) return error;
			if(column == null) return this.Data.GetErrorText(FocusedNode.Id);
			return this.Data.GetColumnErrorText(FocusedNode.Id, column.ColumnHandle);
		}
		public virtual void SetColumnError(TreeListColumn column, string errorText) {
			// This is ignored when no node is focused. The text is stored per column and is read
			// back only for the focused node.
			if(this.FocusedNode == null) return;
			ErrorInfo[column] = errorText;
		}
		public virtual void ClearColumnErrors() {
			ErrorInfo.ClearErrors();
		}
		protected virtual void OnErrorInfo_Changed(object sender, EventArgs e) {
			// Rows are refreshed so that they redraw with the new error state.
			RefreshRowsInfo();
		}
		public virtual void PopulateColumns() {
			// Data columns are loaded, fitted and then given handles. The finally block restores
			// widths and ends the update even if loading throws.
			BeginUpdate();
			try {
				LoadDataColumns();
				FitColumns();
				RecalcColumnHandles();
			} 
			finally {
				RestoreColumnWidths();
				EndUpdate();
			}
			// Focus is reset to the first cell only outside initialization.
			if(!IsIniting) FocusedCellIndex = 0;
		}
		public virtual void BestFitColumns() {
			BestFitColumns(false);
		}
		public virtual void BestFitColumns(bool applyAutoWidth) {
			if(this.VisibleColumns.Count == 0) return;
			// The total starts at the indicator width. For example, an indicator of 20 and best
			// widths of 50, 80 and 60 give 210; with a client width of 400, 190 pixels are left to
			// spread.
			int visibleWidth = viewInfo.ViewRects.IndicatorWidth;
			foreach(TreeListColumn column in this.VisibleColumns) {
				column.SetVisibleWidth(CalcColumnBestWidth(column));
				visibleWidth += column.VisibleWidth;
			}
			BeginUpdate();
			try {
				// Auto width mode always forces the free width to be spread, but this is skipped
				// when CheckMinColumnWidthes returns true.
				if(IsAutoWidth) applyAutoWidth = true;
				if(applyAutoWidth && !CheckMinColumnWidthes()) {
					ArrayList widthes = CreateColumnWidthesList(0);
					int freeWidth = ClientWidth - visibleWidth;
					ResizeColumns(0, freeWidth, widthes);					
					RestoreColumnsVisibleWidthes(0, widthes);
				}
			} finally {
				RestoreColumnWidths();
				// The finally block recomputes the total column width and marks the footer
				// rectangles for recalculation, even if resizing throws.
				viewInfo.CalcColumnTotalWidth();
				viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
				EndUpdate();
			}
		}
		public void ColumnsCustomization() {
			ColumnsCustomization(TreeListCustomizationForm.DefaultFormLocation);
		}
		public virtual void ColumnsCustomization(Point location) {
			// Any existing customization form is destroyed first, so only one exists at a time.
			DestroyCustomization();
			this.customizationForm = new TreeListCustomizationForm(this, Handler);
			// The hide event is raised when the form is disposed, whether by DestroyCustomization
			// or otherwise.
			CustomizationForm.Disposed += new EventHandler(RaiseHideCustomizationForm);
			Form form = FindForm();
			// As an owned form it stays in front of the containing form and closes with it.
			if(form != null) form.AddOwnedForm(CustomizationForm);
			CustomizationForm.ShowCustomization(location);
			RaiseShowCustomizationForm();
		}
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("You should use the 'ColumnsCustomization' method instead of 'CreateCustomization'")]
		public virtual void CreateCustomization() {
			ColumnsCustomization();
		}
		public virtual void DestroyCustomization() {
			// The form is detached from its owner before Dispose, and the field is cleared so that
			// a later call does nothing.
			if(this.customizationForm != null) {
				Form form = FindForm();
				if(form != null) form.RemoveOwnedForm(CustomizationForm);				
				this.customizationForm.Dispose();
				this.customizationForm = null;
			}
		}
		public TreeListColumn GetColumnByColumnHandle(int columnHandle) {
			// This is a linear search over all columns and returns null when no handle matches.
			foreach(TreeListColumn column in this.Columns) 
				if(column.ColumnHandle == columnHandle) return column;
			return null;
		}
		public TreeListColumn GetColumnByVisibleIndex(int visibleIndex) {
			return VisibleColumns[visibleIndex];
		}
		public TreeListColumn GetSortColumn(int sortIndex) {
			// While sorting is locked, the sorted list is bypassed and columns with a sort order
			// are counted in collection order instead. For example, with A (none), B (ascending)
			// and C (descending), index 1 returns C; an index past the end returns null.
			if(lockSort == 0) return SortedColumns[sortIndex];
			int sortedIndex = 0;
			foreach(TreeListColumn column in this.Columns) {
				if(column.SortOrder == SortOrder.None) continue;
				if(sortIndex == sortedIndex) return column;
				sortedIndex ++;
			}
			return null;
		}
		#endregion Column manipulations functios
		#region Serialization
		protected virtual void XtraClearColumns(XtraItemEventArgs e) {
			// Existing columns are cleared only when the stored layout has no column items;
			// otherwise they are kept so that stored items can be matched to them.
			if(e.Item.ChildProperties == null || e.Item.ChildProperties.Count == 0) this.Columns.Clear();
		}
		protected virtual object XtraCreateColumnsItem(XtraItemEventArgs e) {
			TreeListColumn column = this.Columns.Add();
			return column;
		}
		protected virtual object XtraFindColumnsItem(XtraItemEventArgs e) {
			// A stored column is matched by Name first; an empty or missing name falls back to
			// FieldName, and null means a new column is created.
			if(e.Item.ChildProperties == null) return null;
			string searchedColumnName = null;
			DevExpress.Utils.Serializing.Helpers.XtraPropertyInfo info = e.Item.ChildProperties["Name"];
			if(info != null && info.Value != null) searchedColumnName = info.Value.ToString();
			if(searchedColumnName != null && searchedColumnName != string.Empty) return this.Columns.ColumnByName(searchedColumnName);
			info = e.Item.ChildProperties["FieldName"];
			if(info != null && info.Value != null) return this.Columns[info.Value.ToString()];
			return null;
		}
		#endregion
		internal void SetColumnHandle(TreeListColumn column) {
			// The handle comes from the data columns by field name, so it follows the column's
			// current FieldName.
			column.SetColumnHandle(Data.GetColumnHandleByFieldName(column.FieldName));
		}
		#region Customization Form functions
		private void RefreshCustomizationForm() {
			if(CustomizationForm != null) {
				CustomizationForm.FillListBox();
			}
		}
		#endregion
		protected internal virtual int CalcColumnBestWidth(TreeListColumn column) {
			// The operation visits nodes through nodesIterator to measure the width each cell
			// needs. A graphics context is acquired for the measuring and released even if the
			// operation throws.
			TreeListOperationColumnBestWidth operation = new TreeListOperationColumnBestWidth(this, column);
			viewInfo.GInfo.AddGraphics(null);
			try {
				nodesIterator.DoOperation(operation);
			} 
			finally {
				viewInfo.GInfo.ReleaseGraphics();
			}
			return operation.BestWidth;
		}
		protected internal virtual int GetColumnIndent(TreeListColumn column) {
			// Only the first visible column carries the extra first-column indent; every other
			// column gets 0.
			int add = 0;
			if(column.VisibleIndex == 0) 
				add += viewInfo.FirstColumnIndent;
			return add;
		}
		internal int GetColumnAbsoluteIndex(TreeListColumn column) {
			return Columns.IndexOf(column);
		}
		
		protected internal bool IsValidColumnHandle(int columnHandle) {
			return Data.IsValidColumnHandle(columnHandle);
		}
		/// <summary>
		/// The first visible column holds extra width equal to the first-column indent, so that
		/// width moves with the first position. For example, with an indent of 18, a column moved
		/// to position 0 grows from 100 to 118, and the old first column, now second, shrinks from
		/// 150 to 132.
		/// </summary>
		internal void ColumnMoved(int visibleIndexTo, int visibleIndexFrom, TreeListColumn focusCol) {
			int firstIndent = viewInfo.FirstColumnIndent;
			BeginUpdate();
			if(visibleIndexTo == 0) {
				if(VisibleColumns.Count > 0) {
					TreeListColumn col = VisibleColumns[0] as TreeListColumn;
					col.SetVisibleWidth(col.VisibleWidth + firstIndent);
					if(VisibleColumns.Count > 1) {
						TreeListColumn col2 = VisibleColumns[1] as TreeListColumn;
						col2.SetVisibleWidth(col2.VisibleWidth - firstIndent);
					}
				}
				RestoreColumnWidths();
			} else if(visibleIndexFrom == 0) {
				// When the first column moves away, the column now at its target index loses the
				// indent and the new first column gains it.
				if(visibleIndexTo > -1 && visibleIndexTo < VisibleColumns.Count) {
					TreeListColumn col = VisibleColumns[visibleIndexTo] as TreeListColumn;
					col.SetVisibleWidth(col.VisibleWidth - firstIndent);
				}
				if(VisibleColumns.Count > 0) {
					TreeListColumn col = VisibleColumns[0] as TreeListColumn;
					col.SetVisibleWidth(col.VisibleWidth + firstIndent);
				}
				RestoreColumnWidths();
			}
			// Showing or hiding a column, which is signalled by -1, refits all columns.
			if(visibleIndexTo == -1 || visibleIndexFrom == -1) FitColumns();
			// The update is cancelled and not ended, so no EndUpdate refresh follows here.
			CancelUpdate();
			int newFocusedCellIndex = VisibleColumns.IndexOf(focusCol);
			// The old index is read through FocusedColumn before the field changes. The field is
			// then assigned directly to skip the FocusedColumn setter's checks and editor closing,
			// and the change event receives both indices.
			int oldFocusedCellIndex = VisibleColumns.IndexOf(FocusedColumn);
			focusedCellIndex = newFocusedCellIndex;
			RaiseFocusedColumnChanged(newFocusedCellIndex, oldFocusedCellIndex);
		}
	}
}
