using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// "&lt;int, List&lt;T&gt;&gt;": the type arguments of a name in a type or an expression (C# 2.0).
  /// </summary>
  internal class TypeArgumentList : CompositeElement, ITypeArgumentListNode
  {
    public TypeArgumentList() : base(ElementType.TYPE_ARGUMENT_LIST)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
      }
      return ChildRole.NONE;
    }

    public ITypeUsageNode[] TypeArguments
    {
      get { return (ITypeUsageNode[]) FindChildrenByRole(ChildRole.CSHARP_TYPE, new ITypeUsageNode[0]); }
    }

    /// <summary>
    /// The type arguments of a name in a type or an expression; null when it has none.
    /// </summary>
    internal static TypeArgumentList Of(CompositeElement name)
    {
      return (TypeArgumentList) TypeParameterList.ChildOfType(name, ElementType.TYPE_ARGUMENT_LIST);
    }

    /// <summary>
    /// The name a generic type has at runtime, as List`1 for List&lt;int&gt;; the name as written
    /// when there are no type arguments.
    /// </summary>
    internal static string RuntimeName(CompositeElement reference, string name)
    {
      TypeArgumentList arguments = Of(reference);
      return arguments == null ? name : name + "`" + arguments.TypeArguments.Length;
    }

    public override string ToString()
    {
      return "ITypeArgumentList";
    }
  }

  /// <summary>
  /// "&lt;K, V&gt;" after the name of a generic type or method; its parameters are the
  /// TYPE_PARAMETER_DECLARATION children.
  /// </summary>
  internal class TypeParameterList : CompositeElement
  {
    public TypeParameterList() : base(ElementType.TYPE_PARAMETER_LIST)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.TYPE_PARAMETER_DECLARATION:
          return ChildRole.CSHARP_PARAMETER;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// The type parameters of the declaration that holds the list; none when it has no list.
    /// </summary>
    internal static ITypeParameter[] TypeParametersOf(CompositeElement declaration)
    {
      TypeParameterList list = (TypeParameterList) ChildOfType(declaration, ElementType.TYPE_PARAMETER_LIST);
      if (list == null)
        return EmptyTypeParameters;
      return (ITypeParameter[]) list.FindChildrenByRole(ChildRole.CSHARP_PARAMETER, EmptyTypeParameters);
    }

    /// <summary>
    /// The first child of the given element type; the C# 2.0 lists have no role in the C# 1.x
    /// nodes that hold them.
    /// </summary>
    internal static TreeElement ChildOfType(CompositeElement parent, short type)
    {
      for (TreeElement child = parent.firstChild; child != null; child = child.nextSibling)
        if (child.type == type)
          return child;
      return null;
    }

    internal static readonly ITypeParameter[] EmptyTypeParameters = new ITypeParameter[0];

    public override string ToString()
    {
      return "ITypeParameterList";
    }
  }

  /// <summary>
  /// "where T : class, IComparable, new()".
  /// </summary>
  internal class TypeParameterConstraintsClause : CompositeElement, ITypeParameterConstraintsClause
  {
    public TypeParameterConstraintsClause() : base(ElementType.TYPE_PARAMETER_CONSTRAINTS_CLAUSE)
    {
    }

    public override string ToString()
    {
      return "ITypeParameterConstraintsClause";
    }
  }

  /// <summary>
  /// One type parameter, its attributes and its name; the node is the type parameter it declares,
  /// a type with no members of its own.
  /// </summary>
  internal class TypeParameterDeclaration : DeclaredElementDeclarationBase, ITypeParameter, IDeclaration, IDeclarationNode
  {
    public TypeParameterDeclaration() : base(ElementType.TYPE_PARAMETER_DECLARATION)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.ATTRIBUTE_SECTION_LIST:
          return ChildRole.CSHARP_ATTRIBUTES;
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
      }
      return ChildRole.NONE;
    }

    private IIdentifierNode NameIdentifier
    {
      get { return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME); }
    }

    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(NameIdentifier); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameIdentifier, name);
    }

    public override TextRange GetNameRange()
    {
      IIdentifierNode name = NameIdentifier;
      return name != null ? name.GetRange() : TextRange.InvalidRange;
    }

    public int Index
    {
      get
      {
        int index = 0;
        for (TreeElement child = prevSibling; child != null; child = child.prevSibling)
          if (child.type == ElementType.TYPE_PARAMETER_DECLARATION)
            index++;
        return index;
      }
    }

    /// <summary>
    /// The generic type or method whose list holds this parameter.
    /// </summary>
    private ITreeNode Owner
    {
      get { return parent == null ? null : parent.Parent; }
    }

    public string QualifiedName
    {
      get { return ShortName; }
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      ITreeNode owner = Owner;
      if (owner == null)
        return EmptySearchDomain.Instance;
      return new LocalAccessibilityDomain(owner);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.TYPE_PARAMETER;
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitDeclaredElement(this);
    }

    public bool IsSubtypeOf(ITypeElement otherType)
    {
      return SharedImplUtil.IsSubtypeOfType(this, otherType);
    }

    /// <summary>
    /// object, which every type argument is.
    /// </summary>
    public IDeclaredType[] GetSuperTypes()
    {
      return new IDeclaredType[] {GetManager().Predefined.Type.Object};
    }

    public ITypeMember[] GetMembers()
    {
      return new ITypeMember[0];
    }

    public ITypeMember[] GetMembers(string name)
    {
      return new ITypeMember[0];
    }

    public ITypeParameter[] TypeParameters
    {
      get { return TypeParameterList.EmptyTypeParameters; }
    }

    public string CLRName
    {
      get { return ShortName; }
    }

    public ITypeElement[] NestedTypes { get { return new ITypeElement[0]; } }
    public IConstructor[] Constructors { get { return new IConstructor[0]; } }
    public IOperator[] Operators { get { return new IOperator[0]; } }
    public IMethod[] Methods { get { return new IMethod[0]; } }
    public IProperty[] Properties { get { return new IProperty[0]; } }
    public IIndexer[] Indexers { get { return new IIndexer[0]; } }
    public IEvent[] Events { get { return new IEvent[0]; } }

    public INamespace GetContainingNamespace()
    {
      return null;
    }

    public override string ToString()
    {
      return "ITypeParameterDeclaration";
    }
  }
}
