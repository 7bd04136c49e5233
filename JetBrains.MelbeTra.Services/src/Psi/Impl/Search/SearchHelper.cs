/*
 * Walks PSI trees and hands each node that passes a predicate to a find-result consumer. The base
 * SearchHelper answers false for every input; ElementSearchHelper overrides the tree-node and
 * project-item entry points, turning a project item into its PSI file first, while library files
 * keep the base behaviour.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal abstract class SearchHelper
  {
    /// <summary>
    /// Each default does nothing and returns false, so a subclass handles only the inputs it
    /// overrides.
    /// </summary>
    public virtual bool ProcessProjectItem(IProjectItem projectItem)
    {
      return false;
    }

    public virtual bool ProcessElement(ITreeNode sourceElement)
    {
      return false;
    }

    public virtual bool ProcessLibraryFile(ILibraryFile libraryFile)
    {
      return false;
    }
  }

  internal class ElementSearchHelper : SearchHelper
  {
    private IFindResultConsumer myConsumer;
    private SourceElementPredicate myPredicate;

    public ElementSearchHelper(IFindResultConsumer consumer, SourceElementPredicate predicate)
    {
      myConsumer = consumer;
      myPredicate = predicate;
    }

    public override bool ProcessElement(ITreeNode sourceElement)
    {
      return VisitElement(sourceElement);
    }

    public override bool ProcessProjectItem(IProjectItem projectItem)
    {
      IFile file = PsiManager.PsiFile(projectItem);
      // Items with no PSI file give false without the predicate ever being called.
      return file != null && VisitElement(file.ToTreeNode());
    }

    /// <summary>
    /// Depth-first walk. When the consumer accepts a matching node by returning true, that node's
    /// children are not visited. A true result from any child stops the walk and is returned.
    /// </summary>
    private bool VisitElement(ITreeNode sourceElement)
    {
      bool processAllChildren = false;
      // A node that fails the predicate, or that the consumer rejects, still has its children
      // walked.
      if (myPredicate(sourceElement))
      {
        processAllChildren = myConsumer.AddOccurrence(sourceElement);
      }

      if (!processAllChildren)
      {
        ITreeNode child = sourceElement.FirstChild;
        while (child != null)
        {
          if (VisitElement(child))
            return true;
          child = child.NextSibling;
        }
      }

      return processAllChildren;
    }
  }
}
