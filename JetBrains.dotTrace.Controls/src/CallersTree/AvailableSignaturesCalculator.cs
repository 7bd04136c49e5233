/*
 * Builds, on first read of AvailableSignatures, the distinct non-thread function signatures met
 * while walking up from each inner node of the root through its Parent chain, and caches them in
 * an AvailableSignaturesStub. Later reads return that cached object, so later changes to the tree
 * are not reflected.
 */
using System;
using System.Collections;
using JetBrains.dotTrace.SnapShotTree;


namespace JetBrains.dotTrace.Controls.CallersTree
{
  /// <summary>
  /// AvailableSignaturesCalculator.
  /// avaliable by all threads
  /// </summary>
  // MelbeTra disable once InconsistentNaming
  public class AvailableSignaturesCalculator
  {
    private IAvaliableSignatures myAvailableSignatures = null;
    public IAvaliableSignatures AvailableSignatures
    {
      get
      {
        if(myAvailableSignatures==null)
        {
          ArrayList list = new ArrayList();
          foreach(SnapShotNode node in myRoot.InnerNodes)
          {
            VisitNode(node,list);
          }
          myAvailableSignatures = new AvailableSignaturesStub(list);
        }
        return myAvailableSignatures;
      }
    }

    private readonly SnapshotMetaNode myRoot;

    public AvailableSignaturesCalculator(SnapshotMetaNode node)
    {
      myRoot = node;
    }

    private void VisitNode(SnapShotNode node,ArrayList signatures)
    {
      if(node==null) return;
      FunctionSignature signature = node.Data.Signature;
      // Duplicates are filtered by a linear scan of the ArrayList, and the walk continues upward
      // past thread entries without adding them.
      if(!signature.IsThread && !signatures.Contains(signature))
      {
        signatures.Add(signature);
      }
      VisitNode(node.Parent,signatures);
    }
  }
}
