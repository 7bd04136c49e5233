/*
 * Walks one C# file's tree and records text edits in a FileChangeManagerAdapter that swap uses of
 * generic types and members for their mapped names and add the casts that values typed by a type
 * parameter need. Accept on the file enters VisitCSharpFile, which drives the recursive-processor
 * callbacks over all descendants; ProcessAfterInterior dispatches each element back to a Visit
 * method, so children are visited before their parents. The delegate manager of the enclosing
 * function or field is set on entry and cleared on leaving a function, so Visit methods see the
 * manager of the declaration they sit in.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Degenerator.Delegates;
using JetBrains.MelbeTra.Degenerator.TypeUtil;

namespace JetBrains.MelbeTra.Degenerator.FileProcessor
{
  public class TypeArgumentsCollector : ElementVisitor, IRecursiveElementProcessor
  {
    /// <summary>
    /// Keyed by function or field declaration; supplied by FileProcessor from a DelegatesCollector
    /// run over the same file.
    /// </summary>
    private readonly Dictionary<IElement, DelegatesManager> myDelegateManagers;
    private readonly FileChangeManagerAdapter myAdapter;
    private readonly string myFileName;
    /// <summary>
    /// True only while the walk is inside a constructor initializer; it suppresses ReferenceChange
    /// for references found there.
    /// </summary>
    private bool IsInConstructorInitializer = false;
    /// <summary>
    /// The manager for the current function or field, or null when that declaration has none or its
    /// manager is empty.
    /// </summary>
    private DelegatesManager myDelegatesManager;

    /// <summary>
    /// Signature shared by FileChangeUtil.CastExpressionChange and CastExpressionAssignmentChange,
    /// so CastExpressionAux can pick either.
    /// </summary>
    private delegate void CastChange(FileChangeManagerAdapter adapter,IExpression expression,IType type);

    /// <summary>
    /// Without delegate managers, no function or field declaration gets a delegate manager in
    /// ProcessBeforeInterior.
    /// </summary>
    public TypeArgumentsCollector(FileChangeManagerAdapter adapter) 
      : this(adapter, new Dictionary<IElement, DelegatesManager>(), "none")
    {
    }

    public TypeArgumentsCollector(FileChangeManagerAdapter adapter, Dictionary<IElement, DelegatesManager> managers,
                                  string fileName)
    {
      myDelegateManagers = managers;
      myAdapter = adapter;
      myFileName = fileName;
    }

    private void ThrowReferenceResolveError(IReference reference)
    {
      // Exceptions thrown here from a Visit method are caught in ProcessAfterInterior and logged,
      // so the walk goes on.
      throw new Exception("Reference Resolve Error: " + reference.CheckResolveResult().ToString());
    }

    public override void VisitReferenceName(IReferenceName name)
    {
      IDeclaredElement declaredElement = name.Reference.Resolve();
      if (declaredElement is ITypeElement)
      {
        // Only generic types are renamed; see RenameTypeElement.
        RenameTypeElement(declaredElement, name);
      }
      else if (declaredElement is INamespace)
      {
        INamespace @namespace = (INamespace) declaredElement;
        // The using for a namespace is removed only when the mapping manager reports it should go;
        // the directive is looked up first as a namespace using, then as an alias.
        if (TypeMappingManager.Instance.RemoveNamespaceUsing(@namespace.QualifiedName))
        {
          IUsingDirective directive = UsingNamespaceDirectiveNavigator.GetByImportedNamespace(name);
          if (directive == null)
          {
            directive = UsingAliasDirectiveNavigator.GetByImportedSymbol(name);
          }
          if (directive != null)
          {
            FileChangeUtil.UsingRemoveChange(myAdapter, directive);
          }
        }
      }
    }

    public override void VisitCSharpFile(ICSharpFile file)
    {
      // The needed usings are queued before any descendant is visited, then the same object serves
      // as the recursive processor.
      FileChangeUtil.UsingCreateChange(myAdapter, file, TypeMappingManager.Instance.NamespacesToAdd());
      file.ProcessDescendants(this);
    }

    /// <summary>
    /// Overridden as a no-op so return statements themselves queue no change; their sub-expressions
    /// are still reached by the recursive walk.
    /// </summary>
    public override void VisitReturnStatement(IReturnStatement statement)
    {
    }

    /// <summary>
    /// An anonymous method's body is not walked (see InteriorShouldBeProcessed), so the delegate
    /// manager handles the whole expression at once.
    /// </summary>
    public override void VisitAnonymousMethodExpression(IAnonymousMethodExpression expression)
    {
      if (myDelegatesManager != null)
      {
        myDelegatesManager.DelegateChange(myAdapter, expression);
      }
    }


    public override void VisitDeclarationStatement(IDeclarationStatement statement)
    {
      MethodDelegatesManager manager = myDelegatesManager as MethodDelegatesManager;
      if (manager != null)
      {
        manager.LocalDeclarationChange(myAdapter, statement);
      }
    }

    public override void VisitForeachStatement(IForeachStatement statement)
    {
      MethodDelegatesManager manager = myDelegatesManager as MethodDelegatesManager;
      if (manager != null)
      {
        manager.ForeachChange(myAdapter, statement);
      }
    }

    public override void VisitForStatement(IForStatement statement)
    {
      MethodDelegatesManager manager = myDelegatesManager as MethodDelegatesManager;
      if (manager != null)
      {
        manager.ForChange(myAdapter, statement);
      }
    }

    public override void VisitUsingStatement(IUsingStatement statement)
    {
      MethodDelegatesManager manager = myDelegatesManager as MethodDelegatesManager;
      if (manager != null)
      {
        manager.UsingChange(myAdapter, statement);
      }
    }

    public override void VisitInvocationExpression(IInvocationExpression expression)
    {
      // An invocation whose value is discarded, as a statement or in a for loop's initializer or
      // iterator, needs no cast, so it is skipped.
      if (ExpressionStatementNavigator.GetByExpression(expression) != null)
        return;
      if (ForStatementNavigator.GetByIteratorExpression(expression) != null)
        return;
      if (ForStatementNavigator.GetByInitializerExpression(expression) != null)
        return;

      IExpression name = expression.InvokedExpression;

      ITypeOwner typeOwner = null;
      if (name is IReferenceExpression)
      {
        IReference reference = ((IReferenceExpression) name).Reference;
        typeOwner = (ITypeOwner)reference.Resolve();
        if (typeOwner == null)
        {
          ThrowReferenceResolveError(reference);
        }

        // Members of a type the mapping manager flags get a ToArrayChange on the call, using the
        // element type of the call's result.
        ITypeElement type = typeOwner.GetContainingType();
        if (type != null)
        {
          if (TypeMappingManager.Instance.SpecialParameterNeeded(type, typeOwner))
          {
            IDeclaredType declaredType = expression.Type().GetScalarType() as IDeclaredType;
            FileChangeUtil.ToArrayChange(myAdapter, expression, declaredType);
          }
        }
      }
      else if (name is IElementAccessExpression)
      {
        IReference reference = ((IElementAccessExpression)name).Reference;
        typeOwner = (ITypeOwner)reference.Resolve();
        if (typeOwner == null)
        {
          ThrowReferenceResolveError(reference);
        }
      }
      // Any other invoked expression, such as a delegate-typed value, gets no cast.
      if (typeOwner == null)
        return;

      // A cast is added only when the resolved member's type, unwrapped by the type cookie, is a
      // type parameter; for example a call returning T in a generic class gets cast to the mapped
      // type.
      ITypeCookie cookie = TypeCookieFactory.CreateTypeCookie(typeOwner.Type);
      if (cookie == null || !(cookie.DeclaredType.Resolve().DeclaredElement is ITypeParameter))
        return;
      CastExpressionAux(expression);
    }

    public override void VisitElementAccessExpression(IElementAccessExpression expression)
    {
      IReference reference = expression.Reference;
      ITypeOwner typeOwner = (ITypeOwner)reference.Resolve();
      if (typeOwner == null)
      {
        ThrowReferenceResolveError(reference);
      }

      ITypeCookie cookie = TypeCookieFactory.CreateTypeCookie(typeOwner.Type);
      if (cookie != null)
      {
        IDeclaredElement element = cookie.DeclaredType.Resolve().DeclaredElement;
        if (element is ITypeParameter)
        {
          CastExpressionAux(expression);
        }
      }
    }

    private string GetMemberNewName(IDeclaredElement element)
    {
      ITypeElement type = element.GetContainingType();
      if (type != null)
      {
        return TypeMappingManager.Instance.MapField(type, element.ShortName);
      }
      // Null for elements with no containing type; callers fall back to the short name or make no
      // rename.
      return null;
    }

    private void RenameTypeElement(IDeclaredElement element, IElement reference)
    {
      ITypeElement typeElement = (ITypeElement)element;
      // Non-generic types keep their names; a null mapping also leaves the reference unchanged.
      if (typeElement.TypeParameters.Length > 0)
      {
        string name = TypeMappingManager.Instance.MapTypeToString(typeElement);
        if (name != null)
        {
          FileChangeUtil.TypeElementRenameChange(myAdapter, reference, name);
        }
      }
    }

    public override void VisitReferenceExpression(IReferenceExpression expression)
    {
      IDeclaredElement element = expression.Reference.Resolve();
      IType expressionType = expression.Type();
      if (expressionType is IMethodType)
      {
        IObjectCreationExpression createExpression =
            ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(expression));
        IInvocationExpression invokeExpression = InvocationExpressionNavigator.GetByInvokedExpression(expression);
        // A method group that is neither invoked nor passed to an object creation is a delegate
        // conversion and is rewritten explicitly: with qualifier x, member Foo mapped to Bar and
        // target delegate D, the text becomes "new D(x.Bar)".
        if (createExpression == null && invokeExpression == null)
        {
          // process delegate
          IType implicitType = expression.GetImplicitlyConvertedTo();
          string newName = GetMemberNewName(element);
          string name = (newName != null) ? newName : element.ShortName;

          string exprQualifier = (expression.QualifierExpression != null)
                                  ? expression.QualifierExpression.GetText() + "."
                                     : "";
          FileChangeUtil.MethodGroupChange(myAdapter, expression, String.Format("new {0}({1})",
                 implicitType.GetLongPresentableName(),exprQualifier + name));
        }
      }
      MethodDelegatesManager manager = myDelegatesManager as MethodDelegatesManager;
      // References inside a constructor initializer are left to the other renames below and get no
      // delegate-manager change.
      if (manager != null && !IsInConstructorInitializer)
      {
        manager.ReferenceChange(myAdapter, expression, element);
      }

      // A type reference may be renamed; any other resolved element may get a member rename; an
      // unresolved one is only reported.
      if (element is ITypeElement)
      {
        RenameTypeElement(element, (IExpression)expression);
      }
      else if (element != null)
      {
        string newName = GetMemberNewName(element);
        if (newName != null)
        {
          FileChangeUtil.RenameChange(myAdapter, expression, newName);
        }
      }
      else
      {
        Console.Out.WriteLine("Reference {0} does not resolve", expression.GetText());
      }

      // Fields and properties typed by a type parameter are cast the same way as invocation
      // results.
      if (element is IProperty || element is IField)
      {
        IType type = ((ITypeOwner)element).Type;
        ITypeCookie cookie = TypeCookieFactory.CreateTypeCookie(type);
        if (cookie != null)
        {
          IDeclaredElement declaredElement = cookie.DeclaredType.Resolve().DeclaredElement;
          if (declaredElement is ITypeParameter)
          {
            CastExpressionAux(expression);
          }
        }
      }
    }

    private void CastExpressionAux(IExpression expression)
    {
      CastChange change = FileChangeUtil.CastExpressionChange;

      // A written expression is cast only in a chained assignment such as a = b = c, where the
      // inner assignment b = c is used as a value; the whole inner assignment is then cast
      // instead, and other writes get no cast.
      if ((expression.GetAccessType() & ExpressionAccessType.Write) != 0)
      {
        IAssignmentExpression assignment = AssignmentExpressionNavigator.GetByDest(expression);
        if (assignment == null) return;
        if (AssignmentExpressionNavigator.GetBySource(assignment) == null) return;
        change = FileChangeUtil.CastExpressionAssignmentChange;
        expression = assignment;
      }

      IType expressionType = expression.Type();
      // Void expressions have no value to cast.
      if (expression.GetManager().Predefined.Type.Void != expressionType)
      {
        ITypeCookie cookie = TypeCookieFactory.CreateTypeCookie(expressionType);
        if (cookie != null)
        {
          ITypeElement element = cookie.DeclaredType.GetTypeElement();
          // A generic type element is replaced by its mapping, then rebuilt through the cookie so
          // the resulting type keeps the form the cookie unwrapped.
          if (element.TypeParameters.Length > 0)
          {
            element = TypeMappingManager.Instance.MapType(element);
          }

          IType type = cookie.CreateType(TypeFactory.CreateType(element));
          change(myAdapter, expression, type);
        }
      }
    }

    #region IRecursiveElementProcessor Members

    public Boolean InteriorShouldBeProcessed(IElement element)
    {
      // Type argument lists and anonymous method bodies are not walked, so references inside them
      // get no changes of their own.
      if (element is ITypeArgumentListNode || element is IAnonymousMethodExpression)
      {
        return false;
      }

      return true;
    }

    public void ProcessBeforeInterior(IElement element)
    {
      if (element is IFunctionDeclaration)
      {
        IFunctionDeclaration function = element as IFunctionDeclaration;
        // A function or field declaration without an entry in the managers dictionary gets no
        // delegate manager.
        if (!myDelegateManagers.TryGetValue(function, out myDelegatesManager) || !myDelegatesManager.IsNotEmpty)
        {
          myDelegatesManager = null;
        }
        if (myDelegatesManager != null)
        {
          ((MethodDelegatesManager)myDelegatesManager).MethodChange(myAdapter, function);
        }
      }
      else if (element is IFieldDeclaration)
      {
        IFieldDeclaration fieldDeclaration = element as IFieldDeclaration;
        if (!myDelegateManagers.TryGetValue(fieldDeclaration, out myDelegatesManager) || !myDelegatesManager.IsNotEmpty)
        {
          myDelegatesManager = null;
          return;
        }
      }
      else if (element is IConstructorInitializer)
      {
        IsInConstructorInitializer = true;
      }
    }

    public void ProcessAfterInterior(IElement element)
    {
      if (element is IFunctionDeclaration)
      {
        IFunctionDeclaration function = element as IFunctionDeclaration;
        // A text manager appends its generated delegate class after the function's interior is
        // done; the manager is then cleared so the next declaration starts without one.
        if (myDelegatesManager != null && myDelegatesManager is TextDelegatesManager)
        {
          ((TextDelegatesManager)myDelegatesManager).AppendDelegateClass(myAdapter, function);
        }
        myDelegatesManager = null;
      }
      else if (element is IClassLikeDeclaration)
      {
        IClassLikeDeclaration classLikeDeclaration = element as IClassLikeDeclaration;

        // Class-like declarations are not dispatched to a Visit method; partial ones are also
        // handed to the shared PartialCollector so their parts can be merged across files.
        FileChangeUtil.TryStaticClassChange(myAdapter, classLikeDeclaration);

        if (classLikeDeclaration.IsPartial)
        {
          FileProcessor.INSTANCE.PartialCollector.OnPartialClassFound(myAdapter, classLikeDeclaration);
        }
      }
      else
      {
        ICSharpElement cSharpElement = element as ICSharpElement;

        if (cSharpElement != null)
        {
          if (cSharpElement is IConstructorInitializer)
          {
            // Reset before dispatch, so the initializer element itself is visited with the flag
            // cleared.
            IsInConstructorInitializer = false;
          }

          try
          {
            cSharpElement.Accept(this);
          }
          catch (Exception e)
          {
            Console.Out.WriteLine("Exception occurs in {0} file", myFileName);
            ExceptionLogger.Instance.LogMinorException(new ArgumentCollectionException("Code Analisys exception",e,element));
          }
        }

      }
    }

    public bool ProcessingIsFinished
    {
      // Never finishes early, so the whole tree is walked.
      get { return false; }
    }

    #endregion
  }
}
