/*
 * Shows a quick-search list of the files tracked by the solution's RecentFilesComponent and
 * reopens the one chosen. Execute drops the first tracked file when it is the document already
 * open in the editor. It hands the rest to GotoRecentFilesActionProvider, which labels each file
 * and, on choice, opens it and restores its saved state. NoElementsInList is the handler that
 * shows a no-recent-files tip.
 */
using System.IO;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using IDE;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker;
using Action = JetBrains.MelbeTra.Actions.Action;
using JetBrains.MelbeTra;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	/// <summary>
	/// Returns list of recently edited files
	/// </summary>
	public class GotoRecentFilesAction : Action
  {
    private class GotoRecentFilesActionProvider : IStandardActionPerformer
    {
			public static void NoElementsInList(MultipleUIContext context)
			{
				MultipleAlternativesUI.ShowSimpleTip(Resources.ResourcesMessages.GetActionNorecentfiles(), context);
			}

			private ISolution mySolution;
      private TrackedRecentFile[] myFiles;

      public GotoRecentFilesActionProvider(ISolution solution, TrackedRecentFile[] files)
      {
        mySolution = solution;
        myFiles = files;
      }

      public void Action(MultipleUIContext context, object element)
      {
        // Restore is applied to the Clone() result rather than to the list element itself.
        TrackedRecentFile recentFile = (TrackedRecentFile)((System.ICloneable)element).Clone();
        IProjectItem projectItem = mySolution.FindProjectItem(recentFile.Location);

        // A file no longer found in the solution is silently skipped.
        if (projectItem == null) return;

        IDocument doc = Shell.Instance.DocumentManager.GetDocument(projectItem);
        IEditor editor = Shell.Instance.EditorManager.OpenEditor(doc);
        // If no editor opens, nothing is restored.
        if (editor != null)
          recentFile.Restore(editor);
      }

      public string ActionCaption
      {
        get { return Resources.ResourcesMessages.GetActionGotoRecentfiles(); }
      }

      public IListItemDescriptor MakeDescriptor(object element)
      {
        TrackedRecentFile recentFile = (TrackedRecentFile)element;
        IProjectItem parentItem = mySolution.FindProjectItem(recentFile.Location);
        if (parentItem != null) parentItem = parentItem.GetParent();
        // The label is the file name plus the parent item's project path, or the directory when
        // the file is not in the solution: src\A\Foo.cs outside any project gives "Foo.cs" and "
        // (in src\A)".
        StringPair pair = new StringPair(System.IO.Path.GetFileName(recentFile.Location), " (in " + (parentItem == null ? System.IO.Path.GetDirectoryName(recentFile.Location) : parentItem.GetPresentableProjectPath()) + ")");
        NodeType nodeType = Shell.Instance.ModelIconsManager.GetFileNodeType(recentFile.Location);

        IListItemDescriptor descriptor = new StandardNameListItemDescriptor(pair, nodeType, false);
        return descriptor;
      }

      public System.Collections.ICollection Elements
      {
        get { return myFiles; }
      }
    }

    #region Overrides


    public override string Description
    {
      get {return Resources.ResourcesMessages.GetActionGotoRecentfiles();}
    }

    public override bool IsAvailable(IDataContext context)
    {
      ISolution solution = (ISolution) context.GetData("solution");
      
      return solution != null;
    }

    public override void Execute(IDataContext invocationContext)
    {
			JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed("RecentFiles");
      ISolution solution = (ISolution) invocationContext.GetData("solution");
      // The recent files come from a component registered on the solution itself.
      RecentFilesComponent files = (RecentFilesComponent) solution.GetComponent(typeof (RecentFilesComponent));
      TrackedRecentFile[] trackedFiles =  files.TrackedRecentFiles;
      // The editor may be absent, in which case no entry is removed.
      IEditor editor = (IEditor) invocationContext.GetData("editor");

      // Remove last edited file if it is the same file as currently edited
      if (trackedFiles.Length != 0 && editor != null)
      {
        // Only index 0 is compared, so with three tracked files whose first is the open document,
        // two are listed.
        IProjectItem item = editor.Document.ProjectItem;
        if (item != null && item.Location == trackedFiles[0].Location)
        {
          TrackedRecentFile[] temp = new TrackedRecentFile[trackedFiles.Length - 1];
          System.Array.Copy(trackedFiles, 1, temp, 0, trackedFiles.Length - 1);
          trackedFiles = temp;
        }
      }

			MultipleUIContext context = new MultipleUIContext(new GotoRecentFilesActionProvider(solution, trackedFiles));
      context.QuickSearchEnabled = true;
      context.ShowOneElementList = true;
      // The limit equals the list length, so every remaining file can be shown; it may be zero
      // after the removal above.
      context.MaximumItems = trackedFiles.Length;
      context.Position = RelativeToolTipPosition.MAIN_WINDOW_CENTER;
			context.Handler = new DefaultActionHandler(GotoRecentFilesActionProvider.NoElementsInList);
      MultipleAlternativesUI.ShowMultipleAlternatives(context);
    }

    #endregion
  }
}
