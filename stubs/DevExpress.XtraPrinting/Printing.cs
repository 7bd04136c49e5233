// Stand-in for the interfaces of the third-party DevExpress.XtraPrinting library that a
// printable control implements. No printing system ships with this stand-in, so a link is
// never created and the control reports printing as unavailable.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting {
	public interface IBrickGraphics { }
	public interface ILink { }
	public interface IPrintingSystem { }
	public interface IBasePrintable {
		void Initialize(IPrintingSystem ps, ILink link);
		void Finalize(IPrintingSystem ps, ILink link);
		void CreateArea(string areaName, IBrickGraphics graph);
	}
	public interface IPrintable : IBasePrintable {
		void AcceptChanges();
		void RejectChanges();
		void ShowHelp();
		bool SupportsHelp();
		bool HasPropertyEditor();
		UserControl PropertyEditorControl { get; }
	}
}
