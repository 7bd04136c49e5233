/*
 * Shows a vertical list of invocable signatures in a popup, one InvocableControl row per
 * invocable, with at most one enabled row extended as the active signature. Setting Context
 * rebuilds the rows and counts the enabled ones, and ContextChanged sizes the control to the
 * widest row. ExtendSignature then marks the active, first and last enabled rows before
 * ArrangeInvocables stacks them. Active-signature numbers count enabled rows only, so filtered-out
 * rows are skipped both in selection and in the first/last flags. Up and down keys and clicks on a
 * row all feed back into the active signature.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.UI.RichText;
using JetBrains.UI.RichText;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	public class ParameterInfoControl : Control, IConstrainableControl
	{
	    private System.ComponentModel.Container components = null;

	    public static readonly RichTextParameters PARAMETERS = 
	        new RichTextParameters(FontsManager.Instance.TipFont, 
	            new TextStyle(FontStyle.Regular, Color.Black, Color.Transparent));

	    private ParameterInfoContext myParameterInfoContext = null;

	    /// <summary>
	    /// Starts empty so the Context setter's unhook loop has nothing to do on the first
	    /// assignment.
	    /// </summary>
	    private InvocableControl[] myInvocableControls = new InvocableControl[0];

	    public int ActiveSignature
	    {
	        get { return myActiveSignature; }
	        // There is no range check here: a value below zero, or at or beyond
	        // AvailableSignatures, leaves every row collapsed.
	        set { myActiveSignature = value; ExtendSignature(); }
	    }

	    public int AvailableSignatures
	    {
	        get { return myAvailableSignatures; }
	    }
	
	    private int myActiveSignature = 0;
	    private int myAvailableSignatures = 0;

	    public ParameterInfoContext Context
	    {
	        set
	        {
	            // Old rows are unhooked from the handlers and removed before new ones are made, so
	            // a replaced row can no longer change the selection.
	            SuspendLayout();
	            foreach (InvocableControl invocableControl in myInvocableControls)
	            {
                    invocableControl.Click -= SignatureClick;
                    invocableControl.UpPressed -= UpPressed;
                    invocableControl.DownPressed -= DownPressed;
                    Controls.Remove(invocableControl);
	            }

	            myParameterInfoContext = value;

	            myAvailableSignatures = 0;
	            int controlCount = myParameterInfoContext.Invocables.Length;
	            myInvocableControls = new InvocableControl[controlCount];
	            for (int index = 0; index < controlCount; index++)
	            {
	                Psi.IInvocable invocable = myParameterInfoContext.Invocables[index];
	                InvocableControl control = new InvocableControl(invocable);

	                control.Anchor = AnchorStyles.Left | AnchorStyles.Right;

	                control.Width = Width - 2;

	                control.IsEnabled = ! myParameterInfoContext.IsFilteredOut(invocable);
	                control.IsExtended = false;
	                control.ActiveParameter = myParameterInfoContext.Parameter;

	                control.DrawSeparator = index > 0;
	                // These placeholders are overwritten by ExtendSignature, which ContextChanged
	                // runs below once the enabled positions are known.
	                control.IsFirst = true;
	                control.IsLast = true;
	                control.IsAlone = controlCount == 1;

	                control.Click += SignatureClick;
	                control.UpPressed += UpPressed;
	                control.DownPressed += DownPressed;

	                myInvocableControls[index] = control;

	                if (! myParameterInfoContext.IsFilteredOut(invocable))
	                    ++myAvailableSignatures;
	            }

	            // Keeps the previous selection across context changes unless it no longer fits.
	            // With no enabled rows it becomes -1, so nothing is extended.
	            if (myActiveSignature >= myAvailableSignatures)
	                myActiveSignature = myAvailableSignatures - 1;

	            ContextChanged();

	            // Rows are added only after ContextChanged has sized and placed them, while layout
	            // is still suspended.
	            foreach (InvocableControl invocableControl in myInvocableControls)
                    Controls.Add(invocableControl);

	            ResumeLayout();
	        }
	        get
	        {
	            return myParameterInfoContext;
	        }
	    }

	    private Psi.IInvocable[] GetInvocables()
	    {
	        return myParameterInfoContext.Invocables;
	    }

	    public ParameterInfoControl()
		{
		    InitializeComponent();
		    SetStyle(ControlStyles.Opaque, false);
		    SetStyle(ControlStyles.DoubleBuffer, true);

            BackColor = Color.Black;
		}

	    private void DownPressed(object sender, EventArgs e)
	    {
	        ++ActiveSignature;
	    }

	    private void UpPressed(object sender, EventArgs e)
	    {
	        --ActiveSignature;
	    }
	    
	    private void SignatureClick(object sender, EventArgs e)
	    {
	        InvocableControl control = (InvocableControl) sender;
	        // Maps the clicked row to its position among the enabled rows, matching the
	        // enabled-only index ExtendSignature compares with.
	        int enabledIndex = -1;
	        for (int index = 0; index < myInvocableControls.Length; index++)
	        {
	            InvocableControl ctrl = myInvocableControls[index];
	            if (ctrl.IsEnabled)
	                ++enabledIndex;
	            if (ctrl == control)
	                myActiveSignature = enabledIndex;
	        }

	        ExtendSignature();
	    }

	    private void ExtendSignature()
	    {
	        // Walks the rows in order, giving each enabled row a position among enabled rows only.
	        // With three invocables whose second is filtered out, rows 0 and 2 get positions 0 and
	        // 1. With ActiveSignature 1, row 2 is extended, and since AvailableSignatures is 2 it
	        // is also flagged last.
	        int currentActiveSignature = -1;
	        for (int index = 0; index < myInvocableControls.Length; index++)
	        {
	            InvocableControl control = myInvocableControls[index];
	            if (control.IsEnabled)
	            {
	                ++currentActiveSignature;

	                control.IsExtended = currentActiveSignature == myActiveSignature;
	                control.IsFirst = currentActiveSignature == 0;
	                control.IsLast = currentActiveSignature == myAvailableSignatures - 1;
	            }
	            else
	            {
	                control.IsExtended = false;
	            }
	        }

	        ArrangeInvocables();
	    }

	    private void ArrangeInvocables()
	    {
	        // Rows are stacked from y = 1 with a one-pixel inset on each side, so the black
	        // background shows around them. Rows of height 20 and 30 land at 1 and 21, giving
	        // Height 52.
	        int top = 1;

	        SuspendLayout();
	        for (int index = 0; index < myInvocableControls.Length; index++)
	        {
	            InvocableControl control = myInvocableControls[index];

	            control.Width = Width - 2;
	            control.Location = new Point(1, top);

	            top += control.Height;
	        }

	        Height = top + 1;
	        ResumeLayout();
	    }

	    protected override Size DefaultSize
	    {
	        get { return new Size(1000, 1000); }
	    }

	    protected override void OnCreateControl()
		{
			ContextChanged();
		}

		private void ContextChanged()
		{
		    ExtendSignature();

		    // The control takes the widest row's preferred width plus two for the side insets. It
		    // then rearranges, because the rows' widths follow the new Width.
		    int width = 0;
		    foreach (InvocableControl invocableControl in myInvocableControls)
		    {
		        width = Math.Max(width, invocableControl.GetPreferredWidth());
		    }

		    Width = width + 2; 

			ArrangeInvocables();
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Only shrinks. Rows are rearranged so they take the narrower width, and Height is
        /// recomputed from their heights.
        /// </summary>
        public void ConstrainWidth(int width)
        {
            if (Width > width)
            {
                Width = width;
                ArrangeInvocables();
            }
        }

        /// <summary>
        /// Only shrinks, and rows are not rearranged, so rows below the new height are clipped.
        /// </summary>
        public void ConstrainHeight(int height)
        {
            if (Height > height)
                Height = height;
        }

        public Control Control
        {
            get { return this; }
        }
    }
}
