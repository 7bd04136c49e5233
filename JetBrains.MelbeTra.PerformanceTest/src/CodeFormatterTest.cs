/*
 * Times code formatting over a whole project: ProjectParser visits each project file that has a
 * PSI tree, prints its name, formats a copy of that tree and adds the time of the format call to
 * the test's Ticks.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class CodeFormatterTest: BasePerformanceTest
  {
    public CodeFormatterTest()
    {}

    protected override void Run(IProject testProject)
    {
      Ticks = 0;
      testProject.Accept(new ProjectParser(this));
    }

    internal class ProjectParser: RecursiveProjectVisitor
    {
      private CodeFormatterTest myOwner;
      
      public ProjectParser(CodeFormatterTest owner)
      {
        myOwner = owner;
      }

      public override void VisitProjectFile(IProjectFile projectItem)
      {
        PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
        IFile file = psiManager.GetPsiFile(projectItem);
        if (file == null)
        {
          return;
        }

        Console.Out.WriteLine(projectItem.Name);
        // Formatting works on this copy, not on file itself.
        IFile copy = (IFile)file.Copy();
        int ourTicks = 0;
        // Only FormatFile is timed; copying the file and disposing the cookie fall outside the
        // measured span.
        using (new TemporaryChangeCookie(psiManager))
        {
          ourTicks = Environment.TickCount;
          CodeFormatter.FormatFile((IFileNode) copy.ToTreeNode(), -1, CodeFormatter.GENERATOR_PROFILE);
          ourTicks = Environment.TickCount - ourTicks;
        }

        myOwner.Ticks += ourTicks;
      }
    }
  }
}
