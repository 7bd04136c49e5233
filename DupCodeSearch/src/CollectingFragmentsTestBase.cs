/*
 * A test base that lists every possible contiguous statement run in every block of every file in
 * the test solution. A project visitor walks the solution's items, gets each item's PSI file and
 * runs one recursive element processor over it. On entering each block the processor adds all of
 * that block's fragments to a single list, which CollectFragments returns as an array once the
 * walk ends. Nested blocks are reached as well, because the processor always asks for interiors to
 * be processed.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
  public abstract class CollectingFragmentsTestBase : BaseTestWithSingleProject
  {
    protected CodeFragment[] CollectFragments()
    {
      MyProjectVisitor visitor = new MyProjectVisitor(Solution);
      Solution.Accept(visitor);
      return visitor.CollectedFragments;
    }

    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      private ISolution mySolution;
      private CollectAllFragmentsProcessor myProcessor = new CollectAllFragmentsProcessor();

      public MyProjectVisitor(ISolution solution)
      {
        this.mySolution = solution;
      }

      public CodeFragment[] CollectedFragments
      {
        get { return myProcessor.CollectedFragments; }
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        // The base call runs first, so children are visited before this item's own file is
        // processed.
        base.VisitProjectItem(projectItem);
        Psi.IFile file = Psi.PsiManager.PsiFile(projectItem);
        if (file != null)
        {
          file.ProcessDescendants(myProcessor);
        }
      }
    }

    /// <summary>
    /// One processor instance is shared by all files, so fragments from every file land in the same
    /// list.
    /// </summary>
    private class CollectAllFragmentsProcessor : Psi.IRecursiveElementProcessor
    {
      private ArrayList myCodeFragments = new ArrayList();

      public void ProcessBeforeInterior(Psi.IElement element)
      {
        if (element is Psi.IBlock)
        {
          CollectFragements((Psi.IBlock) element);
        }
      }

      public CodeFragment[] CollectedFragments
      {
        get { return (CodeFragment[]) myCodeFragments.ToArray(typeof (CodeFragment)); }
      }

      /// <summary>
      /// For n statements it makes n(n+1)/2 fragments, one for each start i and each length 1 to
      /// n-i; three statements give six, and an empty block gives none.
      /// </summary>
      private void CollectFragements(Psi.IBlock block)
      {
        Psi.IStatement[] statements = block.Statements;
        for (int i = 0; i < statements.Length; i++)
        {
          for (int j = 1; j <= statements.Length - i; j++)
          {
            CodeFragment fragment = new CodeFragment(statements, i, j);
            myCodeFragments.Add(fragment);
          }
        }
      }

      public bool InteriorShouldBeProcessed(Psi.IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessAfterInterior(Psi.IElement element)
      {
      }
    }
  }
}
