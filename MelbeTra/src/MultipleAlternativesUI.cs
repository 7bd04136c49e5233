/*
 * Lets the user choose among several alternatives produced by an action performer, or runs the
 * only choice directly. ShowMultipleAlternatives asks the performer for list descriptors and a
 * descriptor-to-element table. It then calls the context's default action when there are no
 * descriptors, performs a single element at once, or opens a SimpleListForm whose choice is routed
 * back through ActionMap to Performer.Action. MultipleUIContext carries the performer, editor,
 * anchor, screen point and list options used by every step. ShowForm and PositionForm turn the
 * context's point and relative position into a screen location kept inside the working area.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.Util;

using JetBrains.UI.RichText;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
  #region MultipleAlternativesUI

  internal sealed class MultipleAlternativesUI
  {
    /// <summary>
    /// Builds the tooltip text for one element of the list; a null builder means no tooltip
    /// provider is created.
    /// </summary>
    public delegate RichText ToolTipTextBuilder(object obj);

    /// <summary>
    /// Maps the list row under the mouse back to its element and asks the builder for that
    /// element's text.
    /// </summary>
    private class ToolTipTextProvider : IToolTipTextProvider
    {
      private ToolTipTextBuilder myBuilder;
      private ActionMap myMap;
      /// <summary>
      /// Holds the last row index queried; it starts at -1 so the first query over a real row
      /// reports a change.
      /// </summary>
      private int myOldIndex = -1;

      public ToolTipTextProvider(ActionMap map, ToolTipTextBuilder builder)
      {
        myMap = map;
        myBuilder = builder;
      }

      public RichText GetToolTipText(ListForm form, Point p, out bool tipChanged)
      {
        int index = form.IndexFromCoords(p.X, p.Y);
        // tipChanged is true whenever the row under p differs from the row seen in the previous
        // call. Points outside the items return null.
        tipChanged = (myOldIndex != index);
        myOldIndex = index;

        if (index >= 0 && index < form.Items.Count)
          return myBuilder(myMap[(IListItemDescriptor)form.Items[index]]);
        else
          return null;
      }
    }

    /// <summary>
    /// Holds the descriptor-to-element table and performs the context's action on the element
    /// behind a chosen descriptor.
    /// </summary>
    private class ActionMap
    {
      private IToolTipTextProvider myProvider;
      private Hashtable myDescriptorToElementMap;
      private MultipleUIContext myContext;
      
      public ActionMap(Hashtable descriptorToElementMap, MultipleUIContext context, ToolTipTextBuilder builder)
      {
        // Both the table and the performer are required. context is dereferenced here, so a null
        // context throws.
        Logger.Assert(descriptorToElementMap != null && context.Performer != null);
        
        myDescriptorToElementMap = descriptorToElementMap;
        myContext = context;
        myProvider = builder == null ? null : new ToolTipTextProvider(this, builder);
      }

      public void Action(IListItemDescriptor descriptor)
      {
        object element = this[descriptor];
        myContext.Performer.Action(myContext, element);
      }

      public IToolTipTextProvider Provider
      {
        get
        {
          return myProvider;
        }
      }

      /// <summary>
      /// Looks up the element for a descriptor; a descriptor missing from the table yields null and
      /// trips the assertion.
      /// </summary>
      public object this[IListItemDescriptor descriptor]
      {
        get
        {
          object element = myDescriptorToElementMap[descriptor];
          Logger.Assert(element != null);

          return element;
        }
      }
    }

    public static void ShowMultipleAlternatives(MultipleUIContext context)
    {
      // The whole flow runs inside the using block of WriteLockCookie.Create(), so the cookie is
      // disposed after the action runs or the form is shown, even if an exception is thrown.
      using (WriteLockCookie.Create())
      {    
        Hashtable descriptorToElementMap;
        IListItemDescriptor[] descriptors = GetDescriptors( context.Performer, out descriptorToElementMap );
        IListItemDescriptor[] grayedDescriptors = GetGrayedDescriptors(context);
        // Zero items run the default action, which by default activates the editor. One item is
        // performed without a list unless ShowOneElementList asks for one; every other count opens
        // the list.
        if (descriptors.Length == 0)
          context.DefaultAction();
        else if (descriptors.Length == 1 && !context.ShowOneElementList)
          context.Performer.Action(context, descriptorToElementMap[descriptors[0]]);
        else
        {
          ActionMap map = new ActionMap( descriptorToElementMap, context, context.ToolTipBuilder );
          ShowForm( context, new SimpleListForm.Action(map.Action), descriptors, grayedDescriptors, map.Provider );
        }
      }
    }

    public static void ShowSimpleTip(string text, MultipleUIContext context)
    {
      // Shows plain text in the tip font at the context's point, using the context's editor or, if
      // there is none, the active editor.
      RichTextParameters parameters = new RichTextParameters(FontsManager.Instance.TipFont);
      RichText richText = new RichText(text, parameters);
      IEditor editor = context.Editor ?? JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.GetActiveEditor();

      UIManager.Instance.ShowToolTip(richText, editor, context.Point, context.Position);
    }

    internal static void ActivateEditor(MultipleUIContext context)
    {
      if (context.Editor != null)
        context.Editor.Activate();
    }

    #region private

    /// <summary>
    /// Fetches a reusable SimpleListForm with action, context, descriptors and grayed descriptors
    /// as its Initialize arguments. It adjusts the point by Position, then keeps the form on
    /// screen.
    /// </summary>
    private static void ShowForm(MultipleUIContext context, SimpleListForm.Action action, IListItemDescriptor[] descriptors, IListItemDescriptor[] grayedDescriptors, IToolTipTextProvider toolTipProvider)
    {
      SimpleListForm form = (SimpleListForm)UIManager.Instance.GetForm(typeof(SimpleListForm), new object[] { action, context, descriptors, grayedDescriptors});
      form.TipProvider = toolTipProvider;
            
      Point point = context.Point;

      // An empty point skips this adjustment. UnderCursor moves the point one editor line down.
      // ReferenceCentered centres the form on the point, e.g. a 200x100 form at (500, 400) starts
      // at (400, 350). Above puts the form's bottom edge on the point.
      if(point != Point.Empty)
      {
        switch(context.Position)
        {
          case RelativeToolTipPosition.UnderCursor:
            if (context.Editor != null)
              point.Y += context.Editor.GetLineHeight();
            break;

          case RelativeToolTipPosition.ReferenceCentered:
            point.X -= form.Width / 2;
            point.Y -= form.Height / 2;
            break;

          case RelativeToolTipPosition.Above:
            point.Y -= form.Height;
            break;
        }
      }
      PositionForm(form, point, context);

      form.Show();
      form.Focus();
    }

    public static void PositionForm(Form form, Point point, MultipleUIContext context)
    {
      Rectangle formRect = new Rectangle(point, form.Size);
      Rectangle wa = UIManager.Instance.WorkingArea;

      if (!wa.Contains(formRect))
      {
        bool placed = false;
        if (context.Position == RelativeToolTipPosition.UnderCursor)
        {
          int lineHeight = form.Height;
          if (context.Editor != null)
            lineHeight += context.Editor.GetLineHeight();
          formRect.Offset(0, -lineHeight);

          placed = wa.Contains(formRect);

          if (!placed)
            formRect.Offset(0, lineHeight);
        }

        if (!placed)
        {
          if (formRect.Right > wa.Right)
            formRect.Offset(wa.Right - formRect.Right, 0);
          if (formRect.Left < wa.Left)
            formRect.Offset(wa.Left - formRect.Left, 0);
          if (formRect.Bottom > wa.Bottom)
            formRect.Offset(0, wa.Bottom - formRect.Bottom);
          if (formRect.Top < wa.Top)
            formRect.Offset(0, wa.Top - formRect.Top);
        }
      }

      // The final top-left corner is always applied through WindowUtil, even when no adjustment
      // was needed.
      point = formRect.Location;
      WindowUtil.SetFormScreenPosition(form, point);
    }

    /// <summary>
    /// Standard performers get their descriptors built by MakeDescriptors, and custom performers
    /// build their own descriptors and table. Any other performer trips the assertion and yields a
    /// null array and a null table.
    /// </summary>
    private static IListItemDescriptor[] GetDescriptors(IActionPerformer performer, out Hashtable descriptorToElementMap)
    {
      IStandardActionPerformer standard = performer as IStandardActionPerformer;
      if (standard != null)
        return MakeDescriptors(standard, out descriptorToElementMap);

      ICustomActionPerformer custom = performer as ICustomActionPerformer;
      if (custom != null)
        return custom.MakeDescriptors(out descriptorToElementMap);

      Logger.Assert(false);
      descriptorToElementMap = null;
      return null;
    }

    /// <summary>
    /// Only custom performers can gray items; every other performer gets an empty array.
    /// </summary>
    private static IListItemDescriptor[] GetGrayedDescriptors(MultipleUIContext context)
    {
      ICustomActionPerformer custom = context.Performer as ICustomActionPerformer;
      if (custom != null)
        return custom.GrayedDescriptors();
      else
        return new IListItemDescriptor[0];
    }


    /// <summary>
    /// Elements for which the performer returns no descriptor are left out of both the table and
    /// the array. Hashtable.Add throws if two elements produce equal descriptors. The array keeps
    /// the collection's enumeration order.
    /// </summary>
    private static IListItemDescriptor[] MakeDescriptors(IStandardActionPerformer performer, out Hashtable descriptorToElementMap)
    {
      ICollection elements = performer.Elements;
      descriptorToElementMap = new Hashtable(elements.Count);
      ArrayList list = new ArrayList(elements.Count);
      foreach (object element in elements)
      {
        IListItemDescriptor descriptor = performer.MakeDescriptor(element);
        if (descriptor != null)
        {
          descriptorToElementMap.Add(descriptor, element);
          list.Add(descriptor);
        }
      }
      return (IListItemDescriptor[])list.ToArray(typeof(IListItemDescriptor));
    }

    #endregion
  }

  /// <summary>
  /// Settings passed through the whole flow. Only Performer is fixed at construction; everything
  /// else is set through properties.
  /// </summary>
  internal class MultipleUIContext
  {
    private IActionPerformer myPerformer;
    private IEditor myEditor;
    private Psi.IElement myAnchor;
    /// <summary>
    /// The default action activates the context's editor if one is set.
    /// </summary>
    private DefaultActionHandler myHandler = new DefaultActionHandler(MultipleAlternativesUI.ActivateEditor);
    private Point myPoint = Point.Empty;
    private RelativeToolTipPosition myPosition;
    private bool myShowOneElementList;
    private bool myQuickSearchEnabled;
    private bool myUseAutoMnemonics;
    private bool myUseMnemonicsNoCtrl;
    /// <summary>
    /// -1 is handed unchanged to the list form's MaximumItems.
    /// </summary>
    private int myMaximumItems = -1;
    private MultipleAlternativesUI.ToolTipTextBuilder myToolTipBuilder;

    public MultipleUIContext()
    {
    }

    public MultipleUIContext(IActionPerformer performer)
    {
      myPerformer = performer;
    }

    public IActionPerformer Performer
    {
      get
      {
        return myPerformer;
      }
    }

    public IEditor Editor
    {
      get
      {
        return myEditor;
      }
      set
      {
        myEditor = value;
      }
    }

    /// <summary>
    /// Resolution order: first an explicitly set point. Next, the screen position of the anchor's
    /// start offset, reached by opening an editor on its file; any error there is logged and
    /// skipped. Next, the centre of the part of the main window inside the working area, e.g. a
    /// window at (0,0)-(800,600) inside a larger area gives (400, 300). If that also fails,
    /// Point.Empty.
    /// </summary>
    public Point Point
    {
      get
      {
        if (myPoint != Point.Empty)
          return myPoint;

        if (myAnchor != null)
        {
          Psi.IFile file = myAnchor.GetContainingFile();
          if (file != null && file.ProjectItem != null)
          {
            try
            {
              IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(file.ProjectItem);
              IEditor editor = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor(document);
              return editor.GetScreenPositionFromOffset(myAnchor.ToTreeNode().GetStartOffset());
            }
            catch (Exception ex)
            {
              Logger.LogException(ex);
            }
          }
        }

        try
        {
          Rectangle r = UIManager.Instance.GetMainWindow().Bounds;
          r.Intersect(UIManager.Instance.WorkingArea);
          return new Point((r.Left + r.Right) / 2, (r.Top + r.Bottom) / 2);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return Point.Empty;
        }
      }
      set
      {
        myPoint = value;
      }
    }

    public Psi.IElement Anchor
    {
      get
      {
        return myAnchor;
      }
      set
      {
        myAnchor = value;
      }
    }

    public bool UseAutoMnemonics
    {
      get
      {
        return myUseAutoMnemonics;
      }
      set
      {
        myUseAutoMnemonics = value;
      }
    }

    public bool UseMnemonicsNoCtrl
    {
      get
      {
        return myUseMnemonicsNoCtrl;
      }
      set
      {
        myUseMnemonicsNoCtrl = value;
      }
    }

    public bool QuickSearchEnabled
    {
      get
      {
        return myQuickSearchEnabled;
      }
      set
      {
        myQuickSearchEnabled = value;
      }
    }

    public bool ShowOneElementList
    {
      get
      {
        return myShowOneElementList;
      }
      set
      {
        myShowOneElementList = value;
      }
    }

    public DefaultActionHandler Handler
    {
      get
      {
        return myHandler;
      }
      set
      {
        myHandler = value;
      }
    }

    public RelativeToolTipPosition Position
    {
      get
      {
        return myPosition;
      }
      set
      {
        myPosition = value;
      }
    }

    public int MaximumItems
    {
      get
      {
        return myMaximumItems;
      }
      set
      {
        myMaximumItems = value;
      }
    }

    public MultipleAlternativesUI.ToolTipTextBuilder ToolTipBuilder
    {
      get
      {
        return myToolTipBuilder;
      }
      set
      {
        myToolTipBuilder = value;
      }
    }

    /// <summary>
    /// Invokes Handler with this context; ShowMultipleAlternatives calls it when there is nothing
    /// to choose from.
    /// </summary>
    public void DefaultAction()
    {
      myHandler(this);
    }
  }

  #endregion
}
