/*
 * Shows one callable signature as a self-painted row, with an optional documentation area and two
 * small arrow buttons for stepping to the previous or next signature. The constructor formats the
 * signature, the summary and the per-parameter descriptions once. After that, the IsExtended,
 * IsFirst, IsLast and ActiveParameter setters and OnResize all lead into UpdateContent, which
 * recomputes height, colours, tooltip and button placement, then repaints. OnPaint and the
 * measuring helpers build RichTextBlocks on demand from the stored strings, wrapping them to the
 * current width when constrained. Arrow clicks are passed on as UpPressed and DownPressed.
 */
using Psi = JetBrains.MelbeTra.Psi;
namespace MelbeTra
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using JetBrains.MelbeTra;
    using JetBrains.UI.Components.ImageListButton;
    using JetBrains.UI.Interop;
    using JetBrains.UI.RichText;

    using JetBrains.MelbeTra.Resources;

    public class InvocableControl : System.Windows.Forms.Control
    {
	  /// <summary>
	  /// Arrow button that handles mouse activation itself: it consumes the activating click and
	  /// raises Click at once, so pressing it never activates the window that hosts the control.
	  /// </summary>
	  private class NonClickableImageButton : ImageListButton
        {
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                if (m.Msg == WM_MOUSEACTIVATE)
                {
                    // MA_NOACTIVATEANDEAT tells Windows not to activate the window and to discard
                    // the mouse message that caused the activation, so the button would otherwise
                    // never see the press.
                    m.Result = (System.IntPtr)MA_NOACTIVATEANDEAT;
                    // The high word of lParam carries the mouse message that triggered activation;
                    // only a left press becomes a Click, so other buttons do nothing here.
                    ushort hiwParam = (ushort)Win32Declarations.HIWORD((uint)(int)m.LParam);
                    if (hiwParam == WM_LBUTTONDOWN)
                        this.OnClick(EventArgs.Empty);
                    return;
                }
                // The matching left button-up is swallowed as well, so the base class never
                // receives it after the press has already been turned into a Click.
                if (m.Msg == WM_LBUTTONUP)
                    return;
                base.WndProc(ref m);
            }
        }
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int MA_NOACTIVATE = 3;
        private const int MA_NOACTIVATEANDEAT = 4;
        /// <summary>
        /// Gap in pixels between the signature and the documentation below it; the documentation is
        /// also indented by DOCUMENTATION_HSPACE, both when drawn and when wrapped.
        /// </summary>
        private const int DOCUMENTATION_VSPACE = 5;
        private const int DOCUMENTATION_HSPACE = 10;
        /// <summary>
        /// Inset on every side of the client area, so each height and width sum adds PADDING * 2 =
        /// 6.
        /// </summary>
        private const int PADDING = 3;
        /// <summary>
        /// Side of the square arrow buttons; GetBorderWidth reserves this width on the right, and
        /// GetMinimumHeight adds this height for each visible button.
        /// </summary>
        private const int BUTTON_SIZE = 10;
	  private System.ComponentModel.Container components = null;
	  private bool myIsExtended = false;
        private bool myIsEnabled = false;
        /// <summary>
        /// Index into the parameter arrays and the marking's ranges, or -1 for none; an index
        /// outside them shows no bold parameter and no parameter description.
        /// </summary>
        private int myActiveParameter = -1;
        private bool myDrawSeparator = false;
        private bool myIsFirst = false;
        private bool myIsLast = false;
        /// <summary>
        /// Keeps an extended row yellow instead of blue; unlike most setters here it does not call
        /// UpdateContent, so it takes effect on the next refresh.
        /// </summary>
        private bool myIsAlone = false;
	  private string mySignature;
        /// <summary>
        /// Offsets of each parameter within mySignature, set only when the invocable has
        /// parameters; it stays null otherwise, which turns off bolding in GetSignatureText.
        /// </summary>
        private Psi.DeclaredElementPresenterMarking myMarking;

        private RichTextBlock myDescription;
        /// <summary>
        /// Matches myParameterNames slot for slot, holding one plain-text summary per parameter; an
        /// empty string means the parameter has no description to show.
        /// </summary>
        private string[] myParameterDescriptions;
        private string[] myParameterNames;
	
        /// <summary>
        /// Shared by all instances and filled in the static constructor, each with one 10 by 10
        /// image at index 0.
        /// </summary>
        private static ImageList ourUpImageList;
        private static ImageList ourDownImageList;

        private ImageListButton myUpButton;
        private ImageListButton myDownButton;
        private ToolTip myToolTip;
        public event EventHandler UpPressed;
        public event EventHandler DownPressed;

        public bool IsAlone
        {
            get { return this.myIsAlone; }
            set { this.myIsAlone = value; }
        }


	  public bool IsExtended
	  {
		  get { return this.myIsExtended; }
		  set
		  {
			  this.myIsExtended = value;
			  this.UpdateContent();
		  }
	  }
        
	  /// <summary>
	  /// Affects drawing only: when false, the signature is painted grey. The setter neither relays
	  /// out nor repaints, so the change appears on the next paint.
	  /// </summary>
	  public bool IsEnabled
	  {
		  get { return this.myIsEnabled; }
		  set { this.myIsEnabled = value; }
	  }

        public bool IsFirst
        {
            get { return this.myIsFirst; }
            set
            {
                this.myIsFirst = value;
                this.UpdateContent();
            }
        }

        public bool IsLast
        {
            get { return this.myIsLast; }
            set
            {
                this.myIsLast = value;
                this.UpdateContent();
            }
        }

        public int ActiveParameter
        {
            get { return this.myActiveParameter; }
            set
            {
                this.myActiveParameter = value;
                this.UpdateContent();
            }
        }

        /// <summary>
        /// When true, OnPaint draws a dotted line along the top edge; the setter does not repaint.
        /// </summary>
        public bool DrawSeparator
        {
            get { return this.myDrawSeparator; }
            set { this.myDrawSeparator = value; }
        }

	   /// <summary>
	   /// Builds the two shared image lists; since each holds one image, the buttons use index 0
	   /// for the normal, hot and pressed states and look the same in all of them.
	   /// </summary>
	   static InvocableControl()
	   {
		   ourUpImageList = new ImageList();
		   ourDownImageList = new ImageList();

		   ourUpImageList.ImageSize = new Size(10, 10);
		   ourUpImageList.Images.Add(ResourceLoader.GetImage("scroll_up.png"));
		   ourDownImageList.ImageSize = new Size(10, 10);
		   ourDownImageList.Images.Add(ResourceLoader.GetImage("scroll_down.png"));
	}


        /// <summary>
        /// Computes all the text from the invocable up front, without storing the invocable itself,
        /// so layout and painting need nothing more from it. It then creates the two arrow buttons
        /// and ends with UpdateContent to size the control.
        /// </summary>
        public InvocableControl(Psi.IInvocable invocable)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

		Psi.DeclaredElementPresenter presenter = new Psi.DeclaredElementPresenter();
		presenter.ShowParameterTypes = true;
		presenter.ShowParameterNames = true;
		presenter.ShowBrackets = true;
		presenter.ShowType = Psi.TypeStyle.LONG;
		Psi.IParameter[] parameters = invocable.Parameters;
		// With parameters, the presenter returns the formatted signature together with myMarking;
		// with none, the text is the localized no-parameters message in brackets followed by the
		// return type's name, and myMarking stays null.
		if (parameters.Length > 0)
		{
                this.mySignature = presenter.Format(invocable, out this.myMarking);
            }
            else
            {
			this.mySignature = "(" + ResourcesMessages.GetParameterInfoNoParameters() + ") : " + invocable.ReturnType.PresentableName;
            }

            this.myDescription = Psi.Impl.XMLDocUtil.RichTextPresenter(
		    invocable.GetXMLDescriptionSummary(true));
		// Both arrays have one slot per parameter in declaration order, so ActiveParameter indexes
		// both.
		this.myParameterNames = new string[parameters.Length];
		this.myParameterDescriptions = new string[parameters.Length];

		for (int index = 0; index < parameters.Length; index++)
		{
                Psi.IParameter parameter = parameters[index];
                this.myParameterNames[index] = parameter.ShortName;
                this.myParameterDescriptions[index] =
                    Psi.Impl.XMLDocUtil.StringPresenter(parameter.GetXMLDescriptionSummary(true));
            }

            this.myToolTip = new ToolTip();

            this.myUpButton = new NonClickableImageButton();
            this.myUpButton.ImageList = ourUpImageList;
            this.myUpButton.HotImageIndex = 0;
            this.myUpButton.PressedImageIndex = 0;
            this.myUpButton.NormalImageIndex = 0;

            this.myDownButton = new NonClickableImageButton();
            this.myDownButton.ImageList = ourDownImageList;
            this.myDownButton.HotImageIndex = 0;
            this.myDownButton.PressedImageIndex = 0;
            this.myDownButton.NormalImageIndex = 0;

            this.Controls.Add(this.myUpButton);
            this.Controls.Add(this.myDownButton);

            // Anchoring keeps the up button at the top right and the down button at the bottom
            // right during resizes; UpdateContent also places them explicitly.
            this.myUpButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.myDownButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.myUpButton.Cursor = Cursors.Hand;
            this.myDownButton.Cursor = Cursors.Hand;

            this.myToolTip.SetToolTip(this.myUpButton, ResourcesMessages.GetGoToPreviousSignature());
            this.myToolTip.SetToolTip(this.myDownButton, ResourcesMessages.GetGoToNextSignature());

            this.myUpButton.Click += new EventHandler(this.UpButtonClick);
            this.myDownButton.Click += new EventHandler(this.DownButtonClick);

            this.myUpButton.Size = new Size(BUTTON_SIZE, BUTTON_SIZE);
            this.myDownButton.Size = new Size(BUTTON_SIZE, BUTTON_SIZE);

            // The control cannot be selected, so it never takes focus. User painting with double
            // buffering and all painting during WM_PAINT means OnPaint draws into an off-screen
            // buffer, avoiding flicker.
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.UserMouse, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            // Must come last, because it measures text from myDescription and the parameter arrays
            // and places the buttons, all of which are set above.
            this.UpdateContent();
        }

        /// <summary>
        /// Raises DownPressed with this control as sender; if no handler is attached, nothing
        /// happens.
        /// </summary>
        private void DownButtonClick(object sender, EventArgs e)
        {
            if (this.DownPressed != null)
                this.DownPressed(this, EventArgs.Empty);
        }

        private void UpButtonClick(object sender, EventArgs e)
        {
            if (this.UpPressed != null)
                this.UpPressed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called from the constructor, OnResize and the IsExtended, IsFirst, IsLast and
        /// ActiveParameter setters. Setting Height in EvaluateHeight can raise OnResize and
        /// re-enter here. The nested pass computes the same height, because height depends only on
        /// Width and the flags, so the recursion stops after one level.
        /// </summary>
        private void UpdateContent()
        {
            this.SuspendLayout();

            this.EvaluateHeight();

            // Extended rows are AliceBlue unless IsAlone is set; collapsed rows and lone extended
            // rows are LightYellow.
            this.BackColor = this.IsExtended && !this.IsAlone ? Color.AliceBlue: Color.LightYellow;
            this.ForeColor = Color.Black;

            this.Cursor = this.IsExtended ? Cursors.Arrow : Cursors.Hand;

            // A collapsed row shows a hand cursor and a hint tooltip inviting a click; ShowAlways
            // lets the tip appear even when the form is inactive. Extending the row removes the
            // hint.
            if (!this.IsExtended)
                {
                this.myToolTip.ShowAlways = true;
                this.myToolTip.SetToolTip(this, ResourcesMessages.GetClickToChooseSignature());
            } else
                {
                this.myToolTip.SetToolTip(this, null);
            }

            // Positions use the new Height from EvaluateHeight. For Width 200 and Height 40, the
            // up button sits at (187, 3) and the down button at (187, 27).
            this.myUpButton.Location = new Point(this.Width - BUTTON_SIZE - PADDING, PADDING);
            this.myDownButton.Location = new Point(this.Width - BUTTON_SIZE - PADDING, this.Height - PADDING - BUTTON_SIZE);

		  // Arrows appear only in the extended state: there is no up arrow on the first signature
		  // and no down arrow on the last.
		  this.myUpButton.Visible = this.IsExtended && !this.IsFirst;
		  this.myDownButton.Visible = this.IsExtended && !this.IsLast;

            this.ResumeLayout();
            // Invalidate followed by Update repaints synchronously, so the new colours and height
            // show before this method returns.
            this.Invalidate();
            this.Update();
        }

	   /// <summary>
	   /// A change of width rewraps the text, so every resize recomputes the height and the button
	   /// positions.
	   /// </summary>
	   protected override void OnResize(System.EventArgs e)
	   {
		   base.OnResize(e);
		   this.UpdateContent();
	   }

        /// <summary>
        /// Height is the wrapped signature plus top and bottom padding. When extended with
        /// documentation, it also adds the wrapped documentation and its gap, and it never drops
        /// below GetMinimumHeight. For example, a 16 px signature gives 22, and with 30 px of
        /// documentation 22 + 30 + 5 = 57. An extended middle row with no documentation is raised
        /// from 22 to 28.
        /// </summary>
        private void EvaluateHeight()
        {
            Size textSize = this.GetTextSize(this.GetSignatureText(true));
            int height = textSize.Height + PADDING * 2;
            if (this.IsExtended && this.IsDocumentationAvailable())
                height += this.GetTextSize(this.GetDescriptionTextBlock(true)).Height + DOCUMENTATION_VSPACE;

            int minHeight = this.GetMinimumHeight();

            if (height < minHeight)
                height = minHeight;

            this.Height = height;
        }

        /// <summary>
        /// Leaves room for the visible arrow buttons: 6 when collapsed, 16 with one arrow and 28
        /// with both, where the extra 2 pixels sit between the two stacked buttons.
        /// </summary>
        private int GetMinimumHeight()
        {
            int minHeight = PADDING * 2;
            if (this.IsExtended)
            {
                if (!this.IsFirst)
                    minHeight += BUTTON_SIZE;
                if (!this.IsLast)
                    minHeight += BUTTON_SIZE;

                if (!this.IsFirst && !this.IsLast)
                    minHeight += 2;
            }
            return minHeight;
        }

        /// <summary>
        /// Width kept free for the arrow column on the right: BUTTON_SIZE when extended with at
        /// least one arrow shown, otherwise 0. Wrapping widths subtract it, and the preferred width
        /// adds it.
        /// </summary>
        private int GetBorderWidth()
        {
            int borderWidth = 0;

            if (this.IsExtended)
            {
                if (!IsFirst || !IsLast)
                    borderWidth += BUTTON_SIZE;
            }

            return borderWidth;
        }

        /// <summary>
        /// Measures the signature and the description unwrapped, each as one line, and takes the
        /// wider, counting the description's indent. For example, a 300 px signature and a 250 px
        /// description give max(300, 260) = 300, then 300 + 6 + 10 + 5 = 321 for an extended middle
        /// row. The description counts even when collapsed.
        /// </summary>
        public int GetPreferredWidth()
        {
            int width = 0;
            width = Math.Max(width, this.GetTextSize(this.GetSignatureText(false)).Width);
		   width = Math.Max(width, this.GetTextSize(this.GetDescriptionTextBlock(false)).Width + DOCUMENTATION_HSPACE);

            int preferredWidth = width + PADDING * 2 + this.GetBorderWidth() + 5;
            return preferredWidth;
        }

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
 			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
	}
	#endregion

	  /// <summary>
	  /// Paints the wrapped signature inside the padding. When extended with documentation, it
	  /// paints the wrapped documentation below, after DOCUMENTATION_VSPACE and indented by
	  /// DOCUMENTATION_HSPACE. Rich text draws through a raw device context, so the HDC is taken
	  /// from the Graphics and released in finally; the Graphics cannot be used while the HDC is
	  /// held.
	  /// </summary>
	  protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
	  {
            RichTextBlock richText = this.GetSignatureText(true);
	      System.Drawing.Rectangle controlRectangle = this.ClientRectangle;
            Graphics g = pe.Graphics;

            if (this.DrawSeparator)
            {
                // Dotted separator on the top pixel row, inset 3 pixels at each end.
                g.DrawLine(new Pen(new HatchBrush(HatchStyle.SmallCheckerBoard, Color.DarkGray, Color.Transparent)), 3, 0, Bounds.Width - 3, 0);
            }

            controlRectangle.Y += PADDING;
            controlRectangle.X += PADDING;
            controlRectangle.Width -= PADDING * 2;
            controlRectangle.Height -= PADDING * 2;

            {
                IntPtr dc = g.GetHdc();
                try
                {
                    // The measured signature height decides where the documentation starts; with a
                    // 16 px signature it starts at 3 + 16 + 5 = 24.
                    int signatureTextHeight = (int) richText.GetSize(dc).Height;
				Rectangle signatureRectangle = new Rectangle(
					controlRectangle.X, controlRectangle.Y, controlRectangle.Width,
					signatureTextHeight);

				richText.Draw(dc, signatureRectangle);

                    if (this.IsExtended && this.IsDocumentationAvailable())
                    {
                        signatureTextHeight += DOCUMENTATION_VSPACE;
                        RichTextBlock documentationText = this.GetDescriptionTextBlock(true);
					controlRectangle.Y += signatureTextHeight;
					controlRectangle.Height  -= signatureTextHeight;
					
					controlRectangle.X += DOCUMENTATION_HSPACE;
					documentationText.Draw(dc, controlRectangle);
                    }
                }
                finally
                {
                    g.ReleaseHdc(dc);
                }
            }
		base.OnPaint(pe);
	  }

        /// <summary>
        /// True when the summary has at least one line, or when ActiveParameter is a valid index
        /// whose description is not empty; -1 or an index past the end means no parameter
        /// documentation.
        /// </summary>
        private bool IsDocumentationAvailable()
        {
            return (this.myDescription != null && this.myDescription.Lines.Length > 0) ||
                   (this.myParameterDescriptions.Length > this.myActiveParameter && this.myActiveParameter >= 0 &&
                    this.myParameterDescriptions[this.myActiveParameter] != "");
        }

        /// <summary>
        /// Measures text on a temporary device context of this control, releasing the HDC even if
        /// measuring throws.
        /// </summary>
        public Size GetTextSize(RichText text)
        {
            Graphics g = this.CreateGraphics();
            IntPtr dc = g.GetHdc();
            try
            {
                return text.GetSize(dc).ToSize();
            }
            finally
            {
                g.ReleaseHdc(dc);
            }
        }

        /// <summary>
        /// Block version of the measurement; in finally it releases the HDC and disposes the
        /// Graphics.
        /// </summary>
        public Size GetTextSize(RichTextBlock text)
        {
            Graphics g = this.CreateGraphics();
            IntPtr dc = g.GetHdc();
            try
            {
                return text.GetSize(dc).ToSize();
            }
            finally
            {
                g.ReleaseHdc(dc);
                g.Dispose();
            }
        }

        /// <summary>
        /// Builds the signature as styled rich text: the whole line grey when disabled, and the
        /// active parameter's range in bold. With constrain, it is wrapped to the width left beside
        /// the arrow column; without, it is one unwrapped line, used to measure width.
        /// </summary>
        private RichTextBlock GetSignatureText(bool constrain)
        {
            RichText signatureText = new RichText(this.mySignature, ParameterInfoControl.PARAMETERS);
            if (!this.myIsEnabled)
                signatureText.SetStyle(
                    new TextStyle(System.Drawing.FontStyle.Regular, Color.Gray, Color.Transparent),
                    0, this.mySignature.Length);

            // Bolding needs the marking, so a signature without parameters is never bolded. For
            // example, a range from offset 5 to 12 bolds 7 characters starting at 5.
            if (this.myActiveParameter >= 0 && this.myMarking != null &&
                this.myMarking.ParameterRanges.Length > this.myActiveParameter)
            {
                JetBrains.MelbeTra.Util.TextRange range =
                    this.myMarking.ParameterRanges[this.myActiveParameter].Range;
                signatureText.SetStyle(System.Drawing.FontStyle.Bold, range.StartOffset,
                    range.EndOffset - range.StartOffset);
            }

            Graphics g = this.CreateGraphics();
            IntPtr dc = g.GetHdc();
            try
            {
                if (constrain)
                {
                    // For example, Width 200 with an arrow column leaves 200 - 6 - 10 = 184 pixels
                    // for wrapping.
                    int width = this.Width - PADDING * 2 - this.GetBorderWidth();
                    return RichTextBlockFormatter.Format(signatureText, width, dc);
                }

                RichTextBlock tb = new RichTextBlock(new RichTextBlockParameters(0));
                tb.AddLine(signatureText);
                return tb;
            }
            finally
            {
                g.ReleaseHdc(dc);
                g.Dispose();
            }
        }

        /// <summary>
        /// Stacks the summary lines, then the active parameter's line, into one block. It uses the
        /// same conditions as IsDocumentationAvailable, so the block is empty exactly when that
        /// method returns false.
        /// </summary>
        private RichTextBlock GetDescriptionTextBlock(bool constrain)
        {
            RichTextBlock descriptionBlock = new RichTextBlock(new RichTextBlockParameters(0));

            if (this.myDescription != null && this.myDescription.Lines.Length > 0)
            {
                descriptionBlock.AddLines(this.GetDescriptionText(constrain));
            }

            if (this.myActiveParameter >= 0 && this.myParameterDescriptions.Length > this.myActiveParameter &&
                this.myParameterDescriptions[this.ActiveParameter] != "")
            {
                descriptionBlock.AddLines(this.GetParameterDescriptionText(this.ActiveParameter, constrain));
            }

            return descriptionBlock;
        }

        /// <summary>
        /// Copies the summary lines into a new block and gives each line the font of
        /// ParameterInfoControl.PARAMETERS, the settings the signature is built with. The
        /// constrained width also removes the documentation indent, which matches where OnPaint
        /// draws it.
        /// </summary>
        private RichTextBlock GetDescriptionText(bool constrain)
        {
            RichTextBlock documentationText = new RichTextBlock(new RichTextBlockParameters(0));
            documentationText.AddLines(this.myDescription);

            foreach (RichText line in documentationText.Lines)
            {
                line.Parameters.Font = ParameterInfoControl.PARAMETERS.Font;
            }

            {
                Graphics g = this.CreateGraphics();
                {
                    IntPtr dc = g.GetHdc();
                    {
                        try
                        {
                            if (constrain)
                                return RichTextBlockFormatter.Format(documentationText,
                                    this.Width - PADDING * 2 - DOCUMENTATION_HSPACE - this.GetBorderWidth(), dc);
                            return documentationText;
                        }
                        finally
                        {
                            g.ReleaseHdc(dc);
                            g.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders one parameter as name, colon and description, with the name in bold; a name such
        /// as count makes the first 5 characters bold. The constrained width subtracts 10, the same
        /// as DOCUMENTATION_HSPACE, matching the drawn indent.
        /// </summary>
        private RichTextBlock GetParameterDescriptionText(int i, bool constrain)
        {
            RichText paramDescText =
                new RichText(
                    string.Format("{0}: {1}", this.myParameterNames[i], this.myParameterDescriptions[i]),
                    ParameterInfoControl.PARAMETERS
                );
            paramDescText.SetStyle(FontStyle.Bold, 0, myParameterNames[i].Length);

            Graphics g = this.CreateGraphics();
            IntPtr dc = g.GetHdc();
            try
            {
                if (constrain)
                    return RichTextBlockFormatter.Format(paramDescText,
                        this.Width - PADDING * 2 - 10 - GetBorderWidth(), dc);
                RichTextBlock tb = new RichTextBlock(new RichTextBlockParameters(0));
                tb.AddLine(paramDescText);
                return tb;
            }
            finally
            {
                g.ReleaseHdc(dc);
                g.Dispose();
            }
        }

        /// <summary>
        /// Answers mouse activation with MA_NOACTIVATE: the click still reaches the control, but
        /// the window holding it is not activated.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = (System.IntPtr) MA_NOACTIVATE;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
