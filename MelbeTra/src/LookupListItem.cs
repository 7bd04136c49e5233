/*
 * Wraps one lookup item for display, holding its formatted name, its type text and its image. The
 * parameterless constructor makes a placeholder row reading "No suggestions" with no underlying
 * item; the other constructor chains to it and then replaces those values. The name is rebuilt by
 * FormatName whenever the underlying item shrinks or is restored, so the typed-prefix coloring
 * always matches the current text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Components;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Services;

namespace MelbeTra {
  public class LookupListItem : IListItemDescriptor {
    private static readonly TextStyle ourNoSuggestionsStyle;
    private RichText myNameText;
    private RichText myTypeText;
    private ILookupItem myItem;
    private Image myImage;
    private int myEnteredSymbols;
    /// <summary>
    /// Field initializers run before constructor bodies, so these parameters exist when the
    /// placeholder texts are built.
    /// </summary>
    private RichTextParameters myParameters = new RichTextParameters(LookupWindowManager.LookupFont, ourNoSuggestionsStyle);
    public LookupListItem() {
      myItem = null;
      myImage = null;
      myEnteredSymbols = 0;
      myNameText = new RichText("No suggestions", myParameters);
      myTypeText = new RichText("", myParameters);
    }

    public LookupListItem(ILookupItem item, int enteredSymbols) : this() {
      myItem = item;
      myImage = item.Image;
      myEnteredSymbols = enteredSymbols;

      myNameText = FormatName(item, enteredSymbols);

      // If the item has no display type name, the empty type text from the placeholder constructor
      // is kept.
      RichText typeText = FormatType(item);
      if (typeText != null) {
        myTypeText = typeText;
      }
    }

    private static RichText FormatName(ILookupItem item, int enteredSymbols) {
      // Clones so the coloring does not alter the item's own DisplayName; 0 and enteredSymbols
      // give the range colored blue.
      RichText resultText = (RichText)item.DisplayName.Clone();
      resultText.SetColors(Color.Blue, Color.Transparent, 0, enteredSymbols);
      return resultText;
    }

    private static RichText FormatType(ILookupItem item) {
      if (item.DisplayTypeName != null) {
        RichText resultText = (RichText)item.DisplayTypeName.Clone();
        return resultText;
      }      
      return null;
    }

    public RichText TypeText {
      get {
        return myTypeText;
      }
    }

    public void CancelShrink() {
      // A placeholder has no underlying item, so there is nothing to restore.
      if (myItem == null) {
        return;
      }
      myItem.CancelShrink();
      myNameText = FormatName(myItem, myEnteredSymbols);
    }

    public bool ShrinkNameToWidth(int width, IntPtr hDC) {
      // Shrinks the underlying item one step at a time and remeasures; it returns false once the
      // item cannot shrink further, keeping the shortest name reached.
      while (myNameText.GetSize(hDC).Width > width) {
        if (!myItem.Shrink()) {
          return false;
        }
        myNameText = FormatName(myItem, myEnteredSymbols);
      }
      return true;
    }

    #region IListItemDescriptor Members
    public RichText RichText {
      get {
        return myNameText;
      }
    }

    public string SearchText {
      get {
        return myItem.TypeInName;
      }
    }

    public string QualifiedText {
      get {
        return null;
      }
    }

    public object Tag {
      get {
        return myItem;
      }
    }

    public Image Image {
      get {
        return myImage;
      }
    }
    #endregion
  }
}
