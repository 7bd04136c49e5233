/*
 * Offers, for a constructor parameter that has no references, to assign it to an existing field of
 * the enclosing type whose name is derived from the parameter's name. InitializeFieldFix decides
 * availability and the menu text, and FixExecutive performs the edit. FixExecutive builds the
 * assignment and uses PsiPatternMatch to scan the constructor body for existing parameter-to-field
 * assignments, so the new assignment lands after the one for the nearest preceding parameter. The
 * parameter is held through an element pointer and resolved again on each access. The checks in
 * IsAvailableEx are what let the unchecked casts in FixExecutive's constructor succeed.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class InitializeFieldFix : FixBase
  {
    /// <summary>
    /// Null when the variable passed in was not a valid parameter; Parameter then returns null as
    /// well.
    /// </summary>
    private IElementPointer myParameter;

    public InitializeFieldFix(IVariable variable)
    {
      IParameter parameter = variable as IParameter;
      // Only an IParameter that passes Valid(parameter, false) is kept; any other variable leaves
      // the fix without a parameter.
      myParameter = Valid(parameter, false)
        ? ElementPointerFactory.CreatePointer(parameter)
        : null;
    }

    private IParameter Parameter
    {
      get { return myParameter == null ? null : (IParameter) myParameter.DeclaredElement; }
    }

    public override string Text
    {
      get
      {
        if (!IsValid) return ERROR;
        return GetText(FieldName(Parameter));
      }
    }

    protected virtual string GetText(string fieldName)
    {
      return ResourcesMessages.GetQFixInitializeField(fieldName);
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      new FixExecutive(this).Execute();
    }

    protected override ICollection AffectedElements()
    {
      return Parameter.GetDeclarations();
    }

    protected override bool IsValid
    {
      get { return Valid(Parameter, true); }
    }

    protected override bool IsAvailableEx()
    {
      // The search covers the parameter's whole accessibility domain without progress reporting,
      // and a single hit is enough to refuse.
      if (Parameter.GetManager().Finder.FindReferences(
        Parameter, Parameter.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE).Length > 0)
      {
        return false; // parameter is used in method body
      }
      IDeclaration[] declarations = Parameter.GetDeclarations();
      CodeInsightUtil.Assert(declarations.Length > 0);
      // Only the first declaration is examined. It must belong to a constructor whose containing
      // type is an IMemberOwnerDeclaration, or the fix is refused; FixExecutive repeats this
      // navigation with casts that rely on these checks.
      IConstructorDeclaration constructorDeclaration =
        ConstructorDeclarationNavigator.GetByParameterDeclaration(
        (IParameterDeclaration) declarations[0]);
      if (constructorDeclaration == null) return false;
      IMemberOwnerDeclaration memberOwnerDeclaration =
        constructorDeclaration.GetContainingTypeDeclaration() as IMemberOwnerDeclaration;
      if (memberOwnerDeclaration == null) return false;
      ITypeElement typeElement = memberOwnerDeclaration.DeclaredElement;
      if (!Valid(typeElement, true)) return false;
      return IsAvailableEx(typeElement, FieldName(Parameter));
    }

    protected virtual bool IsAvailableEx(ITypeElement typeElement, string fieldName)
    {
      // Requires exactly one member with the computed name, and that member must be a field; no
      // member, several members or a non-field member all make the fix unavailable.
      ITypeMember[] members = typeElement.GetMembers(fieldName);
      return members.Length == 1 && members[0] is IField;
    }

    private string FieldName(IParameter parameter)
    {
      // Field-name suggestions are built from the parameter's canonical name, and the longest one
      // wins, with ties going to the later one because of >=. For suggestions foo and myFoo the
      // result is myFoo. With no suggestions, or only empty ones, the seed "_" survives. The
      // result is decapitalized and escaped.
      Name shortName = NamingUtil.GetCanonicalForm(
        new Name(parameter.ShortName), NamingEntityKind.Parameter);
      Name[] suggestions = NamingUtil.SuggestVariableNames(
        shortName.ToString(), NamingEntityKind.Field, String.Empty);
      String result = "_";
      foreach (Name name in suggestions)
      {
        string str = name.ToString();
        if (str.Length >= result.Length) result = str;
      }
      result = StringUtil.Decapitalize(result);
      return Escape(result);
    }

    protected class FixExecutive
    {
      protected IParameter myParameter;
      protected IParameterDeclaration myParameterDeclaration;
      protected IConstructorDeclaration myConstructorDeclaration;
      protected IMemberOwnerDeclaration myMemberOwnerDeclaration;
      protected IElementFactory myFactory;
      protected String myFieldName;

      public FixExecutive(InitializeFieldFix fix)
      {
        // Captures everything Execute needs; the casts and the first-declaration lookup assume
        // IsAvailableEx has just succeeded for the same parameter.
        myParameter = fix.Parameter;
        myParameterDeclaration = (IParameterDeclaration) myParameter.GetDeclarations()[0];
        myConstructorDeclaration = ConstructorDeclarationNavigator.GetByParameterDeclaration(myParameterDeclaration);
        myMemberOwnerDeclaration = (IMemberOwnerDeclaration) myConstructorDeclaration.GetContainingTypeDeclaration();
        myFactory = myParameter.GetManager().ElementFactory;
        myFieldName = fix.FieldName(myParameter);
      }

      public virtual PsiPatternMatch Execute()
      {
        PsiPatternMatch selectedMatch;
        // The new statement goes after the assignment chosen by FindStatementPosition, or with a
        // null anchor when nothing matched; the match is returned so a subclass can place related
        // declarations next to the matched field.
        IStatement statement = FindStatementPosition(out selectedMatch);
        myConstructorDeclaration.Body.AddStatementAfter(
          statement, selectedMatch == null ? null : selectedMatch.AssignmentStatement);
        return selectedMatch;
      }

      private IStatement FindStatementPosition(out PsiPatternMatch selectedMatch)
      {
        // When the field name equals the escaped parameter name, a bare assignment would assign
        // the parameter to itself, so this. qualifies the target.
        IStatement statement = myFieldName != Escape(myParameter.ShortName)
          ? myFactory.CreateStatement("$0 = $1;", myFieldName, Escape(myParameter.ShortName))
          : myFactory.CreateStatement("this.$0 = $0;", Escape(myParameter.ShortName));

        Hashtable declToIndexMap = MakeDeclToIndexMap(
          myConstructorDeclaration, myParameterDeclaration);

        selectedMatch = null;
        HashSet memberDeclarations = new HashSet(myMemberOwnerDeclaration.MemberDeclarations);
        HashSet parameterDeclarations = new HashSet(myConstructorDeclaration.ParameterDeclarations);
        // Each statement gets a fresh PsiPatternMatch because Match leaves earlier results in
        // place. A match whose parameter precedes the target replaces one whose parameter does
        // not, and among preceding ones the smaller distance wins, with ties keeping the earlier
        // statement. With parameters (a, b, c, target) and a body assigning b and then c, b is
        // taken first at distance 2, then c replaces it at distance 1.
        foreach (IStatement st in myConstructorDeclaration.Body.Statements)
        {
          PsiPatternMatch curMatch = new PsiPatternMatch(memberDeclarations, parameterDeclarations);
          curMatch.Match(st);
          if (curMatch.IsMatched)
          {
            if (selectedMatch == null)
            {
              selectedMatch = curMatch;
            }
            else if (!declToIndexMap.ContainsKey(selectedMatch.ParameterDeclaration))
            {
              if (declToIndexMap.ContainsKey(curMatch.ParameterDeclaration))
              {
                selectedMatch = curMatch;
              }
            }
            else
            {
              if (declToIndexMap.ContainsKey(curMatch.ParameterDeclaration) &&
                (int) declToIndexMap[selectedMatch.ParameterDeclaration] >
                (int) declToIndexMap[curMatch.ParameterDeclaration])
              {
                selectedMatch = curMatch;
              }
            }
          }
        }
        return statement;
      }

      /// <summary>
      /// Maps each parameter declaration before the target to its distance from it: for (a, b, c,
      /// target) the map is a=3, b=2, c=1. The target and later parameters are absent, and if the
      /// target is not found the index stays 0 and the map is empty.
      /// </summary>
      private Hashtable MakeDeclToIndexMap(
        IConstructorDeclaration constructorDeclaration, IParameterDeclaration parameterDeclaration)
      {
        IParameterDeclaration[] declarations = constructorDeclaration.ParameterDeclarations;
        Hashtable result = new Hashtable(declarations.Length);
        int parameterIndex = 0;
        for (int i = 0; i < declarations.Length; i++)
        {
          if (declarations[i] == parameterDeclaration)
          {
            parameterIndex = i;
            break;
          }
        }
        for (int i = 0; i < declarations.Length && parameterIndex - i > 0; i++)
        {
          result[declarations[i]] = (parameterIndex - i);
        }
        return result;
      }
    }

    /// <summary>
    /// Recognizes a statement of the form field = parameter, where the field's declaration is one
    /// of the enclosing type's member declarations and the parameter's declaration is one of the
    /// constructor's parameters.
    /// </summary>
    protected class PsiPatternMatch
    {
      private HashSet myMemberDeclarations;
      private HashSet myParameterDeclarations;
      private IFieldDeclaration myFieldDeclaration;
      private IParameterDeclaration myParameterDeclaration;
      private IExpressionStatement myAssignmentStatement;

      public PsiPatternMatch(HashSet memberDeclarations, HashSet parameterDeclarations)
      {
        myMemberDeclarations = memberDeclarations;
        myParameterDeclarations = parameterDeclarations;
      }

      public bool IsMatched
      {
        get
        {
          return myAssignmentStatement != null && myParameterDeclaration != null && myFieldDeclaration != null;
        }
      }

      public void Match(IStatement statement)
      {
        IExpressionStatement expressionStatement = statement as IExpressionStatement;
        if (expressionStatement != null)
        {
          // Any expression statement is recorded here, even one that is not an assignment, so
          // callers must check IsMatched rather than AssignmentStatement.
          myAssignmentStatement = expressionStatement;
          IAssignmentExpression expression = expressionStatement.Expression as IAssignmentExpression;
          if (expression != null)
          {
            // A target that resolves to a member other than a field yields null through the as
            // cast, so that statement does not count.
            myFieldDeclaration = FindDeclaration(
              myMemberDeclarations, expression.Dest as IReferenceExpression) as IFieldDeclaration;
            myParameterDeclaration = (IParameterDeclaration) FindDeclaration(
              myParameterDeclarations, expression.Source as IReferenceExpression);
          }
        }
      }

      public ITypeMemberDeclaration FieldDeclaration
      {
        get { return myFieldDeclaration; }
      }

      public IParameterDeclaration ParameterDeclaration
      {
        get { return myParameterDeclaration; }
      }

      public IExpressionStatement AssignmentStatement
      {
        get { return myAssignmentStatement; }
      }

      private IDeclaration FindDeclaration(HashSet declarations, IReferenceExpression referenceExpression)
      {
        // Resolves the reference and returns the first of the resolved element's declarations that
        // the set contains; an unresolved reference, or no declaration in the set, gives null.
        if (referenceExpression != null && referenceExpression.Reference != null)
        {
          IDeclaredElement declaredElement = referenceExpression.Reference.Resolve();
          if (declaredElement != null)
          {
            foreach (IDeclaration declaration in declaredElement.GetDeclarations())
            {
              if (declarations.Contains(declaration))
              {
                return declaration;
              }
            }
          }
        }
        return null;
      }
    }
  }
}
