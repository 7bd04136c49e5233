/*
 * Turns an expression, or a local variable together with its initializer, into a new value
 * parameter of the enclosing method, indexer or constructor, and passes that expression as an
 * argument at each call site. The constructors record which occurrences will be replaced and which
 * member gets the parameter. GetDocumentsToModify or GetConflictSearcher then searches the
 * member's references and caches them, and one of them must run before Execute, which asserts that
 * the cache is set. Name and Type are set through their properties before Execute. Execute first
 * adds the parameter to every declaration and rewrites the body, then inserts an argument at each
 * call. ReferenceSorter reorders the references so that a call nested inside another call's
 * argument comes before that outer call.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.ProjectModel;
using IDocument = JetBrains.MelbeTra.Editor.IDocument;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter
{
  public class IntroduceParameterRefactoring
  {
    private IType myType;
    private IExpression myExpression;
    private readonly ILocalVariable myVariable;

    /// <summary>
    /// References to myMember, sorted, minus any that sit inside the expressions being replaced;
    /// null until SearchReferences runs.
    /// </summary>
    private IReference[] myReferences;
    private string myName;
    /// <summary>
    /// Parts of the original expression, taken in Execute before the body is rewritten; AddArgument
    /// uses them to adapt each argument copy to its call site.
    /// </summary>
    private ExpressionReplacementUtil.PartToReplace[] myParts;
    private CompositeConflictSearcher myConflictSearcher;
    /// <summary>
    /// Every candidate occurrence: the similar expressions found by CodeInsightUtil, or each
    /// reference to the variable.
    /// </summary>
    private IExpression[] myExpressions;
    private bool myReplaceAllOccurences;
    /// <summary>
    /// The occurrences that will actually be replaced and that SearchReferences excludes; chosen by
    /// UpdateExpressions.
    /// </summary>
    private IExpression[] myActualExpressions;
    private ITypeMember myMember;

    private IDeclarationWithParameters[] myDeclarations;
    /// <summary>
    /// Declaration that contains the expression. GetDeclaredElement sets it as a side effect, and
    /// ModifyBody and GetConflictSearcher treat it apart from the other declarations.
    /// </summary>
    private IDeclarationWithParameters myDeclarationWithParameters;

    public ILocalVariable Variable
    {
      get { return myVariable; }
    }

    public IExpression[] ActualExpressions
    {
      get { return myActualExpressions; }
    }

    public bool ReplaceAllOccurences
    {
      get
      {
        return myReplaceAllOccurences;
      }
      // Recomputes the actual expressions only when the value changes; for a variable it has no
      // effect, because all references are replaced anyway.
      set
      {
        if (myReplaceAllOccurences != value)
        {
          myReplaceAllOccurences = value;
          UpdateExpressions();
        }
      }
    }

    public IExpression Expression
    {
      get { return myExpression; }
    }

    public IExpression[] Expressions
    {
      get { return myExpressions; }
    }

    public string Name
    {
      get { return myName; }
      set
      {
        Logger.Assert(value != null, "value != null");
        Logger.Assert(ValidityChecker.IsValidIdentifier(value), "ValidityChecker.IsValidIdentifier(value)");
        myName = value;
      }
    }

    public IType Type
    {
      get { return myType; }
      set
      {
        Logger.Assert(value != null, "value != null");
        Logger.Assert(!(value is UnknownType), "!(value is UnknownType)");
        Logger.Assert(!(value is NullType), "!(value is NullType)");
        myType = value;
      }
    }

    /// <summary>
    /// The containing member must be a method, indexer or constructor. UpdateExpressions needs
    /// myExpressions to be filled first, and with a null typeMember the parameter goes to that
    /// containing member.
    /// </summary>
    public IntroduceParameterRefactoring(IExpression expression, ITypeMember typeMember)
    {
      Logger.Assert(expression != null, "expression != null");
      Logger.Assert(expression.GetContainingTypeMemberDeclaration() is IMethodDeclaration || expression.GetContainingTypeMemberDeclaration() is IIndexerDeclaration || expression.GetContainingTypeMemberDeclaration() is IConstructorDeclaration, "expression.GetContainingTypeMemberDeclaration() is IMethodDeclaration || expression.GetContainingTypeMemberDeclaration() is IIndexerDeclaration || expression.GetContainingTypeMemberDeclaration() is IConstructorDeclaration");
      Logger.Assert(expression.IsValid(), "expression.IsValid()");
      PsiUtil.CheckExpression(expression);
      myExpression = expression;
      myExpressions = CodeInsightUtil.FindOccurences(myExpression);
      UpdateExpressions();
      InitTypeMember(typeMember);
    }

    public IntroduceParameterRefactoring(ILocalVariable variable, ITypeMember typeMember)
    {
      Logger.Assert(variable != null, "localVariable != null");
      myVariable = variable;
      // Casts the first declaration to a local variable declaration; the initializer can be null,
      // and Execute then substitutes a reference to the variable's name.
      ILocalVariableDeclaration declaration = (ILocalVariableDeclaration)myVariable.GetDeclarations()[0];
      myExpression = PsiUtil.GetInitializerExpression(declaration);
      // Every reference to the variable becomes an occurrence, and the search runs without
      // progress reporting.
      IReference[] references = myVariable.GetManager().Finder.FindReferences(myVariable, myVariable.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);
      myExpressions = new IExpression[references.Length];
      for (int i = 0; i < references.Length; i++)
      {
        IReference reference = references[i];
        myExpressions[i] = (IExpression)reference.GetElement();
      }
      UpdateExpressions();
      InitTypeMember(typeMember);
    }

    /// <summary>
    /// GetDeclaredElement is called even when a member is given, because it also sets
    /// myDeclarationWithParameters.
    /// </summary>
    private void InitTypeMember(ITypeMember member)
    {
      ITypeMember declaredElement = GetDeclaredElement();
      if (member != null)
      {
        myMember = member;
      } 
      else 
      {
        myMember = declaredElement;
      }
    }

    /// <summary>
    /// Finds the member declaration around the variable's first declaration or around the
    /// expression and casts it to IDeclarationWithParameters; a declaration of another kind fails
    /// the cast.
    /// </summary>
    public ITypeMember GetDeclaredElement()
    {
      ITypeMemberDeclaration declaration = myVariable != null
                                             ? myVariable.GetDeclarations()[0].GetContainingTypeMemberDeclaration()
                                             : myExpression.GetContainingTypeMemberDeclaration();
      IDeclarationWithParameters result = (IDeclarationWithParameters)declaration;
      myDeclarationWithParameters = result;
      return (ITypeMember)declaration.DeclaredElement;
    }

    /// <summary>
    /// Collects the documents of the source file, of every reference and of every declaration that
    /// gets the parameter; the set keeps each document once.
    /// </summary>
    public IDocument[] GetDocumentsToModify(IProgressIndicator progressIndicator)
    {
      if (myReferences != null)
      {
        // When references are already cached, the indicator is still started and stopped with one
        // step, so callers see progress in both paths.
        progressIndicator.Start(1);
        progressIndicator.Stop();
      }
      else
      {
        SearchReferences(progressIndicator);
        Logger.Assert(myReferences != null, "myReferences != null");
      }

      HashSet set = new HashSet();
      IProjectItem projectItem = myExpression == null
                                   ? myVariable.GetDeclarations()[0].GetContainingFile().ProjectItem
                                   : myExpression.GetContainingFile().ProjectItem;
      Logger.Assert(projectItem != null, "projectItem != null");
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
      Logger.Assert(document != null, "document != null");
      set.Add(document);
      foreach (IReference reference in myReferences)
      {
        projectItem = reference.GetElement().GetContainingFile().ProjectItem;
        Logger.Assert(projectItem != null, "projectItem != null");
        document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        Logger.Assert(document != null, "document != null");
        set.Add(document);
      }
      foreach (IDeclarationWithParameters declaration in GetDeclarationsWithParameters())
      {
        projectItem = declaration.GetContainingFile().ProjectItem;
        Logger.Assert(projectItem != null, "projectItem != null");
        document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        Logger.Assert(document != null, "document != null");
        set.Add(document);
      }
      return (IDocument[])set.ToArray(typeof(IDocument));
    }

    /// <summary>
    /// Builds the composite once and returns the cached one afterwards. It puts the parameter
    /// searcher first and then one new-name searcher for each declaration that gets the parameter.
    /// </summary>
    public IConflictSearcher GetConflictSearcher(IProgressIndicator progressIndicator)
    {
      if (myConflictSearcher == null)
      {
        if (myReferences != null)
        {
          progressIndicator.Start(1);
          progressIndicator.Stop();
        }
        else
        {
          SearchReferences(progressIndicator);
          Logger.Assert(myReferences != null, "myReferences != null");
        }

        IConflictSearcher conflictSearcher = new IntroduceParameterConflictSearcher(myReferences, myName,
                                                                          myExpression, GetDeclarationsWithParameters());

        IDeclarationWithParameters[] declarationsWithParameters = GetDeclarationsWithParameters();
        IConflictSearcher[] conflictSearchers = new IConflictSearcher[1 + declarationsWithParameters.Length];
        conflictSearchers[0] = conflictSearcher;

        for (int i = 0; i < declarationsWithParameters.Length; i++)
        {
          IDeclarationWithParameters declaration = declarationsWithParameters[i];
          IStatement statement = null;
          // Only the original declaration gets a statement from which the name must be visible:
          // one that all occurrences can see, or else the variable's own declaration statement;
          // the other declarations pass null.
          if (declaration == myDeclarationWithParameters)
          {
            statement = ExpressionUtil.GetStatementToBeVisibleFromAll(Expressions);
            if (statement == null)
            {
              Logger.Assert(myVariable != null, "myVariable != null");
              statement = GetStatementFromVariable();
            }
            Logger.Assert(statement != null, "statement != null");
          }

          // The variable is listed as an element to ignore, since its declaration is removed and
          // its name may be reused.
          conflictSearchers[i + 1] = new NewLocalElementConflictSearcher(declaration, statement, myName, myVariable != null ? new IDeclaredElement[] { myVariable } : new IDeclaredElement[0]);
        }
	
        myConflictSearcher = new CompositeConflictSearcher(conflictSearchers);
      }
      else
      {
        progressIndicator.Start(1);
        progressIndicator.Stop();
      }
      return myConflictSearcher;
    }

    /// <summary>
    /// Returns the declaration statement of the variable or local constant, or null when the first
    /// declaration is neither kind.
    /// </summary>
    private IStatement GetStatementFromVariable()
    {
      IStatement statement = null;
      IDeclaration variableDeclaration = myVariable.GetDeclarations()[0];
      ILocalVariableDeclaration variableDeclaration1 = variableDeclaration as ILocalVariableDeclaration;
      if (variableDeclaration1 != null)
      {
        statement = DeclarationStatementNavigator.GetByVariableDeclaration(variableDeclaration1);
      }
      else
      {
        ILocalConstantDeclaration localConstantDeclaration = variableDeclaration as ILocalConstantDeclaration;
        if (localConstantDeclaration != null)
        {
          statement = DeclarationStatementNavigator.GetByConstantDeclaration(localConstantDeclaration);
        }
      }
      return statement;
    }

    /// <summary>
    /// Drops references that lie inside an occurrence being replaced, such as a recursive call
    /// within the selected expression, because those nodes disappear when the body is rewritten.
    /// The remaining list is sorted in place.
    /// </summary>
    public void SearchReferences(IProgressIndicator progressIndicator)
    {
      Logger.Assert(progressIndicator != null, "progressIndicator != null");
      IReference[] references = myMember.GetManager().Finder.FindReferences(myMember, myMember.GetAccessibilityDomain(), progressIndicator);
      Logger.Assert(references != null, "references != null");
      ArrayList list = new ArrayList();
      foreach (IReference reference in references)
      {
        if (IsUnderOriginalExpression(reference))
        {
          list.Add(reference);
        }
      }

      ArrayList list1 = new ArrayList(references);
      ReferenceSorter sorter = new ReferenceSorter(list1);
      sorter.Sort();

      if (list.Count > 0)
      {
        foreach (IReference reference in list)
        {
          list1.Remove(reference);
        }
      }

      myReferences = (IReference[])list1.ToArray(typeof(IReference));
    }

    /// <summary>
    /// A copy is taken before ModifyBody, because the original expression may itself be one of the
    /// occurrences that get replaced.
    /// </summary>
    public void Execute()
    {
      Logger.Assert(ValidityChecker.IsValidIdentifier(myName), "ValidityChecker.IsValidIdentifier(myName)");
      Logger.Assert(myReferences != null, "myReferences != null");
      if (myExpression == null)
      {
        Logger.Assert(myVariable != null, "myVariable != null");
        myExpression =
          myVariable.GetManager().ElementFactory.CreateReferenceExpression(myVariable.ShortName);
      }
      myParts = ExpressionReplacementUtil.GetParts(myExpression);
      IExpression expression = (IExpression)myExpression.Copy();

      ModifyBody();

      ModifyOccurences(expression);
    }
    
    /// <summary>
    /// Computes where the new parameter sits, then inserts an argument there in each constructor
    /// initializer and each call. For f(int a) to f(int a, T p), Length is 2 and the index is 1;
    /// for f(int a, params int[] r) to f(int a, T p, params int[] r), Length is 3, the last is a
    /// params array, and the index is again 1.
    /// </summary>
    private void ModifyOccurences(IExpression expression)
    {
      IParameterDeclaration[] parameterDeclarations = myDeclarationWithParameters.ParameterDeclarations;

      int parameterDeclarationIndex = parameterDeclarations.Length - 1;
      IParameterDeclaration parameterDeclaration = parameterDeclarations[
        parameterDeclarationIndex];
      IParameter parameter = (IParameter)parameterDeclaration.DeclaredElement;
      if (parameter.IsParameterArray)
      {
        parameterDeclarationIndex -= 1;
      }

      // A constructor that has only the new parameter had none before; initializers returned by
      // AddExplicitDefaultConstructorDelegations also get the argument, with no qualifier.
      if (myDeclarationWithParameters is IConstructorDeclaration && myDeclarationWithParameters.ParameterDeclarations.Length == 1)
      {
        IConstructorInitializer[] constructorInitializers = PsiUtil.AddExplicitDefaultConstructorDelegations((IConstructor)myDeclarationWithParameters.DeclaredElement);
        foreach (IConstructorInitializer constructorInitializer in constructorInitializers)
        {
          AddArgument(expression, constructorInitializer, parameterDeclarationIndex, null);
        }
      }
      
      foreach (IReference reference in myReferences)
      {
        IArgumentsOwner argumentsOwner = null;
        IExpression qualifier;
        argumentsOwner = GetArgumentsOwner(reference, out qualifier);
        if (argumentsOwner != null)
          AddArgument(expression, argumentsOwner, parameterDeclarationIndex, qualifier);
      }
    }

    /// <summary>
    /// Maps a reference to the node that holds its arguments. An invoked reference expression maps
    /// to the invocation and reports its qualifier; a reference name maps to the object creation;
    /// an element access maps to itself, with the operand as qualifier; anything else must be a
    /// constructor initializer. A reference expression that is not invoked yields null.
    /// </summary>
    public static IArgumentsOwner GetArgumentsOwner(IReference reference, out IExpression qualifier)
    {
      IArgumentsOwner result = null;
      IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
      qualifier = null;
      if (referenceExpression != null)
      {
        qualifier = referenceExpression.QualifierExpression;
        IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression);
        if (invocationExpression != null)
        {
          result = invocationExpression;
        }
      }
      else
      {
        IReferenceName referenceName = reference.GetElement() as IReferenceName;
        if (referenceName != null)
        {
          IObjectCreationExpression objectCreationExpression = ObjectCreationExpressionNavigator.GetByReferenceName(referenceName);
          Logger.Assert(objectCreationExpression != null, "objectCreationExpression != null");
          result = objectCreationExpression;
        }
        else
        {
          IElementAccessExpression elementAccessExpression = reference.GetElement() as IElementAccessExpression;
          if(elementAccessExpression != null)
          {
            result = elementAccessExpression;
            qualifier = elementAccessExpression.Operand;
          }
          else
          {
            IConstructorInitializer constructorInitializer = reference.GetElement() as IConstructorInitializer;
            Logger.Assert(constructorInitializer != null, "constructorInitializer != null");
            if(constructorInitializer != null)
            {
              result = constructorInitializer;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// fixedArgumentsCount is the index of the new argument; call sites with fewer arguments than
    /// that are skipped. The argument goes after Arguments[fixedArgumentsCount - 1], or with a null
    /// anchor at index 0. Each site gets its own copy, with its parts replaced against that owner
    /// and qualifier.
    /// </summary>
    private void AddArgument(IExpression expression, IArgumentsOwner argumentsOwner, int fixedArgumentsCount, IExpression qualifier)
    {
      Logger.Assert(expression != null, "expression != null");
      Logger.Assert(argumentsOwner != null, "argumentsOwner != null");
      Logger.Assert(fixedArgumentsCount >= 0, "fixedArgumentsCount >= 0");
      if (fixedArgumentsCount <= argumentsOwner.Arguments.Length)
      {
        IArgument argument = null;
        if (fixedArgumentsCount > 0)
        {
          argument = argumentsOwner.Arguments[fixedArgumentsCount - 1];
        }
        IExpression expression1 = ExpressionReplacementUtil.ReplaceParts((IExpression)expression.Copy(), argumentsOwner, qualifier, myParts);
        argumentsOwner.AddArgumentAfter(argumentsOwner.GetManager().ElementFactory.CreateArgument(ParameterKind.VALUE, expression1), argument);
      }
    }

    /// <summary>
    /// A variable always replaces all its references; an expression replaces all occurrences or
    /// only the selected one, and none when it is null.
    /// </summary>
    private void UpdateExpressions()
    {
      if (myReplaceAllOccurences || myVariable != null)
      {
        myActualExpressions = myExpressions;
      }
      else
      {
        myActualExpressions = myExpression != null ? new IExpression[] {myExpression} : new IExpression[0];
      }
    }

    /// <summary>
    /// Adds the parameter to every declaration, including implementations, but rewrites only the
    /// original body. There, each occurrence becomes a reference to the new name, and for a
    /// variable its declaration is then removed from its statement.
    /// </summary>
    private void ModifyBody()
    {
      IDeclarationWithParameters[] declarationWithParameters = GetDeclarationsWithParameters();
      foreach (IDeclarationWithParameters declaration in declarationWithParameters)
      {
        IParameter parameter = AddParameter(declaration);
        Logger.Assert(parameter != null, "parameter != null");
        if (declaration == myDeclarationWithParameters)
        {
          IExpression expression = myExpression.GetManager().ElementFactory.CreateReferenceExpression(myName);
          if (myVariable != null)
          {
            foreach (IExpression expr1 in myActualExpressions)
            {
              // Occurrences of a variable are its references, so each one is a reference
              // expression.
              IReferenceExpression expr = (IReferenceExpression)expr1;
              expr.ReplaceBy(expression);
            }
            ILocalVariableDeclaration variableDeclaration = (ILocalVariableDeclaration)myVariable.GetDeclarations()[0];
            IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(variableDeclaration);
            Logger.Assert(declarationStatement != null, "declarationStatement != null");
            declarationStatement.RemoveVariableDeclaration(variableDeclaration);
          }
          else
          {
            foreach (IExpression expr in myActualExpressions)
            {
              expr.ReplaceBy(expression);
            }
          }
        }
      }
    }

    /// <summary>
    /// Cached after the first call. For an overridable member, the implementing members found
    /// across the solution come first, with the member's own first declaration last; otherwise the
    /// array holds just that declaration.
    /// </summary>
    private IDeclarationWithParameters[] GetDeclarationsWithParameters()
    {
      if (myDeclarations != null)
        return myDeclarations;

      Logger.Assert(myMember != null, "myTypeMember != null");
      if (myMember is IOverridableMember)
      {
        PsiManager manager = myMember.GetManager();
        FindResultConsumer consumer = new FindResultConsumer();
        manager.Finder.FindImplementingMembers((IOverridableMember)myMember, SearchDomainFactory.CreateSearchDomain(manager.Solution, false), consumer, true, NullProgressIndicator.INSTANCE);
        IOverridableMember[] overridableMembers = (IOverridableMember[])consumer.GetResults(typeof(IOverridableMember));
        Logger.Assert(overridableMembers != null, "overridableMembers != null");
        IDeclarationWithParameters[] result = new IDeclarationWithParameters[overridableMembers.Length + 1];
        for (int i = 0; i < overridableMembers.Length; i++)
        {
          IOverridableMember member = overridableMembers[i];
          Logger.Assert(member != null, "overridableMember != null");
          result[i] = (IDeclarationWithParameters)member.GetDeclarations()[0];
        }
        result[result.Length - 1] = (IDeclarationWithParameters)myMember.GetDeclarations()[0];
        myDeclarations = result;
      }
      else
      {
        myDeclarations = new[] { (IDeclarationWithParameters)myMember.GetDeclarations()[0] };
      }

      return myDeclarations;
    }

    /// <summary>
    /// Inserts the new parameter before a trailing params array, and with a null anchor otherwise.
    /// ModifyOccurences computes the argument index assuming the parameter lands last, or just
    /// before the params array.
    /// </summary>
    private IParameter AddParameter(IDeclarationWithParameters declarationWithParameters)
    {
      IParameterDeclaration[] parameterDeclarations = declarationWithParameters.ParameterDeclarations;
      IParameterDeclaration anchor = null;
      if (parameterDeclarations.Length > 0)
      {
        IParameterDeclaration parameterDeclaration = parameterDeclarations[parameterDeclarations.Length - 1];
        if (((IParameter)parameterDeclaration.DeclaredElement).IsParameterArray)
        {
          anchor = parameterDeclaration;
        }
      }

      IParameterDeclaration parameterDeclaration0 = declarationWithParameters.AddParameterDeclarationBefore(
        declarationWithParameters.GetManager().ElementFactory.CreateParameterDeclaration(ParameterKind.VALUE, false, myType, myName), anchor);
      Logger.Assert(parameterDeclaration0 != null, "parameterDeclaration != null");
      return (IParameter)parameterDeclaration0.DeclaredElement;
    }
    
    /// <summary>
    /// Walks from the reference element up through its ancestors, itself included, and reports
    /// whether any of them is one of the occurrences being replaced.
    /// </summary>
    private bool IsUnderOriginalExpression(IReference reference)
    {
      Logger.Assert(reference != null, "reference != null");
      for (ITreeNode node = reference.GetElement().ToTreeNode(); node != null; node = node.Parent)
      {
        foreach (IExpression expr in myActualExpressions)
        {
          if (node.ToElement() == expr)
            return true;
        }
      }
      return false;
    }
  }

  /// <summary>
  /// myMap maps each tree element to every reference at or below it. Sort uses that map to move a
  /// reference ahead of any reference whose call contains it in an argument. For f(f(1)), the outer
  /// reference is greater, so the inner one ends up first.
  /// </summary>
  public class ReferenceSorter
  {
    private readonly ArrayList myReferences;
    private readonly Hashtable myMap = new Hashtable();

    public ReferenceSorter(ArrayList references)
    {
      Logger.Assert(references != null, "references != null");
      myReferences = references;
      foreach (IReference reference in references)
      {
        for (ITreeNode node = reference.GetElement().ToTreeNode(); node != null; node = node.Parent)
        {
          ArrayList list = myMap[node.ToElement()] as ArrayList;
          if (list == null)
          {
            list = new ArrayList();
            myMap[node.ToElement()] = list;
          }
          list.Add(reference);
        }
      }
    }

    /// <summary>
    /// Compares each pair i &lt; j and swaps them when i's call holds j in an argument; the list
    /// passed to the constructor is reordered in place and returned.
    /// </summary>
    public ArrayList Sort()
    {
      for (int i = 0; i < myReferences.Count; i++)
      {
        for (int j = i + 1; j < myReferences.Count; j++)
        {
          if (IsGreater(((IReference)myReferences[i]), (IReference)myReferences[j]))
          {
            object temp = myReferences[i];
            myReferences[i] = myReferences[j];
            myReferences[j] = temp;
          }
        }
      }
      return myReferences;
    }

    /// <summary>
    /// True when referenceY lies inside one of referenceX's arguments; false when referenceX has no
    /// argument owner.
    /// </summary>
    private bool IsGreater(IReference referenceX, IReference referenceY)
    {
      IExpression qualifier;
      IArgumentsOwner argumentsOwner = IntroduceParameterRefactoring.GetArgumentsOwner(referenceX, out qualifier);
      if (argumentsOwner != null)
      {
        foreach (IArgument argument in argumentsOwner.Arguments)
        {
          ArrayList references = myMap[argument] as ArrayList;
          if (references != null && references.Contains(referenceY))
            return true;
        }
      }

      return false;
    }
  }
}
