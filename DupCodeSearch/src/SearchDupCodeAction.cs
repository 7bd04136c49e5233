/*
 * A menu action that searches the current solution for duplicated code and writes a report to a
 * fixed log file. Execute runs MyWorker.Run inside a progress window. Under a read lock, Run first
 * counts the included PSI files so the scanning half of the progress can be sized. It then scans
 * each included file with a searcher of minimum complexity 5, fetches the groups in the second
 * half, and writes each group's file locations and line ranges. Both visitors skip items named
 * "gen" and files ending in form.cs or dialog.cs, and cancellation surfaces as
 * ProcessCancelledException from the scan visitor or from FetchResults.
 */
using System.IO;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using Action = JetBrains.MelbeTra.Actions.Action;
using Psi = JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
  public class SearchDupCodeAction : Action
  {
    public override string Description
    {
      get { return "..."; }
    }

    public override bool IsAvailable(IDataContext context)
    {
      // Enabled only when the context supplies a solution.
      return context.GetData("solution") != null;
    }

    public override void Execute(IDataContext context)
    {
      ISolution solution = (ISolution) context.GetData("solution");
      bool success;
      using (ProgressWindow d2tDialog = new ProgressWindow(true))
      {
        d2tDialog.ExecuteTask(
          new TaskWithProgress(new MyWorker(solution).Run), "Searching duplicated code", out success);
      }
    }

    private class MyWorker
    {
      private ISolution mySolution;

      public MyWorker(ISolution solution)
      {
        this.mySolution = solution;
      }

      public object Run(IProgressIndicator pi)
      {
        // The read lock covers scanning, fetching and report writing, all of which read PSI.
        using (ReadLockCookie.Create())
        {
          DupCodeSearcher searcher = new DupCodeSearcher(5);
          pi.CurrentItemText = "Scanning files";

          CountFilesProjectVisitor countVisitor = new CountFilesProjectVisitor(mySolution);
          mySolution.Accept(countVisitor);
          int fileCount = countVisitor.Counter;
          // Two units of progress, one for each SubProgressIndicator below.
          pi.Start(2);

          using (SubProgressIndicator subProgress = new SubProgressIndicator(pi, 1))
          {
            // Sized by the earlier count, so each Advance(1) in MyProjectVisitor stands for one
            // scanned file.
            subProgress.Start(fileCount);
            mySolution.Accept(new MyProjectVisitor(mySolution, searcher, subProgress));
          }

          CodeFragment[][] results;
          using (SubProgressIndicator subProgress = new SubProgressIndicator(pi, 1))
          {
            results = searcher.FetchResults(subProgress);
          }

          using (StreamWriter writer = new StreamWriter(@"c:\TEMP\DupCode.log"))
          {
            writer.WriteLine("found " + results.Length + " duplicate groups");
            for (int i = 0; i < results.Length; i++)
            {
              CodeFragment[] group = results[i];
              writer.WriteLine("group #" + (i + 1));
              for (int j = 0; j < group.Length; j++)
              {
                CodeFragment fragment = group[j];
                writer.Write("    ");
                writer.Write(fragment.StatementAt(0).GetContainingFile().ProjectItem.Location);
                writer.Write(" lines ");
                writer.Write(fragment.CalcStartLineNumber());
                writer.Write("-");
                writer.Write(fragment.CalcEndLineNumber());
                writer.WriteLine();
              }
              writer.WriteLine();
            }
          }
        }
        return null;
      }
    }

    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      private ISolution mySolution;
      private DupCodeSearcher mySearcher;
      private IProgressIndicator myProgress;

      public MyProjectVisitor(ISolution solution, DupCodeSearcher searcher, IProgressIndicator pi)
      {
        this.mySolution = solution;
        this.mySearcher = searcher;
        myProgress = pi;
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        // Excluded items return before the base call, so they are not passed to it either.
        if (!IsIncludeProjectItem(projectItem))
        {
          return;
        }

        base.VisitProjectItem(projectItem);

        // Cancellation is checked once per included item, after the base visit.
        if (myProgress.IsCanceled)
        {
          throw new ProcessCancelledException();
        }
        Psi.IFile file = Psi.PsiManager.PsiFile(projectItem);
        if (file != null)
        {
          myProgress.CurrentItemText = "Scanning file " + projectItem.Location + "...";
          mySearcher.ScanFile(file);
          myProgress.Advance(1);
        }
      }
    }

    private class CountFilesProjectVisitor : RecursiveProjectVisitor
    {
      private ISolution mySolution;
      private int myCounter = 0;

      public CountFilesProjectVisitor(ISolution solution)
      {
        this.mySolution = solution;
      }

      public int Counter
      {
        get { return myCounter; }
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        if (!IsIncludeProjectItem(projectItem))
        {
          return;
        }

        base.VisitProjectItem(projectItem);
        Psi.IFile file = Psi.PsiManager.GetInstance(mySolution).GetPsiFile(projectItem);
        if (file != null)
        {
          myCounter++;
        }
      }
    }

    /// <summary>
    /// The name is lowercased first, so "Gen" and "MainForm.cs" are excluded, while "generator.cs"
    /// is kept because "gen" must match the whole name.
    /// </summary>
    private static bool IsIncludeProjectItem(IProjectItem projectItem)
    {
      string name = projectItem.Name.ToLower();

      if (name == "gen")
      {
        return false;
      }

      if (name.EndsWith("form.cs") || name.EndsWith("dialog.cs"))
      {
        return false;
      }
      return true;
    }
  }
}
