/*
 * Measures completion time at many points in a solution. For each file that has a PSI tree, a
 * short edit is inserted, the caret is placed inside it, completion is run and timed, and the edit
 * is removed. FileVisitor carries a counter from file to file, so each file gets a different
 * offset and letter, and it sums the timed spans. Run reads that sum only after the whole solution
 * has been visited.
 */
using System;
using System.Collections.Generic;

using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
using JetBrains.MelbeTra.CodeInsight.Services.Lookup;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class AutopopupCodeCompletionTest: BasePerformanceTest
  {
    protected override void Run(IProject testProject)
    {
      FileVisitor visitor = new FileVisitor();
      Solution.Accept(visitor);
      Ticks = visitor.Ticks;
    }

    internal class FileVisitor: RecursiveProjectVisitor
    {
      private int myCounter;
      private int myTicks;

      public int Ticks
      {
        get
        {
          return myTicks;
        }
      }

      public override void VisitProjectFile(IProjectFile projectItem)
      {
        ISolution solution = projectItem.GetSolution();
        IFile file = PsiManager.GetInstance(solution).GetPsiFile(projectItem);
        if (file != null)
        {
          IDocument document = DocumentManager.GetInstance(solution).GetDocument(projectItem);
          ITextControl textControl = TextControlManager.Instance.CreateTextControl(document);
          // The offset cycles through the text and needs a non-empty document, since it divides by
          // the length; with counter 27 and a 10-character document, the offset is 7 and the
          // letter is 'b'.
          int offset = myCounter%document.GetTextLength();
          char insertelement = (char)('a' + myCounter%26);
          document.InsertText(offset, " " + insertelement + " ");
          // Offset + 2 is just after the inserted letter, between it and the trailing space.
          textControl.CaretModel.MoveTo(offset + 2, TextControlScrollType.Ensure);
          myCounter++;
          // Committing before the clock starts keeps the PSI update for the edit out of the
          // measurement.
          PsiManager.GetInstance(solution).CommitAllDocuments();
          int start = Environment.TickCount;
          CodeCompletionContext context = new CodeCompletionContext(solution, textControl, false, true);
          context.InitializeContextWithReference();
          IList<ILookupItem> result = context.GetResult();
          // Reading each item's TypeInName happens inside the timed span, so producing that text
          // is counted.
          foreach (ILookupItem item in result)
          {
            int length = item.TypeInName.Length;
          }
          start = Environment.TickCount - start;
          myTicks += start;
          // Removes exactly the three inserted characters, restoring the file before the next one
          // is visited.
          document.DeleteText(new TextRange(offset, offset + 3));
          textControl.Dispose();
        }
      }
    }
  }
}
