using System.Drawing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// ToolWindowLayout holds layout for tool container and its present location/size. '
  /// By itself, without enclosing into workspace layout, it is like ToolWindowLayout with one tool container.
  /// Being AbsoluteLayout class it can hold tabbed, splitted and other layouts as well.
  /// Internal AbsoluteLayout can be null, it means this signle tool container with no further splits.
  ///  
  /// Abstract base class for tool window layouts (ToolWindowLayout).
  /// Concrete types serve for identifying the place where to show it, i.e. on one of sides, as floating
  /// (window or as an integrated one). 
  /// </summary>
  public abstract class ToolWindowLayout
  {
    protected AbsoluteLayout myInternalAbsoluteLayout = null;
    public AbsoluteLayout InternalAbsoluteLayout
    {
      get
      {
        return myInternalAbsoluteLayout;
      }
    }

    protected double myOpacity;
    public double Opacity
    {
      get
      {
        return myOpacity;
      }
    }

    protected Point myLocation;
    public Point Location { 
      get
      {
        return myLocation;
      }
    }

    protected Size mySize;
    public Size Size
    {
      get
      {
        return mySize;
      }
    }

    protected ToolWindowLayout () {} // for clonability
    /// <summary>
    /// Copy constructor. It shares the same internal AbsoluteLayout instance rather than copying
    /// the tree.
    /// </summary>
    public ToolWindowLayout (ToolWindowLayout layout) : this (layout.InternalAbsoluteLayout, layout.Opacity, layout.Location, layout.Size) {}
    public ToolWindowLayout (AbsoluteLayout internalAbsoluteLayout, double opacity, Point location, Size size)
    {
      myInternalAbsoluteLayout = internalAbsoluteLayout;
      myOpacity = opacity;
      myLocation = location;
      mySize = size;
    }

    /// <summary>
    /// oldLayout must be the current root. The root is replaced without any merging.
    /// </summary>
    internal void SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout)
    {
      Logger.Assert (oldLayout == InternalAbsoluteLayout);
      myInternalAbsoluteLayout = newLayout;
    }
  }

  /// <summary>
  /// Layout for floating tool windows
  /// </summary>
  public class FloatingLayout : ToolWindowLayout
  {
    private FloatingLayout () {} // for clonability
    public FloatingLayout (ToolWindowLayout layout) : base (layout) {}
    public FloatingLayout (AbsoluteLayout internalAbsoluteLayout, double opacity, Point location, Size size) : base (internalAbsoluteLayout, opacity, location, size) {}
  }

  /// <summary>
  /// Layout for tool windows placed on sides
  /// </summary>
  public class OnSideLayout : ToolWindowLayout
  {
    /// <summary>
    /// The side of the editor the window is docked to.
    /// </summary>
    protected ESide mySide;
    public ESide Side
    {
      get
      {
        return mySide;
      }
    }

    protected OnSideLayout () {} // for clonability
    public OnSideLayout (ToolWindowLayout layout, ESide side) : base (layout)
    {
      mySide = side;
    }

    public OnSideLayout (ESide side, AbsoluteLayout internalAbsoluteLayout, double opacity, Point location, Size size) : base (internalAbsoluteLayout, opacity, location, size)
    {
      mySide = side;
    }
  }

  /// <summary>
  /// Layout for tool windows docked in the editor area of Visual Studio and dragged with VisualStudioDockingExtenderComponent
  /// </summary>
  public class EditorTabLayout : ToolWindowLayout
  {
    protected EditorTabLayout () {} // for clonability
    public EditorTabLayout (ToolWindowLayout layout) : base (layout) {}
    public EditorTabLayout (AbsoluteLayout internalAbsoluteLayout, double opacity, Point location, Size size) : base (internalAbsoluteLayout, opacity, location, size) {}
  }
}
