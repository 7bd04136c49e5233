/*
 * Generates members into a type declaration: a constructor that chains to a chosen base
 * constructor and assigns selected fields, members that forward to a chosen field or property, and
 * Equals/GetHashCode overrides. Each generator writes declaration text with numbered $n
 * placeholders plus an argument list whose k-th entry fills $k, asks Factory to build the
 * declaration, then inserts it into the type. EqualsGenerationContext holds three selections made
 * in order: Equals fields, then hash-code fields, then non-null fields, with the later two drawn
 * from the Equals choice. GeneratorFactory turns a GenerateChoice into the matching generator.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  /// <summary>
  /// Produces a constructor whose parameters are the chosen base constructor's parameters followed
  /// by the selected non-static fields, plus a base(...) call and one assignment per selected
  /// field.
  /// </summary>
  internal class ConstructorGenerator : Generator
  {
    #region Class members
    /// <summary>
    /// Callback that lets the user pick one base constructor when more than one is available.
    /// </summary>
    private UserChoiceHandler myHandler;
    /// <summary>
    /// Index into the GetConstructors result of the base constructor to chain to; -1 means no
    /// inherited parameters and no base call. UserChoice sets it and Generate reads it, calling
    /// GetConstructors again, so both calls must yield the same order.
    /// </summary>
    private int myIndex = -1;
    #endregion

    #region Creation
    public ConstructorGenerator(UserChoiceHandler handler, IMemberOwnerDeclaration declaration, IEditor editor)
      : base(declaration, editor)
    {
      myHandler = handler;
    }
    #endregion

    #region Helper functionality
    /// <summary>
    /// Returns the direct superclass's instance constructors that are not private, or null when the
    /// declaration is not a class or there is no superclass.
    /// </summary>
    private IConstructor[] GetConstructors()
    {
      IClassDeclaration classLikeTypeDeclaration = TypeDeclaration as IClassDeclaration;
      if (classLikeTypeDeclaration == null) {
        return null;
      }
      IClass @class = ((IClass) classLikeTypeDeclaration.DeclaredElement).GetSuperClass();
      if (@class == null) {
        return null;
      }
      return FilterConstructors(@class);
    }
    #endregion

    #region Generator
    /// <summary>
    /// With exactly one candidate constructor it is taken without asking, with several the handler
    /// decides, and with none myIndex stays -1. Returns null when the user cancels.
    /// </summary>
    protected override int[] UserChoice(UserChoiceHandler userChoice, IDeclaredElement[] members, ref bool canceled)
    {
      IConstructor[] constructors = GetConstructors();
      if (constructors != null) {
        if (constructors.Length == 1) {
          myIndex = 0;
        }
        else if (constructors.Length > 1) {
          string error;
          int[] i = myHandler(constructors, out error, ref canceled);
          myIndex = i[0];
          if (canceled) {
            return null;
          }
        }
      }

      // With no field candidates the field chooser is skipped, the access string is fixed to
      // public and the selection is empty, so the constructor gets only inherited parameters.
      if (members.Length == 0) {
        myAccessRightsString = "public";
        return new int[0];
      }

      return base.UserChoice(userChoice, members, ref canceled);
    }

    /// <summary>
    /// Any selection is accepted, including an empty one; with no fields and no base constructor
    /// the result is a parameterless constructor with an empty body.
    /// </summary>
    protected override bool WillGenerate(HashSet indices)
    {
      return true;
    }

    /// <summary>
    /// Indices chosen by the user are positions in this array, and Generate calls it again to map
    /// them back to fields, so order matters.
    /// </summary>
    protected override IDeclaredElement[] FilterMembers()
    {
      ITypeMember[] fields = Fields();
      ArrayList nonstaticFields = new ArrayList(fields.Length);
      foreach (IField field in fields) {
        if (!field.IsStatic) {
          nonstaticFields.Add(field);
        }
      }
      return (IField[]) nonstaticFields.ToArray(typeof(IField));
    }

    public override bool IsApplicable()
    {
      return true;
    }

    /// <summary>
    /// Example with access string public, base constructor (int count) and one selected field name:
    /// the text becomes "public $0 ($1 $2,$3 $4) : base($5) { this.$6 = $7;}" with arguments type
    /// name, int, count, field type, name, count, name, name. Every Add to parameters must follow
    /// counter so the numbers line up.
    /// </summary>
    protected override void Generate(HashSet indices)
    {
      IDeclaredElement[] fields = FilterMembers();
      ArrayList parameters = new ArrayList();

      // $0 is the type's own name, which makes the member a constructor.
      string decl = myAccessRightsString + " $0 (";
      parameters.Add(TypeDeclaration.DeclaredName);
      int counter = 1;
      // Tracks whether a parameter was already written, so commas go only between parameters.
      bool aToken = false;
      // regenerate the parent constructor's declaration if any
      IParameter[] pars = null;
      // Offset in decl just before the last inherited parameter's type, kept only when that
      // parameter is passed by value. An out or ref parameter, or any field parameter after it,
      // resets it to -1, so params is inserted only while the base's params array is still the
      // final parameter.
      int lastTokenToInsertParamMod = -1;
      if (myIndex >= 0) {
        // Each inherited parameter adds two placeholders: its type, then its escaped name.
        pars = GetConstructors()[myIndex].Parameters;
        for (int i = 0; i < pars.Length; i++) {
          if (aToken) {
            decl += ",";
          }
          IParameter par = pars[i];
          switch (par.Kind) {
          case ParameterKind.OUTPUT:
            decl += "out ";
            lastTokenToInsertParamMod = -1;
            break;
          case ParameterKind.REFERENCE:
            decl += "ref ";
            lastTokenToInsertParamMod = -1;
            break;
          default:
            lastTokenToInsertParamMod = decl.Length;
            break;
          }
          decl += "$" + counter;
          parameters.Add(par.Type);
          counter++;
          decl += " $" + counter;
          parameters.Add(Escape(par.ShortName));
          counter++;
          aToken = true;
        }
      }

      // regenerate the fields' declarations
      for (int i = 0; i < fields.Length; i++) {
        // Unselected fields are skipped without advancing counter, so placeholder numbers stay
        // contiguous.
        if (!indices.Contains(i)) {
          continue;
        }
        if (aToken) {
          decl += ",";
        }
        IField field = (IField) fields[i];
        IType type = field.Type;
        decl += "$" + counter;
        parameters.Add(type);
        counter++;
        decl += " $" + counter;
        string fieldName = ParameterName(field);
        parameters.Add(fieldName);
        counter++;
        aToken = true;
        // A field parameter after the inherited ones means a params array would no longer be last,
        // so the modifier is dropped.
        lastTokenToInsertParamMod = -1;
      }

      // pars is set whenever the offset is not -1, because only the base loop sets it. Inserting
      // at the stored offset works since everything appended since then lies after it.
      if (lastTokenToInsertParamMod != -1 && pars[pars.Length-1].IsParameterArray) {
        decl = decl.Insert(lastTokenToInsertParamMod, "params ");
      }
      decl += ")";

      // regenerate the parent constructor's call if any
      if (pars != null && pars.Length > 0) {
        decl += " : base(";
        for (int i = 0; i < pars.Length; i++) {
          if (i != 0) {
            decl += ",";
          }
          IParameter par = pars[i];
          switch (par.Kind) {
          case ParameterKind.OUTPUT:
            decl += "out ";
            break;
          case ParameterKind.REFERENCE:
            decl += "ref ";
            break;
          }
          decl += "$" + counter;
          parameters.Add(Escape(par.ShortName));
          counter++;
        }
        decl += ")";
      }

      bool statementAdded = false;
      decl += " {";
      for (int i = 0; i < fields.Length; i++) {
        IField field = (IField) fields[i];
        if (indices.Contains(i)) {
          // The this. qualifier is needed only when the parameter has the field's exact name;
          // without it the statement would assign the parameter to itself. When the names differ,
          // the bare field name is unambiguous.
          if (ParameterName(field) == Escape(field.ShortName)) {
            decl += "this.";
          }
          decl += "$" + counter;
          parameters.Add(Escape(field.ShortName));
          counter++;
          decl += " = $";
          decl += counter + ";";
          string fieldName = ParameterName(field);
          parameters.Add(fieldName);
          counter++;
          // Decides where MarkBlockCodeToken places the caret marker.
          statementAdded = true;
        }
      }
      decl += "}";

      // Factory fills $k with the k-th element of parameters.
      IConstructorDeclaration constrDeclaration = (IConstructorDeclaration)
                                                  Factory.CreateTypeMemberDeclaration(decl, parameters.ToArray());
      IBlock block = constrDeclaration.Body;
      // The marker is set on the unattached declaration and looked up afterwards inside the
      // declaration returned by AddDeclaration.
      TreeNodeMarker marker = MarkBlockCodeToken(block, statementAdded);

      constrDeclaration = (IConstructorDeclaration) AddDeclaration(constrDeclaration);

      GotoEndOfMarkedToken(marker, constrDeclaration.ToTreeNode());
    }

    /// <summary>
    /// Finds the marked token, removes the mark so it does not remain in the tree, and moves the
    /// caret into the token that follows: after the last assignment's semicolon, or after the
    /// opening brace of an empty body.
    /// </summary>
    private void GotoEndOfMarkedToken(TreeNodeMarker marker, ITreeNode root)
    {
      ITokenNode astNode = (ITokenNode) marker.FindMarkedNode(root);
      marker.Unmark(astNode);
      global::IDE.NavigationUtil.NavigateIntoElement(Editor, astNode.GetNextToken());
    }

    /// <summary>
    /// When statements exist, the last one is a generated field assignment, which is why the cast
    /// to an expression statement holds.
    /// </summary>
    private TreeNodeMarker MarkBlockCodeToken(IBlock body, bool hasStatements)
    {
      TreeNodeMarker marker = new TreeNodeMarker("caret");
      if (hasStatements) {
        IStatement[] statements = body.Statements;
        IExpressionStatementNode stmt = (IExpressionStatementNode) statements[statements.Length-1].ToTreeNode();
        marker.Mark(stmt.Semicolon);
      }
      else {
        marker.Mark(((IBlockNode) body.ToTreeNode()).LBrace);
      }
      return marker;
    }
    #endregion

    #region Shared helper functionality
    /// <summary>
    /// Keeps constructors that are not static and not private, so protected and internal ones are
    /// offered too.
    /// </summary>
    private static IConstructor[] FilterConstructors(IClass @class)
    {
      IConstructor[] constructors = @class.Constructors;
      ArrayList nonstaticConstructors = new ArrayList(constructors.Length);
      foreach (IConstructor constructor in constructors) {
        if (!constructor.IsStatic && constructor.GetAccessRights() != AccessRights.PRIVATE) {
          nonstaticConstructors.Add(constructor);
        }
      }
      return (IConstructor[]) nonstaticConstructors.ToArray(typeof(IConstructor));
    }

    /// <summary>
    /// Starts from the name the naming rules give for a parameter, prefixes an underscore when the
    /// first character is neither a letter nor an underscore so it is a valid identifier, then
    /// decapitalizes and escapes it. Both Generate loops call this and must get equal results.
    /// </summary>
    private static string ParameterName(IField field)
    {
      string param = EntityName(field, Psi.CodeStyle.NamingEntityKind.Parameter);
      if (!Char.IsLetter(param[0]) && param[0] != '_') {
        param = "_" + param;
      }
      return Escape(StringUtil.Decapitalize(param));
    }
    #endregion
  }

  /// <summary>
  /// The user picks a field or property of this type, then members of that variable's type; each
  /// picked member is added with a body that forwards to the variable.
  /// </summary>
  internal class DelegateMembersGenerator : Generator
  {
    #region Class members
    private readonly UserChoiceHandler myHandler;
    /// <summary>
    /// The chosen variable is kept through an element pointer and resolved again on every read of
    /// Variable.
    /// </summary>
    private IElementPointer myPointer;
    #endregion

    #region Creation
    public DelegateMembersGenerator(UserChoiceHandler handler, IMemberOwnerDeclaration declaration, IEditor editor)
      : base(declaration, editor)
    {
      myHandler = handler;
    }
    #endregion

    #region Generator
    /// <summary>
    /// Candidates are the fields and then the properties of a class or struct that pass
    /// CheckVariable; any other kind of type hits the assert and yields null.
    /// </summary>
    protected override IDeclaredElement[] FilterMembers()
    {
      ITypeElement typeElement = TypeDeclaration.DeclaredElement;
      IClass @class = typeElement as IClass;
      if (@class != null) {
        return FilterFields(@class.Fields, @class.Properties);
      }

      IStruct @struct = typeElement as IStruct;
      if (@struct != null) {
        return FilterFields(@struct.Fields, @struct.Properties);
      }

      Logger.Assert(false);
      return null;
    }

    /// <summary>
    /// Two-step choice: the base chooser picks the variable (only the first index is used), then
    /// the handler picks members. The returned indices are positions in GetDelegatableTypeMembers,
    /// which Generate recomputes in the same order.
    /// </summary>
    protected override int[] UserChoice(UserChoiceHandler userChoice, IDeclaredElement[] members, ref bool canceled)
    {
      int[] indices = base.UserChoice(userChoice, members, ref canceled); // get fields
      if (canceled) {
        return null;
      }
      IVariable variableToDelegate = (IVariable) members[indices[0]];
      Variable = variableToDelegate;
      // The cast holds because CheckVariable admits only variables of a declared type.
      ITypeMember[] delegatableTypeMembers = GetDelegatableTypeMembers((IDeclaredType) variableToDelegate.Type);
      string error;
      return myHandler(delegatableTypeMembers, out error, ref canceled);
    }

    protected override void Generate(HashSet indices)
    {
      // Pointers are made for every member before anything is inserted, so each member can still
      // be resolved after earlier insertions change the tree.
      IOverridableMember[] members = GetDelegatableTypeMembers((IDeclaredType) Variable.Type);
      IElementPointer[] pointers = new IElementPointer[members.Length];
      int count = 0;
      foreach (IOverridableMember member in members) {
        pointers[count++] = ElementPointerFactory.CreatePointer(member);
      }

      // The void type decides below whether a forwarding method returns the call's result.
      IType voidType = Predefined.GetInstance(TypeDeclaration.GetManager().Solution).Type.Void;
      // go in backwards order - this way source indices point in the right order
      for (int i = pointers.Length - 1; i >= 0; i--) {
        if (indices.Contains(i)) {
          IOverridableMember member = (IOverridableMember) pointers[i].DeclaredElement;
          ITypeMemberDeclaration declaration = OverridesUtil.OverridableMemberDeclaration(member, TypeDeclaration.DeclaredElement);
          // C# interface members are implicitly public, so the implementing member must be
          // declared public.
          if (member.GetContainingType() is IInterface) {
            declaration.SetAccessRights(AccessRights.PUBLIC);
          }
          declaration = AddDeclaration(declaration);
          // Only methods can be void; for properties and indexers isVoid is false and AddBody
          // ignores it.
          bool isVoid = member is IMethod ? ((IMethod) member).ReturnType.Equals(voidType) : false;
          AddBody(declaration, isVoid, member);
        }
      }
    }
    #endregion

    #region Helpers/misc
    /// <summary>
    /// Walks an interface and all its super-interfaces depth-first. The set stops repeats: if I1
    /// and I2 both extend I0, I0's members are added once. Null covers supertypes that are not
    /// interfaces, since the caller converts with as.
    /// </summary>
    private void GetDelegatableTypeMembers(ArrayList typeMembers, HashSet interfaces, IInterface @interface)
    {
      if (@interface == null || interfaces.Contains(@interface)) {
        return;
      }
      interfaces.Add(@interface);
      GetDelegatableTypeMembers(@interface, typeMembers);

      foreach (IDeclaredType superType in @interface.GetSuperTypes()) {
        IInterface superInterface = superType.GetTypeElement() as IInterface;
        GetDelegatableTypeMembers(typeMembers, interfaces, superInterface);
      }
    }

    /// <summary>
    /// Collects members from the type itself, then each superclass up to but excluding object, then
    /// interfaces reachable from the type's own direct supertypes. An unresolved type gives an
    /// empty array, and if the object type cannot be found superclasses are skipped.
    /// </summary>
    private IOverridableMember[] GetDelegatableTypeMembers(IDeclaredType type)
    {
      ITypeElement element = type.GetTypeElement();
      if (element == null) {
        return new IOverridableMember[0];
      }

      ArrayList typeMembers = new ArrayList();

      GetDelegatableTypeMembers(element, typeMembers);
      IClass @class = element as IClass;
      if (@class != null) {
        IDeclaredType objectType = Predefined.GetInstance(element.GetManager().Solution).Type.Object;
        if (objectType != null) {
          ITypeElement objectTypeElement = objectType.GetTypeElement();
          @class = @class.GetSuperClass();
          while (@class != null && @class != objectTypeElement) { // last class (should be just "object") is not included
            GetDelegatableTypeMembers(@class, typeMembers);
            @class = @class.GetSuperClass();
          }
        }
      }

      HashSet interfaces = new HashSet();
      foreach (IDeclaredType superType in element.GetSuperTypes()) {
        GetDelegatableTypeMembers(typeMembers, interfaces, superType.GetTypeElement() as IInterface);
      }

      return (IOverridableMember[]) typeMembers.ToArray(typeof(IOverridableMember));
    }

    /// <summary>
    /// Within one type the order is properties, then methods, then indexers; the user's indices
    /// follow this order.
    /// </summary>
    private static void GetDelegatableTypeMembers(ITypeElement typeElement, ArrayList typeMembers)
    {
      foreach (IProperty property in typeElement.Properties) {
        if (IsDelegatable(property)) {
          typeMembers.Add(property);
        }
      }
      foreach (IMethod method in typeElement.Methods) {
        if (IsDelegatable(method)) {
          typeMembers.Add(method);
        }
      }
      foreach (IIndexer indexer in typeElement.Indexers) {
        if (IsDelegatable(indexer)) {
          typeMembers.Add(indexer);
        }
      }
    }

    /// <summary>
    /// Only instance members with access other than private or none can be forwarded.
    /// </summary>
    private static bool IsDelegatable(ITypeMember typeMember)
    {
      AccessRights ar = typeMember.GetAccessRights();
      return ar != AccessRights.PRIVATE && ar != AccessRights.NONE && !typeMember.IsStatic;
    }
    #endregion

    #region Filtering
    /// <summary>
    /// Fields come before properties, so indices from the chooser map onto this order.
    /// </summary>
    private IDeclaredElement[] FilterFields(IField[] fields, IProperty[] properties)
    {
      ArrayList interestingFields = new ArrayList();
      foreach (IField field in fields) {
        if (CheckVariable(field)) {
          interestingFields.Add(field);
        }
      }
      foreach (IProperty property in properties) {
        if (CheckVariable(property)) {
          interestingFields.Add(property);
        }
      }
      return (IDeclaredElement[]) interestingFields.ToArray(typeof(IDeclaredElement));
    }

    /// <summary>
    /// Rejects variables whose type is not a declared type, and those typed as an enum, a delegate
    /// or object.
    /// </summary>
    private bool CheckVariable(IVariable variable)
    {
      IDeclaredType t = variable.Type as IDeclaredType;
      if (t == null) {
        return false;
      }
      ITypeElement te = t.GetTypeElement();
      return !(te is IEnum || te is IDelegate
               || t.Equals(Predefined.GetInstance(variable.GetManager().Solution).Type.Object));
    }
    #endregion

    #region Code generation
    /// <summary>
    /// Reading gives null when nothing was chosen or when the pointer no longer resolves to a
    /// variable.
    /// </summary>
    private IVariable Variable
    {
      get { return myPointer == null ? null : myPointer.DeclaredElement as IVariable; }
      set { myPointer = ElementPointerFactory.CreatePointer(value); }
    }

    /// <summary>
    /// Builds each body from a parseable template with placeholder names (x, foo, y), then rebinds
    /// those references: the qualifier to the chosen variable and the member name to the target
    /// member, and for methods and indexers adds one argument per declared parameter.
    /// </summary>
    private void AddBody(ITypeMemberDeclaration declaration, bool isVoid, ITypeMember typeMember)
    {
      if (declaration is IMethodDeclaration) {
        IMethodDeclaration methodDeclaration = declaration as IMethodDeclaration;
        if (isVoid) {
          methodDeclaration.SetBody(Factory.CreateBlock(@"{ x.foo(); }"));
        }
        else {
          methodDeclaration.SetBody(Factory.CreateBlock(@"{ return x.foo(); }"));
        }
        // The template shape depends on isVoid: the call sits in an expression statement for void,
        // otherwise in the return statement's value.
        IInvocationExpression es = isVoid ? (IInvocationExpression) ((IExpressionStatement) methodDeclaration.Body.Statements[0]).Expression : (IInvocationExpression) ((IReturnStatement) methodDeclaration.Body.Statements[0]).Value;
        IReferenceExpression re = (IReferenceExpression) es.InvokedExpression;
        AddParameters(methodDeclaration, es, (IReferenceExpression) re.QualifierExpression);
        re.Reference.BindTo(typeMember);
        Psi.CodeStyle.CodeFormatter.Format(methodDeclaration.ToTreeNode(), Psi.CodeStyle.CodeFormatter.GENERATOR_PROFILE);
      }
      else if (declaration is IIndexerDeclaration) {
        IIndexerDeclaration indexerDeclaration = (IIndexerDeclaration) declaration;
        foreach (IAccessorDeclaration accessorDeclaration in indexerDeclaration.AccessorDeclarations) {
          switch (((IAccessorDeclarationNode) accessorDeclaration.ToTreeNode()).AccessorName.GetText()) {
            case "get":
            // The template needs one index argument to parse; it is removed and the indexer's own
            // parameters are added in its place.
            accessorDeclaration.SetBody(Factory.CreateBlock(@"{ return x[0]; }"));
            IElementAccessExpression ea = (IElementAccessExpression) ((IReturnStatement) accessorDeclaration.Body.Statements[0]).Value;
            ea.RemoveArgument(ea.Arguments[0]);
            AddParameters(indexerDeclaration, ea, (IReferenceExpression) ea.Operand);
            break;
            case "set":
            accessorDeclaration.SetBody(Factory.CreateBlock(@"{ x[0] = value; }"));
            ea = (IElementAccessExpression) ((IAssignmentExpression) ((IExpressionStatement) accessorDeclaration.Body.Statements[0]).Expression).Dest;
            ea.RemoveArgument(ea.Arguments[0]);
            AddParameters(indexerDeclaration, ea, (IReferenceExpression) ea.Operand);
            break;
          }
        }
        Psi.CodeStyle.CodeFormatter.Format(indexerDeclaration.ToTreeNode(), Psi.CodeStyle.CodeFormatter.GENERATOR_PROFILE);
      }
      else if (declaration is IPropertyDeclaration) {
        IPropertyDeclaration propertyDeclaration = (IPropertyDeclaration) declaration;
        foreach (IAccessorDeclaration accessorDeclaration in propertyDeclaration.AccessorDeclarations) {
          IReferenceExpression re;
          switch (((IAccessorDeclarationNode) accessorDeclaration.ToTreeNode()).AccessorName.GetText()) {
            case "get":
            accessorDeclaration.SetBody(Factory.CreateBlock(@"{ return x.y; }"));
            re = (IReferenceExpression) ((IReturnStatement) accessorDeclaration.Body.Statements[0]).Value;
            break;
            case "set":
            accessorDeclaration.SetBody(Factory.CreateBlock(@"{ x.y = value; }"));
            re = (IReferenceExpression) ((IAssignmentExpression) ((IExpressionStatement) accessorDeclaration.Body.Statements[0]).Expression).Dest;
            break;
            // Accessors other than get and set are left without a body and skip the binding below.
            default:
            continue;
          }
          ((IReferenceExpression) re.QualifierExpression).Reference.BindTo(Variable);
          // The generated member is static exactly when the variable is static, so a static field
          // is forwarded from a static member.
          declaration.SetStatic(((ITypeMember) Variable).IsStatic);
          re.Reference.BindTo(typeMember);
        }
        Psi.CodeStyle.CodeFormatter.Format(propertyDeclaration.ToTreeNode(), Psi.CodeStyle.CodeFormatter.GENERATOR_PROFILE);
      }
    }

    /// <summary>
    /// Each declared parameter becomes an argument: a reference named x, created with the
    /// parameter's kind so ref and out carry over, then bound to that parameter. Finally the
    /// qualifier is bound to the chosen variable and the member's static flag matched to it.
    /// </summary>
    private void AddParameters(IDeclarationWithParameters declaration, IArgumentsOwner owner, IReferenceExpression fieldReference)
    {
      foreach (IParameterDeclaration param in declaration.ParameterDeclarations) {
        IParameter parameter = param.DeclaredElement as IParameter;
        if (parameter != null) {
          IArgument argument = owner.AddArgumentBefore(Factory.CreateArgument(parameter.Kind, Factory.CreateReferenceExpression("x")), null);
          ((IReferenceExpression) argument.Value).Reference.BindTo(parameter);
        }
      }
      fieldReference.Reference.BindTo(Variable);
      declaration.SetStatic(((ITypeMember) Variable).IsStatic);
    }
    #endregion
  }

  #region Generation utilities
  /// <summary>
  /// Immutable bundle of a generate choice, its action text, a user-choice handler and fields,
  /// exposed through read-only properties.
  /// </summary>
  public struct GenerateContext
  {
    private GenerateChoice myChoice;
    private string myActionDescription;
    private UserChoiceHandler myHandler;
    private ITypeMember[] myFields;

    public GenerateContext(GenerateChoice choice, string actionDescription, UserChoiceHandler handler, ITypeMember[] fields)
    {
      myChoice = choice;
      myActionDescription = actionDescription;
      myHandler = handler;
      myFields = fields;
    }

    public GenerateChoice Choice
    {
      get { return myChoice; }
    }

    public string ActionDescription
    {
      get { return myActionDescription; }
    }

    public UserChoiceHandler Handler
    {
      get { return myHandler; }
    }

    public ITypeMember[] Fields
    {
      get { return myFields; }
    }
  }

  /// <summary>
  /// Holds the three selections for Equals generation. The constructor selects every Equals
  /// candidate; the hash-code and non-null selections start null, so Complete is false until both
  /// are set.
  /// </summary>
  public class EqualsGenerationContext
  {
    private HashSet myEqualsIndices;
    private HashSet myGetHashCodeIndices;
    private HashSet myNonNullIndices;

    private EqualsGenerator myGenerator;
    private IField[] myFieldsForEquals, myFieldsForGetHashCode, myFieldsForNonNull;

    public EqualsGenerationContext(EqualsGenerator generator)
    {
      myGenerator = generator;
      // Candidates are the non-static fields, all selected by default.
      myFieldsForEquals = generator.SortFieldsForEquals();
      myEqualsIndices = new HashSet(myFieldsForEquals.Length);
      for (int i = 0; i < myFieldsForEquals.Length; i++) {
        myEqualsIndices.Add(i);
      }
    }

    public IField[] GetEqualsCandidates()
    {
      return myFieldsForEquals;
    }

    /// <summary>
    /// Both later candidate lists derive from the Equals selection, so replacing it clears them;
    /// their old indices would point into stale arrays.
    /// </summary>
    public void SetEqualsIndices(int[] indices)
    {
      myEqualsIndices = new HashSet(indices);
      myGetHashCodeIndices = null;
      myFieldsForGetHashCode = null;
      myNonNullIndices = null;
      myFieldsForNonNull = null;
    }

    /// <summary>
    /// Recomputes and stores the list on each call; indices passed to SetGetHashCodeIndices refer
    /// to the last list returned, so the call order is get candidates, then set indices.
    /// </summary>
    public IField[] GetGetHashCodeCandidates()
    {
      myFieldsForGetHashCode = myGenerator.SortFieldsForGetHashCode(GetEqualsFields());
      return myFieldsForGetHashCode;
    }

    public void SetGetHashCodeIndices(int[] indices)
    {
      myGetHashCodeIndices = new HashSet(indices);
      myNonNullIndices = null;
      myFieldsForNonNull = null;
    }

    /// <summary>
    /// Same rule as the hash-code step: indices given to SetNonNullIndices refer to the list
    /// returned last.
    /// </summary>
    public IField[] GetNotNullCandidates()
    {
      myFieldsForNonNull = myGenerator.SortFieldsForNonNull(GetEqualsFields());
      return myFieldsForNonNull;
    }

    public void SetNonNullIndices(int[] indices)
    {
      myNonNullIndices = new HashSet(indices);
    }

    /// <summary>
    /// Keeps the source elements whose index is in filter, e.g. source [a, b, c] with filter {0, 2}
    /// gives [a, c]. Removal is by value from a copy, so i always indexes source, not the shrinking
    /// list.
    /// </summary>
    private IField[] GetFilteredFields(IField[] source, HashSet filter)
    {
      ArrayList nodes = new ArrayList(source);
      for (int i = 0; i < source.Length; i++) {
        if (!filter.Contains(i)) {
          nodes.Remove(source[i]);
        }
      }

      return (IField[]) nodes.ToArray(typeof(IField));
    }

    internal IField[] GetEqualsFields()
    {
      return GetFilteredFields(myFieldsForEquals, myEqualsIndices);
    }

    internal IField[] GetGetHashCodeFields()
    {
      return GetFilteredFields(myFieldsForGetHashCode, myGetHashCodeIndices);
    }

    internal IField[] GetNonNullFields()
    {
      return GetFilteredFields(myFieldsForNonNull, myNonNullIndices);
    }

    /// <summary>
    /// Generate asserts this before writing anything.
    /// </summary>
    public bool Complete
    {
      get { return myEqualsIndices != null && myGetHashCodeIndices != null && myNonNullIndices != null; }
    }
  }

  /// <summary>
  /// Used through Generate(offset, context, description) rather than the base Generate, and offers
  /// no members to the base chooser.
  /// </summary>
  public class EqualsGenerator : Generator
  {
    public EqualsGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor)
      : base(typeDeclaration, editor) { }

    protected override IDeclaredElement[] FilterMembers()
    {
      return new IDeclaredElement[0];
    }

    /// <summary>
    /// The selection-based base entry point is unsupported here.
    /// </summary>
    protected override void Generate(HashSet indices)
    {
      throw new Exception("Unexpected call");
    }

    /// <summary>
    /// Despite the name, nothing is sorted: non-static fields are kept in the order Fields()
    /// returns.
    /// </summary>
    internal IField[] SortFieldsForEquals()
    {
      IField[] fields = Fields();
      ArrayList nonstaticFields = new ArrayList(fields.Length);
      foreach (IField field in fields) {
        if (!field.IsStatic) {
          nonstaticFields.Add(field);
        }
      }
      return (IField[]) nonstaticFields.ToArray(typeof(IField));
    }

    /// <summary>
    /// Keeps instance fields of a declared type, in input order.
    /// </summary>
    internal IField[] SortFieldsForGetHashCode(IField[] fields)
    {
      ArrayList result = new ArrayList(fields.Length);
      foreach (IField field in fields) {
        if (field.IsStatic) {
          continue;
        }
        IDeclaredType type = field.Type as IDeclaredType;
        if (type == null) {
          continue;
        }
        result.Add(field);
      }
      return (IField[]) result.ToArray(typeof(IField));
    }

    /// <summary>
    /// Also drops value types, leaving reference-typed fields, the only ones that can be null and
    /// so the only ones where marking them non-null matters.
    /// </summary>
    internal IField[] SortFieldsForNonNull(IField[] fields)
    {
      ArrayList result = new ArrayList(fields.Length);
      foreach (IField field in fields) {
        if (field.IsStatic) {
          continue;
        }
        IDeclaredType type = field.Type as IDeclaredType;
        if (type == null) {
          continue;
        }
        if (type.IsValueType()) {
          continue;
        }
        result.Add(field);
      }
      return (IField[]) result.ToArray(typeof(IField));
    }

    /// <summary>
    /// Runs under a write lock and, when actionDescription is not null, inside a named command
    /// opened and closed around the edits.
    /// </summary>
    public void Generate(int offset, EqualsGenerationContext context, string actionDescription)
    {
      CodeInsightUtil.Assert(context.Complete);

      using (WriteLockCookie.Create())
      {
      CommandProcessor cookie;
      cookie = actionDescription == null ? null : CommandProcessor.Instance;
      try {
        RememberAnchor(offset);
        if (cookie != null) {
          cookie.BeginCommand(actionDescription);
        }
        // Selected Equals fields of value type are not in hashCodeChoice, so they join nonnull and
        // are compared without a null guard. Example: int count and string name, name not marked:
        // count gets a direct Equals call, name gets the null-safe form.
        HashSet equals = new HashSet(context.GetEqualsFields());
        IField[] hashCodeChoice = SortFieldsForNonNull((IField[]) equals.ToArray(typeof(IField)));
        HashSet hashcode = new HashSet(hashCodeChoice);
        HashSet nonnull = new HashSet(context.GetNonNullFields());
        foreach (IField field in equals) {
          if (!hashcode.Contains(field)) {
            nonnull.Add(field);
          }
        }

        ArrayList pars = new ArrayList();
        string decl = "public override bool Equals(object obj) { if (this == obj) return true;";
        // $0 is the type name and $1 its decapitalized form used as the cast variable, e.g. class
        // Point gives "Point point = obj as Point".
        decl += "$0 $1 = obj as $0; if ($1 == null) return false; if ( !base.Equals(obj) ) return false;";
        pars.Add(TypeDeclaration.DeclaredName);
        pars.Add(StringUtil.Decapitalize(TypeDeclaration.DeclaredName));
        // Field placeholders start at 2 because $0 and $1 are taken.
        int counter = 2;
        foreach (IField field in context.GetEqualsFields()) {
          if (nonnull.Contains(field)) {
            decl += "if ( !$" + counter + ".Equals($1.$" + counter + ") ) return false;";
          }
          else {
            // For a field that may be null: if this side is not null compare with Equals,
            // otherwise the two are equal only if the other side is also null.
            decl += "if ( $" + counter + " != null ? !$" + counter + ".Equals($1.$" + counter + ") : $1.$" + counter + " != null ) return false;";
          }
          pars.Add(Escape(field.ShortName));
          counter++;
        }
        decl += "return true; }";
        CreateAndAddDeclaration(decl, pars.ToArray());

        // GetHashCode is a separate declaration with its own argument list, so numbering restarts
        // at $0.
        counter = 0;
        decl = "";
        pars.Clear();
        decl += "public override int GetHashCode() { int result = base.GetHashCode();";
        foreach (IField field in context.GetGetHashCodeFields()) {
          if (nonnull.Contains(field)) {
            // Example with a (non-null) and b: result = base hash; result = 29 * result +
            // a.GetHashCode(); result = 29 * result + (b != null ? b.GetHashCode() : 0).
            // Multiplying before each addition makes the hash depend on field order; overflow
            // wraps in the default unchecked context.
            decl += "result = 29 * result + $" + counter + ".GetHashCode();";
          }
          else {
            decl += "result = 29 * result + ($" + counter + " != null ? $" + counter + ".GetHashCode() : 0);";
          }
          pars.Add(Escape(field.ShortName));
          counter++;
        }
        decl += "return result; }";
        CreateAndAddDeclaration(decl, pars.ToArray());
      }
      finally {
        if (cookie != null) {
          cookie.EndCommand();
        }
      }
      }
    }
  }
  #endregion

  /// <summary>
  /// Static-only; the private constructor prevents instances.
  /// </summary>
  public sealed class GeneratorFactory
  {
    private GeneratorFactory() { }

    /// <summary>
    /// CONSTRUCTOR and DELEGATE_MEMBERS read choices[0], so calling with no handler for them
    /// throws; any unlisted choice yields null.
    /// </summary>
    public static Generator GetGenerator(GenerateChoice choice, IMemberOwnerDeclaration ownerDeclaration, IEditor editor, params UserChoiceHandler[] choices)
    {
      switch (choice) {
      case GenerateChoice.CONSTRUCTOR:
        return new ConstructorGenerator(choices[0], ownerDeclaration, editor);
      case GenerateChoice.GETTER:
        return new GettersGenerator(ownerDeclaration, editor);
      case GenerateChoice.SETTER:
        return new SettersGenerator(ownerDeclaration, editor);
      case GenerateChoice.GETTER_AND_SETTER:
        return new GettersSettersGenerator(ownerDeclaration, editor);
      case GenerateChoice.IMPLEMENT:
        return new ImplementsGenerator(ownerDeclaration, editor);
      case GenerateChoice.OVERRIDE:
        return new OverridesGenerator(ownerDeclaration, editor);
      case GenerateChoice.EQUALS:
        return new EqualsGenerator(ownerDeclaration, editor);
      case GenerateChoice.DELEGATE_MEMBERS:
        return new DelegateMembersGenerator(choices[0], ownerDeclaration, editor);
      default:
        return null;
      }
    }
  }
}
