/*
 * Extracts a code fragment into a new private method. Execute first tags every reference to each
 * parameter variable with a persistent key. It then builds the method, inserts it after the member
 * holding the fragment, adds the parameters and the generated body, and rebinds the tagged
 * references in that body to the new parameters or locals. Locals made for excluded parameters get
 * a placeholder initializer. GenerateMethodDeclaration collects those initializers in a shared
 * list, and Execute rewrites them after the invocation is generated. GetPreview only renders the
 * signature as text.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod
{
  public class ExtractMethodRefactoring
  {
    /// <summary>
    /// Key under which MarkReferences stores, on each reference element, the extract parameter it
    /// points to; ReferenceBinder matches elements by this stored value.
    /// </summary>
    static readonly Key EXTRACT_PARAMETER_KEY = new Key("ExtractMethodModel.EXTRACT_PARAMETER_KEY");
    /// <summary>
    /// Marks placeholder initializers of locals created for excluded parameters; key and value are
    /// the same object, so only the mark's presence matters.
    /// </summary>
    static readonly Key FAKE_INITIALIZER_KEY = new Key("ExtractMethodModel.FAKE_INITIALIZER_KEY");

    IExtractMethodModel myExtractMethodModel;
    /// <summary>
    /// Filled by GenerateMethodDeclaration and read by Execute, so calling
    /// GenerateMethodDeclaration on its own leaves the placeholder text unchanged.
    /// </summary>
    ArrayList myFakeInitializers = new ArrayList();

    public ExtractMethodRefactoring(IExtractMethodModel extractMethodModel)
    {
      myExtractMethodModel = extractMethodModel;
    }

    public IDocument[] GetDocuments()
    {
      // Only the document of the function holding the fragment is returned, because the new method
      // is added to that function's containing type declaration.
      IProjectItem projectItem = myExtractMethodModel.FunctionDeclaration.GetContainingFile().ProjectItem;
      return new IDocument[]
               {
                 Shell.Shell.Instance.DocumentManager.GetDocument(projectItem),
               };
    }

    public IElement Execute()
    {
      // Marking must come before generation, because GenerateMethodDeclaration binds references by
      // finding these marks inside the generated body.
      MarkReferences();
      GenerateMethodDeclaration();

      IElement result = myExtractMethodModel.GenerateInvocation();
      foreach(IVariableInitializer variableInitializer in myFakeInitializers)
      {
        IProjectItem projectItem = variableInitializer.GetContainingFile().ProjectItem;
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        // Each collected placeholder initializer is overwritten with "..." directly in its
        // document, using the text range of its tree node.
        document.ReplaceText(variableInitializer.ToTreeNode().GetRange(), "...");
      }

      return result;
    }

    public void GenerateMethodDeclaration()
    {
      PsiManager manager = myExtractMethodModel.FunctionDeclaration.GetManager();

      Hashtable parametersMap = new Hashtable();

      // create method & add declaration
      IType returnType = ExtractMethodModelUtil.GetReturnType(myExtractMethodModel);
      Logger.Assert(returnType != null, "returnType != null");
      Logger.Assert(ValidityChecker.IsValidIdentifier(myExtractMethodModel.MethodName), "ValidityChecker.IsValidIdentifier(myExtractMethodModel.MethodName)");
      IElementFactory factory = manager.ElementFactory;
      // $0 becomes "static" or empty, $1 the return type and $2 the method name; the parameter
      // list starts empty and is filled below.
      string text = "$0 $1 $2() {}";
      IMethodDeclaration methodDeclaration = (IMethodDeclaration) factory.CreateTypeMemberDeclaration(text,
                                                  myExtractMethodModel.IsStatic ? "static" : "",
                                                  returnType,
                                                  myExtractMethodModel.MethodName);
      Logger.Assert(methodDeclaration != null, "methodDeclaration != null");
      methodDeclaration.SetAccessRights(AccessRights.PRIVATE);

      ITypeDeclaration typeDeclaration = myExtractMethodModel.FunctionDeclaration.GetContainingTypeDeclaration();
      IClassDeclaration classDeclaration = typeDeclaration as IClassDeclaration;
      // If the function is not itself a type member, its containing type member is used as the
      // anchor after which the new method is inserted.
      ITypeMemberDeclaration typeMemberDeclaration = myExtractMethodModel.FunctionDeclaration as ITypeMemberDeclaration;
      if (typeMemberDeclaration == null)
        typeMemberDeclaration = myExtractMethodModel.FunctionDeclaration.GetContainingTypeMemberDeclaration();

      // Only class and struct declarations receive the method; for any other containing type the
      // declaration is not added here.
      if (classDeclaration != null)
        methodDeclaration = (IMethodDeclaration) classDeclaration.AddTypeMemberDeclarationAfter(methodDeclaration, typeMemberDeclaration);
      else
      {
        IStructDeclaration structDeclaration = typeDeclaration as IStructDeclaration;
        if (structDeclaration != null)
          methodDeclaration = (IMethodDeclaration) structDeclaration.AddTypeMemberDeclarationAfter(methodDeclaration, typeMemberDeclaration);
      }

      IBlock block = myExtractMethodModel.GenerateBody();
      IParameterDeclaration neighbour = null;
      // enumerate all extract parameters
      IExtractMethodParameter[] parameters = myExtractMethodModel.ExtractMethodParameters;
      foreach (IExtractMethodParameter parameter in parameters)
      {
        // if parameter is not included, generate variable declaration initialized with ___ and add it to the body
        if (!parameter.Included)
        {
          // An excluded parameter becomes a local declared in the body with a placeholder
          // initializer, and its declared element is mapped so the parameter's references bind to
          // that local.
          IDeclarationStatement declarationStatement = (IDeclarationStatement) factory.CreateStatement("$0 $1 = ___;",
                                            parameter.Type, parameter.Name);
          declarationStatement = (IDeclarationStatement) block.AddStatementAfter(declarationStatement, null);
          parametersMap.Add(parameter, declarationStatement.VariableDeclarations[0].DeclaredElement);
          // Marks the initializer so it can be found again once the body has been placed in the
          // method.
          declarationStatement.VariableDeclarations[0].Initial.PutPersistentData(FAKE_INITIALIZER_KEY, FAKE_INITIALIZER_KEY);
          continue;
        }

        ParameterKind kind = ParameterKind.REFERENCE;
        // ReturnValue without the Input bit gets no parameter and no map entry, so its references
        // are not rebound here; ReturnValue with Input and InParameter become value parameters,
        // OutParameter out and RefParameter ref; any other transfer type is skipped.
        switch (parameter.TransferType)
        {
          case TransferType.ReturnValue:
            if ((parameter.ParameterType & ParameterType.Input) == 0) continue;
            goto case TransferType.InParameter;
          case TransferType.InParameter:
            kind = ParameterKind.VALUE;
            break;
          case TransferType.OutParameter:
            kind = ParameterKind.OUTPUT;
            break;
          case TransferType.RefParameter:
            kind = ParameterKind.REFERENCE;
            break;
          default:
            continue;
        }
        IParameterDeclaration newPar = manager.ElementFactory.CreateParameterDeclaration(kind, false, parameter.Type, parameter.Name);
        // Each parameter is added after the previous one, starting from null, so the signature
        // keeps the order of ExtractMethodParameters.
        neighbour = methodDeclaration.AddParameterDeclarationAfter(newPar, neighbour);
        parametersMap.Add(parameter, neighbour.DeclaredElement);
      }

      // we must add body only after all parameters were added to the method
      // otherwise we can corrupt reference' info
      block = methodDeclaration.SetBody(block);

      // remove all fake initializers
      PersistentDataElementCollector collector = new PersistentDataElementCollector(FAKE_INITIALIZER_KEY);
      // Searches the block returned by SetBody, since that is the tree now inside the method.
      block.ProcessDescendants(collector);
      foreach (IVariableInitializer variableInitializer in collector.GetResults())
        myFakeInitializers.Add(variableInitializer);

      // and last: bind all references
      foreach (IExtractMethodParameter extractMethodParameter in parametersMap.Keys)
      {
        IDeclaredElement declaredElement = (IDeclaredElement) parametersMap[extractMethodParameter];
        // Binding is per parameter: each pass walks the whole body and rebinds only elements
        // marked with that parameter.
        if (declaredElement != null && extractMethodParameter != null)
          BindReferences(extractMethodParameter, declaredElement, block);
      }
    }

    private void MarkReferences()
    {
      // Only parameters whose transfer type shares a bit with TransferType.Parameter are marked.
      // References are searched over the variable's whole accessibility domain, without progress
      // reporting.
      IExtractMethodParameter[] parameters = myExtractMethodModel.ExtractMethodParameters;
      foreach (IExtractMethodParameter parameter in parameters)
        if ((parameter.TransferType & TransferType.Parameter) != TransferType.None)
        {
          IVariable variable = parameter.Variable;
          if (variable != null)
          {
            FindResultConsumer consumer = new FindResultConsumer();
            variable.GetManager().Finder.FindReferences(variable, variable.GetAccessibilityDomain(), consumer, NullProgressIndicator.INSTANCE);
            foreach (IReference reference in consumer.GetResults())
              reference.GetElement().PutPersistentData(EXTRACT_PARAMETER_KEY, parameter);
          }
        }
    }
    
    /// <summary>
    /// Returns parameters passed back through out or ref, skipping any whose ParameterType is
    /// exactly Input.
    /// </summary>
    private IExtractMethodParameter[] GetOutputParameters()
    {
      ArrayList outputParameters = new ArrayList();
      IExtractMethodParameter[] parameters = myExtractMethodModel.ExtractMethodParameters;
      foreach (IExtractMethodParameter parameter in parameters)
        if (parameter.ParameterType != ParameterType.Input)
          if (parameter.TransferType == TransferType.OutParameter || parameter.TransferType == TransferType.RefParameter)
            outputParameters.Add(parameter);
      return (IExtractMethodParameter[]) outputParameters.ToArray(typeof(IExtractMethodParameter));
    }

    private void BindReferences(IExtractMethodParameter extractMethodParameter, IDeclaredElement declaredElement, IElement element)
    {
      ReferenceBinder referenceBinder = new ReferenceBinder(extractMethodParameter, EXTRACT_PARAMETER_KEY, declaredElement);
      element.ProcessDescendants(referenceBinder);
    }

    public static string GetPreview(IExtractMethodModel extractMethodModel)
    {
      // Trace: a static method Foo returning int, with an in parameter int a and an out parameter
      // string b, gives "private static int Foo(", then "\r\n  int a", ", \r\n  out string b",
      // "\r\n" and ")". With no parameters it gives "private static int Foo()".
      string preview = "private " + (extractMethodModel.IsStatic ? "static" : "") + " " +
                                    ExtractMethodModelUtil.GetReturnType(extractMethodModel).PresentableName + " " +
                                    extractMethodModel.MethodName + "(";
      IExtractMethodParameter[] parameters = extractMethodModel.ExtractMethodParameters;
      // Becomes true once any parameter has been written; it decides whether a comma comes before
      // the next line break and whether a closing line break is added.
      bool first = false;
      for(int i=0; i<parameters.Length; i++)
      {
        IExtractMethodParameter parameter = extractMethodModel.ExtractMethodParameters[i];
        if (parameter.Included && parameter.Included && (parameter.TransferType & TransferType.Parameter) != TransferType.None)
        {
          if (first)
            preview += ", \r\n";
          else
            preview += "\r\n";
          first = true;

          preview += "  ";
          if (parameter.TransferType == TransferType.OutParameter)
            preview += "out ";
          if (parameter.TransferType == TransferType.RefParameter)
            preview += "ref ";
          string s = parameter.Type.PresentableName;
          // A type with an empty presentable name is left out, leaving only the parameter name.
          if (s.Length > 0)
            preview += s + " ";
          preview += parameter.Name;
        }
      }
      if (first)
        preview += "\r\n";
      preview += ")";
      return preview;
    }

    /// <summary>
    /// Walks every descendant without stopping early, and binds all references of each element
    /// whose stored value under the key equals the given object to the given declared element.
    /// </summary>
    class ReferenceBinder : IRecursiveElementProcessor
    {
      object myObject;
      Key myKey;
      IDeclaredElement myDeclaredElement;

      public ReferenceBinder(object o, Key key, IDeclaredElement declaredElement)
      {
        myObject = o;
        myKey = key;
        myDeclaredElement = declaredElement;
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get
        {
          return false;
        }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        // object.Equals also handles untagged elements, whose null value never matches a non-null
        // parameter.
        if (object.Equals(element.GetPersistentData(myKey), myObject))
          foreach (IReference reference in element.GetReferences())
            reference.BindTo(myDeclaredElement);
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
