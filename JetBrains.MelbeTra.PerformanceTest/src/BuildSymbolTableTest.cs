/*
 * Times symbol-table lookups for completable references in one file of the test project. Run looks
 * up the item named CodeCompletionHandler.cs and, if it is found, sends a project visitor into it.
 * The visitor gets each file's PSI tree and walks every element with ArgumentVisitor, which asks
 * each completable reference for its completion symbol table and its names. Ticks covers the whole
 * walk, including getting the PSI file, while ArgumentVisitor keeps its own total of the
 * symbol-table calls alone.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class BuildSymbolTableTest: BasePerformanceTest
  {
    protected override void Run(IProject testProject)
    {
      IProjectItem item = FindItemByName(testProject, "CodeCompletionHandler.cs");
      // When the file is missing, Ticks is left as it was.
      if (item != null)
      {
        Ticks = Environment.TickCount;
        ArgumentVisitor visitor = new ArgumentVisitor();
        SymbolTableProjectItemProcessor processor = new SymbolTableProjectItemProcessor(visitor);
        item.Accept(processor);
        Ticks = Environment.TickCount - Ticks;
      }
    }

    private class SymbolTableProjectItemProcessor: RecursiveProjectVisitor
    {
      private IRecursiveElementProcessor myElementProcessor;

      public SymbolTableProjectItemProcessor(IRecursiveElementProcessor elementProcessor)
      {
        myElementProcessor = elementProcessor;
      }

      /// <summary>
      /// Processes the descendants of a file that has a PSI tree, then falls back to the base
      /// visit.
      /// </summary>
      public override void VisitProjectFile(IProjectFile projectItem)
      {
        IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
        if (file != null)
        {
          file.ProcessDescendants(myElementProcessor);
        }

        base.VisitProjectFile(projectItem);
      }
    }

    private class ArgumentVisitor : IRecursiveElementProcessor
    {
      private int myVisits;
      private int myTicks;

      public int Visits
      {
        get
        {
          return myVisits;
        }
      }

      public int Ticks
      {
        get
        {
          return myTicks;
        }
      }

      /// <summary>
      /// Only references that are ICompleteableReference are timed; other references on the element
      /// are passed over.
      /// </summary>
      public void ProcessBeforeInterior(IElement element)
      {
        IReference[] references = element.GetReferences();
        foreach(IReference reference in references)
        {
          if (reference is ICompleteableReference)
          {
            ICompleteableReference reference1 = reference as ICompleteableReference;
            if (reference1 != null)
            {
              int ourTime = Environment.TickCount;
              ISymbolTable table = reference1.GetCompletionSymbolTable();
              // The call to Names sits inside the timed span together with building the table.
              table.Names("");
              myTicks += Environment.TickCount - ourTime;
            }
          }
        }
      }

      /// <summary>
      /// Returning true enters every element's children, and ProcessingIsFinished returning false
      /// never ends the walk early.
      /// </summary>
      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get
        {
          return false;
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
