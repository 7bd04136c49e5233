using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// A tool the window manager knows by its id: its name and image, the tool added under the id
  /// (null while none is), and the named control that shows it.
  /// </summary>
  public class ToolItem
  {
    private readonly string myId;
    private readonly string myName;
    private readonly Image myImage;
    private ToolBase myTool;
    private NamedToolControl myToolControl;
    private ToolFrame myFrame;

    public ToolItem(string id, string name, Image image)
    {
      myId = id;
      myName = name;
      myImage = image;
    }

    public string Id
    {
      get { return myId; }
    }

    public string Name
    {
      get { return myName; }
    }

    public Image Image
    {
      get { return myImage; }
    }

    public ToolBase Tool
    {
      get { return myTool; }
      set { myTool = value; }
    }

    internal NamedToolControl ToolControl
    {
      get { return myToolControl; }
      set { myToolControl = value; }
    }

    internal ToolFrame Frame
    {
      get { return myFrame; }
      set { myFrame = value; }
    }

    /// <summary>
    /// What a named control shows for a tool content: the pad of its frame, which holds the
    /// content's control; null for a container.
    /// </summary>
    public Control ContentControl
    {
      get { return myFrame == null ? null : myFrame.PadControl; }
    }
  }

  /// <summary>
  /// The tool items by id, each with the named control that shows it.
  /// </summary>
  internal class ToolItemCollection
  {
    private readonly Hashtable myItems = new Hashtable();
    private readonly ArrayList myOrder = new ArrayList();

    public ToolItem this[string id]
    {
      get { return (ToolItem) myItems[id]; }
    }

    public ToolItem[] Items
    {
      get { return (ToolItem[]) myOrder.ToArray(typeof (ToolItem)); }
    }

    public void Add(ToolItem item)
    {
      Remove(item.Id);
      myItems[item.Id] = item;
      myOrder.Add(item);
    }

    public void Remove(string id)
    {
      ToolItem item = this[id];
      if (item == null)
        return;
      myItems.Remove(id);
      myOrder.Remove(item);
    }

    public void SetToolControl(ToolItem item, NamedToolControl control)
    {
      item.ToolControl = control;
    }

    /// <summary>
    /// A control that no longer shows the item gives it up, unless another one has taken it since.
    /// </summary>
    public void RemoveToolControl(ToolItem item, NamedToolControl control)
    {
      if (item.ToolControl == control)
        item.ToolControl = null;
    }
  }
}
