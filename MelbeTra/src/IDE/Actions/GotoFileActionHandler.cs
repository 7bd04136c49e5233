using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace IDE.Actions
{
  /// <summary>
  /// The files of the open solution for Go to File: found by their name, shown with the icon of
  /// their kind, opened in an editor. Without "all files" only C# files are offered.
  /// </summary>
  public class GotoFileActionHandler
  {
    private const string CSHARP_EXTENSION = ".cs";

    /// <summary>
    /// Pairs of file name and full path, for at most limit files whose name matches.
    /// </summary>
    public IList GetFiles(Regex regex, int limit, bool allFiles)
    {
      ArrayList files = new ArrayList();
      ISolution solution = Shell.Instance.ProjectManager.GetCurrentSolution();
      if (solution == null)
        return files;
      solution.Accept(new FileCollector(files, regex, limit, allFiles));
      return files;
    }

    public NodeType GetNodeType(StringPair file)
    {
      string extension = Path.GetExtension(file.First).ToLower();
      switch (extension)
      {
        case CSHARP_EXTENSION:
          return NodeType.CSharpFile;
        case ".aspx":
        case ".ascx":
        case ".asax":
          return NodeType.AspNetFile;
        case ".xml":
        case ".config":
        case ".xsd":
          return NodeType.XmlFile;
        default:
          return NodeType.UnknownFile;
      }
    }

    public void GotoFile(string location)
    {
      Shell.Instance.EditorManager.OpenEditor(location);
    }

    private class FileCollector : RecursiveProjectVisitor
    {
      private ArrayList myFiles;
      private Regex myRegex;
      private int myLimit;
      private bool myAllFiles;

      public FileCollector(ArrayList files, Regex regex, int limit, bool allFiles)
      {
        myFiles = files;
        myRegex = regex;
        myLimit = limit;
        myAllFiles = allFiles;
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        if (myFiles.Count >= myLimit)
          return;
        if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE && myRegex.IsMatch(projectItem.Name)
          && (myAllFiles || string.Compare(Path.GetExtension(projectItem.Name), CSHARP_EXTENSION, true) == 0))
          myFiles.Add(new StringPair(projectItem.Name, projectItem.Location));
        base.VisitProjectItem(projectItem);
      }
    }
  }
}
