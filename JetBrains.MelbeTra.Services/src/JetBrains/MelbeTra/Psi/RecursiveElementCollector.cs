/*
 * Gathers every element that Accept approves while walking an element tree, and does not process
 * the interior of an accepted element.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi
{
  public abstract class RecursiveElementCollector: IRecursiveElementProcessor {
    private ArrayList myList;

    public RecursiveElementCollector() {
      myList = new ArrayList();
    }

    /// <summary>
    /// The root is tested on its own, then its descendants are walked.
    /// </summary>
    public void ProcessElement(IElement element) {
      ProcessBeforeInterior(element);
      element.ProcessDescendants(this);
    }

    /// <summary>
    /// Skipping the interior of accepted elements means matches nested inside a match are not
    /// collected.
    /// </summary>
    public bool InteriorShouldBeProcessed(IElement element) {
      return !Accept(element);
    }

    public bool ProcessingIsFinished {
      get {
        return false;
      }
    }

    public void ProcessBeforeInterior(IElement element) {
      if (Accept(element))
        myList.Add(element);
    }

    public void ProcessAfterInterior(IElement element) {
    }

    public ArrayList GetResults() {
      return myList;
    }

    protected abstract bool Accept(IElement element);
  }
}
