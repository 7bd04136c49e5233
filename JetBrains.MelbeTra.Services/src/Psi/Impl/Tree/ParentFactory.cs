/*
 * Builds new syntax tree nodes, each made of one given child node with its fixed punctuation or
 * keyword leaves. Every method works the same way. It asks Factory.createCompositeElement for an
 * empty composite element of a hard-coded element type and casts it to the wanted node interface.
 * It then appends leaves from TreeElementFactory.CreateLeafElement and the given child through
 * ModifyUtil.AddChild. The order of the AddChild calls is the order of the children in the result.
 * The methods keep no state and do not depend on each other, so they can be called in any order.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Parsing;

  /// <summary>
  /// Has no fields, so every instance gives the same results, and a call's result depends only on
  /// its argument.
  /// </summary>
  internal class ParentFactory
  {

    #region IAccessorDeclaration operations

    // IAccessorDeclaration operations

    public IAccessorDeclarationNode CreateAccessorDeclarationFromAccessorName(IIdentifierNode child)
    {
      // The number passed to createCompositeElement picks the kind of element built. If that
      // element does not implement the interface named in the cast, the cast throws
      // InvalidCastException before any child is added.
      IAccessorDeclarationNode result = (IAccessorDeclarationNode) Factory.createCompositeElement(163);
      ModifyUtil.AddChild(result,child);
      // The name goes first and leaf 95 follows it. Leaf 95 also ends the declaration, expression,
      // goto, return, throw and using-namespace statements built below.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region IArgumentList operations

    // IArgumentList operations

    public IArgumentListNode CreateArgumentListFromArgument(IArgumentNode child)
    {
      // Only the one given element is added, with no separator leaves, so the list starts with a
      // single item.
      IArgumentListNode result = (IArgumentListNode) Factory.createCompositeElement(166);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IArrayInitializer operations

    // IArrayInitializer operations

    public IArrayInitializerNode CreateArrayInitializerFromElementInitializer(IVariableInitializerNode child)
    {
      IArrayInitializerNode result = (IArrayInitializerNode) Factory.createCompositeElement(168);
      // Leaf 91 goes before the child and leaf 92 after it. Block, class body, enum body and
      // namespace body use the same pair, so swapping these calls would reverse the bracketing in
      // all of those shapes.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    #endregion

    #region IAttribute operations

    // IAttribute operations

    public IAttributeNode CreateAttributeFromName(IReferenceNameNode child)
    {
      IAttributeNode result = (IAttributeNode) Factory.createCompositeElement(171);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IAttributeList operations

    // IAttributeList operations

    public IAttributeListNode CreateAttributeListFromAttribute(IAttributeNode child)
    {
      IAttributeListNode result = (IAttributeListNode) Factory.createCompositeElement(172);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IAttributeSection operations

    // IAttributeSection operations

    public IAttributeSectionNode CreateAttributeSectionFromAttributeList(IAttributeListNode child)
    {
      IAttributeSectionNode result = (IAttributeSectionNode) Factory.createCompositeElement(173);
      // Only this method brackets its child with the pair 93/94, in the same open-child-close
      // pattern as the 91/92 nodes.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 93));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 94));
      return result;
    }

    #endregion

    #region IAttributeSectionList operations

    // IAttributeSectionList operations

    public IAttributeSectionListNode CreateAttributeSectionListFromSection(IAttributeSectionNode child)
    {
      IAttributeSectionListNode result = (IAttributeSectionListNode) Factory.createCompositeElement(174);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IBlock operations

    // IBlock operations

    public IBlockNode CreateBlockFromStatement(IStatementNode child)
    {
      IBlockNode result = (IBlockNode) Factory.createCompositeElement(179);
      // Builds a block with exactly one statement, in the order 91, statement, 92. The checked,
      // unchecked, unsafe, catch and try builders below take a block like this as their body.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    #endregion

    #region ICheckedExpression operations

    // ICheckedExpression operations

    public ICheckedExpressionNode CreateCheckedExpressionFromOperand(IExpressionNode child)
    {
      ICheckedExpressionNode result = (ICheckedExpressionNode) Factory.createCompositeElement(183);
      // Builds four children in order: leaf 21, leaf 89, the operand, then leaf 90.
      // ParenthesizedExpressionStub.GetChildRole maps 89 to CSHARP_LPAR and 90 to CSHARP_RPAR, so
      // the operand sits between the left and right parenthesis leaves.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 21));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      return result;
    }

    #endregion

    #region ICheckedStatement operations

    // ICheckedStatement operations

    public ICheckedStatementNode CreateCheckedStatementFromBody(IBlockNode child)
    {
      ICheckedStatementNode result = (ICheckedStatementNode) Factory.createCompositeElement(184);
      // Uses the same leading leaf 21 as the checked expression but adds no parenthesis leaves.
      // Any braces come from the block passed in.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 21));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IClassBody operations

    // IClassBody operations

    public IClassBodyNode CreateClassBodyFromPropertie(IPropertyDeclarationNode child)
    {
      // All nine ClassBody builders create element 185 and differ only in the parameter type of
      // the member. A change to the body layout has to be made in every one of them to keep class
      // bodies consistent.
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromIndexer(IIndexerDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromFieldDeclaration(IMultipleFieldDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromMethod(IMethodDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromTypeDeclaration(ITypeDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromConstructor(IConstructorDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromOperator(IOperatorDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    /// <summary>
    /// The event, field and constant variants take the "Multiple" declaration nodes, so a whole
    /// multi-name declaration becomes the single member between 91 and 92.
    /// </summary>
    public IClassBodyNode CreateClassBodyFromEventDeclaration(IMultipleEventDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromConstantDeclaration(IMultipleConstantDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    public IClassBodyNode CreateClassBodyFromDestructor(IDestructorDeclarationNode child)
    {
      IClassBodyNode result = (IClassBodyNode) Factory.createCompositeElement(185);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    #endregion

    #region IDeclarationStatement operations

    // IDeclarationStatement operations

    public IDeclarationStatementNode CreateDeclarationStatementFromDeclaration(IMultipleDeclarationNode child)
    {
      // The declaration comes first and the closing leaf 95 is appended after it. Nothing is
      // placed before the declaration.
      IDeclarationStatementNode result = (IDeclarationStatementNode) Factory.createCompositeElement(195);
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region IDeclaredTypeUsage operations

    // IDeclaredTypeUsage operations

    public IDeclaredTypeUsageNode CreateDeclaredTypeUsageFromQualification(IReferenceNameNode child)
    {
      // This overload and the one below both build element 196 with the reference as its only
      // child. Only the parameter type differs between them.
      IDeclaredTypeUsageNode result = (IDeclaredTypeUsageNode) Factory.createCompositeElement(196);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    public IDeclaredTypeUsageNode CreateDeclaredTypeUsageFromPredefinedType(IPredefinedTypeReferenceNode child)
    {
      IDeclaredTypeUsageNode result = (IDeclaredTypeUsageNode) Factory.createCompositeElement(196);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IEnumBase operations

    // IEnumBase operations

    public IEnumBaseNode CreateEnumBaseFromUnderlyingType(IDeclaredTypeUsageNode child)
    {
      IEnumBaseNode result = (IEnumBaseNode) Factory.createCompositeElement(202);
      // Leaf 104 comes before the underlying type. The extends list puts 104 in the same place,
      // while the label statement appends it after its child.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 104));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IEnumBody operations

    // IEnumBody operations

    public IEnumBodyNode CreateEnumBodyFromMember(IEnumMemberDeclarationNode child)
    {
      IEnumBodyNode result = (IEnumBodyNode) Factory.createCompositeElement(203);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    #endregion

    #region IEnumMemberDeclaration operations

    // IEnumMemberDeclaration operations

    public IEnumMemberDeclarationNode CreateEnumMemberDeclarationFromNameInternal(IIdentifierNode child)
    {
      // Builds the declaration from the name alone, with no type, value or terminator. The event,
      // field, local variable and label reference builders do the same.
      IEnumMemberDeclarationNode result = (IEnumMemberDeclarationNode) Factory.createCompositeElement(205);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IEventDeclaration operations

    // IEventDeclaration operations

    public IEventDeclarationNode CreateEventDeclarationFromNameInternal(IIdentifierNode child)
    {
      IEventDeclarationNode result = (IEventDeclarationNode) Factory.createCompositeElement(207);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IExpressionInitializer operations

    // IExpressionInitializer operations

    public IExpressionInitializerNode CreateExpressionInitializerFromValue(IExpressionNode child)
    {
      // Adds only the value, with no leading leaf.
      IExpressionInitializerNode result = (IExpressionInitializerNode) Factory.createCompositeElement(208);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IExpressionStatement operations

    // IExpressionStatement operations

    public IExpressionStatementNode CreateExpressionStatementFromExpression(IExpressionNode child)
    {
      IExpressionStatementNode result = (IExpressionStatementNode) Factory.createCompositeElement(209);
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region IExtendsList operations

    // IExtendsList operations

    public IExtendsListNode CreateExtendsListFromExtendedInterface(IDeclaredTypeUsageNode child)
    {
      IExtendsListNode result = (IExtendsListNode) Factory.createCompositeElement(210);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 104));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IFieldDeclaration operations

    // IFieldDeclaration operations

    public IFieldDeclarationNode CreateFieldDeclarationFromNameInternal(IIdentifierNode child)
    {
      IFieldDeclarationNode result = (IFieldDeclarationNode) Factory.createCompositeElement(211);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IFile operations

    // IFile operations

    public IFileNode CreateFileFromImportsList(IUsingListNode child)
    {
      // The file node gets the using list as its only child. The namespace body below wraps the
      // same node type between 91 and 92.
      IFileNode result = (IFileNode) Factory.createCompositeElement(212);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IForInitializer operations

    // IForInitializer operations

    public IForInitializerNode CreateForInitializerFromDeclaration(IMultipleLocalVariableDeclarationNode child)
    {
      // This overload and the expression overload below both build element 213 with one child.
      // Callers choose the overload by what the initializer holds.
      IForInitializerNode result = (IForInitializerNode) Factory.createCompositeElement(213);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    public IForInitializerNode CreateForInitializerFromExpression(IExpressionNode child)
    {
      IForInitializerNode result = (IForInitializerNode) Factory.createCompositeElement(213);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IForIterator operations

    // IForIterator operations

    public IForIteratorNode CreateForIteratorFromExpression(IExpressionNode child)
    {
      IForIteratorNode result = (IForIteratorNode) Factory.createCompositeElement(214);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IForStatement operations

    // IForStatement operations

    public IForStatementNode CreateForStatementFromBody(IStatementNode child)
    {
      // Builds six children in this order: 39, 89, 95, 95, 90, body. Nothing goes between the
      // parentheses except the two 95 leaves, so the header has no initializer, condition or
      // iterator nodes, and the body is always last.
      IForStatementNode result = (IForStatementNode) Factory.createCompositeElement(215);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 39));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IForeachHeader operations

    // IForeachHeader operations

    public IForeachHeaderNode CreateForeachHeaderFromCollection(IExpressionNode child)
    {
      IForeachHeaderNode result = (IForeachHeaderNode) Factory.createCompositeElement(216);
      // Leaf 44 is the first child and the collection follows it. Nothing is added before 44.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 44));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IFormalParameterList operations

    // IFormalParameterList operations

    public IFormalParameterListNode CreateFormalParameterListFromParameterDeclaration(IParameterDeclarationNode child)
    {
      IFormalParameterListNode result = (IFormalParameterListNode) Factory.createCompositeElement(219);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IGeneralCatchClause operations

    // IGeneralCatchClause operations

    public IGeneralCatchClauseNode CreateGeneralCatchClauseFromBody(IBlockNode child)
    {
      IGeneralCatchClauseNode result = (IGeneralCatchClauseNode) Factory.createCompositeElement(220);
      // Leaf 19 comes first and the block follows it, with no parenthesized part between them.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 19));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IGotoStatement operations

    // IGotoStatement operations

    public IGotoStatementNode CreateGotoStatementFromTarget(ILabelReferenceElementNode child)
    {
      IGotoStatementNode result = (IGotoStatementNode) Factory.createCompositeElement(222);
      // Builds three children in order: 41, the label reference, then the closing 95.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 41));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region ILabelDeclaration operations

    // ILabelDeclaration operations

    public ILabelDeclarationNode CreateLabelDeclarationFromLabelNameIdentifier(IIdentifierNode child)
    {
      ILabelDeclarationNode result = (ILabelDeclarationNode) Factory.createCompositeElement(228);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region ILabelReferenceElement operations

    // ILabelReferenceElement operations

    public ILabelReferenceElementNode CreateLabelReferenceElementFromNameInternal(IIdentifierNode child)
    {
      ILabelReferenceElementNode result = (ILabelReferenceElementNode) Factory.createCompositeElement(229);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region ILabelStatement operations

    // ILabelStatement operations

    public ILabelStatementNode CreateLabelStatementFromLabel(ILabelDeclarationNode child)
    {
      ILabelStatementNode result = (ILabelStatementNode) Factory.createCompositeElement(230);
      ModifyUtil.AddChild(result,child);
      // Unlike the enum base and extends list, leaf 104 here comes after the child.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 104));
      return result;
    }

    #endregion

    #region ILocalVariableDeclaration operations

    // ILocalVariableDeclaration operations

    public ILocalVariableDeclarationNode CreateLocalVariableDeclarationFromNameInternal(IIdentifierNode child)
    {
      ILocalVariableDeclarationNode result = (ILocalVariableDeclarationNode) Factory.createCompositeElement(233);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region INamespaceBody operations

    // INamespaceBody operations

    public INamespaceBodyNode CreateNamespaceBodyFromImportsList(IUsingListNode child)
    {
      INamespaceBodyNode result = (INamespaceBodyNode) Factory.createCompositeElement(243);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 91));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 92));
      return result;
    }

    #endregion

    #region IOwnerQualification operations

    // IOwnerQualification operations

    public IOwnerQualificationNode CreateOwnerQualificationFromQualifier(IReferenceNameNode child)
    {
      IOwnerQualificationNode result = (IOwnerQualificationNode) Factory.createCompositeElement(246);
      ModifyUtil.AddChild(result,child);
      // The qualifier comes first and leaf 97 follows it.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 97));
      return result;
    }

    #endregion

    #region IParenthesizedExpression operations

    // IParenthesizedExpression operations

    public IParenthesizedExpressionNode CreateParenthesizedExpressionFromExpression(IExpressionNode child)
    {
      // Element type 248 is the same number ParenthesizedExpressionStub passes to its base. Adding
      // leaf 89 first matters: SetExpression on that node returns null without editing unless its
      // first child is type 89.
      IParenthesizedExpressionNode result = (IParenthesizedExpressionNode) Factory.createCompositeElement(248);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      return result;
    }

    #endregion

    #region IReferenceExpression operations

    // IReferenceExpression operations

    public IReferenceExpressionNode CreateReferenceExpressionFromNameIdentifier(IIdentifierNode child)
    {
      // The reference expression gets the identifier as its only child, with no qualifier.
      IReferenceExpressionNode result = (IReferenceExpressionNode) Factory.createCompositeElement(254);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IReferenceName operations

    // IReferenceName operations

    public IReferenceNameNode CreateReferenceNameFromQualifierInternal(IReferenceNameNode child)
    {
      IReferenceNameNode result = (IReferenceNameNode) Factory.createCompositeElement(255);
      // The given name becomes the only child of the new element 255.
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IReturnStatement operations

    // IReturnStatement operations

    public IReturnStatementNode CreateReturnStatementFromValue(IExpressionNode child)
    {
      IReturnStatementNode result = (IReturnStatementNode) Factory.createCompositeElement(257);
      // Builds three children in order: 64, the value, then the closing 95.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 64));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region IThrowStatement operations

    // IThrowStatement operations

    public IThrowStatementNode CreateThrowStatementFromException(IExpressionNode child)
    {
      IThrowStatementNode result = (IThrowStatementNode) Factory.createCompositeElement(265);
      // Builds the same three-part shape as the return statement, with leaf 75 as the first child.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 75));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

    #region ITryStatement operations

    // ITryStatement operations

    public ITryStatementNode CreateTryStatementFromTry(IBlockNode child)
    {
      ITryStatementNode result = (ITryStatementNode) Factory.createCompositeElement(266);
      // Adds only leaf 77 and the block, with no catch or finally clauses.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 77));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region ITypeUsage operations

    // ITypeUsage operations

    public ITypeUsageNode CreateTypeUsageFromQualification(IReferenceNameNode child)
    {
      // Builds element 267 with a single child. The predefined-type overload below builds the same
      // element type.
      ITypeUsageNode result = (ITypeUsageNode) Factory.createCompositeElement(267);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    public ITypeUsageNode CreateTypeUsageFromPredefinedType(IPredefinedTypeReferenceNode child)
    {
      ITypeUsageNode result = (ITypeUsageNode) Factory.createCompositeElement(267);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region ITypeofExpression operations

    // ITypeofExpression operations

    public ITypeofExpressionNode CreateTypeofExpressionFromTypeName(ITypeUsageNode child)
    {
      ITypeofExpressionNode result = (ITypeofExpressionNode) Factory.createCompositeElement(268);
      // Leaf 78 is followed by the type between the 89/90 parenthesis leaves. The sizeof builder
      // below has the same shape with 68 as its first leaf.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 78));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      return result;
    }

    #endregion

    #region IUncheckedExpression operations

    // IUncheckedExpression operations

    public IUncheckedExpressionNode CreateUncheckedExpressionFromOperand(IExpressionNode child)
    {
      IUncheckedExpressionNode result = (IUncheckedExpressionNode) Factory.createCompositeElement(270);
      // Same layout as the checked expression builder, with leaf 81 as the first child instead of
      // 21.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 81));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      return result;
    }

    #endregion

    #region IUncheckedStatement operations

    // IUncheckedStatement operations

    public IUncheckedStatementNode CreateUncheckedStatementFromBody(IBlockNode child)
    {
      IUncheckedStatementNode result = (IUncheckedStatementNode) Factory.createCompositeElement(271);
      // Leaf 81 is followed by the block, matching the checked statement layout.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 81));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUnsafeCodeAddressOfExpression operations

    // IUnsafeCodeAddressOfExpression operations

    public IUnsafeCodeAddressOfExpressionNode CreateUnsafeCodeAddressOfExpressionFromOperand(IUnaryExpressionNode child)
    {
      IUnsafeCodeAddressOfExpressionNode result = (IUnsafeCodeAddressOfExpressionNode) Factory.createCompositeElement(272);
      // Leaf 109 is placed before the operand. The fixed pointer initializer below uses the same
      // leading 109.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 109));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUnsafeCodeFixedPointerInitializer operations

    // IUnsafeCodeFixedPointerInitializer operations

    public IUnsafeCodeFixedPointerInitializerNode CreateUnsafeCodeFixedPointerInitializerFromValue(IExpressionNode child)
    {
      IUnsafeCodeFixedPointerInitializerNode result = (IUnsafeCodeFixedPointerInitializerNode) Factory.createCompositeElement(274);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 109));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUnsafeCodePointerIndirectionExpression operations

    // IUnsafeCodePointerIndirectionExpression operations

    public IUnsafeCodePointerIndirectionExpressionNode CreateUnsafeCodePointerIndirectionExpressionFromOperand(IUnaryExpressionNode child)
    {
      IUnsafeCodePointerIndirectionExpressionNode result = (IUnsafeCodePointerIndirectionExpressionNode) Factory.createCompositeElement(278);
      // Leaf 107 is placed before the operand, with nothing after it.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 107));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUnsafeCodeSizeOfExpression operations

    // IUnsafeCodeSizeOfExpression operations

    public IUnsafeCodeSizeOfExpressionNode CreateUnsafeCodeSizeOfExpressionFromOperand(ITypeUsageNode child)
    {
      IUnsafeCodeSizeOfExpressionNode result = (IUnsafeCodeSizeOfExpressionNode) Factory.createCompositeElement(279);
      // Builds four children in order: 68, 89, the type, then 90.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 68));
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 89));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 90));
      return result;
    }

    #endregion

    #region IUnsafeCodeUnsafeStatement operations

    // IUnsafeCodeUnsafeStatement operations

    public IUnsafeCodeUnsafeStatementNode CreateUnsafeCodeUnsafeStatementFromBody(IBlockNode child)
    {
      IUnsafeCodeUnsafeStatementNode result = (IUnsafeCodeUnsafeStatementNode) Factory.createCompositeElement(281);
      // Leaf 82 is followed by the block, like the checked and unchecked statements.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 82));
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUsingList operations

    // IUsingList operations

    public IUsingListNode CreateUsingListFromImport(IUsingDirectiveNode child)
    {
      // Starts the using list with the one given directive.
      IUsingListNode result = (IUsingListNode) Factory.createCompositeElement(283);
      ModifyUtil.AddChild(result,child);
      return result;
    }

    #endregion

    #region IUsingNamespaceDirective operations

    // IUsingNamespaceDirective operations

    public IUsingNamespaceDirectiveNode CreateUsingNamespaceDirectiveFromImportedNamespace(IReferenceNameNode child)
    {
      IUsingNamespaceDirectiveNode result = (IUsingNamespaceDirectiveNode) Factory.createCompositeElement(284);
      // Builds three children in order: 84, the namespace name, then the closing 95.
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 84));
      ModifyUtil.AddChild(result,child);
      ModifyUtil.AddChild(result,TreeElementFactory.CreateLeafElement((short) 95));
      return result;
    }

    #endregion

  }  // ParentFactory

} // Psi.Impl.Tree
