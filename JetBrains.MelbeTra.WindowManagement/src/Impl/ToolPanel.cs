using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Controls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{

  /// <summary>
  /// Panel that embeds tool controls into tool windows and floating tool windows.
  /// It can transition into <see cref="ToolTabPage"/> when the tool window page
  /// becomes a floating tool window.
  /// </summary>
  internal class ToolPanel : NamedToolControl, IMinimizable
  {
    /// <summary>
    /// Gap above the 3D border, in pixels.
    /// </summary>
    private const int TOP_OFFSET = 2;
    /// <summary>
    /// Inset between the border and the hosted controls, on every side.
    /// </summary>
    private const int CONTROLS_OFFSET = 3;

    #region Construction

    internal static ToolCaption CreateCaption(string name, Image image, bool canClose)
    {
      return new ToolPanelCaption(name, image, canClose);
    }

    /// <summary>
    /// Creates an independent panel out of a named tool control.
    /// </summary>
    /// <param name="contentItem"></param>
    public ToolPanel(ToolItem contentItem)
    {
      ToolCaption cp = CreateCaption(contentItem.Name, contentItem.Image, contentItem.Tool.CanClose);
      InternalConstruct(cp, contentItem, null);
    }

    /// <summary>
    /// Creates a wrapper around a non-named tool control. This is used when
    /// making a control floating.
    /// </summary>
    public ToolPanel(ToolItem containerItem, ToolControl control)
    {
      // The caption comes from the control when one is given, otherwise from the container item.
      ToolCaption cp = control != null? CreateCaption(control.ToolName, control.ToolImage, control.CanClose) 
        : CreateCaption(containerItem.Name, containerItem.Image, containerItem.Tool.CanClose);
      InternalConstruct(cp, containerItem, control);
    }

    /// <summary>
    /// Takes the item and child out of a named control and releases it before building the panel.
    /// </summary>
    private ToolPanel(ToolControl control)
    {
      ToolCaption cp = CreateCaption(control.ToolName, control.ToolImage, control.CanClose);
      ToolItem item = null;
      ToolControl child = control;
      NamedToolControl named = control as NamedToolControl;

      if (named != null)
      {
        item = named.ToolItem;
        child = named.ToolControl;
        named.ReleaseAll();
      }

      InternalConstruct(cp, item, child);
    }

    /// <summary>
    /// Converts a non-named tool control into a named one.
    /// </summary>
    /// <param name="control">A tool control to convert.</param>
    /// <returns>The converted (or unchanged control).</returns>
    public static ToolPanel New(ToolControl control)
    {
      // An existing ToolPanel is returned as it is, with no copy made.
      ToolPanel child = control as ToolPanel;

      if (child == null)
      {
        return new ToolPanel(control);
      }

      return child;
    }

    #endregion

    #region Control layout

    protected override void LayoutControls()
    {
      LayoutInRect(RectControls);
    }

    #endregion

    #region Layout

    protected Rectangle RectBorder
    {
      get { return new Rectangle(0, TOP_OFFSET, Width, Height - TOP_OFFSET); }
    }

    /// <summary>
    /// Border rectangle shrunk by 3 on each side; a 100 by 50 panel gives 3,5 with size 94 by 42.
    /// </summary>
    protected Rectangle RectControls
    {
      get
      {
        Rectangle rect = RectBorder;
        rect.Inflate(-CONTROLS_OFFSET, -CONTROLS_OFFSET);
        return rect;
      }
    }

    #endregion

    #region Overrides

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      using (SolidBrush brush = new SolidBrush(SystemColors.Control))
      {
        g.FillRectangle(brush, ClientRectangle);
      }

      ControlPaint.DrawBorder3D(g, RectBorder);
      base.OnPaint(e);
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      // For some reason, the caption part is not repainted when resized
      Refresh();
      base.OnSizeChanged(e);
    }

    /// <summary>
    /// Caption size plus 3 on each side plus the 2 top gap; a 120 by 18 caption gives 126 by 26.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      Size captionSize = myCaption.CalculateDesiredSize();
      return DesiredSize = new Size(captionSize.Width + 2*CONTROLS_OFFSET, 
        captionSize.Height + 2*CONTROLS_OFFSET + TOP_OFFSET);
    }

    #endregion

    #region IMinimizable Members

    private bool myMinimized = false;
    private MinimizedChangedHandler myMinimizedChangedHandler = null;

    /// <summary>
    /// Any change raises the event and then recomputes whether the tool item is visible.
    /// </summary>
    public bool Minimized
    {
      get { return myMinimized; }
      set
      {
        if (myMinimized != value)
        {
          myMinimized = value;
          if (myMinimizedChangedHandler != null)
          {
            myMinimizedChangedHandler(this);
          }

          UpdateToolItemVisible();
        }
      }
    }

    public event MinimizedChangedHandler MinimizedChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myMinimizedChangedHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myMinimizedChangedHandler -= value; }
    }

    #endregion

    /// <summary>
    /// Called on close button click.
    /// </summary>
    public void Close()
    {
      // The tool is removed only if its closing event allows it.
      ToolBase tool = ToolItem.Tool;

      if (tool.RaiseClosing())
      {
        WindowManager.Instance.RemoveTool(tool);
      }
    }

    /// <summary>
    /// Prevent dragging when minimized
    /// </summary>
    public override IDragDropObject ToDragDropObject()
    {
      // A minimized panel cannot be dragged.
      if (Minimized)
      {
        return null;
      }

      return base.ToDragDropObject();
    }

    /// <summary>
    /// Custom substitution of controls.
    /// </summary>
    public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // If we are a wrapper and the item we are replacing is a tool window, then give
      // away the whole layout to that window
      if (myType == EType.WRAPPER && itemNew is SplitPane)
      {
        ToolControlHolderUtil.ParentToolControlHolder(this).SubstituteItem(this, itemNew);
      } else
      {
        // Don't substitue named panel but extract its contents
        ToolTabPage tabNew = itemNew as ToolTabPage;

        if (tabNew != null)
        {
          itemNew = New(tabNew);
        }

        base.SubstituteItem(itemOld, itemNew);
      }
    }

    public override void ShowControl()
    {
      Minimized = false;
      base.ShowControl();
    }

    protected override void UpdateToolItemVisible()
    {
      SetToolItemVisible(Visible && !Minimized);
      base.UpdateToolItemVisible();
    }
  }

}
