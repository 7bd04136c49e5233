// Stand-in for DevExpress.LookAndFeel and DevExpress.Accessibility of the third-party
// DevExpress.Utils library: a look-and-feel object with the owner-drawn element painters
// (no theme API) and the accessibility interface the grid controls implement.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.LookAndFeel {
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

	/// <summary>The painters of one look-and-feel style.</summary>
	public class BaseLookAndFeelPainters {
		ObjectPainter header = new HeaderObjectPainter(), footerPanel = new FooterPanelPainter(), footerCell = new FooterCellPainter(),
			openCloseButton = new OpenCloseButtonPainter(), sortedShape = new SortedShapeObjectPainter(), check = new CheckObjectPainter(), border = new StyleObjectPainter();
		public ObjectPainter Header { get { return header; } }
		public ObjectPainter FooterPanel { get { return footerPanel; } }
		public ObjectPainter FooterCell { get { return footerCell; } }
		public ObjectPainter OpenCloseButton { get { return openCloseButton; } }
		public ObjectPainter SortedShape { get { return sortedShape; } }
		public ObjectPainter Check { get { return check; } }
		public ObjectPainter Border { get { return border; } }
	}

	public class UserLookAndFeel : IDisposable {
		static UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel(null);
		public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }
		static BaseLookAndFeelPainters painters = new BaseLookAndFeelPainters();
		object owner;
		UserLookAndFeel parent;
		LookAndFeelStyle style = LookAndFeelStyle.Flat;
		bool useDefault = true;
		public event EventHandler StyleChanged;
		public UserLookAndFeel(object owner) { this.owner = owner; }
		public object Owner { get { return owner; } }
		public UserLookAndFeel ParentLookAndFeel {
			get { return parent; }
			set {
				if(parent == value) return;
				if(parent != null) parent.StyleChanged -= new EventHandler(OnParentStyleChanged);
				parent = value;
				if(parent != null) parent.StyleChanged += new EventHandler(OnParentStyleChanged);
				OnStyleChanged();
			}
		}
		void OnParentStyleChanged(object sender, EventArgs e) { if(UseDefaultLookAndFeel) OnStyleChanged(); }
		public bool UseDefaultLookAndFeel { get { return useDefault; } set { useDefault = value; OnStyleChanged(); } }
		public LookAndFeelStyle Style { get { return useDefault && parent != null ? parent.Style : style; } set { style = value; useDefault = false; OnStyleChanged(); } }
		public LookAndFeelStyle ActiveStyle { get { return Style; } }
		/// <summary>
		/// This is always false here, and the setter drops the value, unlike DevExpress, which
		/// stores it.
		/// </summary>
		public bool UseWindowsXPTheme { get { return false; } set { } }
		/// <summary>
		/// Every instance shares one static painter set here, whatever Style is. DevExpress instead
		/// returns the painters of the active style.
		/// </summary>
		public BaseLookAndFeelPainters Painter { get { return painters; } }
		public virtual bool ShouldSerialize() { return !useDefault; }
		public virtual void Reset() { useDefault = true; style = LookAndFeelStyle.Flat; OnStyleChanged(); }
		public void Assign(UserLookAndFeel source) { style = source.style; useDefault = source.useDefault; OnStyleChanged(); }
		protected virtual void OnStyleChanged() { if(StyleChanged != null) StyleChanged(this, EventArgs.Empty); }
		public virtual void Dispose() { ParentLookAndFeel = null; }
	}

	public interface ISupportLookAndFeel {
		bool IgnoreChildren { get; }
		UserLookAndFeel LookAndFeel { get; }
	}
}

namespace DevExpress.LookAndFeel.Helpers {
	public class ControlUserLookAndFeel : UserLookAndFeel {
		public ControlUserLookAndFeel(Control owner) : base(owner) { }
	}
	public class EmbeddedLookAndFeel : UserLookAndFeel {
		public EmbeddedLookAndFeel() : base(null) { }
	}
}

namespace DevExpress.Accessibility {
	/// <summary>Grid-like controls that expose rows and columns to accessibility clients.</summary>
	public interface IAccessibleGrid { }
}
