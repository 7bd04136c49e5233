/*
 * Carries out an introduce-field refactoring: the value of a selected expression, or of a local
 * variable's initializer, moves into a new field or constant, and its uses are rewritten to refer
 * to that field. Both constructors record the expression and its type, then Init sets defaults and
 * collects the occurrences. Callers may then change the settable properties, whose setters assert
 * combinations that agree with the dependency analysis and the Can* properties. Execute then runs
 * once: it collects the occurrences again, adds the field and any initializing assignment,
 * replaces the occurrences and, in the variable case, removes the local declaration.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceField
{
  public class IntroduceFieldRefactoring
  {
    /// <summary>
    /// Sets where the initializing assignment goes, rerunning dependency analysis on each set.
    /// FieldInitializer needs an expression with no instance members, local context or this.
    /// ClassConstructors needs no local context. CurrentMember needs a non-readonly field and a
    /// containing type member.
    /// </summary>
    public InitializationContext Context
    {
      set
      {
        DependencyUtil.DependencyResult dependencyResult = DependencyUtil.AnalyzeDependencies(myExpression);

        Logger.Assert(
          !dependencyResult.UsesInstanceMembers || value != InitializationContext.FieldInitializer,
          "!dependencyResult.UsesInstanceMembers || value != InitializationContext.FieldInitializer");

        Logger.Assert(
          !dependencyResult.UsesLocalContext || value != InitializationContext.FieldInitializer,
          "!dependencyResult.UsesLocalContext || value != InitializationContext.FieldInitializer");

        Logger.Assert(
          !dependencyResult.UsesThis || value != InitializationContext.FieldInitializer,
          "!dependencyResult.UsesThis || value != InitializationContext.FieldInitializer");

        Logger.Assert(
          !dependencyResult.UsesLocalContext || value != InitializationContext.ClassConstructors,
          "!dependencyResult.UsesLocalContext || value != InitializationContext.ClassConstructors");

        // This reads DeclareFinal as it stands when Context is set, so its result depends on the
        // order of the two sets.
        Logger.Assert(
          !myDeclareFinal || value != InitializationContext.CurrentMember,
          "!(myDeclareFinal && value == InitializationContext.CurrentMember)");

        Logger.Assert(
          myExpression.GetContainingTypeMemberDeclaration() != null || value != InitializationContext.CurrentMember,
          "myExpression.GetContainingTypeMemberDeclaration() != null || value != InitializationContext.CurrentMember");

        myContext = value;
      }
      get
      {
        return myContext;
      }
    }

    /// <summary>
    /// Starts as the expression's type or, for a variable, the variable's declared type; null is
    /// rejected.
    /// </summary>
    public IType Type
    {
      set
      {
        Logger.Assert(
          value != null,
          "value != null");

        myType = value;
      }
      get
      {
        return myType;
      }
    }

    /// <summary>
    /// Init leaves this empty, which does not pass the identifier check Execute asserts, so it must
    /// be set before Execute.
    /// </summary>
    public string FieldName
    {
      set
      {
        Logger.Assert(
          value != null,
          "value != null");

        Logger.Assert(
          ValidityChecker.IsValidIdentifier(value),
          "ValidityChecker.IsValidIdentifier(value)");

        myFieldName = value;
      }
      get
      {
        return myFieldName;
      }
    }

    /// <summary>
    /// Defaults to PRIVATE; NONE is rejected, so the field always gets an explicit modifier.
    /// </summary>
    public AccessRights AccessRights
    {
      set
      {
        Logger.Assert(
          value != AccessRights.NONE,
          "value != AccessRights.NONE");

        myAccessRights = value;
      }
      get
      {
        return myAccessRights;
      }
    }

    public bool DeclareFinal
    {
      set
      {
        myDeclareFinal = value;
      }
      get
      {
        return myDeclareFinal;
      }
    }

    /// <summary>
    /// Besides what CanCreateConstant checks, the context must already be FieldInitializer, so
    /// Context has to be set before this becomes true.
    /// </summary>
    public bool DeclareConstant
    {
      set
      {
        Logger.Assert(
          !value || myExpression.IsCompileTimeConstant(),
          "!(value && !myExpression.IsCompileTimeConstant())");

        Logger.Assert(
          !value || myContext == InitializationContext.FieldInitializer,
          "!(value && myContext != InitializationContext.FieldInitializer)");

        Logger.Assert(
          !value || myVariable == null,
          "!(value && myVariable != null)");

        myDeclareConstant = value;
      }
      get
      {
        return myDeclareConstant;
      }
    }

    /// <summary>
    /// For a variable this must stay true: CleanUp removes the declaration, and any reference left
    /// behind would have nothing to resolve to.
    /// </summary>
    public bool ReplaceAllOccurences
    {
      set
      {
        Logger.Assert(
          value || myVariable == null,
          "!(!value && myVariable != null)");

        myReplaceAllOccurences = value;
      }
      get
      {
        return myReplaceAllOccurences;
      }
    }

    // Read-only properties
    public IExpression Expression
    {
      get
      {
        return myExpression;
      }
    }

    public IVariable Variable
    {
      get
      {
        return myVariable;
      }
    }

    public IExpression[] Occurences
    {
      get
      {
        return myOccurences;
      }
    }

    /// <summary>
    /// Inside a constructor initializer's argument no instance exists yet, so the field must be
    /// static there even in an instance constructor.
    /// </summary>
    public bool IsStatic
    {
      get
      {
        return myUsedInConstructorInitializer || myExpression.GetContainingTypeMemberDeclaration().IsStatic;
      }
    }

    /// <summary>
    /// Only member kinds with statement bodies qualify; a constant has no assignment statement, and
    /// a constructor initializer's argument runs before any body statement.
    /// </summary>
    public bool CanCreateInCurrentMethod
    {
      get
      {
        if (myDeclareConstant)
        {
          return false;
        }

        ITypeMemberDeclaration typeMemberDeclaration = myExpression.GetContainingTypeMemberDeclaration();
        return (typeMemberDeclaration is IMethodDeclaration
          || typeMemberDeclaration is IPropertyDeclaration
          || typeMemberDeclaration is IIndexerDeclaration
          || typeMemberDeclaration is IConstructorDeclaration
          || typeMemberDeclaration is IDestructorDeclaration) && !myUsedInConstructorInitializer;
      }
    }

    /// <summary>
    /// The same dependency analysis as the Context setter, run again here.
    /// </summary>
    public bool CanCreateInConstructors
    {
      get
      {
        if (myDeclareConstant)
        {
          return false;
        }

        DependencyUtil.DependencyResult dependencyResult = DependencyUtil.AnalyzeDependencies(myExpression);
        return !dependencyResult.UsesLocalContext && !myUsedInConstructorInitializer;
      }
    }

    /// <summary>
    /// Mirrors the three FieldInitializer asserts in the Context setter; unlike its siblings it
    /// does not look at DeclareConstant.
    /// </summary>
    public bool CanCreateInInitializer
    {
      get
      {
        DependencyUtil.DependencyResult dependencyResult = DependencyUtil.AnalyzeDependencies(myExpression);
        return !dependencyResult.UsesLocalContext && !dependencyResult.UsesInstanceMembers && !dependencyResult.UsesThis;
      }
    }

    public bool CanCreateConstant
    {
      get
      {
        return myExpression.IsCompileTimeConstant() && myVariable == null;
      }
    }

    // Constructors and initialization
    public IntroduceFieldRefactoring(IExpression expression)
    {
      // The type is taken from the selected expression itself, before the walk below moves the
      // local variable to the outermost expression.
      myExpression = expression;
      myType = PsiUtil.GetExpressionType(expression);
      PsiUtil.CheckExpression(expression);

      // now expression is top-level one;
      for(; expression.GetContainingExpression() != null; expression = expression.GetContainingExpression());
      // Because the outermost expression is tested, selecting a in base(a + 1) still counts as use
      // in a constructor initializer.
      IArgument argument = ArgumentNavigator.GetByValue(expression);
      if (argument != null)
      {
        IConstructorInitializer constructorInitializer = ConstructorInitializerNavigator.GetByArgument(argument);
        myUsedInConstructorInitializer = constructorInitializer != null;
      }

      // Here no context is valid: local context rules out FieldInitializer, and use in a
      // constructor initializer rules out both CurrentMember and ClassConstructors, so
      // construction fails.
      DependencyUtil.DependencyResult dependecyResult = DependencyUtil.AnalyzeDependencies(myExpression);
      if (dependecyResult.UsesLocalContext && myUsedInConstructorInitializer)
      {
        throw new UsedInConstructorInitializerAndUsesLocalContextException();
      }

      Init();
    }

    /// <summary>
    /// Takes the variable's single declaration and uses its initializer as the expression; a
    /// declaration without one throws. myUsedInConstructorInitializer stays false on this path.
    /// </summary>
    public IntroduceFieldRefactoring(ILocalVariable localVariable)
    {
      Logger.Assert(
        localVariable != null,
        "localVariable != null");

      Logger.Assert(
        localVariable.GetDeclarations().Length == 1,
        "localVariable.GetDeclarations().Length == 1");

      ILocalVariableDeclaration localVariableDeclaration = (ILocalVariableDeclaration) localVariable.GetDeclarations()[0];
      IExpression initializerExpression = PsiUtil.GetInitializerExpression(localVariableDeclaration);
      if (initializerExpression == null)
      {
        throw new VariableDoesNotHaveInitializerException(localVariable.ShortName);
      }
      myExpression = initializerExpression;
      myVariable = localVariable;
      // The declared type wins over the initializer's type, so for object o = "x" the field is an
      // object, not a string.
      myType = myVariable.Type;

      Init();
    }

    private void Init()
    {
      myAccessRights = AccessRights.PRIVATE;
      myDeclareFinal = false;

      // Use in a constructor initializer forces FieldInitializer even when CanCreateInInitializer
      // is false, since the other two contexts are not possible there.
      if (CanCreateInInitializer || myUsedInConstructorInitializer)
      {
        myContext = InitializationContext.FieldInitializer;
      }
      else
      {
        myContext = InitializationContext.CurrentMember;
      }

      myReplaceAllOccurences = true;

      myFieldName = string.Empty;

      FindOccurences();
    }

    // Public methods
    public void Execute()
    {
      // Creating the field comes first because the replacement reference is built from it, and
      // CleanUp comes last so the declaration goes only after its uses are rewritten.
      Logger.Assert(
        ValidityChecker.IsValidIdentifier(myFieldName),
        "ValidityChecker.IsValidIdentifier(myFieldName)");

      // occurences can be changed during refactorings so this is a fail safe.
      FindOccurences();

      ITypeMember field = CreateFieldOrConstant();
      Logger.Assert(
        field != null,
        "field != null");

      ReplaceOccurences(field);

      CleanUp();
    }

    /// <summary>
    /// Both branches replace myOccurences with a new array. For a variable, every reference found
    /// in its accessibility domain is cast to IReferenceExpression, and the initializer itself is
    /// not among them.
    /// </summary>
    private void FindOccurences()
    {
      if (myVariable == null)
      {
        myOccurences = CodeInsightUtil.FindOccurences(myExpression);
      }
      else
      {
        IReference[] references = myVariable.GetManager().Finder.FindReferences(myVariable, myVariable.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);
        myOccurences = new IExpression[references.Length];
        for (int i = 0; i < references.Length; i++)
        {
          IReference reference = references[i];
          myOccurences[i] = (IReferenceExpression) reference.GetElement();
        }
      }
    }

    /// <summary>
    /// Only this variable's declaration is taken out of its declaration statement, so in int a = 1,
    /// b = 2 the declaration of b remains. The assert demands that such a statement exists.
    /// </summary>
    private void CleanUp()
    {
      if (myVariable != null)
      {
        ILocalVariableDeclaration localVariableDeclaration = (ILocalVariableDeclaration) myVariable.GetDeclarations()[0];
        IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(localVariableDeclaration);
        Logger.Assert(declarationStatement != null, "declarationStatement != null");
        declarationStatement.RemoveVariableDeclaration(localVariableDeclaration);
      }
    }

    private void ReplaceOccurences(ITypeMember fieldOrConstant)
    {
      Logger.Assert(
        myExpression != null,
        "myExpression != null");

      Logger.Assert(
        myExpression.GetManager() != null,
        "myExpression.GetManager() != null");

      // One reference expression is built from the field and passed to every ReplaceOccurence
      // call.
      IExpression fieldReference = myExpression.GetManager().ElementFactory.CreateExpression("$0", new object[] {fieldOrConstant});
      if (myVariable == null)
      {
        if (myReplaceAllOccurences)
        {
          foreach (IExpression occurence in myOccurences)
          {
            ReplaceOccurence(occurence, fieldReference);
          }
        }
        else
        {
          // Only the selected expression changes; other equal expressions keep their own code.
          ReplaceOccurence(myExpression, fieldReference);
        }
      }
      else
      {
        // With a variable and ReplaceAllOccurences false nothing would be replaced; the
        // ReplaceAllOccurences setter rules that out.
        if (myReplaceAllOccurences)
        {
          foreach (IExpression occurence in myOccurences)
          {
            ReplaceOccurence(occurence, fieldReference);
          }
        }
      }
    }

    private void ReplaceOccurence(IExpression occurence, IExpression fieldReference)
    {
      // If the selected expression makes up a whole statement, such as Foo(); its evaluation now
      // lives in the field's initializer or assignment. A bare field reference is not a valid C#
      // statement, so the statement is removed; outside a block it is left unchanged.
      if (occurence == myExpression)
      {
        IStatement containingStatement = occurence.GetContainingStatement();
        if (containingStatement is IExpressionStatement && ((IExpressionStatement) containingStatement).Expression.Equals(myExpression))
        {
          IBlock block = BlockNavigator.GetByStatement(containingStatement);
          if (block != null)
          {
            block.RemoveStatement(containingStatement);
          }
          return;
        }
      }
      occurence.ReplaceBy(fieldReference);
    }

    /// <summary>
    /// The containing type must be a class or struct. With FieldInitializer the expression goes
    /// into the declaration, as const when DeclareConstant is set. Otherwise the field is declared
    /// bare and a separate field = expression; statement is inserted.
    /// </summary>
    private ITypeMember CreateFieldOrConstant()
    {
      ITypeDeclaration typeDeclaration = myExpression.GetContainingTypeDeclaration();
      ITypeMemberDeclaration typeMemberDeclaration = myExpression.GetContainingTypeMemberDeclaration();
      Logger.Assert(typeDeclaration != null, "typeDeclaration != null");
      Logger.Assert(typeMemberDeclaration != null, "typeMemberDeclaration != null");

      IClassDeclaration classDeclaration = typeDeclaration as IClassDeclaration;
      IStructDeclaration structDeclaration = typeDeclaration as IStructDeclaration;
      Logger.Assert(classDeclaration != null || structDeclaration != null, "classDeclaration != null || structDeclaration != null");

      ITypeMemberDeclaration fieldDeclaration = null;
      if (myContext != InitializationContext.FieldInitializer)
      {
        fieldDeclaration = (IFieldDeclaration) myExpression.GetManager().ElementFactory.CreateTypeMemberDeclaration("$0 $1;", new object[] {myType, myFieldName});
      }
      else
      {
        if (myDeclareConstant)
        {
          fieldDeclaration = myExpression.GetManager().ElementFactory.CreateTypeMemberDeclaration("const $0 $1 = $2;", new object[] {myType, myFieldName, myExpression});
        }
        else
        {
          fieldDeclaration = myExpression.GetManager().ElementFactory.CreateTypeMemberDeclaration("$0 $1 = $2;", new object[] {myType, myFieldName, myExpression});
        }
      }
      fieldDeclaration.SetAccessRights(myAccessRights);
      if (myDeclareFinal)
      {
        fieldDeclaration.SetReadonly(true);
      }
      // Static-ness follows IsStatic, so the constructor-initializer case is reflected here.
      fieldDeclaration.SetStatic(IsStatic);

      if (classDeclaration != null)
      {
        fieldDeclaration = classDeclaration.AddTypeMemberDeclaration(fieldDeclaration);
      }
      else if (structDeclaration != null)
      {
        fieldDeclaration = structDeclaration.AddTypeMemberDeclaration(fieldDeclaration);
      }

      // The field element is read from the declaration returned by AddTypeMemberDeclaration, not
      // from the factory's copy, so it refers to the member now in the type.
      ITypeMember field = (ITypeMember) fieldDeclaration.DeclaredElement;
      if (myContext != InitializationContext.FieldInitializer)
      {
        IStatement initializerStatement = myExpression.GetManager().ElementFactory.CreateStatement("$0 = $1;", new object[] {field, myExpression});
        Logger.Assert(
          initializerStatement != null,
          "initializerStatement != null");

        if (myContext == InitializationContext.ClassConstructors)
        {
          // Only one of the two declarations is non-null, as the assert above requires.
          IConstructorDeclaration[] constructorDeclarations = classDeclaration != null ? classDeclaration.ConstructorDeclarations : structDeclaration.ConstructorDeclarations;
          // A type with no matching constructor gets an empty one, so the assignment has somewhere to go.
          bool hasMatchingConstructor = false;
          foreach (IConstructorDeclaration existingConstructor in constructorDeclarations)
          {
            if (existingConstructor.IsStatic == IsStatic)
            {
              hasMatchingConstructor = true;
            }
          }
          if (!hasMatchingConstructor)
          {
            IConstructorDeclaration constructorDeclaration = myExpression.GetManager().ElementFactory.CreateConstructorDeclaration();
            // The factory's constructor is "public C()": it takes the type's name, and a static
            // one has no access modifier.
            constructorDeclaration.SetName(typeDeclaration.DeclaredName);
            if (IsStatic)
            {
              constructorDeclaration.SetStatic(true);
              constructorDeclaration.SetAccessRights(AccessRights.NONE);
            }
            if (classDeclaration != null)
            {
              constructorDeclaration = (IConstructorDeclaration) classDeclaration.AddTypeMemberDeclaration(constructorDeclaration);
            }
            else
            {
              constructorDeclaration = (IConstructorDeclaration) structDeclaration.AddTypeMemberDeclaration(constructorDeclaration);
            }
            // When a constructor was just added, it is the only one the loop below visits.
            constructorDeclarations = new IConstructorDeclaration[] {constructorDeclaration};
          }

          foreach (IConstructorDeclaration constructorDeclaration in constructorDeclarations)
          {
            // Only constructors whose static-ness matches the field's receive the assignment.
            if (constructorDeclaration.IsStatic == IsStatic)
            {
              IStatement before = null;
              // In the constructor that holds the expression, the assignment is placed before the
              // anchor so it runs before any use. Other constructors pass a null anchor.
              if (constructorDeclaration.Equals(myExpression.GetContainingTypeMemberDeclaration()))
              {
                before = GetAnchor();
              }
              ((_IBlock) constructorDeclaration.Body).AddStatementBefore(initializerStatement, before);
            }
          }
        }
        else
        {
          Logger.Assert(
            myContext == InitializationContext.CurrentMember,
            "myInitializationContext == InitializationContext.CurrentMember");
          // CurrentMember places the assignment at the anchor inside the member that contains the
          // expression.
          IStatement before = GetAnchor();
          ExpressionUtil.InsertStatementBefore(initializerStatement, before);
        }
      }

      return field;
    }

    /// <summary>
    /// Finds a statement from which every occurrence is visible. In the variable case the
    /// initializer is added, because myOccurences holds only the variable's references.
    /// </summary>
    private IStatement GetAnchor()
    {
      ArrayList occurences = new ArrayList(myOccurences);
      if (myVariable != null)
      {
        occurences.Add(myExpression);
      }
      IStatement anchor = ExpressionUtil.GetStatementToBeVisibleFromAll((IExpression[]) occurences.ToArray(typeof(IExpression)));
      Logger.Assert(anchor != null, "anchor != null");
      return anchor;
    }

    // Private fields
    private IExpression myExpression;
    /// <summary>
    /// Null when the refactoring started from an expression; several branches test this.
    /// </summary>
    private IVariable myVariable;
    private AccessRights myAccessRights;
    private InitializationContext myContext;
    private bool myDeclareFinal;
    private bool myReplaceAllOccurences;
    private IType myType;
    private string myFieldName;
    private IExpression[] myOccurences;
    /// <summary>
    /// True when the outermost expression is an argument of a constructor initializer; it forces a
    /// static field and FieldInitializer.
    /// </summary>
    private bool myUsedInConstructorInitializer;
    private bool myDeclareConstant;

    // Types
    public enum InitializationContext
    {
      /// <summary>
      /// CurrentMember assigns in the containing member, FieldInitializer puts the expression in
      /// the declaration, and ClassConstructors assigns in every constructor of matching
      /// static-ness.
      /// </summary>
      CurrentMember,
      FieldInitializer,
      ClassConstructors,
      // The names the add-in's dialog uses for the same places
      CURRENT_MEMBER = CurrentMember,
      FIELD_INITIALIZER = FieldInitializer,
      CONSTRUCTOR = ClassConstructors
    }
  }
}
