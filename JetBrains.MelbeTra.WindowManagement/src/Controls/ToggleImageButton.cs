/*
 * A button that steps through a list of images, each with a matching tooltip, one step per click,
 * and draws the current image centred inside a border chosen by its flat style and state. A static
 * constructor loads a shared set of 9x9 glyphs from embedded bitmaps, in EImageIndex order;
 * GetImage and NewCloseButton hand these out. Setting ImageIndex pushes the current image into a
 * CaptionImage helper, which OnPaint draws. GetTooltip reads the tips list at the same index.
 */
namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.IO;
  using System.Reflection;
  using System.Windows.Forms;
  using JetBrains.MelbeTra.CommonControls;

  public class ToggleImageButton : UIButtonBase, ITooltipProvider
  {
    /// <summary>
    /// The values are positions in ourButtonImages; IMG_MAX is the count of glyphs, not a glyph,
    /// and bounds the loading loop.
    /// </summary>
    public enum EImageIndex
    {
      IMG_CLOSE,
      IMG_MIN,
      IMG_PINNED,
      IMG_AUTOHIDE,
      IMG_ONSIDE_DOCKED,
      IMG_ONSIDE_FLOAT,
      IMG_SET_OPACITY,
      IMG_MAX
    }

    private static ImageList ourButtonImages = null;
    /// <summary>
    /// Entry i is loaded as image i, so this order must match EImageIndex.
    /// </summary>
    private static string[] ourNames = { "BtnClose", "BtnMin", "BtnPinned", "BtnAutoHide", "BtnOnSideDocked", "BtnOnSideFloat", "BtnSetOpacity" };
    /// <summary>
    /// Runs once before the first use of the type. Magenta pixels in the bitmaps become
    /// transparent. A missing resource gives a null stream, on which Image.FromStream throws, so
    /// the type fails to initialise.
    /// </summary>
    static ToggleImageButton()
    {
      Stream myStream = null;
      Type myTypeObj = typeof(WindowManager);
      ourButtonImages = new ImageList();
      ourButtonImages.ImageSize = new System.Drawing.Size(9, 9);
      ourButtonImages.TransparentColor = Color.Magenta;

      for (int i = 0; i < (int)EImageIndex.IMG_MAX; ++i )
      {
        // The Type overload prefixes the name with the namespace of WindowManager, so i = 0 looks
        // up "<that namespace>.src.UI.Controls.Resources.BtnClose.bmp".
        myStream = Assembly.GetAssembly(myTypeObj).GetManifestResourceStream(myTypeObj, "src.UI.Controls.Resources." + ourNames[i] + ".bmp");
        ourButtonImages.Images.Add(Image.FromStream(myStream));
      }
    }

    /// <summary>
    /// Returns the shared image held in the static list, so every button given the same glyph gets
    /// the same instance.
    /// </summary>
    public static Image GetImage(EImageIndex i)
    {
      return ourButtonImages.Images[(int)i];
    }

    //  members
    private ArrayList  myTips = new ArrayList();
    /// <summary>
    /// myImages and myTips are parallel lists. AddImage appends to both, so a tooltip sits at the
    /// same index as its image.
    /// </summary>
    private ArrayList  myImages = new ArrayList();
    /// <summary>
    /// A value of -1 makes OnButtonClick ignore clicks.
    /// </summary>
    private int        myImageIndex = 0;
    private FlatStyle  myFlatStyle = FlatStyle.Standard;

    /// <summary>
    /// Kept in step with the current image by the ImageIndex setter.
    /// </summary>
    private CaptionImage myCaptionImage = null;

    public ToggleImageButton()
    {
      // This constructor adds no images, so Image stays null until AddImage is called and
      // ImageIndex is set.
      myCaptionImage = new CaptionImage(null, this);
      Click += new EventHandler(OnButtonClick);
      SetStyle(ControlStyles.AllPaintingInWmPaint, false);
    }

    /// <summary>
    /// tips needs at least as many entries as images. Setting ImageIndex to 0 afterwards hands the
    /// first image to the CaptionImage.
    /// </summary>
    public ToggleImageButton(FlatStyle myFlatStyle, Image[] images, string[] tips) : this()
    {
      this.myFlatStyle = myFlatStyle;

      for (int i = 0; i < images.Length; i++)
        AddImage(images[i], tips[i]);
      ImageIndex = 0;
    }
    
    public ToggleImageButton(FlatStyle st, Image[] images)
      :this() {
      myFlatStyle = st;
      for (int i = 0; i < images.Length; ++ i ) {
        AddImage(images[i], "");
      }
      ImageIndex = 0;
    }
    
    /// <summary>
    /// Wraps to the first image after the last one. With three images the index goes 0, 1, 2, 0;
    /// with a single image it stays 0. Refresh repaints at once rather than waiting for an
    /// invalidate.
    /// </summary>
    private void OnButtonClick(object sender, EventArgs e)
    {
      if (myImageIndex == -1)
        return;
      ImageIndex = (ImageIndex == myImages.Count - 1) ? 0 : ImageIndex + 1;
      Refresh();
    }
    
    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      Image imgDraw = Image;
      Rectangle rc = new Rectangle(new Point(0, 0), Size);
      
      // Integer centring: a 20x20 button with a 9x9 image puts the image at (5,5).
      Point pImg = new Point((Width - imgDraw.Width) / 2, (Height - imgDraw.Height) / 2);

      // Standard style fills with the system control colour and always draws a border; other
      // styles draw a border only on hover or push, and always shift the image one pixel.
      if (FlatStyle == FlatStyle.Standard)
      {
        using (SolidBrush r = new SolidBrush(SystemColors.Control))
        {
          g.FillRectangle(r, rc);
        }
        switch (State)
        {
          case EState.BUTTON_DISABLED:
            ControlPaint.DrawButton(g, rc, ButtonState.Inactive);
            myCaptionImage.Draw(g, pImg);
            break;
          case EState.BUTTON_NORMAL:
          case EState.MOUSE_OVER:
            ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Raised);
            myCaptionImage.Draw(g, pImg);
            break;
          case EState.BUTTON_PUSHED:
            ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Sunken);

            // A one-pixel shift gives the pressed look.
            pImg.Offset(1, 1);
            myCaptionImage.Draw(g, pImg);
            break;
        }
      }
      else
      {
        //	state
        switch (State)
        {
          case EState.BUTTON_DISABLED:
            pImg.Offset(1, 1);
            myCaptionImage.Draw(g, pImg);
            break;
          case EState.BUTTON_NORMAL:
            pImg.Offset(1, 1);
            myCaptionImage.Draw(g, pImg);
            break;
          case EState.MOUSE_OVER:
            ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Raised);

            pImg.Offset(1, 1);
            myCaptionImage.Draw(g, pImg);
            break;
          case EState.BUTTON_PUSHED:
            ControlPaint.DrawButton(g, rc, ButtonState.Pushed);

            pImg.Offset(1, 1);
            myCaptionImage.Draw(g, pImg);
            break;
        }
      }
    }
    
    /// <summary>
    /// Reports a zero desired size; the owner sets the size directly, as
    /// ToolCaption.CalculateDesiredSize does.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      return DesiredSize = new Size(0, 0);
    }

    public int ImageIndex 
    {
      get
      {
        return myImageIndex;
      }
      // No range check here; the Image getter returns null for an index at or past the count.
      set
      {
        myImageIndex = value;
        myCaptionImage.Image = Image;
      }
    }
    
    /// <summary>
    /// Returns the new count, which is the added image's index plus one.
    /// </summary>
    public int AddImage(Image img, string tooltip)
    {
      myImages.Add(img);
      myTips.Add(tooltip);
      return myImages.Count;
    }
    
    public Image Image 
    {
      get
      {
        return (ImageIndex < myImages.Count) ? (Image)myImages[ImageIndex] : null;
      }
    }
    
    public FlatStyle FlatStyle 
    {
      get
      {
        return myFlatStyle;
      }
      set
      {
        myFlatStyle = value;
      }
    }
    
    /// <summary>
    /// A one-image button with the close glyph; a click wraps 0 back to 0, so the image never
    /// changes.
    /// </summary>
    public static ToggleImageButton NewCloseButton(FlatStyle flatStyle)
    {
      Image[] Images = { GetImage(EImageIndex.IMG_CLOSE) };
      string[] Tips = { "Close" };
      return new ToggleImageButton(flatStyle, Images, Tips);
    }

    /// <summary>
    /// The point is ignored; the tooltip follows the current index. Buttons built without tips show
    /// empty strings.
    /// </summary>
    public ITooltipInfo GetTooltip(Point point)
    {
      return new ToolTipInfo(myTips[myImageIndex] as string, this);
    }
  }
}
