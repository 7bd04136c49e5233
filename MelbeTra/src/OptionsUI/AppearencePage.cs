/*
 * Options page showing two labelled group boxes, "User Interface" and "Font for Lookups", and
 * handed to the options dialog through IOptionPage. Its IOptionPage callbacks and event handlers
 * have empty bodies, so it reads and applies no settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using JetBrains.MelbeTra.Util;

namespace MelbeTra.OptionsUI {
  public class AppearencePage : UserControl, IOptionPage {
	
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.GroupBox groupBox5;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public AppearencePage() {
      InitializeComponent();
	  }

	  #region IOptionPage Members

	  public void OnOk() {
	  }

	  public void InitializeUI() {
	  }

	  public void OnActivated(bool activated) {
	  }

	  /// <summary>
	  /// The page itself is the control the dialog hosts.
	  /// </summary>
	  public UserControl Control { get { return this; } }

	  #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      // Designer components are disposed only when disposing is true; base disposal runs in both
      // cases.
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.SuspendLayout();
      // 
      // groupBox4
      // 
      this.groupBox4.Location = new System.Drawing.Point(8, 8);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new System.Drawing.Size(568, 144);
      this.groupBox4.TabIndex = 13;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "User Interface";
      // 
      // groupBox5
      // 
      this.groupBox5.Location = new System.Drawing.Point(8, 240);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new System.Drawing.Size(568, 72);
      this.groupBox5.TabIndex = 15;
      this.groupBox5.TabStop = false;
      this.groupBox5.Text = "Font for Lookups";
      // 
      // AppearencePage
      // 
      this.Controls.Add(this.groupBox5);
      this.Controls.Add(this.groupBox4);
      this.Name = "AppearencePage";
      this.Size = new System.Drawing.Size(584, 320);
      this.ResumeLayout(false);

    }

    #endregion

    #region Events handlers
    /// <summary>
    /// InitializeComponent attaches neither handler to any control, and both bodies are empty.
    /// </summary>
    private void myCustomFontRadio_CheckedChanged(object sender, System.EventArgs e) {
    }
    private void myChangeFontButton_Click(object sender, System.EventArgs e) {
    }
    #endregion
  }
}
