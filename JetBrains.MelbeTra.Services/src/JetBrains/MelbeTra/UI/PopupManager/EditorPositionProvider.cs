/*
 * Computes the screen point for a popup anchored to a text offset in an editor, and tells
 * listeners when that point may have moved. The offset is held in a range marker so it follows
 * edits. Document changes and editor scrolling raise PositionChanged, after which the popup calls
 * GetPosition with its wanted size. GetPosition clips horizontally to the virtual screen or the
 * editor bounds, then places the popup below or above the anchor line, optionally choosing
 * whichever side overflows less. Closing the view detaches the handlers, and from then on
 * positions come back empty.
 */
namespace JetBrains.MelbeTra.UI.PopupManager
{
	using System.Drawing;
    using System.Windows.Forms;
    using System;

    using JetBrains.MelbeTra.Editor;
    using JetBrains.MelbeTra.Editor.RangeMarkers;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Shell;

    public class EditorPositionProvider : IPositionProvider 
    {
        private EditorView myEditorView;
        private RelativeEditorPosition myRelativeEditorPosition;
        /// <summary>
        /// Tracks the anchor offset, which moves with edits made before it; once the marker is
        /// invalid, GetPosition returns Point.Empty.
        /// </summary>
        private IRangeMarker myRangeMarker;
        /// <summary>
        /// When true, a popup that overflows on the right is narrowed instead of being shifted
        /// left.
        /// </summary>
        private bool myWrap;
        /// <summary>
        /// Set only by Detach; once true, GetPosition returns Point.Empty on every call.
        /// </summary>
        private bool myIsDetached = false;

        private bool myUseEditorBounds = false;
        /// <summary>
        /// When true, positions are clipped to the editor's Bounds rather than to
        /// SystemInformation.VirtualScreen, which spans all monitors.
        /// </summary>
        public bool UseEditorBounds 
        {
            get 
            {
                return myUseEditorBounds;
            }
            set 
            {
                myUseEditorBounds = value;
            }
        }
        
        /// <summary>
        /// Flags that choose Top or Bottom placement, optionally with ChooseToFit; GetPosition
        /// overwrites this value when it flips sides.
        /// </summary>
        public  RelativeEditorPosition RelativeEditorPosition 
        {
            get { return myRelativeEditorPosition;}    
            set { myRelativeEditorPosition = value;}
        }
        
        public EditorView EditorView
        {
            get 
            {
                return myEditorView;
            }
        }

        public EditorPositionProvider(EditorView editorView, RelativeEditorPosition relativeEditorPosition, int offset, bool wrap) 
        {
            myEditorView = editorView;
            myRelativeEditorPosition = relativeEditorPosition;
            // A zero-length range at offset, so the popup keeps pointing at the same text while
            // the document is edited.
            myRangeMarker = editorView.Editor.Document.CreateRangeMarker(new TextRange(offset));
            myWrap = wrap;

            // The view's Closed event is the trigger for Detach.
            editorView.Closed += new ClosedEventHandler(ViewClosed);
            editorView.Editor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(VisibleAreaChanged);
            editorView.Editor.Document.DocumentChanged += new DocumentChangedEventHandler(DocumentChanged);
        }

        private void DocumentChanged(DocumentChangeEventArgs d) 
        {
            InvokePositionChanged();
        }

        private void VisibleAreaChanged(object sender, VisibleAreaChangedEventArgs e) 
        {
            InvokePositionChanged();
        }

        private void ViewClosed(IView sender) 
        {
            Detach();
        }

        public event EventHandler PositionChanged;

        /// <summary>
        /// size is in and out: the caller passes the popup's wanted size and, with wrap on, may get
        /// back a narrower width. Example: bounds right edge 1920, anchor x 1800, width 300; wrap
        /// off moves x to 1620, wrap on keeps x at 1800 and sets the width to 120.
        /// </summary>
        public Point GetPosition(ref Size size) 
        {
            if (myIsDetached) return Point.Empty;

			if (! myRangeMarker.IsValid)
			{
				return Point.Empty;
			}
            int offset = myRangeMarker.Range.StartOffset;
            IEditor editor = myEditorView.Editor;

            Point pt = editor.GetScreenPositionFromOffset(offset);
            Rectangle rc = myUseEditorBounds ? editor.Bounds : SystemInformation.VirtualScreen;

            // Clip to the left
            if (pt.X < rc.Left) {
                pt.X = rc.Left;
            }

            // Clip to the righr
            if (size.Width + pt.X > rc.Right) {
                if (myWrap)
                {
                    int width = rc.Right - pt.X;
                    size.Width = width;                    
                }
                else 
                {
                    pt.X = rc.Right - size.Width;

                    // Keeps the shifted point from going negative when the popup is wider than the
                    // space to its left.
                    if (pt.X < 0) 
                    {
                        pt.X = 0;
                    }
                }
            }

            int deltaXtop, excessTop, deltaXbottom, excessBottom;
            // ChooseToFit measures how far each placement would overflow the bounds, then takes
            // the preferred side unless that side overflows and the other side overflows less.
            if ((myRelativeEditorPosition & RelativeEditorPosition.ChooseToFit) != 0) {
                deltaXtop = GetDeltaY(size, RelativeEditorPosition.Top);
                // Pixels by which a popup placed above the anchor would stick out past the top
                // edge; zero or negative means it fits.
                excessTop = rc.Top - pt.Y - deltaXtop;


                deltaXbottom = GetDeltaY(size, RelativeEditorPosition.Bottom);
                // Pixels by which a popup placed below the line would run past the bottom edge.
                // Example: bottom 1080, anchor y 900, line height 16, height 300 gives 136, while
                // the top excess is 0 - 900 + 300 = -600, so the popup goes above at y 600.
                excessBottom = deltaXbottom + size.Height + pt.Y - rc.Bottom;

                if ((myRelativeEditorPosition & RelativeEditorPosition.Bottom) != 0) { // Bottom. We must to view top
                    
                    if (excessBottom > 0 && excessTop < excessBottom) { // Bottom does not fit, fit to top
                        pt.Y += deltaXtop;
                        // Storing the flipped mode makes later calls start from the top
                        // preference, so the popup does not jump back and forth between sides.
                        myRelativeEditorPosition = RelativeEditorPosition.ChooseToFitTop;
                    }
                    else {
                        pt.Y += deltaXbottom;
                    }

                }
                else if ((myRelativeEditorPosition & RelativeEditorPosition.Top) != 0) { // Top. We must to view bottom

                    if (excessTop > 0 && excessBottom < excessTop) { // Top does not fit, fit to bottom
                        pt.Y += deltaXbottom;
                        // Same as the top flip: later calls start from the bottom preference.
                        myRelativeEditorPosition = RelativeEditorPosition.ChooseToFitBottom;
                    }
                    else {
                        pt.Y += deltaXtop;
                    }


                }
            }
            else {
                // Without ChooseToFit the popup stays strictly on the requested side, even if it
                // overflows.
                pt.Y += GetDeltaY(size, myRelativeEditorPosition);
            }


            return pt;
        }

        /// <summary>
        /// Vertical offset from the anchor point: one line height down for Bottom, so the popup
        /// starts under the line; otherwise minus the popup height, so the popup ends right at the
        /// anchor.
        /// </summary>
        private int GetDeltaY(Size size, RelativeEditorPosition relativeEditorPosition) 
        {
            IEditor editor = myEditorView.Editor;
            
            if ((relativeEditorPosition & RelativeEditorPosition.Bottom) != 0) {
                return editor.GetLineHeight();
            }
            else {
                return -size.Height;
            }
        }

        public IView View 
        {
            get { return myEditorView;}
        }

        /// <summary>
        /// The event carries no position; listeners call GetPosition again.
        /// </summary>
        private void InvokePositionChanged() 
        {
            if (PositionChanged != null) 
            {
                PositionChanged(this, EventArgs.Empty);    
            }
        }

        /// <summary>
        /// Removing with new delegate instances works because delegates with the same target and
        /// method compare equal.
        /// </summary>
        private void Detach() 
        {
            myEditorView.Closed -= new ClosedEventHandler(ViewClosed);
            myEditorView.Editor.ScrollingModel.VisibleAreaChanged -= new VisibleAreaChangedEventHandler(VisibleAreaChanged);
            myEditorView.Editor.Document.DocumentChanged -= new DocumentChangedEventHandler(DocumentChanged);

            myIsDetached = true;
        }

    }

}
