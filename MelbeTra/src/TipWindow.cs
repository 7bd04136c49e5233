/*
 * A borderless form in tip colours that holds a TipControl, which fills it and is built from the
 * painter passed in. Show displays the window through the native ShowWindow call with the
 * no-activate flag, so it appears without taking focus from the active window.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.TipWindows;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra {
  public class TipWindow : FormOwnedByMainWindow, IWindow {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private TipControl myTipControl;

    public TipWindow(ITipPainter painter) {
      InitializeComponent();

      myTipControl = new TipControl(painter);
      myTipControl.Dock = DockStyle.Fill;
      this.Controls.Add(myTipControl);
    }

    /// <summary>
    /// myTipControl sits in Controls, so base.Dispose disposes it along with the form.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

		/// <summary>
		/// Same signature as Form.Show, so calls made through a TipWindow reference run this
		/// no-activate version.
		/// </summary>
		public void Show() {
			Win32Declarations.ShowWindow(this.Handle, JetBrains.UI.Interop.ShowWindow.ShowNoActivate);
		}

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.BackColor = SystemColors.Info;
      this.ClientSize = new System.Drawing.Size(335, 125);
      this.ForeColor = SystemColors.InfoText;
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "TipWindow";
      this.ShowInTaskbar = false;
      this.Text = "TipWindow";
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    }
    #endregion
  }
}
