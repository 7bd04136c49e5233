/*
 * Adapts an IEditor to the popup framework's IView. Key presses, caret moves, selection changes
 * and scrolling in the editor are republished as AnyAction, SelectionChanged and Scroll, and loss
 * of focus is republished as Closed. Escape handling goes through an EscapeManager bound to this
 * view. A static flag lets code move focus into a popup window without the view closing itself.
 * After Closed fires, Dispose unhooks the editor and shell subscriptions made in the constructor.
 */
namespace JetBrains.MelbeTra.UI.PopupManager
{
    using System;

    using JetBrains.MelbeTra.Editor;
    using JetBrains.MelbeTra.UI.PopupManager.Impl;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.UI.PopupManager;

    public class EditorView : IView, IDisposable
    {
        private IEditor myEditor;
        private EscapeManager myEscapeManager;
        /// <summary>
        /// Static, so it is shared by every EditorView; while it is true, no view closes on focus
        /// loss.
        /// </summary>
        private static bool myIsSettingFocusToPopupWindow = false;

        public static bool IsSettingFocusToPopupWindow
        {
            get
            {
                return myIsSettingFocusToPopupWindow;
            }
            set
            {
                myIsSettingFocusToPopupWindow = value;
            }
        }

        public IEditor Editor 
        {
            get 
            {
                return myEditor;
            }
        }

        public EditorView(IEditor editor) 
        {
            myEditor = editor;
        
            myEscapeManager = new EscapeManager(this);

            myEditor.KeyPressed += new KeyPressedEventHandler(KeyPressed);
            myEditor.CaretModel.CaretMoved += new CaretMovedEventHandler(CaretMoved);
            
            myEditor.SelectionModel.SelectionChanged += new SelectionChangedEventHandler(EditorSelectionChanged);
            myEditor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(VisibleAreaChanged);
            
            // A shell-wide event, so Dispose has to remove it or the shell keeps a reference to
            // this view.
            Shell.Instance.EditorManager.EditorLostFocus += new EditorLostFocusEventHandler(EditorLostFocus);
        }

		private void EscapePressedHandler(object sender, KeyPressedEventArgs e)
		{
			InvokeAnyAction();
		}


        private void EditorLostFocus(IEditor editor) 
        {
            if (myIsSettingFocusToPopupWindow) 
            {
                return;
            }
            // Closed is raised before Dispose so listeners such as EditorPositionProvider can
            // detach while the view is still intact.
            InvokeClosed();   
            
            Dispose();
        }

        private void VisibleAreaChanged(object sender, VisibleAreaChangedEventArgs e) 
        {
            // Scroll is raised first, then AnyAction; LookupView uses the opposite order.
            InvokeScroll();
            InvokeAnyAction();
        }

        private void EditorSelectionChanged(SelectionChangedEventArgs args) 
        {
            InvokeSelectionChanged();    
            InvokeAnyAction();
        }

        private void CaretMoved(CaretMovedEventArgs e) 
        {
            // A caret move is reported to listeners as a selection change.
            InvokeSelectionChanged();    
            InvokeAnyAction();
        }

        private void KeyPressed(object sender, KeyPressedEventArgs e) 
        {
            InvokeAnyAction();
        }

        public event AnyActionEventHandler AnyAction;

        public event ScrollingEventHandler Scroll;

        public event SelectionChangeEventHandler SelectionChanged;
        
        public event ClosedEventHandler Closed;

        /// <summary>
        /// Each call makes a new provider anchored at the caret's current offset, below its line
        /// and without wrapping; the provider subscribes to view and editor events and detaches
        /// when Closed fires.
        /// </summary>
        public IPositionProvider GetDefaultPositionProvider()
        {
            return new EditorPositionProvider(this, RelativeEditorPosition.Bottom, myEditor.CaretModel.GetOffset(), false);
        }

        public void AddEscapeHandler(EscapeEventHandler escapeEventHandler) 
        {
            myEscapeManager.AddEscapeHandler(myEditor, escapeEventHandler);
        }

        public void RemoveEscapeHandler(EscapeEventHandler escapeEventHandler) 
        {
            myEscapeManager.RemoveEscapeHandler(myEditor, escapeEventHandler);
        }

        private void InvokeClosed() 
        {
            if (Closed != null) 
            {
                Closed(this);
            }
        }

        private void InvokeAnyAction() 
        {
            if (AnyAction != null) 
            {
                AnyAction(this);
            }
        }

        private void InvokeScroll() 
        {
            if (Scroll != null) 
            {
                Scroll(this);
            }
        }
        
        private void InvokeSelectionChanged() 
        {
            if (SelectionChanged != null) 
            {
                SelectionChanged(this);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Unsubscribing with new delegate instances removes the earlier ones because delegates
            // with the same target and method compare equal.
            myEditor.KeyPressed -= new KeyPressedEventHandler(KeyPressed);
            myEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler(CaretMoved);
            myEditor.SelectionModel.SelectionChanged -= new SelectionChangedEventHandler(EditorSelectionChanged);
            myEditor.ScrollingModel.VisibleAreaChanged -= new VisibleAreaChangedEventHandler(VisibleAreaChanged);
            Shell.Instance.EditorManager.EditorLostFocus -= new EditorLostFocusEventHandler(EditorLostFocus);

            EditorActionsManager.Instance.RemoveEscapeHandler(Editor, EscapePressedHandler);
        }

        #endregion
    }

}
