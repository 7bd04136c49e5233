/*
 * Times completion at every usage of one type. Run first finds all references to SmartElementNode,
 * outside the timed span, and keeps them in myFindResultConsumer. Then, in 100 passes over those
 * results, it opens a text control on each reference's document, places the caret at the reference
 * and runs completion without a reference context. The number of completions run is printed at the
 * end.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class CodeCompletionTest: BasePerformanceTest
  {
    /// <summary>
    /// Filled once by the search in Run, then read on each pass without being cleared.
    /// </summary>
    private FindResultConsumer myFindResultConsumer = new FindResultConsumer();

    protected override void Run(IProject testProject)
    {
      IFinder finder = PsiManager.GetInstance(testProject.GetSolution()).Finder;
      ITypeElement test = FindTypeElement("MelbeTra.FindResults.Views.Nodes.SmartElementNode", testProject);
      finder.FindReferences(test, test.GetAccessibilityDomain(), myFindResultConsumer, NullProgressIndicator.INSTANCE);
      // The clock starts after the search, so only the completion passes are measured.
      Ticks = Environment.TickCount;

      int attempts = 0;
      int NN = 100;
      for(int i = 0; i < NN; i++)
      {
        object[] results = myFindResultConsumer.GetResults();
        foreach(object result in results)
        {
          // Results that are not IReference are skipped and not counted.
          IReference reference = result as IReference;
          if (reference != null)
          {
            IElement psiElement = reference.GetElement();
            Logger.Assert(psiElement != null, "psiElement != null");
            IFile containingFile = psiElement.GetContainingFile();
            Logger.Assert(containingFile != null, "containingFile != null");
            IProjectFile projectItem = containingFile.ProjectItem;
            ISolution solution = projectItem.GetSolution();
            IDocument document = DocumentManager.GetInstance(solution).GetDocument(projectItem);
            ITextControl textControl = TextControlManager.Instance.CreateTextControl(document);
            // The caret goes to the start of the reference's text; the document is not edited.
            textControl.CaretModel.MoveTo(reference.GetTreeTextRange().StartOffset, TextControlScrollType.Ensure);
            CodeCompletionContext context = new CodeCompletionContext(solution, textControl, true, false);
            context.InitializeContextWithoutReference();
            var list = context.GetResult();
            foreach (var item in list)
            {
               int length = item.TypeInName.Length;
            }

            // attempts ends as 100 times the number of references; with 7 references it prints
            // 700.
            attempts++;
            textControl.Dispose();
          }
        }
      }

      Ticks = Environment.TickCount - Ticks;
      Console.Out.WriteLine("occurences = " + attempts);
    }
  }
}
