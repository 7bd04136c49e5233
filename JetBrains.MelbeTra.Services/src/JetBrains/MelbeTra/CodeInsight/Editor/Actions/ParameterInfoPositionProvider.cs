/*
 * Places parameter info hints near a text offset in the editor and moves them out of a completion
 * lookup's way. Placement is delegated to an editor position provider with fit choosing always
 * added, and every computed rectangle is remembered. While anyone listens to PositionChanged, the
 * provider also listens for lookup windows being shown. If a new lookup overlaps the last
 * rectangle, the hints switch between above and below the offset, and listeners are told to ask
 * for a new position.
 */
using System.Drawing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI.PopupManager;
#pragma warning disable 1591
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class ParameterInfoPositionProvider : IPositionProvider
	{
		EditorPositionProvider myEditorPositionProvider;
		/// <summary>
		/// Where the hints were last placed on screen; CheckLookup tests the lookup window against it.
		/// </summary>
		Rectangle myRectangle;
	
		public ParameterInfoPositionProvider(IEditor editor, int offset, RelativeEditorPosition relativeEditorPosition)
		{
			this.myEditorPositionProvider = new EditorPositionProvider(new EditorView(editor), relativeEditorPosition | RelativeEditorPosition.ChooseToFit, offset, true);
			this.myEditorPositionProvider.PositionChanged += new System.EventHandler(this.EditorProviderPositionChanged);
		}

		public void MoveOnTop()
		{
			// Replaces the whole flag set with Bottom, which drops fit choosing, then tells
			// listeners to reposition.
			myEditorPositionProvider.RelativeEditorPosition = RelativeEditorPosition.Bottom;
			InvokePositionChanged();
		}

		void CheckLookup()
		{
			ILookupWindow window = LookupWindowManager.Instance.CurrentLookupWindow;
			if (window == null)
			{
				return;
			}
			// Flips the side but keeps the fit-choosing flag: Bottom with ChooseToFit becomes Top
			// with ChooseToFit, and any set without Bottom becomes Bottom.
			if (window.Bounds.IntersectsWith(myRectangle))
			{
				bool railsToFit = (myEditorPositionProvider.RelativeEditorPosition & RelativeEditorPosition.ChooseToFit) != 0;
				if ((myEditorPositionProvider.RelativeEditorPosition & RelativeEditorPosition.Bottom) != 0)
				{
					myEditorPositionProvider.RelativeEditorPosition = RelativeEditorPosition.Top;
				}
				else
				{
					myEditorPositionProvider.RelativeEditorPosition = RelativeEditorPosition.Bottom;
				}
				if (railsToFit)
				{
					myEditorPositionProvider.RelativeEditorPosition |= RelativeEditorPosition.ChooseToFit;
				}
			}
		}
	
		void LookupShown(object sender, System.EventArgs e)
		{
			CheckLookup();
			InvokePositionChanged();
		}
	
		void EditorProviderPositionChanged(object sender, System.EventArgs e)
		{
			InvokePositionChanged();	
		}
	
		/// <summary>
		/// The editor position provider places the hints; the place is kept for CheckLookup.
		/// </summary>
		public Point GetPosition(ref Size size)
		{
			Point position = myEditorPositionProvider.GetPosition(ref size);
			myRectangle = new Rectangle(position, size);
			return position;
		}

		System.EventHandler myPositionChanged;
		public event System.EventHandler PositionChanged
		{
			add
			{
				// Subscribes to the lookup manager only for the first listener and unsubscribes
				// after the last, so the manager holds no handler while nobody listens.
				if (myPositionChanged == null)
				{
					LookupWindowManager.Instance.LookupWindowShown += new System.EventHandler(this.LookupShown);
				}
				myPositionChanged += value;
			}
			remove
			{
				myPositionChanged -= value;
				if (myPositionChanged == null)
				{
					LookupWindowManager.Instance.LookupWindowShown -= new System.EventHandler(this.LookupShown);
				}
			}
		}
		public IView View
		{
			get { return myEditorPositionProvider.View; }
		}
	
		void InvokePositionChanged()
		{
			if (myPositionChanged != null)
			{
				myPositionChanged(this, System.EventArgs.Empty);
			}
		}
	}
}
#pragma warning restore 1591
