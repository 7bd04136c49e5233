/*
 * Owns one popup session for a parameter info handler. Execute subscribes to the handler's
 * ContextChanged and calls UpdateContext. On the first non-null context, UpdateContext creates the
 * ParameterInfoControl and the popup window; on each later one it only passes the new context to
 * the control. A null context, or the popup window closing, leads to DetachHandler. DetachHandler
 * releases the handler, hides the window and raises Detached so the owner can drop this
 * controller.
 */
using System;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	public class ParameterInfoController
	{
	    private ParameterInfoControl myParameterInfoControl = null;
	    private IPositionProvider myPositionProvider = null;
	    private IParameterInfoHandler myHandler = null;
	    private IPopupWindow myPopupWindow;
        

		public ParameterInfoController(IParameterInfoHandler parameterInfoHandler)
		{
		    Logger.Assert(parameterInfoHandler != null);

	        myHandler = parameterInfoHandler;
	    }
		
		/// <summary>
		/// Reads the control, which exists only after the first non-null context has opened the
		/// popup.
		/// </summary>
		public int SelectedLine
		{
		    get { return myParameterInfoControl.ActiveSignature; }
		}

	    public int AvailableLines
	    {
	        get { return myParameterInfoControl.AvailableSignatures; }
	    }

	    public IParameterInfoHandler Handler
	    {
	        get { return myHandler; }
	    }
		
		public void ShowParameterInfoFor(int index)
		{
		    // Does nothing once detached, or for an index past the enabled rows; a negative index
		    // is passed through.
		    if (myHandler == null) return;
            if (index >= AvailableLines) return;
		    
            myParameterInfoControl.ActiveSignature = index;
		}

		public event EventHandler Detached;

	    private void DetachHandler()
	    {
	        // The finally block clears the handler, hides the window and raises Detached even if
	        // the handler's own Detach throws.
	        try
	        {
                myHandler.ContextChanged -= ContextChanged;
                myHandler.Detach();
            }
            finally
            {
                myHandler = null;
                
                if (myPopupWindow != null && myPopupWindow.IsValid)
                {
                    Console.WriteLine();
                    // Closed is unhooked first, so that a Closed event raised while hiding does
                    // not run DetachHandler again.
                    myPopupWindow.Closed -= Closed;
                    myPopupWindow.HideWindow();
                }
                if (Detached != null)
                    Detached(this, EventArgs.Empty);
	        }
	    }

	    public void Execute()
		{
		    Execute(myHandler);
		}

		private void Execute(IParameterInfoHandler handler)
		{
		    Logger.Assert(handler != null);

	        myHandler = handler;

	        myHandler.ContextChanged += ContextChanged;
		    UpdateContext();
		}

	    private void UpdateContext()
	    {
	        ParameterInfoContext context = null;
		    context = (myHandler == null) ? null : myHandler.Context;

		    if (context != null)
		    {
		        // The window is created once per controller; later contexts reuse it and only
		        // replace the control's rows.
		        if (myPopupWindow == null)
		        {
		            myHandler.BeforeShowWindow();
		            myParameterInfoControl = new ParameterInfoControl();
		            myPositionProvider = myHandler.PositionProvider;
		          
					myPopupWindow = PopupWindowManager.Instance.ShowPopupWindow(myParameterInfoControl, myPositionProvider, myHandler.HideFlags);
		            myPopupWindow.Closed += Closed;

		            myPopupWindow.Show();

                    if(myHandler != null )
                    myHandler.AfterShowWindow(myPopupWindow);
		        }

		        myParameterInfoControl.Context = context;
		    }
		    else
		    {
		        if (myPopupWindow != null && myPopupWindow.IsValid)
		        {
		            myPopupWindow.Closed -= Closed;
		            myPopupWindow.HideWindow();
		        }

		        DetachHandler();
		    }
        }

        private void Closed(object sender, EventArgs e)
        {
            DetachHandler();
        }

	    private void ContextChanged(object sender, EventArgs e)
	    {
	        UpdateContext();
	    }

	    public static bool IsAvailableFor(IDocument document, int offset)
	    {
            return EditorParameterInfoHandler.ActionIsAvailable(document, offset);
	    }

	    /// <summary>
	    /// Counts only the enabled rows of Invocables, as ActiveSignature does; a filtered-out
	    /// signature is not selected.
	    /// </summary>
	    public void SelectSignature(Psi.IDeclaredElement signature)
	    {
	        if (myHandler != null)
	        {
                ParameterInfoContext context = myHandler.Context;
                if (context != null)
                {
                    int index = 0;
                    foreach (Psi.IInvocable invocable in context.Invocables)
                    {
                        if (context.IsFilteredOut(invocable))
                            continue;
                        // Matching uses Equals on the invocable. If nothing matches, including for
                        // a null signature, the current selection is kept.
                        if (invocable.Equals(signature))
                        {
                            myParameterInfoControl.ActiveSignature = index;
                            break;
                        }
                        ++index;
                    }
                }
	        }
	    }

	    public void MoveParameterInfoOnTop()
	    {
	        if (myParameterInfoControl != null 
	            && myPositionProvider != null)
	        {
	            // Only a ParameterInfoPositionProvider can be moved on top; other providers are
	            // left as they are.
	            ParameterInfoPositionProvider g = myPositionProvider as ParameterInfoPositionProvider;
                if (g!=null)
                    g.MoveOnTop();
	        }
        }
    }
}
