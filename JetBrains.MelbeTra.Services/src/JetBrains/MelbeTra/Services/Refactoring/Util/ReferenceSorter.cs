/*
 * Reorders references so that a reference inside an assignment's source comes before the reference
 * assigned to. The constructor maps every element on each reference's path up to the root to the
 * references found under it. IsAssignedFrom uses that map to test whether one reference is the
 * destination of an assignment whose source contains the other. Sort rearranges the given list in
 * place.
 */
#region Using directives

using System.Collections;

using JetBrains.MelbeTra.Psi;

#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  public class ReferenceSorter
  {
    public ReferenceSorter(ArrayList references)
    {
      myList = references;
      foreach (IReference reference in references)
      {
        ITreeNode treeNode = reference.GetElement().ToTreeNode();
        while (treeNode != null)
        {
          ArrayList list = myReferences[treeNode.ToElement()] as ArrayList;
          if(list == null)
          {
            list = new ArrayList();
            myReferences[treeNode.ToElement()] = list;
          }
          list.Add(reference);

          treeNode = treeNode.Parent;
        }
      }
    }

    /// <summary>
    /// Compares each position with every later one and swaps when the earlier reference is assigned
    /// from the later one. For a = b with list [a, b], a is the destination and b lies in the
    /// source, so the list becomes [b, a].
    /// </summary>
    public ArrayList Sort()
    {
      for (int i = 0; i < myList.Count; i++)
      {
        for (int j = i + 1; j < myList.Count; j ++)
        {
          if (IsGreater((IReference) myList[i], (IReference) myList[j]))
          {
            object swap = myList[i];
            myList[i] = myList[j];
            myList[j] = swap;
          }
        }
      }

      return myList;
    }

    private bool IsGreater(IReference referenceX, IReference referenceY)
    {
      if (IsAssignedFrom(referenceX, referenceY))
        return true;

      return false;
    }

    private bool IsAssignedFrom(IReference referenceX, IReference referenceY)
    {
      IReferenceExpression referenceExpression = referenceX.GetElement() as IReferenceExpression;
      if (referenceExpression != null)
      {
        IAssignmentExpression assignmentExpression = AssignmentExpressionNavigator.GetByDest(referenceExpression);
        if (assignmentExpression != null)
        {
          ArrayList references = myReferences[assignmentExpression.Source] as ArrayList;
          if (references != null && references.Contains(referenceY))
            return true;
        }
      }

      return false;
    }

    private ArrayList myList;
    private Hashtable myReferences = new Hashtable();
  }
}
