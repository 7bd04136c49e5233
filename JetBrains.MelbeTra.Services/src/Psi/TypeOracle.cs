/*
 * Guesses the element types held by collection variables, and computes the most derived base types
 * that a set of types shares. SuggestCollectionType answers arrays directly. For other variables,
 * a CollectionTypeProcessor first picks the TypeOraclePattern entries from TypeOracleSettings
 * whose collection type the variable converts to. It then follows the variable through its type's
 * members, initializer, usages, assignments, the calls it is passed into and the callers that pass
 * it in. Along the way it records argument, parameter or return types under string keys:
 * "default", or "key" and "value" for dictionaries. Each walk is bounded by a millisecond time
 * limit and by sets of visited variables and type members. CommonParents intersects the supertype
 * closures of declared types and keeps only the most derived shared types.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi {
  public abstract class TypeOracle {
    #region Pattern checkers

    /// <summary>
    /// A pattern applies when the variable's type is implicitly convertible to the pattern's
    /// collectionType, resolved in the project of the variable's first declaration. A variable
    /// without declarations matches no pattern.
    /// </summary>
    private static bool CheckPattern(IVariable variable, TypeOraclePattern pattern) {
      IDeclaration[] declarations = variable.GetDeclarations();
      if (declarations.Length > 0) {
        JetBrains.MelbeTra.ProjectModel.IProject project = declarations[0].GetContainingFile().GetProject();
        IType type = TypeFactory.CreateTypeInternal(pattern.collectionType, project);
        if (variable.Type.IsImplicitlyConvertibleTo(type)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns every configured pattern that applies to the variable, in settings order. An empty
    /// array means the processor has nothing to search for.
    /// </summary>
    private static TypeOraclePattern[] FindPatternsFor(IVariable variable) {
      ArrayList patterns = new ArrayList();
      foreach (TypeOraclePattern pattern in TypeOracleSettings.Instance.Patterns) {
        if (CheckPattern(variable, pattern)) {
          patterns.Add(pattern);
        }
      }
      return (TypeOraclePattern[]) patterns.ToArray(typeof(TypeOraclePattern));
    }
  
    #endregion

    #region Misc search

    /// <summary>
    /// True when the variable's type converts implicitly to System.Collections.IDictionary in its
    /// declaring project; false for a variable with no declarations.
    /// </summary>
    private static bool CheckIsDictionry(IVariable collection) {
      IDeclaration[] declarations = collection.GetDeclarations();
      if (declarations.Length == 0) {
        return false;
      }

      JetBrains.MelbeTra.ProjectModel.IProject project = declarations[0].GetContainingFile().GetProject();
      IType dictionaryType = TypeFactory.CreateTypeInternal("System.Collections.IDictionary", project);
      return collection.Type.IsImplicitlyConvertibleTo(dictionaryType);
    }

    #endregion

    #region Suggest type

    /// <summary>
    /// Plain result that hands back the given array as Types, which may be null when nothing was
    /// collected.
    /// </summary>
    private class DefaultTypeOracleResult : ITypeOracleResult {
      private IType[] myTypes;
      public DefaultTypeOracleResult(IType[] types) {
        myTypes = types;
      }

      public IType[] Types {
        get { return myTypes; }
      }
    }

  
    /// <summary>
    /// Types returns the same array as ValueTypes, so a caller that reads only Types sees the
    /// dictionary's value types.
    /// </summary>
    private class DefaultDictionaryTypeOracleResult : IDictionatyTypeOracleResult, ITypeOracleResult {
      private IType[] myKeyTypes;
      private IType[] myValueTypes;
      public DefaultDictionaryTypeOracleResult(IType[] keyTypes, IType[] valueTypes) {
        myKeyTypes = keyTypes;
        myValueTypes = valueTypes;
      }

      public IType[] Types {
        get { return myValueTypes; }
      }

      public IType[] ValueTypes {
        get { return myValueTypes; }
      }

      public IType[] KeyTypes {
        get { return myKeyTypes; }
      }
    }

    /// <summary>
    /// For an array variable, the element type is returned without any search. Otherwise the
    /// processor runs once: a dictionary-typed variable gets its "key" and "value" buckets,
    /// anything else gets the "default" bucket, and a bucket with no recorded type comes back as
    /// null. timeLimit is in milliseconds, and zero or less disables the limit.
    /// </summary>
    public static ITypeOracleResult SuggestCollectionType(IVariable collection, int timeLimit) {
      if (collection.Type is IArrayType) {
        return new DefaultTypeOracleResult(new IType[]{((IArrayType)collection.Type).ElementType});
      }

      CollectionTypeProcessor processor = new CollectionTypeProcessor(timeLimit);
      processor.Process(collection);
      if (CheckIsDictionry(collection)) {
        return new DefaultDictionaryTypeOracleResult(processor.GetCollectedTypes("key"), processor.GetCollectedTypes("value"));
      }
      return new DefaultTypeOracleResult(processor.GetCollectedTypes("default"));
    }

    /// <summary>
    /// Returns null when the variable has no declaration or its type is not IEnumerable.
    /// Enumerating a dictionary yields DictionaryEntry, so that type is returned without a search;
    /// otherwise the suggested element types are used, and these may be null.
    /// </summary>
    public static IType[] SuggestIteratorTypeForCollection(IVariable collection, int timeLimit) {
      IDeclaration[] declarations = collection.GetDeclarations();
      if (declarations.Length == 0) {
        return null;
      }

      JetBrains.MelbeTra.ProjectModel.IProject project = declarations[0].GetContainingFile().GetProject();
      IType enumerableType = TypeFactory.CreateTypeInternal("System.Collections.IEnumerable", project);
      if (!collection.Type.IsImplicitlyConvertibleTo(enumerableType)) {
        return null;
      }

      if (CheckIsDictionry(collection)) {
        return new IType[]{TypeFactory.CreateTypeInternal("System.Collections.DictionaryEntry", project)};
      }
      return SuggestCollectionType(collection, timeLimit).Types;
    }
    #endregion

    #region Common parents computing
    /// <summary>
    /// Adds every supertype reachable from type into parents, recursing depth-first. The recursion
    /// stops at object, whose supertypes are not listed. A type reached by several paths is
    /// revisited but stored once.
    /// </summary>
    private static void FindParentsOf(IDeclaredType type, HashSet parents) {
      // The comparison is by reference against the solution's predefined object type.
      if (type == Predefined.GetInstance(type.GetManager().Solution).Type.Object) {
        return;
      }
      ITypeElement element = type.GetTypeElement();
      if (element != null) {
        foreach (IDeclaredType superType in element.GetSuperTypes()) {
          parents.Add(superType);
          FindParentsOf(superType, parents);
        }
      }
    }

    /// <summary>
    /// The set holds the type itself plus all its supertypes; for A : B with B : object it is {A,
    /// B, object}.
    /// </summary>
    private static HashSet BuildParentsTree(IDeclaredType type) {
      HashSet parents = new HashSet();
      parents.Add(type);
      FindParentsOf(type, parents);
      return parents;
    }

    /// <summary>
    /// Keeps each type of set1 that set2 also contains.
    /// </summary>
    private static HashSet IntersectTypes(HashSet set1, HashSet set2) {
      HashSet result = new HashSet();
      foreach (IDeclaredType type in set1) {
        if (set2.Contains(type)) {
          result.Add(type);
        }
      }
      return result;
    }

    /// <summary>
    /// Drops every type that has a subtype among the others, so only the most derived types remain.
    /// A type without a type element is always kept and is never counted as a subtype. The cost is
    /// quadratic in the set size.
    /// </summary>
    private static HashSet ExtractLeafs(HashSet types) {
      HashSet result = new HashSet();
      foreach (IDeclaredType type1 in types) {
        ITypeElement element = type1.GetTypeElement();
        if (element == null) {
          result.Add(type1);
          continue;
        }
        bool isLeaf = true;
        foreach (IDeclaredType type2 in types) {
          if (type1 != type2) {
            ITypeElement element2 = type2.GetTypeElement();
            if (element2 != null && element2.IsSubtypeOf(element)) {
              isLeaf = false;
              break;
            }
          }
        }
        if (isLeaf) {
          result.Add(type1);
        }
      }
      return result;
    }
    
    /// <summary>
    /// Example: A : B and C : B with B : object give the parent sets {A, B, object} and {C, B,
    /// object}. Their intersection {B, object} loses object in ExtractLeafs when B's element is a
    /// subtype of it, leaving [B]. Returns null for null or empty input, and returns the input
    /// array itself as soon as one entry is not a declared type.
    /// </summary>
    public static IType[] CommonParents(IType[] types) {
      if (types == null || types.Length == 0) {
        return null;
      }

      HashSet resultSet = null;
      foreach (IType type in types) {
        IDeclaredType declaredType = type as IDeclaredType;
        if (declaredType == null) {
          return types;
        }

        resultSet = 
          resultSet == null ? 
            BuildParentsTree(declaredType) : 
            IntersectTypes(resultSet, BuildParentsTree(declaredType));
        // An empty intersection ends the loop early with object as the answer; the remaining types
        // are not examined.
        if (resultSet.Count == 0) {
          return new IType[]{Predefined.GetInstance(type.GetManager().Solution).Type.Object};
        }
      }

      // The array follows HashSet enumeration order, not input order.
      return (IType[]) ExtractLeafs(resultSet).ToArray(typeof(IType));
    }

    #endregion

    #region Searching machinery
    /// <summary>
    /// Holds the state of one search: the active patterns, the types found per key, the visited
    /// variables and type members that cut cycles, and a stack of search domains pushed and popped
    /// around each variable. One instance serves one Process call, and its fields are not reset
    /// afterwards.
    /// </summary>
    private class CollectionTypeProcessor {
      private TypeOraclePattern[] myPatterns = null;

      /// <summary>
      /// Maps a pattern key string to a HashSet of the IType values found for it.
      /// </summary>
      private Hashtable myResults = new Hashtable();
      private HashSet myVisitedTypeMembers = new HashSet();
      private HashSet myVisitedVariables = new HashSet();

      /// <summary>
      /// Each entry is the domain of the project item that declares the variable being processed;
      /// the top entry narrows usage searches.
      /// </summary>
      private Stack mySearchDomainStack = new Stack();
    
      private int myTimeLimit;
      /// <summary>
      /// Environment.TickCount in milliseconds, taken when Process starts the walk.
      /// </summary>
      private int myStartTime;

      private Psi.Search.IFinder myFinder = null;

      private IType myTypeOfObject;

      public CollectionTypeProcessor(int timeLimit) {
        this.myTimeLimit = timeLimit;
      }

      /// <summary>
      /// Patterns are chosen once, from the root variable's type. With no pattern, or with no
      /// declaration, nothing is recorded and every bucket reads back null. The finder must be set
      /// before ProcessVariable runs, because every search uses it.
      /// </summary>
      public void Process(IVariable variable) {
        myTypeOfObject = Predefined.GetInstance(variable.GetManager().Solution).Type.Object;
        myPatterns = FindPatternsFor(variable);
        if (myPatterns.Length == 0) {
          return;
        }
        myFinder = variable.GetManager().Finder;
        
        IDeclaration[] declarations = variable.GetDeclarations();
        if (declarations != null && declarations.Length > 0) {
          Logger.Assert(declarations.Length == 1);
          myStartTime = Environment.TickCount;
          ProcessVariable(variable);
        }
      }

      /// <summary>
      /// Zero or a negative limit means unlimited. Example: with a limit of 500, a start of 1000
      /// and a current tick of 1600, 600 &gt; 500, so every later step returns early and only the
      /// results gathered so far remain.
      /// </summary>
      private bool CheckExceedTimeLimit() {
        if (myTimeLimit <= 0) {
          return false;
        }
        return (Environment.TickCount - myStartTime > myTimeLimit);
      }

      /// <summary>
      /// Creates the bucket for a key on first use; the same type added twice is stored once.
      /// </summary>
      private void AddType(string key, IType type) {
        if (!myResults.ContainsKey(key)) {
          myResults[key] = new HashSet();
        }

        ((HashSet) myResults[key]).Add(type);
      }

      /// <summary>
      /// Returns null, not an empty array, for a key that never received a type.
      /// </summary>
      public IType[] GetCollectedTypes(string key) {
        if (!myResults.ContainsKey(key)) {
          return null;
        }

        HashSet types = (HashSet) myResults[key];
        return (IType[]) types.ToArray(typeof(IType));
      }

      /**
       * Fill search domains stack.
       */
      private void ProcessVariable(IVariable variable) {
        if (CheckExceedTimeLimit()) {
          return;
        }
      
        if (myVisitedVariables.Contains(variable)) {
          return;
        }

        // The visited mark is set before any recursion, so cycles such as a = b; b = a stop here
        // on the second visit.
        myVisitedVariables.Add(variable);

        // An array variable adds its element type to "default" and is not followed further.
        if (variable.Type is IArrayType) {
          AddType("default", ((IArrayType) variable.Type).ElementType);
          return;
        }

        IDeclaration[] declarations = variable.GetDeclarations();
        if (declarations == null || declarations.Length == 0) {
          return;
        }

        // Only the first declaration is used.
        IDeclaration declaration = declarations[0];

        ITypeMemberDeclaration typeMemberDeclaration = declaration.GetContainingTypeMemberDeclaration();

        // Pushed here and popped at the end of this method. Every return before this point leaves
        // the stack untouched, so each push stays paired with its pop.
        mySearchDomainStack.Push(SearchDomainFactory.CreateSearchDomain(declaration.GetContainingFile().ProjectItem));

        // Types found in the declared type's own members are recorded before any usage is
        // searched.
        ProcessVariableTypeDeclaration(variable);

        // Marks the enclosing member so that ProcessCallersOf and ProcessCalleeFor do not come
        // back into it.
        if (typeMemberDeclaration != null) {
          myVisitedTypeMembers.Add(typeMemberDeclaration);
        }

        // deal with varaible initializer
        if (declaration is ILocalVariableDeclaration) {
          // A local declared with an initializer expression is treated like an assignment of that
          // expression.
          ILocalVariableDeclaration localVariableDeclaration = (ILocalVariableDeclaration) declaration;
          if (localVariableDeclaration.Initial is IExpressionInitializer) {
            IExpressionInitializer initializer = (IExpressionInitializer) localVariableDeclaration.Initial;
            if (initializer.Value != null) {
              ProcessAssignmentToCollection(initializer.Value);
            }
          }
        }

        // find usages
        FindResultConsumer consumer = new FindResultConsumer();
        // Usages, including usages through implementations, are searched only within the current
        // project item domain intersected with the variable's accessibility domain.
        myFinder.Find(new IDeclaredElement[]{variable}, GetSearchDomain(variable), consumer, Psi.Search.SearchPattern.FIND_USAGES | Psi.Search.SearchPattern.FIND_IMPLEMENTORS_USAGES, JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
        foreach (IReference result in consumer.GetResults()) {
          IExpression usage = result.GetElement() as IExpression;
          if (usage != null) {
            // Calls, constructor arguments or member writes made on the usage itself may match a
            // pattern.
            FindAndProcessPattern(usage);

            // look at if it's lhs of assignment expression
            IAssignmentExpression assignment = AssignmentExpressionNavigator.GetByDest(usage);
            // When the usage is the target of an assignment, the assigned value is followed as
            // another source of the collection.
            if (assignment != null) {
              ProcessAssignmentToCollection(assignment.Source);
            }

            // look at if it's an argument of method call
            IArgument argument = ArgumentNavigator.GetByValue(usage);
            if (argument != null) {
              IInvocationExpression invocation = InvocationExpressionNavigator.GetByArgument(argument);
              if (invocation != null && invocation.InvokedExpression is IReferenceExpression) {
                IReference reference = ((IReferenceExpression) invocation.InvokedExpression).Reference;
                IInvocable invocable = reference.Resolve() as IInvocable;
                if (invocable != null) {
                  // find position of the argument; formal parameter must not be a parameter array
                  IArgument[] arguments = invocation.Arguments;
                  int i;
                  for (i = 0; i < arguments.Length; i++) {
                    if (arguments[i] == argument) {
                      break;
                    }
                  }
                  Logger.Assert(i < arguments.Length);

                  IParameter[] parameters = invocable.Parameters;
                  // Arguments beyond the parameter list, or bound to a params array, are skipped,
                  // because position i would not identify a single formal parameter.
                  if (i < parameters.Length && !parameters[i].IsParameterArray) {
                    // bind variable with formal parameter and visit callees
                    ProcessCalleeFor(invocable, i);
                  }
                }
              }
            }
          }
        }

        // visit callers of type member
        if (declaration is IParameterDeclaration) {
          // When the variable is a parameter, the values that callers pass in are followed too.
          ProcessCallersOf(typeMemberDeclaration, (IParameterDeclaration) declaration);
        }

        mySearchDomainStack.Pop();
      }

      private void ProcessVariableTypeDeclaration(IVariable variable) {
        // Only declared types with a resolvable type element are inspected.
        IDeclaredType type = variable.Type as IDeclaredType;
        if (type == null) {
          return;
        }

        ITypeElement typeElement = type.GetTypeElement();
        if (typeElement == null) {
          return;
        }
        ITypeMember[] members = typeElement.GetMembers();
        foreach (ITypeMember member in members) {
          
          IInvocable invocable = member as IInvocable;
          if (invocable == null) {
            continue;
          }
          IParameter[] parameters = invocable.Parameters;
        
          foreach (TypeOraclePattern pattern in myPatterns) {
            foreach (TypeOraclePattern.MethodPattern methodPattern in pattern.methodPatterns) {
              // Only patterns with no signature and no transit flag are read from member
              // declarations here.
              if (methodPattern.signature == null && !methodPattern.transit) {
                // Example: a pattern named Add with paramNum 0 against a member Add(Foo item)
                // records Foo. A dotted name such as X.get instead matches a member named X and
                // records its return type.
                if (methodPattern.methodName.IndexOf('.') < 0) {
                  if (member.ShortName == methodPattern.methodName && methodPattern.paramNum < parameters.Length) {
                    IType type2 = parameters[methodPattern.paramNum].Type;
                    // A type equal by reference to object adds no information and is skipped.
                    if (type2 != myTypeOfObject) {
                      AddType(methodPattern.key, type2);
                    }
                  }
                } else {
                  if (member.ShortName == methodPattern.methodName.Split('.')[0]) {
                    IType type2 = invocable.ReturnType;
                    if (type2 != myTypeOfObject) {
                      AddType(methodPattern.key, type2);
                    }
                  }
                }

              }
            }
          }
        }
      }
  
      /**
       * Search for expression that is source element of some pattern that is like patterns of our collection
       * If we can track this expression to some variable then we can bind it to our search domain
       */
      private void ProcessAssignmentToCollection(IExpression expression) {
        // A source that is neither a creation nor traceable to a variable is ignored, because
        // FindTransit returns null and ProcessTransit stops on null.
        if (expression is IObjectCreationExpression) {
          // something like 'new TypeOfCollection()'
          FindAndProcessPattern(expression);
        } else if (expression is IArrayCreationExpression) {
          // something like new TypeOfElement[] { ... }
          ProcessArrayCreation("default", (IArrayCreationExpression) expression);
        } else {
          // something like 'collection1 = collection2 = ...'
          ProcessTransit(FindTransit(expression));
        }
      }

      private void FindAndProcessPattern(IExpression expression) {
        if (CheckExceedTimeLimit()) {
          return;
        }

        // Each application either records the type of the matched argument under the pattern key
        // or, for a transit pattern, follows the argument to another variable or to an array
        // initializer.
        PatternApplication[] applications = FindPatterns(expression);

        foreach (PatternApplication application in applications) {
          if (application.pattern.transit) {
            IVariable variable = FindTransit(application.argumentExpression);
            if (variable != null) {
              // case like this:
              // oldCollection = pattern(newCollection)
              ProcessTransit(variable);
            }
            else if (application.argumentExpression is IArrayCreationExpression) {
              // case like this:
              // foo(new TypeOfElement[] { ... })
              ProcessArrayCreation(application.pattern.key, (IArrayCreationExpression) application.argumentExpression);
            }
          }
          else {
            // The argument expression's Type() is recorded as it is, even when it is object.
            AddType(application.pattern.key, application.argumentExpression.Type());
          }
        }
      }

      /// <summary>
      /// Only element initializers that are plain expressions are recorded; an array creation
      /// without an initializer, such as new T[n], adds nothing.
      /// </summary>
      private void ProcessArrayCreation(string key, IArrayCreationExpression arrayCreationExpression) {
        if (CheckExceedTimeLimit()) {
          return;
        }
      
        if (arrayCreationExpression.Initializer == null) {
          return;
        }
        foreach (IVariableInitializer initializer in arrayCreationExpression.Initializer.ElementInitializers) {
          if (initializer is IExpressionInitializer) {
            AddType(key, ((IExpressionInitializer) initializer).Value.Type());
          }
        }
      }

      private void ProcessCallersOf(ITypeMemberDeclaration typeMemberDeclaration, IParameterDeclaration parameterDeclaration) {
        if (CheckExceedTimeLimit()) {
          return;
        }

        // Null for member kinds without a parameter list, and for a null member, which occurs when
        // the parameter is not inside a type member.
        IParameterDeclaration[] parameterDeclarations = GetParametersOf(typeMemberDeclaration);
        if (parameterDeclarations == null) {
          return;
        }

        int iParameter = 0;
        for ( ; iParameter < parameterDeclarations.Length; iParameter++) {
          // Parameter declarations are matched by reference.
          if (parameterDeclarations[iParameter] == parameterDeclaration) {
            break;
          }
        }
        Logger.Assert(iParameter < parameterDeclarations.Length);

        IParameter parameter = parameterDeclarations[iParameter].DeclaredElement as IParameter;
        Logger.Assert(parameter != null);

        // A params array has no single argument at this position, and an out parameter receives no
        // value from it, so either one ends the search.
        if (parameter.IsParameterArray || parameter.Kind == ParameterKind.OUTPUT) {
          return;
        }

        FindResultConsumer consumer = new FindResultConsumer();
        // Usages of the member are searched in its whole accessibility domain, not in the stacked
        // file domain.
        this.myFinder.Find(new IDeclaredElement[]{typeMemberDeclaration.DeclaredElement}, typeMemberDeclaration.DeclaredElement.GetAccessibilityDomain(), consumer, Psi.Search.SearchPattern.FIND_USAGES | Psi.Search.SearchPattern.FIND_IMPLEMENTORS_USAGES, JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
        
        foreach (IReference result in consumer.GetResults()) {
          ITypeMemberDeclaration usageTypeMemberDeclaration = result.GetElement().GetContainingTypeMemberDeclaration();
          // Calls from members already visited in this walk are skipped; a usage outside any type
          // member is still processed.
          if (usageTypeMemberDeclaration == null || !myVisitedTypeMembers.Contains(usageTypeMemberDeclaration)) {
            // Only usages that are the invoked expression of a call are used. The argument at the
            // parameter's position is followed if it traces to a variable.
            IInvocationExpression expr = InvocationExpressionNavigator.GetByInvokedExpression(result.GetElement() as IExpression);
            if (expr != null) {
              IArgument[] arguments = expr.Arguments;
              if (iParameter < arguments.Length) {
                ProcessTransit(FindTransit(arguments[iParameter].Value));
              }
            }
          }
        }
      }

      private void ProcessCalleeFor(IInvocable methodElement, int iParameter) {
        if (CheckExceedTimeLimit()) {
          return;
        }
        // Collects the declarations of the invocable and, for an overridable member, of every
        // implementing member, so a value passed to a virtual or interface member also reaches the
        // parameter in each implementation.
        HashSet declarationSet = new HashSet();
        foreach (IDeclaration declaration in methodElement.GetDeclarations()) {
          declarationSet.Add(declaration);
        }

        IOverridableMember overridableElement = methodElement as IOverridableMember;
        if (overridableElement != null) {
          FindResultConsumer consumer = new FindResultConsumer();
          this.myFinder.FindImplementingMembers(overridableElement, methodElement.GetAccessibilityDomain(), consumer, true, JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
          foreach (IOverridableMember member in consumer.GetResults()) {
            foreach (IDeclaration declaration in member.GetDeclarations()) {
              declarationSet.Add(declaration);
            }
          }
        }

        // visit declarations of invacble element
        foreach (IDeclaration declaration in declarationSet) {
          if (!(declaration is ITypeMemberDeclaration))
            continue;
          
          ITypeMemberDeclaration typeMemberDeclaration = (ITypeMemberDeclaration) declaration;
          if (myVisitedTypeMembers.Contains(typeMemberDeclaration)) {
            continue;
          }

          IParameterDeclaration[] parameterDeclarations= GetParametersOf(typeMemberDeclaration);
          if (parameterDeclarations == null) {
            return;
          }
          if (iParameter < parameterDeclarations.Length) {
            IParameter parameterElement = parameterDeclarations[iParameter] as IParameter;
            if (parameterElement.IsParameterArray) {
              continue;
            }
            // The parameter at the same position becomes a new root for ProcessVariable under the
            // current patterns.
            ProcessVariable(parameterElement);
          }
        }
      }

      private ISearchDomain GetSearchDomain(IDeclaredElement element) {
        // Peek needs a non-empty stack, which holds only while ProcessVariable is running.
        ISearchDomain current = (ISearchDomain) this.mySearchDomainStack.Peek();
        return  SearchDomainFactory.CreateIntersectionDomain(current, element.GetAccessibilityDomain());
      }
    
      private IParameterDeclaration[] GetParametersOf(ITypeMemberDeclaration typeMemberDeclaration) {
        // Returns null for other member kinds, such as properties, and for a null declaration.
        IParameterDeclaration[] parameterDeclarations = null;
        if (typeMemberDeclaration is IIndexerDeclaration) {
          parameterDeclarations = ((IIndexerDeclaration) typeMemberDeclaration).ParameterDeclarations;
        } else if (typeMemberDeclaration is IMethodDeclaration) {
          parameterDeclarations = ((IMethodDeclaration) typeMemberDeclaration).ParameterDeclarations;
        } else if (typeMemberDeclaration is IConstructorDeclaration) {
          parameterDeclarations = ((IConstructorDeclaration) typeMemberDeclaration).ParameterDeclarations;
        } else if (typeMemberDeclaration is IOperatorDeclaration) {
          parameterDeclarations = ((IOperatorDeclaration) typeMemberDeclaration).ParameterDeclarations;
        }
        return parameterDeclarations;
      }
    
      /// <summary>
      /// A null types array matches any argument list. Otherwise the counts must agree and each
      /// argument's type must convert implicitly to the type named at its position;
      /// {"System.String"} accepts one string argument and rejects two arguments. Type names are
      /// resolved in the first argument's project.
      /// </summary>
      private bool CheckSignature(IArgument[] arguments, string[] types) {
        if (types == null) {
          return true;
        }
      
        if (arguments.Length != types.Length) {
          return false;
        }

        // An empty argument list matching an empty type list passes without needing a project.
        if (arguments.Length == 0) {
          return true;
        }

        JetBrains.MelbeTra.ProjectModel.IProject project = arguments[0].GetContainingFile().GetProject();

        for (int i = 0; i < arguments.Length; i++) {
          IType type = TypeFactory.CreateTypeInternal(types[i], project);
          if (!arguments[i].Value.Type().IsImplicitlyConvertibleTo(type)) {
            return false;
          }
        }

        return true;
      }

      /// <summary>
      /// Matches the expression against every shape a pattern can take and returns one application
      /// per hit. The shapes are a named method called on the expression, a constructor call when
      /// the expression is an object creation, an indexer read on it when the pattern has an
      /// indexer, and a write through a "this.set" indexer or a "Name.set" property. The
      /// application's expression is the argument at paramNum, or the assigned value for setter
      /// shapes.
      /// </summary>
      private PatternApplication[] FindPatterns(IExpression expression) {
        ArrayList result = new ArrayList();

        foreach (TypeOraclePattern pattern in myPatterns) {

          // Non-null when the expression is the qualifier of a member access, as in expr.Name.
          IReferenceExpression referenceExpression = ReferenceExpressionNavigator.GetByQualifierExpression(expression);
          if (referenceExpression != null) {
            string name = referenceExpression.Reference.GetName();
            foreach (TypeOraclePattern.MethodPattern methodPattern in pattern.methodPatterns) {
              if (methodPattern.methodName == name) {
                IInvocationExpression invocation = InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression);
                if (invocation != null) {
                  IArgument[] arguments = invocation.Arguments;
                  // paramNum must lie inside the actual argument list, or the match is dropped.
                  if (CheckSignature(arguments, methodPattern.signature) && methodPattern.paramNum < arguments.Length) {
                    result.Add(new PatternApplication(methodPattern, arguments[methodPattern.paramNum].Value));
                  }
                }
              }
            }
          }
          if (expression is IObjectCreationExpression) {
            IReference reference = ((IObjectCreationExpression) expression).ConstructorReference;
            if (reference != null) {
              string name = reference.GetName();
              foreach (TypeOraclePattern.MethodPattern methodPattern in pattern.methodPatterns) {
                if (methodPattern.methodName == name) {
                  IArgument[] arguments = ((IObjectCreationExpression) expression).Arguments;
                  if (CheckSignature(arguments, methodPattern.signature) && methodPattern.paramNum < arguments.Length) {
                    result.Add(new PatternApplication(methodPattern, arguments[methodPattern.paramNum].Value));
                  }
                }
              }
            }
          }
          if (pattern.hasIndexer) {
            IElementAccessExpression accessExpression = ElementAccessExpressionNavigator.GetByOperand(expression);
            if (accessExpression != null) {
              IIndexer indexer = accessExpression.Reference.Resolve() as IIndexer;
              if (indexer != null) {
                foreach (TypeOraclePattern.MethodPattern methodPattern in pattern.methodPatterns) {
                  // Indexer entries in a pattern use the name this.
                  if (methodPattern.methodName == "this") {
                    IArgument[] arguments = accessExpression.Arguments;
                    if (CheckSignature(arguments, methodPattern.signature) && methodPattern.paramNum < arguments.Length) {
                      result.Add(new PatternApplication(methodPattern, arguments[methodPattern.paramNum].Value));
                    }
                  }
                }
              }
            }
          }
          if (pattern.hasSetAccessor) {
            foreach (TypeOraclePattern.MethodPattern methodPattern in pattern.methodPatterns) {
              if (methodPattern.methodName.EndsWith(".set")) {
                IExpression @operator = null;
                if (methodPattern.methodName == "this.set") {
                  // this[index].set pattern
                  IElementAccessExpression accessExpression = ElementAccessExpressionNavigator.GetByOperand(expression);
                  if (accessExpression == null || !(accessExpression.Reference.Resolve() is IIndexer) || !CheckSignature(accessExpression.Arguments, methodPattern.signature)) {
                    continue;
                  }
                  @operator = accessExpression;
                } else if (referenceExpression != null && referenceExpression.Reference.GetName() + ".set" == methodPattern.methodName) {
                  @operator = referenceExpression;
                }

                // The write check keeps reads of the indexer or property from matching setter
                // patterns, and only an assignment target yields its source.
                if (@operator != null && (@operator.GetAccessType() & ExpressionAccessType.Write) != 0) {
                  IAssignmentExpression assignment = AssignmentExpressionNavigator.GetByDest(@operator);
                  if (assignment != null) {
                    result.Add(new PatternApplication(methodPattern, assignment.Source));
                  }
                }
              }
            }
          }
        }

        return (PatternApplication[]) result.ToArray(typeof(PatternApplication));
      }

      /// <summary>
      /// Traces an expression back to a variable: either a plain reference to a variable, or the
      /// variable that qualifies a call, so other.M(...) yields other. Anything else, including
      /// null, yields null.
      /// </summary>
      private IVariable FindTransit(IExpression expression) {
        if (CheckExceedTimeLimit()) {
          return null;
        }

        if (expression == null) {
          return null;
        }

        // single reference like: 'collection = other;'
        IReferenceExpression referenceExpression = expression as IReferenceExpression;
        if (referenceExpression != null) {
          IVariable variable = referenceExpression.Reference.Resolve() as IVariable;
          if (variable != null) {
            return variable;
          }
        }
        
        // fruit.toCollection(...)
        IInvocationExpression invocationExpression = expression as IInvocationExpression;
        if (invocationExpression != null) {
          referenceExpression = invocationExpression.InvokedExpression as IReferenceExpression;
          if (referenceExpression != null && referenceExpression.QualifierExpression is IReferenceExpression) {
            IVariable variable = ((IReferenceExpression) referenceExpression.QualifierExpression).Reference.Resolve() as IVariable;
            if (variable != null) {
              return variable;
            }
          }
        }

        return null;
      }

      /// <summary>
      /// Follows another variable that carries the same elements. Its own patterns replace the
      /// current ones, and its walk starts with an empty visited-member set; both are restored
      /// afterwards. Visited variables and collected types stay shared, so what the followed
      /// variable yields merges into the same buckets.
      /// </summary>
      private void ProcessTransit(IVariable variable) {
        if (CheckExceedTimeLimit()) {
          return;
        }

        if (variable == null) {
          return;
        }

        if (myVisitedVariables.Contains(variable)) {
          return;
        }

        TypeOraclePattern[] patterns = FindPatternsFor(variable);
        // A variable whose type matches no pattern is not followed.
        if (patterns.Length == 0) {
          return;
        }

        TypeOraclePattern[] oldPatterns = myPatterns;
        myPatterns = patterns;

        HashSet oldVisitedTypeMembers = myVisitedTypeMembers;
        myVisitedTypeMembers = new HashSet();

        ProcessVariable(variable);

        myVisitedTypeMembers = oldVisitedTypeMembers;
        myPatterns = oldPatterns;

      }

      /// <summary>
      /// Pairs a matched method pattern with the expression whose type, or traced variable, that
      /// match contributes.
      /// </summary>
      private struct PatternApplication {
        public TypeOraclePattern.MethodPattern pattern;
        public IExpression argumentExpression;

        public PatternApplication(TypeOraclePattern.MethodPattern pattern, IExpression argumentExpression) {
          this.pattern = pattern;
          this.argumentExpression = argumentExpression;
        }
      }
    }
    #endregion
  }
}
