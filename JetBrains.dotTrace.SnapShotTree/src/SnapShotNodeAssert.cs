/*
 * Holds a map from function id to signature and NUnit helpers for checking snapshot nodes. The
 * helpers compare signatures by reference and skip a check when given a negative count or a null
 * signature.
 */
using System.Collections;
using NUnit.Framework;

namespace JetBrains.dotTrace.SnapShotTree
{
  class SignatureCollection
  {
    Hashtable myHashtable = new Hashtable(10729);

    public SignatureCollection()
    {
    }

    /// <summary>
    /// Hashtable.Add throws if the id is already present; the indexer returns null for an unknown
    /// id.
    /// </summary>
    public void Add(uint fid, FunctionSignature signature)
    {
      myHashtable.Add(fid, signature);
    }

    public FunctionSignature this[uint fid]
    {
      get
      {
        return (FunctionSignature)myHashtable[fid];
      }
    }
  }

  public class SnapShotNodeAssert
  {
    private SnapShotNodeAssert () {}

    public static void NodeChildrens(SnapShotNode node, int numOfChildren)
    {
      if (numOfChildren >= 0)
        Assert.IsTrue(node.Children.Length == numOfChildren);
    }

    public static void Leaf(SnapShotNode node)
    {
      Assert.IsTrue(node.Children.Length == 0);
    }

    public static void NodeSignature(SnapShotNode node, FunctionSignature fs)
    {
      if (fs != null)
        Assert.IsTrue(node.Data.Signature == fs);
    }

    public static SnapShotNode ContainChild(SnapShotNode parent, FunctionSignature childSignature)
    {
      foreach(SnapShotNode child in parent.Children)
      {
        if (child.Data.Signature == childSignature)
          return child;
      }

      // Assert.Fail throws, so the null return is not reached.
      Assert.Fail("node not contains expected child");
      return null;
    }

    public static void NumOfCall ( SnapShotNode node, int numOfCalls )
    {
    	if ( numOfCalls >= 0 )
    		Assert.IsTrue ( node.Data.NumberOfCalls == numOfCalls );
    }
  }
}
