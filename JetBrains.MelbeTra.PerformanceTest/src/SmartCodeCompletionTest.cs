/*
 * Times smart code completion at every argument in one file named CodeCompletionHandler.cs. The
 * file's PSI tree is walked with a recursive processor over a text control made for its document.
 * At each argument the caret is moved there, a completion context is built, its items are
 * collected and the most preferred item is chosen. Only that span is added to Ticks, so moving the
 * caret and walking the tree are not counted.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
  using System;
  using System.Collections.Generic;

  using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
  using JetBrains.MelbeTra.CodeInsight.Services.Lookup;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.CSharp;
  using JetBrains.MelbeTra.TestFramework;
  using JetBrains.MelbeTra.TextControl;
  using JetBrains.MelbeTra.Util;

	public class SmartCodeCompletionTest : BasePerformanceTest {

    /// <summary>
    /// Visits every element, and acts only on IArgument nodes; Ticks and Visits hold totals across
    /// the whole walk.
    /// </summary>
    class ArgumentVisitor : IRecursiveElementProcessor
    {
      ITextControl myTextControl;
      int myVisits;
      int myTicks;

      public int Visits {
        get { return myVisits; }
      }

      public int Ticks {
        get { return myTicks; }
      }

      public ArgumentVisitor(ITextControl textControl)
      {
        myTextControl = textControl;
      }

      public void ProcessBeforeInterior(IElement element)
      {
        IArgument argument = element as IArgument;

        if (argument != null)
        {
          int offset = (argument).ToTreeNode().GetTreeTextRange().StartOffset;

          // The caret must be at the argument's start before the context is built, because the
          // context is made from the text control.
          myTextControl.CaretModel.MoveTo(offset, TextControlScrollType.Center);

          // Starts after the caret move, so scrolling is outside the measured time.
          int startTime = Environment.TickCount;
          IFile containingFile = element.GetContainingFile();
          Logger.Assert(containingFile != null, "containingFile != null");

          IProjectFile projectItem = containingFile.ProjectItem;
          Logger.Assert(projectItem != null, "projectItem != null");

          SmartCodeCompletionContext context = new SmartCodeCompletionContext(projectItem.GetSolution(), myTextControl, true);
          context.InitializeContextWithoutReference();
          IList<ILookupItem> result = context.GetResult();

          PreferenceManager preferenceManager = new PreferenceManager(result, context.GetDefaultPreferencePolicy());

          // The chosen item is not kept; the call is there only to time the preference step.
          preferenceManager.GetMostPreferredItem(result);

          myTicks += Environment.TickCount - startTime;
          myVisits++;
        }
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get
        {
          // Always false, and every interior is processed, so the walk covers the whole file.
          return false;
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }

		protected override void Run(IProject testProject) {
      IProjectFile projectFile = (IProjectFile)FindItemByName(testProject, @"CodeCompletionHandler.cs");

      // If the file is not found, nothing runs and Ticks keeps its earlier value.
      if (projectFile != null)
      {
        IFile psiFile = PsiManager.GetInstance(testProject.GetSolution()).GetPsiFile(projectFile);

        IDocument document = DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);

        ITextControl textControl = TextControlManager.Instance.CreateTextControl(document);

        if (psiFile != null)
        {
          ArgumentVisitor visitor = new ArgumentVisitor(textControl);

          psiFile.ProcessDescendants(visitor);

          Ticks = visitor.Ticks;

          Console.WriteLine(@"Visited: {0} times", visitor.Visits);
        }

        // Disposed even when the PSI file is null, because the text control is created before that
        // check.
        textControl.Dispose();
      }
		}


	}
}
