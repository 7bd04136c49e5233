/*
 * Shows a rich-text tooltip in a popup at a screen point and keeps it open while its editor stays
 * the active, focused editor. Execute colors the text and builds the controller. The controller
 * registers itself in the editor's data slot and subscribes to key presses and caret moves. Start
 * then shows the popup and arms an alarm that re-checks the editor about every five seconds. A
 * failed check, a key press or a caret move calls Dismiss, which hides the window, unsubscribes
 * and clears the slot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.UI.TipWindows;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace MelbeTra
{
	internal sealed class SimpleToolTipController : ITipWindow
	{
		/// <summary>
		/// Editor data slot holding the controller shown for that editor; a newer controller on the
		/// same editor overwrites it, so the older one fails its next check and dismisses itself.
		/// </summary>
		private static Key ourKey = new Key("SimpleToopTipController");

		private TipControl myTipControl;
		private RichTextTipPainter myPainter;
		private Alarm myAlarm;
		private IEditor myEditor;

		private IPopupWindow myWindow;

		private SimpleToolTipController(RichText text, IEditor editor)
		{
			Painter.RichText = text;

			this.myEditor = editor;
			if (this.myEditor != null)
			{
				this.myEditor.PutData(ourKey, this);
				this.myEditor.KeyPressed += KeyPressed;
				this.myEditor.CaretModel.CaretMoved += CaretMoved;
			}
		}

		private void CaretMoved(CaretMovedEventArgs args)
		{
			Detach(true);
		}

		private void KeyPressed(object sender, KeyPressedEventArgs args)
		{
			Detach(true);
		}

		/// <summary>
		/// With detach true, or when the active editor is not this focused editor still holding
		/// this controller, the tip is dismissed. Otherwise RePost is queued after 50 ms, giving
		/// one check about every 5050 ms. When Shell.Instance is null nothing happens.
		/// </summary>
		private void Detach(bool detach)
		{
			IShell shell = Shell.Instance;
			if (shell != null)
			{
				IEditor editor = shell.EditorManager.GetActiveEditor();
				if (!detach && editor == this.myEditor && editor != null && editor.IsFocused && editor.GetData(ourKey) == this)
				{
					myAlarm.AddRequest(new AlarmRequest(RePost), 50);
				}
				else
				{
					Dismiss();
				}
			}
		}

		private void Detach()
		{
			Detach(false);
		}

		private void RePost()
		{
			myAlarm.AddRequest(new AlarmRequest(Detach), 5000);
		}

		private void Start(Point screenPoint, RelativeToolTipPosition position)
		{
			// The Dummy serves as both the constrainable control and the position provider handed
			// to the popup manager.
			Dummy dummy = new Dummy(TipControl, this.myEditor, screenPoint);

			myWindow = PopupWindowManager.Instance.ShowPopupWindow(dummy, dummy, HideFlags.OnMouseClick | HideFlags.OnEditorAction | HideFlags.OnAnyKeyPressed | HideFlags.OnDeactivation);
			myWindow.Show();
			// Shifts the anchor so it marks the named point of the tip instead of its top-left:
			// for Center, a 200x40 tip at (500, 300) gets its top-left at (400, 280); unlisted
			// positions keep the point as the top-left.
			switch (position)
			{
				case RelativeToolTipPosition.Center:
					screenPoint.X -= this.TipControl.Width/2;
					screenPoint.Y -= this.TipControl.Height/2;
					break;
				case RelativeToolTipPosition.Bottom:
					screenPoint.Y -= this.TipControl.Height;
					break;

				case RelativeToolTipPosition.BottomRight:
					screenPoint.X -= this.TipControl.Width;
					screenPoint.Y -= this.TipControl.Height;
					break;
			}

			dummy.FirePositionChanged(screenPoint);
			myPainter.RichText = myPainter.RichText;

			// The alarm must exist before RePost, which schedules the first check 5000 ms later.
			myAlarm = new Alarm();
			RePost();
		}

		private RichTextTipPainter Painter
		{
			get
			{
				// Painter and tip control are created together, keyed on myTipControl, so after
				// Dismiss clears it the next read builds a fresh pair.
				if (myTipControl == null)
				{
					myPainter = new RichTextTipPainter();
					myPainter.HBorderWidth = 5;
					myTipControl = new TipControl(myPainter);
				}
				return myPainter;
			}
		}

		private TipControl TipControl
		{
			get
			{
				if (Painter != null)
				{
					return myTipControl;
				}
				else
				{
					return null;
				}
			}
		}

		public IntPtr Handle
		{
			get { return myTipControl.Handle; }
		}

		public void Dismiss()
		{
			myWindow.HideWindow();

			if (myEditor != null)
			{
				this.myEditor.KeyPressed -= KeyPressed;
				this.myEditor.CaretModel.CaretMoved -= CaretMoved;
				this.myEditor.PutData(ourKey, null);
			}

			// Clearing the control makes IsActive report false.
			this.myTipControl = null;
		}

		public bool IsActive
		{
			get { return myTipControl != null; }
		}

		public Rectangle Bounds
		{
			get { return myTipControl.Bounds; }
		}

		public RichText TipText
		{
			get { return Painter.RichText; }
			set { Painter.RichText = value; }
		}

		public static ITipWindow Execute(RichText text, IEditor editor, Point screenPoint, RelativeToolTipPosition position)
		{
			text.SetColors(SystemColors.InfoText, SystemColors.Info);

			SimpleToolTipController controller = new SimpleToolTipController(text, editor);
			controller.Start(screenPoint, position);

			return controller;
		}

		private class Dummy : IConstrainableControl, IPositionProvider
		{
			private Point myPoint = Point.Empty;

			private Control myControl;

			private IView myEditorView;

			public Dummy(Control control, IEditor editor, Point falsePoint)
			{
				this.myControl = control;

				myEditorView = editor == null ? (IView)new DummyViewImpl(this) : new EditorView(editor);
				myPoint = falsePoint;

			}

			public event EventHandler PositionChanged;

			/// <summary>
			/// Stores the point before raising PositionChanged with null sender and arguments, so
			/// listeners calling GetPosition read the new value.
			/// </summary>
			public void FirePositionChanged(Point screenPoint)
			{
				myPoint = screenPoint;
				if (PositionChanged != null)
				{
					PositionChanged(null, null);
				}
			}

			/// <summary>
			/// Returns the stored point and ignores the requested size.
			/// </summary>
			public Point GetPosition(ref Size size)
			{
				return this.myPoint;
			}

			public IView View
			{
				get { return myEditorView; }
			}

			public Control Control
			{
				get { return myControl; }
			}

			public void ConstrainWidth(int width)
			{
			}

			public void ConstrainHeight(int height)
			{
			}

			private class DummyViewImpl : IView
			{
				private JetBrains.MelbeTra.UI.PopupManager.AnyActionEventHandler myAnyActionHandler;
				private JetBrains.MelbeTra.UI.PopupManager.ScrollingEventHandler myScrollingEventHandler;
				private JetBrains.MelbeTra.UI.PopupManager.SelectionChangeEventHandler mySelectionChangeEventHandler;
				private JetBrains.MelbeTra.UI.PopupManager.ClosedEventHandler myClosedEventHandler;
				private Dummy myDummy;

				public event AnyActionEventHandler AnyAction
				{
					add
					{
						myAnyActionHandler += value;
					}
					remove
					{
						myAnyActionHandler -= value;
					}
				}

				public event ScrollingEventHandler Scroll
				{
					add
					{
						myScrollingEventHandler += value;
					}
					remove
					{
						myScrollingEventHandler -= value;
					}
				}

				public event SelectionChangeEventHandler SelectionChanged
				{
					add
					{
						mySelectionChangeEventHandler += value;
					}
					remove
					{
						mySelectionChangeEventHandler -= value;
					}
				}

				public event ClosedEventHandler Closed
				{
					add
					{
						myClosedEventHandler += value;
					}
					remove
					{
						myClosedEventHandler -= value;
					}
				}

				public DummyViewImpl(Dummy dummy)
				{
					this.myDummy = dummy;
				}

				public IPositionProvider GetDefaultPositionProvider()
				{
					return myDummy;
				}

				public void AddEscapeHandler(EscapeEventHandler escapeEventHandler)
				{
				}

				public void RemoveEscapeHandler(EscapeEventHandler escapeEventHandler)
				{
				}
			}
		}
	}
}
