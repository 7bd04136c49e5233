/*
 * Applies a signature change described by a ChangeSignatureModel to a method, constructor or
 * indexer. The constructor collects the declarations of the invocable and of its implementing
 * members. When the model needs call sites changed and no proxy is requested, it also searches
 * usages and keeps those whose argument count fits the old signature. GetConflictSearcher builds a
 * composite conflict check over all found references and the new parameter names. Execute rewrites
 * every collected declaration and then either rewrites the kept call sites or, in proxy mode,
 * first adds a forwarding copy with the old signature and leaves call sites alone. GetDocuments
 * lists the documents those edits touch.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.ChangeSignature
{
  public class ChangeSignatureRefactoring
  {

    private ChangeSignatureModel myChangeSignatureModel;
    public ChangeSignatureModel ChangeSignatureModel {
      get { return myChangeSignatureModel; }
    }

    private CompositeConflictSearcher myChangeSignatureConflictSearcher;

    /// <summary>
    /// Subset of myAllReferences whose argument count matches the old parameter list; only these
    /// call sites are rewritten by Execute.
    /// </summary>
    private ArrayList mySignatureReferences = new ArrayList();
    /// <summary>
    /// Every usage found by the search; it is given to the conflict searcher even when no arguments
    /// owner can be made for it.
    /// </summary>
    private ArrayList myAllReferences = new ArrayList();
    /// <summary>
    /// Declarations of the invocable and of implementing members; Execute may append a constructor
    /// it generates, and GetConflictSearcher and Execute cast each entry to
    /// IDeclarationWithParameters.
    /// </summary>
    private ArrayList myDeclarations = new ArrayList();

    /// <summary>
    /// When true, the constructor skips the usage search, so call sites are neither collected nor
    /// rewritten.
    /// </summary>
    private bool myCreateProxy;
    public bool CreateProxy
    {
      get { return myCreateProxy; }
    }


    /// <summary>
    /// All searching happens here, under the given progress indicator, so the declaration and
    /// reference lists are fixed from construction on.
    /// </summary>
    public ChangeSignatureRefactoring(ChangeSignatureModel changeSignatureModel, bool createProxy, IProgressIndicator pi)
    {
      IInvocable invocable = changeSignatureModel.Invocable;

      myChangeSignatureModel = changeSignatureModel;
      myCreateProxy = createProxy;
      FindReferencesAndDeclarations(myChangeSignatureModel.NeedsChangeReferences && !CreateProxy, pi);
    }

    /// <summary>
    /// True only for constructors, indexers and methods that are not an ICompiledElement.
    /// </summary>
    public static bool IsAvailable(IInvocable invocable)
    {
      if (!(invocable is IConstructor) && !(invocable is IIndexer) && !(invocable is IMethod))
        return false;

      if (invocable is ICompiledElement)
        return false;

      return true;
    }

    /// <summary>
    /// Records what the reference resolved to at search time, before any edit, so ReBind can bind
    /// the rewritten call back to that same element.
    /// </summary>
    private struct SignatureReference
    {
      private IReference myReference;
      private IDeclaredElement myResolved;

      public IReference Reference
      {
        get { return myReference; }
      }

      public SignatureReference(IReference reference)
      {
        myReference = reference;
        myResolved = myReference.Resolve();
      }

      public void ReBind()
      {
        // BindTo returns the reference to keep, which replaces the stored one.
        myReference = myReference.BindTo(myResolved);
      }
    }

    private void FindReferencesAndDeclarations(bool searchReferences, IProgressIndicator pi)
    {
      foreach (IDeclaration decl in myChangeSignatureModel.Invocable.GetDeclarations())
        myDeclarations.Add(decl);

      ISolution solution = myChangeSignatureModel.Invocable.GetManager().Solution;
      if (searchReferences)
      {
        FindResultConsumer consumer = new FindResultConsumer();
        SearchPattern pattern = SearchPattern.FIND_USAGES;
        // For overridable members, usages of implementors are searched too, so calls made through
        // overrides are also found.
        if (myChangeSignatureModel.Invocable is IOverridableMember)
          pattern |= SearchPattern.FIND_IMPLEMENTORS_USAGES;

        new SearchAction(PsiManager.GetInstance(solution).Finder, myChangeSignatureModel.Invocable,
          consumer, pattern).Task(pi);

        foreach (IReference reference in consumer.GetResults())
        {
          myAllReferences.Add(reference);

          // A reference for which the factory yields no arguments owner stays only in
          // myAllReferences and is never rewritten.
          IArgumentsOwner owner = ChangeSignatureModel.ArgumentOwnerFactory.CreateArgumentsOwner(reference);
          if (owner != null)
          {
            // Example: for a 3-parameter invocable without params, only calls with exactly 3
            // arguments are kept; with params (HadParams) the last parameter takes zero or more
            // arguments, so calls with 2 or more are kept.
            if (!myChangeSignatureModel.HadParams)
            {
              if (owner.Arguments.Length == myChangeSignatureModel.Invocable.Parameters.Length)
                mySignatureReferences.Add(new SignatureReference(reference));
            }
            else
            {
              if (owner.Arguments.Length >= myChangeSignatureModel.Invocable.Parameters.Length - 1)
                mySignatureReferences.Add(new SignatureReference(reference));
            }
          }
        }
      }

      {
      // Implementing members are collected even when references are not searched, so every
      // override's declaration changes along with the base.
      IOverridableMember overridableMember = myChangeSignatureModel.Invocable as IOverridableMember;
      if (overridableMember != null)
      {
        FindResultConsumer consumer = new FindResultConsumer();
        PsiManager.GetInstance(solution).Finder.FindImplementingMembers(overridableMember,
          myChangeSignatureModel.Invocable.GetAccessibilityDomain(), consumer, true,
          NullProgressIndicator.INSTANCE);
        foreach (IDeclaredElement res in consumer.GetResults())
          foreach (IDeclaration decl in res.GetDeclarations())
            myDeclarations.Add(decl);
      }
      }
    }

    /// <summary>
    /// The composite searcher is built on the first call and reused afterwards, while ResolveTypes
    /// still runs on every call.
    /// </summary>
    public IConflictSearcher GetConflictSearcher()
    {
      if (myChangeSignatureConflictSearcher == null)
      {
        ArrayList conflictsSearcher = new ArrayList();

        conflictsSearcher.Add(new ChangeSignatureConflictSearcher(myChangeSignatureModel, myAllReferences));

        // For each declaration, checks the model's parameter names against the names that
        // declaration currently uses.
        foreach (IDeclarationWithParameters declWithPars in myDeclarations)
        {
          IParameterDeclaration[] parDecls = declWithPars.ParameterDeclarations;
          // Parameter names currently declared by this particular declaration, which may differ
          // between the base and its implementations.
          ArrayList strings = new ArrayList();
          foreach (IParameterDeclaration parDecl in parDecls)
            strings.Add(parDecl.DeclaredName);

          foreach (ChangeSignatureParameter par in myChangeSignatureModel.ChangeSignatureParameters)
          {
            string name = par.ParameterName;
            if (!strings.Contains(name))
            {
              // A renamed or added parameter gets a local-name conflict search over the whole
              // declaration; an unchanged name absent from it (an implementation naming the
              // parameter otherwise) keeps that declaration's own name.
              if (name != par.OriginalName)
                conflictsSearcher.Add(new NewLocalElementConflictSearcher(declWithPars, null, name,
                  new IDeclaredElement[] {}));
            }
          }
        }

        // The ChangeSignatureConflictSearcher comes first, followed by one name-clash searcher per
        // new name in each declaration.
        myChangeSignatureConflictSearcher =
          new CompositeConflictSearcher((IConflictSearcher[]) conflictsSearcher.ToArray(typeof (IConflictSearcher)));
      }

      myChangeSignatureModel.ResolveTypes();

      return myChangeSignatureConflictSearcher;
    }

    public void Execute()
    {
      // Types are resolved before any tree edit, so BuildParameters and ChangeReference work with
      // resolved types.
      myChangeSignatureModel.ResolveTypes();

      // No declaration while the constructor has no parameters means the constructor is implicit;
      // an explicit empty one is inserted into the containing type's first declaration, only when
      // that is a class, so there is a declaration to change.
      if (myDeclarations.Count == 0)
      {
        IInvocable invocable = myChangeSignatureModel.Invocable;
        if (invocable is IConstructor && invocable.Parameters.Length == 0) // empty type constructor
        {
          IConstructor constructor = (IConstructor) invocable;
          IMemberOwnerDeclaration memberOwnerDeclaration =
            (IMemberOwnerDeclaration) constructor.GetContainingType().GetDeclarations()[0];

          IConstructorDeclaration constructorDeclaration =
            invocable.GetManager().ElementFactory.CreateConstructorDeclaration();
          IClassDeclaration classDeclaration = memberOwnerDeclaration as IClassDeclaration;
          if (classDeclaration != null)
          {
            IConstructorDeclaration constructorDecl = classDeclaration.AddConstructorDeclarationAfter(constructorDeclaration, null);
            myDeclarations.Add(constructorDecl);
          }
        }
      }

      // DoCreateProxy runs before the declarations change, so the copy it makes still carries the
      // old signature; call sites are left unchanged in this mode.
      if (CreateProxy)
      {
        DoCreateProxy();
        foreach (IDeclaration decl in myDeclarations)
        {
          IParameterDeclaration[] parameters = myChangeSignatureModel.BuildParameters((IDeclarationWithParameters) decl);
          ChangeDeclaration(decl, parameters);
        }
      }
      else
      {
        foreach (IDeclaration decl in myDeclarations)
        {
          IParameterDeclaration[] parameters = myChangeSignatureModel.BuildParameters((IDeclarationWithParameters) decl);
          ChangeDeclaration(decl, parameters);
        }
        // References are rewritten after every declaration has its new parameters.
        foreach (SignatureReference reference in mySignatureReferences)
          ChangeReference(reference);
      }
    }

    /// <summary>
    /// Acts only when the invocable has exactly one declaration. It inserts a copy of that
    /// declaration before the original, gives the copy a body that calls the original with the
    /// copy's own parameters as arguments, and passes each such call to the model's ChangeReference
    /// so its arguments fit the new signature.
    /// </summary>
    private void DoCreateProxy()
    {
      IDeclaration[] declarations = myChangeSignatureModel.Invocable.GetDeclarations();

      if (declarations.Length == 1)
      {
        IDeclaration decl = declarations[0];

        ITypeMemberDeclaration tmDecl = decl as ITypeMemberDeclaration;
        ITypeDeclaration typeDecl = tmDecl.GetContainingTypeDeclaration();

        IArgumentsOwner[] argumentsOwners = null;
        IDeclarationWithParameters parametersOwner = null;

        IConstructorDeclaration constructorDecl = decl as IConstructorDeclaration;
        if (constructorDecl != null)
        {
          IConstructorDeclaration constructor = null;

          IClassDeclaration classDeclaration = typeDecl as IClassDeclaration;
          if (classDeclaration != null)
            constructor = classDeclaration.AddConstructorDeclarationBefore(constructorDecl, constructorDecl);
          else
          {
            IStructDeclaration structDeclaration = typeDecl as IStructDeclaration;
            if (structDeclaration != null)
              constructor = structDeclaration.AddConstructorDeclarationBefore(constructorDecl, constructorDecl);
          }

          if (constructor != null)
          {
            // The copied constructor gets an empty body and a this(...) initializer; that
            // initializer is the call whose arguments are filled in below.
            constructor.SetBody(constructor.GetManager().ElementFactory.CreateEmptyBlock());

            IConstructorInitializer initializer =
              constructor.SetInitializer(constructor.GetManager().ElementFactory.CreateThisConstructorInitializer());

            parametersOwner = constructor;
            argumentsOwners = new IArgumentsOwner[] {initializer};
          }
        }
        else
        {
          IMethodDeclaration methodDecl = decl as IMethodDeclaration;
          if (methodDecl != null)
          {
            IMethodDeclaration method = null;
            IClassDeclaration classDeclaration = typeDecl as IClassDeclaration;
            if (classDeclaration != null)
              method = classDeclaration.AddMethodDeclarationBefore(methodDecl, methodDecl);
            else
            {
              IStructDeclaration structDeclaration = typeDecl as IStructDeclaration;
              if (structDeclaration != null)
                method = structDeclaration.AddMethodDeclarationBefore(methodDecl, methodDecl);
            }
            Logger.Assert(method != null);

            // old method is overridable
            if (methodDecl.IsOverride)
            {
              IDeclaredElement[] elements = methodDecl.GetManager().Finder.FindBaseElements(methodDecl.DeclaredElement);
              if (elements.Length > 0)
              {
                methodDecl.SetOverride(false);
                methodDecl.SetVirtual(true);
              }
            }

            // Builds a call to the model's new name with no arguments; the arguments are added
            // after the body is in place.
            IInvocationExpression
              expr = (IInvocationExpression)method.GetManager().ElementFactory.CreateExpression("$0()",
                    myChangeSignatureModel.Name);
            PsiManager manager = method.GetManager();
            IBlock block = manager.ElementFactory.CreateEmptyBlock();
            ((_IBlock) block).AddStatementAfter(
              method.GetManager().ElementFactory.CreateStatement(
                (myChangeSignatureModel.Type != null) && (myChangeSignatureModel.Type != manager.Predefined.Type.Void)
                ? "return $0;"
                : "$0;",
                expr),
              null);
            // The call is taken again from the block returned by SetBody, so arguments go to the
            // call inside the method rather than to the node built above.
            block = method.SetBody(block);

            IExpressionStatement stmt = block.Statements[0] as IExpressionStatement;
            if (stmt != null)
              expr = (IInvocationExpression)stmt.Expression;
            IReturnStatement retStmt = block.Statements[0] as IReturnStatement;
            if (retStmt != null)
              expr = (IInvocationExpression)retStmt.Value;

            argumentsOwners = new IArgumentsOwner[] {expr};
            parametersOwner = method;
          }
          else
          {
            IIndexerDeclaration indexerDecl = decl as IIndexerDeclaration;
            if (indexerDecl != null)
            {
              IIndexerDeclaration indexer = null;
              IClassDeclaration classDeclaration = typeDecl as IClassDeclaration;
              if (classDeclaration != null)
                indexer = classDeclaration.AddIndexerDeclarationBefore(indexerDecl, indexerDecl);
              else
              {
                IStructDeclaration structDeclaration = typeDecl as IStructDeclaration;
                if (structDeclaration != null)
                  indexer = structDeclaration.AddIndexerDeclarationBefore(indexerDecl, indexerDecl);
              }
              Logger.Assert(indexer != null);

              parametersOwner = indexer;

              ArrayList list = new ArrayList();

              // A static indexer is reached through its type name, an instance indexer through
              // this.
              IElementAccessExpression expr = (IElementAccessExpression)indexer.GetManager().ElementFactory
                .CreateExpression("$0[]", indexerDecl.IsStatic ? typeDecl.DeclaredName : "this");

              // The getter returns the element access and the setter assigns value to it; each
              // element access becomes an arguments owner, and accessors of any other kind are
              // skipped.
              foreach (IAccessorDeclaration accessorDeclaration in indexer.AccessorDeclarations)
              {
                IAccessor accessor = (IAccessor) accessorDeclaration.DeclaredElement;
                switch (accessor.Kind)
                {
                  case AccessorKind.GETTER:
                    {
                      IBlock block = accessor.GetManager().ElementFactory.CreateEmptyBlock();
                      block.AddStatementBefore(
                        accessor.GetManager().ElementFactory.CreateStatement("return $0;", expr), null);
                      block = accessorDeclaration.SetBody(block);
                      IReturnStatement returnStatement = (IReturnStatement)block.Statements[0];
                      list.Add((IElementAccessExpression)returnStatement.Value);
                      break;
                    }
                  case AccessorKind.SETTER:
                    {
                      IBlock block = accessor.GetManager().ElementFactory.CreateEmptyBlock();
                      block.AddStatementAfter(
                        accessor.GetManager().ElementFactory.CreateStatement("$0 = value;", expr), null);
                      block = accessorDeclaration.SetBody(block);
                      IExpressionStatement exprStatement = (IExpressionStatement)block.Statements[0];
                      IAssignmentExpression assigExpr = (IAssignmentExpression)exprStatement.Expression;
                      list.Add((IElementAccessExpression)assigExpr.Dest);
                      break;
                    }
                }
              }

              argumentsOwners = (IArgumentsOwner[]) list.ToArray(typeof (IArgumentsOwner));
            }
          }
        }

        // Stays null when the declaration is none of the three kinds or, for constructors, the
        // type is neither a class nor a struct.
        if (argumentsOwners != null)
        {
        // Add arguments.
        foreach (IArgumentsOwner argumentsOwner in argumentsOwners)
        {
          IArgument arg = null;
          // Arguments repeat the proxy's parameters by name and parameter kind, in order, each
          // inserted after the previous one; for a proxy (int a, int b) the call becomes Name(a,
          // b) before the model adapts it.
          foreach (IParameterDeclaration parDecl in parametersOwner.ParameterDeclarations)
          {
            IParameter par = (IParameter) parDecl.DeclaredElement;
            arg = argumentsOwner.AddArgumentAfter(
              parametersOwner.GetManager().ElementFactory.CreateArgument(par.Kind,
                                                       parametersOwner.GetManager().ElementFactory.CreateExpression(parDecl.DeclaredName)), arg);
          }
          myChangeSignatureModel.ChangeReference(argumentsOwner);
        }
        }
      }
    }



    /// <summary>
    /// For methods, the references to each old parameter inside the declaration are found before
    /// the parameters are removed, then rebound to the new parameters, and the name and return type
    /// are set. Constructors and indexers only get their parameter lists replaced; indexers also
    /// get the return type.
    /// </summary>
    private void ChangeDeclaration(IDeclaration declaration, IParameterDeclaration[] parameters)
    {
      IMethodDeclaration methodDecl = declaration as IMethodDeclaration;
      if (methodDecl != null)
      {
        ArrayList refLists = new ArrayList();

        // Iterates over a copy of the array taken before removals start.
        IParameterDeclaration[] currentDeclarations = (IParameterDeclaration[]) methodDecl.ParameterDeclarations.Clone();

        foreach (IParameterDeclaration parameterDeclaration in currentDeclarations)
        {
          IDeclaredElement elem = parameterDeclaration.DeclaredElement;
          IReference[] references = parameterDeclaration.GetManager().Finder.FindReferences(elem,
            elem.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);
          // refLists[i] holds the references to old parameter i, matching OriginalParameterIndex
          // below.
          refLists.Add(references);
          methodDecl.RemoveParameterDeclaration(parameterDeclaration);
        }

        {
          IParameterDeclaration anchor = null;
          foreach (IParameterDeclaration par in parameters)
            anchor = methodDecl.AddParameterDeclarationAfter(par, anchor);
        }

        methodDecl.SetName(ChangeSignatureModel.Name);
        methodDecl.SetReturnType(ChangeSignatureModel.Type);

        IMethod method = (IMethod) methodDecl.DeclaredElement;
        // Example: (a, b) reordered to (b, a) gives new index 0 an OriginalParameterIndex of 1, so
        // every reference found for b binds to new parameter 0; a negative index marks an added
        // parameter with no old references.
        for (int i = 0; i < myChangeSignatureModel.ChangeSignatureParameters.Length; i++)
        {
          IParameter par = method.Parameters[i];
          ChangeSignatureParameter changeSignatureParameter = myChangeSignatureModel.ChangeSignatureParameters[i];
          int originalParameterIndex = changeSignatureParameter.OriginalParameterIndex;
          if (originalParameterIndex >= 0)
          {
            foreach (IReference reference in (IEnumerable) refLists[originalParameterIndex])
              reference.BindTo(par);
          }
        }
      }
      else
      {
        IConstructorDeclaration constructorDeclaration = declaration as IConstructorDeclaration;
        if (constructorDeclaration != null)
        {
          // A parameterless constructor can be reached with no written call, so explicit
          // delegations are added first and fitted to the new signature.
          if (constructorDeclaration.ParameterDeclarations.Length == 0)
            ProcessDefaultConstructor(constructorDeclaration);

          IParameterDeclaration[] currentDeclarations = (IParameterDeclaration[]) constructorDeclaration.ParameterDeclarations.Clone();
          foreach (IParameterDeclaration parameterDeclaration in currentDeclarations)
            constructorDeclaration.RemoveParameterDeclaration(parameterDeclaration);

          IParameterDeclaration anchor = null;
          foreach (IParameterDeclaration par in parameters)
            anchor = constructorDeclaration.AddParameterDeclarationAfter(par, anchor);
        }
        else
        {
          IIndexerDeclaration indexerDeclaration = declaration as IIndexerDeclaration;
          if (indexerDeclaration != null)
          {
            IParameterDeclaration[] currentDeclarations = (IParameterDeclaration[]) indexerDeclaration.ParameterDeclarations.Clone();
            foreach (IParameterDeclaration parameterDeclaration in currentDeclarations)
              indexerDeclaration.RemoveParameterDeclaration(parameterDeclaration);

            Psi.IParameterDeclaration anchor = null;
            foreach (Psi.IParameterDeclaration par in parameters)
              anchor = indexerDeclaration.AddParameterDeclarationAfter(par, anchor);
            indexerDeclaration.SetReturnType(ChangeSignatureModel.Type);
          }
        }
      }
    }

    private void ProcessDefaultConstructor(IConstructorDeclaration constructorDeclaration)
    {
      IConstructorInitializer[] newInitializers = PsiUtil.AddExplicitDefaultConstructorDelegations((IConstructor) constructorDeclaration.DeclaredElement);
      foreach (IConstructorInitializer newInitializer in newInitializers)
        myChangeSignatureModel.ChangeReference(newInitializer);
    }

    /// <summary>
    /// The arguments are rewritten first, then the reference is bound back to the element it
    /// resolved to at search time; an exception from rebinding is swallowed so the remaining
    /// references are still processed.
    /// </summary>
    private void ChangeReference(SignatureReference reference)
    {
      IArgumentsOwner owner = ChangeSignatureModel.ArgumentOwnerFactory.CreateArgumentsOwner(reference.Reference);
      if (owner != null)
        myChangeSignatureModel.ChangeReference(owner);
      try
      {
        reference.ReBind();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Returns one document per project item, in first-seen order, starting with declarations and
    /// then kept references.
    /// </summary>
    public IDocument[] GetDocuments()
    {
      Hashtable project2DocumentMapping = new Hashtable();

      ArrayList list = new ArrayList();
      foreach (IDeclaration decl in myDeclarations)
      {
        IProjectItem projectItem = decl.GetContainingFile().ProjectItem;
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        if (!project2DocumentMapping.ContainsKey(projectItem))
        {
          project2DocumentMapping[projectItem] = document;
          list.Add(document);
        }
      }

      foreach (SignatureReference reference in mySignatureReferences)
      {
        IProjectItem projectItem = reference.Reference.GetElement().GetContainingFile().ProjectItem;
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        if (!project2DocumentMapping.ContainsKey(projectItem))
        {
          project2DocumentMapping[projectItem] = document;
          list.Add(document);
        }
      }

      return (IDocument[]) list.ToArray(typeof (IDocument));
    }
  }
}
