namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Places a layout relative to the tool whose id is BaseToolId. AddBefore chooses which side of
  /// the base the layout goes on.
  /// </summary>
  public abstract class RelativeLayout
  {
    private string myBaseToolId;
    private AbsoluteLayout myLayout;
    private bool myAddBefore;

    public string BaseToolId
    {
      get
      {
        return myBaseToolId;
      }
    }

    public AbsoluteLayout Layout
    {
      get
      {
        return myLayout;
      }
    }

    public bool AddBefore
    {
      get
      {
        return myAddBefore;
      }
    }

    public RelativeLayout (string baseToolId, AbsoluteLayout layout, bool addBefore)
    {
      myBaseToolId = baseToolId;
      myLayout = layout;
      myAddBefore = addBefore;
    }
  }

  /// <summary>
  /// Represents layout that sits in the next tab after base tool container
  /// </summary>
  public class NextTabLayout : RelativeLayout
  {
    public NextTabLayout (string baseToolId, AbsoluteLayout layout, bool addBefore) : base (baseToolId, layout, addBefore) {}
  }

  /// <summary>
  /// Represents layout that sits in the next by position relative to base tool container
  /// </summary>
  public class NextSplitLayout : RelativeLayout
  {
    private bool myIsHorizontal;
    private double myPercent;

    public bool IsHorizontal
    {
      get
      {
        return myIsHorizontal;
      }
    }

    public double Percent
    {
      get
      {
        return myPercent;
      }
    }

    /// <summary>
    /// By default the layout is placed in a horizontal split with a percent of 0.5.
    /// </summary>
    public NextSplitLayout (string baseToolId, AbsoluteLayout layout, bool addBefore) : this (baseToolId, layout, addBefore, true, 0.5) {}
    public NextSplitLayout (string baseToolId, AbsoluteLayout layout, bool addBefore, bool isHorizontal, double percent) : base (baseToolId, layout, addBefore)
    {
      myPercent = percent;
      myIsHorizontal = isHorizontal;
    }
  }
  /// <summary>
  /// Represents layout that sits inside base tool
  /// </summary>
  public abstract class InLayout : RelativeLayout
  {
    public InLayout (string baseToolId, AbsoluteLayout layout, bool addBefore) : base (baseToolId, layout, addBefore) {}
  }

  /// <summary>
  /// Represents layout that sits inside base tool
  /// </summary>
  public class InSplitLayout : InLayout
  {
    private bool myIsHorizontal;
    private double myPercent;

    public bool IsHorizontal
    {
      get
      {
        return myIsHorizontal;
      }
    }

    public double Percent
    {
      get
      {
        return myPercent;
      }
    }

    /// <summary>
    /// default constructor for easier writting in files, since horizontalness (and other defaults) can be deducted from base tool container layout
    /// </summary>
    public InSplitLayout (string baseToolId, AbsoluteLayout layout) : this (baseToolId, layout, true /* it's suboptimal */, true, 0.5) {}
    /// <summary>
    /// The short constructor defaults to insertBefore=true, a horizontal split and a percent of
    /// 0.5.
    /// </summary>
    public InSplitLayout (string baseToolId, AbsoluteLayout layout, bool insertBefore, bool isHorizontal, double percent) : base (baseToolId, layout, insertBefore)
    {
      myIsHorizontal = isHorizontal;
      myPercent = percent;
    }
  }

  /// <summary>
  /// Represents layout that sits inside tabbed tool
  /// </summary>
  public class InTabbedLayout : InLayout
  {
    /// <summary>
    /// The parameter order differs from the other relative layouts: insertBefore comes before
    /// layout.
    /// </summary>
    public InTabbedLayout (string baseToolId, bool insertBefore, AbsoluteLayout layout) : base (baseToolId, layout, insertBefore) {}
  }
}
