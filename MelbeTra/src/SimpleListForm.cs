/*
 * Reusable list form that shows descriptors, hides itself and runs a caller-supplied action on the
 * one chosen. Initialize reads the action, context, descriptors and disabled descriptors, then
 * copies the context's options. It can also assign single-character mnemonics, which select and
 * perform an item. Disabled descriptors stay in the list but cannot be performed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

using JetBrains.UI.RichText;
using JetBrains.MelbeTra;

namespace MelbeTra
{
  public class SimpleListForm : ListForm, IReusableDialog
  {
    public delegate void Action(IListItemDescriptor descriptor);

    private IListItemDescriptor[] myDescriptors;
    private Action myAction;
    private bool myUseAutoMnemonics;
    private bool myUseMnemocisNoCtrl;
    private Hashtable myMnemonicsMap;
    private HashSet myDisabledDescriptors = new HashSet();

    public SimpleListForm() : base(true, true)
    {
      ActivateListOnShow();

      SelectionType = SelectionType.MOVE;
    }

    #region Constructor

    public SimpleListForm(IListItemPainter painter, bool hasCaption) : base(true, painter, hasCaption)
    {
      ActivateListOnShow();

      SelectionType = SelectionType.MOVE;
    }

    #endregion

    public bool UseAutoMnemonics
    {
      get
      {
        return myUseAutoMnemonics;
      }
      set
      {
        myUseAutoMnemonics = value;
        // The map is recreated on every assignment. It is filled only when mnemonics are on and
        // descriptors are already set, which is why Initialize sets the descriptors first.
        myMnemonicsMap = new Hashtable();
        if (value && myDescriptors != null)
          InitMnemonics();
      }
    }

    public bool UseMnemocisNoCtrl
    {
      get
      {
        return myUseMnemocisNoCtrl;
      }
      set
      {
        myUseMnemocisNoCtrl = value;
      }
    }

    #region IReusableDialog Members

    public void Initialize(object[] args)
    {
      myAction = (Action)args[0];
      MultipleUIContext context = (MultipleUIContext)args[1];
      myDescriptors = (IListItemDescriptor[])args[2];
      myDisabledDescriptors = new HashSet((IListItemDescriptor[])args[3]);

      Caption = context.Performer.ActionCaption;
      Initialize();
      UseAutoMnemonics = context.UseAutoMnemonics;
      if (UseAutoMnemonics)
        InitMnemonics();
      else
        myMnemonicsMap = null;
      UseMnemocisNoCtrl = context.UseMnemonicsNoCtrl;
      ShowList(myDescriptors, true);
      SelectedIndex = 0;
      QuickSearchEnabled = context.QuickSearchEnabled;
      MaximumItems = context.MaximumItems;
    }

    private void InitMnemonics()
    {
      // Each StandardNameListItemDescriptor claims the first lower-cased character of its text not
      // taken by an earlier descriptor, and that character is underlined. E.g. Copy gets c, then
      // Cut gets u. A descriptor whose characters are all taken gets no mnemonic.
      myMnemonicsMap.Clear();
      foreach (IListItemDescriptor wtf in myDescriptors)
      {
        StandardNameListItemDescriptor descriptor = wtf as StandardNameListItemDescriptor;
        if (descriptor != null)
        {
          string str = descriptor.ToString();
          for (int i = 0; i < str.Length; i++)
          {
            char mnemonics = char.ToLower(str[i]);
            if (!myMnemonicsMap.ContainsKey(mnemonics))
            {
              myMnemonicsMap[mnemonics] = descriptor;
              RichText attributed = descriptor.RichText;
              attributed.SetStyle(FontStyle.Underline, i, 1);
              descriptor.RichText = attributed;
              break;
            }
          }
        }
      }
    }

    public override bool PerformActionOnSelectedItem()
    {
      if (SelectedIndex >= 0)
      {
        // A disabled descriptor returns false without hiding the form. Otherwise the form hides
        // before the action runs, and the action is cleared afterwards so it runs once per
        // Initialize.
        IListItemDescriptor descriptor = myDescriptors[SelectedIndex];
        if (myDisabledDescriptors.Contains(descriptor))
          return false;
        
        Hide();

        myAction(descriptor);
        myAction = null;

        return true;
      }

      return false;
    }

    #endregion

    public override void HandleKeyPress(KeyPressEventArgs e)
    {
      // Letter and digit key presses are marked handled before the base handler sees them.
      if (char.IsLetterOrDigit(e.KeyChar))
        e.Handled = true;
      
      base.HandleKeyPress (e);
    }

    public override bool HandleKeyDown(KeyEventArgs e)
    {
      // Only the A–Z and 0–9 key codes become characters, through KeyValue (Keys.A is 65, which is
      // 'A'); every other key gives '\0'.
      char ch = (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
        ? System.Convert.ToChar(e.KeyValue) : '\0';
      if (char.IsLetterOrDigit(ch) || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
        e.Handled = true;

      // Mnemonics fire with Control as the only modifier, or with any modifiers when
      // UseMnemocisNoCtrl is set, and only while UseAutoMnemonics is on. A match selects the item
      // and performs it.
      if ((e.Modifiers == Keys.Control || UseMnemocisNoCtrl) && UseAutoMnemonics)
      {
        if (myMnemonicsMap[char.ToLower(ch)] != null)
        {
          SelectedItem = myMnemonicsMap[char.ToLower(ch)];
          PerformActionOnSelectedItem();
          return true;
        }
      }

      return base.HandleKeyDown(e);
    }

    /// <summary>
    /// Any mouse release performs the currently selected item.
    /// </summary>
    public override void HandleMouseUp(MouseEventArgs e)
    {
      PerformActionOnSelectedItem();
    }
  }
}
