/*
 * A UserControl that wraps another control and hands itself to Visual Studio as an IVsWindowPane,
 * so the wrapped control appears inside a tool window frame. The constructor stores the control,
 * sizes and anchors it, and then CreateTool asks the shell to create the frame. Show, Activate,
 * Hide and Close all forward to that frame, so they depend on CreateTool having succeeded. When
 * the shell builds the pane, CreatePaneWindow re-parents this control's handle into the host
 * window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using IServiceProvider=System.IServiceProvider;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.VSIP;
using Microsoft.VisualStudio.OLE.Interop;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
    public class ToolWindow : System.Windows.Forms.UserControl,
				IVsWindowPane,
				IToolWindow
    {
        private System.ComponentModel.Container components = null;
        private string guidstr;
        private string caption;
        private System.Windows.Forms.UserControl myUserControl;
        /// <summary>
        /// This is set only by the out parameter of CreateToolWindow, and stays null if creation
        /// fails.
        /// </summary>
        private IVsWindowFrame myWindowFrame;
				
        public System.Windows.Forms.UserControl UserControl
        {
            get
            {
                return myUserControl;
            }
        }

        public ToolWindow(System.Windows.Forms.UserControl control, string guidstr, string caption) : this(control, guidstr, caption, null) {}
	
        public ToolWindow(System.Windows.Forms.UserControl control, string guidstr, string caption, string image)
        {
            myUserControl = control;
			this.guidstr = guidstr;
			this.caption = caption;
						
            if (image != null) {
								System.Drawing.Image temp = Resources.ResourceLoader.GetImage(image); 
            }
            // The content and size are set before CreateTool hands this pane to the shell.
            InitializeComponent();
            CreateTool();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.Size = myUserControl.Size;
			
            myUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top |
                                                                        System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right |
                                                                        System.Windows.Forms.AnchorStyles.Bottom));
            this.Controls.Add(myUserControl);
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Hides Control.Show. The frame is shown without taking focus, while Activate uses Show,
        /// which also activates it.
        /// </summary>
        public new void Show() 
        {
			myWindowFrame.ShowNoActivate();
		}

        public new void Activate() 
        {
            myWindowFrame.Show();
        }
				
				
        /// <summary>
        /// Close does the same thing: the frame is hidden, not destroyed.
        /// </summary>
        void IToolWindow.Hide() 
        {
            myWindowFrame.Hide();
        }
        public void Close() 
        {
            myWindowFrame.Hide();
        }
        private void CreateTool() 
        {
					try
					{
						Guid empty = Guid.Empty;
						// If guidstr is not a valid GUID, a FormatException is thrown. The catch
						// logs it and the frame stays null.
						Guid myTool = new Guid(guidstr);

						IVsUIShell shell = (IVsUIShell) VSConnectivity.GetService(typeof(SVsUIShell));
						int[] wCreate = new int[1];
										
						// This object is passed as the pane and the parsed GUID as the tool's
						// identity. The empty GUIDs and the null argument leave the other options
						// unset.
						shell.CreateToolWindow((uint)__VSCREATETOOLWIN.CTW_fInitNew, 0, this, ref empty, ref myTool, ref empty, null, caption, wCreate, out myWindowFrame);
					}
					catch(Exception e)
				 {
			    	Logger.LogException(e);
				 }
		}

        /// <summary>
        /// Returns S_OK without storing the site.
        /// </summary>
        public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp) {
            return 0;
        }

        /// <summary>
        /// Returns S_FALSE, so every keystroke is reported as not handled and goes on to normal
        /// processing.
        /// </summary>
        public int TranslateAccelerator(MSG[] lpmsg){
            return 1;
        }

        /// <summary>
        /// Returns S_OK without reading or writing the stream, so no view state is kept.
        /// </summary>
        public int SaveViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream) {
            return 0;
        }

        public int LoadViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream) {
            return 0;
        }

        /// <summary>
        /// Reports the current size and skips an empty array.
        /// </summary>
        public int GetDefaultSize(Microsoft.VisualStudio.OLE.Interop.SIZE[] pSize) {
            if (pSize.Length >= 1) {
                pSize[0].cx = Size.Width;
                pSize[0].cy = Size.Height;
            }
            return 0;
        }

        public int CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd) {				

			
			// Re-parenting into the host's window embeds the control, and its handle is returned
			// as the pane window.
			NativeMethods.SetParent(this.Handle, hwndParent);
			
			hwnd = this.Handle;
			// For example, x=0, y=0, cx=300 and cy=200 give a 300x200 pane.
			Size = new Size(cx - x, cy - y);
            return 0;
        }

        public int ClosePane() {
            return 0;
        }
	

        /// <summary>
        /// Explicit IWindow member that exposes the control's own Bounds.
        /// </summary>
        Rectangle IWindow.Bounds
        {
            get { return Bounds; }
        }
    }
}
