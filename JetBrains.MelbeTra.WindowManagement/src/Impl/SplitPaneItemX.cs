/*
 * A split-pane item that holds a ToolControl. Any control other than a SplitPane is wrapped in a
 * ToolPanel before storing.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Controls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	internal class SplitPaneItemX  : SplitPaneItem
	{
		internal ToolControl ToolControl
		{
			get { return (ToolControl) myControl; }
			set 
			{
				ToolControl control = value;
				if (value != null)
				{
					control = (value is SplitPane) ? value : ToolPanel.New(value);
				}
				Control = control;
			}
		}
		/// <summary>
		/// The base receives null, and the control is set through ToolControl so the wrapping
		/// applies.
		/// </summary>
		public SplitPaneItemX(SplitPaneControlX splitPane, ToolControl toolControl, double percent) : base(splitPane, null, percent)
		{
			ToolControl = toolControl;
		}
    }
}
