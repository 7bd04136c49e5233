/*
 * Adds two behaviours to the reference expression node. A name spelled as a C# keyword resolves to
 * a predefined type. A variable whose name matches its own type's name can stand for that type
 * when the member access qualified by it works statically. SubTreeChanged recomputes the keyword
 * token from the identifier text, and ReferenceType, both Resolve overloads and CheckResolveResult
 * branch on it: keywords go through TypeFactory.CreateTypeInternal, other names go to the base
 * class. The nested StaticAccessContext provides the static, type-qualified context for that
 * retry.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class ReferenceExpression : ReferenceExpressionStub, IReferenceExpression, IReferenceExpressionNode
  {
    /// <summary>
    /// IDENTIFIER marks an ordinary name; any other value is the keyword token found by
    /// SubTreeChanged.
    /// </summary>
    private short myKeywordTokenType = CSharpTokenType.IDENTIFIER;

    internal short KeywordTokenType
    {
      get { return myKeywordTokenType; }
      set { myKeywordTokenType = value; }
    }

    public override string ToString()
    {
      return "ReferenceExpression";
    }

    public override void SubTreeChanged()
    {
      // CSharpLexer.GetKeyword returns a negative value for text that is not a keyword; that value
      // is mapped back to IDENTIFIER.
      KeywordTokenType = CSharpLexer.GetKeyword(NameIdentifier.Name);
      if (KeywordTokenType < 0)
        KeywordTokenType = CSharpTokenType.IDENTIFIER;
      base.SubTreeChanged();
    }

    public override ReferenceType ReferenceType
    {
      get
      {
        // Keyword names are reported as predefined type references.
        if (KeywordTokenType != CSharpTokenType.IDENTIFIER)
        {
          return ReferenceType.PREDEFINED_TYPE;
        }
        else
        {
          return base.ReferenceType;
        }
      }
    }

    public override string GetName()
    {
      // The name alone, without the type arguments that may follow it (C# 2.0).
      IIdentifierNode name = NameIdentifier;
      // Falls back to the whole node text when there is no name identifier.
      return ResolveUtil.ReferenceName(name != null ? name.GetText() : GetText());
    }

    public override IResolveResult Resolve(ISymbolTable table, IAccessContext context)
    {
      // Keyword names ignore the table and context and map straight to a predefined type; no type
      // gives the empty result.
      if (KeywordTokenType != CSharpTokenType.IDENTIFIER)
      {
        // predefined types
        IDeclaredType type = TypeFactory.CreateTypeInternal(GetManager().Solution, KeywordTokenType);
        if (type == null)
          return ResolveResult.EMPTY;
        else
          return new ResolveResult(type.GetTypeElement(), ResolveErrorType.OK);
      }

      IResolveResult defaultProcessing = base.Resolve(table, context);
      // Only a successful default result is reconsidered.
      if (defaultProcessing.ErrorType == ResolveErrorType.OK)
      {
        // expr is the member access that has this expression as its qualifier, for example the
        // outer reference in Color.Red.
        IReferenceExpression expr = ReferenceExpressionNavigator.GetByQualifierExpression(this);
        IVariable variable = defaultProcessing.DeclaredElement as IVariable;
        if (expr != null && variable != null)
        {
          IDeclaredType varType = variable.Type as IDeclaredType;
          if (varType != null)
          {
            ITypeElement typeElement = varType.GetTypeElement();
            // Example: a field Color of type Color, used as Color.Red; the variable and its type
            // share the short name Color, so the type reading is a candidate.
            if (typeElement != null && variable.ShortName == typeElement.ShortName)
            {
              ISymbolTable typeTable = ResolveUtil.GetSymbolTable(typeElement);
              IQualifiableReference groupReference = (IQualifiableReference) expr.Reference;
              IAccessContext subContext = new StaticAccessContext(expr, typeElement);
              // The outer name is resolved again against the type's members in a static context;
              // if Red resolves there without error, the access also works when Color means the
              // type.
              IResolveResult subResult = groupReference.Resolve(typeTable, subContext);
              IDeclaredElement subElement = subResult.DeclaredElement;
              if (subElement != null && ((ReferenceExpressionBase) expr).CheckResolveResult(subElement, subContext) == ResolveErrorType.OK)
              {
                // The type replaces the variable only when the original table also offers that
                // type under this name, so the switch never picks an element the scope does not
                // see.
                foreach (ISymbolInfo symbolInfo in table.GetAllSymbolInfos(GetName()))
                {
                  if (symbolInfo.GetDeclaredElement() == typeElement)
                  {
                    defaultProcessing = new ResolveResult(typeElement, ResolveErrorType.OK);
                    break;
                  }
                }
              }
            }
          }
        }
      }

      return defaultProcessing;
    }

    public override IDeclaredElement Resolve()
    {
      // Same keyword handling as Resolve(table, context), but yields the element itself or null.
      if (KeywordTokenType != CSharpTokenType.IDENTIFIER)
      {
        // predefined types
        IDeclaredType type = TypeFactory.CreateTypeInternal(GetManager().Solution, KeywordTokenType);
        if (type == null)
          return null;
        else
          return type.GetTypeElement();
      }
      return base.Resolve();
    }

    public override ResolveErrorType CheckResolveResult()
    {
      if (KeywordTokenType != CSharpTokenType.IDENTIFIER)
      {
        // predefined types
        IDeclaredType type = TypeFactory.CreateTypeInternal(GetManager().Solution, KeywordTokenType);
        // A keyword with no predefined type is reported as NOT_RESOLVED.
        if (type == null)
          return ResolveErrorType.NOT_RESOLVED;
        else
          return ResolveErrorType.OK;
      }
      return base.CheckResolveResult();
    }

    public override bool IsQualified()
    {
      // This node reports no qualifier: IsQualified, GetQualifier, QualifierExpression and Dot all
      // give false or null.
      return false;
    }

    public override IQualifier GetQualifier()
    {
      return null;
    }

    public override IReference BindTo(IDeclaredElement element)
    {
      return ReferenceUtil.BindReferenceTo(this, element, NameIdentifier);
    }

    public IExpression QualifierExpression
    {
      get { return null; }
    }

    public ITokenNode Dot
    {
      get { return null; }
    }

    /// <summary>
    /// Access context for resolving a member through a type rather than an instance: static only,
    /// with a TYPE qualifier whose type element is fixed at construction.
    /// </summary>
    private class StaticAccessContext : IAccessContext
    {
      private IReferenceExpression myExpression;
      private ITypeElement myQualifierElement;

      public StaticAccessContext(IReferenceExpression expression, ITypeElement qualifierTypeElement)
      {
        myExpression = expression;
        myQualifierElement = qualifierTypeElement;
      }

      #region IAccessContext Members

      public IFile GetAccessContainingFile()
      {
        return myExpression.GetContainingFile();
      }

      public ITypeElement GetAccessContainingTypeElement()
      {
        // The containing type comes from the member access expression, which is cast to
        // IAccessContext.
        return ((IAccessContext) myExpression).GetAccessContainingTypeElement();
      }

      public Staticness GetStaticness()
      {
        return Staticness.OnlyStatic;
      }

      public QualifierKind GetQualifierKind()
      {
        return QualifierKind.TYPE;
      }

      public ITypeElement GetQualifierTypeElement()
      {
        return myQualifierElement;
      }
      #endregion
    }
  }
}
