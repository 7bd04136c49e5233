/*
 * Converts a property into getter and setter methods and rewrites every found usage to match. The
 * constructor runs the searches: it stores the sorted usages of the property and of its
 * implementors, and it stores the implementing properties together with the property itself.
 * Execute first rewrites each usage by its access type, using CreateGetterExpression and
 * CreateSetterExpression. It then calls ProcessProperty on each collected property, which moves
 * accessor bodies into new methods and removes the property once it has no remaining accessor.
 * GetDocuments lists the affected documents once per project item. Both Execute and GetDocuments
 * depend on the arrays the constructor fills.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using psiCodeStyle = JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty
{
  public class PropertyToFunctionRefactoring
  {
    /// <summary>
    /// Property chosen for conversion; its short name is used whenever an accessor is not turned
    /// into a method.
    /// </summary>
    psi.IProperty myProperty;
    /// <summary>
    /// Implementing properties followed by myProperty itself, each rewritten by ProcessProperty.
    /// </summary>
    psi.IProperty[] myProperties;
    /// <summary>
    /// Usages in the order produced by ReferenceSorter; Execute rewrites them in this order.
    /// </summary>
    psi.IReference[] myReferences;
    String myGetterName;
    String mySetterName;
    /// <summary>
    /// When false, reads stay as property accesses and the get accessor stays on the property.
    /// </summary>
    bool myCreateGetter;
    bool myCreateSetter;
    public PropertyToFunctionRefactoring(psi.IProperty property,
      String getterName, String setterName, bool createGetter, bool createSetter, IProgressIndicator pi)
    {
      myProperty = property;
      myGetterName = getterName;
      mySetterName = setterName;
      myCreateGetter = createGetter;
      myCreateSetter = createSetter;
      // The search runs during construction, so the caller's progress indicator is driven here
      // rather than in Execute.
      SearchReferencesAndDeclarations(pi);
    }
    
    private void SearchReferencesAndDeclarations(IProgressIndicator pi)
    {
      psi.PsiManager psiManager = myProperty.GetManager();
      FindResultConsumer findResultConsumer = new FindResultConsumer();
      // Finds usages of the property itself and usages reached through members that implement it.
      SearchAction searchingReferencesAction = new SearchAction(psiManager.Finder, myProperty, findResultConsumer, SearchPattern.FIND_USAGES | SearchPattern.FIND_IMPLEMENTORS_USAGES);
      searchingReferencesAction.Task(pi);

      ArrayList referencesArlist = new ArrayList(findResultConsumer.GetResults());

      ReferenceSorter sorter = new ReferenceSorter(referencesArlist);
      myReferences = (psi.IReference[]) sorter.Sort().ToArray(typeof(psi.IReference));

      findResultConsumer = new FindResultConsumer();
      // This second search reports no progress to the caller, because it is given
      // NullProgressIndicator.INSTANCE.
      psiManager.Finder.FindImplementingMembers(myProperty, psi.SearchDomainFactory.CreateSearchDomain(psiManager.Solution, false), findResultConsumer, true, NullProgressIndicator.INSTANCE);

      ArrayList propertyList = new ArrayList(findResultConsumer.GetResults());
      // The property itself is appended after its implementors, so ProcessProperty handles it
      // last.
      propertyList.Add(myProperty);
      myProperties = (psi.IProperty[]) propertyList.ToArray(typeof(psi.IProperty));
    }
    
    public void Execute()
    {
      psi.PsiManager psiManager = myProperty.GetManager();

      foreach (psi.IReference reference in myReferences)
      {
        // Assumes every found reference sits on a reference expression; any other element would
        // make this cast throw.
        psi.IReferenceExpression referenceExpression = (psi.IReferenceExpression)reference.GetElement();
        psi.ExpressionAccessType accessType = referenceExpression.GetAccessType();

        // A plain read such as q.P becomes q.getterName() when a getter is created, or stays q.P
        // otherwise.
        if (accessType == psi.ExpressionAccessType.Read)
        {
          psi.IExpression getterExpression = CreateGetterExpression(psiManager, referenceExpression.QualifierExpression);
          referenceExpression.ReplaceBy(getterExpression);
        }
        else //if write, readWrite, outparameter
        {
          // For a write, the whole assignment q.P = x is replaced, giving q.setterName(x), so the
          // reference must be an assignment destination.
          if (accessType == psi.ExpressionAccessType.Write || accessType == psi.ExpressionAccessType.OutParameter)
          {
            psi.IAssignmentExpression assignmentExpression = (psi.IAssignmentExpression)psi.AssignmentExpressionNavigator.GetByDest(referenceExpression);
            Logger.Assert(assignmentExpression != null);
            
            psi.IExpression value = assignmentExpression.Source;
            psi.IExpression setterExpression = CreateSetterExpression(psiManager, value, referenceExpression.QualifierExpression);
            assignmentExpression.ReplaceBy(setterExpression);
          }
          else 
          {
            // A read-write usage is tried as a postfix operand, then as a unary operand, then as a
            // compound-assignment destination; if none matches, it is left as is.
            if (accessType == psi.ExpressionAccessType.ReadWrite)
            {
              psi.IPostfixOperatorExpression postfixOperatorExpression = psi.PostfixOperatorExpressionNavigator.GetByOperand(referenceExpression);
              if (postfixOperatorExpression != null)
              {
                psi.IExpression newPostfixExpression = TransformPostfixExpression(postfixOperatorExpression);
                postfixOperatorExpression.ReplaceBy(newPostfixExpression);
              }
              else 
              {
                psi.IUnaryOperatorExpression unaryOperatorExpression = psi.UnaryOperatorExpressionNavigator.GetByOperand(referenceExpression);
                if (unaryOperatorExpression != null) 
                {
                  psi.IExpression newUnaryExpression = TransformUnaryExpression(unaryOperatorExpression);
                  unaryOperatorExpression.ReplaceBy(newUnaryExpression);
                }
                else 
                {
                  psi.IAssignmentExpression assignmentExpression = psi.AssignmentExpressionNavigator.GetByDest(referenceExpression);
                  if (assignmentExpression != null) 
                  {
                    psi.IExpression newAssignmentExpression = TransformAssignmentExpression(assignmentExpression);
                    assignmentExpression.ReplaceBy(newAssignmentExpression);
                  }
                }
              }
            }
          }
        }
      }

      // Declarations are changed only after all usages have been rewritten.
      foreach (psi.IProperty property in myProperties)
      {
        ProcessProperty(property);
      }
    }
    
    /// <summary>
    /// Handles compound assignments such as q.P += 2: PsiUtil receives the getter expression and
    /// rewrites the right side in terms of it, and the result becomes the setter's argument.
    /// </summary>
    private psi.IExpression TransformAssignmentExpression(psi.IAssignmentExpression assignmentExpression) 
    {
      // The qualifier is placed into both the getter and the setter expression that are built.
      psi.IReferenceExpression referenceExpression = (psi.IReferenceExpression) assignmentExpression.Dest;
      psi.IExpression qualifier = referenceExpression.QualifierExpression;
      psi.IExpression getter = CreateGetterExpression(assignmentExpression.GetManager(), qualifier);
      psi.IExpression complexAssignmentTransformedExpression = PsiUtil.TransformComplexAssignment(assignmentExpression, getter);
      return CreateSetterExpression(assignmentExpression.GetManager(), complexAssignmentTransformedExpression, qualifier);
    }
    
    /// <summary>
    /// Same scheme for prefix and unary operators: the operator is expressed through the getter
    /// value, and the result is passed to the setter.
    /// </summary>
    private psi.IExpression TransformUnaryExpression(psi.IUnaryOperatorExpression unaryOperatorExpression) 
    {
      psi.IReferenceExpression operand = (psi.IReferenceExpression) unaryOperatorExpression.Operand;
      psi.IExpression qualifierExpression = operand.QualifierExpression;
      psi.IExpression getter = CreateGetterExpression(unaryOperatorExpression.GetManager(), qualifierExpression);
      psi.IExpression transformedUnaryExpression = PsiUtil.TransformUnaryExpression(unaryOperatorExpression, getter);
      return CreateSetterExpression(unaryOperatorExpression.GetManager(), transformedUnaryExpression, qualifierExpression);
    }
    
    /// <summary>
    /// Same scheme for postfix operators such as q.P++.
    /// </summary>
    private psi.IExpression TransformPostfixExpression(psi.IPostfixOperatorExpression postfixOperatorExpression)
    {
      psi.IReferenceExpression operand = (psi.IReferenceExpression) postfixOperatorExpression.Operand;
      psi.IExpression qualifierExpression = operand.QualifierExpression;
      psi.IExpression getter = CreateGetterExpression(postfixOperatorExpression.GetManager(), qualifierExpression);
      psi.IExpression transformedPostfixExpression = PsiUtil.TransformPostfixExpression(postfixOperatorExpression, getter);
      return CreateSetterExpression(postfixOperatorExpression.GetManager(), transformedPostfixExpression, qualifierExpression);
    }
    
    /// <summary>
    /// Chooses one of four templates, based on whether a getter is created and whether a qualifier
    /// exists; the $n placeholders take the arguments in order, e.g. qualifier a and name GetP give
    /// a.GetP().
    /// </summary>
    private psi.IExpression CreateGetterExpression(psi.PsiManager psiManager, psi.IExpression qualifier) 
    {
      psi.IExpression getterExpression;
      if (myCreateGetter) 
      {
        if (qualifier == null)
          getterExpression = psiManager.ElementFactory.CreateExpression("$0()", myGetterName);
        else
          getterExpression = psiManager.ElementFactory.CreateExpression("$0.$1()", qualifier, myGetterName);
      }
      else 
      {
        if (qualifier == null)
          getterExpression = psiManager.ElementFactory.CreateExpression("$0", myProperty.ShortName);
        else
          getterExpression = psiManager.ElementFactory.CreateExpression("$0.$1", qualifier, myProperty.ShortName);
      }
      return getterExpression;
    }
    
    /// <summary>
    /// Mirrors CreateGetterExpression; when no setter is created, it produces a plain assignment
    /// q.P = value instead of a call.
    /// </summary>
    private psi.IExpression CreateSetterExpression(psi.PsiManager psiManager, psi.IExpression value, psi.IExpression qualifier) 
    {
      psi.IExpression setterExpression;
      if (myCreateSetter) 
      {
        if (qualifier == null)
          setterExpression = psiManager.ElementFactory.CreateExpression("$0($1)", mySetterName, value);
        else
          setterExpression = psiManager.ElementFactory.CreateExpression("$0.$1($2)", qualifier, mySetterName, value);
      }
      else
      {
        if (qualifier == null)
          setterExpression = psiManager.ElementFactory.CreateExpression("$0 = $1", myProperty.ShortName, value);
        else
          setterExpression = psiManager.ElementFactory.CreateExpression("$0.$1 = $2", qualifier, myProperty.ShortName, value);
      }
      return setterExpression;
    }
    
    /// <summary>
    /// Turns the property's accessors into methods within its first declaration, then places those
    /// methods in the containing class, interface or struct.
    /// </summary>
    private void ProcessProperty(psi.IProperty property)
    {
      psi.PsiManager psiManager = property.GetManager();
      psi.ITypeElement typeElement = property.GetContainingType();

      psi.IPropertyDeclaration propertyDeclaration = (psi.IPropertyDeclaration) property.GetDeclarations()[0];

      // Members of interfaces and abstract properties get methods ending in ';' with no body; all
      // others receive the accessor body.
      bool addBodyToMethodDeclaration = !(typeElement is psi.IInterface) && !property.IsAbstract;
      
      psi.IMethodDeclaration getterMethodDeclaration = null;
      psi.IMethodDeclaration setterMethodDeclaration = null;

      if (property.Getter != null && myCreateGetter)
      {
        if (addBodyToMethodDeclaration) 
        {
          // The method is created with an empty body, which is then replaced by the get accessor's
          // body.
          getterMethodDeclaration = (psi.IMethodDeclaration)psiManager.ElementFactory.CreateTypeMemberDeclaration("$0 $1 () {}", property.Type, myGetterName);
          psi.IAccessorDeclaration accessorDeclaration = (psi.IAccessorDeclaration) property.Getter.GetDeclarations()[0];
          getterMethodDeclaration.SetBody(accessorDeclaration.Body);
        }
        else 
        {
          getterMethodDeclaration = (psi.IMethodDeclaration)psiManager.ElementFactory.CreateTypeMemberDeclaration("$0 $1 ();", property.Type, myGetterName);
        }
        // Access rights and the abstract, override and static modifiers are copied from the
        // property, so each overriding implementor produces a matching override method.
        getterMethodDeclaration.SetAccessRights(property.GetAccessRights());
        getterMethodDeclaration.SetAbstract(property.IsAbstract);
        getterMethodDeclaration.SetOverride(property.IsOverride);
        getterMethodDeclaration.SetStatic(property.IsStatic);
        psiCodeStyle.CodeFormatter.Format(getterMethodDeclaration.ToTreeNode());
      }

      if (property.Setter != null && myCreateSetter)
      {
        if (addBodyToMethodDeclaration) 
        {
          // The parameter is named value so that the moved set-accessor body, which uses C#'s
          // implicit value parameter, still refers to it.
          setterMethodDeclaration = (psi.IMethodDeclaration)psiManager.ElementFactory.CreateTypeMemberDeclaration("void $1 ( $0 value ) {}", property.Type, mySetterName);
          psi.IAccessorDeclaration accessorDeclaration = (psi.IAccessorDeclaration) property.Setter.GetDeclarations()[0];
          setterMethodDeclaration.SetBody(accessorDeclaration.Body);
        }
        else 
        {
          setterMethodDeclaration = (psi.IMethodDeclaration)psiManager.ElementFactory.CreateTypeMemberDeclaration("void $1 ( $0 value );", property.Type, mySetterName);
        }
        setterMethodDeclaration.SetAccessRights(property.GetAccessRights());
        setterMethodDeclaration.SetAbstract(property.IsAbstract);
        setterMethodDeclaration.SetOverride(property.IsOverride);
        setterMethodDeclaration.SetStatic(property.IsStatic);
        psiCodeStyle.CodeFormatter.Format(setterMethodDeclaration.ToTreeNode());
      }

      // Accessor presence is captured before the accessors are removed below.
      bool haveSetter = property.Setter != null;
      bool haveGetter = property.Getter != null;
      
      //remove old methods from the property
      if (haveSetter && myCreateSetter)
        propertyDeclaration.RemoveAccessorDeclaration((psi.IAccessorDeclaration) property.Setter.GetDeclarations()[0]);
      if (haveGetter && myCreateGetter)
        propertyDeclaration.RemoveAccessorDeclaration((psi.IAccessorDeclaration) property.Getter.GetDeclarations()[0]);

      psi.ITypeDeclaration containingTypeDeclaration = propertyDeclaration.GetContainingTypeDeclaration();
      // The doc comment is taken before the property declaration can be removed, so it can later
      // be set on the new methods.
      psi.IDocCommentBlockNode docCommentBlockNode = XMLDocUtil.GetDocCommentBlockNode(propertyDeclaration.ToTreeNode());
      
      //replace property with method
      psi.IClassDeclaration classDeclaration = containingTypeDeclaration as psi.IClassDeclaration;
      // Each container kind gets the same treatment: the new methods are added after the property
      // declaration, and the locals take the returned declarations for the doc-comment step.
      if (classDeclaration != null)
      {
        // add method declarations
        if (getterMethodDeclaration != null)
          getterMethodDeclaration = (psi.IMethodDeclaration)classDeclaration.AddTypeMemberDeclarationAfter(getterMethodDeclaration, propertyDeclaration);
        if (setterMethodDeclaration != null)
          setterMethodDeclaration = (psi.IMethodDeclaration)classDeclaration.AddTypeMemberDeclarationAfter(setterMethodDeclaration, propertyDeclaration);

        // remove property declaration only when no accessor is left
        if ((myCreateSetter || !haveSetter) && (myCreateGetter || !haveGetter))
          classDeclaration.RemovePropertyDeclaration(propertyDeclaration);
      }
      
      psi.IInterfaceDeclaration interfaceDeclaration = containingTypeDeclaration as psi.IInterfaceDeclaration;
      if (interfaceDeclaration != null)
      {
        // add method declarations
        if (getterMethodDeclaration != null)
          getterMethodDeclaration = (psi.IMethodDeclaration)interfaceDeclaration.AddTypeMemberDeclarationAfter(getterMethodDeclaration, propertyDeclaration);
        if (setterMethodDeclaration != null)
          setterMethodDeclaration = (psi.IMethodDeclaration)interfaceDeclaration.AddTypeMemberDeclarationAfter(setterMethodDeclaration, propertyDeclaration);

        // remove property declaration
        if ((myCreateSetter || !haveSetter) && (myCreateGetter || !haveGetter))
          interfaceDeclaration.RemovePropertyDeclaration(propertyDeclaration);
      }

      psi.IStructDeclaration structDeclaration = containingTypeDeclaration as psi.IStructDeclaration;
      if (structDeclaration != null)
      {
        if (getterMethodDeclaration != null)
          getterMethodDeclaration = (psi.IMethodDeclaration)structDeclaration.AddTypeMemberDeclarationAfter(getterMethodDeclaration, propertyDeclaration);
        if (setterMethodDeclaration != null)
          setterMethodDeclaration = (psi.IMethodDeclaration)structDeclaration.AddTypeMemberDeclarationAfter(setterMethodDeclaration, propertyDeclaration);

        if ((myCreateSetter || !haveSetter) && (myCreateGetter || !haveGetter))
          structDeclaration.RemovePropertyDeclaration(propertyDeclaration);
      }

      // The doc comment goes to the new methods only when the property itself is removed; both
      // methods then receive the same block.
      if ((myCreateSetter || !haveSetter) && (myCreateGetter || !haveGetter))
      {
        if (docCommentBlockNode != null)
        {
          if (getterMethodDeclaration != null)
            XMLDocUtil.SetDocCommentBlockNode(getterMethodDeclaration.ToTreeNode(), docCommentBlockNode);
          if (setterMethodDeclaration != null)
            XMLDocUtil.SetDocCommentBlockNode(setterMethodDeclaration.ToTreeNode(), docCommentBlockNode);
        }
      }
    }
    
    /// <summary>
    /// Collects each property's declaring document first, then each usage's document. The
    /// Hashtable, keyed by project item, keeps a document from being listed twice while the
    /// ArrayList keeps the first-seen order.
    /// </summary>
    public IDocument[] GetDocuments()
    {
      Hashtable resultingDocumentsHt = new Hashtable(myProperties.Length + myReferences.Length);
      ArrayList resultingDocuments = new ArrayList();
      foreach (psi.IProperty property in myProperties) 
      {
        psi.IDeclaration declaration = property.GetDeclarations()[0];
        psi.IFile file = declaration.GetContainingFile();
        IProjectItem projectItem = file.ProjectItem;
        IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        if (!resultingDocumentsHt.ContainsKey(projectItem)) 
        {
          resultingDocumentsHt[projectItem] = document;
          resultingDocuments.Add(document);
        }
      }
      foreach (psi.IReference reference in myReferences) 
      {
        IProjectItem projectItem = reference.GetElement().GetContainingFile().ProjectItem;
        IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        if (!resultingDocumentsHt.ContainsKey(projectItem)) 
        {
          resultingDocumentsHt[projectItem] = document;
          resultingDocuments.Add(document);
        }
      }
      return (IDocument[]) resultingDocuments.ToArray(typeof(IDocument));   
    }
  }
}
