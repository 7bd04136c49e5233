/*
 * Tree node for a file or directory on disk that the project model does not contain. Whether the
 * path is a directory is rechecked against the file system on every access. Each read of Children
 * lists the disk again, subdirectories first and then files, each wrapped in a new node. Nodes are
 * equal when their paths are equal, so regenerated children match earlier ones. The icon is the
 * file's icon drawn in disabled style and cached per node.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class NonProjectItemNodeData : TreeNodeData
  {
    /// <summary>
    /// Tells the file-system comparer which children are folders; any object that is not this node
    /// type counts as a file.
    /// </summary>
    internal class NonProjectItemComparer : FileSystemDataComparer
    {
      public override bool IsFolder(object obj) 
      {
        NonProjectItemNodeData data = obj as NonProjectItemNodeData;

        return data != null && data.IsDirectory;
      }
    }

    FileSystemPath myPath;
    public FileSystemPath Path { get { return myPath; } }

    private static NonProjectItemComparer Comparer = new NonProjectItemComparer();

    /// <summary>
    /// Reads the disk each time; a path that is a file or no longer exists yields false.
    /// </summary>
    public bool IsDirectory { get { return System.IO.Directory.Exists(myPath.FullPath); } }

    public NonProjectItemNodeData(TreeNodeData parent, FileSystemPath path)
      : base(parent)
    {
      myPath = path;
    }

    public override string Name 
    { 
      get { return myPath.Name; } 
    }

    public override ICollection Children
    {
      get
      {
        // Files and missing paths get an empty collection instead of a listing.
        if (! IsDirectory)
          return new ICollection[0];
        
        ArrayList children = new ArrayList();
        foreach (string dir in System.IO.Directory.GetDirectories(myPath.FullPath))
          children.Add(new NonProjectItemNodeData(this, new FileSystemPath(dir)));

        foreach (string file in System.IO.Directory.GetFiles(myPath.FullPath))
          children.Add(new NonProjectItemNodeData(this, new FileSystemPath(file)));
        return children;
      }
    }

    public override bool CanHaveChildren
    {
      get { return IsDirectory; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }

    public override bool Equals(object obj)
    {
      if (!(obj is NonProjectItemNodeData))
        return false;
      return myPath.Equals(((NonProjectItemNodeData) obj).myPath);
    }

    public override int GetHashCode()
    {
      return myPath.GetHashCode();
    }

    public override IComparer ChildrenComparer { get { return Comparer; } }

    Image myCachedImage = null;
    public override Image Image
    {
      get 
      {
        // The disabled image is drawn only on first request, so later changes to the file's icon
        // are not picked up by this node.
        if (myCachedImage == null) {
          Image orig = ModelIconsManager.Instance.GetFileImage(myPath.FullPath);
          myCachedImage = new Bitmap(orig.Width, orig.Height);
          using (Graphics g = Graphics.FromImage(myCachedImage))
            ControlPaint.DrawImageDisabled(g, orig, 0, 0, SystemColors.Window); 
        }
        return myCachedImage;
      }
    }
  }
}
