/*
 * Shows a completion list for an editor and inserts the chosen item there, filtering the items by
 * the text typed since a tracked start offset. The constructor sorts the items, creates a
 * PrefixTracker and hooks the editor's key, wheel and click events, because keyboard focus stays
 * in the editor. DoShow then filters, lets BeforeItemsShow handlers see the list, may insert a
 * common prefix, fills the rows, picks a preferred item and opens the popup. Later prefix edits
 * call Update, which filters again. Complete reads its ranges, closes the lookup and runs the
 * item's own completion. Detach unhooks everything and nulls the tracker and item list, so the
 * instance is not reusable afterwards.
 */
using System.ComponentModel;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Drawing;

using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Editor;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.UI.PopupManager;

namespace MelbeTra
{
    public class LookupForm : ListForm, ILookupWindow, IUserDataHolder, IDataProvider, IConstrainableControl, JetBrains.MelbeTra.UI.PopupManager.IFocusControlledForm
    {
        /// <summary>
        /// Win32 message ids. WndProc and HandleMouseMessage use them to track focus arriving from
        /// a mouse click.
        /// </summary>
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_MOUSEACTIVATE = 0x0021;

        IEditor            myEditor;
        /// <summary>
        /// myLookupItems holds the full sorted list that every filter pass starts from.
        /// myCurrentLookupItems holds the subset for the current prefix and is null once filtering
        /// has closed the lookup.
        /// </summary>
        IList              myLookupItems;
        IList              myCurrentLookupItems;
        PrefixTracker      myPrefixTracker;
        bool               myIsCaseSensitive;
        bool               myIsShowingWindow;
        IPreferenceManager myPreferenceManager;
        bool               myShowParameterInfo;
        bool               myShowSignatures;
        bool               myAutocompleteCommonPrefix;
        bool               myIsChoiceList;
        /// <summary>
        /// True when the filter matched nothing and only a placeholder row is shown. The key
        /// handlers then close the lookup instead of completing.
        /// </summary>
        bool               myIsEmptyList;
        /// <summary>
        /// Set first thing in Detach, so the Close it calls does not send OnClosed back into
        /// CloseLookup.
        /// </summary>
        bool               myIsDisposing;
        /// <summary>
        /// Widest item image across the full list, not just the filtered one. It is used as the
        /// popup's horizontal offset.
        /// </summary>
        int                myMaxIconWidth;
        CodeCompletionHighlightingTracker myHighlightingTracker;
        DefaultUserDataHolderImpl myDataHolder = new DefaultUserDataHolderImpl();

        ItemsHandler       OnBeforeItemsShow;
        EventHandler       OnCurrentItemChanged;
        EventHandler       OnBeforeWindowClosed;
        EventHandler       OnScrolled;
        CompletionHandler  OnItemCompleted;

    /// <summary>
    /// Raised when the lookup items list gets rendered on the screen.
    /// Event handlers can alter the set of displayed items.
    /// </summary>
    public event ItemsHandler BeforeItemsShow
    {
      // Synchronized on an instance accessor locks the form itself, so adding and removing
      // handlers are serialized per form.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnBeforeItemsShow += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnBeforeItemsShow -= value; }
    }

    /// <summary>
    /// Raised when item selection changes.
    /// </summary>
    public event EventHandler CurrentItemChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnCurrentItemChanged += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnCurrentItemChanged -= value; }
    }

    /// <summary>
    /// Raised right before the lookup is closed.
    /// </summary>
    public event EventHandler BeforeWindowClosed
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnBeforeWindowClosed += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnBeforeWindowClosed -= value; }
    }

    /// <summary>
    /// Raised whenever the item list is scrolled.
    /// </summary>
    public event EventHandler Scrolled
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnScrolled += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnScrolled -= value; }
    }

    /// <summary>
    /// Raised when completion is inited from lookup.
    /// </summary>
    public event CompletionHandler ItemCompleted
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnItemCompleted += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnItemCompleted -= value; }
    }

    private void InvokeCurrentItemChanged()
    {
      if (OnCurrentItemChanged != null)
        OnCurrentItemChanged(this, EventArgs.Empty);
    }

    private void InvokeBeforeWindowClosed()
    {
      if (OnBeforeWindowClosed != null)
        OnBeforeWindowClosed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handlers receive the same filtered list that ShowVisualItems reads next, so any items they
    /// add or remove change what is displayed.
    /// </summary>
    private void InvokeBeforeItemsShow(IList lookupItems)
    {
      if (OnBeforeItemsShow != null)
        OnBeforeItemsShow(this, lookupItems);
    }

    private void InvokeItemCompleted(ILookupItem lookupItem, string suffix, CompletionType completionType)
    {
      if (OnItemCompleted != null)
        OnItemCompleted(this, lookupItem, suffix, completionType);
    }

    public IPreferenceManager PreferenceManager
    {
        get { return myPreferenceManager; }
        set { myPreferenceManager = value; }
    }

    public bool LeftAlignTypes
    {
      get
      {
        // The cast holds because the constructor passes a LookupItemPainter to the base list.
        LookupItemPainter painter = (LookupItemPainter) ItemPainter;
        return painter.LeftAlign;
      }
      set
      {
        LookupItemPainter painter = (LookupItemPainter) ItemPainter;
        painter.LeftAlign = value;
      }
    }

        public bool ShowParameterInfo
        {
            get { return myShowParameterInfo; }
            set { myShowParameterInfo = value; }
        }

    public bool IsCaseSensitive
    {
      get { return myIsCaseSensitive; }
      set { myIsCaseSensitive = value; }
    }

        public bool ShowSignatures
        {
            get { return myShowSignatures; }
            set { myShowSignatures = value; }
        }

    public bool StrongPrefix
    {
      // Goes through the tracker, so it works only until Detach sets the tracker to null.
      get { return myPrefixTracker.DontAllowLessThanInitial; }
      set { myPrefixTracker.DontAllowLessThanInitial = value; }
    }

    public bool AutocompleteCommonPrefix
    {
      get { return myAutocompleteCommonPrefix; }
      set { myAutocompleteCommonPrefix = value; }
    }

    public bool IsChoiceList
    {
      get { return myIsChoiceList; }
      set { myIsChoiceList = value; }
    }
    public override bool PerformActionOnSelectedItem()
    {
      // Activating the selected row from the list itself does a smart completion with an empty
      // suffix.
      return Complete(CompletionType.SmartCompletion);
    }

    public Rectangle CurrentItemBounds
    {
      get { return GetSelectedItemRectangle(); }
    }

    public IEditor HostEditor
    {
      get { return myEditor; }
    }

    public ILookupItem CurrentItem
    {
      get 
      {
        // Each row keeps its ILookupItem in Tag. This returns null while SelectedIndex is -1 or
        // out of range.
        if (SelectedIndex >= 0 && SelectedIndex < ItemCount)
          return (ILookupItem) ((IListItemDescriptor) Items[SelectedIndex]).Tag;
        else
          return null;
      }
    }

    public LookupForm(IEditor editor, TextRange textRange, IList lookupItems)
      : base(false, new LookupItemPainter(), false)
    {
      SetStyle(ControlStyles.CacheText, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.DoubleBuffer, true);


      // The maximum row count and width are set before and again after DoNotDisplayPartialItems.
      // Keep both settings in place when editing.
      SoftMaxWidth = 600;

      MaximumItems = JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.CodeCompletionController.Instance.LookupHeight;
      MaximumSize = new Size(1000, MaximumSize.Height);

      DoNotDisplayPartialItems();
      MaximumItems = JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.CodeCompletionController.Instance.LookupHeight;
      MaximumSize = new Size(1000, MaximumSize.Height);


      myEditor = editor;
      // Sorted once here. Later filtering works only on this list.
      myLookupItems = LookupUtil.SortByName(lookupItems);

      myPrefixTracker = new PrefixTracker(myEditor, textRange);
      myPrefixTracker.Changed += new EventHandler(PrefixChanged);

      // Detach removes these same handlers with new delegates. That works because delegate
      // equality compares target and method.
      myEditor.KeyPressed += new KeyPressedEventHandler(KeyPressed);
      myEditor.MouseWheel += new MouseEventHandlerEx(OnEditorMouseWheel);

      myEditor.Click += new EventHandler(EditorClick);

      // No row is selected until ChoosePreferred runs after the list is filled.
      SelectedIndex = -1;
    }

    private void EditorClick(object sender, EventArgs e)
    {
      CloseLookup();
    }

    /// <summary>
    /// Asks the preference manager for a best item and selects it by TypeInName. If SelectItem
    /// finds no matching row, it still returns and the selection stays at -1. Only when there is no
    /// manager, no list or no best item does it fall back to row 0.
    /// </summary>
    private void ChoosePreferred()
    {
      if (myPreferenceManager != null && myCurrentLookupItems != null)
      {
          ILookupItem best = myPreferenceManager.GetBestPreferredItem(myCurrentLookupItems);
          if (best != null)
          {
              SelectItem(best.TypeInName);
              ScrollSelectedToCenter();
              return;
          }
      }

      SelectedIndex = 0;
    }

    public void DoShow()
    {
        long timeStamp = DateTime.Now.Ticks;

      // Only one lookup is shown at a time, so any other current one is hidden first.
      if (LookupWindowManager.Instance.CurrentLookupWindow != null)
        LookupWindowManager.Instance.HideLookup();

      EvaluateItems();
      // A null list means EvaluateItems has already closed this lookup.
      if (myCurrentLookupItems == null)
        return;

            InvokeBeforeItemsShow(myCurrentLookupItems);
      // A handler may have closed the lookup, and Detach nulls myLookupItems.
      if (myLookupItems == null)
        return;

      foreach (ILookupItem item in myLookupItems)
      {
        Image image = item.Image;
        myMaxIconWidth = Math.Max(myMaxIconWidth, (
            image == null ? 0 : image.Width));
      }

      // This edits the document, so the list may be filtered again or the lookup closed before it
      // returns. That is why the null check is repeated.
      DoAutocompleteCommonPrefix();
      if (myCurrentLookupItems == null)
        return;

      ShowVisualItems();
      ChoosePreferred();


      LookupWindowManager.Instance.NotifyBeforeWindowShown(this);
      ShowWindow();
      LookupWindowManager.Instance.NotifyAfterWindowShown(this);

      if (ShowParameterInfo)
      {
          // Created only for what its constructor does; no reference is kept.
          new LookupSummaryTracker(this,false);
      }

            timeStamp = DateTime.Now.Ticks - timeStamp;
    }

    /// <summary>
    /// Sets myCurrentLookupItems to the items matching the prefix, or leaves it null after closing.
    /// A prefix that is null or contains a line break means the caret has left the single-line
    /// range, so the lookup closes.
    /// </summary>
    private void EvaluateItems()
    {
      myCurrentLookupItems = null;

      if (myPrefixTracker == null)
        return;

      string prefix = myPrefixTracker.Prefix;
      if (prefix == null || prefix.IndexOf('\n') >= 0 || prefix.IndexOf('\r') >= 0)
      {
        CloseLookup();
        return;
      }

      myCurrentLookupItems = LookupUtil.GetFilteredItems(myLookupItems, prefix);
      if (myCurrentLookupItems == null)
      {
        CloseLookup();
        return;
      }
    }

        /// <summary>
        /// Turns the filtered items into list rows, giving each one the current prefix length. For
        /// example, zero matches yields one placeholder row, disables selection and sets
        /// myIsEmptyList, so SelectItem and the key handlers do not treat it as an item.
        /// </summary>
        private void ShowVisualItems()
        {
          long timeStamp = DateTime.Now.Ticks;

          Logger.Assert(myCurrentLookupItems != null);
          IListItemDescriptor[] items = new IListItemDescriptor[myCurrentLookupItems.Count];

          int prefixLength = myPrefixTracker.Prefix.Length;
          for (int i = 0; i < myCurrentLookupItems.Count; i++)
            items[i] = new LookupListItem((ILookupItem) myCurrentLookupItems[i], prefixLength);

          if (items.Length == 0)
          {
            items = new IListItemDescriptor[1];
            items[0] = new LookupListItem();

            // Disable selection.
            AllowSelection = false;

            myIsEmptyList = true;
          }
          else
          {
            AllowSelection = true;

            myIsEmptyList = false;
          }

          timeStamp = DateTime.Now.Ticks - timeStamp;

          // could be default, but anyway
          SelectedIndex = -1;

      timeStamp = DateTime.Now.Ticks;
          SetList(items);
      timeStamp = DateTime.Now.Ticks - timeStamp;
    }


    /// <summary>
    /// Same sequence as DoShow for a prefix change, but without measuring icons, inserting a common
    /// prefix or opening the window.
    /// </summary>
    private void Update()
    {
      EvaluateItems();
      if (myCurrentLookupItems == null)
        return;

      InvokeBeforeItemsShow(myCurrentLookupItems);
      if (myLookupItems == null)
        return;

      ShowVisualItems();
      ChoosePreferred();
    }

    private void ShowWindow()
    {

      EditorView view = new EditorView(HostEditor);
      // The popup is anchored at the tracker's full range start, shifted by the widest icon plus
      // half the border width.
      IPopupWindow window = PopupWindowManager.Instance.ShowPopupWindow(this,
        new LookupPositionProvider(view, myPrefixTracker.FullRange.StartOffset, myMaxIconWidth +
        BorderSize/2), HideFlags.NoHideAnakata);

      myIsShowingWindow = true;
      window.Show();
      myIsShowingWindow = false;
    }

    /// <summary>
    /// Runs only when more than one item matches and nothing is selected in the editor. Example:
    /// prefix "Ge" with "GetName" and "GetNode" gives the common prefix "GetN". The same length is
    /// taken from the first item's name, so its casing is used, and the two typed characters are
    /// dropped. "tN" is then inserted at the caret.
    /// </summary>
    private void DoAutocompleteCommonPrefix()
    {
      if (AutocompleteCommonPrefix && myCurrentLookupItems.Count > 1)
      {
        if (myEditor.SelectionModel.GetSelection().Length == 0)
        {
          string commonPrefix = LookupUtil.GetCommonPrefix(myCurrentLookupItems);

          if (commonPrefix.Length > 0)
          {
            ILookupItem item = (ILookupItem) myCurrentLookupItems[0];
            commonPrefix = item.TypeInName.Substring(0, commonPrefix.Length);
            commonPrefix = commonPrefix.Substring(myPrefixTracker.Prefix.Length);

            if (commonPrefix.Length > 0)
            {

              // The insertion runs inside a named command, and finally ends the command even if
              // the insertion throws.
              CommandProcessor.Instance.BeginCommand("Autocomplete Common Prefix");
              try
              {
                  myEditor.Document.InsertText(myEditor.CaretModel.GetOffset(), commonPrefix);
              }
              finally
              {
                CommandProcessor.Instance.EndCommand();
              }
            }
          }
        }
      }
    }

    public void SelectItem(string name)
    {
      // With selection disabled the only row is the placeholder, which has no ILookupItem to
      // compare against.
      if (!AllowSelection)
      {
        return;
      }
      foreach (object item in Items)
      {
        ILookupItem lookupItem = ((IListItemDescriptor) item).Tag as ILookupItem;

        // The first row with an equal name wins. If no row matches, the selection is left
        // unchanged.
        if (lookupItem.TypeInName == name)
        {
          SelectedItem = item;
          break;
        }
      }
    }

    /// <summary>
    /// True from WM_MOUSEACTIVATE until focus arrives, a mouse message is handled or the focus
    /// alarm fires. While it is set, OnClosing cancels the close.
    /// </summary>
    bool myIsGettingFocus = false;

    protected override void OnClosing(CancelEventArgs e)
    {
      // A close that arrives while a click is activating the form is cancelled, and the flag is
      // consumed so the next close goes through.
      if (myIsGettingFocus)
      {
        base.OnClosing (e);
        e.Cancel = true;
        myIsGettingFocus = false;
      }
      else
      {
        InvokeBeforeWindowClosed();
        base.OnClosing (e);
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      // A close from outside Detach still goes through CloseLookup so the editor hooks get
      // removed. Detach sets myIsDisposing first to avoid re-entering.
      if (!myIsDisposing)
        CloseLookup();
      base.OnClosed (e);
    }

        /// <summary>
        /// Finds the first filtered item whose display name and type text equal the arguments
        /// exactly, then completes it with an empty suffix.
        /// </summary>
        public bool Complete(string name, string type, CompletionType completionType)
        {
            foreach (ILookupItem li in myCurrentLookupItems)
            {
                if (li.DisplayName.ToString().Equals(name) && li.DisplayTypeName.ToString().Equals(type))
                {
                    Complete(li, "", completionType);
                    return true;
                }
            }
            return false;

        }
    public bool Complete(CompletionType completionType)
    {
      return Complete("", completionType);
    }

    /// <summary>
    /// Returns false when nothing is selected or when completion throws; the exception is logged.
    /// </summary>
    public bool Complete(string suffix, CompletionType completionType)
    {
      try
      {
        ILookupItem lookupItem = CurrentItem;
        if (lookupItem != null)
        {
          Complete(lookupItem, suffix, completionType);
          return true;
        }
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);                        
      }

      return false;
    }

    public void Complete(ILookupItem lookupItem, string suffix, CompletionType completionType)
    {
        Logger.Assert(myPrefixTracker != null || !myIsGettingFocus, "Incorrect control flow detected.");
      TextRange range;

      // Word completion replaces the tracker's full range, other types only the prefix range. A
      // non-empty editor selection overrides both.
      if (completionType == CompletionType.WordCompletion)
        range = myPrefixTracker.FullRange;
      else
        range = myPrefixTracker.PrefixRange;

      TextRange selectionRange = myEditor.SelectionModel.GetSelection();
      if (selectionRange.Length > 0)
        range = selectionRange;

      // The range is read before this call because closing can lead to Detach, which disposes the
      // tracker and sets it to null.
      CloseLookup();

      CommandProcessor.Instance.BeginCommand("Completion");
      try
      {
        lookupItem.Complete(myEditor, range, completionType, suffix);
      }
      finally
      {
        CommandProcessor.Instance.EndCommand();
      }

      // Raised after the edit, when the lookup is already closed.
      InvokeItemCompleted(lookupItem, suffix, completionType);
    }


    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      if (Visible)
      {
        // Any resize of the visible form moves the selection back to the first row.
        SelectedIndex = 0;
      }

      base.OnSizeChanged(e);
    }

    public override void HandleSelectedIndexChanged()
    {
      InvokeCurrentItemChanged();

      // Highlighting is rebuilt for the newly selected item each time.
      AddHighlighting();
    }

    public override void HandleKeyPress(KeyPressEventArgs e)
    {
      char ch = e.KeyChar;
      // Identifier characters are typed into the editor at the caret, and the caret moves past
      // them. The growing prefix then drives filtering through the tracker.
      if (char.IsLetterOrDigit(ch) || ch == '_' || ch == '$')
      {
        int offset = myEditor.CaretModel.GetOffset();
        myEditor.Document.InsertText(offset, new String(ch, 1));
        myEditor.CaretModel.MoveToOffset(offset + 1);
        myEditor.Activate();
      }
      else
        base.HandleKeyPress(e);
    }

    public override void HandleMouseDown(MouseEventArgs e)
    {
      // The press is treated as a release, so a click selects at once. Focus then returns to the
      // editor.
      HandleMouseUp(e);
      myEditor.Activate();
      myIsGettingFocus = false;
    }

    public override void HandleDoubleClick()
    {
      base.HandleDoubleClick();
      // Closing after the base double-click handling ends the lookup.
      base.Close();
    }

    public object GetData(string dataID)
    {
      if (CurrentItem == null)
        return null;
      // Forwards the request to the selected item, which must implement IDataProvider for the
      // cast.
      return ((IDataProvider) CurrentItem).GetData(dataID);
    }

    private void CloseLookup()
    {
      // When the window manager has a current lookup, hiding goes through it; otherwise this form
      // detaches itself.
      if (LookupWindowManager.Instance.CurrentLookupWindow != null)
        LookupWindowManager.Instance.HideLookup();
      else
        Detach();
    }

    public void Detach()
    {
      myIsDisposing = true;
      // Listeners are told about the close before highlighting and hooks are removed.
      InvokeBeforeWindowClosed();

      RemoveHighlighting();

      if (myEditor != null)
      {
        myEditor.KeyPressed -= new KeyPressedEventHandler(KeyPressed);
        myEditor.MouseWheel -= new MouseEventHandlerEx(OnEditorMouseWheel);
        
        myEditor.Click -= new EventHandler(EditorClick);
      }

      if (myPrefixTracker != null)
      {
        myPrefixTracker.Changed -= new EventHandler(PrefixChanged);
        myPrefixTracker.Dispose();
        myPrefixTracker = null;
      }

      // After this point myLookupItems is null, which DoShow and Update check in order to stop.
      Close();

      myIsChoiceList = false;
      myPreferenceManager = null;
      myLookupItems = null;
    }

    private void PrefixChanged(object sender, EventArgs e)
    {
      Update();
    }

    private void KeyPressed(object sender, KeyPressedEventArgs e)
    {
      if (!e.IsChar)
      {
        // Enter does a smart completion and Tab a word completion. Marking the key handled stops
        // the editor from also acting on it.
        if (e.Key == Keys.Enter || e.Key == Keys.Tab)
        {
          if (myIsEmptyList)
          {
            CloseLookup();
            return;
          }

          Complete(e.Key == Keys.Enter ? CompletionType.SmartCompletion : CompletionType.WordCompletion);
          e.Handled = true;
        }

        if (e.Key == Keys.Up || e.Key == Keys.Down || e.Key == Keys.PageUp || e.Key == Keys.PageDown)
        {
          if (myIsEmptyList)
          {
            CloseLookup();
            return;
          }

          // Counts the full list, not the filtered one, before passing navigation keys to the
          // list.
          if (myLookupItems.Count > 0)
          {
            HandleKeyDown(new KeyEventArgs(e.Key));
            e.Handled = true;
          }
          else
          {
            CloseLookup();
          }
        }
      }
      else
      {
        char ch = e.Char;
        // Choice lists ignore typed characters here, so no punctuation completes them.
        if (!myIsChoiceList)
        {
          // '=' is listed separately because char.IsPunctuation returns false for it, since it is
          // a math symbol. '_' is excluded because it can continue an identifier.
          if ((char.IsPunctuation(ch) && ch != '_') || char.IsSeparator(ch) || ch == '=')
          {
            if (myIsEmptyList)
            {
              CloseLookup();
              return;
            }

            // If any item continues with this character after the prefix, the character is left
            // for the editor to type. Example: with prefix "a" and an item "a.b", typing '.' does
            // not complete.
            foreach (ILookupItem item in myCurrentLookupItems)
            {
              Logger.Assert(item != null);
              Logger.Assert(myPrefixTracker != null);
              Logger.Assert(item.TypeInName != null);
              if (myPrefixTracker.Prefix != null && item.TypeInName.Substring(myPrefixTracker.Prefix.Length).StartsWith(ch.ToString()))
                          return;
            }

            e.Handled = true;
            // Otherwise the current item is completed, with the typed character as its suffix.
            Complete(ch.ToString(), CompletionType.SmartCompletion);
          }
        }
      }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      myIsGettingFocus = false;
      base.OnGotFocus (e);
    }

    public override void HandleMouseMessage(ref Message m)
    {
      // Any mouse message other than an activation ends the focus-arrival window and raises
      // AfterActivate.
      if (m.Msg != WM_MOUSEACTIVATE)
      {
        myIsGettingFocus = false;
        InvokeAfterActivate();
      }
    }

    void InvokeAfterActivate()
    {
      if (OnAfterActivate != null)
        OnAfterActivate(this, EventArgs.Empty);
    }

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        // Activation from outside only raises AfterActivate; the flag is not set.
        case WM_ACTIVATE: // accidental setting of focus by Windows or other application
          InvokeAfterActivate ();
          break;

        case WM_MOUSEACTIVATE:
          // Marks the click-driven activation, notifies listeners, and re-arms a single alarm
          // request with a delay of 50 that clears the flag. The base handler always runs
          // afterwards.
          myIsGettingFocus = true;
          if (OnBeforeActivate != null)
            OnBeforeActivate(this, EventArgs.Empty);
          myFocusAlarm.CancelAllRequests();
          myFocusAlarm.AddRequest(new AlarmRequest(FocusIsSet), 50);
          break;
      }

      base.WndProc (ref m);
    }

    void FocusIsSet()
    {
      myIsGettingFocus = false;
    }

    private void AddHighlighting()
    {
      // Returns early on a disposed form, because selection changes can still arrive while it is
      // being torn down.
      if (IsDisposed)
      {
        return;
      }
      // Removed first so that at most one highlighting tracker exists at a time.
      RemoveHighlighting();

      if (CurrentItem == null || myPrefixTracker == null)
        return;

      myHighlightingTracker = new CodeCompletionHighlightingTracker(myEditor, CurrentItem, myPrefixTracker);
      myHighlightingTracker.AddHighlighter();
    }

    private void RemoveHighlighting()
    {
      if (myHighlightingTracker != null)
      {
        myHighlightingTracker.RemoveHighlighter();
        myHighlightingTracker = null;
      }
    }

    /// <summary>
    /// Each new mouse activation cancels its earlier requests, so only the latest one clears the
    /// flag.
    /// </summary>
    private Alarm myFocusAlarm = new Alarm();

    #region IFocusControlledForm Members

    public Control Control
    {
      get { return this; }
    }

    /// <summary>
    /// Size limits from the host are ignored. The form sizes itself from MaximumItems and
    /// MaximumSize.
    /// </summary>
    public void ConstrainHeight(int height)
    {
      // just ignore
    }

    public void ConstrainWidth(int width)
    {
      // just ignore
    }

    #endregion

    private void OnEditorMouseWheel(object sender, MouseEventArgsEx e)
    {
      // Wheel turns over the editor scroll the list, and marking them handled keeps the editor
      // from scrolling.
      HandleMouseWheeled(e);

      e.IsHandled = true;
    }


    #region Activation

    /// <summary>
    /// Backing delegates for the activation events, raised from WndProc and HandleMouseMessage.
    /// </summary>
    EventHandler OnBeforeActivate;
    EventHandler OnAfterActivate;
    public event EventHandler BeforeActivate
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnBeforeActivate += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnBeforeActivate -= value; }
    }
    public event EventHandler AfterActivate
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { OnAfterActivate += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { OnAfterActivate -= value; }
    }
    #endregion

    #region IUserDataHolder Members

    /// <summary>
    /// Per-form data store, kept in myDataHolder and separate from the GetData(string) lookup that
    /// reads the current item.
    /// </summary>
    public void PutData(Key key, object val)
    {
      myDataHolder.PutData(key, val);
    }

    public object GetData(Key key)
    {
      return myDataHolder.GetData(key);
    }

    // The typed forms of the same store, which the holder interface declares.
    public void PutData<T>(Key<T> key, T val) where T : class
    {
      myDataHolder.PutData(key, val);
    }

    public T GetData<T>(Key<T> key) where T : class
    {
      return myDataHolder.GetData(key);
    }

    #endregion

    #region ILookupWindow Members

    /// <summary>
    /// Explicit implementation that exposes the form's own Bounds through the lookup interface.
    /// </summary>
    Rectangle  ILookupWindow.Bounds
    {
      get { return Bounds; }
    }

    #endregion
  }
}
