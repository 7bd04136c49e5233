/*
 * Implements an indexing expression that is its own reference, so the node both resolves to an
 * indexer and reports the type it yields. Resolve goes through the shared resolve cache to
 * ResolveWithoutCache, which matches array and pointer operands against predefined indexers and
 * otherwise hands off to ResolveUtil.ResolveQualifiableReference. Type and CheckResolveResult
 * build on that result, and the references array is cached until the subtree changes or the node
 * is cloned.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class ElementAccessExpression : ElementAccessExpressionStub, Psi.Impl.Resolve.IInternalReference, IElementAccessExpression, IElementAccessExpressionNode, IQualifiableReference
  {
    /// <summary>
    /// Error stored by SetResolveError; CheckResolveResult reports it only when resolution yields
    /// no indexer.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error)
    {
      myResolveErrorType = error;
    }

    public override string ToString()
    {
      return "ElementAccessExpression";
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitElementAccessExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitElementAccessExpressionNode(this);
    }

    /// <summary>
    /// A resolved indexer's return type is run through Substitution.Apply with the operand; with no
    /// indexer, an array operand gives its element type and any other operand gives the predefined
    /// Unknown type.
    /// </summary>
    public override IType Type()
    {
      IIndexer indexer = this.Resolve() as IIndexer;
      if (indexer != null)
      {
        return Substitution.Apply(indexer.ReturnType, Operand);
      }
      else
      {
        IArrayType arrayType = Operand.Type() as IArrayType;
        if (arrayType == null)
        {
          return GetManager().Predefined.Type.Unknown;
        }
        else
        {
          return arrayType.ElementType;
        }
      }
    }

    public override object Clone()
    {
      ElementAccessExpression expression = (ElementAccessExpression) base.Clone();
      // Drop the copied cache so the clone builds its own references instead of sharing the
      // original's array.
      expression.myCachedReferences = null;
      return expression;
    }

    public override void SubTreeChanged()
    {
      // Any edit below this node invalidates the cached references before the base handling runs.
      myCachedReferences = null;
      base.SubTreeChanged();
    }

    private IReference[] myCachedReferences = null;
    public override IReference[] GetReferences()
    {
      if (myCachedReferences == null)
      {
        // Built once on first request and reused until Clone or SubTreeChanged clears it.
        myCachedReferences = SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
      }
      return myCachedReferences;
    }

    public ReferenceType ReferenceType
    {
      get
      {
        return Psi.ReferenceType.INDEXER;
      }
    }

    public IElement GetElement()
    {
      return this;
    }

    /// <summary>
    /// Indexers are looked up under the fixed name "this", which Resolve(table, context) and
    /// GetAllNames rely on.
    /// </summary>
    public string GetName()
    {
      return "this";
    }

    public bool HasMultipleNames
    {
      get
      {
        return false;
      }
    }

    public string[] GetAllNames()
    {
      return new string[] { GetName() };
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
    {
      return Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
    }

    public IDeclaredElement Resolve()
    {
      return Psi.Impl.Resolve.ResolveUtil.ResolveWithCache(this);
    }

    public IResolveResult ResolveWithoutCache()
    {
      IType operandType = Operand.Type();
      if (operandType is IArrayType)
      {
        IDeclaredElement indexer = Predefined.GetInstance(GetManager().Solution).Indexer((IArrayType) operandType, Arguments);
        if (indexer != null)
        {
          return new ResolveResult(indexer, ResolveErrorType.OK);
        }
        else
        {
          return ResolveResult.EMPTY;
        }
      }
      if (operandType is IPointerType)
      {
        IArgument[] args = Arguments;
        // Pointer indexing passes only a lone argument; with zero or several arguments the
        // predefined lookup receives null.
        IExpression arg = (args.Length == 1 ? args[0].Value : null);
        IDeclaredElement indexer = Predefined.GetInstance(GetManager().Solution).Indexer((IPointerType) operandType, arg);
        if (indexer != null)
        {
          return new ResolveResult(indexer, ResolveErrorType.OK);
        }
        else
        {
          return ResolveResult.EMPTY;
        }
      }
      // Any other operand type is resolved as a qualified reference, with this node serving as
      // both the reference and the qualifiable element.
      return Psi.Impl.Resolve.ResolveUtil.ResolveQualifiableReference(this, this);
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original)
    {
      return original;
    }

    public IResolveResult Resolve(ISymbolTable table, IAccessContext context)
    {
      if (table == null)
      {
        return ResolveResult.EMPTY;
      }
      // filter
      table = table.Filter(IsIndexerFilter.INSTANCE);
      // filter overridden
      string name = GetName();
      // Only when several candidates share the name are they narrowed in turn by argument count,
      // argument types, overrides and best match; a single candidate is returned unfiltered.
      if (table.HasAmbiguity(name))
      {
        IArgument[] args = Arguments;
        table = Psi.Impl.Resolve.ResolveUtil.Filter(table, name,
                                                    new ParameterNumberFilter(args.Length),
                                                    new MatchParametersFilter(args),
                                                    OverriddenFilter.INSTANCE,
                                                    new BestFunctionMemberFilter(args));        
      }
      return table.GetResolveResult(name);
    }

    public bool IsQualified()
    {
      return true;
    }

    TextRange IReference.GetRange()
    {
      // The reference span starts at the left bracket, so in a[i] it excludes the operand a.
      return GetRange().TrimLeft(LBracket.GetStartOffset());
    }

    public IQualifier GetQualifier()
    {
      // The cast throws if the operand is not an IQualifier.
      return (IQualifier) Operand;
    }

    /// <summary>
    /// A resolved indexer is rechecked against the arguments, with count tested before types, so
    /// two arguments to a one-parameter indexer give INCORRECT_PARAMETER_NUMBER.
    /// </summary>
    public ResolveErrorType CheckResolveResult()
    {
      IIndexer indexer = this.Resolve() as IIndexer;
      if (indexer != null)
      {
        IArgument[] args = Arguments;
        if (!new ParameterNumberFilter(args.Length).Accepts(indexer))
        {
          return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
        }
        if (!new MatchParametersFilter(args).Accepts(indexer))
        {
          return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
        }
        return ResolveErrorType.OK;
      }
      else
      {
        return myResolveErrorType;
      }
    }

    public IReference BindTo(IDeclaredElement element)
    {
      // Only indexers may be bound; any other element trips the assertion.
      JetBrains.MelbeTra.Util.Logger.Assert(element is IIndexer);
      return ReferenceUtil.BindReferenceTo(this, element, null);
    }

    public override QualifierKind GetQualifierKind()
    {
      return GetQualifier().GetKind();
    }

    public override ITypeElement GetQualifierTypeElement()
    {
      // Null unless the operand's type is a declared type, so array and pointer operands give no
      // type element.
      IDeclaredType type = Operand.Type() as IDeclaredType;
      if (type == null)
      {
        return null;
      }
      else
      {
        return type.GetTypeElement();
      }
    }

    public IReference Reference
    {
      get
      {
        return this;
      }
    }

    public override IArgument AddArgumentAfter(IArgument param, IArgument anchor)
    {
      // Edits keep the argument list comma-separated by passing the argument and comma roles and
      // the comma token to the shared list helper.
      return (IArgument) SharedImplUtil.AddListItemAfter(this, ChildRole.CSHARP_ARGUMENT_LIST, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public override IArgument AddArgumentBefore(IArgument param, IArgument anchor)
    {
      return (IArgument) SharedImplUtil.AddListItemBefore(this, ChildRole.CSHARP_ARGUMENT_LIST, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public override void RemoveArgument(IArgument param)
    {
      SharedImplUtil.RemoveListItem(this, ChildRole.CSHARP_ARGUMENT_LIST, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, param);
    }
  }
}
