/*
 * Decides which snapshot call-tree nodes are shown, based on hide and show name patterns. A node
 * is hidden only when some hide pattern matches and no show pattern does. At construction the
 * whole tree is walked once to record hidden nodes that still have a shown descendant, and Match
 * reports those as partially included. A meta node combines the results of its inner nodes.
 */
using System;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
  public class NameNodePattern : INodePattern
  {
    private String[] myPattern;

    public NameNodePattern ( String[] pattern )
    {
      myPattern = pattern;
    }

    #region INodePattern Members

    /// <summary>
    /// The dot-split class name is compared segment by segment, and "*" accepts any segment, even a
    /// missing one. Extra name segments are ignored, so ["A","*"] matches "A.B.C".
    /// </summary>
    public bool Match ( SnapShotNode node )
    {
      int patternLength = myPattern.Length;
      if ( node.Data.Signature == null )
        return false;
      String[] tmp = node.Data.Signature.QualifiedClassName.Split ( '.' );

      int tmpCount = tmp.Length;
      for ( int i = 0; i < patternLength; i++ )
      {
        if ( !myPattern[i].Equals ( "*" ) )
        {
          if ( i >= tmpCount )
            return false;

          if ( !tmp[i].Equals ( myPattern[i] ) )
          {
            return false;
          }
        }

      }

      return true;
    }

    #endregion

    public override String ToString ()
    {
      return String.Join ( ".", myPattern );
    }
  }

  public abstract class SnapShotNodeFilterBase : ISnapshotNodeFilter
  {
    public abstract FilterResult Match ( SnapShotNode node );

    /// <summary>
    /// An Included inner node wins at once, otherwise any PartiallyIncluded one does; with no inner
    /// nodes the result is Excluded.
    /// </summary>
    public FilterResult Match ( SnapshotMetaNode metaNodes )
    {
      FilterResult res = FilterResult.Excluded;
      foreach ( SnapShotNode node in metaNodes.InnerNodes )
        switch ( Match ( node ) )
        {
          case FilterResult.Included:
            return FilterResult.Included;
          case FilterResult.PartiallyIncluded:
            if ( res == FilterResult.Excluded )
              res = FilterResult.PartiallyIncluded;
            break;
          case FilterResult.Excluded:
            break;
        }
      return res;
    }
  }

  public class SnapShotNodeFilter : SnapShotNodeFilterBase
  {
    protected HashSet myPartiallyIncludedSet;
    private SnapShotNode myRoot;
    private INodePattern[] myHidePatterns;
    private INodePattern[] myShowPatterns;

    public SnapShotNodeFilter ( SnapShotNode root, INodePattern[] show, INodePattern[] hide, IProgressIndicator i )
    {
      myShowPatterns = show;
      myHidePatterns = hide;
      myRoot = root;
      // Sized to a tenth of the subtree, and filled by CreateCache before the constructor returns.
      myPartiallyIncludedSet = new HashSet ( root.SubTreeSize / 10 );

      CreateCache ( i );
    }

    private Object CreateCache ( IProgressIndicator indicator )
    {
      // VisitNode advances once per visited node, the root included.
      indicator.Start ( myRoot.SubTreeSize + 1 );

      VisitNode ( myRoot, indicator );

      indicator.Stop ();

      return null;
    }

    public override FilterResult Match ( SnapShotNode node )
    {
      // The cached set is checked first, so a hidden node with shown descendants reports
      // PartiallyIncluded rather than Excluded.
      if ( myPartiallyIncludedSet.Contains ( node ) )
        return FilterResult.PartiallyIncluded;

      if ( MatchNodeInternal ( node ) )
        return FilterResult.Included;

      return FilterResult.Excluded;
    }

    private bool MatchNodeInternal ( SnapShotNode node )
    {
      bool hideFound = false;
      foreach ( INodePattern nodePattern in myHidePatterns )
      {
        if ( nodePattern.Match ( node ) )
        {
          hideFound = true;
          break;
        }
      }

      if ( hideFound == true )
      {
        foreach ( INodePattern nodePattern in myShowPatterns )
        {
          if ( nodePattern.Match ( node ) )
            return true;
        }
        return false;
      }

      return true;
    }

    private bool VisitNode ( SnapShotNode node, IProgressIndicator indicator )
    {
      // True when the node itself is hidden; the method returns true when the node or any of its
      // descendants is shown.
      bool matchNode = !MatchNodeInternal ( node );
      bool hasPartiallyIncludedChild = false;

      indicator.Advance ( 1 );

      foreach ( SnapShotNode child in node.Children )
      {
        // Every child is visited even after one is found, so deeper hidden nodes are still
        // recorded and progress counts all nodes; the flag keeps this node from being added twice.
        if ( VisitNode ( child, indicator ) )
        {
          if ( matchNode && !hasPartiallyIncludedChild )
          {
            myPartiallyIncludedSet.Add ( node );
            hasPartiallyIncludedChild = true;
          }
        }
      }

      if ( matchNode )
        return hasPartiallyIncludedChild;

      return true;
    }
  }
}
