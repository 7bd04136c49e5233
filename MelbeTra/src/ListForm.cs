/*
 * A borderless popup form shows a list of item descriptors in an owner-drawn list box, and an item
 * painter both draws and measures those items. ShowList fills the list box and the painter in
 * step, sizes the rows, selects the first item, and has AdjustFormSize fit the form to the widest
 * item within MaximumSize and MaximumItems rows. Keyboard, mouse, wheel and selection events from
 * the list box pass through small wrappers that log exceptions, then into virtual Handle* methods
 * that subclasses can override. Typed keys go to a SearchLabel, which uses this form as its view
 * and its filter. A shadow selection index lets wheel scrolling in MOVE mode step the selection
 * without raising a change on every step.
 */
namespace MelbeTra {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using JetBrains.MelbeTra.UI;
  using JetBrains.MelbeTra.Util;
  using JetBrains.UI.Components.CustomListBox;
  using JetBrains.UI.RichText;

  public class ListForm : FormOwnedByMainWindow, IListForm, IListView, IListFilter {
    private CustomListBox myListBox;
    private Label myTitle;
    private SearchLabel myLabel;
    private IListItemPainter myItemPainter;
    private bool myHideOnDeactivation;
    private bool myQuickSearchEnabled;
    /// <summary>
    /// Set true by MouseDown and false by MouseUp. While true, hovering does not move the selection
    /// and wheel scrolling is ignored.
    /// </summary>
    private bool myMousePressed;
    /// <summary>
    /// Coordinates of the last accepted mouse move. The pair -1,-1 means no move has been seen
    /// since Initialize, so the next move is only recorded and not acted on.
    /// </summary>
    private int mouseX;
    private int mouseY;
    /// <summary>
    /// Zero when the form has no caption. Otherwise it is the menu font height plus 2, and it
    /// pushes the list box down and adds to the form's height.
    /// </summary>
    private readonly int myCaptionHeight;

    /// <summary>
    /// The default form hides when it is deactivated, has no caption and uses a rich-text item
    /// painter.
    /// </summary>
    public ListForm()
      :
        this(true, false) {
    }

    protected ListForm(bool hideOnDeactivation, bool hasCaption)
      : this(hideOnDeactivation, new RichTextListItemPainter(), hasCaption) {
    }

    #region ToolTip, BorderSize & TipProvider
    private ToolTip myToolTip = new ToolTip();
    private Container components = null;
    /// <summary>
    /// Half of this value goes on each side of the list box, and the whole value is added to the
    /// client size. For example, 6 puts the list box at (3,3) and makes the form 6 px larger than
    /// the list area. OnPaint draws a raised 3D border only when the value is above 2.
    /// </summary>
    private int myBorderSize = 6;
    private IToolTipTextProvider myTipProvider = null;

    public int BorderSize {
      get {
        return myBorderSize;
      }
      set {
        myBorderSize = value;
      }
    }

    #endregion

    protected ListForm(bool hideOnDeactivation, IListItemPainter painter, bool hasCaption) {
      myHideOnDeactivation = hideOnDeactivation;
      myItemPainter = painter;
      // This must be computed before InitializeComponent, because that layout uses the caption
      // height.
      myCaptionHeight = hasCaption ? SystemInformation.MenuFont.Height + 2 : 0;
      InitializeComponent();
      // The painter can only be given the list box after InitializeComponent has created it.
      myItemPainter.ListBox = myListBox;
      // Hooks raw window messages of the list box. Dispose detaches the hook again.
      UIEventManager.AttachToAllControlEvents(myListBox, new UIEventManager.PerformAction(HandleListBoxEvent));
    }

    private void HandleListBoxEvent(ref Message m) {
      const int WM_NCMOUSEMOVE = 0x00A0;
      const int WM_NCMBUTTONDBLCLK = 0x00A9;
      // Only the range from WM_NCMOUSEMOVE to WM_NCMBUTTONDBLCLK reaches HandleMouseMessage.
      // Exceptions are logged so they don't escape the message hook.
      if (m.Msg >= WM_NCMOUSEMOVE && m.Msg <= WM_NCMBUTTONDBLCLK) {
        try {
          HandleMouseMessage(ref m);
        } catch (Exception ex) {
          Logger.LogException(ex);
        }
      }
    }

    /// <summary>
    /// Resets the search text, items, row limit and mouse state so one form can be reused. It
    /// returns this so callers can chain calls.
    /// </summary>
    public ListForm Initialize() {
      myLabel.Reset();
      myListBox.Items.Clear();
      myMaximumItems = 20;
      myMousePressed = false;
      mouseX = mouseY = -1;
      return this;
    }

    protected override void Dispose(bool disposing) {
      // The hook is detached before the base dispose, while the list box still exists.
      UIEventManager.DetachFromControlEvents(myListBox);
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.myListBox = new JetBrains.UI.Components.CustomListBox.CustomListBox();
      this.myTitle = new System.Windows.Forms.Label();
      this.myLabel = new MelbeTra.SearchLabel(this, this);
      this.SuspendLayout();
      // 
      // myListBox
      // 
      this.myListBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
      this.myListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.myListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.myListBox.IntegralHeight = false;
      this.myListBox.ItemHeight = 16;
      this.myListBox.ItemPainter = myItemPainter;
      this.myListBox.Location = new System.Drawing.Point(myBorderSize / 2, myBorderSize / 2 + myCaptionHeight);
      this.myListBox.Name = "myListBox";
      this.myListBox.Size = new System.Drawing.Size(600 - myBorderSize, 300 - myBorderSize - myCaptionHeight);
      this.myListBox.TabIndex = 0;
      this.myListBox.TabStop = false;
      this.myListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.myListBox_KeyDown);
      this.myListBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.myListBox_KeyPress);
      this.myListBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myListBox_MouseUp);
      this.myListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myListBox_MouseDown);
      this.myListBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.myListBox_MouseWheel);
      this.myListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myListBox_MouseMove);
      this.myListBox.SelectedIndexChanged += new System.EventHandler(this.myListBox_SelectedIndexChanged);
      this.myListBox.DoubleClick += new System.EventHandler(this.myListBox_DoubleClick);
      // 
      // myTitle
      // 
      this.myTitle.Location = new System.Drawing.Point(myBorderSize / 2, myBorderSize / 2);
      this.myTitle.Name = "myTitle";
      this.myTitle.Size = new System.Drawing.Size(600 - myBorderSize, myCaptionHeight);
      this.myTitle.TabIndex = 1;
      this.myTitle.Text = "";
      this.myTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // myLabel
      // 
      this.myLabel.Location = new System.Drawing.Point(myBorderSize, myBorderSize / 2);
      this.myLabel.Name = "myLabel";
      this.myLabel.Visible = false;
      this.myLabel.Size = new System.Drawing.Size(3, myCaptionHeight > 0 ? myCaptionHeight : myLabel.Font.Height);
      this.myLabel.TabIndex = 2;
      // 
      // ListForm
      // 
      this.AutoScale = false;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.AutoScrollMargin = new System.Drawing.Size(0, 0);
      this.BackColor = System.Drawing.SystemColors.Control;
      this.ClientSize = new System.Drawing.Size(600, 300);
      this.ControlBox = false;
      this.Controls.Add(this.myTitle);
      this.Controls.Add(this.myListBox);
      this.Controls.Add(this.myLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximumSize = new System.Drawing.Size(600, 300);
      this.Name = "ListForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "ListForm";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Counts the whole rows that fit, or 0 for an empty list. For example, a client height of 300
    /// with 16-pixel rows gives 18.
    /// </summary>
    public int VisibleSize {
      get {
        if (this.myListBox.Items.Count == 0)
          return 0;
        return this.myListBox.ClientSize.Height / this.myListBox.ItemHeight;
      }
    }

    public void RefreshView() {
    }

    /// <summary>
    /// Returns null for an index out of range instead of throwing.
    /// </summary>
    public object ElementByIndex(int index) {
      if (index < 0 || index >= this.ItemCount)
        return null;
      else
        return myListBox.Items[index];
    }
    public int SelectedIndex {
      get {
        // While a wheel scroll in MOVE mode is running, the shadow stands in for the real
        // selection. Reads and writes go to the shadow, and the list box selection is left alone.
        if (mySelectedIndexShadow != -1) {
          return mySelectedIndexShadow;
        }
        return myListBox.SelectedIndex;
      }
      set {
        if (mySelectedIndexShadow != -1) {
          mySelectedIndexShadow = value;
          return;
        }
        // With selection disabled, the setter does nothing. Out of range, it clears the selection.
        if (this.myListBox.SelectionMode != SelectionMode.None) {
          if (value >= 0 && value < this.Items.Count) {
            this.myListBox.SelectedIndex = value;
          }
          else {
            this.myListBox.ClearSelected();
          }
        }
      }
    }
    public int ItemCount {
      get {
        return this.myListBox.Items.Count;
      }
    }

    /// <summary>
    /// Always false when quick search is off. Otherwise true if any item's SearchText starts with
    /// the filter, ignoring case. For example, "ab" matches "AbcDef".
    /// </summary>
    public bool IsFilterValid(string filter) {
      if (!this.QuickSearchEnabled)
        return false;
      string filterLower = filter.ToLower();
      foreach (IListItemDescriptor item in myListBox.Items)
        if (item.SearchText.ToLower().StartsWith(filterLower))
          return true;
      return false;
    }

    /// <summary>
    /// When quick search is off, every element passes. The tag must be an IListItemDescriptor, or
    /// the cast throws.
    /// </summary>
    public bool TestElement(object tag, string filter) {
      // initial impl. : startwith ignore case, if we want more sophistication, look in derived
      if (!this.QuickSearchEnabled)
        return true;
      return ((IListItemDescriptor)tag).SearchText.ToLower().StartsWith(filter.ToLower());
    }    
    public bool QuickSearchEnabled {
      get {
        return myQuickSearchEnabled;
      }
      set {
        myQuickSearchEnabled = value;
      }
    }
    #region Event handling

    /// <summary>
    /// The base version only reports whether something is selected. Overrides perform the real
    /// action and should keep the return value meaningful.
    /// </summary>
    public virtual bool PerformActionOnSelectedItem() {
      if (myListBox.SelectedItems.Count == 0)
        return false;
     
      return true;
    }
    public virtual void HandleMouseMessage(ref Message m) {}
    public virtual void HandleDoubleClick() {
      PerformActionOnSelectedItem();
    }
    public virtual void HandleMouseUp(MouseEventArgs e) {
      int index = this.IndexFromCoords(e.X, e.Y);
      if (index >= 0 && index < this.ItemCount)
        this.SelectedIndex = index;
    }
    public virtual void HandleMouseDown(MouseEventArgs e) {      
    }
    public virtual void HandleKeyPress(KeyPressEventArgs e) {
      // Esc is marked handled here, but it still reaches the search-label check below.
      if (e.KeyChar == Convert.ToChar(27)) //Esc
        e.Handled = true;

      char ch = e.KeyChar;
      // With quick search off, only letters, digits, '_' and '$' reach the label, and the label is
      // reset at once so no filter text builds up.
      if ((QuickSearchEnabled || Char.IsLetterOrDigit(ch) || ch == '_' || ch == '$')) { // filter string, search
        myLabel.KeyPressed(e);
        if (!QuickSearchEnabled)
          myLabel.Reset();
      }

    }
    public virtual bool HandleKeyDown(KeyEventArgs e) {
      // The search label sees the key first. Enter and Escape are handled only when the label did
      // not consume the key. The return value is true when this method acted on the key.
      if (!myLabel.KeyDown(e))
        switch (e.KeyCode) {
          case Keys.Enter:
            e.Handled = true;
            return PerformActionOnSelectedItem();
          case Keys.Escape:
            e.Handled = true;
            Hide();
            return true;
      }
      return false;
    }
    public virtual void HandleMouseMoved(MouseEventArgs args) {
      // Hover selection happens only in MOVE mode and only while no mouse button is held.
      if (this.SelectionType == SelectionType.MOVE && !this.MousePressed) {
        int index = this.IndexFromCoords(args.X, args.Y);
        if (index >= 0 && index < this.ItemCount)
          this.SelectedIndex = index;
      }
    }
    public virtual void HandleMouseWheeled(MouseEventArgs args) {
      if (!this.MousePressed) {
        // If moving the mouse wheel towards you changes the selected item, SelectedIndexChanged is called.
        // If you just scroll (without any selection), SelectedIndexChanged is NOT called.
        // We need a mechanism that DOES NOT trigger SelectedIndexChanged if we are only scrolling
        // while SelectionType is either CLICK or MOVE.
        int delta = -(args.Delta * SystemInformation.MouseWheelScrollLines / 120); 
        if (delta == 0) {
          return;
        }
        if (this.SelectionType == SelectionType.MOVE) {
          KeyEventArgs e = new KeyEventArgs(delta > 0 ? Keys.Down : Keys.Up);
          // Starting the shadow makes the SelectedIndex getter and setter used by the loop and the
          // label work on the shadow. The list box selection does not change on every step.
          mySelectedIndexShadow = SelectedIndex;
          for (int i = 0; i < (delta > 0 ? delta : -delta); ++i) {
            // Stops at the first or last item, so extra steps are not sent past either end.
            if (delta > 0 && SelectedIndex == ItemCount - 1 ||
              delta < 0 && SelectedIndex == 0) {
              break;
            }
            myLabel.KeyDown(e); // it doesn't actually know the key was down
          }
          int tmp = mySelectedIndexShadow;
          // Scrolls the view by as many rows as the shadow moved away from the real selection. For
          // example, shadow 8 and real 5 moves TopIndex down by 3.
          myListBox.TopIndex += mySelectedIndexShadow - myListBox.SelectedIndex;
          // If nothing was selected, the shadow stays -1 and nothing is restored. Otherwise the
          // shadow is cleared first, so this assignment reaches the list box and selection changes
          // once.
          if (tmp != -1) {
            mySelectedIndexShadow = -1;
            this.SelectedIndex = tmp;
          }
        } else {
          // In CLICK mode the wheel only scrolls the view, and the selection is untouched.
          myListBox.TopIndex += delta;
        }
      }
    }

    #endregion

    private int myMaximumItems = 20;
    public int MaximumItems {
      get {
        return myMaximumItems;
      }
      set {
        // A negative value falls back to 20. Zero is accepted.
        myMaximumItems = value < 0 ? 20 : value; // 20 being the default item count
      }
    }

    public virtual void HandleSelectedIndexChanged() {
    }

    protected IListItemPainter ItemPainter {
      get {
        return myItemPainter;
      }
    }

    /// <summary>
    /// The setter appends ':' and applies only when the form has a caption. The getter strips the
    /// last character, so "Methods" is stored as "Methods:" and read back as "Methods". Null clears
    /// the text.
    /// </summary>
    protected string Caption {
      get {
        string oldCaption = myTitle.Text;
        
        if (oldCaption == null || oldCaption == string.Empty) {
          return string.Empty;
        }


        return oldCaption.Substring(0, oldCaption.Length - 1);
      }
      set {
        if (myCaptionHeight != 0) {
          if (value == null) {
            myTitle.Text = string.Empty;
          } else {
            myTitle.Text = value + ":";
          }
        }
      }
    }

    protected int GetImageWidth() {
      return 17 /* ImageWidth */;
    }

    /// <summary>
    /// Zero turns this off. A positive value makes AdjustFormSize ask the painter to fit items into
    /// this width before the hard MaximumSize limit is checked.
    /// </summary>
    private int mySoftMaxWidth = 0;
    protected int SoftMaxWidth {
      get {
        return mySoftMaxWidth;
      }
      set {
        mySoftMaxWidth = value;
      }
    }

    #region Tip Provider
    public IToolTipTextProvider TipProvider {
      get {
        return myTipProvider;
      }
      set {
        myTipProvider = value;
      }
    }
    #endregion

    #region DA NEW INTERFACE
    public IList Items {
      get {
        return myListBox.Items;
      }
    }
    public object SelectedItem {
      get {
        return this.myListBox.SelectedItem;
      }
      set {
        if (this.myListBox.SelectionMode != SelectionMode.None)
          this.myListBox.SelectedItem = value;
      }
    }
    /// <summary>
    /// Returns ListBox.IndexFromPoint, which can lie outside 0..ItemCount-1 for points that miss
    /// every item, so callers check the range.
    /// </summary>
    public int IndexFromCoords(int x, int y)  {
      return myListBox.IndexFromPoint(x, y);
    }
    public void DoNotDisplayPartialItems() {
      this.myListBox.IntegralHeight = true;
    }
    public bool AllowSelection {
      get {
        return myListBox.SelectionMode != SelectionMode.None;
      }
      set {
        myListBox.SelectionMode = value ? SelectionMode.One : SelectionMode.None;          
      }
    }
    public Rectangle GetSelectedItemRectangle() {
      if (this.SelectedIndex != -1)
        return myListBox.GetItemRectangle(SelectedIndex);
      else
        return System.Drawing.Rectangle.Empty;
    }
    public Rectangle GetItemRectangle(int index) {
      if (index < 0 || index >= ItemCount)
        return System.Drawing.Rectangle.Empty;
      else
        return myListBox.GetItemRectangle(index);
    }

    public void ActivateListOnShow() {
      this.myListBox.TabStop = true;
    }

    /// <summary>
    /// The setter removes every tip on the shared ToolTip first. Null leaves no tip.
    /// </summary>
    public string ListToolTip {
      get {
        return myToolTip.GetToolTip(myListBox);
      }
      set {
        myToolTip.RemoveAll();
        if (value != null)
          this.myToolTip.SetToolTip(this.myListBox, value);
      }
    }

    private SelectionType mySelectionType = SelectionType.CLICK;
    public SelectionType SelectionType {
      get {
        return mySelectionType;
      }
      set {
        mySelectionType = value;
      }
    }
    #endregion

    #region Showing list

    /// <summary>
    /// Makes the first AdjustFormSize call do a one-off extra resize pass.
    /// </summary>
    private bool myFirstTimeCalled = true;

    /// <summary>
    /// Fills and sizes the form without changing whether it is visible.
    /// </summary>
    internal bool SetList(IListItemDescriptor[] list) {
      return ShowList(list, true);
    }

    internal bool ShowList(IListItemDescriptor[] list) {
      return ShowList(list, false);
    }

    /// <summary>
    /// -1 means no shadow selection is active. Only HandleMouseWheeled sets it.
    /// </summary>
    int mySelectedIndexShadow = -1;
    protected void ScrollSelectedToCenter() {
      // Centres the selection when it can. For example, a height of 320 with 16-pixel rows gives
      // 20 visible rows, so selection 30 gets TopIndex 20. Results below 0 are clamped to 0.
      int visibleItems =
        this.myListBox.Height / this.myListBox.ItemHeight;
      int idealTopIndex = this.myListBox.SelectedIndex - visibleItems / 2;
      if (idealTopIndex < 0)
        idealTopIndex = 0;
      this.myListBox.TopIndex = idealTopIndex;
    }

    /// <summary>
    /// Returns true for a non-empty list. It returns false for an empty list or when an exception
    /// is logged.
    /// </summary>
    protected bool ShowList(IListItemDescriptor[] list, bool dontShow) {
      try {
        this.myListBox.BeginUpdate();
        this.myListBox.Items.Clear();
        // Items go into the painter and the list box together and in the same order, so both are
        // cleared together.
        myItemPainter.Clear();
        
        // The width starts at the caption width, so a long caption widens the form.
        int maxWidth = myCaptionHeight == 0 ? 0 : CaptionWidth;

        using (Graphics g = CreateGraphics()) {
          // Walk through objects and add them, getting their width as we go.
          int maxHeight = 0;
          foreach (IListItemDescriptor item in list) {
            myItemPainter.Add(item);
            myListBox.Items.Add(item);
            Size size = myItemPainter.GetSize(item, g);
            if (size.Height > maxHeight) {
              maxHeight = size.Height;
            }
            if (size.Width > maxWidth) {
              maxWidth = size.Width;
            }
          }
          if (maxHeight > 0) {
            // We need to set this before adjusting width, in case the item
            // painter's GetSize depends on item height.
            // The item height must be < 255. All list items have contents that
            // do not exceed 20 pixels in width (due to the parameter tooltip
            // restriction, to take only one example).
            myListBox.ItemHeight = maxHeight > 255 ? 255 : maxHeight;
          }
        }

        int count = myListBox.Items.Count;
        // The first item is preselected only when selection is allowed.
        if (count > 0 && this.myListBox.SelectionMode != SelectionMode.None) {
          myListBox.SelectedIndex = 0;
        }

        // AdjustFormSize runs after the row height is set, because its height maths uses
        // ItemHeight.
        AdjustFormSize(maxWidth);

        if (!dontShow) {
          if (list.Length > 0) {
            this.Show();
          } else {
            this.Hide();
          }
        }

        this.myListBox.EndUpdate();
        return list.Length > 0;
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
      return false;
    }

    /// <summary>
    /// This routine attempts to size the window so as to show all of data items
    /// -- in a healthy horizontal aspect ratio -- and to size the items to fit
    /// within that window.
    /// </summary>
    private void AdjustFormSize(int maxWidth) {
      // The first call shrinks the form to 2x2 and recurses once. The flag is cleared first, so
      // the recursion does the normal sizing, and then the outer call does it again.
      if (myFirstTimeCalled) {
        // See JIRA issue RSRP-46318. FormOwnedByMainWindow uses MaximumSize.Width
        // WHILE INITIALIZING. As MaximumSize.Width is undefined during that step,
        // this may lead to strange visual artefacts. Adjusting it shortly after the
        // form initialization works around the problem.
        myFirstTimeCalled = false;
        Size = new Size(2, 2);
        AdjustFormSize(maxWidth);
      }
      myListBox.Visible = false;
      myListBox.Location = new Point(myBorderSize / 2, myBorderSize / 2 + myCaptionHeight);
      // Set the size of the listbox to the maximum that this form will allow.
      myListBox.Size = this.MaximumSize;

      // For example, 30 items of 16 px need 480. With 20 MaximumItems the height is capped at 320,
      // and room for a vertical scroll bar is added to the width.
      int height = myListBox.Items.Count * myListBox.ItemHeight;
      int scrollBarWidth = 0;
      int maxHeight = MaximumItems * myListBox.ItemHeight;
      if (maxHeight < height) {
        height = maxHeight;
        scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
        maxWidth += scrollBarWidth;
      }

      bool recalculate = false;
      // The soft limit wraps items to the soft width less the scroll bar, then measures them
      // again.
      if (mySoftMaxWidth > 0 && maxWidth > mySoftMaxWidth) {
        ConstrainToWidth(mySoftMaxWidth - scrollBarWidth);
        maxWidth = GetMaxWidth() + scrollBarWidth;
        recalculate = true;
      }
      // If the width is still too wide for the form, constraints are cleared and the items are
      // fitted to MaximumSize instead.
      if (maxWidth > this.MaximumSize.Width) {
        myItemPainter.ResetConstraints();
        ConstrainToWidth(this.MaximumSize.Width - scrollBarWidth);
        maxWidth = GetMaxWidth() + scrollBarWidth;
        recalculate = true;
      }
      // A final reset and constraint to the chosen width makes the painter's layout match the
      // width the form really gets.
      if (recalculate) {
        myItemPainter.ResetConstraints();
        ConstrainToWidth(maxWidth - scrollBarWidth);
      }

      // Leaves room for the border inside the maximum form width.
      if (maxWidth > this.MaximumSize.Width - myBorderSize) {
        maxWidth = this.MaximumSize.Width - myBorderSize;
      }

      Size s = new Size(maxWidth, height);

      // For some strange reason, this is needed, to avoid some listbox items
      // beginning to be cut off at the far right.
      ClientSize = s + new Size(myBorderSize, myBorderSize + myCaptionHeight);

      // At least on Windos 2000 and XP, the below is required for mouse
      // scrolling to work properly.
      myListBox.ClientSize = s;
      if (myCaptionHeight != 0) {
        myTitle.Size = new Size(s.Width, myCaptionHeight);
      }

      // Multi-column mode is used only to lay out a single item across the full client width. With
      // more than one item it is turned off.
      if (myListBox.MultiColumn) {
        if (this.myListBox.Items.Count > 1) {
          // we do not want multicolumn, really, the multicolumn was put there only to center 1
          // item!
          this.myListBox.MultiColumn = false;
        } else {
          this.myListBox.ColumnWidth = this.myListBox.ClientSize.Width;
        }
      } else // according to documentation, this should update the thing,
        if (this.myListBox.Items.Count == 1) {
        myListBox.MultiColumn = true;
        myListBox.ColumnWidth = this.myListBox.ClientSize.Width;
      }

      myListBox.Visible = true;
    }

    /// <summary>
    /// Gives the painter a device context for the form. The handle is released in finally even when
    /// the painter throws.
    /// </summary>
    private bool ConstrainToWidth(int width) {
      bool result = true;
      using (Graphics graphics = CreateGraphics()) {
        IntPtr hdc = graphics.GetHdc();
        try {
          if (!myItemPainter.ConstrainToWidth(width, hdc)) {
            result = false;
          }
        } finally {
          graphics.ReleaseHdc(hdc);
        }
      }
      return result;
    }

    /// <summary>
    /// Measures the caption's natural width by turning AutoSize on briefly. It then restores the
    /// fixed width, so the layout is not changed.
    /// </summary>
    private int CaptionWidth {
      get {
        int oldWidth = myTitle.Width;
        myTitle.AutoSize = true;
        int newWidth = myTitle.Width;
        myTitle.AutoSize = false;
        myTitle.Width = oldWidth;
        return newWidth;
      }
    }

    /// <summary>
    /// Measures again after the painter's constraints have changed the item sizes.
    /// </summary>
    private int GetMaxWidth() {
      // Find the widest item, including accounting for the caption.
      int maxWidth = myCaptionHeight == 0 ? 0 : CaptionWidth;
      using (Graphics graphics = myListBox.CreateGraphics()) {
        foreach (object item in myListBox.Items) {
          Size size = myItemPainter.GetSize(item, graphics);
          if (maxWidth < size.Width) {
            maxWidth = size.Width;
          }
        }
      }
      return maxWidth;
    }

    #endregion Showing list

    #region Event handlers

    internal void EnsureRefreshList() {
      // This code makes sure the items are repainted when going back to a previous item list
      myListBox.Invalidate();
    }

    public bool MousePressed {
      get {
        return myMousePressed;
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      try {
        base.OnPaint(e);
        Rectangle r = ClientRectangle;

        if (myBorderSize > 2) {
          ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Raised);
        } else {
          ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
        }
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    /// <summary>
    /// The flag is cleared in finally, so a throwing handler cannot leave the mouse marked as
    /// pressed.
    /// </summary>
    private void myListBox_MouseUp(object sender, MouseEventArgs e) {
      try {
        try {
          HandleMouseUp(e);
        } catch (Exception ex) {
          Logger.LogException(ex);
        }
      } finally {
        myMousePressed = false;
      }
    }
    private void myListBox_MouseDown(object sender, MouseEventArgs e) {
      try {
        try {
          HandleMouseDown(e);
        } catch (Exception ex) {
          Logger.LogException(ex);
        }
      } finally {
        // The flag is set after HandleMouseDown runs, so the handler still sees the earlier state.
        myMousePressed = true;
      }
    }
    private void myListBox_KeyDown(object sender, KeyEventArgs e) {
      try {
        HandleKeyDown(e);
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }
    private void myListBox_KeyPress(object sender, KeyPressEventArgs e) {
      try {
        HandleKeyPress(e);
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }
    private void myListBox_MouseWheel(object sender, MouseEventArgs e) {
      try {
        HandleMouseWheeled(e);
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    private void myListBox_MouseMove(object sender, MouseEventArgs e) {
      try {
        // Ignore the event if the coordinates are those of the last received
        // mouse move event. The MouseMove event is raised by the ListBox, but
        // also bubbles up from child controls such as its scroll bar.
        if (mouseX == e.X && mouseY == e.Y) {
          return;
        }

        // Ignore the initial mouse-move, since this can screw up things like
        // scrolling with the mouse wheel after the popup appears when the mouse
        // is over it.
        if (mouseX != -1 || mouseY != -1) {
          HandleMouseMoved(e);
        }
        mouseX = e.X;
        mouseY = e.Y;

        // The tip provider is asked on every accepted move. The tooltip is replaced only when the
        // provider reports a change, and a null tip clears it.
        if (myTipProvider != null) {
          bool change;
          RichText tip = myTipProvider.GetToolTipText(this, new Point(e.X, e.Y), out change);
          if (change)
            ListToolTip = tip == null ? null : tip.ToString();
        }
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    protected override void OnDeactivate(EventArgs e) {
      // The base handler runs first. Then the form hides if it was built to hide on deactivation.
      base.OnDeactivate(e);
      try {
        if (myHideOnDeactivation) {
          Hide();
        }
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    protected override void OnActivated(EventArgs e) {
      try {
        base.OnActivated(e);
        // Each activation brings the form in front of its sibling windows.
        BringToFront();
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    private void myListBox_SelectedIndexChanged(object sender, EventArgs args) {
      try {
        // Lets subclasses react to selection changes. Clearing the shadow before the final
        // assignment in HandleMouseWheeled limits a wheel scroll in MOVE mode to one change here.
        HandleSelectedIndexChanged();
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    private void myListBox_DoubleClick(object sender, EventArgs args) {
      try {
        HandleDoubleClick();
      } catch (Exception ex) {
        Logger.LogException(ex);
      }
    }

    #endregion
  }

}
