/*
 * Provides a base visitor for the VB syntax tree. Each node kind has a virtual Visit method whose
 * default passes the same node to the Visit method of a more general kind, so a call climbs a
 * chain that ends at VisitNode, which does nothing. A subclass overrides whichever level it needs.
 * For example, overriding VisitStatementNode catches every kind whose chain passes through it,
 * while overriding VisitSubDeclarationNode catches only Sub declarations, unless that override
 * calls base to keep climbing. No method here visits child nodes and the class holds no state, so
 * traversal and any results are the subclass's job. TreeNodeVisitor, at the end, adds nothing to
 * _TreeNodeVisitor and inherits every default.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{

	/// <summary>
	/// Every method passes its node on unchanged as the parameter type of a more general method. C#
	/// allows no user-defined conversions to interfaces, so each forward compiles only where the
	/// node interface derives from the target one. Not every method forwards to the category its
	/// name suggests: many go straight to VisitNode. Which overrides see a node therefore depends
	/// on the chains written here. Check a chain before relying on a category hook.
	/// </summary>
	public abstract class _TreeNodeVisitor
	{
		#region ITreeNode nodes

		/// <summary>
		/// Every default chain ends here, and the empty body means an unmodified visitor does
		/// nothing for any node. Overriding only this method gives one hook that receives every
		/// node kind, unless a more specific override handles the node and does not call base.
		/// </summary>
		public virtual void VisitNode(ITreeNode node)
		{
		}

		#endregion

		#region Declarations
		/// <summary>
		/// Accessors go to VisitVBDeclarationNode directly and skip VisitTypeMemberDeclarationNode,
		/// so an override of the type-member hook does not see them.
		/// </summary>
		public virtual void VisitAccessorDeclarationNode(IAccessorDeclarationNode accessorDeclarationParam)
		{
			VisitVBDeclarationNode(accessorDeclarationParam);
		}

		/// <summary>
		/// Class declarations forward straight to VisitNode, not to VisitTypeDeclarationNode or
		/// VisitVBDeclarationNode. The same holds for delegate, enum, interface, module and
		/// structure declarations below, so none of those six reach the declaration hooks.
		/// </summary>
		public virtual void VisitClassDeclarationNode(IClassDeclarationNode classDeclarationParam)
		{
			VisitNode(classDeclarationParam);
		}

		/// <summary>
		/// Chain: constant, then TypeMember, then VBDeclaration, then VisitNode. Overrides at any
		/// of those three levels see constants.
		/// </summary>
		public virtual void VisitConstantDeclarationNode(IConstantDeclarationNode constantDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(constantDeclarationParam);
		}

		/// <summary>
		/// Constructors share the type-member chain with constants but do not pass through
		/// VisitMethodDeclarationNode.
		/// </summary>
		public virtual void VisitConstructorDeclarationNode(IConstructorDeclarationNode constructorDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(constructorDeclarationParam);
		}

		public virtual void VisitDelegateDeclarationNode(IDelegateDeclarationNode delegateDeclarationParam)
		{
			VisitNode(delegateDeclarationParam);
		}

		public virtual void VisitEnumDeclarationNode(IEnumDeclarationNode enumDeclarationParam)
		{
			VisitNode(enumDeclarationParam);
		}

		public virtual void VisitEnumMemberDeclarationNode(IEnumMemberDeclarationNode enumMemberDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(enumMemberDeclarationParam);
		}

		public virtual void VisitEventDeclarationNode(IEventDeclarationNode eventDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(eventDeclarationParam);
		}

		public virtual void VisitEventSpecifierNode(IEventSpecifierNode eventSpecifierParam)
		{
			VisitNode(eventSpecifierParam);
		}

		/// <summary>
		/// Longest declaration chain: external function, Method, TypeMember, VBDeclaration,
		/// VisitNode, which is four forwards. An override of VisitMethodDeclarationNode sees
		/// external functions and subs as well as ordinary functions and subs.
		/// </summary>
		public virtual void VisitExternalFunctionDeclarationNode(IExternalFunctionDeclarationNode externalFunctionDeclarationParam)
		{
			VisitMethodDeclarationNode(externalFunctionDeclarationParam);
		}

		public virtual void VisitExternalSubDeclarationNode(IExternalSubDeclarationNode externalSubDeclarationParam)
		{
			VisitMethodDeclarationNode(externalSubDeclarationParam);
		}

		public virtual void VisitFunctionDeclarationNode(IFunctionDeclarationNode functionDeclarationParam)
		{
			VisitMethodDeclarationNode(functionDeclarationParam);
		}

		/// <summary>
		/// Both alias and namespace import clauses forward to VisitImportClauseNode, so one
		/// override there covers both as well as plain import clauses.
		/// </summary>
		public virtual void VisitImportAliasClauseNode(IImportAliasClauseNode importAliasClauseParam)
		{
			VisitImportClauseNode(importAliasClauseParam);
		}

		public virtual void VisitImportClauseNode(IImportClauseNode importClauseParam)
		{
			VisitNode(importClauseParam);
		}

		public virtual void VisitImportNamespaceClauseNode(IImportNamespaceClauseNode importNamespaceClauseParam)
		{
			VisitImportClauseNode(importNamespaceClauseParam);
		}

		public virtual void VisitInterfaceDeclarationNode(IInterfaceDeclarationNode interfaceDeclarationParam)
		{
			VisitNode(interfaceDeclarationParam);
		}

		public virtual void VisitLibraryClauseNode(ILibraryClauseNode libraryClauseParam)
		{
			VisitNode(libraryClauseParam);
		}

		/// <summary>
		/// Local variable declarations go straight to VisitNode, unlike
		/// VisitVariableDeclarationNode, which goes through the type-member chain.
		/// </summary>
		public virtual void VisitLocalVariableDeclarationNode(ILocalVariableDeclarationNode localVariableDeclarationParam)
		{
			VisitNode(localVariableDeclarationParam);
		}

		public virtual void VisitLoopControlVariableDeclarationNode(ILoopControlVariableDeclarationNode loopControlVariableDeclarationParam)
		{
			VisitNode(loopControlVariableDeclarationParam);
		}

		public virtual void VisitMethodDeclarationNode(IMethodDeclarationNode methodDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(methodDeclarationParam);
		}

		public virtual void VisitModuleDeclarationNode(IModuleDeclarationNode moduleDeclarationParam)
		{
			VisitNode(moduleDeclarationParam);
		}

		/// <summary>
		/// The grouping nodes for several constants or variables go to VisitNode rather than to
		/// VisitConstantDeclarationNode or VisitVariableDeclarationNode. Overriding the
		/// single-declaration methods does not catch the group node itself.
		/// </summary>
		public virtual void VisitMultipleConstantDeclarationNode(IMultipleConstantDeclarationNode multipleConstantDeclarationParam)
		{
			VisitNode(multipleConstantDeclarationParam);
		}

		public virtual void VisitMultipleVariableDeclarationNode(IMultipleVariableDeclarationNode multipleVariableDeclarationParam)
		{
			VisitNode(multipleVariableDeclarationParam);
		}

		/// <summary>
		/// Namespaces reach VisitVBDeclarationNode through VisitNamespaceMemberDeclarationNode,
		/// which type declarations also pass through.
		/// </summary>
		public virtual void VisitNamespaceDeclarationNode(INamespaceDeclarationNode namespaceDeclarationParam)
		{
			VisitNamespaceMemberDeclarationNode(namespaceDeclarationParam);
		}

		public virtual void VisitNamespaceMemberDeclarationNode(INamespaceMemberDeclarationNode namespaceMemberDeclarationParam)
		{
			VisitVBDeclarationNode(namespaceMemberDeclarationParam);
		}

		public virtual void VisitOperatorDeclarationNode(IOperatorDeclarationNode operatorDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(operatorDeclarationParam);
		}

		/// <summary>
		/// Parameters skip the type-member level and go directly to VisitVBDeclarationNode.
		/// </summary>
		public virtual void VisitParameterDeclarationNode(IParameterDeclarationNode parameterDeclarationParam)
		{
			VisitVBDeclarationNode(parameterDeclarationParam);
		}

		public virtual void VisitPropertyDeclarationNode(IPropertyDeclarationNode propertyDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(propertyDeclarationParam);
		}

		public virtual void VisitStructureDeclarationNode(IStructureDeclarationNode structureDeclarationParam)
		{
			VisitNode(structureDeclarationParam);
		}

		public virtual void VisitSubDeclarationNode(ISubDeclarationNode subDeclarationParam)
		{
			VisitMethodDeclarationNode(subDeclarationParam);
		}

		/// <summary>
		/// Variable declarations join the type-member chain, so they are seen by overrides of
		/// VisitTypeMemberDeclarationNode and VisitVBDeclarationNode.
		/// </summary>
		public virtual void VisitVariableDeclarationNode(IVariableDeclarationNode variableDeclarationParam)
		{
			VisitTypeMemberDeclarationNode(variableDeclarationParam);
		}
		#endregion

		#region Expressions
		/// <summary>
		/// Although it sits among expressions, this forwards to VisitStatementNode, as do the
		/// assignment and invocation statements in this group.
		/// </summary>
		public virtual void VisitAddHandlerStatementNode(IAddHandlerStatementNode addHandlerStatementParam)
		{
			VisitStatementNode(addHandlerStatementParam);
		}

		/// <summary>
		/// Binary operator kinds go straight to VisitNode, passing neither VisitExpressionNode nor
		/// VisitVBBinaryExpressionNode. These kinds are additive, concatenation, exponentiation,
		/// integer division, Is, IsNot, Like, logical And/Or/Xor, modulus, multiplicative,
		/// relational and shift. Overriding either of those two hooks misses them.
		/// </summary>
		public virtual void VisitAdditiveExpressionNode(IAdditiveExpressionNode additiveExpressionParam)
		{
			VisitNode(additiveExpressionParam);
		}

		/// <summary>
		/// Chain: AddressOf, Primary, Expression, VariableInitializer, VisitNode. Most primary
		/// expressions below follow the same path.
		/// </summary>
		public virtual void VisitAddressOfExpressionNode(IAddressOfExpressionNode addressOfExpressionParam)
		{
			VisitPrimaryExpressionNode(addressOfExpressionParam);
		}

		public virtual void VisitArgumentListNode(IArgumentListNode argumentListParam)
		{
			VisitNode(argumentListParam);
		}

		public virtual void VisitArgumentNode(IArgumentNode argumentParam)
		{
			VisitNode(argumentParam);
		}

		public virtual void VisitArrayBoundNode(IArrayBoundNode arrayBoundParam)
		{
			VisitNode(arrayBoundParam);
		}

		/// <summary>
		/// Five forwards: array creation, New, Primary, Expression, VariableInitializer, VisitNode.
		/// Object creation also goes through VisitNewExpressionNode, so one override there sees
		/// both kinds of creation.
		/// </summary>
		public virtual void VisitArrayCreationExpressionNode(IArrayCreationExpressionNode arrayCreationExpressionParam)
		{
			VisitNewExpressionNode(arrayCreationExpressionParam);
		}

		/// <summary>
		/// Array element initializers join at VisitVariableInitializerNode, the same hook every
		/// expression passes through.
		/// </summary>
		public virtual void VisitArrayElementInitializerNode(IArrayElementInitializerNode arrayElementInitializerParam)
		{
			VisitVariableInitializerNode(arrayElementInitializerParam);
		}

		public virtual void VisitArrayModifierNode(IArrayModifierNode arrayModifierParam)
		{
			VisitNode(arrayModifierParam);
		}

		public virtual void VisitArrayModifiersListNode(IArrayModifiersListNode arrayModifiersListParam)
		{
			VisitNode(arrayModifiersListParam);
		}

		/// <summary>
		/// Rank and size modifiers both go through VisitArrayModifierNode. The modifier list node
		/// goes straight to VisitNode and does not.
		/// </summary>
		public virtual void VisitArrayRankModifierNode(IArrayRankModifierNode arrayRankModifierParam)
		{
			VisitArrayModifierNode(arrayRankModifierParam);
		}

		public virtual void VisitArraySizeModifierNode(IArraySizeModifierNode arraySizeModifierParam)
		{
			VisitArrayModifierNode(arraySizeModifierParam);
		}

		public virtual void VisitAssignmentStatementNode(IAssignmentStatementNode assignmentStatementParam)
		{
			VisitStatementNode(assignmentStatementParam);
		}

		public virtual void VisitAttributeListNode(IAttributeListNode attributeListParam)
		{
			VisitNode(attributeListParam);
		}

		public virtual void VisitAttributeNode(IAttributeNode attributeParam)
		{
			VisitNode(attributeParam);
		}

		public virtual void VisitAttributeTargetNode(IAttributeTargetNode attributeTargetParam)
		{
			VisitNode(attributeTargetParam);
		}

		public virtual void VisitBuiltInTypeNameExpressionNode(IBuiltInTypeNameExpressionNode builtInTypeNameExpressionParam)
		{
			VisitPrimaryExpressionNode(builtInTypeNameExpressionParam);
		}

		public virtual void VisitCastExpressionNode(ICastExpressionNode castExpressionParam)
		{
			VisitPrimaryExpressionNode(castExpressionParam);
		}

		public virtual void VisitConcatenationExpressionNode(IConcatenationExpressionNode concatenationExpressionParam)
		{
			VisitNode(concatenationExpressionParam);
		}

		public virtual void VisitDictionaryAccessExpressionNode(IDictionaryAccessExpressionNode dictionaryAccessExpressionParam)
		{
			VisitPrimaryExpressionNode(dictionaryAccessExpressionParam);
		}

		public virtual void VisitExponentiationExpressionNode(IExponentiationExpressionNode exponentiationExpressionParam)
		{
			VisitNode(exponentiationExpressionParam);
		}

		/// <summary>
		/// Expressions continue to VisitVariableInitializerNode, so an override there receives
		/// every expression that reaches this method.
		/// </summary>
		public virtual void VisitExpressionNode(IExpressionNode expressionParam)
		{
			VisitVariableInitializerNode(expressionParam);
		}

		public virtual void VisitGetTypeExpressionNode(IGetTypeExpressionNode getTypeExpressionParam)
		{
			VisitPrimaryExpressionNode(getTypeExpressionParam);
		}

		public virtual void VisitIndexExpressionNode(IIndexExpressionNode indexExpressionParam)
		{
			VisitPrimaryExpressionNode(indexExpressionParam);
		}

		public virtual void VisitInstanceExpressionNode(IInstanceExpressionNode instanceExpressionParam)
		{
			VisitPrimaryExpressionNode(instanceExpressionParam);
		}

		public virtual void VisitIntegerDivisionExpressionNode(IIntegerDivisionExpressionNode integerDivisionExpressionParam)
		{
			VisitNode(integerDivisionExpressionParam);
		}

		public virtual void VisitInvocationStatementNode(IInvocationStatementNode invocationStatementParam)
		{
			VisitStatementNode(invocationStatementParam);
		}

		public virtual void VisitIsExpressionNode(IIsExpressionNode isExpressionParam)
		{
			VisitNode(isExpressionParam);
		}

		public virtual void VisitIsNotExpressionNode(IIsNotExpressionNode isNotExpressionParam)
		{
			VisitNode(isNotExpressionParam);
		}

		public virtual void VisitLikeExpressionNode(ILikeExpressionNode likeExpressionParam)
		{
			VisitNode(likeExpressionParam);
		}

		public virtual void VisitLogicalAndExpressionNode(ILogicalAndExpressionNode logicalAndExpressionParam)
		{
			VisitNode(logicalAndExpressionParam);
		}

		/// <summary>
		/// Logical Not skips the primary level and goes to VisitExpressionNode, as do TypeOf...Is
		/// and unary negation.
		/// </summary>
		public virtual void VisitLogicalNotExpressionNode(ILogicalNotExpressionNode logicalNotExpressionParam)
		{
			VisitExpressionNode(logicalNotExpressionParam);
		}

		public virtual void VisitLogicalOrExpressionNode(ILogicalOrExpressionNode logicalOrExpressionParam)
		{
			VisitNode(logicalOrExpressionParam);
		}

		public virtual void VisitLogicalXorExpressionNode(ILogicalXorExpressionNode logicalXorExpressionParam)
		{
			VisitNode(logicalXorExpressionParam);
		}

		public virtual void VisitLiteralExpressionNode(ILiteralExpressionNode literalExpressionParam)
		{
			VisitPrimaryExpressionNode(literalExpressionParam);
		}

		public virtual void VisitModulusExpressionNode(IModulusExpressionNode modulusExpressionParam)
		{
			VisitNode(modulusExpressionParam);
		}

		public virtual void VisitMultiplicativeExpressionNode(IMultiplicativeExpressionNode multiplicativeExpressionParam)
		{
			VisitNode(multiplicativeExpressionParam);
		}

		/// <summary>
		/// Named, positional and empty arguments all forward to VisitArgumentNode, so one override
		/// handles each argument form.
		/// </summary>
		public virtual void VisitNamedArgumentNode(INamedArgumentNode namedArgumentParam)
		{
			VisitArgumentNode(namedArgumentParam);
		}

		public virtual void VisitNamespacePrefixExpressionNode(INamespacePrefixExpressionNode namespacePrefixExpressionParam)
		{
			VisitPrimaryExpressionNode(namespacePrefixExpressionParam);
		}

		public virtual void VisitNewExpressionNode(INewExpressionNode newExpressionParam)
		{
			VisitPrimaryExpressionNode(newExpressionParam);
		}

		public virtual void VisitObjectCreationExpressionNode(IObjectCreationExpressionNode objectCreationExpressionParam)
		{
			VisitNewExpressionNode(objectCreationExpressionParam);
		}

		public virtual void VisitOwnerQualificationNode(IOwnerQualificationNode ownerQualificationParam)
		{
			VisitNode(ownerQualificationParam);
		}

		public virtual void VisitParenthesizedExpressionNode(IParenthesizedExpressionNode parenthesizedExpressionParam)
		{
			VisitPrimaryExpressionNode(parenthesizedExpressionParam);
		}

		public virtual void VisitPositionalArgumentNode(IPositionalArgumentNode positionalArgumentParam)
		{
			VisitArgumentNode(positionalArgumentParam);
		}

		/// <summary>
		/// Hub for primary expressions, including AddressOf, casts, literals, references, New and
		/// parenthesized expressions. Overriding it without calling base stops them before
		/// VisitExpressionNode and VisitVariableInitializerNode.
		/// </summary>
		public virtual void VisitPrimaryExpressionNode(IPrimaryExpressionNode primaryExpressionParam)
		{
			VisitExpressionNode(primaryExpressionParam);
		}

		public virtual void VisitReferenceExpressionNode(IReferenceExpressionNode referenceExpressionParam)
		{
			VisitPrimaryExpressionNode(referenceExpressionParam);
		}

		public virtual void VisitReferenceNameNode(IReferenceNameNode referenceNameParam)
		{
			VisitNode(referenceNameParam);
		}

		public virtual void VisitRelationalExpressionNode(IRelationalExpressionNode relationalExpressionParam)
		{
			VisitNode(relationalExpressionParam);
		}

		public virtual void VisitShiftExpressionNode(IShiftExpressionNode shiftExpressionParam)
		{
			VisitNode(shiftExpressionParam);
		}

		public virtual void VisitTypeOfIsExpressionNode(ITypeOfIsExpressionNode typeOfIsExpressionParam)
		{
			VisitExpressionNode(typeOfIsExpressionParam);
		}

		public virtual void VisitUnaryNegationExpressionNode(IUnaryNegationExpressionNode unaryNegationExpressionParam)
		{
			VisitExpressionNode(unaryNegationExpressionParam);
		}

		/// <summary>
		/// No default in this class forwards here, so it runs only when called directly or from
		/// subclass code. The binary operator methods above do not pass through it.
		/// </summary>
		public virtual void VisitVBBinaryExpressionNode(IVBBinaryExpressionNode vBBinaryExpressionParam)
		{
			VisitNode(vBBinaryExpressionParam);
		}

		#endregion

		#region Statements
		public virtual void VisitAliasClauseNode(IAliasClauseNode aliasClauseParam)
		{
			VisitNode(aliasClauseParam);
		}

		/// <summary>
		/// Blocks go to VisitNode and are not treated as statements by the default chain.
		/// </summary>
		public virtual void VisitBlockNode(IBlockNode blockParam)
		{
			VisitNode(blockParam);
		}

		public virtual void VisitCaseClauseNode(ICaseClauseNode caseClauseParam)
		{
			VisitNode(caseClauseParam);
		}

		/// <summary>
		/// Case, catch, else, finally and similar clause statements forward to VisitStatementNode,
		/// so they count as statements for an override there.
		/// </summary>
		public virtual void VisitCaseStatementNode(ICaseStatementNode caseStatementParam)
		{
			VisitStatementNode(caseStatementParam);
		}

		public virtual void VisitCatchStatementNode(ICatchStatementNode catchStatementParam)
		{
			VisitStatementNode(catchStatementParam);
		}

		public virtual void VisitCatchVariableDeclarationNode(ICatchVariableDeclarationNode catchVariableDeclarationParam)
		{
			VisitNode(catchVariableDeclarationParam);
		}

		public virtual void VisitCharsetModifierNode(ICharsetModifierNode charsetModifierParam)
		{
			VisitNode(charsetModifierParam);
		}

		public virtual void VisitContinueStatementNode(IContinueStatementNode continueStatementParam)
		{
			VisitStatementNode(continueStatementParam);
		}

		/// <summary>
		/// Do loops go straight to VisitNode. For Each, For and While do the same, so an override
		/// of VisitStatementNode does not see those four kinds, although it does see the Loop
		/// statement.
		/// </summary>
		public virtual void VisitDoLoopStatementNode(IDoLoopStatementNode doLoopStatementParam)
		{
			VisitNode(doLoopStatementParam);
		}

		public virtual void VisitElseIfStatementNode(IElseIfStatementNode elseIfStatementParam)
		{
			VisitStatementNode(elseIfStatementParam);
		}

		public virtual void VisitElseStatementNode(IElseStatementNode elseStatementParam)
		{
			VisitStatementNode(elseStatementParam);
		}

		public virtual void VisitEmptyArgumentNode(IEmptyArgumentNode emptyArgumentParam)
		{
			VisitArgumentNode(emptyArgumentParam);
		}

		public virtual void VisitEndStatementNode(IEndStatementNode endStatementParam)
		{
			VisitStatementNode(endStatementParam);
		}

		public virtual void VisitEraseStatementNode(IEraseStatementNode eraseStatementParam)
		{
			VisitStatementNode(eraseStatementParam);
		}

		public virtual void VisitErrorStatementNode(IErrorStatementNode errorStatementParam)
		{
			VisitStatementNode(errorStatementParam);
		}

		public virtual void VisitExitStatementNode(IExitStatementNode exitStatementParam)
		{
			VisitStatementNode(exitStatementParam);
		}

		public virtual void VisitFinallyStatementNode(IFinallyStatementNode finallyStatementParam)
		{
			VisitStatementNode(finallyStatementParam);
		}

		public virtual void VisitForEachStatementNode(IForEachStatementNode forEachStatementParam)
		{
			VisitNode(forEachStatementParam);
		}

		public virtual void VisitForStatementNode(IForStatementNode forStatementParam)
		{
			VisitNode(forStatementParam);
		}

		public virtual void VisitGotoStatementNode(IGotoStatementNode gotoStatementParam)
		{
			VisitStatementNode(gotoStatementParam);
		}

		/// <summary>
		/// Handles and Implements clauses meet at VisitHandlesOrImplementsClauseNode before
		/// reaching VisitNode.
		/// </summary>
		public virtual void VisitHandlesClauseNode(IHandlesClauseNode handlesClauseParam)
		{
			VisitHandlesOrImplementsClauseNode(handlesClauseParam);
		}

		public virtual void VisitHandlesOrImplementsClauseNode(IHandlesOrImplementsClauseNode handlesOrImplementsClauseParam)
		{
			VisitNode(handlesOrImplementsClauseParam);
		}

		public virtual void VisitIfStatementNode(IIfStatementNode ifStatementParam)
		{
			VisitStatementNode(ifStatementParam);
		}

		public virtual void VisitImplementsClauseNode(IImplementsClauseNode implementsClauseParam)
		{
			VisitHandlesOrImplementsClauseNode(implementsClauseParam);
		}

		public virtual void VisitImportDirectiveNode(IImportDirectiveNode importDirectiveParam)
		{
			VisitNode(importDirectiveParam);
		}

		public virtual void VisitImportDirectivesSectionNode(IImportDirectivesSectionNode importDirectivesSectionParam)
		{
			VisitNode(importDirectivesSectionParam);
		}

		public virtual void VisitLabelDeclarationNode(ILabelDeclarationNode labelDeclarationParam)
		{
			VisitNode(labelDeclarationParam);
		}

		public virtual void VisitLabelNameNode(ILabelNameNode labelNameParam)
		{
			VisitNode(labelNameParam);
		}

		public virtual void VisitLabelStatementNode(ILabelStatementNode labelStatementParam)
		{
			VisitStatementNode(labelStatementParam);
		}

		public virtual void VisitLoopStatementNode(ILoopStatementNode loopStatementParam)
		{
			VisitStatementNode(loopStatementParam);
		}

		public virtual void VisitNextClauseNode(INextClauseNode nextClauseParam)
		{
			VisitNode(nextClauseParam);
		}

		public virtual void VisitOnErrorStatementNode(IOnErrorStatementNode onErrorStatementParam)
		{
			VisitStatementNode(onErrorStatementParam);
		}

		public virtual void VisitOptionStatementNode(IOptionStatementNode optionStatementParam)
		{
			VisitNode(optionStatementParam);
		}

		public virtual void VisitOptionStatementsSectionNode(IOptionStatementsSectionNode optionStatementsSectionParam)
		{
			VisitNode(optionStatementsSectionParam);
		}

		public virtual void VisitRaiseEventStatementNode(IRaiseEventStatementNode raiseEventStatementParam)
		{
			VisitStatementNode(raiseEventStatementParam);
		}

		public virtual void VisitRedimClauseNode(IRedimClauseNode redimClauseParam)
		{
			VisitNode(redimClauseParam);
		}

		public virtual void VisitRedimStatementNode(IRedimStatementNode redimStatementParam)
		{
			VisitStatementNode(redimStatementParam);
		}

		public virtual void VisitRemoveHandlerStatementNode(IRemoveHandlerStatementNode removeHandlerStatementParam)
		{
			VisitStatementNode(removeHandlerStatementParam);
		}

		public virtual void VisitResumeStatementNode(IResumeStatementNode resumeStatementParam)
		{
			VisitStatementNode(resumeStatementParam);
		}

		public virtual void VisitReturnStatementNode(IReturnStatementNode returnStatementParam)
		{
			VisitStatementNode(returnStatementParam);
		}

		public virtual void VisitSelectStatementNode(ISelectStatementNode selectStatementParam)
		{
			VisitStatementNode(selectStatementParam);
		}

		/// <summary>
		/// Hub for statements, feeding VisitNode. Statement kinds whose defaults go to VisitNode
		/// directly bypass it.
		/// </summary>
		public virtual void VisitStatementNode(IStatementNode statementParam)
		{
			VisitNode(statementParam);
		}

		public virtual void VisitStopStatementNode(IStopStatementNode stopStatementParam)
		{
			VisitStatementNode(stopStatementParam);
		}

		public virtual void VisitSyncLockStatementNode(ISyncLockStatementNode syncLockStatementParam)
		{
			VisitStatementNode(syncLockStatementParam);
		}

		public virtual void VisitThrowStatementNode(IThrowStatementNode throwStatementParam)
		{
			VisitStatementNode(throwStatementParam);
		}

		public virtual void VisitTryStatementNode(ITryStatementNode tryStatementParam)
		{
			VisitStatementNode(tryStatementParam);
		}

		public virtual void VisitUsingStatementNode(IUsingStatementNode usingStatementParam)
		{
			VisitStatementNode(usingStatementParam);
		}

		public virtual void VisitUsingVariableDeclarationNode(IUsingVariableDeclarationNode usingVariableDeclarationParam)
		{
			VisitNode(usingVariableDeclarationParam);
		}

		public virtual void VisitWhileStatementNode(IWhileStatementNode whileStatementParam)
		{
			VisitNode(whileStatementParam);
		}

		public virtual void VisitWhileUntilConditionNode(IWhileUntilConditionNode whileUntilConditionParam)
		{
			VisitNode(whileUntilConditionParam);
		}

		public virtual void VisitWithStatementNode(IWithStatementNode withStatementParam)
		{
			VisitStatementNode(withStatementParam);
		}

		#endregion

		#region Preprocessor
		/// <summary>
		/// Hub for directives. All nine directive kinds below forward here: const, if, else-if,
		/// else, end-if, region, end-region, external-source and end-external-source.
		/// </summary>
		public virtual void VisitPreprocessorDirectiveNode(IPreprocessorDirectiveNode preprocessorDirectiveParam)
		{
			VisitNode(preprocessorDirectiveParam);
		}

		public virtual void VisitConstPreprocessorDirectiveNode(IConstPreprocessorDirectiveNode constPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(constPreprocessorDirectiveParam);
		}

		public virtual void VisitElseIfPreprocessorDirectiveNode(IElseIfPreprocessorDirectiveNode elseIfPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(elseIfPreprocessorDirectiveParam);
		}

		public virtual void VisitElsePreprocessorDirectiveNode(IElsePreprocessorDirectiveNode elsePreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(elsePreprocessorDirectiveParam);
		}

		public virtual void VisitEndExternalSourcePreprocessorDirectiveNode(IEndExternalSourcePreprocessorDirectiveNode endExternalSourcePreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(endExternalSourcePreprocessorDirectiveParam);
		}

		public virtual void VisitEndIfPreprocessorDirectiveNode(IEndIfPreprocessorDirectiveNode endIfPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(endIfPreprocessorDirectiveParam);
		}

		public virtual void VisitEndRegionPreprocessorDirectiveNode(IEndRegionPreprocessorDirectiveNode endRegionPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(endRegionPreprocessorDirectiveParam);
		}

		public virtual void VisitExternalSourcePreprocessorDirectiveNode(IExternalSourcePreprocessorDirectiveNode externalSourcePreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(externalSourcePreprocessorDirectiveParam);
		}

		public virtual void VisitIfPreprocessorDirectiveNode(IIfPreprocessorDirectiveNode ifPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(ifPreprocessorDirectiveParam);
		}

		public virtual void VisitRegionPreprocessorDirectiveNode(IRegionPreprocessorDirectiveNode regionPreprocessorDirectiveParam)
		{
			VisitPreprocessorDirectiveNode(regionPreprocessorDirectiveParam);
		}

		#endregion

		#region Types
		/// <summary>
		/// Class base, interface base and type implements clauses each go straight to VisitNode.
		/// </summary>
		public virtual void VisitClassBaseClauseNode(IClassBaseClauseNode classBaseClauseParam)
		{
			VisitNode(classBaseClauseParam);
		}

		public virtual void VisitDeclaredTypeUsageNode(IDeclaredTypeUsageNode declaredTypeUsageParam)
		{
			VisitNode(declaredTypeUsageParam);
		}

		public virtual void VisitInterfaceBaseClauseNode(IInterfaceBaseClauseNode interfaceBaseClauseParam)
		{
			VisitNode(interfaceBaseClauseParam);
		}

		/// <summary>
		/// There are two separate type-usage branches. Predefined and user declared type usages
		/// meet at VisitDeclaredTypeUsageNode, while predefined and user type usages meet at
		/// VisitTypeUsageNode. The branches first share a method at VisitNode.
		/// </summary>
		public virtual void VisitPredefinedDeclaredTypeUsageNode(IPredefinedDeclaredTypeUsageNode predefinedDeclaredTypeUsageParam)
		{
			VisitDeclaredTypeUsageNode(predefinedDeclaredTypeUsageParam);
		}

		public virtual void VisitPredefinedTypeUsageNode(IPredefinedTypeUsageNode predefinedTypeUsageParam)
		{
			VisitTypeUsageNode(predefinedTypeUsageParam);
		}

		public virtual void VisitTypeArgumentListNode(ITypeArgumentListNode typeArgumentListParam)
		{
			VisitNode(typeArgumentListParam);
		}

		/// <summary>
		/// Chain: TypeDeclaration, NamespaceMember, VBDeclaration, VisitNode.
		/// VisitTypeMemberOwnerDeclarationNode also enters here, but the concrete class, structure,
		/// interface, module, enum and delegate methods do not.
		/// </summary>
		public virtual void VisitTypeDeclarationNode(ITypeDeclarationNode typeDeclarationParam)
		{
			VisitNamespaceMemberDeclarationNode(typeDeclarationParam);
		}

		public virtual void VisitTypeImplementsClauseNode(ITypeImplementsClauseNode typeImplementsClauseParam)
		{
			VisitNode(typeImplementsClauseParam);
		}

		/// <summary>
		/// Receives constants, constructors, enum members, events, methods (including subs,
		/// functions and external ones), operators, properties and variables, then passes them to
		/// VisitVBDeclarationNode.
		/// </summary>
		public virtual void VisitTypeMemberDeclarationNode(ITypeMemberDeclarationNode typeMemberDeclarationParam)
		{
			VisitVBDeclarationNode(typeMemberDeclarationParam);
		}

		public virtual void VisitTypeMemberOwnerDeclarationNode(ITypeMemberOwnerDeclarationNode typeMemberOwnerDeclarationParam)
		{
			VisitTypeDeclarationNode(typeMemberOwnerDeclarationParam);
		}

		public virtual void VisitTypeParameterConstraintListNode(ITypeParameterConstraintListNode typeParameterConstraintListParam)
		{
			VisitNode(typeParameterConstraintListParam);
		}

		public virtual void VisitTypeParameterConstraintNode(ITypeParameterConstraintNode typeParameterConstraintParam)
		{
			VisitNode(typeParameterConstraintParam);
		}

		/// <summary>
		/// Type parameters go directly to VisitVBDeclarationNode, beside regular parameters and
		/// accessors.
		/// </summary>
		public virtual void VisitTypeParameterDeclarationNode(ITypeParameterDeclarationNode typeParameterDeclarationParam)
		{
			VisitVBDeclarationNode(typeParameterDeclarationParam);
		}

		public virtual void VisitTypeParameterListNode(ITypeParameterListNode typeParameterListParam)
		{
			VisitNode(typeParameterListParam);
		}

		public virtual void VisitTypeUsageNode(ITypeUsageNode typeUsageParam)
		{
			VisitNode(typeUsageParam);
		}

		public virtual void VisitUserDeclaredTypeUsageNode(IUserDeclaredTypeUsageNode userDeclaredTypeUsageParam)
		{
			VisitDeclaredTypeUsageNode(userDeclaredTypeUsageParam);
		}

		public virtual void VisitUserTypeUsageNode(IUserTypeUsageNode userTypeUsageParam)
		{
			VisitTypeUsageNode(userTypeUsageParam);
		}

		#endregion

		public virtual void VisitModifierListNode(IModifierListNode modifierListParam)
		{
			VisitNode(modifierListParam);
		}

		/// <summary>
		/// Shared end point for expressions and array element initializers before VisitNode.
		/// </summary>
		public virtual void VisitVariableInitializerNode(IVariableInitializerNode variableInitializerParam)
		{
			VisitNode(variableInitializerParam);
		}

		/// <summary>
		/// Common top of the declaration chains. Accessors, namespace members, parameters, type
		/// members and type parameters reach it, together with everything that forwards into those.
		/// It is not reached by the six concrete type-like declarations or by local, loop-control,
		/// catch or using variable declarations.
		/// </summary>
		public virtual void VisitVBDeclarationNode(IVBDeclarationNode vBDeclarationParam)
		{
			VisitNode(vBDeclarationParam);
		}

		/// <summary>
		/// The file node goes straight to VisitNode.
		/// </summary>
		public virtual void VisitVBFileNode(IVBFileNode vBFileParam)
		{
			VisitNode(vBFileParam);
		}

		public virtual void VisitVBIdentifierNode(IVBIdentifierNode vBIdentifierParam)
		{
			VisitNode(vBIdentifierParam);
		}

		public virtual void VisitLocalDeclarationListNode(ILocalDeclarationListNode localDeclarationListParam)
		{
			VisitNode(localDeclarationListParam);
		}

		/// <summary>
		/// Local declaration statements count as statements. The local declaration list and local
		/// variable declarations go to VisitNode directly.
		/// </summary>
		public virtual void VisitLocalDeclarationStatementNode(ILocalDeclarationStatementNode localDeclarationStatementParam)
		{
			VisitStatementNode(localDeclarationStatementParam);
		}

		public virtual void VisitParameterListNode(IParameterListNode parameterListParam)
		{
			VisitNode(parameterListParam);
		}

		public virtual void VisitVariableDeclarationListNode(IVariableDeclarationListNode variableDeclarationListParam)
		{
			VisitNode(variableDeclarationListParam);
		}
	}

	/// <summary>
	/// Declares no members, so a visitor deriving from it gets every default forwarding chain of
	/// _TreeNodeVisitor unchanged.
	/// </summary>
	public abstract class TreeNodeVisitor : _TreeNodeVisitor
	{
	}
}
