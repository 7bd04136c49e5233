/*
 * List form for quick fixes. A click on an unselected row only selects it, and a click on the
 * selected row performs that row's action. Grayed items are drawn with a dark block behind their
 * icon. An escape action runs whenever the form loses activation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
  internal class QuickFixListForm : SimpleListForm, IReusableDialog
  {
    private class QuickFixItemPainter : RichTextListItemPainter
    {
      private HashSet myGrayedItems = new HashSet();

      /// <summary>
      /// Toggles the item in the gray set, so calling it twice for the same item restores the item.
      /// </summary>
      public void InverseItem(object item)
      {
        if (myGrayedItems.Contains(item))
          myGrayedItems.Remove(item);
        else
          myGrayedItems.Add(item);
      }

      protected override void DrawIcon(Graphics g, Image icon, Rectangle boundRect, object item)
      {
        Rectangle rect = new Rectangle(boundRect.X, boundRect.Y, icon.Width, icon.Height);

        // The dark rectangle has the icon's size at the row's top-left corner, and is drawn before
        // the icon.
        if (myGrayedItems.Contains(item))
          using (Brush brush = new SolidBrush(System.Drawing.SystemColors.ControlDark))
            g.FillRectangle(brush, rect);

        base.DrawIcon (g, icon, boundRect, item);
      }
    }

    public delegate void Action();

    private Action myEscapeAction;
    private Action[,] myAction;

    #region Constructor

    public QuickFixListForm() : base( new QuickFixItemPainter(), false )
    {
      ActivateListOnShow();
    }

    #endregion

    #region Overrides

    public override void HandleMouseUp(MouseEventArgs e)
    {
      int index = IndexFromCoords(e.X, e.Y);
      // Clicks outside any row are ignored.
      if (index < 0 || index >= ItemCount)
        return;

      // call performer action only if user clicked on selected item
      if (SelectedIndex == index)
        if (PerformActionOnSelectedItem())
          return;

      SelectedIndex = index;
    }

    protected override void OnDeactivate(EventArgs e)
    {
      base.OnDeactivate(e);

      // Losing activation runs the escape action supplied to Initialize.
      myEscapeAction();
    }

    public override bool PerformActionOnSelectedItem()
    {
      if (SelectedIndex >= 0)
      {
        // Runs only column 0 of the action table for the selected row; grayed rows are performed
        // as well.
        myAction[SelectedIndex, 0]();
        return true;
      }

      return false;
    }

    #endregion

    #region IReusableDialog Members

    public new void Initialize(object[] args)
    {
      Logger.Assert(args.Length == 5);

      // Reads args[0] as descriptors, args[1] as an Action[,] indexed by row, args[3] as per-row
      // gray flags and args[4] as the escape action. The gray flags are applied after ShowList, so
      // Items[i] is row i.
      myAction = (Action[,])args[1];

      Initialize();

      bool[] grayedItems = (bool[])args[3];
      myEscapeAction = (Action)args[4];
      ShowList((IListItemDescriptor[])args[0], false);
            
      QuickFixItemPainter painter = (QuickFixItemPainter)ItemPainter;
      for (int i = 0; i < grayedItems.Length; i++)
        if (grayedItems[i])
          painter.InverseItem(Items[i]);
    }

    #endregion
  }
}
