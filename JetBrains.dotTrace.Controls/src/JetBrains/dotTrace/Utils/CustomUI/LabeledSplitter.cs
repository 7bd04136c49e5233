/*
 * Hosts a docked Label and turns its mouse events into the splitter's own coordinates, then feeds
 * them to the splitter's mouse handlers, so a press and drag on the label moves the splitter as a
 * hit on the splitter would.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.dotTrace.Utils.CustomUI
{
  /// <summary>
  /// A splitter that shows a caption over its whole width; it is dragged by the caption too.
  /// </summary>
  public class LabeledSplitter : Splitter
  {
    private readonly Label myLabel = new Label();

    public LabeledSplitter()
    {
      myLabel.Dock = DockStyle.Fill;
      myLabel.Cursor = Cursors.HSplit;
      myLabel.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(ToSplitter(e)); };
      myLabel.MouseMove += delegate(object sender, MouseEventArgs e) { OnMouseMove(ToSplitter(e)); };
      myLabel.MouseUp += delegate(object sender, MouseEventArgs e) { OnMouseUp(ToSplitter(e)); };
      Controls.Add(myLabel);
    }

    public Label Label
    {
      get { return myLabel; }
    }

    private MouseEventArgs ToSplitter(MouseEventArgs e)
    {
      // A label-relative point goes through screen coordinates to become splitter-relative, which
      // the base handlers expect.
      Point point = PointToClient(myLabel.PointToScreen(new Point(e.X, e.Y)));
      return new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
    }
  }
}
