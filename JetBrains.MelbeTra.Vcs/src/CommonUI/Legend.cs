/*
 * Lays out a row of colour legend entries across the panel. Each AddItem call adds a LegendItem
 * child and then calls DoResize, and so does every size change. DoResize gives every child an
 * equal slice of the client width and the full client height, then repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Vcs.CommonUI
{
  internal class Legend 
    : Panel
  {
    public Legend()
    {
      SizeChanged += new System.EventHandler(OnSizeChanged);
    }

    private void OnSizeChanged(object sender, System.EventArgs e)
    {
      DoResize();
    }

    /////////////////////////////////////////////////////////////////////////////
    //  implementation
    /////////////////////////////////////////////////////////////////////////////
    public void AddItem(Color color, string name)
    {
      Controls.Add(new LegendItem(color, name));
      DoResize();
    }

    /////////////////////////////////////////////////////////////////////////////
    //  implementation - controls geometry
    /////////////////////////////////////////////////////////////////////////////
    private void DoResize()
    {
      if (Controls.Count == 0)
        return;

      // Integer division drops the remainder. For example, a width of 100 with 3 items gives
      // slices of 33, leaving 1 pixel unused at the right edge.
      int w = ClientRectangle.Width / Controls.Count;
      int left = ClientRectangle.Left;
      for (int i = 0; i < Controls.Count; i++)
      {
        Controls[i].Bounds = new Rectangle(left, ClientRectangle.Top, w, 
          ClientRectangle.Height);
        left += w;
      }
      // Invalidate marks the panel dirty, and Refresh then forces the repaint to happen
      // immediately instead of waiting for the next paint cycle.
      Invalidate();
      Refresh();
    }
  }
}
