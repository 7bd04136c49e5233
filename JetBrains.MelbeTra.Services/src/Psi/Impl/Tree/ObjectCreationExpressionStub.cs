/*
 * A tree node and element for a "new T(a, b)" expression. The stub assigns roles to the keyword,
 * created type, parentheses and argument list by child type, and exposes each as a property. The
 * derived class types the expression from the created type and builds the type and constructor
 * references from the name the type is written with. It edits arguments through shared list
 * helpers that handle the separating commas. A missing created type gives the predefined Unknown
 * type, and a missing name gives no type or constructor reference.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// "new T(a, b)": the keyword, the created type, '(', the argument list and ')'.
  /// </summary>
  internal abstract class ObjectCreationExpressionStub : ExpressionBase, IObjectCreationExpressionNode
  {
    /// <summary>
    /// These local role constants are used in GetChildRole and again in the properties and argument
    /// helpers, so one value serves all of them.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole) 35;
    public const ChildRole ARGUMENTS = (ChildRole) 38;

    protected ObjectCreationExpressionStub() : base(ElementType.OBJECT_CREATION_EXPRESSION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitObjectCreationExpressionNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case CSharpTokenType.NEW_KEYWORD:
          return KEYWORD;
        case ElementType.DECLARED_TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
        case CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;
        case ElementType.ARGUMENT_LIST:
          return ARGUMENTS;
        case CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;
      }
      return ChildRole.NONE;
    }

    public ITokenNode NewKeyword
    {
      get { return (ITokenNode) FindChildByRole(KEYWORD); }
    }

    public IDeclaredTypeUsageNode CreatedType
    {
      get { return (IDeclaredTypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE); }
    }

    public IDeclaredTypeUsageNode SetCreatedType(IDeclaredTypeUsageNode param)
    {
      // The array is the expected child order, keyword, type, '(', arguments, ')', which
      // SetChildByRole uses to place the created type.
      return (IDeclaredTypeUsageNode) ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_TYPE, param,
        new ChildRole[] { KEYWORD, ChildRole.CSHARP_TYPE, ChildRole.CSHARP_LPAR, ARGUMENTS, ChildRole.CSHARP_RPAR });
    }

    public ITokenNode LPar
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR); }
    }

    public IArgumentListNode ArgumentList
    {
      get { return (IArgumentListNode) FindChildByRole(ARGUMENTS); }
    }

    public ITokenNode RPar
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR); }
    }

    public IArgument[] Arguments
    {
      // Arguments are read through the invocation expression's static helper, so both expression
      // kinds unpack an argument list the same way.
      get { return InvocationExpressionStub.ArgumentsOf(ArgumentList); }
    }

    public override string ToString()
    {
      return "IObjectCreationExpression";
    }
  }

  /// <summary>
  /// An object creation. Its type is the created type; its references are the created type's name
  /// and the constructor it calls.
  /// </summary>
  internal class ObjectCreationExpression : ObjectCreationExpressionStub, IObjectCreationExpression
  {
    public override IType Type()
    {
      IDeclaredTypeUsageNode createdType = CreatedType;
      // An incomplete "new" with no type still yields a type object, Unknown, rather than null.
      if (createdType == null)
        return GetManager().Predefined.Type.Unknown;
      return TypeFactory.CreateType(createdType);
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitObjectCreationExpression(this);
    }

    /// <summary>
    /// The name the created type is written as; null for a predefined type.
    /// </summary>
    public IReferenceName ReferenceName
    {
      get
      {
        IDeclaredTypeUsageNode createdType = CreatedType;
        // Both a missing created type and a type usage with no qualification give null; otherwise
        // the qualification node is turned into its element form.
        if (createdType == null || createdType.Qualification == null)
          return null;
        return (IReferenceName) createdType.Qualification.ToElement();
      }
    }

    public IReference TypeReference
    {
      // ReferenceName is evaluated twice here, and each evaluation looks the created type up
      // again.
      get { return ReferenceName == null ? null : ReferenceName.Reference; }
    }

    public IReferenceName TypeName
    {
      get { return ReferenceName; }
    }

    public IReference ConstructorReference
    {
      get
      {
        IReference typeReference = TypeReference;
        // Each read wraps the type reference and this expression in a new ConstructorReference, so
        // two reads give two distinct objects.
        return typeReference == null ? null : new ConstructorReference(typeReference, this);
      }
    }

    public override IReference[] GetReferences()
    {
      // For "new Foo()" the result holds the constructor reference plus the base references; for
      // "new int()" the reference name is null, so only the base references are returned.
      IReference constructorReference = ConstructorReference;
      if (constructorReference == null)
        return base.GetReferences();
      return SharedImplUtil.CreateReferencesArray(constructorReference, base.GetReferences());
    }

    public IArgument AddArgumentBefore(IArgument param, IArgument anchor)
    {
      // Arguments live inside the ARGUMENTS child as CSHARP_ARGUMENT items separated by
      // CSHARP_COMMA; the comma token type is passed so the helper can create separators.
      return (IArgument) SharedImplUtil.AddListItemBefore(this, ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public IArgument AddArgumentAfter(IArgument param, IArgument anchor)
    {
      return (IArgument) SharedImplUtil.AddListItemAfter(this, ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public void RemoveArgument(IArgument param)
    {
      // Removal uses the same list and separator roles as the two insertion methods above.
      SharedImplUtil.RemoveListItem(this, ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, param);
    }
  }
}
