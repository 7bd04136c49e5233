/*
 * Builds small syntax-tree fragments, one construct per method. Each method asks
 * TreeElementFactory for an empty composite of one ElementType and casts it to the matching node
 * interface. It then attaches fixed leaf tokens and the single child the caller supplies, calling
 * ModificationUtil.AddChild in a set order, and returns the composite. The methods share no state
 * and never call one another, so a caller builds the innermost node first and passes it outward.
 * For example, a parameter declaration goes into CreateParameterListFromParameterDeclaration, and
 * that list goes into CreateConstructorDeclarationFromParameterList. The word after "From" names
 * the only slot the caller fills; every other part is a fixed token or is not added at all.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Has no fields, so one instance can serve any number of calls, and each call builds its
  /// composite independently. In every method, the explicit cast of the created element throws
  /// InvalidCastException if the element made for that ElementType does not implement the requested
  /// interface; this happens before any child is added. The cast of the argument to ITreeNode
  /// throws the same way if the child object is not a tree node.
  /// </summary>
  internal class ParentFactory
  {
    /// <summary>
    /// Adds the ADDRESSOF_KEYWORD leaf, then the operand expression, so the keyword comes first in
    /// the composite's child sequence.
    /// </summary>
    public IAddressOfExpressionNode CreateAddressOfExpressionFromExpression(IExpressionNode child)
    {
      // The composite starts empty, and every child it ends up with comes from the AddChild calls
      // below, in the order they run.
      var composite = (IAddressOfExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.ADDRESS_OF_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ADDRESSOF_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds no tokens, only the bound expression, so any surrounding punctuation must come from the
    /// enclosing node (see CreateArraySizeModifierFromArrayBound).
    /// </summary>
    public IArrayBoundNode CreateArrayBoundFromBound1(IExpressionNode child)
    {
      var composite = (IArrayBoundNode) TreeElementFactory.CreateCompositeElement(ElementType.ARRAY_BOUND);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds the child between an LBRACE leaf and an RBRACE leaf, giving a braced initializer that
    /// holds exactly the one variable initializer passed in.
    /// </summary>
    public IArrayElementInitializerNode CreateArrayElementInitializerFromInitializer(IVariableInitializerNode child)
    {
      var composite = (IArrayElementInitializerNode) TreeElementFactory.CreateCompositeElement(ElementType.ARRAY_ELEMENT_INITIALIZER);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LBRACE));
      // The child must be added between the two brace calls; moving this call would put the
      // initializer outside the braces.
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RBRACE));
      return composite;
    }
    /// <summary>
    /// Creates a modifiers list that holds exactly one array modifier and no separators; the result
    /// fits as the child of CreatePredefinedTypeUsageFromArrayModifiersList.
    /// </summary>
    public IArrayModifiersListNode CreateArrayModifiersListFromArrayModifier(IArrayModifierNode child)
    {
      var composite = (IArrayModifiersListNode) TreeElementFactory.CreateCompositeElement(ElementType.ARRAY_MODIFIERS_LIST);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds the array bound between LPARENTH and RPARENTH leaves. Nesting the output of
    /// CreateArrayBoundFromBound1 here therefore gives a parenthesized size modifier with one
    /// bound.
    /// </summary>
    public IArraySizeModifierNode CreateArraySizeModifierFromArrayBound(IArrayBoundNode child)
    {
      var composite = (IArraySizeModifierNode) TreeElementFactory.CreateCompositeElement(ElementType.ARRAY_SIZE_MODIFIER);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Holds only the attribute's type name, with no argument list and no brackets; the enclosing
    /// list supplies the delimiters.
    /// </summary>
    public IAttributeNode CreateAttributeFromAttributeType(IReferenceNameNode child)
    {
      var composite = (IAttributeNode) TreeElementFactory.CreateCompositeElement(ElementType.ATTRIBUTE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds the attribute between LT and GT leaves, so the list holds exactly one attribute;
    /// CreateConstructorDeclarationFromAttributeList accepts this result as its leading child.
    /// </summary>
    public IAttributeListNode CreateAttributeListFromAttribute(IAttributeNode child)
    {
      var composite = (IAttributeListNode) TreeElementFactory.CreateCompositeElement(ElementType.ATTRIBUTE_LIST);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LT));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.GT));
      return composite;
    }
    /// <summary>
    /// Adds one statement with no tokens around it. The statement, declaration and loop methods
    /// below that take an IBlockNode supply the keywords and line terminators.
    /// </summary>
    public IBlockNode CreateBlockFromStatement(IStatementNode child)
    {
      var composite = (IBlockNode) TreeElementFactory.CreateCompositeElement(ElementType.BLOCK);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the expression; no CASE_KEYWORD is added here, and CreateCaseStatementFromBlock
    /// has no parameter that takes a clause.
    /// </summary>
    public ICaseClauseNode CreateCaseClauseFromExpression(IExpressionNode child)
    {
      var composite = (ICaseClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.CASE_CLAUSE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// CASE_KEYWORD and ELSE_KEYWORD are both added on every call, so this method builds only that
    /// keyword pair followed by the block. There is no slot for a case clause.
    /// </summary>
    public ICaseStatementNode CreateCaseStatementFromBlock(IBlockNode child)
    {
      var composite = (ICaseStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.CASE_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.CASE_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ELSE_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      // Adds a second LINE_TERMINATOR directly after the first, before the block; the same
      // two-terminator sequence appears in CreateConstructorDeclarationFromBlock.
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds CATCH_KEYWORD, one LINE_TERMINATOR, then the block. No exception variable or end token
    /// is added, so the block is the last child.
    /// </summary>
    public ICatchStatementNode CreateCatchStatementFromBlock(IBlockNode child)
    {
      var composite = (ICatchStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.CATCH_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.CATCH_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds INHERITS_KEYWORD, then the declared type usage. This sequence is the same as
    /// CreateInterfaceBaseClauseFromInheritsType; only the ElementType differs, so each result is
    /// typed for its own parent.
    /// </summary>
    public IClassBaseClauseNode CreateClassBaseClauseFromInheritsType(IDeclaredTypeUsageNode child)
    {
      var composite = (IClassBaseClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.CLASS_BASE_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.INHERITS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds CLASS_KEYWORD, the name, one LINE_TERMINATOR and END_CLASS. The result is an empty
    /// class body: no base clause, members or modifiers.
    /// </summary>
    public IClassDeclarationNode CreateClassDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IClassDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.CLASS_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.CLASS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      // The line terminator separates the header from END_CLASS. Without it, the end token would
      // be added straight after the name with nothing between them.
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_CLASS));
      return composite;
    }
    /// <summary>
    /// This and the next three methods all build a CONSTRUCTOR_DECLARATION from SUB_KEYWORD,
    /// NEW_KEYWORD, LINE_TERMINATOR and END_SUB. They differ only in where the single child goes.
    /// In this one, the modifier list is added first, ahead of SUB_KEYWORD.
    /// </summary>
    public IConstructorDeclarationNode CreateConstructorDeclarationFromModifierList(IModifierListNode child)
    {
      var composite = (IConstructorDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.CONSTRUCTOR_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SUB_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEW_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_SUB));
      return composite;
    }
    /// <summary>
    /// Places the parameter list after NEW_KEYWORD and before the LINE_TERMINATOR, so the header
    /// carries the parameters. The body has no block and consists of the terminator and END_SUB.
    /// </summary>
    public IConstructorDeclarationNode CreateConstructorDeclarationFromParameterList(IParameterListNode child)
    {
      var composite = (IConstructorDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.CONSTRUCTOR_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SUB_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEW_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_SUB));
      return composite;
    }
    /// <summary>
    /// Adds the attribute list first, like the modifier-list variant. An attribute list from
    /// CreateAttributeListFromAttribute therefore comes before SUB_KEYWORD.
    /// </summary>
    public IConstructorDeclarationNode CreateConstructorDeclarationFromAttributeList(IAttributeListNode child)
    {
      var composite = (IConstructorDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.CONSTRUCTOR_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SUB_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEW_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_SUB));
      return composite;
    }
    /// <summary>
    /// Adds two LINE_TERMINATOR leaves, then the block, then END_SUB. This is the only constructor
    /// variant whose body has content, and the only one with a block before END_SUB.
    /// </summary>
    public IConstructorDeclarationNode CreateConstructorDeclarationFromBlock(IBlockNode child)
    {
      var composite = (IConstructorDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.CONSTRUCTOR_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SUB_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEW_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      // END_SUB is added after the block; adding it earlier would leave the block after the end
      // token.
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_SUB));
      return composite;
    }
    /// <summary>
    /// Adds an EXCL leaf, then the identifier. No qualifier is added before the EXCL leaf, so a
    /// left-hand operand has to come from elsewhere.
    /// </summary>
    public IDictionaryAccessExpressionNode CreateDictionaryAccessExpressionFromArgument(IVBIdentifierNode child)
    {
      var composite = (IDictionaryAccessExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.DICTIONARY_ACCESS_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.EXCL));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds DO_KEYWORD, LINE_TERMINATOR, the block and LOOP_KEYWORD. No While or Until condition is
    /// added on either side.
    /// </summary>
    public IDoLoopStatementNode CreateDoLoopStatementFromBlock(IBlockNode child)
    {
      var composite = (IDoLoopStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.DO_LOOP_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.DO_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LOOP_KEYWORD));
      return composite;
    }
    /// <summary>
    /// Adds SHARP, ELSEIF_KEYWORD, then the condition. Apart from the keyword, this matches
    /// CreateIfPreprocessorDirectiveFromExpression.
    /// </summary>
    public IElseIfPreprocessorDirectiveNode CreateElseIfPreprocessorDirectiveFromExpression(IExpressionNode child)
    {
      var composite = (IElseIfPreprocessorDirectiveNode) TreeElementFactory.CreateCompositeElement(ElementType.ELSE_IF_PREPROCESSOR_DIRECTIVE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SHARP));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ELSEIF_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds ELSE_KEYWORD, one LINE_TERMINATOR and the block. No end token is added, so the block is
    /// the last child.
    /// </summary>
    public IElseStatementNode CreateElseStatementFromBlock(IBlockNode child)
    {
      var composite = (IElseStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.ELSE_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ELSE_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds ENUM_KEYWORD, the name, LINE_TERMINATOR and END_ENUM, with no members inside.
    /// CreateEnumMemberDeclarationFromName builds members separately.
    /// </summary>
    public IEnumDeclarationNode CreateEnumDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IEnumDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.ENUM_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ENUM_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_ENUM));
      return composite;
    }
    /// <summary>
    /// Holds only the member name, with no initializer.
    /// </summary>
    public IEnumMemberDeclarationNode CreateEnumMemberDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IEnumMemberDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.ENUM_MEMBER_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds ERASE_KEYWORD, then exactly one expression.
    /// </summary>
    public IEraseStatementNode CreateEraseStatementFromExpression(IExpressionNode child)
    {
      var composite = (IEraseStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.ERASE_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ERASE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds ERROR_KEYWORD, then the expression passed in.
    /// </summary>
    public IErrorStatementNode CreateErrorStatementFromNextExpression(IExpressionNode child)
    {
      var composite = (IErrorStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.ERROR_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.ERROR_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds EVENT_KEYWORD and the name. No parameter list, type or line terminator is added, so the
    /// name is the last child.
    /// </summary>
    public IEventDeclarationNode CreateEventDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IEventDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.EVENT_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.EVENT_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds MYBASE_KEYWORD and DOT on every call, so the specifier is always qualified by those two
    /// tokens; only the member name after the dot varies.
    /// </summary>
    public IEventSpecifierNode CreateEventSpecifierFromMemberName(IVBIdentifierNode child)
    {
      var composite = (IEventSpecifierNode) TreeElementFactory.CreateCompositeElement(ElementType.EVENT_SPECIFIER);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.MYBASE_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.DOT));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds FINALLY_KEYWORD, LINE_TERMINATOR and the block. No END_TRY is added here, unlike
    /// CreateTryStatementFromBlock.
    /// </summary>
    public IFinallyStatementNode CreateFinallyStatementFromBlock(IBlockNode child)
    {
      var composite = (IFinallyStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.FINALLY_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.FINALLY_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds FUNCTION_KEYWORD and the name. No parameter list, return type, body or end token is
    /// added, unlike the class or module declarations, which add their closing token.
    /// </summary>
    public IFunctionDeclarationNode CreateFunctionDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IFunctionDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.FUNCTION_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.FUNCTION_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds GETTYPE_KEYWORD, LPARENTH, the type usage and RPARENTH. The parentheses surround the
    /// type and the keyword comes first.
    /// </summary>
    public IGetTypeExpressionNode CreateGetTypeExpressionFromType(ITypeUsageNode child)
    {
      var composite = (IGetTypeExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.GET_TYPE_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.GETTYPE_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Adds GOTO_KEYWORD, then the label name node.
    /// </summary>
    public IGotoStatementNode CreateGotoStatementFromLabelName(ILabelNameNode child)
    {
      var composite = (IGotoStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.GOTO_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.GOTO_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds HANDLES_KEYWORD and a single event specifier. A specifier from
    /// CreateEventSpecifierFromMemberName fits here.
    /// </summary>
    public IHandlesClauseNode CreateHandlesClauseFromEventSpecifier(IEventSpecifierNode child)
    {
      var composite = (IHandlesClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.HANDLES_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.HANDLES_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds SHARP and IF_KEYWORD ahead of the condition; no then-keyword or terminator is added.
    /// </summary>
    public IIfPreprocessorDirectiveNode CreateIfPreprocessorDirectiveFromExpression(IExpressionNode child)
    {
      var composite = (IIfPreprocessorDirectiveNode) TreeElementFactory.CreateCompositeElement(ElementType.IF_PREPROCESSOR_DIRECTIVE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SHARP));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.IF_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds IMPLEMENTS_KEYWORD and one reference name. This uses a different ElementType from
    /// CreateTypeImplementsClauseFromImplementsType, which takes a declared type usage instead.
    /// </summary>
    public IImplementsClauseNode CreateImplementsClauseFromMemberSpecifier(IReferenceNameNode child)
    {
      var composite = (IImplementsClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.IMPLEMENTS_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.IMPLEMENTS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds IMPORTS_KEYWORD, then the clause. Nesting the result of
    /// CreateImportNamespaceClauseFromImportedNamespace here gives an imports directive for one
    /// namespace.
    /// </summary>
    public IImportDirectiveNode CreateImportDirectiveFromImportClause(IImportClauseNode child)
    {
      var composite = (IImportDirectiveNode) TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_DIRECTIVE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.IMPORTS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps one directive with no tokens; the result holds exactly the node passed in.
    /// </summary>
    public IImportDirectivesSectionNode CreateImportDirectivesSectionFromImportDirective(IImportDirectiveNode child)
    {
      var composite = (IImportDirectivesSectionNode) TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_DIRECTIVES_SECTION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the reference name; the IMPORTS_KEYWORD leaf belongs to the enclosing directive.
    /// </summary>
    public IImportNamespaceClauseNode CreateImportNamespaceClauseFromImportedNamespace(IReferenceNameNode child)
    {
      var composite = (IImportNamespaceClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_NAMESPACE_CLAUSE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds INHERITS_KEYWORD and the type, in the same order as
    /// CreateClassBaseClauseFromInheritsType, but under INTERFACE_BASE_CLAUSE.
    /// </summary>
    public IInterfaceBaseClauseNode CreateInterfaceBaseClauseFromInheritsType(IDeclaredTypeUsageNode child)
    {
      var composite = (IInterfaceBaseClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.INTERFACE_BASE_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.INHERITS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds INTERFACE_KEYWORD, the name, LINE_TERMINATOR and END_INTERFACE, leaving no members
    /// between the header and the end token.
    /// </summary>
    public IInterfaceDeclarationNode CreateInterfaceDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IInterfaceDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.INTERFACE_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.INTERFACE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_INTERFACE));
      return composite;
    }
    /// <summary>
    /// Adds CALL_KEYWORD on every call, so the statement always begins with that keyword, followed
    /// by the primary expression.
    /// </summary>
    public IInvocationStatementNode CreateInvocationStatementFromExpression(IPrimaryExpressionNode child)
    {
      var composite = (IInvocationStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.INVOCATION_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.CALL_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the label name; no separator token is added.
    /// </summary>
    public ILabelDeclarationNode CreateLabelDeclarationFromLabelName(ILabelNameNode child)
    {
      var composite = (ILabelDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.LABEL_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps the label declaration with no added tokens. Nesting the output of
    /// CreateLabelDeclarationFromLabelName here yields a statement with exactly one declaration.
    /// </summary>
    public ILabelStatementNode CreateLabelStatementFromDeclaration(ILabelDeclarationNode child)
    {
      var composite = (ILabelStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.LABEL_STATEMENT);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps a single local variable declaration with no keyword or separators.
    /// </summary>
    public ILocalDeclarationListNode CreateLocalDeclarationListFromDeclaration(ILocalVariableDeclarationNode child)
    {
      var composite = (ILocalDeclarationListNode) TreeElementFactory.CreateCompositeElement(ElementType.LOCAL_DECLARATION_LIST);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the identifier, with no type clause or initializer.
    /// </summary>
    public ILocalVariableDeclarationNode CreateLocalVariableDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (ILocalVariableDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.LOCAL_VARIABLE_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds NOT_KEYWORD, then the operand, giving a one-operand expression with no parentheses.
    /// </summary>
    public ILogicalNotExpressionNode CreateLogicalNotExpressionFromExpression(IExpressionNode child)
    {
      var composite = (ILogicalNotExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_NOT_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NOT_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds MODULE_KEYWORD, the name, LINE_TERMINATOR and END_MODULE, the same layout as the class,
    /// structure, interface, enum and namespace builders.
    /// </summary>
    public IModuleDeclarationNode CreateModuleDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IModuleDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.MODULE_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.MODULE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_MODULE));
      return composite;
    }
    /// <summary>
    /// Adds CONST_KEYWORD, then one constant declaration; no commas are added.
    /// </summary>
    public IMultipleConstantDeclarationNode CreateMultipleConstantDeclarationFromDeclarationList(IConstantDeclarationNode child)
    {
      var composite = (IMultipleConstantDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.MULTIPLE_CONSTANT_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.CONST_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds NAMESPACE_KEYWORD, the name, LINE_TERMINATOR and END_NAMESPACE. The name slot takes one
    /// IVBIdentifierNode.
    /// </summary>
    public INamespaceDeclarationNode CreateNamespaceDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (INamespaceDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.NAMESPACE_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NAMESPACE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_NAMESPACE));
      return composite;
    }
    /// <summary>
    /// Adds NEXT_KEYWORD, then the expression.
    /// </summary>
    public INextClauseNode CreateNextClauseFromNextExpression(IExpressionNode child)
    {
      var composite = (INextClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.NEXT_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEXT_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds NEW_KEYWORD, then the type usage. No argument list is added, so the type is the last
    /// child.
    /// </summary>
    public IObjectCreationExpressionNode CreateObjectCreationExpressionFromType(IDeclaredTypeUsageNode child)
    {
      var composite = (IObjectCreationExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.OBJECT_CREATION_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.NEW_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps one option statement with no added tokens.
    /// </summary>
    public IOptionStatementsSectionNode CreateOptionStatementsSectionFromOptionStatement(IOptionStatementNode child)
    {
      var composite = (IOptionStatementsSectionNode) TreeElementFactory.CreateCompositeElement(ElementType.OPTION_STATEMENTS_SECTION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Here the child is added before the token: the qualifier comes first and the DOT leaf last.
    /// The composite therefore ends with the dot, ready to precede whatever name it qualifies in an
    /// enclosing node.
    /// </summary>
    public IOwnerQualificationNode CreateOwnerQualificationFromQualifier(IReferenceNameNode child)
    {
      var composite = (IOwnerQualificationNode) TreeElementFactory.CreateCompositeElement(ElementType.OWNER_QUALIFICATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.DOT));
      return composite;
    }
    /// <summary>
    /// Holds only the parameter name, with no type clause or modifiers.
    /// </summary>
    public IParameterDeclarationNode CreateParameterDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IParameterDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.PARAMETER_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds LPARENTH, the one parameter declaration and RPARENTH. The resulting list is accepted by
    /// CreateConstructorDeclarationFromParameterList.
    /// </summary>
    public IParameterListNode CreateParameterListFromParameterDeclaration(IParameterDeclarationNode child)
    {
      var composite = (IParameterListNode) TreeElementFactory.CreateCompositeElement(ElementType.PARAMETER_LIST);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Adds the expression between LPARENTH and RPARENTH; this is the same bracketing sequence as
    /// CreateArraySizeModifierFromArrayBound.
    /// </summary>
    public IParenthesizedExpressionNode CreateParenthesizedExpressionFromExpression(IExpressionNode child)
    {
      var composite = (IParenthesizedExpressionNode) TreeElementFactory.CreateCompositeElement(ElementType.PARENTHESIZED_EXPRESSION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Holds only the expression, with no name or separator.
    /// </summary>
    public IPositionalArgumentNode CreatePositionalArgumentFromExpression(IExpressionNode child)
    {
      var composite = (IPositionalArgumentNode) TreeElementFactory.CreateCompositeElement(ElementType.POSITIONAL_ARGUMENT);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds OBJECT_KEYWORD on every call, so this builds only that one predefined type, followed by
    /// the array modifiers list.
    /// </summary>
    public IPredefinedTypeUsageNode CreatePredefinedTypeUsageFromArrayModifiersList(IArrayModifiersListNode child)
    {
      var composite = (IPredefinedTypeUsageNode) TreeElementFactory.CreateCompositeElement(ElementType.PREDEFINED_TYPE_USAGE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.OBJECT_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds PROPERTY_KEYWORD and the name only; no accessors, type clause or end token are added.
    /// </summary>
    public IPropertyDeclarationNode CreatePropertyDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IPropertyDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.PROPERTY_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.PROPERTY_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds RAISEEVENT_KEYWORD, then the primary expression.
    /// </summary>
    public IRaiseEventStatementNode CreateRaiseEventStatementFromExpression(IPrimaryExpressionNode child)
    {
      var composite = (IRaiseEventStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.RAISE_EVENT_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RAISEEVENT_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the expression; the keywords belong to the enclosing statement built by
    /// CreateRedimStatementFromRedimClause.
    /// </summary>
    public IRedimClauseNode CreateRedimClauseFromExpression(IExpressionNode child)
    {
      var composite = (IRedimClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.REDIM_CLAUSE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds REDIM_KEYWORD and PRESERVE_KEYWORD on every call, so the built statement always
    /// includes the Preserve token, followed by one redim clause.
    /// </summary>
    public IRedimStatementNode CreateRedimStatementFromRedimClause(IRedimClauseNode child)
    {
      var composite = (IRedimStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.REDIM_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.REDIM_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.PRESERVE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps one reference name inside a new REFERENCE_NAME composite with no dot, so the passed
    /// name becomes a nested child of the same node kind.
    /// </summary>
    public IReferenceNameNode CreateReferenceNameFromQualifierInternal(IReferenceNameNode child)
    {
      var composite = (IReferenceNameNode) TreeElementFactory.CreateCompositeElement(ElementType.REFERENCE_NAME);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds RESUME_KEYWORD, then the label name.
    /// </summary>
    public IResumeStatementNode CreateResumeStatementFromLabelName(ILabelNameNode child)
    {
      var composite = (IResumeStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.RESUME_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RESUME_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds RETURN_KEYWORD, then the returned expression.
    /// </summary>
    public IReturnStatementNode CreateReturnStatementFromExpression(IExpressionNode child)
    {
      var composite = (IReturnStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.RETURN_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RETURN_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds STRUCTURE_KEYWORD, the name, LINE_TERMINATOR and END_STRUCTURE, leaving no members
    /// between the header and the end token.
    /// </summary>
    public IStructureDeclarationNode CreateStructureDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IStructureDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.STRUCTURE_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.STRUCTURE_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_STRUCTURE));
      return composite;
    }
    /// <summary>
    /// Adds SUB_KEYWORD and the name only. Unlike the constructor builders, no LINE_TERMINATOR or
    /// END_SUB is added.
    /// </summary>
    public ISubDeclarationNode CreateSubDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (ISubDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.SUB_DECLARATION);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.SUB_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds THROW_KEYWORD, then the expression.
    /// </summary>
    public IThrowStatementNode CreateThrowStatementFromNextExpression(IExpressionNode child)
    {
      var composite = (IThrowStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.THROW_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.THROW_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds TRY_KEYWORD, LINE_TERMINATOR, the block and END_TRY. Catch and finally parts from
    /// CreateCatchStatementFromBlock and CreateFinallyStatementFromBlock are not added here.
    /// </summary>
    public ITryStatementNode CreateTryStatementFromBlock(IBlockNode child)
    {
      var composite = (ITryStatementNode) TreeElementFactory.CreateCompositeElement(ElementType.TRY_STATEMENT);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.TRY_KEYWORD));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LINE_TERMINATOR));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.END_TRY));
      return composite;
    }
    /// <summary>
    /// Adds LPARENTH and OF_KEYWORD, then one type usage, then RPARENTH. The layout is the same as
    /// CreateTypeParameterListFromTypeParameterDeclaration, but this method holds a type argument,
    /// not a declaration.
    /// </summary>
    public ITypeArgumentListNode CreateTypeArgumentListFromTypeUsage(IDeclaredTypeUsageNode child)
    {
      var composite = (ITypeArgumentListNode) TreeElementFactory.CreateCompositeElement(ElementType.TYPE_ARGUMENT_LIST);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.OF_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Adds IMPLEMENTS_KEYWORD and one declared type usage.
    /// </summary>
    public ITypeImplementsClauseNode CreateTypeImplementsClauseFromImplementsType(IDeclaredTypeUsageNode child)
    {
      var composite = (ITypeImplementsClauseNode) TreeElementFactory.CreateCompositeElement(ElementType.TYPE_IMPLEMENTS_CLAUSE);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.IMPLEMENTS_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the type parameter name, with no constraint.
    /// </summary>
    public ITypeParameterDeclarationNode CreateTypeParameterDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (ITypeParameterDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Adds LPARENTH, OF_KEYWORD, the single declaration and RPARENTH.
    /// </summary>
    public ITypeParameterListNode CreateTypeParameterListFromTypeParameterDeclaration(ITypeParameterDeclarationNode child)
    {
      var composite = (ITypeParameterListNode) TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_LIST);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.LPARENTH));
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.OF_KEYWORD));
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      ModificationUtil.AddChild(composite, TreeElementFactory.CreateLeafElement(TokenType.RPARENTH));
      return composite;
    }
    /// <summary>
    /// Wraps the reference name under USER_DECLARED_TYPE_USAGE. The next method builds the same
    /// shape under USER_TYPE_USAGE, so the caller chooses by the interface it needs.
    /// </summary>
    public IUserDeclaredTypeUsageNode CreateUserDeclaredTypeUsageFromTypeName(IReferenceNameNode child)
    {
      var composite = (IUserDeclaredTypeUsageNode) TreeElementFactory.CreateCompositeElement(ElementType.USER_DECLARED_TYPE_USAGE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps the reference name with no added tokens, the same shape as the method above but a
    /// different ElementType.
    /// </summary>
    public IUserTypeUsageNode CreateUserTypeUsageFromTypeName(IReferenceNameNode child)
    {
      var composite = (IUserTypeUsageNode) TreeElementFactory.CreateCompositeElement(ElementType.USER_TYPE_USAGE);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Holds only the identifier, with no type clause or initializer.
    /// </summary>
    public IVariableDeclarationNode CreateVariableDeclarationFromName(IVBIdentifierNode child)
    {
      var composite = (IVariableDeclarationNode) TreeElementFactory.CreateCompositeElement(ElementType.VARIABLE_DECLARATION);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
    /// <summary>
    /// Wraps one variable declaration with no separators; the result contains exactly the node
    /// passed in.
    /// </summary>
    public IVariableDeclarationListNode CreateVariableDeclarationListFromDeclaration(IVariableDeclarationNode child)
    {
      var composite = (IVariableDeclarationListNode) TreeElementFactory.CreateCompositeElement(ElementType.VARIABLE_DECLARATION_LIST);
      ModificationUtil.AddChild(composite, (ITreeNode) child);
      return composite;
    }
  }
}
