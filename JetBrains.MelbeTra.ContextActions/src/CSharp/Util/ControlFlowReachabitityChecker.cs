/*
 * Computes which control-flow elements can be reached from a given set of syntax elements. The
 * constructor picks every graph element whose source element is in the given array. From each of
 * these it floods forward along exit ribs, adding what it visits to one shared set. IsReachable
 * then only tests membership. The starting elements themselves count as reachable.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.ControlFlow2;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  public class ControlFlowReachabitityChecker
  {
    /// <summary>
    /// Shared by all starting points, so a later flood stops at elements an earlier one already
    /// marked.
    /// </summary>
    private HashSet myReachableElements = new HashSet();

    public ControlFlowReachabitityChecker(ICSharpControlFlowGraf graf, ICSharpElement[] elements)
    {
      HashSet interestingElements = new HashSet(elements);
      foreach (IControlFlowElement element in graf.AllElements)
      {
        ICSharpControlFlowElement cElement = element as ICSharpControlFlowElement;
        if (cElement != null && cElement.SourceElement != null && interestingElements.Contains(cElement.SourceElement))
          FillHash(cElement);
      }
    }

    private void FillHash(ICSharpControlFlowElement statement)
    {
      // Breadth-first, level by level: alive is the current frontier and newAlive the next one; an
      // element is expanded only the first time it is seen, which ends the loop on cyclic graphs.
      ArrayList alive = new ArrayList();
      alive.Add(statement);
      while (alive.Count != 0)
      {
        ArrayList newAlive = new ArrayList();
        foreach (ICSharpControlFlowElement c in alive)
        {
          if (!myReachableElements.Contains(c))
          {
            myReachableElements.Add(c);
            foreach (IControlFlowRib rawRib in c.Exits)
            {
              ICSharpControlFlowRib rib = rawRib as ICSharpControlFlowRib;
              if (rib != null)
              {
                // Ribs without a target add nothing to the next frontier.
                if (rib.Target != null)
                  newAlive.Add(rib.Target);
              }
            }
          }
        }
        alive = newAlive;
      }
    }

    public bool IsReachable(ICSharpControlFlowElement element)
    {
      // Elements that were never reached, or that are not in the graph, give false.
      return myReachableElements.Contains(element);
    }
  }
}
