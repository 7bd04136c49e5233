/*
 * Implements an enum declaration node that is also the enum's declared element. GetMembers
 * combines the written enum members with the predefined enum operators. That array and a default
 * constructor are each built lazily under a lock on the instance, and Clone resets both. The
 * underlying type defaults to int, and the only supertype is the predefined Enum type. The
 * operator, method, property, event, indexer and nested type lists are always empty.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{

  internal class EnumDeclaration : EnumDeclarationStub, IEnum, IModifiersListOwnerNode
  {
    /// <summary>
    /// With no written base type an enum is int. A base type that is not integral yields the
    /// unknown type.
    /// </summary>
    public IType GetUnderlyingType()
    {
      IDeclaredTypeUsageNode underlyingTypeNode = UnderlyingTypeUsage;
      if (underlyingTypeNode == null)
      {
        return Psi.Predefined.GetInstance(GetManager().Solution).Type.Int;
      }
      IType type = TypeFactory.CreateType(underlyingTypeNode);
      if (!(type is SimpleDeclaredType) || !((SimpleDeclaredType) type).IsIntegralType())
      {
        return Psi.Predefined.GetInstance(GetManager().Solution).Type.Unknown;
      }
      return type;
    }

    /// <summary>
    /// Holds only the written member declarations; the predefined operators appear only in
    /// GetMembers.
    /// </summary>
    public override ITypeMemberDeclaration[] MemberDeclarations
    {
      get
      {
        return EnumMemberDeclarations;
      }
    }

    public IEnumMember[] EnumMembers
    {
      get
      {
        IEnumMemberDeclaration[] declarations = EnumMemberDeclarations;
        // The array is copied into a new one of the member interface type, so callers never hold
        // the declaration array.
        IEnumMember[] members = new IEnumMember[declarations.Length];
        declarations.CopyTo(members, 0);
        return members;
      }
    }

    /// <summary>
    /// Enums always report static, and SetStatic ignores its argument, so the flag cannot change.
    /// </summary>
    public override bool IsStatic
    {
      get
      {
        return true;
      }
    }

    public override void SetStatic(bool value)
    {
    }

    public override string DeclaredName
    {
      get
      {
        return SharedImplUtil.DeclaredName(NameInternal);
      }
    }

    /// <summary>
    /// Renaming replaces the identifier token that DeclaredName reads from.
    /// </summary>
    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    /// <summary>
    /// With no identifier node, the invalid range is returned instead of failing.
    /// </summary>
    public override JetBrains.MelbeTra.Util.TextRange GetNameRange()
    {
      IIdentifierNode name = NameInternal;
      if (name != null)
      {
        return name.GetRange();
      }
      return JetBrains.MelbeTra.Util.TextRange.InvalidRange;
    }

    public override bool HasAttributes
    {
      get
      {
        // Depends only on whether an attributes node is present.
        return AttributesInternal != null;
      }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitEnum(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.ENUM;
    }

    private ITypeMember[] myMembers = null;
    /// <summary>
    /// Enum members followed by the predefined enum operators, built once under the lock. For 3
    /// members and 5 operators the array holds 8 entries.
    /// </summary>
    public override ITypeMember[] GetMembers()
    {
      // The instance lock makes concurrent first calls build the array once. Every later call
      // returns that same array instance, so callers must not modify it.
      lock (this)
      {
        if (myMembers == null)
        {
          IEnumMemberDeclaration[] declarations = EnumMemberDeclarations;
          IDeclaredElement[] predefined = EnumOperator.GetPredefinedEnumOperators(this);
          myMembers = new ITypeMember[declarations.Length + predefined.Length];
          declarations.CopyTo(myMembers, 0);
          predefined.CopyTo(myMembers, declarations.Length);
        }
        return myMembers;
      }
    }

    public IDeclaredType[] GetSuperTypes()
    {
      return new IDeclaredType[] { Psi.Predefined.GetInstance(GetManager().Solution).Type.Enum };
    }

    /// <summary>
    /// Shared with Constructors; created on first access under the same instance lock that
    /// GetMembers uses.
    /// </summary>
    private IConstructor myDefaultConstructor = null;
    protected IConstructor DefaultConstructor
    {
      get
      {
        lock (this)
        {
          if (myDefaultConstructor == null)
          {
            myDefaultConstructor = new DefaultConstructor(this);
          }
          return myDefaultConstructor;
        }
      }
    }

    public IConstructor[] Constructors
    {
      get
      {
        // Builds a new one-element array on each call, wrapping the single cached default
        // constructor.
        return new IConstructor[] { DefaultConstructor };
      }
    }

    public IOperator[] Operators
    {
      get
      {
        // Empty even though GetMembers contains predefined enum operators; those operators can be
        // reached only through GetMembers.
        return EmptyArray.OPERATOR;
      }
    }

    public IMethod[] Methods
    {
      get
      {
        return EmptyArray.METHOD;
      }
    }

    public IProperty[] Properties
    {
      get
      {
        return EmptyArray.PROPERTY;
      }
    }

    public IEvent[] Events
    {
      get
      {
        return EmptyArray.EVENT;
      }
    }

    public IIndexer[] Indexers
    {
      get
      {
        return EmptyArray.INDEXER;
      }
    }

    public override ITypeElement[] NestedTypes
    {
      get
      {
        return EmptyArray.TYPE_ELEMENT;
      }
    }

    public string QualifiedName
    {
      get
      {
        return SharedImplUtil.GetQualifiedNameWithCache(this);
      }
    }

    /// <summary>
    /// Cached members and the constructor refer to the original node, so the clone clears them.
    /// </summary>
    public override object Clone()
    {
        EnumDeclaration enum1 = (EnumDeclaration) base.Clone();
      enum1.myDefaultConstructor = null;
      enum1.myMembers = null;
      return enum1;
    }
  }
}
