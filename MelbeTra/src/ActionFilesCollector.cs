/*
 * Gathers the project items an action should work on: the single selected item, else the selected
 * items, else the whole solution. A Context struct reads the solution and the selection from an
 * IDataContext, and GetProjectItems picks the scope from it. It walks that scope with a private
 * recursive visitor that keeps only items accepted by IsProjectItemSuits. Folders and other
 * non-file items are kept, files only when they are C#, and nothing from special projects.
 */
using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;

namespace MelbeTra
{
  /// <summary>
  /// Static-only helper: the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class ActionFilesCollector
  {
    private ActionFilesCollector ()
    {
    }

    private class ProjectItemCollector : RecursiveProjectVisitor
    {
      private ArrayList myPrjItems = new ArrayList();

      public IProjectItem[] ProjectItems
      {
        get { return (IProjectItem[]) myPrjItems.ToArray (typeof (IProjectItem)); }
      }

      /// <summary>
      /// Items that fail the test are skipped, but the base call still recurses into them, so C#
      /// files inside any visited folder are still collected.
      /// </summary>
      public override void VisitProjectItem (IProjectItem projectItem)
      {
        if (IsProjectItemSuits (projectItem))
        {
          myPrjItems.Add (projectItem);
        }

        base.VisitProjectItem (projectItem);
      }
    }

    public static bool IsProjectItemSuits (IProjectItem prjItem)
    {
      if (prjItem.GetProject ().IsSpecialProject)
      {
        return false;
      }

      // Only file items are tested by language; any other kind that is not in a special project
      // falls through and is accepted.
      if (prjItem.GetKind () == ProjectItemType.FILE)
      {
        IProjectFile prjFile = ((IProjectFile) prjItem);

        if (prjFile.LanguageType != LanguageType.CSHARP)
        {
          return false;
        }
      }

      return true;
    }

    public static IProjectItem[] GetProjectItems (Context context)
    {
      // Scope priority is a single item, then a non-empty array, then the whole solution; a null
      // or empty array both fall back to the solution.
      if (context.projectItem == null)
      {
        if (context.projectItems == null || context.projectItems.Length == 0)
        {
          ProjectItemCollector itemCollector =
            new ProjectItemCollector ();

          context.solution.Accept (itemCollector);
          return itemCollector.ProjectItems;
        }

        ArrayList array = new ArrayList ();

        // Results are concatenated without removing duplicates, so a folder selected together with
        // a file inside it yields that file twice.
        foreach (IProjectItem item in context.projectItems)
        {
          ProjectItemCollector collector = new ProjectItemCollector();
          item.Accept (collector);
          array.AddRange (collector.ProjectItems);
        }

        return (IProjectItem[]) array.ToArray (typeof (IProjectItem));
      }
      else
      {
        ProjectItemCollector collector = new ProjectItemCollector();
        context.projectItem.Accept (collector);
        return collector.ProjectItems;
      }
    }

    /// <summary>
    /// Content passed to PSI action.
    /// </summary>
    public struct Context
    {
      /// <summary>
      /// Ctor.
      /// </summary>
      public Context (IDataContext context)
      {
        solution = context.GetData ("solution") as ISolution;
        // Hard casts: a value of the wrong type under these keys throws, while a non-solution
        // value under "solution" just becomes null.
        projectItem = (IProjectItem) context.GetData ("projectItem");
        projectItems = (IProjectItem[]) context.GetData ("projectItems");
      }

      /// <summary>
      /// Solution.
      /// </summary>
      public ISolution solution;

      /// <summary>
      /// Selected project item (file or folder).
      /// </summary>
      public IProjectItem projectItem;

      /// <summary>
      /// Selected project items (files or folders).
      /// </summary>
      public IProjectItem[] projectItems;
    }
  }
}
