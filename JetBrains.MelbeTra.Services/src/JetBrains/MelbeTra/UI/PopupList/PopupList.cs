/*
 * A provider supplies a caption, items, per-item descriptors and the action. Run either acts on a
 * lone item at once or shows an owner-drawn ListBox in a popup window. Row 0 of that list holds
 * the caption, or the no-alternatives text, so the items start at index 1. Drawing and picking
 * both rely on this offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI.PopupList
{
  /// <summary>
  /// How an item of a popup list is shown: its icon and its text.
  /// </summary>
  public interface IPopupListItemDescriptor
  {
    Image Image { get; }
    RichText Text { get; }
  }

  public class PopupListItemDescriptor : IPopupListItemDescriptor
  {
    private Image myImage;
    private RichText myText;

    public PopupListItemDescriptor(Image image, RichText text)
    {
      myImage = image;
      myText = text;
    }

    /// <summary>
    /// Text-only item: no icon is drawn and the text starts at the left margin.
    /// </summary>
    public PopupListItemDescriptor(RichText text) : this(null, text)
    {
    }

    public Image Image
    {
      get { return myImage; }
    }

    public RichText Text
    {
      get { return myText; }
    }
  }

  /// <summary>
  /// The items a popup list offers under its caption, how each looks, and what picking one does.
  /// </summary>
  public interface IPopupListProvider
  {
    string Caption { get; }
    ICollection Items { get; }
    IPopupListItemDescriptor Descriptor(object item);
    void Action(object item);
  }

  /// <summary>
  /// Lets the user pick one of several alternatives: none shows the text saying so, one is taken at
  /// once, more are listed in a popup window (the core's PopupWindowManager) where Enter or a double
  /// click picks the selected one and Escape closes it.
  /// </summary>
  public sealed class MultipleAlternativesProcessor
  {
    private MultipleAlternativesProcessor()
    {
    }

    public static void Run(IPopupListProvider provider, IPositionProvider positionProvider, string noAlternativesText)
    {
      // The items are copied once for the list. Drawing and picking still read
      // provider.Items.Count to tell an empty list.
      ArrayList items = new ArrayList(provider.Items);
      // Exactly one item runs its action with no window. Zero items falls through and shows the
      // no-alternatives text.
      if (items.Count == 1)
      {
        provider.Action(items[0]);
        return;
      }
      PopupListControl control = new PopupListControl(provider, items, noAlternativesText);
      // The window is stored on the control before it is shown, because Enter, Escape and double
      // click hide it through that field.
      control.Window = JetBrains.MelbeTra.UI.PopupManager.PopupWindowManager.Instance.ShowPopupWindow(control, positionProvider, HideFlags.EscapePressed | HideFlags.AnyAction);
      control.Window.Show();
      // Focus sends the keys to the list's OnKeyDown.
      control.Focus();
    }

    private class PopupListControl : ListBox, IConstrainableControl
    {
      private IPopupListProvider myProvider;
      public IPopupWindow Window;

      public PopupListControl(IPopupListProvider provider, ArrayList items, string noAlternativesText)
      {
        myProvider = provider;
        DrawMode = DrawMode.OwnerDrawFixed;
        // Rows are at least 16 pixels for the icons plus 2; for example, a font height of 13 gives
        // 18.
        ItemHeight = Math.Max(Font.Height, 16) + 2;
        if (items.Count == 0)
          Items.Add(noAlternativesText);
        else
        {
          Items.Add(provider.Caption);
          Items.AddRange(items.ToArray());
          // Index 1 is the first real item, since index 0 is the caption.
          SelectedIndex = 1;
        }
        Width = 300;
        // At most 15 rows are shown: 20 items plus the caption makes 21 rows, so the height is 15
        // × 18 + 4 = 274.
        Height = ItemHeight * Math.Min(Items.Count, 15) + 4;
      }

      public Control Control
      {
        get { return this; }
      }

      /// <summary>
      /// The constraints only ever shrink the control, never enlarge it.
      /// </summary>
      public void ConstrainWidth(int width)
      {
        Width = Math.Min(Width, width);
      }

      public void ConstrainHeight(int height)
      {
        Height = Math.Min(Height, height);
      }

      protected override void OnDrawItem(DrawItemEventArgs e)
      {
        if (e.Index < 0)
          return;
        // Row 0, or every row while the provider has no items, is plain bold text that is never
        // highlighted.
        bool isItem = e.Index > 0 && myProvider.Items.Count > 0;
        e.Graphics.FillRectangle(isItem && (e.State & DrawItemState.Selected) != 0 ? SystemBrushes.Highlight : SystemBrushes.Window, e.Bounds);
        if (!isItem)
        {
          e.Graphics.DrawString((string) Items[e.Index], new Font(Font, FontStyle.Bold), SystemBrushes.WindowText, e.Bounds.Left + 2, e.Bounds.Top + 1);
          return;
        }
        IPopupListItemDescriptor descriptor = myProvider.Descriptor(Items[e.Index]);
        int x = e.Bounds.Left + 2;
        if (descriptor != null && descriptor.Image != null)
        {
          // Icons are drawn scaled to 16×16, and the text is moved 18 pixels right.
          e.Graphics.DrawImage(descriptor.Image, x, e.Bounds.Top + 1, 16, 16);
          x += 18;
        }
        if (descriptor != null && descriptor.Text != null)
          descriptor.Text.Draw(e.Graphics, new Rectangle(x, e.Bounds.Top + 1, e.Bounds.Right - x, e.Bounds.Height - 1));
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        if (e.KeyCode == Keys.Enter)
          Pick();
        else if (e.KeyCode == Keys.Escape)
          Window.HideWindow();
        else
          base.OnKeyDown(e);
      }

      protected override void OnDoubleClick(EventArgs e)
      {
        Pick();
      }

      private void Pick()
      {
        // The item is read before the window hides. The caption row, or an empty list, gives null,
        // which only closes the window.
        object item = SelectedIndex > 0 && myProvider.Items.Count > 0 ? SelectedItem : null;
        Window.HideWindow();
        if (item != null)
          myProvider.Action(item);
      }
    }
  }
}
