/*
 * Shows a one-item list popup that runs a supplied callback when the item is chosen with Enter, a
 * mouse release or a click. Initialize must receive the item descriptor in args[0] and the Action
 * in args[1]; other keys and typed characters are swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.Components;

namespace MelbeTra {
	public class SinglePopupForm : ListForm, IReusableDialog, IClickable {
		public delegate void Action();

		public SinglePopupForm() : base(false, new OurPainter(), false) {
			BorderSize = 2;
			TabStop = true;
		}

		public void Initialize(object[] args) {
			// The cast throws if args[1] is not an Action; PerformActionOnSelectedItem calls
			// myAction, so Initialize must run first.
			myAction = (Action) args[1];
			ShowList(new IListItemDescriptor[] {(IListItemDescriptor) args[0]}, true);
		}

		public override bool PerformActionOnSelectedItem() {
			myAction();
			return true;
		}

		public override bool HandleKeyDown(KeyEventArgs e) {
			// we filter all keyboard input except Enter and Esc
			switch (e.KeyCode) {
				case Keys.Enter:
				case Keys.Escape:
					return base.HandleKeyDown(e);
				default:
					e.Handled = true;
					return true;
			}
		}

		public override void HandleKeyPress(KeyPressEventArgs e) {
			e.Handled = true;
		}


		public override void HandleMouseMoved(MouseEventArgs args) {
		}

		public override void HandleMouseUp(MouseEventArgs e) {
			PerformActionOnSelectedItem();
		}

		public override void HandleMouseWheeled(MouseEventArgs args) {
		}


		void IClickable.Clicked() {
			PerformActionOnSelectedItem();
		}


		private class OurPainter : RichTextListItemPainter {
			/// <summary>
			/// Fills the icon area with the list selection color before drawing the icon, so
			/// transparent icon pixels show that color.
			/// </summary>
			protected override void DrawIcon(Graphics g, Image icon, Rectangle boundRect, object item) {
				Color selectionBackColor = Colors.ListSelectionBackColor(ListBox.Focused);
				using (Brush brush = new SolidBrush(selectionBackColor)) {
					g.FillRectangle(brush, new Rectangle(boundRect.Location, new Size(icon.Width, icon.Height)));
				}

				base.DrawIcon(g, icon, boundRect, item);
			}
		}

		private Action myAction;
	}
}
