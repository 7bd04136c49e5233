/*
 * Grouping node for one directory path. It shows the path as its text, with the directory icon.
 * Two nodes are equal when their path strings are equal, and the hash is taken from the same
 * string.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  class DirectoryNode : GroupingNodeBase
  {
    private string myDirectory;

    public string Directory
    {
      get { return myDirectory; }
    }

    public DirectoryNode(string directory)
    {
      Logger.Assert(directory != null, "directory != null");
      myDirectory = directory;
    }

    public override string ToString()
    {
      return String.Format("Directory: {0}", Directory);
    }

    public override bool Equals(object obj)
    {
      DirectoryNode directoryNode = obj as DirectoryNode;
      return directoryNode != null && myDirectory.Equals(directoryNode.Directory);
    }

    public override int GetHashCode()
    {
      return myDirectory.GetHashCode();
    }

    public override RichText Text
    {
      get
      {
        return new RichText(Directory, RICH_TEXT_PARAMETERS);
      }
    }

    public override Image Icon
    {
      get
      {
        return ModelIconsManager.Instance.GetImage(NodeType.Directory);
      }
    }
  }
}
