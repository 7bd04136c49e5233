/*
 * Static helpers that refactorings use to inspect and rewrite the code model. They walk interface
 * hierarchies, classify expressions and rewrite expressions and declarations in place. GetMembers
 * and GetSuperInterfaces share the recursive AddSuperInterfaces walk. DeclareTemporaryVariable
 * runs CheckExpression and GetExpressionType before it extracts an expression into a new local.
 * GetImplementingMember and HasDangerousSideEffects hand their work to the nested
 * ImplementorConsumer and DangerousPartsFinder. The Transform methods turn increment, decrement
 * and compound-assignment forms into plain operator expressions, and return null for operators
 * they do not handle.
 */
#region Using directives

using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;

using Constraint=JetBrains.MelbeTra.Psi.ExpectedTypes.CompositeConstraint;


#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  public sealed class PsiUtil
  {
    #region Constructors

    /// <summary>
    /// The class holds only static members, so the private constructor keeps it from being
    /// instantiated.
    /// </summary>
    private PsiUtil()
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Collects the overridable members declared by the interface itself, then those of each
    /// interface it transitively extends, in the order GetSuperInterfaces yields them; other member
    /// kinds are skipped. Each superinterface appears once in that list, so its members are added
    /// once even when it is reached through two paths.
    /// </summary>
    public static IOverridableMember[] GetMembers(IInterface @interface)
    {
      ArrayList members = new ArrayList();
      foreach (ITypeMember typeMember in @interface.GetMembers())
      {
        if (typeMember is IOverridableMember)
        {
          members.Add(typeMember);
        }
      }
      foreach (IInterface superIInterface in GetSuperInterfaces(@interface))
      {
        foreach (ITypeMember typeMember in superIInterface.GetMembers())
        {
          if (typeMember is IOverridableMember)
          {
            members.Add(typeMember);
          }
        }
      }

      return (IOverridableMember[])members.ToArray(typeof(IOverridableMember));
    }

    /// <summary>
    /// Returns the transitive superinterfaces in the depth-first order that AddSuperInterfaces
    /// produces, each one only once.
    /// </summary>
    public static IInterface[] GetSuperInterfaces(IInterface @interface)
    {
      ArrayList interfaces = new ArrayList();
      AddSuperInterfaces(@interface, interfaces);

      return (IInterface[])interfaces.ToArray(typeof(IInterface));
    }

    /// <summary>
    /// Appends each interface reachable through the supertypes of i in pre-order, so a direct
    /// supertype comes before its own supertypes. For I : A, B with A : C, the list becomes A, C,
    /// B. The list doubles as the visited set, so an interface already present is neither added
    /// again nor descended into.
    /// </summary>
    public static void AddSuperInterfaces(IInterface i, ArrayList interfaces)
    {
      IDeclaredType[] types = i.GetSuperTypes();
      foreach (IDeclaredType type in types)
      {
        // The object type may appear among the supertypes and is not an interface, so it is
        // skipped. Every other supertype is expected to resolve to an interface.
        if (type.Equals(type.GetManager().Predefined.Type.Object))
          continue;
        ITypeElement typeElement = type.GetTypeElement();
        Logger.Assert(typeElement is IInterface, "typeElement is IInterface");

        if (!interfaces.Contains(typeElement))
        {
          interfaces.Add(typeElement);
          AddSuperInterfaces((IInterface) typeElement, interfaces);
        }
      }
    }

    /// <summary>
    /// Tells whether the reference names an entry in a type's base list. That is the extends list
    /// of its containing class, the implemented-interface list of a struct, or the
    /// extended-interface list of an interface. Each entry's qualification element is compared with
    /// the reference's element. Returns false when the reference lies outside any type declaration.
    /// </summary>
    public static bool IsExtensionListReference(IReference reference)
    {
      Logger.Assert(reference != null, "reference != null");
      if (reference == null)
      {
        throw new ArgumentNullException("reference");
      }
      Logger.Assert(reference.IsValid(), "reference.IsValid()");
      if (!reference.IsValid())
      {
        throw new ArgumentException("reference.IsValid()");
      }

      IElement element = reference.GetElement();
      ITypeDeclaration typeDeclaration = element.GetContainingTypeDeclaration();
      if (typeDeclaration != null)
      {
        IExtendsListNode extendsList = null;

        // A declaration that is none of the three kinds leaves extendsList null, and the method
        // returns false.
        IClassDeclaration classDeclaration = typeDeclaration as IClassDeclaration;
        if (classDeclaration != null)
        {
          IClassDeclarationNode classDeclarationNode = (IClassDeclarationNode) classDeclaration.ToTreeNode();
          extendsList = classDeclarationNode.ExtendsList;
        }

        IStructDeclaration structDeclaration = typeDeclaration as IStructDeclaration;
        if (structDeclaration != null)
        {
          IStructDeclarationNode structDeclarationNode = (IStructDeclarationNode) structDeclaration.ToTreeNode();
          extendsList = structDeclarationNode.ImplementedInterfacesList;
        }

        IInterfaceDeclaration interfaceDeclaration = typeDeclaration as IInterfaceDeclaration;
        if (interfaceDeclaration != null)
        {
          IInterfaceDeclarationNode interfaceDeclarationNode = (IInterfaceDeclarationNode) interfaceDeclaration.ToTreeNode();
          extendsList = interfaceDeclarationNode.ExtendedInterfaces;
        }

        if (extendsList != null)
        {
          foreach (IDeclaredTypeUsageNode usageNode in extendsList.ExtendedInterfaces)
          {
            IReferenceNameNode referenceNameNode = usageNode.Qualification;
            // Elements are compared by identity, so the reference matches only the entry whose
            // name node it was taken from.
            if (referenceNameNode != null && referenceNameNode.ToElement() == element)
            {
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// For the null literal, the null type is replaced by object, so a variable declared from the
    /// result gets a usable type; any other type is returned as is.
    /// </summary>
    public static IType GetExpressionType(IExpression expression)
    {
      Logger.Assert(expression != null, "expression != null");
      if (expression == null)
      {
        throw new ArgumentNullException("expression");
      }

      IType type = expression.Type();

      Logger.Assert(type != null, "type != null");

      Predefined predefinedTypes = expression.GetManager().Predefined;
      if (type.Equals(predefinedTypes.Type.Null))
      {
        return predefinedTypes.Type.Object;
      }

      return type;
    }

    /// <summary>
    /// Throws when the expression cannot stand as a value. That covers a reference resolving to a
    /// type element, an expression of unknown type, a void expression and an expression of method
    /// type. Otherwise it returns normally.
    /// </summary>
    public static void CheckExpression(IExpression expression)
    {
      Logger.Assert(expression != null, "expression != null");
      if (expression == null)
      {
        throw new ArgumentNullException("expression");
      }

      if (expression is IReferenceExpression && ((IReferenceExpression) expression).Reference.Resolve() is ITypeElement)
      {
        throw new UnknownExpressionTypeException();
      }

      IType type = expression.Type();
      if (type.Equals(expression.GetManager().Predefined.Type.Unknown))
      {
        throw new UnknownExpressionTypeException();
      }
      if (type.Equals(expression.GetManager().Predefined.Type.Void))
      {
        throw new VoidExpressionException();
      }
      if (type is IMethodType)
      {
        throw new MethodTypeException();
      }
    }

    /// <summary>
    /// Only object creation expressions count as dangerous here, whether the expression is one
    /// itself or contains one.
    /// </summary>
    public static bool HasDangerousSideEffects(IExpression expression)
    {
      Logger.Assert(expression != null, "expression != null");

      DangerousPartsFinder dangerousPartsFinder = new DangerousPartsFinder();
      // The root is checked explicitly so that an expression that is itself an object creation
      // counts. ProcessingIsFinished turns true on the first hit, which the descendant walk can
      // use to stop.
      dangerousPartsFinder.ProcessBeforeInterior(expression);
      expression.ProcessDescendants(dangerousPartsFinder);

      return dangerousPartsFinder.HasDangerousParts;
    }

    /// <summary>
    /// Declares a new local just before the statement that all uses can see, initialised with the
    /// expression. The expression is then replaced by a reference to that local, and the local is
    /// returned. On return, the ref parameter points at the new reference expression. It throws as
    /// CheckExpression does for unusable expressions.
    /// </summary>
    public static ILocalVariable DeclareTemporaryVariable(ref IExpression expression)
    {
      Logger.Assert(expression != null, "expression != null");
      Logger.Assert(expression.GetContainingStatement() != null, "expression.GetContainingStatement() != null");
      Logger.Assert(expression.GetType() != null, "expression.GetType() != null");

      CheckExpression(expression);

      IStatement statement = ExpressionUtil.GetStatementToBeVisibleFromAll(new IExpression[] {expression});
      Logger.Assert(statement != null, "statement != null");

      // The name comes from the expression, else from its type, else "temp"; the chosen base is
      // then shaped to local-variable naming style.
      string baseName = NameBuilder.BuildFromExpression(expression);
      if (baseName.Length == 0)
        baseName = NameBuilder.BuildFromType(GetExpressionType(expression));
      if (baseName.Length == 0)
        baseName = "temp";
      
      NameBuilder.Names names = new NameBuilder.Names();
      names.Add(baseName);

      baseName = names.GetBestName(NamingEntityKind.LocalVariable);

      // Tries the base name, then base1, base2 and so on, until no unresolvable conflict remains.
      // With base "count" conflicting twice, the local is named "count2".
      int counter = 1;
      string name = baseName;
      for(;;)
      {
        NewLocalElementConflictSearcher conflictSeacher = new NewLocalElementConflictSearcher(CodeInsightUtil.GetScope(expression), statement, name, new IDeclaredElement[0]);

        conflictSeacher.SearchConflicts();

        if (conflictSeacher.NonResolveableConflicts.Length == 0)
        {
          // Resolvable conflicts are fixed before the tree is modified.
          conflictSeacher.FixResolveableConflicts();

          // The declaration is built from the original expression before ReplaceBy runs, so its
          // initialiser holds that expression. The pattern gives text such as "string name =
          // GetName();".
          IDeclarationStatement declarationStatement = (IDeclarationStatement) expression.GetManager().ElementFactory.CreateStatement("$0 $1 = $2;", GetExpressionType(expression), name, expression);
          Logger.Assert(declarationStatement != null, "declarationStatement != null");

          // ReplaceBy's result is stored in the ref parameter, so the caller holds the reference
          // now in the tree rather than the replaced original.
          expression = (IExpression) expression.ReplaceBy(expression.GetManager().ElementFactory.CreateReferenceExpression(name));
          Logger.Assert(declarationStatement.VariableDeclarations.Length == 1, "declarationStatement.VariableDeclarations.Length == 1");

          ExpressionUtil.InsertStatementBefore(declarationStatement, statement);
          return (ILocalVariable) declarationStatement.VariableDeclarations[0].DeclaredElement;
        }

        name = baseName + counter++;
      }
    }

    /// <summary>
    /// Works on the immediate inheritors of the constructor's containing type, found in the
    /// solution-wide search domain. Each of their constructor declarations without an initialiser
    /// gets a base constructor initialiser from the factory. The values returned by SetInitializer
    /// are collected and returned. Declarations that already have an initialiser are left alone.
    /// </summary>
    public static IConstructorInitializer[] AddExplicitDefaultConstructorDelegations(IConstructor constructor)
    {
      Logger.Assert(constructor != null, "constructor != null");

      ArrayList resultDeclarations = new ArrayList();

      ITypeElement typeElement = constructor.GetContainingType();
      PsiManager manager = typeElement.GetManager();

      ITypeElement[] inheritors = manager.Finder.FindImmediateInheritors(typeElement, SearchDomainFactory.CreateSearchDomain(manager.Solution, false), NullProgressIndicator.INSTANCE);

      foreach (ITypeElement inheritor in inheritors)
      {
        IConstructor[] consturctors = inheritor.Constructors;
        foreach (IConstructor inheritorsConstructor in consturctors)
        {
          foreach (IDeclaration declaration in inheritorsConstructor.GetDeclarations())
          {
            IConstructorDeclaration inheritorConstructorDeclaration = (IConstructorDeclaration) declaration;
            if (inheritorConstructorDeclaration.Initializer == null)
            {
              IConstructorInitializer initializer = inheritorConstructorDeclaration.GetManager().ElementFactory.CreateBaseConstructorInitializer();
              resultDeclarations.Add(inheritorConstructorDeclaration.SetInitializer(initializer));
            }
          }
        }
      }

      return (IConstructorInitializer[]) resultDeclarations.ToArray(typeof(IConstructorInitializer));
    }

    /// <summary>
    /// Turns a prefix ++ or -- into the value it stores: for ++x with operand x the result is "x +
    /// 1". Any other unary operator yields null.
    /// </summary>
    public static IExpression TransformUnaryExpression(IUnaryOperatorExpression unaryOperatorExpression, IExpression operand)
    {
      Logger.Assert(unaryOperatorExpression != null, "unaryOperatorExpression != null");
      Logger.Assert(operand != null, "operand != null");

      IExpression newOperand = null;
      switch (unaryOperatorExpression.UnaryOperatorType)
      {
        case UnaryOperatorType.MINUSMINUS:
          newOperand = unaryOperatorExpression.GetManager().ElementFactory.CreateExpression("$0 - 1", operand);
          break;
        case UnaryOperatorType.PLUSPLUS:
          newOperand = unaryOperatorExpression.GetManager().ElementFactory.CreateExpression("$0 + 1", operand);
          break;
      }

      return newOperand;
    }

    /// <summary>
    /// Same as TransformUnaryExpression for postfix x++ and x--; any other postfix operator yields
    /// null.
    /// </summary>
    public static IExpression TransformPostfixExpression(IPostfixOperatorExpression postfixOperatorExpression, IExpression operand)
    {
      Logger.Assert(postfixOperatorExpression != null, "postfixOperatorExpression != null");
      Logger.Assert(operand != null, "operand != null");

      IExpression newOperand = null;
      switch (postfixOperatorExpression.PostfixOperatorType)
      {
        case PostfixOperatorType.MINUSMINUS:
          newOperand = postfixOperatorExpression.GetManager().ElementFactory.CreateExpression("$0 - 1", operand);
          break;
        case PostfixOperatorType.PLUSPLUS:
          newOperand = postfixOperatorExpression.GetManager().ElementFactory.CreateExpression("$0 + 1", operand);
          break;
      }

      return newOperand;
    }

    /// <summary>
    /// Builds the binary expression that a compound assignment stores, combining the given operand
    /// with the assignment's source. For a += b with operand a, this gives "a + b". Plain
    /// assignment and any type not listed yield null.
    /// </summary>
    public static IExpression TransformComplexAssignment(IAssignmentExpression assignmentExpression, IExpression operand)
    {
      Logger.Assert(assignmentExpression != null, "assignmentExpression != null");
      Logger.Assert(operand != null, "operand != null");

      IExpression source = assignmentExpression.Source;

      IExpression operation = null;

      PsiManager psiManager = assignmentExpression.GetManager();

      switch (assignmentExpression.AssignmentType)
      {
        case AssignmentType.ANDEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 & $1", operand, source);
          break;
        case AssignmentType.ASTERISKEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 * $1", operand, source);
          break;
        case AssignmentType.DIVEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 / $1", operand, source);
          break;
        case AssignmentType.GTGTEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 >> $1", operand, source);
          break;
        case AssignmentType.LTLTEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 << $1", operand, source);
          break;
        case AssignmentType.MINUSEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 - $1", operand, source);
          break;
        case AssignmentType.OREQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 | $1", operand, source);
          break;
        case AssignmentType.PERCEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 % $1", operand, source);
          break;
        case AssignmentType.PLUSEQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 + $1", operand, source);
          break;
        case AssignmentType.XOREQ:
          operation = psiManager.ElementFactory.CreateExpression("$0 ^ $1", operand, source);
          break;
      }

      return operation;
    }

    /// <summary>
    /// Gives the value itself for an expression initialiser and a new array creation expression for
    /// an array initialiser; it is null otherwise, including when there is no initialiser.
    /// </summary>
    public static IExpression GetInitializerExpression(ILocalVariableDeclaration variableDeclaration)
    {
      IExpression expression = null;

      IVariableInitializer variableInitializer = variableDeclaration.Initial;
      if (variableInitializer is IExpressionInitializer)
      {
        expression = ((IExpressionInitializer) variableInitializer).Value;
      }

      if (variableInitializer is IArrayInitializer)
      {
        IVariable variable = (IVariable) variableDeclaration.DeclaredElement;
        // Placeholders are filled from the element initialisers, with T the variable type's
        // presentable name. Three elements give "new T{$0, $1, $2}", and none give "new T{}".
        string exprText = "new " + variable.Type.PresentableName + "{";
        IVariableInitializer[] elementInitializers = ((IArrayInitializer) variableInitializer).ElementInitializers;
        for (int i = 0; i < elementInitializers.Length - 1; i++)
        {
          exprText += "$" + i + ", ";
        }

        if (elementInitializers.Length > 0)
        {
          exprText += "$" + (elementInitializers.Length - 1);
        }

        exprText += "}";

        expression = variable.GetManager().ElementFactory.CreateExpression(exprText, elementInitializers);
      }

      return expression;
    }

    /// <summary>
    /// Sets bodies to null for methods and constructors, and for every accessor of properties,
    /// events and indexers; other member declarations are left unchanged.
    /// </summary>
    public static void KillBody(ITypeMemberDeclaration typeMemberDeclaration)
    {
      if (typeMemberDeclaration is IMethodDeclaration)
      {
        ((IMethodDeclaration) typeMemberDeclaration).SetBody(null);
        return;
      }
      if (typeMemberDeclaration is IConstructorDeclaration)
      {
        ((IConstructorDeclaration) typeMemberDeclaration).SetBody(null);
        return;
      }
      if (typeMemberDeclaration is IPropertyDeclaration)
      {
        foreach (IAccessorDeclaration accessorDeclaration in ((IPropertyDeclaration) typeMemberDeclaration).AccessorDeclarations)
        {
          accessorDeclaration.SetBody(null);
        }
        return;
      }
      if (typeMemberDeclaration is IEventDeclaration)
      {
        foreach (IAccessorDeclaration accessorDeclaration in ((IEventDeclaration) typeMemberDeclaration).AccessorDeclarations)
        {
          accessorDeclaration.SetBody(null);
        }
        return;
      }
      if (typeMemberDeclaration is IIndexerDeclaration)
      {
        foreach (IAccessorDeclaration accessorDeclaration in ((IIndexerDeclaration) typeMemberDeclaration).AccessorDeclarations)
        {
          accessorDeclaration.SetBody(null);
        }
      }
    }

    /// <summary>
    /// Asks the finder for all members implementing the interface member and keeps the one declared
    /// directly in the class. Returns null when the class itself declares none.
    /// </summary>
    public static ITypeMember GetImplementingMember(IOverridableMember interfaceMember, IClass @class)
    {
      Logger.Assert(interfaceMember != null, "interfaceMember != null");
      Logger.Assert(@class != null, "@class != null");
      Logger.Assert(interfaceMember.GetContainingType() is IInterface, "interfaceMember.GetContainingType() is IInterface");
      Logger.Assert(@class.IsSubtypeOf(interfaceMember.GetContainingType()), "@class.IsSubtypeOf(interfaceMember.GetContainingType())");

      IFinder finder = @class.GetManager().Finder;

      ImplementorConsumer implementorConsumer = new ImplementorConsumer(@class);

      finder.FindImplementingMembers(interfaceMember, interfaceMember.GetAccessibilityDomain(), implementorConsumer, false, NullProgressIndicator.INSTANCE);

      return implementorConsumer.OverridableMember;
    }

    #endregion

    #region Private classes

    /// <summary>
    /// Narrows finder results to a member whose containing type is exactly myClass; a later match
    /// overwrites an earlier one.
    /// </summary>
    private class ImplementorConsumer : IFindResultConsumer
    {
      #region Constructors

      public ImplementorConsumer(IClass @class)
      {
        Logger.Assert(@class != null, "@class != null");

        myClass = @class;
      }

      #endregion

      #region Public properties

      public IOverridableMember OverridableMember
      {
        get { return myOverridableMember; }
      }

      #endregion

      #region IFindResultConsumer implementation

      /// <summary>
      /// Every item is cast to an overridable member, so any other kind throws an
      /// InvalidCastException. Returns true only when the item belongs to myClass.
      /// </summary>
      public bool AddOccurrence(object item)
      {
        IOverridableMember overridableMember = (IOverridableMember) item;

        if (overridableMember.GetContainingType() == myClass)
        {
          myOverridableMember = overridableMember;
          return true;
        }

        return false;
      }

      /// <summary>
      /// The result is always a one-element array, which holds null when nothing matched.
      /// </summary>
      public object[] GetResults()
      {
        return new object[] {myOverridableMember};
      }

      #endregion

      #region Private data
      
      private IClass myClass;
      private IOverridableMember myOverridableMember;
      
      #endregion
    }

    /// <summary>
    /// Flags object creation expressions. Once set, the flag stays set and also reports processing
    /// as finished.
    /// </summary>
    private class DangerousPartsFinder : IRecursiveElementProcessor
    {
      #region Public properties

      public bool HasDangerousParts
      {
        get
        {
          return myHasDangerousParts;
        }
      }

      #endregion

      #region IRecursiveElementProcessor implementation

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get
        {
          return myHasDangerousParts;
        }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        if (element is IObjectCreationExpression)
        {
          myHasDangerousParts = true;
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }

      #endregion

      #region Private data

      private bool myHasDangerousParts;

      #endregion
    }

    #endregion
  }
}
