#pragma warning disable 1591

namespace JetBrains.MelbeTra.Psi
{
  public abstract class _TreeNodeVisitor {
    ///<summary>Visits any tree node</summary>
    public virtual void VisitNode(ITreeNode node) {}
    ///<summary>Visits a node of type AccessorDeclaration</summary>
    public virtual void VisitAccessorDeclarationNode(IAccessorDeclarationNode accessorDeclarationParam) { VisitFunctionDeclarationNode(accessorDeclarationParam); }
    ///<summary>Visits a node of type AdditiveExpression</summary>
    public virtual void VisitAdditiveExpressionNode(IAdditiveExpressionNode additiveExpressionParam) { VisitNode(additiveExpressionParam); }
    ///<summary>Visits a node of type Argument</summary>
    public virtual void VisitArgumentNode(IArgumentNode argumentParam) { VisitNode(argumentParam); }
    ///<summary>Visits a node of type ArgumentList</summary>
    public virtual void VisitArgumentListNode(IArgumentListNode argumentListParam) { VisitNode(argumentListParam); }
    ///<summary>Visits a node of type ArgumentsOwner</summary>
    public virtual void VisitArgumentsOwnerNode(IArgumentsOwnerNode argumentsOwnerParam) { VisitNode(argumentsOwnerParam); }
    ///<summary>Visits a node of type ArrayCreationExpression</summary>
    public virtual void VisitArrayCreationExpressionNode(IArrayCreationExpressionNode arrayCreationExpressionParam) { VisitCreationExpressionNode(arrayCreationExpressionParam); }
    ///<summary>Visits a node of type ArrayInitializer</summary>
    public virtual void VisitArrayInitializerNode(IArrayInitializerNode arrayInitializerParam) { VisitVariableInitializerNode(arrayInitializerParam); }
    ///<summary>Visits a node of type AsExpression</summary>
    public virtual void VisitAsExpressionNode(IAsExpressionNode asExpressionParam) { VisitExpressionNode(asExpressionParam); }
    ///<summary>Visits a node of type AssignmentExpression</summary>
    public virtual void VisitAssignmentExpressionNode(IAssignmentExpressionNode assignmentExpressionParam) { VisitExpressionNode(assignmentExpressionParam); }
    ///<summary>Visits a node of type Attribute</summary>
    public virtual void VisitAttributeNode(IAttributeNode attributeParam) { VisitArgumentsOwnerNode(attributeParam); }
    ///<summary>Visits a node of type AttributeList</summary>
    public virtual void VisitAttributeListNode(IAttributeListNode attributeListParam) { VisitNode(attributeListParam); }
    ///<summary>Visits a node of type AttributeSection</summary>
    public virtual void VisitAttributeSectionNode(IAttributeSectionNode attributeSectionParam) { VisitNode(attributeSectionParam); }
    ///<summary>Visits a node of type AttributeSectionList</summary>
    public virtual void VisitAttributeSectionListNode(IAttributeSectionListNode attributeSectionListParam) { VisitNode(attributeSectionListParam); }
    ///<summary>Visits a node of type BaseExpression</summary>
    public virtual void VisitBaseExpressionNode(IBaseExpressionNode baseExpressionParam) { VisitPrimaryExpressionNode(baseExpressionParam); }
    ///<summary>Visits a node of type BinaryExpression</summary>
    public virtual void VisitBinaryExpressionNode(IBinaryExpressionNode binaryExpressionParam) { VisitNode(binaryExpressionParam); }
    ///<summary>Visits a node of type BitwiseAndExpression</summary>
    public virtual void VisitBitwiseAndExpressionNode(IBitwiseAndExpressionNode bitwiseAndExpressionParam) { VisitNode(bitwiseAndExpressionParam); }
    ///<summary>Visits a node of type BitwiseExclusiveOrExpression</summary>
    public virtual void VisitBitwiseExclusiveOrExpressionNode(IBitwiseExclusiveOrExpressionNode bitwiseExclusiveOrExpressionParam) { VisitNode(bitwiseExclusiveOrExpressionParam); }
    ///<summary>Visits a node of type BitwiseInclusiveOrExpression</summary>
    public virtual void VisitBitwiseInclusiveOrExpressionNode(IBitwiseInclusiveOrExpressionNode bitwiseInclusiveOrExpressionParam) { VisitNode(bitwiseInclusiveOrExpressionParam); }
    ///<summary>Visits a node of type Block</summary>
    public virtual void VisitBlockNode(IBlockNode blockParam) { VisitStatementNode(blockParam); }
    ///<summary>Visits a node of type BreakStatement</summary>
    public virtual void VisitBreakStatementNode(IBreakStatementNode breakStatementParam) { VisitStatementNode(breakStatementParam); }
    ///<summary>Visits a node of type CastExpression</summary>
    public virtual void VisitCastExpressionNode(ICastExpressionNode castExpressionParam) { VisitUnaryExpressionNode(castExpressionParam); }
    ///<summary>Visits a node of type CatchClause</summary>
    public virtual void VisitCatchClauseNode(ICatchClauseNode catchClauseParam) { VisitNode(catchClauseParam); }
    ///<summary>Visits a node of type CatchVariableDeclaration</summary>
    public virtual void VisitCatchVariableDeclarationNode(ICatchVariableDeclarationNode catchVariableDeclarationParam) { VisitVariableDeclarationNode(catchVariableDeclarationParam); }
    ///<summary>Visits a node of type CheckedExpression</summary>
    public virtual void VisitCheckedExpressionNode(ICheckedExpressionNode checkedExpressionParam) { VisitPrimaryExpressionNode(checkedExpressionParam); }
    ///<summary>Visits a node of type CheckedStatement</summary>
    public virtual void VisitCheckedStatementNode(ICheckedStatementNode checkedStatementParam) { VisitStatementNode(checkedStatementParam); }
    ///<summary>Visits a node of type ClassBody</summary>
    public virtual void VisitClassBodyNode(IClassBodyNode classBodyParam) { VisitNode(classBodyParam); }
    ///<summary>Visits a node of type ClassDeclaration</summary>
    public virtual void VisitClassDeclarationNode(IClassDeclarationNode classDeclarationParam) { VisitNode(classDeclarationParam); }
    ///<summary>Visits a node of type ConditionalAndExpression</summary>
    public virtual void VisitConditionalAndExpressionNode(IConditionalAndExpressionNode conditionalAndExpressionParam) { VisitNode(conditionalAndExpressionParam); }
    ///<summary>Visits a node of type ConditionalOrExpression</summary>
    public virtual void VisitConditionalOrExpressionNode(IConditionalOrExpressionNode conditionalOrExpressionParam) { VisitNode(conditionalOrExpressionParam); }
    ///<summary>Visits a node of type ConditionalTernaryExpression</summary>
    public virtual void VisitConditionalTernaryExpressionNode(IConditionalTernaryExpressionNode conditionalTernaryExpressionParam) { VisitExpressionNode(conditionalTernaryExpressionParam); }
    ///<summary>Visits a node of type ConstantDeclaration</summary>
    public virtual void VisitConstantDeclarationNode(IConstantDeclarationNode constantDeclarationParam) { VisitNode(constantDeclarationParam); }
    ///<summary>Visits a node of type ConstructorDeclaration</summary>
    public virtual void VisitConstructorDeclarationNode(IConstructorDeclarationNode constructorDeclarationParam) { VisitNode(constructorDeclarationParam); }
    ///<summary>Visits a node of type ConstructorInitializer</summary>
    public virtual void VisitConstructorInitializerNode(IConstructorInitializerNode constructorInitializerParam) { VisitArgumentsOwnerNode(constructorInitializerParam); }
    ///<summary>Visits a node of type ContinueStatement</summary>
    public virtual void VisitContinueStatementNode(IContinueStatementNode continueStatementParam) { VisitStatementNode(continueStatementParam); }
    ///<summary>Visits a node of type ConversionOperatorDeclaration</summary>
    public virtual void VisitConversionOperatorDeclarationNode(IConversionOperatorDeclarationNode conversionOperatorDeclarationParam) { VisitOperatorDeclarationNode(conversionOperatorDeclarationParam); }
    ///<summary>Visits a node of type CreationExpression</summary>
    public virtual void VisitCreationExpressionNode(ICreationExpressionNode creationExpressionParam) { VisitPrimaryExpressionNode(creationExpressionParam); }
    ///<summary>Visits a node of type Declaration</summary>
    public virtual void VisitDeclarationNode(IDeclarationNode declarationParam) { VisitNode(declarationParam); }
    ///<summary>Visits a node of type DeclarationStatement</summary>
    public virtual void VisitDeclarationStatementNode(IDeclarationStatementNode declarationStatementParam) { VisitStatementNode(declarationStatementParam); }
    ///<summary>Visits a node of type DeclarationWithParameters</summary>
    public virtual void VisitDeclarationWithParametersNode(IDeclarationWithParametersNode declarationWithParametersParam) { VisitNode(declarationWithParametersParam); }
    ///<summary>Visits a node of type DeclaredTypeUsage</summary>
    public virtual void VisitDeclaredTypeUsageNode(IDeclaredTypeUsageNode declaredTypeUsageParam) { VisitNode(declaredTypeUsageParam); }
    ///<summary>Visits a node of type DelegateDeclaration</summary>
    public virtual void VisitDelegateDeclarationNode(IDelegateDeclarationNode delegateDeclarationParam) { VisitNode(delegateDeclarationParam); }
    ///<summary>Visits a node of type DestructorDeclaration</summary>
    public virtual void VisitDestructorDeclarationNode(IDestructorDeclarationNode destructorDeclarationParam) { VisitNode(destructorDeclarationParam); }
    ///<summary>Visits a node of type DoStatement</summary>
    public virtual void VisitDoStatementNode(IDoStatementNode doStatementParam) { VisitStatementNode(doStatementParam); }
    ///<summary>Visits a node of type ElementAccessExpression</summary>
    public virtual void VisitElementAccessExpressionNode(IElementAccessExpressionNode elementAccessExpressionParam) { VisitNode(elementAccessExpressionParam); }
    ///<summary>Visits a node of type EmptyStatement</summary>
    public virtual void VisitEmptyStatementNode(IEmptyStatementNode emptyStatementParam) { VisitStatementNode(emptyStatementParam); }
    ///<summary>Visits a node of type EnumBase</summary>
    public virtual void VisitEnumBaseNode(IEnumBaseNode enumBaseParam) { VisitNode(enumBaseParam); }
    ///<summary>Visits a node of type EnumBody</summary>
    public virtual void VisitEnumBodyNode(IEnumBodyNode enumBodyParam) { VisitNode(enumBodyParam); }
    ///<summary>Visits a node of type EnumDeclaration</summary>
    public virtual void VisitEnumDeclarationNode(IEnumDeclarationNode enumDeclarationParam) { VisitNode(enumDeclarationParam); }
    ///<summary>Visits a node of type EnumMemberDeclaration</summary>
    public virtual void VisitEnumMemberDeclarationNode(IEnumMemberDeclarationNode enumMemberDeclarationParam) { VisitTypeMemberDeclarationNode(enumMemberDeclarationParam); }
    ///<summary>Visits a node of type EqualityExpression</summary>
    public virtual void VisitEqualityExpressionNode(IEqualityExpressionNode equalityExpressionParam) { VisitNode(equalityExpressionParam); }
    ///<summary>Visits a node of type EventDeclaration</summary>
    public virtual void VisitEventDeclarationNode(IEventDeclarationNode eventDeclarationParam) { VisitNode(eventDeclarationParam); }
    ///<summary>Visits a node of type Expression</summary>
    public virtual void VisitExpressionNode(IExpressionNode expressionParam) { VisitNode(expressionParam); }
    ///<summary>Visits a node of type ExpressionInitializer</summary>
    public virtual void VisitExpressionInitializerNode(IExpressionInitializerNode expressionInitializerParam) { VisitVariableInitializerNode(expressionInitializerParam); }
    ///<summary>Visits a node of type ExpressionStatement</summary>
    public virtual void VisitExpressionStatementNode(IExpressionStatementNode expressionStatementParam) { VisitStatementNode(expressionStatementParam); }
    ///<summary>Visits a node of type ExtendsList</summary>
    public virtual void VisitExtendsListNode(IExtendsListNode extendsListParam) { VisitNode(extendsListParam); }
    ///<summary>Visits a node of type FieldDeclaration</summary>
    public virtual void VisitFieldDeclarationNode(IFieldDeclarationNode fieldDeclarationParam) { VisitNode(fieldDeclarationParam); }
    ///<summary>Visits a node of type File</summary>
    public virtual void VisitFileNode(IFileNode fileParam) { VisitTypeAndNamespaceHolderNode(fileParam); }
    ///<summary>Visits a node of type ForInitializer</summary>
    public virtual void VisitForInitializerNode(IForInitializerNode forInitializerParam) { VisitNode(forInitializerParam); }
    ///<summary>Visits a node of type ForIterator</summary>
    public virtual void VisitForIteratorNode(IForIteratorNode forIteratorParam) { VisitNode(forIteratorParam); }
    ///<summary>Visits a node of type ForStatement</summary>
    public virtual void VisitForStatementNode(IForStatementNode forStatementParam) { VisitStatementNode(forStatementParam); }
    ///<summary>Visits a node of type ForeachHeader</summary>
    public virtual void VisitForeachHeaderNode(IForeachHeaderNode foreachHeaderParam) { VisitNode(foreachHeaderParam); }
    ///<summary>Visits a node of type ForeachStatement</summary>
    public virtual void VisitForeachStatementNode(IForeachStatementNode foreachStatementParam) { VisitStatementNode(foreachStatementParam); }
    ///<summary>Visits a node of type ForeachVariableDeclaration</summary>
    public virtual void VisitForeachVariableDeclarationNode(IForeachVariableDeclarationNode foreachVariableDeclarationParam) { VisitVariableDeclarationNode(foreachVariableDeclarationParam); }
    ///<summary>Visits a node of type FormalParameterList</summary>
    public virtual void VisitFormalParameterListNode(IFormalParameterListNode formalParameterListParam) { VisitNode(formalParameterListParam); }
    ///<summary>Visits a node of type FunctionDeclaration</summary>
    public virtual void VisitFunctionDeclarationNode(IFunctionDeclarationNode functionDeclarationParam) { VisitDeclarationNode(functionDeclarationParam); }
    ///<summary>Visits a node of type GeneralCatchClause</summary>
    public virtual void VisitGeneralCatchClauseNode(IGeneralCatchClauseNode generalCatchClauseParam) { VisitCatchClauseNode(generalCatchClauseParam); }
    ///<summary>Visits a node of type GotoCaseStatement</summary>
    public virtual void VisitGotoCaseStatementNode(IGotoCaseStatementNode gotoCaseStatementParam) { VisitStatementNode(gotoCaseStatementParam); }
    ///<summary>Visits a node of type GotoStatement</summary>
    public virtual void VisitGotoStatementNode(IGotoStatementNode gotoStatementParam) { VisitStatementNode(gotoStatementParam); }
    ///<summary>Visits a node of type IfStatement</summary>
    public virtual void VisitIfStatementNode(IIfStatementNode ifStatementParam) { VisitStatementNode(ifStatementParam); }
    ///<summary>Visits a node of type IndexerDeclaration</summary>
    public virtual void VisitIndexerDeclarationNode(IIndexerDeclarationNode indexerDeclarationParam) { VisitNode(indexerDeclarationParam); }
    ///<summary>Visits a node of type InterfaceDeclaration</summary>
    public virtual void VisitInterfaceDeclarationNode(IInterfaceDeclarationNode interfaceDeclarationParam) { VisitNode(interfaceDeclarationParam); }
    ///<summary>Visits a node of type InvocationExpression</summary>
    public virtual void VisitInvocationExpressionNode(IInvocationExpressionNode invocationExpressionParam) { VisitNode(invocationExpressionParam); }
    ///<summary>Visits a node of type IsExpression</summary>
    public virtual void VisitIsExpressionNode(IIsExpressionNode isExpressionParam) { VisitExpressionNode(isExpressionParam); }
    ///<summary>Visits a node of type LabelDeclaration</summary>
    public virtual void VisitLabelDeclarationNode(ILabelDeclarationNode labelDeclarationParam) { VisitDeclarationNode(labelDeclarationParam); }
    ///<summary>Visits a node of type LabelReferenceElement</summary>
    public virtual void VisitLabelReferenceElementNode(ILabelReferenceElementNode labelReferenceElementParam) { VisitNode(labelReferenceElementParam); }
    ///<summary>Visits a node of type LabelStatement</summary>
    public virtual void VisitLabelStatementNode(ILabelStatementNode labelStatementParam) { VisitStatementNode(labelStatementParam); }
    ///<summary>Visits a node of type LiteralExpression</summary>
    public virtual void VisitLiteralExpressionNode(ILiteralExpressionNode literalExpressionParam) { VisitPrimaryExpressionNode(literalExpressionParam); }
    ///<summary>Visits a node of type LocalConstantDeclaration</summary>
    public virtual void VisitLocalConstantDeclarationNode(ILocalConstantDeclarationNode localConstantDeclarationParam) { VisitMultipleDeclarationMemberNode(localConstantDeclarationParam); }
    ///<summary>Visits a node of type LocalVariableDeclaration</summary>
    public virtual void VisitLocalVariableDeclarationNode(ILocalVariableDeclarationNode localVariableDeclarationParam) { VisitMultipleDeclarationMemberNode(localVariableDeclarationParam); }
    ///<summary>Visits a node of type LockStatement</summary>
    public virtual void VisitLockStatementNode(ILockStatementNode lockStatementParam) { VisitStatementNode(lockStatementParam); }
    ///<summary>Visits a node of type MemberOwnerDeclaration</summary>
    public virtual void VisitMemberOwnerDeclarationNode(IMemberOwnerDeclarationNode memberOwnerDeclarationParam) { VisitTypeDeclarationNode(memberOwnerDeclarationParam); }
    ///<summary>Visits a node of type MetaInfoTargetDeclaration</summary>
    public virtual void VisitMetaInfoTargetDeclarationNode(IMetaInfoTargetDeclarationNode metaInfoTargetDeclarationParam) { VisitDeclarationNode(metaInfoTargetDeclarationParam); }
    ///<summary>Visits a node of type MethodDeclaration</summary>
    public virtual void VisitMethodDeclarationNode(IMethodDeclarationNode methodDeclarationParam) { VisitNode(methodDeclarationParam); }
    ///<summary>Visits a node of type ModifiersList</summary>
    public virtual void VisitModifiersListNode(IModifiersListNode modifiersListParam) { VisitNode(modifiersListParam); }
    ///<summary>Visits a node of type ModifiersOwnerDeclaration</summary>
    public virtual void VisitModifiersOwnerDeclarationNode(IModifiersOwnerDeclarationNode modifiersOwnerDeclarationParam) { VisitMetaInfoTargetDeclarationNode(modifiersOwnerDeclarationParam); }
    ///<summary>Visits a node of type MultipleConstantDeclaration</summary>
    public virtual void VisitMultipleConstantDeclarationNode(IMultipleConstantDeclarationNode multipleConstantDeclarationParam) { VisitMultipleDeclarationNode(multipleConstantDeclarationParam); }
    ///<summary>Visits a node of type MultipleDeclaration</summary>
    public virtual void VisitMultipleDeclarationNode(IMultipleDeclarationNode multipleDeclarationParam) { VisitNode(multipleDeclarationParam); }
    ///<summary>Visits a node of type MultipleDeclarationMember</summary>
    public virtual void VisitMultipleDeclarationMemberNode(IMultipleDeclarationMemberNode multipleDeclarationMemberParam) { VisitVariableDeclarationNode(multipleDeclarationMemberParam); }
    ///<summary>Visits a node of type MultipleEventDeclaration</summary>
    public virtual void VisitMultipleEventDeclarationNode(IMultipleEventDeclarationNode multipleEventDeclarationParam) { VisitMultipleDeclarationNode(multipleEventDeclarationParam); }
    ///<summary>Visits a node of type MultipleFieldDeclaration</summary>
    public virtual void VisitMultipleFieldDeclarationNode(IMultipleFieldDeclarationNode multipleFieldDeclarationParam) { VisitMultipleDeclarationNode(multipleFieldDeclarationParam); }
    ///<summary>Visits a node of type MultipleLocalConstantDeclaration</summary>
    public virtual void VisitMultipleLocalConstantDeclarationNode(IMultipleLocalConstantDeclarationNode multipleLocalConstantDeclarationParam) { VisitMultipleDeclarationNode(multipleLocalConstantDeclarationParam); }
    ///<summary>Visits a node of type MultipleLocalVariableDeclaration</summary>
    public virtual void VisitMultipleLocalVariableDeclarationNode(IMultipleLocalVariableDeclarationNode multipleLocalVariableDeclarationParam) { VisitMultipleDeclarationNode(multipleLocalVariableDeclarationParam); }
    ///<summary>Visits a node of type MultiplicativeExpression</summary>
    public virtual void VisitMultiplicativeExpressionNode(IMultiplicativeExpressionNode multiplicativeExpressionParam) { VisitNode(multiplicativeExpressionParam); }
    ///<summary>Visits a node of type NamespaceBody</summary>
    public virtual void VisitNamespaceBodyNode(INamespaceBodyNode namespaceBodyParam) { VisitNode(namespaceBodyParam); }
    ///<summary>Visits a node of type NamespaceDeclaration</summary>
    public virtual void VisitNamespaceDeclarationNode(INamespaceDeclarationNode namespaceDeclarationParam) { VisitTypeAndNamespaceHolderNode(namespaceDeclarationParam); }
    ///<summary>Visits a node of type ObjectCreationExpression</summary>
    public virtual void VisitObjectCreationExpressionNode(IObjectCreationExpressionNode objectCreationExpressionParam) { VisitNode(objectCreationExpressionParam); }
    ///<summary>Visits a node of type OperatorDeclaration</summary>
    public virtual void VisitOperatorDeclarationNode(IOperatorDeclarationNode operatorDeclarationParam) { VisitNode(operatorDeclarationParam); }
    ///<summary>Visits a node of type OwnerQualification</summary>
    public virtual void VisitOwnerQualificationNode(IOwnerQualificationNode ownerQualificationParam) { VisitNode(ownerQualificationParam); }
    ///<summary>Visits a node of type ParameterDeclaration</summary>
    public virtual void VisitParameterDeclarationNode(IParameterDeclarationNode parameterDeclarationParam) { VisitNode(parameterDeclarationParam); }
    ///<summary>Visits a node of type ParenthesizedExpression</summary>
    public virtual void VisitParenthesizedExpressionNode(IParenthesizedExpressionNode parenthesizedExpressionParam) { VisitPrimaryExpressionNode(parenthesizedExpressionParam); }
    ///<summary>Visits a node of type PostfixOperatorExpression</summary>
    public virtual void VisitPostfixOperatorExpressionNode(IPostfixOperatorExpressionNode postfixOperatorExpressionParam) { VisitPrimaryExpressionNode(postfixOperatorExpressionParam); }
    ///<summary>Visits a node of type PredefinedTypeReference</summary>
    public virtual void VisitPredefinedTypeReferenceNode(IPredefinedTypeReferenceNode predefinedTypeReferenceParam) { VisitNode(predefinedTypeReferenceParam); }
    ///<summary>Visits a node of type PrimaryExpression</summary>
    public virtual void VisitPrimaryExpressionNode(IPrimaryExpressionNode primaryExpressionParam) { VisitUnaryExpressionNode(primaryExpressionParam); }
    ///<summary>Visits a node of type PropertyAssignment</summary>
    public virtual void VisitPropertyAssignmentNode(IPropertyAssignmentNode propertyAssignmentParam) { VisitNode(propertyAssignmentParam); }
    ///<summary>Visits a node of type PropertyDeclaration</summary>
    public virtual void VisitPropertyDeclarationNode(IPropertyDeclarationNode propertyDeclarationParam) { VisitNode(propertyDeclarationParam); }
    ///<summary>Visits a node of type RankSpecifier</summary>
    public virtual void VisitRankSpecifierNode(IRankSpecifierNode rankSpecifierParam) { VisitTypeConstructorNode(rankSpecifierParam); }
    ///<summary>Visits a node of type ReferenceExpression</summary>
    public virtual void VisitReferenceExpressionNode(IReferenceExpressionNode referenceExpressionParam) { VisitPrimaryExpressionNode(referenceExpressionParam); }
    ///<summary>Visits a node of type ReferenceName</summary>
    public virtual void VisitReferenceNameNode(IReferenceNameNode referenceNameParam) { VisitNode(referenceNameParam); }
    ///<summary>Visits a node of type RelationalExpression</summary>
    public virtual void VisitRelationalExpressionNode(IRelationalExpressionNode relationalExpressionParam) { VisitNode(relationalExpressionParam); }
    ///<summary>Visits a node of type ReturnStatement</summary>
    public virtual void VisitReturnStatementNode(IReturnStatementNode returnStatementParam) { VisitStatementNode(returnStatementParam); }
    ///<summary>Visits a node of type ShiftExpression</summary>
    public virtual void VisitShiftExpressionNode(IShiftExpressionNode shiftExpressionParam) { VisitNode(shiftExpressionParam); }
    ///<summary>Visits a node of type SignOperatorDeclaration</summary>
    public virtual void VisitSignOperatorDeclarationNode(ISignOperatorDeclarationNode signOperatorDeclarationParam) { VisitOperatorDeclarationNode(signOperatorDeclarationParam); }
    ///<summary>Visits a node of type SpecificCatchClause</summary>
    public virtual void VisitSpecificCatchClauseNode(ISpecificCatchClauseNode specificCatchClauseParam) { VisitCatchClauseNode(specificCatchClauseParam); }
    ///<summary>Visits a node of type Statement</summary>
    public virtual void VisitStatementNode(IStatementNode statementParam) { VisitNode(statementParam); }
    ///<summary>Visits a node of type StructDeclaration</summary>
    public virtual void VisitStructDeclarationNode(IStructDeclarationNode structDeclarationParam) { VisitNode(structDeclarationParam); }
    ///<summary>Visits a node of type SwitchLabelStatement</summary>
    public virtual void VisitSwitchLabelStatementNode(ISwitchLabelStatementNode switchLabelStatementParam) { VisitStatementNode(switchLabelStatementParam); }
    ///<summary>Visits a node of type SwitchStatement</summary>
    public virtual void VisitSwitchStatementNode(ISwitchStatementNode switchStatementParam) { VisitStatementNode(switchStatementParam); }
    ///<summary>Visits a node of type ThisExpression</summary>
    public virtual void VisitThisExpressionNode(IThisExpressionNode thisExpressionParam) { VisitPrimaryExpressionNode(thisExpressionParam); }
    ///<summary>Visits a node of type ThrowStatement</summary>
    public virtual void VisitThrowStatementNode(IThrowStatementNode throwStatementParam) { VisitStatementNode(throwStatementParam); }
    ///<summary>Visits a node of type TryStatement</summary>
    public virtual void VisitTryStatementNode(ITryStatementNode tryStatementParam) { VisitStatementNode(tryStatementParam); }
    ///<summary>Visits a node of type TypeAndNamespaceHolder</summary>
    public virtual void VisitTypeAndNamespaceHolderNode(ITypeAndNamespaceHolderNode typeAndNamespaceHolderParam) { VisitNode(typeAndNamespaceHolderParam); }
    ///<summary>Visits a node of type TypeConstructor</summary>
    public virtual void VisitTypeConstructorNode(ITypeConstructorNode typeConstructorParam) { VisitNode(typeConstructorParam); }
    ///<summary>Visits a node of type TypeDeclaration</summary>
    public virtual void VisitTypeDeclarationNode(ITypeDeclarationNode typeDeclarationParam) { VisitModifiersOwnerDeclarationNode(typeDeclarationParam); }
    ///<summary>Visits a node of type TypeMemberDeclaration</summary>
    public virtual void VisitTypeMemberDeclarationNode(ITypeMemberDeclarationNode typeMemberDeclarationParam) { VisitMetaInfoTargetDeclarationNode(typeMemberDeclarationParam); }
    ///<summary>Visits a node of type TypeUsage</summary>
    public virtual void VisitTypeUsageNode(ITypeUsageNode typeUsageParam) { VisitNode(typeUsageParam); }
    ///<summary>Visits a node of type TypeofExpression</summary>
    public virtual void VisitTypeofExpressionNode(ITypeofExpressionNode typeofExpressionParam) { VisitPrimaryExpressionNode(typeofExpressionParam); }
    ///<summary>Visits a node of type UnaryExpression</summary>
    public virtual void VisitUnaryExpressionNode(IUnaryExpressionNode unaryExpressionParam) { VisitExpressionNode(unaryExpressionParam); }
    ///<summary>Visits a node of type UnaryOperatorExpression</summary>
    public virtual void VisitUnaryOperatorExpressionNode(IUnaryOperatorExpressionNode unaryOperatorExpressionParam) { VisitUnaryExpressionNode(unaryOperatorExpressionParam); }
    ///<summary>Visits a node of type UncheckedExpression</summary>
    public virtual void VisitUncheckedExpressionNode(IUncheckedExpressionNode uncheckedExpressionParam) { VisitPrimaryExpressionNode(uncheckedExpressionParam); }
    ///<summary>Visits a node of type UncheckedStatement</summary>
    public virtual void VisitUncheckedStatementNode(IUncheckedStatementNode uncheckedStatementParam) { VisitStatementNode(uncheckedStatementParam); }
    ///<summary>Visits a node of type UnsafeCodeAddressOfExpression</summary>
    public virtual void VisitUnsafeCodeAddressOfExpressionNode(IUnsafeCodeAddressOfExpressionNode unsafeCodeAddressOfExpressionParam) { VisitUnaryExpressionNode(unsafeCodeAddressOfExpressionParam); }
    ///<summary>Visits a node of type UnsafeCodeFixedPointerDeclaration</summary>
    public virtual void VisitUnsafeCodeFixedPointerDeclarationNode(IUnsafeCodeFixedPointerDeclarationNode unsafeCodeFixedPointerDeclarationParam) { VisitVariableDeclarationNode(unsafeCodeFixedPointerDeclarationParam); }
    ///<summary>Visits a node of type UnsafeCodeFixedPointerInitializer</summary>
    public virtual void VisitUnsafeCodeFixedPointerInitializerNode(IUnsafeCodeFixedPointerInitializerNode unsafeCodeFixedPointerInitializerParam) { VisitVariableInitializerNode(unsafeCodeFixedPointerInitializerParam); }
    ///<summary>Visits a node of type UnsafeCodeFixedStatement</summary>
    public virtual void VisitUnsafeCodeFixedStatementNode(IUnsafeCodeFixedStatementNode unsafeCodeFixedStatementParam) { VisitStatementNode(unsafeCodeFixedStatementParam); }
    ///<summary>Visits a node of type UnsafeCodePointer</summary>
    public virtual void VisitUnsafeCodePointerNode(IUnsafeCodePointerNode unsafeCodePointerParam) { VisitTypeConstructorNode(unsafeCodePointerParam); }
    ///<summary>Visits a node of type UnsafeCodePointerAccessExpression</summary>
    public virtual void VisitUnsafeCodePointerAccessExpressionNode(IUnsafeCodePointerAccessExpressionNode unsafeCodePointerAccessExpressionParam) { VisitPrimaryExpressionNode(unsafeCodePointerAccessExpressionParam); }
    ///<summary>Visits a node of type UnsafeCodePointerIndirectionExpression</summary>
    public virtual void VisitUnsafeCodePointerIndirectionExpressionNode(IUnsafeCodePointerIndirectionExpressionNode unsafeCodePointerIndirectionExpressionParam) { VisitUnaryExpressionNode(unsafeCodePointerIndirectionExpressionParam); }
    ///<summary>Visits a node of type UnsafeCodeSizeOfExpression</summary>
    public virtual void VisitUnsafeCodeSizeOfExpressionNode(IUnsafeCodeSizeOfExpressionNode unsafeCodeSizeOfExpressionParam) { VisitPrimaryExpressionNode(unsafeCodeSizeOfExpressionParam); }
    ///<summary>Visits a node of type UnsafeCodeStackAllocInitializer</summary>
    public virtual void VisitUnsafeCodeStackAllocInitializerNode(IUnsafeCodeStackAllocInitializerNode unsafeCodeStackAllocInitializerParam) { VisitVariableInitializerNode(unsafeCodeStackAllocInitializerParam); }
    ///<summary>Visits a node of type UnsafeCodeUnsafeStatement</summary>
    public virtual void VisitUnsafeCodeUnsafeStatementNode(IUnsafeCodeUnsafeStatementNode unsafeCodeUnsafeStatementParam) { VisitStatementNode(unsafeCodeUnsafeStatementParam); }
    ///<summary>Visits a node of type UsingAliasDirective</summary>
    public virtual void VisitUsingAliasDirectiveNode(IUsingAliasDirectiveNode usingAliasDirectiveParam) { VisitUsingDirectiveNode(usingAliasDirectiveParam); }
    ///<summary>Visits a node of type UsingDirective</summary>
    public virtual void VisitUsingDirectiveNode(IUsingDirectiveNode usingDirectiveParam) { VisitNode(usingDirectiveParam); }
    ///<summary>Visits a node of type UsingList</summary>
    public virtual void VisitUsingListNode(IUsingListNode usingListParam) { VisitNode(usingListParam); }
    ///<summary>Visits a node of type UsingNamespaceDirective</summary>
    public virtual void VisitUsingNamespaceDirectiveNode(IUsingNamespaceDirectiveNode usingNamespaceDirectiveParam) { VisitUsingDirectiveNode(usingNamespaceDirectiveParam); }
    ///<summary>Visits a node of type UsingStatement</summary>
    public virtual void VisitUsingStatementNode(IUsingStatementNode usingStatementParam) { VisitStatementNode(usingStatementParam); }
    ///<summary>Visits a node of type VariableDeclaration</summary>
    public virtual void VisitVariableDeclarationNode(IVariableDeclarationNode variableDeclarationParam) { VisitDeclarationNode(variableDeclarationParam); }
    ///<summary>Visits a node of type VariableInitializer</summary>
    public virtual void VisitVariableInitializerNode(IVariableInitializerNode variableInitializerParam) { VisitNode(variableInitializerParam); }
    ///<summary>Visits a node of type WhileStatement</summary>
    public virtual void VisitWhileStatementNode(IWhileStatementNode whileStatementParam) { VisitStatementNode(whileStatementParam); }
  }
}

#pragma warning restore 1591
