/*
 * A pale-yellow label that holds type-to-search text for a list view and moves that list's
 * selection. KeyPressed adds letters, digits, '_' and '$': characters the filter accepts go into
 * Text, and rejected ones go into myBadSuffix, which is painted in red. Once a bad suffix exists,
 * every later character joins it until Backspace removes it. Up and Down step the selection
 * through MoveSelectionDown. Page, Home and End keys go through MoveSelection, which instead
 * clears and hides the search while it is visible. MoveSelectionDown steps one line, wraps when
 * allowed, then walks until the filter accepts an element. Each change to the search text calls
 * myListView.RefreshView.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;
using JetBrains.UI.Interop;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra {
	public class SearchLabel : Label {
    public const string WRAP_LISTS_OPTION = "ListWrapOption";

    private IListView myListView;
    private IListFilter myFilter;
    private RichText myPrefix;
    private string myBadSuffix;

    public SearchLabel(IListFilter provider, IListView listView) {
      // The label does not take focus; its key handling runs only when KeyDown and KeyPressed are
      // called.
      SetStyle(ControlStyles.Selectable, false);
      Initialize(provider, listView);
    }

    private bool Wrap {
      get {
        JetBrains.MelbeTra.Settings.GlobalSettingsProvider options = JetBrains.MelbeTra.Settings.GlobalSettingsProvider.Instance;
        // With no global settings instance, wrapping is on; otherwise the option is read with a
        // default of true.
        return options == null || options.GetBoolean(WRAP_LISTS_OPTION, true);
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      // AutoSize must be off because this handler sets Size itself after measuring the text.
      Logger.Assert(!AutoSize);

      Rectangle rect = e.ClipRectangle;
      // DrawRectangle covers width+1 by height+1 pixels, so one pixel is taken off to keep the
      // border inside the clip area.
      rect.Size = new Size(rect.Width - 1, rect.Height - 1);

      // Paint rect and border
      using (SolidBrush backBrush = new SolidBrush(SystemColors.Info))
			using (Pen backPen = new Pen(backBrush)) {
	      e.Graphics.FillRectangle(backBrush, rect);
	      e.Graphics.DrawRectangle(backPen, rect);
			}

      // Paint the text.
      RichText text = (RichText)myPrefix.Clone();

      int prefixLength = text.Length;
      text.SetStyle(FontStyle.Bold, 0, prefixLength);

      text.Append(FullText);
      text.SetStyle(FontStyle.Regular, prefixLength, text.Length - prefixLength);
      text.SetColors(SystemColors.InfoText, SystemColors.Info);

      if (myBadSuffix != null) {
        // A bad suffix colours the whole search text red, not only the rejected tail: with Text
        // "Fo" and suffix "x", all of "Fox" is red after the bold prefix.
        text.SetColors(Color.Red, SystemColors.Info, prefixLength, text.Length - prefixLength);
      }

      // The HDC must be released before the Graphics object is used again.
      IntPtr graphicsContext = e.Graphics.GetHdc();

      Size size = text.GetSize(graphicsContext).ToSize();
      // The text is drawn 6 pixels from the left and 1 from the top, inside the border.
      rect.Location = new Point(rect.Location.X + 5 + 1, rect.Location.Y + 1);
      text.Draw(graphicsContext, rect);

      e.Graphics.ReleaseHdc(graphicsContext);

      // Resize the window to radio-fit the text drawn in it.
      size.Width += 12;
      // The padding covers the text offset and border: a 80x14 text gives 92x16. The height is
      // never shrunk below the current height.
      size.Height += 2;
      if (Size.Height > size.Height)
        size.Height = Size.Height;
      if (size != rect.Size)
        Size = size;
    }

    // Initialization code extracted from c-tor.
    private void Initialize(IListFilter provider, IListView listView) {
      myFilter = provider;
      myListView = listView;
      myBadSuffix = null;

      this.Text = string.Empty;
      this.Visible     = false;
      BackColor   = SystemColors.ControlLightLight;
      BorderStyle = BorderStyle.FixedSingle;
      TabStop     = false;

      // With the shell active, the prefix is localized and uses the tip font; otherwise it is a
      // fixed English string in the menu font.
      if (Shell.IsActive) {
        myPrefix = new RichText(Resources.ResourcesMessages.GetSearchFor() + ": ",
        	new RichTextParameters(FontsManager.Instance.TipFont));
      }
      else {
        myPrefix = new RichText("Search for: ",
        	new RichTextParameters(SystemInformation.MenuFont));
      }
    }
		
		public string FullText {
			get {
				return myBadSuffix == null ? Text : Text + myBadSuffix;
			}
		}

    public bool KeyDown(KeyEventArgs e) {
      switch (e.KeyCode) {
				case Keys.Back:
					// When hidden, Backspace and Escape fall through and return false, so the key
					// is not reported as consumed.
					if (!Visible) break;
          if (myBadSuffix != null) {
            // Backspace trims the rejected tail first, one character at a time: "xy" becomes "x",
            // then null. Only then does it shorten the accepted text.
            myBadSuffix = myBadSuffix.Length > 1 ? myBadSuffix.Substring(0, myBadSuffix.Length - 1) : null;
            Invalidate();
          }
          else {
            string text = Text;
            Text = text.Substring(0, text.Length - 1);
          }
          
					// The label hides once both the accepted text and the tail are empty.
					if (FullText.Length == 0)
						Visible = false;

          myListView.RefreshView();
					return true;
				case Keys.Down:
					e.Handled = true;
          MoveSelectionDown(1);
          return true;
				case Keys.Up:
					e.Handled = true;
          MoveSelectionDown(-1); 
					return true;
				case Keys.PageDown:
          MoveSelection(true, myListView.VisibleSize - 1);
					e.Handled = true;
					return true;
				case Keys.PageUp:
          MoveSelection(false, myListView.VisibleSize - 1);
					e.Handled = true;
					return true;
				case Keys.End:
          // The step count reaches the last item: with 10 items and index 3 selected, 6 steps lead
          // to index 9.
          MoveSelection(true, myListView.ItemCount - 1 - myListView.SelectedIndex);
					e.Handled = true;
					return true;
				case Keys.Home:
          MoveSelection(false, myListView.SelectedIndex);
					e.Handled = true;
					return true;
        case Keys.Escape:
					if (!Visible) break;
          myBadSuffix = null;
					this.Text = string.Empty;
          this.Visible = false;
          myListView.RefreshView();
          return true;
      }

			return false;
		}

		public bool KeyPressed(KeyPressEventArgs e) {
			char c = e.KeyChar;
			if (char.IsLetterOrDigit(c) || c == '_' || c == '$') {
				bool isMatchedText;
				string newText = FullText + c;
				// While a tail exists, the filter is not consulted and the character is rejected.
				// A null filter accepts every character.
				if (myBadSuffix == null && (myFilter == null || myFilter.IsFilterValid(newText))) {
					Text += c;
					myListView.RefreshView();
					// A zero step keeps the current selection if it still matches; otherwise it
					// walks forward to the next match.
					MoveSelectionDown(0);
					isMatchedText = true;
        }
        else {
          if (myBadSuffix == null)
            myBadSuffix = new string(c, 1);
          else
            myBadSuffix += c;
          Invalidate();
          myListView.RefreshView();
          isMatchedText = false;
				}
				if (!Visible) {
					Visible = true;
					this.BringToFront();
				}
				e.Handled = true;
				// Returns true only when the character extended the accepted text; the event is
				// marked handled either way.
				return isMatchedText;
			}
			return false;
		}

    public void Reset() {
      myBadSuffix = null;
      Text = string.Empty;
      Visible = false;
      myListView.RefreshView();
    }

		private void MoveSelection(bool down, int max) {
			if (Visible) {
				// While the search is visible, paging keys only dismiss it. The list is refreshed
				// only if there was text.
				bool redraw = FullText != string.Empty;
				this.Visible = false;
        myBadSuffix = null;
        this.Text = string.Empty;
				if (redraw)
          myListView.RefreshView();
    	} else {
        if (myListView.ItemCount == 0) return;

				int index = myListView.SelectedIndex;
				for(int i = 1; i <= max; i++) {
					// Paging stops at either end and never wraps. The index is carried across
					// steps, and only the last step (i == max) writes the selection to the list.
					if ((down && (index == myListView.ItemCount-1)) || (!down && index == 0)) {
						myListView.SelectedIndex = index;
						return;
					}
					MoveSelectionDown(down ? 1 : -1, ref index, i == max);
				}
			}
		}

		private void MoveSelectionDown(int lines) {
      if (myListView.ItemCount == 0) return;
      int selectionIndex = myListView.SelectedIndex;
      MoveSelectionDown(lines, ref selectionIndex, true);
		}

    private void MoveSelectionDown(int lines, ref int selIndex, bool select) {
			// Only steps of -1, 0 or 1 are handled; larger values leave the selection unchanged.
			if (lines > 1 || lines < -1)
				return;

			int oldIndex = selIndex;
			// With no selection (-1), the computed index is never applied to the list.
			if (selIndex == -1)
				select = false;

			if (lines != 0) {
				// Wrapping applies only when the Wrap option is on and there is no accepted text.
				// With 5 items, index 0 and a step of -1, the index becomes 4.
				if (selIndex + lines >= 0 && selIndex + lines < myListView.ItemCount)
					selIndex = selIndex + lines;
				else if (Wrap && selIndex + lines < 0 && Text == string.Empty)
					selIndex = myListView.ItemCount - 1;
				else if (Wrap && Text == string.Empty)
					selIndex = 0;
			}

			if (myFilter != null) {
			// Walks in the step's direction, with 0 counting as forward, until the filter accepts
			// the element. At either end it returns to the old index if that still matches;
			// otherwise it wraps to the other end.
			while (!myFilter.TestElement(myListView.ElementByIndex(selIndex), Text)) {
        selIndex = selIndex + ((lines >= 0)? 1 : -1);
        if (selIndex == myListView.ItemCount || selIndex == -1) {
          // If it's stil valid, restore the previous match, it's better already...
          if (myFilter == null || myFilter.TestElement(myListView.ElementByIndex(oldIndex), Text)) {
            selIndex = oldIndex;
            break;
          }
          else if (selIndex == -1)
            selIndex = (myListView.ItemCount - 1);
          else
            selIndex = 0;
        }
        
        // Coming back round to a non-matching old index means no element matches, so index 0 is
        // chosen and the walk stops.
        if (selIndex == oldIndex) {
          if (!myFilter.TestElement(myListView.ElementByIndex(oldIndex), Text)) {
            selIndex = 0;
            break;
          }
        }
      }
			}

      if (select)
        myListView.SelectedIndex = selIndex;
    }
  }
}
