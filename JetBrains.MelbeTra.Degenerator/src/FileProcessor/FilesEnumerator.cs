/*
 * Walks a solution's projects and hands every C# file that passes the filter (a null filter passes
 * all) to the shared FileProcessor, which records each file's changes under a read lock. Only
 * after the whole walk is the solution closed and AppendChanges called, since closing releases the
 * files before the originals are replaced.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.FileProcessor
{
  public class FilesEnumerator
  {
    public delegate Boolean Filter(IProjectFile file);

    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      private readonly Filter myFilter;
      private PsiManager myManager;

      public MyProjectVisitor(ISolution solution, Filter filter)
      {
        myFilter = filter;
        myManager = PsiManager.GetInstance(solution);
      }

      public override void VisitProjectFile(IProjectFile projectFile)
      {
        // The base call comes first, so the base visitor's own handling of the file runs before
        // the processing below.
        base.VisitProjectFile(projectFile);
        if (projectFile.LanguageType == LanguageType.CSHARP)
        {
          if (myFilter == null || myFilter(projectFile))
          {
            Console.Out.Write("Processing file '{0}'", projectFile.Name);
            IFile file = myManager.GetPsiFile(projectFile);
            // Any file that passes the filter is expected to have a PSI tree; the cast below
            // assumes it is a C# file, which the language check above supports.
            Logger.Assert(file != null, "PsiFile is null");
            FileProcessor.INSTANCE.ProcessFile((ICSharpFile) file, myManager);
            Console.Out.Write("    Finished\n");
          }
        }
      }
    }

    public void ProcessSolution(ISolution solution, Filter filter)
    {
      var visitor = new MyProjectVisitor(solution, filter);
      using (ReadLockCookie.Create())
      {
        solution.Accept(visitor);
      }

      // Must precede AppendChanges, which deletes and moves the source files.
      SolutionManager.Instance.CloseSolution(solution);
      DateTime start = DateTime.Now;

      FileProcessor.INSTANCE.AppendChanges();

      // The measured span covers only AppendChanges, reported in minutes.
      DateTime end = DateTime.Now;
      Console.Out.WriteLine("Time to process files: {0}", (end - start).TotalMinutes);
    }
  }
}
