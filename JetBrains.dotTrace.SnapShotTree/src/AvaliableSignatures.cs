/*
 * Collects the distinct function signatures of a snapshot, leaving out threads, into a set and a
 * namespace tree. AvailableSignaturesStub builds both at once from a given list.
 * AvaliableSignatures builds them lazily from a root's subtrees in UpdateCache, which walks the
 * tree and reports progress only while the cache is dirty. ClearCache drops the results and marks
 * the cache dirty again, and the getters assert it is not dirty, so UpdateCache must run after
 * construction or ClearCache and before any read.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
  public class AvailableSignaturesStub : IAvaliableSignatures
  {
    private NamespaceTree myNameSpaceTree;
    private ICollection mySignatures;

    public AvailableSignaturesStub ( ICollection signatures )
    {
      mySignatures = signatures;
      myNameSpaceTree = new NamespaceTree ();

      foreach ( FunctionSignature sign in mySignatures )
      {
        myNameSpaceTree.AddSignature ( sign );
      }

    }

    #region IAvaliableSignatures Members

    public ICollection Signatures
    {
      get
      {
        return mySignatures;
      }
    }

    public NamespaceTree NamespaceTree
    {
      get
      {
        return myNameSpaceTree;
      }
    }

    #endregion
  }

  public class AvaliableSignatures : IAvaliableSignatures
  {
    private Hashtable mySignatures;
    private NamespaceTree myNamespaceTree;

    private ISnapshotNodeFilter myFilter;
    private SnapshotMetaNode myRoot;

    private bool myIsDirty;
    private int myTotalProgressUnits;
    private double myLoadedProgressUnits;


    public ISnapshotNodeFilter Filter
    {
      get
      {
        return myFilter;
      }
      set
      {
        myFilter = value;
      }
    }

    #region IAvaliableSignatures Members

    public ICollection Signatures
    {
      get
      {
        Logger.Assert ( !myIsDirty );
        return mySignatures.Keys;
      }
    }

    public NamespaceTree NamespaceTree
    {
      get
      {
        Logger.Assert ( !myIsDirty );
        return myNamespaceTree;
      }
    }

    public AvaliableSignatures ( SnapshotMetaNode root )
    {
      if ( root == null )
        throw new ArgumentNullException ( "root" );

      myRoot = root;
      myIsDirty = true;
    }

    #endregion

    public void ClearCache ()
    {
      mySignatures = null;
      myNamespaceTree = null;
      myIsDirty = true;

    }

    private void VisitNode ( SnapShotNode node, IProgressIndicator indicator )
    {
      FunctionSignature fs = node.Data.Signature;

      if ( fs == null )
        return;

      // The hashtable serves as a set with null values; the check keeps a signature from being
      // added to the namespace tree twice.
      if ( !fs.IsThread && !mySignatures.Contains ( fs ) )
      {
        mySignatures.Add ( fs, null );
        myNamespaceTree.AddSignature ( fs );
      }


      // An excluded node's own signature is still recorded, but its children are not walked, and
      // its whole subtree is counted as done at once.
      if ( myFilter == null || myFilter.Match ( node ) != FilterResult.Excluded )
      {

        myLoadedProgressUnits += 1;
        if ( myLoadedProgressUnits < myTotalProgressUnits )
          indicator.Advance ( 1 );


        foreach ( SnapShotNode child in node.Children )
          VisitNode ( child, indicator );

        return;
      }
      myLoadedProgressUnits += node.SubTreeSize;
      if ( myLoadedProgressUnits < myTotalProgressUnits )
        indicator.Advance ( node.SubTreeSize );
    }

    public Object UpdateCache ( IProgressIndicator indicator )
    {

      if ( myIsDirty )
      {
        myNamespaceTree = new NamespaceTree ();

        myTotalProgressUnits = 0;
        myLoadedProgressUnits = 0;

        // Each top node adds 100 units over its subtree size. VisitNode never advances those, and
        // it advances nothing once its running count reaches the total.
        foreach ( SnapShotNode child in myRoot.InnerNodes )
          myTotalProgressUnits += child.SubTreeSize + 100;

        mySignatures = new Hashtable ( 10000 );
        indicator.Start ( myTotalProgressUnits );

        foreach ( SnapShotNode child in myRoot.InnerNodes )
          VisitNode ( child, indicator );


        indicator.Stop ();
        myIsDirty = false;
      }
      else
      {
        // A clean cache still starts and stops the indicator, so the caller sees the task begin
        // and end.
        indicator.Start ( 1 );
        indicator.Stop ();
      }


      return null;
    }
  }
}
