/*
 * Static hub for the NAnt build tool window and the Visual Studio output panes. Init must run
 * first, because ShowAll, Serialize, Deserialize and NAntBuildTreeView all use the control and
 * window it creates. The pane helpers funnel through GetOutputPane, which finds a pane by name or
 * creates it, and then clear, activate or write to it. Persistence of the window's state is handed
 * to the control under a UIManager element. A command-bar dump helper is kept for debugging.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSIP;

using IServiceProvider=System.IServiceProvider;
using EnvDTE;

namespace MelbeTra
{
    public class NantBuildManager
    {

        /// <summary>
        /// Passing the same name to GetOutputPane always reaches the same pane, so all the NAnt
        /// helpers share one pane.
        /// </summary>
        private const string NantBuildOutputPaneName = @"NAnt Build";

        /// <summary>
        /// ArrayList.Add does not check for duplicates, and Remove drops only the first matching
        /// entry. Deserialize empties the list.
        /// </summary>
        private static System.Collections.ArrayList buildFiles = new System.Collections.ArrayList();
        #region Window Handling
        private const string UI_ROOT_TAG = "UIManager";
        /// <summary>
        /// Both fields stay null until Init runs.
        /// </summary>
        private static ToolWindow nantBuildWindow = null;
        private static NantBuildCtl nantBuildCtl;
		/// <summary>
		/// The control is built first because the ToolWindow constructor hosts it and creates the
		/// shell frame immediately.
		/// </summary>
		public static void Init()
		{
			nantBuildCtl = new NantBuildCtl();
			nantBuildWindow = new ToolWindow(nantBuildCtl, "{9D444516-2A93-4579-B4EB-A486923ED713}", "NAnt build");
		}

        public static void ShowAll()
        {
            nantBuildWindow.Show();
        }
        public  static void HideAll(bool permanently)
        {
            // Setting the field to null after closing makes a second HideAll a no-op. Close only
            // hides the frame.
            if (nantBuildWindow != null)
            {
                nantBuildWindow.Close();
                nantBuildWindow = null;
            }
        }
        #endregion

        #region Work with build files list
        public static void AddBuildFile(string buildFile)
        {
            buildFiles.Add(buildFile);
        }
        public static void RemoveBuildFile(string buildFile)
        {
            buildFiles.Remove(buildFile);
        }
        #endregion

        #region Persistent implementation
        /// <summary>
        /// Deserialize reads back the UIManager element written here, so the tag is shared between
        /// the two methods.
        /// </summary>
        public static void Serialize(XmlDocument xmlDoc, XmlNode parent)
        {
            XmlElement root = xmlDoc.CreateElement(UI_ROOT_TAG);
            parent.AppendChild(root);

            nantBuildCtl.Serialize(xmlDoc, root);
        }

        public static void Deserialize(XmlNode parent)
        {
            // The file list is emptied before the control restores its own state.
            buildFiles.Clear();
            // If the element is missing, root is null, and that null is passed to the control as
            // is.
            XmlElement root = (XmlElement)parent.SelectSingleNode(UI_ROOT_TAG);
            nantBuildCtl.Deserialize(root);
        }
        #endregion

        #region Work with data window
        public static TreeView NAntBuildTreeView
        {
            get
            {
                return nantBuildCtl.NAntBuildTreeView;
            }
        }
        

        /// <summary>
        /// Finds or creates a pane. OutputWindowPanes.Item throws ArgumentException when no pane
        /// has the name, and the catch then adds one. For example, the first DisplayNantMessage
        /// creates the "NAnt Build" pane, and later calls reuse it.
        /// </summary>
        public static OutputWindowPane GetOutputPane(string paneName)
        {
            Window outputWindowDTE = VSConnectivity.ApplicationObject.Windows.Item(@"{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
            OutputWindow outputWindow = (OutputWindow)outputWindowDTE.Object;
            OutputWindowPane outputPane = null;

            // Every clear, display or activate call brings the Output window forward, because each
            // one goes through this method.
            outputWindowDTE.Activate();
            try
            {
                outputPane = outputWindow.OutputWindowPanes.Item(paneName);
            }
            catch (ArgumentException)
            {
                outputPane = outputWindow.OutputWindowPanes.Add(paneName);	
            }
            return outputPane;
        }
        public static OutputWindowPane GetNantBuildOutputPane()
        {
            return GetOutputPane(NantBuildOutputPaneName);
        }
        public static OutputWindowPane GetBuildOutputPane()
        {
            return GetOutputPane(@"Build");
        }
        public static OutputWindowPane GetDebugOutputPane()
        {
            return GetOutputPane(@"Debug");
        }

        public static void ClearPane(string paneName)
        {
            OutputWindowPane outputPane;
            outputPane = GetOutputPane(paneName);
            outputPane.Clear();
        }
        public static void ClearNantPane()
        {
            ClearPane(NantBuildOutputPaneName);
        }
        /// <summary>
        /// This lock object is shared by all DisplayMessage calls, so each lookup-or-create and
        /// write runs as one step. ClearPane and ActivatePane do not take it.
        /// </summary>
        private static object sync = new Object();
        public static void DisplayMessage(string paneName, string message)
        {
            // Added lock to ensure we don't output to two panes at once
            lock (sync)
            {
                OutputWindowPane outputPane;
                outputPane = GetOutputPane(paneName);
                // A newline is appended, so each message lands on its own line.
                outputPane.OutputString(message + "\n");	
            }
        }
        public static void DisplayBuildMessage(string message)
        {
            DisplayMessage(@"Build", message);
        }
        public static void DisplayNantMessage(string message)
        {
            DisplayMessage(NantBuildOutputPaneName, message);
        }
        public static void DisplayDebugMessage(string message)
        {
            DisplayMessage(@"Debug", message);
        }
        public static void ActivatePane(string paneName)
        {
            OutputWindowPane outputPane;
            outputPane = GetOutputPane(paneName);
            outputPane.Activate();
        }
        public static void ActivateBuildPane()
        {
            ActivatePane(@"Build");
        }
        public static void ActivateNantPane()
        {
            ActivatePane(NantBuildOutputPaneName);
        }
        /// <summary>
        /// Call this together with AfterSynchronization. The window looked up here is hidden and
        /// then shown again by the pair, and a null lookup is skipped.
        /// </summary>
        public static void BeforeSynchronization()
        {
            // Get the Solution Explorer window
            Window classView = VSConnectivity.ApplicationObject.Windows.Item(@"{3AE79031-E1BC-11D0-8F78-00A0C9110057}");
            if(classView!=null) 
            {
                classView.Visible = false;
            }	
        }
        public static void AfterSynchronization()
        {
            // Get the Solution Explorer window
            Window classView = VSConnectivity.ApplicationObject.Windows.Item(@"{3AE79031-E1BC-11D0-8F78-00A0C9110057}");
            if(classView!=null) 
            {
                classView.Visible = true;
            }	
        }
        // Debugging helper method: - displays all UI elements
        private static string ProcessCommandBar(Microsoft.Office.Core.CommandBar cmdBar, int level)
        {
            System.Text.StringBuilder info = new System.Text.StringBuilder();
            info.Append(new string(' ', level*2));
            info.Append("CmdBar:" + cmdBar.Name + "\n");
            foreach(Microsoft.Office.Core.CommandBarControl cmdBarCtrl in cmdBar.Controls)
            {
                info.Append(new string(' ', (level+1)*2));
                info.Append(cmdBarCtrl.Caption + "\n");
                if(cmdBarCtrl is Microsoft.Office.Core.CommandBarPopup)
                {
                    Microsoft.Office.Core.CommandBarPopup cmdbar = (Microsoft.Office.Core.CommandBarPopup)cmdBarCtrl;
                    try
                    {
                        info.Append(ProcessCommandBar(cmdbar.CommandBar, level + 1));
                    }
                    catch(Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                }
            }
            return info.ToString();
        }
        /// <summary>
        /// Dumps every top-level command bar starting at level 0 and joins the results into one
        /// string.
        /// </summary>
        public static string GetUIInformation()
        {
            System.Text.StringBuilder info = new System.Text.StringBuilder();
            foreach(Microsoft.Office.Core.CommandBar cmdBar in (Microsoft.Office.Core._CommandBars)VSConnectivity.ApplicationObject.CommandBars)
            {
                info.Append(ProcessCommandBar(cmdBar, 0));
            }
            return info.ToString();
        }
        #endregion
    }
}
