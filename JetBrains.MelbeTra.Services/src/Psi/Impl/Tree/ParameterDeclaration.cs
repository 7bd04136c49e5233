/*
 * Represents one C# formal parameter in the syntax tree and also serves it as a declared parameter
 * element. The abstract stub assigns each child node a role from its node type, then finds
 * attributes, modifier tokens, type usage and name by those roles. The concrete class builds the
 * semantic answers on top of those lookups: name, type, parameter kind, params flag and the
 * enclosing invocable, found by walking up the parent chain. Renaming, retyping and replacing go
 * through shared utilities that rewrite child nodes.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// One formal parameter as the parser builds it: optional attribute sections, then "params"
  /// and/or "ref"/"out", the type usage and the name.
  /// </summary>
  internal abstract class ParameterDeclarationStub : LocalVariableDeclarationBase, IParameterDeclarationNode
  {
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    public const ChildRole CSHARP_MODIFIER = ChildRole.CSHARP_MODIFIER;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;

    protected ParameterDeclarationStub() : base(ElementType.PARAMETER_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitParameterDeclaration((IParameterDeclaration) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitParameterDeclarationNode(this);
    }

    /// <summary>
    /// Roles depend only on the child's node type. Any child not listed, such as punctuation, gets
    /// NONE and is skipped by the role lookups below. All three keywords share one role, so
    /// Modifiers returns them together.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.ATTRIBUTE_SECTION_LIST:
          return ChildRole.CSHARP_ATTRIBUTES;
        case CSharpTokenType.PARAMS_KEYWORD:
        case CSharpTokenType.REF_KEYWORD:
        case CSharpTokenType.OUT_KEYWORD:
          return ChildRole.CSHARP_MODIFIER;
        case ElementType.TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
        default:
          return ChildRole.NONE;
      }
    }

    public IAttributeSectionListNode AttributesInternal
    {
      get { return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES); }
    }

    public ITokenNode[] Modifiers
    {
      get { return (ITokenNode[]) FindChildrenByRole(ChildRole.CSHARP_MODIFIER, EmptyArrays.EMPTY_ITokenNode); }
    }

    public ITypeUsageNode TypeUsage
    {
      get { return (ITypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE); }
    }

    /// <summary>
    /// The role list gives the order the parser lays children out in: attributes, modifiers, type,
    /// name. It is handed to SetChildByRole along with the new node.
    /// </summary>
    public ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      return (ITypeUsageNode) ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_TYPE, param,
        new ChildRole[] { ChildRole.CSHARP_ATTRIBUTES, ChildRole.CSHARP_MODIFIER, ChildRole.CSHARP_TYPE, ChildRole.CSHARP_NAME });
    }

    public IIdentifierNode NameInternal
    {
      get { return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME); }
    }

    /// <summary>
    /// Scans the modifier tokens in order. With no modifiers the lookup falls back to the empty
    /// token array, so the loop does nothing and the result is false.
    /// </summary>
    protected bool HasModifier(short tokenType)
    {
      foreach (ITokenNode modifier in Modifiers)
        if (modifier.GetTokenType() == tokenType)
          return true;
      return false;
    }

    public override string ToString()
    {
      return "IParameterDeclaration";
    }
  }

  internal class ParameterDeclaration : ParameterDeclarationStub, IParameter, IParameterDeclaration
  {
    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitParameter(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.PARAMETER;
    }

    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(NameInternal); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    /// <summary>
    /// A declaration with no identifier child reports TextRange.InvalidRange instead of failing on
    /// the missing node.
    /// </summary>
    public override TextRange GetNameRange()
    {
      if (NameInternal != null)
        return NameInternal.GetRange();
      return TextRange.InvalidRange;
    }

    public bool HasAttributes
    {
      get { return AttributesInternal != null; }
    }

    /// <summary>
    /// The type as written; "ref" and "out" are reported by Kind, not folded into the type.
    /// </summary>
    public IType Type
    {
      get
      {
        ITypeUsageNode typeUsage = TypeUsage;
        // A missing type usage gives the predefined unknown type rather than null, so callers
        // always receive some type.
        if (typeUsage == null)
          return GetManager().Predefined.Type.Unknown;
        return TypeFactory.CreateType(typeUsage);
      }
    }

    public bool IsReadable
    {
      get { return true; }
    }

    public bool IsWritable
    {
      get { return true; }
    }

    public ParameterKind Kind
    {
      get
      {
        // ref is tested before out, so if both tokens were present REFERENCE would win. params is
        // tracked apart from Kind: "params int[] a" gives VALUE with IsParameterArray true.
        if (HasModifier(CSharpTokenType.REF_KEYWORD))
          return ParameterKind.REFERENCE;
        if (HasModifier(CSharpTokenType.OUT_KEYWORD))
          return ParameterKind.OUTPUT;
        return ParameterKind.VALUE;
      }
    }

    public bool IsParameterArray
    {
      get { return HasModifier(CSharpTokenType.PARAMS_KEYWORD); }
    }

    /// <summary>
    /// The method, constructor, indexer, operator or delegate whose parameter list holds this
    /// parameter; null for a parameter outside any declaration.
    /// </summary>
    public IInvocable ContainingInvocable
    {
      get
      {
        // Reaching a block or a type declaration before any invocable ends the search with null.
        // An outer member is then not reported as the owner.
        for (CompositeElement current = parent; current != null; current = current.parent)
        {
          IInvocable invocable = current as IInvocable;
          if (invocable != null)
            return invocable;
          if (current is IBlock || current is ITypeDeclaration)
            return null;
        }
        return null;
      }
    }

    /// <summary>
    /// A parameter is visible only inside its declaring member.
    /// </summary>
    public ISearchDomain GetAccessibilityDomain()
    {
      ITreeNode owner = ContainingInvocable as ITreeNode;
      // With no containing invocable the domain is empty, so a search for uses of this parameter
      // covers nothing.
      if (owner == null)
        return EmptySearchDomain.Instance;
      return new LocalAccessibilityDomain(owner);
    }

    public override void SetType(IType type)
    {
      // Builds a type usage node for the requested type, passing the current one along. When no
      // node comes back, the assertion reports it and the tree is left unchanged.
      ITypeUsageNode typeUsage = CSharpParserUtil.TypeUsage(type, TypeUsage);
      if (typeUsage == null)
      {
        Logger.Assert(false);
        return;
      }
      SetTypeUsage(typeUsage);
    }

    public IParameterDeclaration ReplaceBy(IParameterDeclaration declaration)
    {
      // The write lock is taken according to whether this node is physical. The caller should keep
      // using the returned declaration, the node now in the tree, rather than this one.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        return (IParameterDeclaration) ModifyUtil.ReplaceChild(this, declaration.ToTreeNode()).ToElement();
      }
    }
  }
}
