/*
 * Suggests a variable type and candidate names for a set of expressions. A supertype constraint
 * from the first expression's type is combined with the expected-type constraints of all
 * expressions. That gives the applicable types and a default type. Base names come from the first
 * expression and from expected names. Setting Type recomputes Names, which add names derived from
 * the chosen type, without duplicates and sorted.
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
using Type=JetBrains.MelbeTra.Psi.Impl.NullType;
#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  public class TypeNameSuggester : ITypeNameSuggester
  {
    #region Constructors

    /// <summary>
    /// Expects at least one expression; the first one supplies the base type and the base names.
    /// </summary>
    public TypeNameSuggester(IExpression[] expressions, NamingEntityKind namingEntityKind)
    {
      Logger.Assert(expressions != null, "expressions != null");
      Logger.Assert(expressions.Length > 0, "expressions.Length > 0");

      myNamingEntityKind = namingEntityKind;

      Init(expressions);
    }

    #endregion

    #region ITypeNameSuggester

    public IType[] Types
    {
      get
      {
        return myTypes;
      }
    }

    public IType Type
    {
      get
      {
        return myType;
      }
      // Only types from Types are accepted. Any other value throws before the type or the names
      // change.
      set
      {
        ArrayList types = ArrayList.Adapter(myTypes);
        if (!types.Contains(value))
        {
          throw new System.ApplicationException("Type is not applicable");
        }
        myType = value;
        UpdateVariableNames();
      }
    }

    public string[] Names
    {
      get
      {
        return myCurrentNames;
      }
    }

    #endregion

    #region Private implementation

    private void Init(IExpression[] expressions)
    {
      ArrayList expectedTypeConstraints = new ArrayList();

      ArrayList namesSrcs = new ArrayList();
      IExpression firstExpression = expressions[0];
      IType type = PsiUtil.GetExpressionType(firstExpression);
      // Only the first expression is checked, and it throws for type names and for unknown, void
      // and method types.
      PsiUtil.CheckExpression(firstExpression);

      SuperTypeConstraint superTypeConstraint = null;
      // For a NullType, the object type is used instead, and neither names nor a supertype
      // constraint come from the first expression.
      if(type is Type)
      {
        type = firstExpression.GetManager().Predefined.Type.Object;
      }
      else
      {
        namesSrcs.AddRange(NamingUtil.SuggestVariableNames(NamingUtil.GetBaseNameFromExpression(firstExpression), myNamingEntityKind, ""));

        superTypeConstraint = new SuperTypeConstraint(type);
        expectedTypeConstraints.Add(superTypeConstraint);
      }

      foreach(IExpression expression in expressions)
      {
        foreach(ExpectedType expectedType in ExpectedTypesUtil.GetExpectedTypes(expression))
        {
          expectedTypeConstraints.Add(expectedType.Constraint);
          if(expectedType.ExpectedName.Length > 0)
          {
            namesSrcs.AddRange(NamingUtil.SuggestVariableNames(expectedType.ExpectedName, myNamingEntityKind, ""));
          }
        }
      }

      Constraint constraint = new Constraint((IExpectedTypeConstraint[]) expectedTypeConstraints.ToArray(typeof(IExpectedTypeConstraint)));
      myTypes = constraint.GetTypesEffectively();
      myType = constraint.GetDefaultType();

      // With no applicable types, the default type, or else the first expression's type, becomes
      // the single choice. With types but no default, the first type becomes the default.
      if (myTypes == null || myTypes.Length == 0)
      {
        if (myType == null)
        {
          myType = type;
        }
        myTypes = new IType[] {myType};
      }
      else if (myType == null)
      {
        myType = myTypes[0];
      }

      if (myTypes.Length > 1)
      {
        // The adapter wraps myTypes, so sorting reorders the array itself by an IndexComparer over
        // the supertype constraint's base types. Without that constraint the order is left as is.
        ArrayList types = ArrayList.Adapter(myTypes);
        if (superTypeConstraint != null)
	        types.Sort( new IndexComparer(ArrayList.Adapter(superTypeConstraint.BaseTypes)) );
	    }

      myBaseNames = new ArrayList();
      for(int i = 0; i < namesSrcs.Count; i++) {
        Name name = (Name)namesSrcs[i];
        myBaseNames.Add(name.ToString());
      }
      
      UpdateVariableNames();
    }

    private void UpdateVariableNames()
    {
      // Rebuilt from scratch on each call, so names from a previously chosen type do not linger.
      // The HashSet drops duplicates, and the result is sorted in the default string order.
      ArrayList nameSrc = new ArrayList(myBaseNames);
      
      Name[] names = NamingUtil.SuggestVariableNames(myType, myNamingEntityKind, "");
      
      foreach(Name name in names) {
        nameSrc.Add(name.ToString());
      }

      HashSet hashSet = new HashSet(nameSrc);
      nameSrc = new ArrayList(hashSet);
      nameSrc.Sort();

      myCurrentNames = (string[]) nameSrc.ToArray(typeof(string));
    }

    #endregion

    #region Private data

    private readonly NamingEntityKind myNamingEntityKind;
    private IType[]        myTypes;
    private ArrayList      myBaseNames;
    private IType           myType;
    private string[]       myCurrentNames;


    #endregion
  }
}
