/*
 * Routes window messages to per-control callbacks. A single static instance registers as an
 * application message filter. Each message whose window belongs to an attached control is handed
 * by reference to that control's delegate, and every message still continues on to its window.
 */
using System.Windows.Forms;
using System.Collections;
using JetBrains.MelbeTra;

namespace JetBrains.MelbeTra.UI
{
	public class UIEventManager : IMessageFilter
	{
		public const int NonClientMouseMove        = 0xA0;
		public const int NonClientMouseLButtonDown = 0xA1;
		public const int NonClientMouseLButtonUp   = 0xA2;

		public const int NonClientMouseOver        = 672;
		public const int NonClientMouseLeave       = 674;
		public const int ClientMouseOver           = 673;
		public const int ClientMouseLeave          = 675;

		/// <summary>
		/// Static fields initialize in text order, so this table exists before instance registers
		/// the filter.
		/// </summary>
		private static Hashtable controls = new Hashtable();

		private static UIEventManager instance = new UIEventManager();

		public delegate void PerformAction(ref Message m);
		
		/// <summary>
		/// The constructor registers the filter with the application; the single instance is
		/// created by the static field initializer.
		/// </summary>
		private UIEventManager()
		{
			Application.AddMessageFilter(this);
		}
	
		public bool PreFilterMessage(ref Message m)
		{
			// FromChildHandle also maps a child window that has no Control of its own to the
			// nearest enclosing Control.
			Control ctrl = Control.FromChildHandle(m.HWnd);
			if (ctrl == null) 
				return false;

			PerformAction d = (PerformAction) controls[ctrl];
			if(d == null)
				return false;

			d(ref m);
			

			// Returning false lets the message go on, even after the delegate has seen or changed
			// it.
			return false;
		}
		
		public static void AttachToAllControlEvents(Control ctrl, PerformAction action)
		{
			// Hashtable.Add throws ArgumentException when the control is already attached, so
			// detach it before giving it a new delegate.
			controls.Add(ctrl, action);		
		}
		
		public static void DetachFromControlEvents(Control ctrl)
		{
			controls.Remove(ctrl);		
		}		
	}
}
