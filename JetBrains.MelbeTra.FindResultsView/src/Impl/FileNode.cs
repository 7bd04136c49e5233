/*
 * Represents one source file as a grouping node in the find-results tree, identified only by its
 * path string. Equality and hash code both come from the path, so two nodes for the same path
 * count as the same node. The displayed text is either the whole path or just the part after the
 * last directory separator, and every file gets the same generic file icon.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  internal class FileNode : GroupingNodeBase
  {
    private readonly bool myShowFullPath;
    private string myFile;

    public string File
    {
      get { return myFile; }
    }

    public FileNode(string file, bool showFullPath)
    {
      Logger.Assert(file != null, "file != null");
      Logger.Assert(file.Length > 0, "file.Length > 0");

      myFile = file;
      myShowFullPath = showFullPath;
    }

    public override string ToString()
    {
      return string.Format("File: {0}", myFile);
    }

    public override bool Equals(object obj)
    {
      FileNode node = obj as FileNode;
      return node != null && myFile.Equals(node.File);
    }

    public override int GetHashCode()
    {
      return myFile.GetHashCode();       
    }

    public override RichText Text
    {
      get
      {
        string text;
        if (!myShowFullPath)
        {
          // LastIndexOfAny returns -1 when the path has no separator, so adding 1 gives 0 and the
          // whole string is kept; for example "src/a.cs" shows as "a.cs".
          text = File.Substring(File.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) + 1);
        }
        else
          text = File;
        return new RichText(text, RICH_TEXT_PARAMETERS);
      }
    }

    public override Image Icon
    {
      get
      {
        return ModelIconsManager.Instance.GetImage(NodeType.UnknownFile);
      }
    }
  }
}
