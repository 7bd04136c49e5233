/*
 * Helpers for project-model paths and tree walks. One path form uses "/" as the separator; a
 * display form uses "\" and wraps project names in angle brackets. Both forms are built by
 * climbing GetParent from an item up to the root. Other helpers test ancestry, find a common
 * parent of two elements, count physical files with a recursive visitor, and search an item's
 * subtree for a location on disk.
 */
#region uses

using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

#endregion

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class ProjectUtil
  {
    private ProjectUtil()
    {
    }

    #region Public member declarations

    public const string PROJECT_PATH_SEPARATOR = "/";

    public static string[] ProjectPathAsArray(string projPath)
    {
      return StringUtil.Split(projPath, "/", false);
    }

    public static string ProjectPathAsString(string[] projPath)
    {
      // Example: {"A","B"} gives "/A/B", and an empty array gives "/".
      return "/" + String.Join("/", projPath);
    }

    public static string GetProjectPathAsString(IProjectItem projectItem)
    {
      ArrayList list = new ArrayList();
      for (IProjectItem element = projectItem;
        element != null;
        element = element.GetParent())
      {
        // Names are collected leaf-first and inserted at the front, so the result reads root to
        // leaf. Example: project P, folder D and file F give "<P>\D\F" when P has no parent.
        string name = element is IProject ? "<" + element.Name + ">" : element.Name;
        list.Insert(0, name);
      }

      string[] array = (string[]) list.ToArray(typeof (string));
      return String.Join(@"\", array);
    }

    public static string[] GetProjectPath(IProjectItem projItem)
    {
      string projectItemPath = "";

      for (
        IProjectItem element = projItem; 
        element != null;
        element = element.GetParent()
        )
      {
        // Each name is prepended with a trailing slash, so P, D and F build "P/D/F/" before the
        // leading "/" is added and the whole is split.
        projectItemPath = element.Name + "/" + projectItemPath;
      }

      return StringUtil.Split("/" + projectItemPath, "/", false);
    }

    public static bool IsParentOf(IProjectModelElement parent, IProjectModelElement child)
    {
      if (parent == null) return false;

      // An assembly reference is matched only against itself, its project and its solution, with
      // no walk up the parents. Other children are climbed as project items until parent is found,
      // so an element counts as its own parent. A child that is neither kind gives false.
      IAssemblyReference r = child as IAssemblyReference;
      if (r != null)
      {
        return parent.Equals(r) || parent.Equals(r.GetProject()) || parent.Equals(r.GetSolution());
      }

      IProjectItem projectItem = child as IProjectItem;
      while (projectItem != null && !projectItem.Equals(parent)) projectItem = projectItem.GetParent();
      return (projectItem != null);
    }

    public static IProjectModelElement FindCommonParent(IProjectModelElement firstElement,
      IProjectModelElement secondElement)
    {
      // Identical elements return themselves, and a solution given first is returned as the parent
      // of anything. Two project elements give their shared project, or else the first one's
      // solution. Example: two files in project P give P, while files in projects P and Q give P's
      // solution. Other cases retry with the arguments swapped.
      if (firstElement == secondElement) return firstElement;
      if (firstElement is ISolution) return firstElement;

      if (firstElement is IProjectElement)
      {
        IProject fp = ((IProjectElement) firstElement).GetProject();

        if (secondElement is IProjectElement)
        {
          IProject sp = ((IProjectElement) secondElement).GetProject();

          if (fp == sp) return fp;

          return fp.GetSolution();
        }
        else
          return FindCommonParent(secondElement, firstElement);
      }
      return FindCommonParent(secondElement, firstElement);
    }

    public static int GetFileCount(IProjectModelElement projectItem)
    {
      // The count is read only after Accept has finished walking the subtree.
      OurFileCountingVisitor visitor = new OurFileCountingVisitor();
      projectItem.Accept(visitor);
      return visitor.FileCount;
    }

    /// <summary>
    /// IProject.GetModuleReferences of each project: its assembly references, then its project references.
    /// </summary>
    public static ICollection GetModuleReferences(IProject project)
    {
      // A new list is built on each call, so callers can change it without touching the project.
      ArrayList references = new ArrayList(project.GetAssemblyReferences());
      references.AddRange(project.GetProjectReferences());
      return references;
    }

    /// <summary>
    /// IProject.FindProjectItemByLocation of each project: the item, or one below it, at the path on disk.
    /// </summary>
    public static IProjectItem FindProjectItemByLocation(IProjectItem item, FileSystemPath location)
    {
      // Searches depth-first and checks the item itself before its sub-items. The first match in
      // sub-item order wins, and null means nothing matched. Matching uses FileSystemPath
      // equality, not raw string comparison.
      if (new FileSystemPath(item.Location) == location)
        return item;
      foreach (IProjectItem subItem in item.GetSubItems())
      {
        IProjectItem found = FindProjectItemByLocation(subItem, location);
        if (found != null)
          return found;
      }
      return null;
    }

    #endregion

    private class OurFileCountingVisitor : RecursiveProjectVisitor
    {
      public int FileCount
      {
        get { return myFileCount; }
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        base.VisitProjectItem(projectItem);
        // Only PHYSICAL_FILE items add to the count. Other kinds still go through the base visit,
        // but are not counted.
        if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE)
          myFileCount++;
      }

      private int myFileCount;
    }
  }
}
