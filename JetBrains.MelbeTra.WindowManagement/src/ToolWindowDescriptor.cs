using System.Drawing;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// What a tool window frame shows of its tool: id, name and image.
  /// </summary>
  public class ToolWindowDescriptor
  {
    private readonly string myId;
    private readonly string myName;
    private readonly Image myImage;

    public ToolWindowDescriptor(string id, string name, Image image)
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
  }
}
