/*
 * Builds C# syntax fragments from format strings in which "$N" stands for the Nth argument.
 * ParseFormatString expands the format: string arguments are spliced in as plain text, and every
 * other argument is replaced by a short parseable placeholder whose text range is recorded. Each
 * Create method then parses the expanded text with a new parser and attaches the result to a
 * holder. SubstituteNodes then finds each placeholder by its range, formats the tree and swaps in
 * the real expression, block, statement, element or type, or binds a reference to a declared
 * element. The smaller helpers wrap the wanted piece in a larger snippet, build that snippet
 * through these methods and pick out the child.
 */
using System;
using System.Collections;
using System.Text;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Resolve;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl
{
  internal class ElementFactory : CSharp.ICSharpElementFactory
  {
    /// <summary>
    /// Every parser and lexer in this class is obtained from the language service for this fixed
    /// language.
    /// </summary>
    static readonly LanguageType myLanguageType = LanguageType.CSHARP;

    /// <summary>
    /// Given to the holders and files created here.
    /// </summary>
    PsiManagerImpl myPsiManager;

    public ElementFactory(PsiManagerImpl psiManager)
    {
      myPsiManager = psiManager;
    }

    /// <summary>
    /// Creates a new parser, over a caching lexer of the given text, on each call, so no parser
    /// state is shared between calls.
    /// </summary>
    static IParser CreateParser(string text)
    {
      LanguageService service = LanguageService.GetLanguageService(myLanguageType);
      return service.CreateParser(service.CreateCachingLexer(text.ToCharArray()));
    }

    /// <summary>
    /// Records where a placeholder for a non-string argument sits in the expanded text, and which
    /// argument it stands for.
    /// </summary>
    struct ParameterMarker
    {
      /// <summary>
      /// Offsets in the expanded text after leading whitespace has been removed, not in the
      /// caller's original format.
      /// </summary>
      public TextRange range;
      /// <summary>
      /// Index into the args array.
      /// </summary>
      public int paramNumber;

      public ParameterMarker (TextRange range, int paramNumber)
      {
        this.range = range;
        this.paramNumber = paramNumber;
      }
    }

    /// <summary>
    /// Lexes the format with the C# lexer; "$" comes out as a bad-character token, and the integer
    /// literal after it is taken as the argument index. The "$" itself is never copied. On return,
    /// format holds the expanded text. Example: for "foo( $0)" with an expression argument, the
    /// buffer becomes "foo( A)" and the marker covers 5..6.
    /// </summary>
    static ParameterMarker[] ParseFormatString(ref string format, params object[] args)
    {
      ArrayList markers = new ArrayList();
      StringBuilder buffer = new StringBuilder();

      ILexer lexer = LanguageService.GetLanguageService(myLanguageType).CreateCachingLexer(format.ToCharArray());
      short type;
      bool paramNumberExpected = false;
      while((type = lexer.TokenType) >= 0)
      {
        string text = format.Substring(lexer.TokenStart, lexer.TokenEnd - lexer.TokenStart);
        // The flag only arms on a "$" while no index is pending; a second "$" in that state goes
        // to the else branch and is copied as text.
        if (type == CSharpTokenType.BAD_CHARACTER && text == "$" && !paramNumberExpected)
          paramNumberExpected = true;
        else if (type == CSharpTokenType.INTEGER_LITERAL && paramNumberExpected != false)
        {
          int number = Convert.ToInt32(text);
          Logger.Assert(number >= 0 && number < args.Length, "CreateElementFactory parameter number is out of range");
          // String arguments become source text and get no marker, so nothing is substituted for
          // them later.
          if (args[number] is string)
            buffer.Append((string)args[number]);
          else if (args[number] is IBlock)
          {
            markers.Add(new ParameterMarker(new TextRange(buffer.Length, buffer.Length + 2), number));
            buffer.Append("{}");
          }
          else if (args[number] is IStatement)
          {
            markers.Add(new ParameterMarker(new TextRange(buffer.Length, buffer.Length + 1), number));
            buffer.Append(";");
          }
          else if (args[number] is IType)
          {
            markers.Add(new ParameterMarker(new TextRange(buffer.Length, buffer.Length + 1), number));
            buffer.Append("A");
          }
          else if (args[number] is IDeclaredElement)
          {
            markers.Add(new ParameterMarker(new TextRange(buffer.Length, buffer.Length + 1), number));
            buffer.Append("A");
          }
          else
          {
            markers.Add(new ParameterMarker(new TextRange(buffer.Length, buffer.Length + 1), number));
            buffer.Append("A");
          }
          paramNumberExpected = false;
        }
        else
          buffer.Append(text);
        lexer.Advance();
      }
      // Strips leading whitespace one character at a time and moves every marker left by one for
      // each character removed. Example: " $0" expands to " A" with a marker at 1..2, and ends as
      // "A" with the marker at 0..1. Trailing whitespace is kept.
      while(buffer.Length > 0 && char.IsWhiteSpace(buffer[0]))
      {
        buffer = buffer.Remove(0, 1);
        for(int i = 0; i < markers.Count; i++)
        {
          ParameterMarker marker = (ParameterMarker)markers[i];
          marker.range = marker.range.Move(-1);
          markers[i] = marker;
        }
      }
      format = buffer.ToString();
      return (ParameterMarker[])markers.ToArray(typeof(ParameterMarker));
    }

    /// <summary>
    /// Replaces a placeholder type-usage node with one built for the given type. It then binds the
    /// new node's qualification to the type's element, so the name refers to that type and not to
    /// whatever a lookup of the text would find.
    /// </summary>
    private void ReplaceTypeUsageNode(ITreeNode node, IType type)
    {
      // A declared-type usage can only take a declared type; other types fail the assertion.
      if (node is IDeclaredTypeUsageNode)
      {
        IDeclaredType declType = type as IDeclaredType;
        Logger.Assert(declType != null, "Cannot substitute declared type usage node by not declared type");
        IDeclaredTypeUsageNode newUsageNode = CSharpParserUtil.DeclaredTypeUsage(declType, null);
        Logger.Assert(newUsageNode != null, "Cannot substitute declared type usage node by not declared type");
        newUsageNode = (IDeclaredTypeUsageNode)ModifyUtil.ReplaceChild(node, newUsageNode);

        IReferenceNameNode refName = newUsageNode.Qualification;
        if (refName != null)
        {
          IReferenceName referenceName = (IReferenceName)refName.ToElement();
          ITypeElement typeElement = declType.GetTypeElement();
          if (typeElement != null)
            referenceName.Reference.BindTo(typeElement);
        }
      }
      else if (node is ITypeUsageNode)
      {
        ITypeUsageNode newUsageNode = CSharpParserUtil.TypeUsage(type, null);
        Logger.Assert(newUsageNode != null, "Cannot substitute type usage node by not type");
        newUsageNode = (ITypeUsageNode)ModifyUtil.ReplaceChild(node, newUsageNode);

        IReferenceNameNode refName = newUsageNode.Qualification;
        if (refName != null)
        {
          // For composite types, the qualification is bound to the scalar type, if that scalar
          // type is a declared type with a type element; otherwise the qualification is left as it
          // was parsed.
          IDeclaredType declType = type.GetScalarType() as IDeclaredType;
          if (declType != null)
          {
            IReferenceName referenceName = (IReferenceName)refName.ToElement();
            ITypeElement typeElement = declType.GetTypeElement();
            if (typeElement != null)
              referenceName.Reference.BindTo(typeElement);
          }
        }
      }
      else
      {
        Logger.Assert(false);
      }
    }

    /// <summary>
    /// Walks from the node up through ancestors whose range equals the node's range, and returns
    /// the outermost one of the requested type, or null. Example: for the placeholder "A" inside
    /// "foo( A)", this climbs from the token through every node spanning exactly 5..6 and returns
    /// the widest expression among them.
    /// </summary>
    private ITreeNode FindNodeAtRangeByType(ITreeNode node, Type type)
    {
      TextRange range = node.GetRange();
      ITreeNode resultNode = null;
      for(; node != null && node.GetRange() == range; node = node.Parent)
      {
        if (type.IsInstanceOfType(node))
          resultNode = node;
      }

      return resultNode;
    }

    /// <summary>
    /// Asserts that a lookup found a node and passes the node through.
    /// </summary>
    private static ITreeNode CheckNode(ITreeNode node)
    {
      Logger.Assert(node != null, "Cannot find node with given type");
      return node;
    }

    /// <summary>
    /// Looks up every placeholder node by its recorded range before formatting, because the ranges
    /// were computed against the unformatted text. After formatting, each node's current range is
    /// read again from the node itself.
    /// </summary>
    private void SubstituteNodes(ITreeNode root, ParameterMarker[] markers, object[] args)
    {
      ITreeNode[] nodes = new ITreeNode[markers.Length];
      for(int i = 0; i < markers.Length; i++)
      {
        nodes[i] = root.FindNodeAt(markers[i].range);
        Logger.Assert(nodes[i] != null);
      }
      CodeFormatter.Format(root, CodeFormatter.GENERATOR_PROFILE);
      for(int i = 0; i < markers.Length; i++)
      {
        object arg = args[markers[i].paramNumber];
        // Declared elements are not spliced in as nodes: the placeholder identifier stays, and the
        // qualifiable reference spanning exactly its range is bound to the element.
        if (arg is IDeclaredElement)
        {
          IQualifiableReference reference = null;
          TextRange range = nodes[i].GetRange();
          IReference[] references = root.FindReferencesAt(range);
          // Only a reference covering the whole placeholder range is accepted, and the first
          // qualifiable one wins.
          foreach(IReference references_i in references)
          {
            if (references_i.GetRange() != range)
              continue;
            reference = references_i as IQualifiableReference;
            if (reference != null)
              break;
          }
          Logger.Assert(reference != null, "Cannot find qualifiable reference at given range");
          reference.BindTo((IDeclaredElement)arg);
        }
        else if (arg is IExpression)
        {
          ITreeNode node = CheckNode(FindNodeAtRangeByType(nodes[i], typeof(IExpression)));
          ((IExpression)node).ReplaceBy((IExpression)arg);
        }
        else if (arg is IBlock)
        {
          ITreeNode node = CheckNode(FindNodeAtRangeByType(nodes[i], typeof(IBlock)));
          ((IBlock)node).ReplaceBy((IBlock)arg);
        }
        else if (arg is IStatement)
        {
          ITreeNode node = CheckNode(FindNodeAtRangeByType(nodes[i], typeof(IStatement)));
          ((IStatement)node).ReplaceBy((IStatement)arg);
        }
        else if (arg is IElement)
        {
          ITreeNode node = CheckNode(FindNodeAtRangeByType(nodes[i], arg.GetType()));
          ModifyUtil.ReplaceChild(node, ((IElement)arg).ToTreeNode());
        }
        else if (arg is IType)
        {
          // A plain type-usage node is tried first, and a declared-type usage node only if none is
          // found.
          ITreeNode node = FindNodeAtRangeByType(nodes[i], typeof(ITypeUsageNode));
          if (node == null)
            node = CheckNode(FindNodeAtRangeByType(nodes[i], typeof(IDeclaredTypeUsageNode)));
          ReplaceTypeUsageNode(node, (IType)arg);
        }
        else
        {
          Logger.Assert(false, "Unexpected operand type");
        }
      }
    }

    /// <summary>
    /// Attaches the node to a new holder owned by this manager and returns the node itself, not the
    /// holder; a null node yields null.
    /// </summary>
    public ITreeNode CreateDummyHolder(ITreeNode node)
    {
      if (node == null)
        return null;
      DummyHolder holder = new DummyHolder(myPsiManager);
      holder.AppendNewChild((TreeElement)node.ToElement());
      return node;
    }

    /// <summary>
    /// Exceptions thrown while expanding, parsing or substituting are caught, and null is returned.
    /// </summary>
    public IFile CreateFile(string format, params object[] args)
    {
      try
      {
        ParameterMarker[] markers = ParseFormatString(ref format, args);
        IFileNode file = CreateParser(format).ParseFile();
        // The file is attached to a holder and given this manager before substitution, which
        // changes its tree.
        CreateDummyHolder(file);
        IFile fileRes = (IFile)file.ToElement();
        ((Psi.Impl.Tree.File)fileRes).SetManager(myPsiManager);
        SubstituteNodes(file, markers, args);
        return fileRes;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// As for CreateFile, exceptions are caught and null is returned; null is also returned when
    /// the text does not parse as a block.
    /// </summary>
    public IBlock CreateBlock(string format, params object[] args)
    {
      try
      {
        ParameterMarker[] markers = ParseFormatString(ref format, args);
        IBlockNode block = CreateParser(format).ParseBlock();
        if (block == null)
          return null;
        SubstituteNodes(CreateDummyHolder(block), markers, args);
        return (IBlock)block.ToElement();
      }
      catch
      {
        return null;
      }
    }

    public IExpression CreateExpression(string format, params object[] args)
    {
      try
      {
        ParameterMarker[] markers = ParseFormatString(ref format, args);
        IExpressionNode expr = CreateParser(format).ParseExpression();
        if (expr == null)
          return null;
        SubstituteNodes(CreateDummyHolder(expr), markers, args);
        return (IExpression)expr.ToElement();
      }
      catch(Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// If the text declares several members in one declaration, only the first declarator is
    /// returned.
    /// </summary>
    public ITypeMemberDeclaration CreateTypeMemberDeclaration(string format, params object[] args)
    {
      try
      {
        ParameterMarker[] markers = ParseFormatString(ref format, args);
        ITreeNode typeMemberDeclaration = CreateParser(format).ParseMemberDeclaration();
        if (typeMemberDeclaration == null)
          return null;
        SubstituteNodes(CreateDummyHolder(typeMemberDeclaration), markers, args);
        IMultipleDeclarationNode multiple = typeMemberDeclaration as IMultipleDeclarationNode;
        if (multiple == null)
          return (ITypeMemberDeclaration)typeMemberDeclaration;
        else
          return (ITypeMemberDeclaration)multiple.Declarators[0];
      }
      catch
      {
        return null;
      }
    }

    public IStatement CreateStatement(string format, params object[] args)
    {
      try
      {
        ParameterMarker[] markers = ParseFormatString(ref format, args);
        IStatementNode statement = CreateParser(format).ParseStatement();
        if (statement == null)
          return null;
        SubstituteNodes(CreateDummyHolder(statement), markers, args);
        return (IStatement)statement.ToElement();
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Wraps the format as "using ...;", builds a file from it and returns the file's first import.
    /// </summary>
    public IUsingDirective CreateUsingDirective(string format, params object[] args)
    {
      IFile file = CreateFile("using " + format + ";", args);
      return file != null ? file.Imports[0] : null;
    }

    /// <summary>
    /// "{}" parses as a statement that is a block, so the cast picks up the block.
    /// </summary>
    public IBlock CreateEmptyBlock()
    {
      return (IBlock)CreateStatement("{}");
    }

    /// <summary>
    /// Returns null when the expression is not a reference expression.
    /// </summary>
    public IReferenceExpression CreateReferenceExpression(string expr)
    {
      return CreateExpression(expr) as IReferenceExpression;
    }

    /// <summary>
    /// The name is spliced in as text, so "System.Text" yields the file "using expr=System.Text;".
    /// The cast requires an alias directive, and the aliased symbol is returned.
    /// </summary>
    public IReferenceName CreateReferenceName(string name)
    {
      IUsingAliasDirective directive = (IUsingAliasDirective)CreateUsingDirective("expr=$0", name);
      return directive != null ? directive.ImportedSymbol : null;
    }

    /// <summary>
    /// Returns the first namespace declaration of the file "namespace name{}".
    /// </summary>
    public INamespaceDeclaration CreateNamespaceDeclaration(string name)
    {
      IFile file = CreateFile("namespace " + name + "{}");
      return file != null ? file.NamespaceDeclarations[0]: null;
    }

    /// <summary>
    /// "params" takes precedence over the kind. Only output and reference kinds add a modifier; any
    /// other kind adds none. Example: kind REFERENCE, name "x" gives "void foo (ref A x);", and "A"
    /// is then replaced by the type.
    /// </summary>
    public IParameterDeclaration CreateParameterDeclaration(ParameterKind kind, bool isParametric, IType type, string name)
    {
      string modifier = "";
      if (isParametric)
        modifier = "params ";
      else
        switch (kind)
        {
        case ParameterKind.OUTPUT:
          modifier = "out ";
          break;
        case ParameterKind.REFERENCE:
          modifier = "ref ";
          break;
        }
      IMethodDeclaration method = (IMethodDeclaration)CreateTypeMemberDeclaration("void foo (" + modifier + "$0 " + name + ");", type);
      return method != null ? method.ParameterDeclarations[0] : null;
    }

    /// <summary>
    /// The modifier sits before " $0", so for kind OUTPUT the expanded text is "foo(out  A)"; the
    /// argument expression then replaces A.
    /// </summary>
    public IArgument CreateArgument(ParameterKind kind, IExpression arg)
    {
      string modifier = "";
      switch (kind)
      {
      case ParameterKind.OUTPUT:
        modifier = "out ";
        break;
      case ParameterKind.REFERENCE:
        modifier = "ref ";
        break;
      }
      IInvocationExpression expr = (IInvocationExpression)CreateExpression("foo(" + modifier + " $0)", arg);
      return expr != null ? expr.Arguments[0] : null;
    }

    /// <summary>
    /// Adders and getters are the first accessor of the snippet, and removers and setters the
    /// second. withBody chooses between accessors with empty bodies and accessors ending in
    /// semicolons. A kind not handled below trips the assertion and yields null.
    /// </summary>
    public IAccessorDeclaration CreateAccessorDeclaration(AccessorKind kind, bool withBody)
    {
      switch (kind)
      {
      case AccessorKind.ADDER:
        {
          string str = withBody ? "event D e { add {} remove {} }" : "event D e { add; remove; }";
          IEventDeclaration eventDecl = (IEventDeclaration)CreateTypeMemberDeclaration(str);
          return eventDecl != null ? eventDecl.AccessorDeclarations[0] : null;
        }
      case AccessorKind.GETTER:
        {
          string str = withBody ? "int P { get {} set {} }" : "int P { get; set; } ";
          IPropertyDeclaration propertyDecl = (IPropertyDeclaration)CreateTypeMemberDeclaration(str);
          return propertyDecl != null ? propertyDecl.AccessorDeclarations[0] : null;
        }
      case AccessorKind.REMOVER:
        {
          string str = withBody ? "event D e { add {} remove {} }" : "event D e { add; remove; }";
          IEventDeclaration eventDecl = (IEventDeclaration)CreateTypeMemberDeclaration(str);
          return eventDecl != null ? eventDecl.AccessorDeclarations[1] : null;
        }
      case AccessorKind.SETTER:
        {
          string str = withBody ? "int P { get {} set {} }" : "int P { get; set; } ";
          IPropertyDeclaration propertyDecl = (IPropertyDeclaration)CreateTypeMemberDeclaration(str);
          return propertyDecl != null ? propertyDecl.AccessorDeclarations[1] : null;
        }
      }

      Logger.Assert(false);
      return null;
    }

    /// <summary>
    /// Parses a class snippet as a member declaration and returns the initializer of its single
    /// constructor.
    /// </summary>
    public IConstructorInitializer CreateThisConstructorInitializer()
    {
      IClassDeclaration typeDecl = (IClassDeclaration)CreateTypeMemberDeclaration("class C{C():this(){}}");
      return typeDecl != null ? typeDecl.ConstructorDeclarations[0].Initializer : null;
    }

    public IConstructorInitializer CreateBaseConstructorInitializer()
    {
      IClassDeclaration typeDecl = (IClassDeclaration)CreateTypeMemberDeclaration("class C{C():base(){}}");
      return typeDecl != null ? typeDecl.ConstructorDeclarations[0].Initializer : null;
    }

    /// <summary>
    /// Returns the public parameterless constructor from a class snippet.
    /// </summary>
    public IConstructorDeclaration CreateConstructorDeclaration()
    {
      IClassDeclaration typeDecl = (IClassDeclaration)CreateTypeMemberDeclaration("class C{public C(){}}");
      return typeDecl != null ? typeDecl.ConstructorDeclarations[0] : null;
    }

    /// <summary>
    /// Returns the destructor from a class snippet.
    /// </summary>
    public IDestructorDeclaration CreateDestructorDeclaration()
    {
      IClassDeclaration typeDecl = (IClassDeclaration)CreateTypeMemberDeclaration("class C{~C(){}}");
      return typeDecl != null ? typeDecl.DestructorDeclarations[0] : null;
    }
  }

  /// <summary>
  /// Shared zero-length arrays, one field per element interface, so callers can return an empty
  /// result without allocating each time.
  /// </summary>
  internal abstract class EmptyArray
  {
    public static readonly IElement[] ELEMENT = new IElement[0];
    public static readonly IExpression[] EXPRESSION = new IExpression[0];
    public static readonly IEvent[] EVENT = new IEvent[0];
    public static readonly IClass[] CLASS = new IClass[0];
    public static readonly IAccessor[] ACCESSOR = new IAccessor[0];
    public static readonly IAttribute[] ATTRIBUTE = new IAttribute[0];
    public static readonly ITypeMember[] TYPE_MEMBER = new ITypeMember[0];
    public static readonly IOperator[] OPERATOR = new IOperator[0];
    public static readonly IConstructor[] CONSTRUCTOR = new IConstructor[0];
    public static readonly IDestructor[] DESTRUCTOR = new IDestructor[0];
    public static readonly IIndexer[] INDEXER = new IIndexer[0];
    public static readonly IParameter[] PARAMETER = new IParameter[0];

    public static readonly IType[] TYPE = new IType[0];
    public static readonly IDeclaredType[] DECLARED_TYPE = new IDeclaredType[0];

    public static readonly IDeclaredElement[] DECLARED_ELEMENT = new IDeclaredElement[0];
    public static readonly IDeclaredElementInfo[] DECLARED_ELEMENT_INFO = new IDeclaredElementInfo[0];
    public static readonly ITypeElement[] TYPE_ELEMENT = new ITypeElement[0];

    public static readonly IReference[] REFERENCE = new IReference[0];
    public static readonly ITypeDeclaration[] TYPE_DECLARATION = new ITypeDeclaration[0];
    public static readonly ITypeMemberDeclaration[] TYPE_MEMBER_DECLARATION = new ITypeMemberDeclaration[0];
    public static readonly IDeclaration[] DECLARATION = new IDeclaration[0];
    public static readonly IVariable[] VARIABLE = new IVariable[0];

    public static readonly IMethod[] METHOD = new IMethod[0];
    public static readonly IProperty[] PROPERTY = new IProperty[0];
    public static readonly IOverridableMember[] OVERRIDABLE_MEMBER = new IOverridableMember[0];
    public static readonly IReferenceExpression[] REFERENCE_EXPRESSIONS = new IReferenceExpression[0];
    public static readonly IEnumMemberDeclaration[] ENUM_MEMBER_DECLARATION = new IEnumMemberDeclaration[0];
    public static readonly ILabel[] LABEL = new ILabel[0];
  }
}
