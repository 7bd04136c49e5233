/*
 * Shows a small borderless, half-transparent 24x24 window holding one lamp button. Black
 * (ourTransparentColor) is the transparency key, so only the lamp and its outline show. Initialize
 * stores the type of a list form plus the arguments for it, and turns on border mode; hovering
 * then widens the window to reveal a drop-down arrow. A click goes through IClickable.Clicked,
 * which keeps the window wide and opens the list form from UIManager just below the window,
 * passing the stored arguments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

using ResourceLoader = JetBrains.MelbeTra.Resources.ResourceLoader;

namespace MelbeTra
{
  public class BulbForm : FormOwnedByMainWindow, IReusableDialog, IClickable
  {
    /// <summary>
    /// Draws only the lamp image. When hovered or in border mode it also draws a framed background
    /// and a small arrow, and in border mode hovering resizes the parent form.
    /// </summary>
    private class BorderlessButton : Button
    {
      private bool myMouseOver;
      private bool myDrawBorder;
      private Point myImageOffset;

      public bool MouseOver
      {
        get
        {
          return myMouseOver;
        }
        set
        {
          myMouseOver = value;
          // Repaints so the hover colour and arrow appear or vanish at once.
          Invalidate();
        }
      }

      public Point ImageOffset
      {
        get
        {
          return myImageOffset;
        }
        set
        {
          myImageOffset = value;
        }
      }

      public bool DrawBorder
      {
        get
        {
          return myDrawBorder;
        }
        set
        {
          myDrawBorder = value;
        }
      }

      #region Constructor

      public BorderlessButton() 
      {
        // Uses the transparency key colour, so any area of the button left unpainted is
        // see-through.
        BackColor = ourTransparentColor;
        ForeColor = ourTransparentColor;
      }

      #endregion

      #region Overrides

      /// <summary> Paints the designated part of the control </summary>
      protected override void OnPaint(PaintEventArgs e)
      {
        ((Form)Parent).TransparencyKey = ourTransparentColor;

        Color c;

        // The outline and arrow colour is dark on hover and the window colour otherwise. If the
        // dark system colour equals black, the key, it is nudged to (1,1,1) so the outline does
        // not turn transparent.
        if(MouseOver)
          c = System.Drawing.SystemColors.ControlDarkDark.Equals( ourTransparentColor ) ? Color.FromArgb( 1, 1, 1 ) : System.Drawing.SystemColors.ControlDarkDark;
        else
          c = System.Drawing.SystemColors.Window;

        if(MouseOver || DrawBorder)
        {
          // The fill and border are inset by one pixel on each side so the outline stays inside
          // the button.
          Rectangle rect = new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
          using(Brush fillBrush = new SolidBrush(System.Drawing.SystemColors.Window))
            e.Graphics.FillRectangle(fillBrush, rect);
          Image img = ResourceLoader.GetImage("lamp.gif");
          e.Graphics.DrawImage( img, ClientRectangle.X + myImageOffset.X, ClientRectangle.Y + myImageOffset.Y);
          using(Brush brush = new SolidBrush(c))
          using(Pen pen = new Pen(brush))
          {
            e.Graphics.DrawRectangle(pen, rect);
            
            // The arrow is a downward triangle 8 pixels wide and 4 high, with its top-left corner
            // at two thirds of the width and a quarter of the height; for a 36x24 button it is
            // (24, 6), (32, 6), (28, 10).
            Point p = new Point(ClientRectangle.X + (ClientRectangle.Width * 2) / 3, ClientRectangle.Y + ClientRectangle.Height / 4);
            Point[] points = new Point[] { p, new Point(p.X + 8, p.Y), new Point(p.X + 4, p.Y + 4) };
            e.Graphics.FillPolygon(brush, points);
          }
        }
        else
        {
          Image img = ResourceLoader.GetImage("lamp.gif");
          e.Graphics.DrawImage( img, ClientRectangle.X + myImageOffset.X, ClientRectangle.Y + myImageOffset.Y);
        }
      }

      protected override void OnMouseEnter(EventArgs e)
      {
        base.OnMouseEnter(e);

        // In border mode, hovering widens the form to one and a half times its height to uncover
        // the arrow, e.g. 24 high gives 36 wide.
        if(DrawBorder)
          Parent.Width = Parent.Height * 3 / 2;
        MouseOver = true;
      }

      protected override void OnMouseLeave(EventArgs e)
      {
        base.OnMouseLeave(e);

        if(DrawBorder)
          Parent.Width = Parent.Height;
        MouseOver = false;
      }

      /// <summary>
      /// Hiding resets the width and the hover state, so a reused form reappears square and plain.
      /// </summary>
      protected override void OnVisibleChanged(EventArgs e)
      {
        base.OnVisibleChanged(e);

        if(DrawBorder)
          Parent.Width = Parent.Height;
        MouseOver = false;
      }

      #endregion
    }

    /// <summary>
    /// Pure black; pixels in this colour become transparent through the form's TransparencyKey.
    /// </summary>
    private static readonly Color ourTransparentColor = Color.FromArgb(0, 0, 0);

    private BorderlessButton myBtDown;
    private System.ComponentModel.IContainer components = null;
    private object[] myArgs;
    private ToolTip myToolTip;

    private Type myType;

    #region Constructor and Dispose

    public BulbForm()
    {
      TransparencyKey = ourTransparentColor;

      Size = new Size(24, 24);
      AutoScaleBaseSize = new Size(5, 13);
      ClientSize = new Size(24, 24);
      FormBorderStyle = FormBorderStyle.None;
      Name = "BulbForm";
      ShowInTaskbar = false;
      Text = "BulbForm";

      ResumeLayout(false);

      InitializeComponent();

      JetBrains.MelbeTra.Shell.IShell shell = global::JetBrains.MelbeTra.Shell.Shell.Instance;

      // The tooltip hotkey comes from the ShowIntentionActions shortcut when a shell exists, and
      // is null if that shortcut is not a keyboard one; without a shell it falls back to
      // Ctrl+Enter.
      string keyHotkey;
      if (shell != null)
      {
        JetBrains.MelbeTra.Actions.KeyboardShortcut scut = ActionManager.Instance.GetShortcut("ShowIntentionActions") as JetBrains.MelbeTra.Actions.KeyboardShortcut;
        keyHotkey = scut != null ? scut.FirstKeyCombination : null;
      }
      else
      {
        keyHotkey = "Ctrl+Enter";
      }
      myToolTip.SetToolTip(myBtDown, JetBrains.MelbeTra.Resources.Messages.GetMessage("IDS_QFIX_BULB_FORM_TOOLTIP", new object[] { keyHotkey }));

      // Sets the lamp's offset inside the button, replacing the zero offset set by
      // InitializeComponent.
      myBtDown.ImageOffset = new Point(4, 4);
    }

    #endregion

    #region Overrides

    /// <summary> Releases all resources used by this Component </summary>
    protected override void Dispose( bool disposing )
    {
      // components owns the tooltip, so disposing it releases the tooltip too.
      if( disposing && components != null )
        components.Dispose();

      base.Dispose( disposing );
    }
    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.myBtDown = new BorderlessButton();
      this.myToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // myBtDown
      // 
      this.myBtDown.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.myBtDown.Dock = System.Windows.Forms.DockStyle.Right;
      this.myBtDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.myBtDown.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.myBtDown.ImageOffset = new System.Drawing.Point(0, 0);
      this.myBtDown.Location = new System.Drawing.Point(0, 0);
      this.myBtDown.Name = "myBtDown";
      this.myBtDown.Size = new System.Drawing.Size(36, 24);
      this.myBtDown.TabIndex = 0;
      this.myBtDown.Click += new System.EventHandler(this.BtDown_Click);
      // 
      // BulbForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(24, 24);
      this.Controls.Add(this.myBtDown);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "BulbForm";
      this.Opacity = 0.5;
      this.ShowInTaskbar = false;
      this.Text = "BulbForm";
      this.TransparencyKey = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.ResumeLayout(false);

    }
    #endregion

    #region IReusableDialog Members

    /// <summary>
    /// args[0] must be the Type of the list form to open; the remaining elements are copied,
    /// shifted down by one, as that form's arguments. E.g. {typeof(X), a, b} gives myType X and
    /// myArgs {a, b}.
    /// </summary>
    public void Initialize(object[] args)
    {
      Logger.Assert(args.Length >= 1);
      myType = (Type)args[0];
      myArgs = new object[args.Length - 1];
      for (int i = 1; i < args.Length; i++)
        myArgs[i - 1] = args[i];

      myBtDown.DrawBorder = true;
    }

    #endregion

    #region IClickable Members

    void IClickable.Clicked()
    {
      // Border mode is turned off first so the mouse-leave handler no longer shrinks the form, and
      // the bulb stays wide while the list is open. The list's top edge is placed at the bulb's
      // bottom edge.
      myBtDown.DrawBorder = false;
      myBtDown.MouseOver = true;
      Width = Height * 3 / 2;
      ListForm form = (ListForm)UIManager.Instance.GetForm(myType, myArgs);
      form.Location = new Point(Location.X, Location.Y + Height);
      form.Show();
    }

    #endregion

    private void BtDown_Click(object sender, EventArgs e)
    {
      ((IClickable)this).Clicked();
    }

    /// <summary>
    /// The key is reapplied before each paint so the black areas stay transparent.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      TransparencyKey = ourTransparentColor;
      base.OnPaint (e);
    }
  }
}
