/*
 * The caption strip of a tool window. It paints its own background, a CaptionText and a
 * CaptionImage, and hosts ToggleImageButtons as child controls. CalculateDesiredSize sums border
 * gaps, square buttons, the text width and an image slot at the fixed myDesiredHeight, then calls
 * LayoutControls. A system preference change or a resize triggers recalculation or layout. As a
 * drag source, a left-button press outside the buttons yields the parent NamedToolControl's drag
 * object, and a click passes focus on into the parent.
 */
namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Windows.Forms;

  using Microsoft.Win32;

  using JetBrains.MelbeTra.CommonControls;
  using JetBrains.MelbeTra.WindowManagement.Impl;

  public partial class ToolCaption : ControlWithDesiredSize, IDragDropObjectProvider
  {
    /// <summary>
    /// Only the setter is overridden, so the colour reaches the text helper as well as the control.
    /// </summary>
    public override Color ForeColor
    {
      set
      {
        base.ForeColor = value;
        myText.ForeColor = value;
      }
    }

    public override Color BackColor
    {
      set
      {
        base.BackColor = value;
        myImage.BackColor = value;
      }
    }

    /// <summary>
    /// Repaints only when the text actually changes.
    /// </summary>
    public override string Text
    {
      set
      {
        if (myText.Text != value)
        {
          myText.Text = value;
          Invalidate();
        }
      }
    }

    public Image Image
    {
      set
      {
        if (myImage.Image != value)
        {
          myImage.Image = value;
          Invalidate();
        }
      }
    }
    
    //  members
    protected CaptionImage myImage = null;
    protected Rectangle myImageRect = new Rectangle();
    protected ArrayList myButtons = new ArrayList();
    protected CaptionText myText = null;
    protected int myButtonHeight;
    protected int myDesiredHeight;

    /// <summary>
    /// GAP_BORDER is added once per end. GAP_BETWEEN follows each button and is also subtracted
    /// from the height to get the font size.
    /// </summary>
    private const int GAP_BORDER = 2;
    private const int GAP_BETWEEN = 2;

    /// <summary>
    /// Painting is fully custom and double-buffered. The caption itself is not selectable, so it
    /// never takes focus.
    /// </summary>
    public ToolCaption(string text, Image image)
    {
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.UserMouse, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.StandardClick, true);

      // Recomputes size and repaints on preference changes such as a new menu font.
      SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);

      myText = new CaptionText(text, this, true);
      myImage = new CaptionImage(image, this);
      TabStop = false;
    }

    /// <summary>
    /// Example: two buttons, myButtonHeight 14, text width 60, an image present, myDesiredHeight 16
    /// gives 4 + 2*(14+2) + 60 + 16 = 112, so the desired size is (112,16). The text font is set
    /// before its width is read; it uses the menu font family at myDesiredHeight - 2 pixels.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      int width = 2 * GAP_BORDER;

      foreach (ToggleImageButton btn in myButtons)
      {
        btn.Size = new Size(myButtonHeight, myButtonHeight);
        width += myButtonHeight + GAP_BETWEEN;
      }

      if (myText != null)
      {
        Font fontForButtons = SystemInformation.MenuFont;
        myText.Font = new Font(fontForButtons.FontFamily, myDesiredHeight - GAP_BETWEEN, GraphicsUnit.Pixel);

        width += myText.DesiredSize.Width;
      }

      if (myImage != null && myImage.HasImage)
      {
        width += myDesiredHeight;
      }

      DesiredSize = new Size(width, myDesiredHeight);
      LayoutControls();

      return DesiredSize;
    }

    protected virtual void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
    {
      CalculateDesiredSize();
      Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      LayoutControls();
      Invalidate();
    }

    /// <summary>
    /// OnPaintBackground is empty, so the full background fill happens here before the text and
    /// image are drawn.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      using (SolidBrush r = new SolidBrush(BackColor))
      {
        g.FillRectangle(r, new Rectangle(0, 0, Width, Height));
      }
      myText.Draw(g);
      myImage.Draw(g, myImageRect);
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }

    /// <summary>
    /// A position past the end appends. The list order is the order the width sum walks.
    /// </summary>
    protected void InsertButton(int pos, ToggleImageButton btn)
    {
      if (pos < myButtons.Count)
      {
        myButtons.Insert(pos, btn);
      }
      else
      {
        myButtons.Add(btn);
      }
      this.Controls.Add(btn);
    }

    protected void AddButton(ToggleImageButton btn)
    {
      InsertButton(myButtons.Count, btn);
      btn.TabStop = false;
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged (e);
    }

    protected void RemoveButton(ToggleImageButton btn)
    {
      myButtons.Remove(btn);
      this.Controls.Remove(btn);
    }

    /// <summary>
    /// Returns null for buttons other than the left one, and for points over a caption button, so
    /// button clicks are not turned into drags. Expects Parent to be a NamedToolControl.
    /// </summary>
    public IDragDropObject GetDropSource(Point point, MouseButtons mouseButtons)
    {
      if (mouseButtons != MouseButtons.Left)
      {
        return null;
      }

      foreach (Control btn in myButtons)
      {
        if (new Rectangle(btn.Location, btn.Size).Contains(point))
        {
          return null;
        }
      }

      NamedToolControl control = this.Parent as NamedToolControl;
      return control.ToDragDropObject();
    }

    /// <summary>
    /// The caption cannot be selected, so after a click focus moves to the next tab-stop control
    /// inside the parent, going into nested containers and without wrapping.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      Parent.SelectNextControl(Parent, true, true, true, false);
    }
  }
}
