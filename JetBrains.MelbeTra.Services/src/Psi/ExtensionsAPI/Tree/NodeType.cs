using System;
using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree
{
  /// <summary>
  /// Kind of a tree node as an object, compared by reference. Each kind also has a short code, the
  /// one the C# engine, its lexers and its token buffers work with: the C# codes (1..287) get their
  /// kind object on first use, the kinds of the other languages take the next free code, so a node's
  /// kind reads as its code wherever the engine wants a short.
  /// </summary>
  public abstract class NodeType
  {
    private const short FIRST_FREE_INDEX = 1024;
    private static NodeType[] ourTypes = new NodeType[2048];
    private static short ourNextIndex = FIRST_FREE_INDEX;

    private readonly short myIndex;
    private readonly string myName;

    protected NodeType(string name)
    {
      lock (typeof(NodeType))
      {
        myIndex = ourNextIndex++;
        Register(this);
      }
      myName = name;
    }

    internal NodeType(short index, string name)
    {
      myIndex = index;
      myName = name;
    }

    private static void Register(NodeType type)
    {
      if (type.myIndex >= ourTypes.Length)
      {
        NodeType[] types = new NodeType[ourTypes.Length * 2];
        Array.Copy(ourTypes, types, ourTypes.Length);
        ourTypes = types;
      }
      ourTypes[type.myIndex] = type;
    }

    public short Index
    {
      get { return myIndex; }
    }

    public virtual LanguageType LanguageType
    {
      get { return LanguageType.CSHARP; }
    }

    public override string ToString()
    {
      return myName;
    }

    /// <summary>
    /// The kind of a code. The C# engine's codes below 1 (before the first token, a doc comment
    /// block) are kinds of composites.
    /// </summary>
    public static NodeType Get(short index)
    {
      NodeType[] types = ourTypes;
      if (index > 0 && index < types.Length && types[index] != null) return types[index];
      lock (typeof(NodeType))
      {
        if (index <= 0)
        {
          NodeType other = (NodeType) ourOtherTypes[index];
          if (other == null) ourOtherTypes[index] = other = new CSharpCompositeNodeType(index);
          return other;
        }
        if (index < ourTypes.Length && ourTypes[index] != null) return ourTypes[index];
        if (index >= FIRST_FREE_INDEX) return null;
        NodeType type;
        if (index <= ElementTypeLinks.CSHARP_TOKEN_LAST)
          type = new CSharpTokenNodeType(index);
        else
          type = new CSharpCompositeNodeType(index);
        Register(type);
        return type;
      }
    }

    private static readonly Hashtable ourOtherTypes = new Hashtable();

    public static implicit operator short(NodeType type)
    {
      return type == null ? (short) -1 : type.myIndex;
    }

    /// <summary>
    /// The kinds of the C# engine's token codes; leaves are made by the engine's factory.
    /// </summary>
    private class CSharpTokenNodeType : TokenNodeType
    {
      public CSharpTokenNodeType(short index) : base(index, index.ToString())
      {
      }

      public override LeafElement Create(char[] buffer, int startOffset, int endOffset)
      {
        return TreeElementFactory.CreateLeafElement(Index, buffer, startOffset, endOffset);
      }
    }

    private class CSharpCompositeNodeType : CompositeNodeType
    {
      public CSharpCompositeNodeType(short index) : base(index, index.ToString())
      {
      }

      public override CompositeElement Create()
      {
        return TreeElementFactory.CreateCompositeElement(Index);
      }
    }
  }


  public abstract class CompositeNodeType : NodeType
  {
    protected CompositeNodeType(string name) : base(name)
    {
    }

    internal CompositeNodeType(short index, string name) : base(index, name)
    {
    }

    public abstract CompositeElement Create();
  }

  /// <summary>
  /// A fixed set of node kinds, asked by kind.
  /// </summary>
  public class NodeTypeSet
  {
    private readonly BitArray myBits = new BitArray(0);

    public NodeTypeSet(params NodeType[] types)
    {
      foreach (NodeType type in types)
      {
        if (type.Index >= myBits.Length) myBits.Length = type.Index + 1;
        myBits[type.Index] = true;
      }
    }

    /// <summary>
    /// The kinds in this set or in the other.
    /// </summary>
    public NodeTypeSet Union(NodeTypeSet other)
    {
      NodeTypeSet union = new NodeTypeSet();
      union.myBits.Length = Math.Max(myBits.Length, other.myBits.Length);
      for (int i = 0; i < union.myBits.Length; i++)
        union.myBits[i] = this[(short) i] || other[(short) i];
      return union;
    }

    public bool this[NodeType type]
    {
      get { return type != null && type.Index < myBits.Length && myBits[type.Index]; }
    }

    /// <summary>
    /// Asked by a lexer's code: whether the kind of the code is in the set.
    /// </summary>
    public bool this[short index]
    {
      get { return index > 0 && index < myBits.Length && myBits[index]; }
    }
  }

  /// <summary>
  /// Two kinds side by side, a key for tables about neighbouring tokens.
  /// </summary>
  public struct NodeTypePair
  {
    public readonly NodeType left;
    public readonly NodeType right;

    public NodeTypePair(NodeType left, NodeType right)
    {
      this.left = left;
      this.right = right;
    }
  }
}

namespace JetBrains.MelbeTra.Lexing
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Psi.Impl.Tree;

  /// <summary>
  /// Kind of a token; it makes the leaf for a piece of text. A lexer of the engine reports a token's
  /// code, which reads back as its kind.
  /// </summary>
  public abstract class TokenNodeType : NodeType
  {
    protected TokenNodeType(string name) : base(name)
    {
    }

    internal TokenNodeType(short index, string name) : base(index, name)
    {
    }

    public abstract LeafElement Create(char[] buffer, int startOffset, int endOffset);

    /// <summary>
    /// Null past the end of input, where a lexer reports a negative code.
    /// </summary>
    public static implicit operator TokenNodeType(short index)
    {
      return index <= 0 ? null : Get(index) as TokenNodeType;
    }
  }
}
