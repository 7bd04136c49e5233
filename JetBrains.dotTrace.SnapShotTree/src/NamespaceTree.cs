/*
 * Builds a prefix tree from function signatures for name search. Under a root there is one node
 * per namespace prefix, then one per class prefix, then one leaf per distinct signature. Branch
 * keys are cumulative dotted names, so a branch's key is also its MatchName. GetMatches walks the
 * tree depth-first and collects every node whose MatchName the regex matches.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
  public class NamespaceTreeNode
  {
    private Hashtable myNameToChildNodeMap;

    private FunctionSignature mySignature;

    private String myName;


    /// <summary>
    /// Equals Name for branch nodes; leaves use the qualified class plus method name, without
    /// return type or parameters.
    /// </summary>
    private String myMatchName;

    private bool myIsClass;

    private int myDepth;

    public int Depth
    {
      get
      {
        return myDepth;
      }
    }

    public bool IsClass
    {
      get
      {
        return myIsClass;
      }
      set
      {
        myIsClass = value;
      }
    }

    public String Name
    {
      get
      {
        return myName;
      }
    }

    public String MatchName
    {
      get
      {
        return myMatchName;
      }
    }

    public FunctionSignature Signature
    {
      get
      {
        return mySignature;
      }
    }

    internal NamespaceTreeNode ( String name )
    {
      myName = name;
      myMatchName = name;
      myNameToChildNodeMap = new Hashtable ();
      myDepth = 0;

    }

    public NamespaceTreeNode GetChild ( String name )
    {
      return (NamespaceTreeNode)myNameToChildNodeMap[name];
    }

    public ICollection GetChildrenNodes ()
    {
      return myNameToChildNodeMap.Values;
    }

    public bool Contains ( String name )
    {
      return myNameToChildNodeMap.Contains ( name );
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate name, so callers check GetChild first, as AddSignature
    /// does.
    /// </summary>
    public NamespaceTreeNode AddChild ( String name )
    {
      NamespaceTreeNode node = new NamespaceTreeNode ( name );
      node.mySignature = null;
      node.myDepth = myDepth + 1;

      myNameToChildNodeMap.Add ( name, node );

      return node;
    }

    /// <summary>
    /// Leaves are keyed by the signature's ToString, so a later signature that prints the same is
    /// ignored and the first one stays.
    /// </summary>
    public void AddLeafChild ( FunctionSignature fs )
    {
      String name = fs.ToString ();
      if ( !myNameToChildNodeMap.Contains ( name ) )
      {
        NamespaceTreeNode node = new NamespaceTreeNode ( name );
        node.myMatchName = fs.QualifiedClassName + "." + fs.FunctionName;
        node.mySignature = fs;
        node.myDepth = myDepth + 1;
        myNameToChildNodeMap.Add ( name, node );
      }
    }

    public bool IsLeaf ()
    {
      return mySignature != null;
    }

  }

  public class NamespaceTree
  {
    private NamespaceTreeNode myRoot;
    public NamespaceTreeNode Root
    {
      get
      {
        return myRoot;
      }
    }
    public NamespaceTree ()
    {
      myRoot = new NamespaceTreeNode ( "bla-bla-bla" );
    }


    public ICollection GetMatches ( Regex regex, int maximumResultsAmount )
    {
      ArrayList result = new ArrayList ();
      foreach ( NamespaceTreeNode node in myRoot.GetChildrenNodes () )
      {
        MatchNode ( regex, node, result, maximumResultsAmount );
      }
      return result;
    }

    /// <summary>
    /// A node is tested before its children, and its children are searched whether or not it
    /// matches. Once the count passes the limit, only the subtree of the node just added is
    /// skipped, and the remaining branches are still searched.
    /// </summary>
    private void MatchNode ( Regex regex, NamespaceTreeNode node, ArrayList result, int maximumResultsAmount )
    {
      if ( regex.IsMatch ( node.MatchName ) )
      {
        result.Add ( node );

        if ( result.Count > maximumResultsAmount )
        {
          return;
        }

      }


      foreach ( NamespaceTreeNode child in node.GetChildrenNodes () )
      {
        MatchNode ( regex, child, result, maximumResultsAmount );
      }
    }

    public void AddSignature ( FunctionSignature functionSignature )
    {
      // For a signature with no namespace, Split yields one empty segment, so the path runs
      // through a child keyed "" and then class keys such as ".Robot", matching its
      // QualifiedClassName.
      String[] name = functionSignature.NamespaceName.Split ( '.' );
      String[] class_ = functionSignature.ClassName.Split ( '.' );

      String qualifiedName = "";

      NamespaceTreeNode node = myRoot;

      for ( int i = 0; i < name.Length; ++i )
      {
        if ( i != 0 )
          qualifiedName += ".";

        // Keys grow by prefix, e.g. "Robot" then "Robot.Bobot", so each branch's Name is its full
        // dotted path.
        qualifiedName += name[i];
        NamespaceTreeNode branch = node.GetChild ( qualifiedName );
        if ( branch == null )
        {
          node = node.AddChild ( qualifiedName );
        }
        else
          node = branch;

        // A node reached both as a namespace and as a class keeps the flag set by the last
        // signature added through it.
        node.IsClass = false;
      }
      for ( int j = 0; j < class_.Length; j++ )
      {
        qualifiedName += '.' + class_[j];
        NamespaceTreeNode branch = node.GetChild ( qualifiedName );
        if ( branch == null )
          node = node.AddChild ( qualifiedName );
        else
          node = branch;
        node.IsClass = true;
      }

      node.AddLeafChild ( functionSignature );
    }
  }
}
