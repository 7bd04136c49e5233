/*
 * Builds a fixed type-and-name suggester for a new variable, from an expression or, when the
 * expression is null, from an existing variable. The source type is validated first. A supertype
 * constraint on it is then combined with the expected-type constraints of all given expressions to
 * pick the applicable types and a default type. Candidate names come from the variable, the
 * expression and the expected names.
 */
#region Using directives

using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Util;

using Constraint=JetBrains.MelbeTra.Psi.ExpectedTypes.CompositeConstraint;
using IExpectedTypeConstraint=JetBrains.MelbeTra.Psi.ExpectedTypes.IExpectedTypeConstraint;
using SuperTypeConstraint=JetBrains.MelbeTra.Psi.ExpectedTypes.SuperTypeConstraint;

#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  public sealed class TypeSuggestionUtil
  {
    #region Constructors

    private TypeSuggestionUtil()
    {
    }

    #endregion

    #region Public methods

    public static ITypeNameSuggester GetSuggester(IExpression expression, IVariable variable, IExpression[] expressions, NamingEntityKind namingEntityKind)
    {
      // names
      NameBuilder.Names names = new NameBuilder.Names();

      ArrayList expectedTypeConstraints = new ArrayList();

      IType expressionType = null;
      // When expression is null the variable must be non-null, since its type is read; a given
      // expression takes precedence over the variable.
      if (expression != null)
      {
        expressionType = PsiUtil.GetExpressionType(expression);
      }
      else
      {
        expressionType = variable.Type;
      }

      Logger.Assert(expressionType != null, "expressionType != null");
      // These rejections match PsiUtil.CheckExpression, except that a reference resolving to a
      // type element is not checked here.
      if (expressionType.Equals(expressionType.GetManager().Predefined.Type.Unknown))
      {
        throw new UnknownExpressionTypeException();
      }
      if (expressionType.Equals(expressionType.GetManager().Predefined.Type.Void))
      {
        throw new VoidExpressionException();
      }
      if (expressionType is IMethodType)
      {
        throw new MethodTypeException();
      }

      if (variable != null)
      {
        names.Add(NameBuilder.BuildFromDeclaredElement(variable));
      }

      if (expression != null)
      {
        string expressionName = NameBuilder.BuildFromExpression(expression);
        if (expressionName.Length > 0)
        {
          names.Add(expressionName);
        }
      }

      SuperTypeConstraint typeConstraint = new SuperTypeConstraint(expressionType);
      expectedTypeConstraints.Add(typeConstraint);

      foreach (IExpression expr in expressions)
      {
        foreach (ExpectedType e in ExpectedTypesUtil.GetExpectedTypes(expr))
        {
          expectedTypeConstraints.Add(e.Constraint);
          if (e.ExpectedName.Length > 0)
          {
            names.Add(e.ExpectedName);
          }
        }
      }

      Constraint constraint = new Constraint((IExpectedTypeConstraint[]) expectedTypeConstraints.ToArray(typeof(IExpectedTypeConstraint)));

      IType[] types = constraint.GetTypesEffectively();
      IType type = constraint.GetDefaultType();

      // With no applicable types, the default type, or else the source type, becomes the single
      // choice; with types but no default, the first type becomes the default.
      if (types == null || types.Length == 0)
      {
        if (type == null)
        {
          type = expressionType;
        }
        types = new IType[] {type};
      }
      else if (type == null)
      {
        type = types[0];
      }

      if (types.Length > 1)
      {
	      // Sorting the adapter reorders the types array in place, before it is handed to the
	      // suggester.
	      ArrayList typeList = ArrayList.Adapter(types);
        if (typeConstraint != null)
          typeList.Sort( new IndexComparer(ArrayList.Adapter(typeConstraint.BaseTypes)) );
      }

      return new FixedTypeNameSuggester(names, types, type, namingEntityKind);
    }
    #endregion
  }
}
