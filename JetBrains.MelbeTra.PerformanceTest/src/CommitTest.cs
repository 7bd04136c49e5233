/*
 * Times PSI commits after small edits to a file named csharpparser.cs in the test project. Run
 * visits the project 40 times. On each visit the matching file gets 100 edits, each followed by a
 * timed commit. Its text is then restored and committed untimed, so every visit starts from the
 * same text.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class CommitTest: BasePerformanceTest
  {
    public CommitTest()
    {}

    protected override void Run(IProject testProject)
    {
      Ticks = 0;
      for (int i = 0; i < 40; i++)
      {
        testProject.Accept(new MyProjectVisitor(this));
      }
    }

    internal class MyProjectVisitor: RecursiveProjectVisitor
    {
      private CommitTest myOwner;

      public MyProjectVisitor(CommitTest owner)
      {
        myOwner = owner;
      }

      public override void VisitProjectFile(IProjectFile projectItem)
      {
        // The name is compared case-insensitively by lowering it.
        if (projectItem.Name.ToLower() == "csharpparser.cs")
        {
          IDocument document = DocumentManager.GetInstance(projectItem.GetSolution()).GetDocument(projectItem);
          PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
          // The PSI file is requested before any edit, so it exists before the first timed commit.
          psiManager.GetPsiFile(projectItem);
          string initialText = document.GetText();
          string[] m = new string[]
          {
            " ",
            "{",
            " }",
            ".",
            ":",
            "(",
            ")",
            "***",
            "abc",
            "->"
          };
          for (int i = 0; i < 10; i++)
          {
            for (int j = 0; j < 10; j++)
            {
              // Each of the 10 strings goes in at offsets 1000 to 1900 in steps of 100; for i = 3
              // and j = 2 the string " }" goes in at 1300. Earlier inserts shift the text, and the
              // file must be long enough to hold these offsets.
              document.InsertText(1000 + 100*i, m[j]);
              int ticks;
              ticks = Environment.TickCount;
              psiManager.Commit(projectItem);
              myOwner.Ticks += Environment.TickCount - ticks;
            }
          }

          // Replacing the whole range with the saved text undoes all 100 inserts at once.
          document.ReplaceText(new TextRange(0, document.GetTextLength()), initialText);
          psiManager.Commit(projectItem);
        }
      }
    }
  }
}
