// Stand-in for smaller parts of the third-party DevExpress.Utils library: option objects
// (Utils.Controls), tool tips, error info, layout events, popup-menu and about/licence types.
// The licence types grant no licence (the products dialog stays in force).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.Utils.Controls {
	public class BaseOptionChangedEventArgs : EventArgs {
		string name; object oldValue, newValue;
		public BaseOptionChangedEventArgs() : this(string.Empty, null, null) { }
		public BaseOptionChangedEventArgs(string name, object oldValue, object newValue) { this.name = name; this.oldValue = oldValue; this.newValue = newValue; }
		public string Name { get { return name; } }
		public object OldValue { get { return oldValue; } }
		public object NewValue { get { return newValue; } set { newValue = value; } }
	}
	public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);

	/// <summary>A set of options that reports each change, or one change per BeginUpdate/EndUpdate batch.</summary>
	public class BaseOptions {
		int lockUpdate;
		bool changedWhileLocked;
		public event BaseOptionChangedEventHandler Changed;
		public virtual void BeginUpdate() { lockUpdate++; }
		public virtual void EndUpdate() {
			if(--lockUpdate != 0) return;
			changedWhileLocked = false;
			OnChanged(new BaseOptionChangedEventArgs());
		}
		public virtual void CancelUpdate() { lockUpdate--; }
		protected bool IsLockUpdate { get { return lockUpdate != 0; } }
		protected virtual void OnChanged(BaseOptionChangedEventArgs e) {
			if(IsLockUpdate) { changedWhileLocked = true; return; }
			if(Changed != null) Changed(this, e);
		}
		protected void BooleanChanged(string name, bool newValue) { OnChanged(new BaseOptionChangedEventArgs(name, !newValue, newValue)); }
		public virtual void Assign(BaseOptions options) { }
		/// <summary>True when a property differs from its [DefaultValue].</summary>
		public virtual bool ShouldSerializeCore(IComponent owner) {
			foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(this)) if(pd.ShouldSerializeValue(this)) return true;
			return false;
		}
		public virtual void Reset() {
			BeginUpdate();
			try { foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(this)) if(pd.CanResetValue(this)) pd.ResetValue(this); }
			finally { EndUpdate(); }
		}
		public override string ToString() { return string.Empty; }
	}
}

namespace DevExpress.Utils {
	/// <summary>The keys that press an editor's button; Empty: none.</summary>
	public class KeyShortcut {
		/// <summary>
		/// This stub's shortcut holds no key at all, so Empty is the only value it can stand for;
		/// the library's KeyShortcut wraps a Keys combination.
		/// </summary>
		public static readonly KeyShortcut Empty = new KeyShortcut();
	}

	public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindowsLogo }
	public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight }

	public class ToolTipControlInfo {
		object obj; string text, title = string.Empty; bool immediateToolTip; ToolTipIconType iconType;
		public ToolTipControlInfo() { }
		public ToolTipControlInfo(object obj, string text) : this(obj, text, false, ToolTipIconType.None) { }
		public ToolTipControlInfo(object obj, string text, bool immediateToolTip, ToolTipIconType iconType) { this.obj = obj; this.text = text; this.immediateToolTip = immediateToolTip; this.iconType = iconType; }
		public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { this.title = title; }
		public object Object { get { return obj; } set { obj = value; } }
		public string Text { get { return text; } set { text = value; } }
		public string Title { get { return title; } set { title = value; } }
		public bool ImmediateToolTip { get { return immediateToolTip; } set { immediateToolTip = value; } }
		public ToolTipIconType IconType { get { return iconType; } set { iconType = value; } }
	}
	public interface IToolTipControlClient {
		ToolTipControlInfo GetObjectInfo(Point point);
		bool ShowToolTips { get; }
	}

	/// <summary>Shows the tip a client returns for the point under the mouse, with a WinForms ToolTip.</summary>
	public class ToolTipController : Component {
		static ToolTipController defaultController;
		public static ToolTipController DefaultController { get { if(defaultController == null) defaultController = new ToolTipController(); return defaultController; } }
		ToolTip toolTip = new ToolTip();
		Hashtable texts = new Hashtable();
		object lastObject;
		ViewStyle style = new ViewStyle("ToolTip");
		public ToolTipController() { }
		public ToolTipController(System.ComponentModel.IContainer container) { container.Add(this); }
		public ViewStyle Style { get { return style; } set { style = value; } }
		public void SetToolTip(Control control, string text) { texts[control] = text; toolTip.SetToolTip(control, text); }
		public string GetToolTip(Control control) { return (string)texts[control]; }
		public void ProcessMouseMove(Control control, IToolTipControlClient client, Point pt) {
			if(!client.ShowToolTips) { HideHint(control); return; }
			ToolTipControlInfo info = client.GetObjectInfo(pt);
			if(info == null || string.IsNullOrEmpty(info.Text)) { HideHint(control); return; }
			if(Equals(info.Object, lastObject)) return;
			lastObject = info.Object;
			toolTip.Show(info.Text, control, pt.X + 12, pt.Y + 18);
		}
		public void HideHint(Control control) { lastObject = null; toolTip.Hide(control); }
		protected override void Dispose(bool disposing) { if(disposing) toolTip.Dispose(); base.Dispose(disposing); }
	}

	/// <summary>Error texts by object (column); Changed fires on each change.</summary>
	public class ErrorInfo {
		Hashtable errors = new Hashtable();
		public event EventHandler Changed;
		public string this[object obj] {
			get { return obj == null ? null : (string)errors[obj]; }
			set {
				if(obj == null) return;
				if(string.IsNullOrEmpty(value)) errors.Remove(obj); else errors[obj] = value;
				OnChanged();
			}
		}
		public bool HasErrors { get { return errors.Count > 0; } }
		public void ClearErrors() { if(errors.Count == 0) return; errors.Clear(); OnChanged(); }
		void OnChanged() { if(Changed != null) Changed(this, EventArgs.Empty); }
	}

	/// <summary>Thrown to abandon the processing of an input event quietly.</summary>
	public class HideException : Exception {
		public HideException() { }
	}

	public class LayoutAllowEventArgs : EventArgs {
		string previousVersion; bool allow = true;
		public LayoutAllowEventArgs(string previousVersion) { this.previousVersion = previousVersion; }
		public string PreviousVersion { get { return previousVersion; } }
		public bool Allow { get { return allow; } set { allow = value; } }
	}
	public delegate void LayoutAllowEventHandler(object sender, LayoutAllowEventArgs e);
	public class LayoutUpgadeEventArgs : EventArgs {
		string previousVersion;
		public LayoutUpgadeEventArgs(string previousVersion) { this.previousVersion = previousVersion; }
		public string PreviousVersion { get { return previousVersion; } }
	}
	public delegate void LayoutUpgadeEventHandler(object sender, LayoutUpgadeEventArgs e);
}

namespace DevExpress.Utils.Menu {
	public interface IDXManagerPopupMenu { }
	public class DXMenuItem {
		string caption; public EventHandler Click; object tag; bool beginGroup, enabled = true;
		public DXMenuItem() { }
		public DXMenuItem(string caption) { this.caption = caption; }
		public DXMenuItem(string caption, EventHandler click) { this.caption = caption; Click = click; }
		public string Caption { get { return caption; } set { caption = value; } }
		public object Tag { get { return tag; } set { tag = value; } }
		public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; } }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
	}
	public class DXMenuItemCollection : CollectionBase {
		public DXMenuItem this[int index] { get { return (DXMenuItem)List[index]; } }
		public int Add(DXMenuItem item) { return List.Add(item); }
	}
	/// <summary>A popup menu shown as a WinForms ContextMenuStrip.</summary>
	public class DXPopupMenu : DXMenuItem {
		DXMenuItemCollection items = new DXMenuItemCollection();
		public DXMenuItemCollection Items { get { return items; } }
		public void Show(Control control, Point pt) {
			ContextMenuStrip strip = new ContextMenuStrip();
			foreach(DXMenuItem item in items) {
				if(item.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
				DXMenuItem it = item;
				ToolStripItem ti = strip.Items.Add(item.Caption, null, delegate(object s, EventArgs e) { if(it.Click != null) it.Click(it, e); });
				ti.Enabled = item.Enabled;
			}
			strip.Show(control, pt);
		}
	}
}

namespace DevExpress.Utils.About {
	public enum DXLicenseType { Unknown, Trial, Full, Expired }
	public enum ProductKind { Default, DXperienceWin, XtraTreeList, XtraEditors }
	public enum ProductInfoStage { Trial, Registered }

	public class DXLicense : License {
		DXLicenseType licType;
		string key;
		public DXLicense(string key, DXLicenseType licType) { this.key = key; this.licType = licType; }
		public DXLicenseType LicType { get { return licType; } }
		public override string LicenseKey { get { return key; } }
		public override void Dispose() { }
	}

	/// <summary>
	/// Licence provider of the library. This stand-in has no licence store and grants no licence:
	/// every control runs as a trial.
	/// </summary>
	public class DXLicenseProvider : LicenseProvider {
		/// <summary>The product ids a licence of this provider covers.</summary>
		protected virtual int[] Product { get { return new int[0]; } }
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			return new DXLicense(string.Empty, DXLicenseType.Trial);
		}
	}

	/// <summary>The products/trial dialog. Shown once per process; the user closes it.</summary>
	public class AboutProductsEx : Form {
		static bool shown;
		/// <summary>Set by a host (a test) to see and close the dialog the way a user would.</summary>
		public static event EventHandler DialogShown;
		public static bool WasShown { get { return shown; } }
		Button ok;
		public AboutProductsEx() {
			Text = "About";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 120);
			Label label = new Label();
			label.Text = "This is a trial version of the tree-list control.";
			label.SetBounds(12, 16, 336, 40);
			ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(272, 84, 76, 24);
			Controls.Add(label); Controls.Add(ok);
			AcceptButton = ok;
		}
		public Button OkButton { get { return ok; } }
		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			if(DialogShown != null) DialogShown(this, e);
		}
		public static void ShowStatic() {
			if(shown) return;
			shown = true;
			using(AboutProductsEx form = new AboutProductsEx()) form.ShowDialog();
		}
	}

	public class AboutForm {
		public static void Show(Type type, ProductKind kind, ProductInfoStage stage) {
			using(AboutProductsEx form = new AboutProductsEx()) form.ShowDialog();
		}
	}
	public class AboutSN {
		public static void Show(Type type) { AboutForm.Show(type, ProductKind.Default, ProductInfoStage.Trial); }
	}
}

namespace DevExpress.Utils.Design {
	/// <summary>Tells the designer that a component changed, outside loading and only at design time.</summary>
	public class DesignHelper {
		public static void FireChanged(IComponent component, bool loading, bool designMode, System.ComponentModel.Design.IComponentChangeService service) {
			if(loading || !designMode || service == null) return;
			service.OnComponentChanged(component, null, null, null);
		}
	}
}
