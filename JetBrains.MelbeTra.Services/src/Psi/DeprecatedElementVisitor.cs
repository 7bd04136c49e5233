/*
 * Maps the fine-grained visitor callbacks onto a ladder of fallbacks, with each Visit method
 * passing its node to exactly one more general Visit method. Followed through this class, every
 * chain ends at the empty VisitElement. A subclass can override one general level, such as
 * VisitExpression, VisitStatement, VisitDeclaration or VisitElement, and still receive every node
 * kind that funnels into it, while a more specific override takes over for its own kind. An
 * override that does not call base cuts the chain at that point, so the general levels below it,
 * including VisitElement, no longer run for that kind. The methods declared virtual rather than
 * override are intermediate levels introduced here, and the override methods route the base
 * visitor's entries into them.
 */
namespace JetBrains.MelbeTra.Psi {
	/// <summary>
	/// Every Visit method forwards to the method for its more general node kind, so overriding one
	/// general method also catches all the specific kinds that funnel into it.
	/// </summary>
	public abstract class DeprecatedElementVisitor : ElementVisitor {
		/// <summary>
		/// End of every forwarding chain; the empty body means a node nobody overrides is visited
		/// with no effect.
		/// </summary>
		public override void VisitElement(IElement param) {}

		//======= Visitors Methods =====

		public override void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclarationParam) {
			// Accessors are treated as function declarations, so overriding
			// VisitFunctionDeclaration also sees them.
			VisitFunctionDeclaration(accessorDeclarationParam);
		}

		public override void VisitAdditiveExpression(IAdditiveExpression additiveExpressionParam) {
			// Trace for an addition: VisitAdditiveExpression, then VisitExpression, then
			// VisitElement, so two hops reach the method AbstractErrorStage overrides.
			VisitExpression(additiveExpressionParam);
		}

		public override void VisitArgument(IArgument argumentParam) {
			// An argument goes straight to VisitElement without passing VisitExpression, so an
			// override of VisitExpression does not see the argument node.
			VisitElement(argumentParam);
		}

		/// <summary>
		/// Attributes and constructor initializers both land here before reaching VisitElement.
		/// </summary>
		public virtual void VisitArgumentsOwner(IArgumentsOwner argumentsOwnerParam) {
			// Ends the arguments-owner level in one hop, so an attribute or a constructor
			// initializer reaches VisitElement in two calls.
			VisitElement(argumentsOwnerParam);
		}

		public override void VisitArrayCreationExpression(IArrayCreationExpression arrayCreationExpressionParam) {
			// Array creation takes three hops: VisitCreationExpression, VisitExpression,
			// VisitElement.
			VisitCreationExpression(arrayCreationExpressionParam);
		}

		public override void VisitArrayInitializer(IArrayInitializer arrayInitializerParam) {
			// An array initializer is routed as a variable initializer, not as an expression, so
			// VisitExpression never sees it.
			VisitVariableInitializer(arrayInitializerParam);
		}

		public override void VisitAsExpression(IAsExpression asExpressionParam) {
			VisitExpression(asExpressionParam);
		}

		public override void VisitAssignmentExpression(IAssignmentExpression assignmentExpressionParam) {
			VisitExpression(assignmentExpressionParam);
		}

		public override void VisitAttribute(IAttribute attributeParam) {
			VisitArgumentsOwner(attributeParam);
		}

		public override void VisitAttributeSection(IAttributeSection attributeSectionParam) {
			// An attribute section, unlike the attributes inside it, skips VisitArgumentsOwner and
			// goes directly to VisitElement.
			VisitElement(attributeSectionParam);
		}

		public override void VisitBaseExpression(IBaseExpression baseExpressionParam) {
			VisitExpression(baseExpressionParam);
		}

		/// <summary>
		/// Nothing shown here forwards to this method; binary operator kinds such as additive or
		/// shift go straight to VisitExpression instead.
		/// </summary>
		public virtual void VisitBinaryExpression(IBinaryExpression binaryExpressionParam) {
			// Going directly to VisitElement, this level bypasses VisitExpression, so a binary
			// expression routed here would not reach an override of VisitExpression.
			VisitElement(binaryExpressionParam);
		}

		public override void VisitBitwiseAndExpression(IBitwiseAndExpression bitwiseAndExpressionParam) {
			VisitExpression(bitwiseAndExpressionParam);
		}

		public override void VisitBitwiseExclusiveOrExpression(IBitwiseExclusiveOrExpression bitwiseExclusiveOrExpressionParam) {
			VisitExpression(bitwiseExclusiveOrExpressionParam);
		}

		public override void VisitBitwiseInclusiveOrExpression(IBitwiseInclusiveOrExpression bitwiseInclusiveOrExpressionParam) {
			VisitExpression(bitwiseInclusiveOrExpressionParam);
		}

		public override void VisitBlock(IBlock blockParam) {
			// A block counts as a statement, so a VisitStatement override also runs for each
			// nested block and not just the statements inside it.
			VisitStatement(blockParam);
		}

		public override void VisitBreakStatement(IBreakStatement breakStatementParam) {
			VisitStatement(breakStatementParam);
		}

		public override void VisitCastExpression(ICastExpression castExpressionParam) {
			VisitExpression(castExpressionParam);
		}

		/// <summary>
		/// General and specific catch clauses both arrive here, then go on to VisitElement.
		/// </summary>
		public virtual void VisitCatchClause(ICatchClause catchClauseParam) {
			// Catch clauses are not statements here, so a VisitStatement override does not see
			// them, though it does see the enclosing try statement.
			VisitElement(catchClauseParam);
		}

		public override void VisitCatchVariableDeclaration(ICatchVariableDeclaration catchVariableDeclarationParam) {
			// The catch variable is a variable declaration: VisitVariableDeclaration, then
			// VisitDeclaration, then VisitElement.
			VisitVariableDeclaration(catchVariableDeclarationParam);
		}

		/// <summary>
		/// Checked and unchecked come in an expression form and a statement form, routed to
		/// VisitExpression and VisitStatement respectively.
		/// </summary>
		public override void VisitCheckedExpression(ICheckedExpression checkedExpressionParam) {
			VisitExpression(checkedExpressionParam);
		}

		public override void VisitCheckedStatement(ICheckedStatement checkedStatementParam) {
			VisitStatement(checkedStatementParam);
		}

		public override void VisitClassDeclaration(IClassDeclaration classDeclarationParam) {
			// A class takes the longest chain in this class, shared with struct, interface and
			// enum: VisitMemberOwnerDeclaration, VisitTypeDeclaration,
			// VisitModifiersOwnerDeclaration, VisitMetaInfoTargetDeclaration, VisitDeclaration,
			// VisitElement.
			VisitMemberOwnerDeclaration(classDeclarationParam);
		}

		public override void VisitConditionalAndExpression(IConditionalAndExpression conditionalAndExpressionParam) {
			VisitExpression(conditionalAndExpressionParam);
		}

		public override void VisitConditionalOrExpression(IConditionalOrExpression conditionalOrExpressionParam) {
			VisitExpression(conditionalOrExpressionParam);
		}

		public override void VisitConditionalTernaryExpression(IConditionalTernaryExpression conditionalTernaryExpressionParam) {
			VisitExpression(conditionalTernaryExpressionParam);
		}

		public override void VisitConstantDeclaration(IConstantDeclaration constantDeclarationParam) {
			// Constants share the variable-declaration path with fields, so they do not pass
			// VisitTypeMemberDeclaration.
			VisitVariableDeclaration(constantDeclarationParam);
		}

		public override void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclarationParam) {
			// Constructors go through the type-member level, which jumps to
			// VisitMetaInfoTargetDeclaration, so a VisitModifiersOwnerDeclaration override sees
			// classes but not constructors.
			VisitTypeMemberDeclaration(constructorDeclarationParam);
		}

		public override void VisitConstructorInitializer(IConstructorInitializer constructorInitializerParam) {
			VisitArgumentsOwner(constructorInitializerParam);
		}

		public override void VisitContinueStatement(IContinueStatement continueStatementParam) {
			VisitStatement(continueStatementParam);
		}

		public override void VisitConversionOperatorDeclaration(IConversionOperatorDeclaration conversionOperatorDeclarationParam) {
			// Trace for a conversion operator: VisitOperatorDeclaration,
			// VisitTypeMemberDeclaration, VisitMetaInfoTargetDeclaration, VisitDeclaration,
			// VisitElement.
			VisitOperatorDeclaration(conversionOperatorDeclarationParam);
		}

		/// <summary>
		/// Array and object creation both pass through here on the way to VisitExpression.
		/// </summary>
		public virtual void VisitCreationExpression(ICreationExpression creationExpressionParam) {
			VisitExpression(creationExpressionParam);
		}

		/// <summary>
		/// Function, label and variable declarations meet here; a meta-info target declaration also
		/// arrives here.
		/// </summary>
		public virtual void VisitDeclaration(IDeclaration declarationParam) {
			// Variable, function, label, type and member declarations all join here, so an
			// override sees them before VisitElement; namespace declarations are the exception.
			VisitElement(declarationParam);
		}

		public override void VisitDeclarationStatement(IDeclarationStatement declarationStatementParam) {
			// A declaration statement is routed as a statement, not as a declaration, so it never
			// reaches VisitDeclaration.
			VisitStatement(declarationStatementParam);
		}

		/// <summary>
		/// Nothing shown here forwards to this method; it passes on to the modifiers-owner chain.
		/// </summary>
		public virtual void VisitDeclarationWithParameters(IDeclarationWithParameters declarationWithParametersParam) {
			// Because it forwards to the modifiers-owner level, a declaration routed here would
			// also pass VisitMetaInfoTargetDeclaration and VisitDeclaration.
			VisitModifiersOwnerDeclaration(declarationWithParametersParam);
		}

		public override void VisitDelegateDeclaration(IDelegateDeclaration delegateDeclarationParam) {
			// A delegate skips VisitMemberOwnerDeclaration, so an override there sees classes,
			// structs, interfaces and enums but not delegates.
			VisitTypeDeclaration(delegateDeclarationParam);
		}

		public override void VisitDestructorDeclaration(IDestructorDeclaration destructorDeclarationParam) {
			VisitTypeMemberDeclaration(destructorDeclarationParam);
		}

		public override void VisitDoStatement(IDoStatement doStatementParam) {
			VisitStatement(doStatementParam);
		}

		public override void VisitElementAccessExpression(IElementAccessExpression elementAccessExpressionParam) {
			VisitExpression(elementAccessExpressionParam);
		}

		public override void VisitEmptyStatement(IEmptyStatement emptyStatementParam) {
			VisitStatement(emptyStatementParam);
		}

		public override void VisitEnumDeclaration(IEnumDeclaration enumDeclarationParam) {
			VisitMemberOwnerDeclaration(enumDeclarationParam);
		}

		public override void VisitEnumMemberDeclaration(IEnumMemberDeclaration enumMemberDeclarationParam) {
			VisitTypeMemberDeclaration(enumMemberDeclarationParam);
		}

		public override void VisitEqualityExpression(IEqualityExpression equalityExpressionParam) {
			VisitExpression(equalityExpressionParam);
		}

		public override void VisitEventDeclaration(IEventDeclaration eventDeclarationParam) {
			// Events take the variable path, like fields and properties, so a
			// VisitTypeMemberDeclaration override does not see them.
			VisitVariableDeclaration(eventDeclarationParam);
		}

		public virtual void VisitExpression(IExpression expressionParam) {
			// Expression kinds, creation expressions included, end here before VisitElement;
			// argument and property assignment nodes do not pass through.
			VisitElement(expressionParam);
		}

		public override void VisitExpressionInitializer(IExpressionInitializer expressionInitializerParam) {
			VisitVariableInitializer(expressionInitializerParam);
		}

		public override void VisitExpressionStatement(IExpressionStatement expressionStatementParam) {
			VisitStatement(expressionStatementParam);
		}

		public override void VisitFieldDeclaration(IFieldDeclaration fieldDeclarationParam) {
			VisitVariableDeclaration(fieldDeclarationParam);
		}

		/// <summary>
		/// A file and a namespace declaration share the type-and-namespace holder path.
		/// </summary>
		public override void VisitFile(IFile fileParam) {
			// A file reaches VisitElement in two calls and never passes VisitDeclaration.
			VisitTypeAndNamespaceHolder(fileParam);
		}

		public override void VisitForStatement(IForStatement forStatementParam) {
			VisitStatement(forStatementParam);
		}

		public override void VisitForeachStatement(IForeachStatement foreachStatementParam) {
			VisitStatement(foreachStatementParam);
		}

		public override void VisitForeachVariableDeclaration(IForeachVariableDeclaration foreachVariableDeclarationParam) {
			VisitVariableDeclaration(foreachVariableDeclarationParam);
		}

		/// <summary>
		/// Only accessors are shown forwarding here; method declarations take the type-member path
		/// instead.
		/// </summary>
		public virtual void VisitFunctionDeclaration(IFunctionDeclaration functionDeclarationParam) {
			// An accessor therefore runs VisitAccessorDeclaration, VisitFunctionDeclaration,
			// VisitDeclaration and VisitElement in turn.
			VisitDeclaration(functionDeclarationParam);
		}

		public override void VisitGeneralCatchClause(IGeneralCatchClause generalCatchClauseParam) {
			VisitCatchClause(generalCatchClauseParam);
		}

		public override void VisitGotoCaseStatement(IGotoCaseStatement gotoCaseStatementParam) {
			VisitStatement(gotoCaseStatementParam);
		}

		public override void VisitGotoStatement(IGotoStatement gotoStatementParam) {
			VisitStatement(gotoStatementParam);
		}

		public override void VisitIfStatement(IIfStatement ifStatementParam) {
			VisitStatement(ifStatementParam);
		}

		public override void VisitIndexerDeclaration(IIndexerDeclaration indexerDeclarationParam) {
			VisitTypeMemberDeclaration(indexerDeclarationParam);
		}

		public override void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam) {
			VisitMemberOwnerDeclaration(interfaceDeclarationParam);
		}

		public override void VisitInvocationExpression(IInvocationExpression invocationExpressionParam) {
			VisitExpression(invocationExpressionParam);
		}

		public override void VisitIsExpression(IIsExpression isExpressionParam) {
			VisitExpression(isExpressionParam);
		}

		public override void VisitLabelDeclaration(ILabelDeclaration labelDeclarationParam) {
			// A label declaration goes directly to VisitDeclaration, while the label statement
			// takes VisitStatement and the label reference takes VisitElement.
			VisitDeclaration(labelDeclarationParam);
		}

		public override void VisitLabelReferenceElement(ILabelReferenceElement labelReferenceElementParam) {
			VisitElement(labelReferenceElementParam);
		}

		public override void VisitLabelStatement(ILabelStatement labeledStatementParam) {
			VisitStatement(labeledStatementParam);
		}

		public override void VisitLiteralExpression(ILiteralExpression literalExpressionParam) {
			VisitExpression(literalExpressionParam);
		}

		public override void VisitLocalConstantDeclaration(ILocalConstantDeclaration localConstantDeclarationParam) {
			VisitVariableDeclaration(localConstantDeclarationParam);
		}

		public override void VisitLocalVariableDeclaration(ILocalVariableDeclaration localVariableDeclarationParam) {
			VisitVariableDeclaration(localVariableDeclarationParam);
		}

		public override void VisitLockStatement(ILockStatement lockStatementParam) {
			VisitStatement(lockStatementParam);
		}

		/// <summary>
		/// Class, struct, interface and enum declarations all reach this method, then go on to
		/// VisitTypeDeclaration.
		/// </summary>
		public virtual void VisitMemberOwnerDeclaration(IMemberOwnerDeclaration memberOwnerDeclarationParam) {
			VisitTypeDeclaration(memberOwnerDeclarationParam);
		}

		/// <summary>
		/// Type and type-member declarations both end up here and then reach VisitDeclaration.
		/// </summary>
		public virtual void VisitMetaInfoTargetDeclaration(IMetaInfoTargetDeclaration metaInfoTargetDeclarationParam) {
			// Type declarations and type members meet at this level, so it is the most specific
			// method that sees both a class and its methods.
			VisitDeclaration(metaInfoTargetDeclarationParam);
		}

		public override void VisitMethodDeclaration(IMethodDeclaration methodDeclarationParam) {
			// Trace for a method: VisitTypeMemberDeclaration, VisitMetaInfoTargetDeclaration,
			// VisitDeclaration, VisitElement, four calls after VisitMethodDeclaration.
			VisitTypeMemberDeclaration(methodDeclarationParam);
		}

		/// <summary>
		/// Both type declarations and parameterised declarations flow through here.
		/// </summary>
		public virtual void VisitModifiersOwnerDeclaration(IModifiersOwnerDeclaration modifiersOwnerDeclarationParam) {
			// Forwarding to the meta-info level, where the type-member path rejoins, sends type
			// declarations on along the same route as members.
			VisitMetaInfoTargetDeclaration(modifiersOwnerDeclarationParam);
		}

		public override void VisitMultiplicativeExpression(IMultiplicativeExpression multiplicativeExpressionParam) {
			VisitExpression(multiplicativeExpressionParam);
		}

		public override void VisitNamespaceDeclaration(INamespaceDeclaration namespaceDeclarationParam) {
			// Namespace declarations take the holder path and so never reach VisitDeclaration,
			// unlike the other declaration kinds routed in this class.
			VisitTypeAndNamespaceHolder(namespaceDeclarationParam);
		}

		public override void VisitObjectCreationExpression(IObjectCreationExpression objectCreationExpressionParam) {
			// Trace for object creation: VisitCreationExpression, VisitExpression, VisitElement.
			VisitCreationExpression(objectCreationExpressionParam);
		}

		/// <summary>
		/// Conversion and sign operators join the type-member path here.
		/// </summary>
		public virtual void VisitOperatorDeclaration(IOperatorDeclaration operatorDeclarationParam) {
			VisitTypeMemberDeclaration(operatorDeclarationParam);
		}

		public override void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam) {
			// Parameters are variable declarations here, so a VisitVariableDeclaration override
			// runs for each parameter as well as for fields and locals.
			VisitVariableDeclaration(parameterDeclarationParam);
		}

		public override void VisitParenthesizedExpression(IParenthesizedExpression parenthesizedExpressionParam) {
			VisitExpression(parenthesizedExpressionParam);
		}

		public override void VisitPostfixOperatorExpression(IPostfixOperatorExpression postfixOperatorExpressionParam) {
			VisitExpression(postfixOperatorExpressionParam);
		}

		/// <summary>
		/// Property assignments skip the expression chain and go straight to VisitElement.
		/// </summary>
		public override void VisitPropertyAssignment(IPropertyAssignment propertyAssignmentParam) {
			VisitElement(propertyAssignmentParam);
		}

		public override void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclarationParam) {
			// Properties take the variable path while indexers take the type-member path, so the
			// two are split between VisitVariableDeclaration and VisitTypeMemberDeclaration.
			VisitVariableDeclaration(propertyDeclarationParam);
		}

		public override void VisitReferenceExpression(IReferenceExpression referenceExpressionParam) {
			VisitExpression(referenceExpressionParam);
		}

		public override void VisitReferenceName(IReferenceName referenceNameParam) {
			// Reference names go straight to VisitElement, while reference expressions pass
			// VisitExpression first.
			VisitElement(referenceNameParam);
		}

		public override void VisitRelationalExpression(IRelationalExpression relationalExpressionParam) {
			VisitExpression(relationalExpressionParam);
		}

		public override void VisitReturnStatement(IReturnStatement returnStatementParam) {
			VisitStatement(returnStatementParam);
		}

		public override void VisitShiftExpression(IShiftExpression shiftExpressionParam) {
			VisitExpression(shiftExpressionParam);
		}

		public override void VisitSignOperatorDeclaration(ISignOperatorDeclaration signOperatorDeclarationParam) {
			VisitOperatorDeclaration(signOperatorDeclarationParam);
		}

		public override void VisitSpecificCatchClause(ISpecificCatchClause specificCatchClauseParam) {
			VisitCatchClause(specificCatchClauseParam);
		}

		/// <summary>
		/// Every statement kind ends here, including blocks, labels and the unsafe and fixed
		/// statements.
		/// </summary>
		public virtual void VisitStatement(IStatement statementParam) {
			// Switch labels and catch clauses reach VisitElement without passing this method.
			VisitElement(statementParam);
		}

		public override void VisitStructDeclaration(IStructDeclaration structDeclarationParam) {
			VisitMemberOwnerDeclaration(structDeclarationParam);
		}

		/// <summary>
		/// Switch labels are not treated as statements here, despite the interface name.
		/// </summary>
		public override void VisitSwitchLabelStatement(ISwitchLabelStatement switchLabelParam) {
			VisitElement(switchLabelParam);
		}

		public override void VisitSwitchStatement(ISwitchStatement switchStatementParam) {
			VisitStatement(switchStatementParam);
		}

		public override void VisitThisExpression(IThisExpression thisExpressionParam) {
			VisitExpression(thisExpressionParam);
		}

		public override void VisitThrowStatement(IThrowStatement throwStatementParam) {
			VisitStatement(throwStatementParam);
		}

		public override void VisitTryStatement(ITryStatement tryStatementParam) {
			VisitStatement(tryStatementParam);
		}

		/// <summary>
		/// Holders of types and namespaces go straight to VisitElement, bypassing the declaration
		/// chain.
		/// </summary>
		public virtual void VisitTypeAndNamespaceHolder(ITypeAndNamespaceHolder typeAndNamespaceHolderParam) {
			VisitElement(typeAndNamespaceHolderParam);
		}

		/// <summary>
		/// Delegate declarations are handled as type declarations, so they share handling with
		/// classes.
		/// </summary>
		public virtual void VisitTypeDeclaration(ITypeDeclaration typeDeclarationParam) {
			// From here a type declaration continues through VisitModifiersOwnerDeclaration and
			// VisitMetaInfoTargetDeclaration to VisitDeclaration.
			VisitModifiersOwnerDeclaration(typeDeclarationParam);
		}

		/// <summary>
		/// Constructors, destructors, methods, indexers, enum members and operators all reach here.
		/// </summary>
		public virtual void VisitTypeMemberDeclaration(ITypeMemberDeclaration typeMemberDeclarationParam) {
			// Joins the type-declaration path at the meta-info level, bypassing
			// VisitModifiersOwnerDeclaration.
			VisitMetaInfoTargetDeclaration(typeMemberDeclarationParam);
		}

		public override void VisitTypeofExpression(ITypeofExpression typeofExpressionParam) {
			VisitExpression(typeofExpressionParam);
		}

		public override void VisitUnaryOperatorExpression(IUnaryOperatorExpression unaryOperatorExpressionParam) {
			VisitExpression(unaryOperatorExpressionParam);
		}

		public override void VisitUncheckedExpression(IUncheckedExpression uncheckedExpressionParam) {
			VisitExpression(uncheckedExpressionParam);
		}

		public override void VisitUncheckedStatement(IUncheckedStatement uncheckedStatementParam) {
			VisitStatement(uncheckedStatementParam);
		}

		/// <summary>
		/// Address-of, pointer access, indirection and sizeof in unsafe code are routed as ordinary
		/// expressions, with no separate unsafe level to override.
		/// </summary>
		public override void VisitUnsafeCodeAddressOfExpression(IUnsafeCodeAddressOfExpression unsafeCodeAddressOfExpressionParam) {
			VisitExpression(unsafeCodeAddressOfExpressionParam);
		}

		public override void VisitUnsafeCodeFixedPointerDeclaration(IUnsafeCodeFixedPointerDeclaration unsafeCodeFixedPointerDeclarationParam) {
			// The fixed pointer declaration takes the variable path and its initializer the
			// initializer path, so different general methods see the two parts.
			VisitVariableDeclaration(unsafeCodeFixedPointerDeclarationParam);
		}

		public override void VisitUnsafeCodeFixedPointerInitializer(IUnsafeCodeFixedPointerInitializer unsafeCodeFixedPointerInitializerParam) {
			VisitVariableInitializer(unsafeCodeFixedPointerInitializerParam);
		}

		public override void VisitUnsafeCodeFixedStatement(IUnsafeCodeFixedStatement unsafeCodeFixedStatementParam) {
			VisitStatement(unsafeCodeFixedStatementParam);
		}

		public override void VisitUnsafeCodePointerAccessExpression(IUnsafeCodePointerAccessExpression unsafeCodePointerAccessExpressionParam) {
			VisitExpression(unsafeCodePointerAccessExpressionParam);
		}

		public override void VisitUnsafeCodePointerIndirectionExpression(IUnsafeCodePointerIndirectionExpression unsafeCodePointerIndirectionExpressionParam) {
			VisitExpression(unsafeCodePointerIndirectionExpressionParam);
		}

		public override void VisitUnsafeCodeSizeOfExpression(IUnsafeCodeSizeOfExpression unsafeCodeSizeOfExpressionParam) {
			VisitExpression(unsafeCodeSizeOfExpressionParam);
		}

		public override void VisitUnsafeCodeStackAllocInitializer(IUnsafeCodeStackAllocInitializer unsafeCodeStackAllocInitializerParam) {
			// A stackalloc initializer is a variable initializer, not an expression, so
			// VisitExpression does not see it.
			VisitVariableInitializer(unsafeCodeStackAllocInitializerParam);
		}

		public override void VisitUnsafeCodeUnsafeStatement(IUnsafeCodeUnsafeStatement unsafeCodeUnsafeStatementParam) {
			VisitStatement(unsafeCodeUnsafeStatementParam);
		}

		public override void VisitUsingAliasDirective(IUsingAliasDirective usingAliasDirectiveParam) {
			// Both using-directive kinds converge on VisitUsingDirective, a level introduced in
			// this class, and then reach VisitElement.
			VisitUsingDirective(usingAliasDirectiveParam);
		}

		public virtual void VisitUsingDirective(IUsingDirective usingDirectiveParam) {
			VisitElement(usingDirectiveParam);
		}

		public override void VisitUsingNamespaceDirective(IUsingNamespaceDirective usingNamespaceDirectiveParam) {
			VisitUsingDirective(usingNamespaceDirectiveParam);
		}

		public override void VisitUsingStatement(IUsingStatement usingStatementParam) {
			// A using statement is routed as a statement, unlike the using directives, which take
			// their own path.
			VisitStatement(usingStatementParam);
		}

		/// <summary>
		/// Fields, properties, events, parameters, locals, constants, catch and foreach variables
		/// and fixed pointers all reach here.
		/// </summary>
		public virtual void VisitVariableDeclaration(IVariableDeclaration variableDeclarationParam) {
			// A field thus runs VisitFieldDeclaration, VisitVariableDeclaration, VisitDeclaration
			// and VisitElement in turn.
			VisitDeclaration(variableDeclarationParam);
		}

		/// <summary>
		/// Array, expression, fixed-pointer and stackalloc initializers all reach here.
		/// </summary>
		public virtual void VisitVariableInitializer(IVariableInitializer variableInitializerParam) {
			// Initializers reach VisitElement directly and never VisitExpression, an expression
			// initializer included.
			VisitElement(variableInitializerParam);
		}

		public override void VisitWhileStatement(IWhileStatement whileStatementParam) {
			// A while loop reaches VisitElement in two calls via VisitStatement, as do the do, for
			// and foreach loops.
			VisitStatement(whileStatementParam);
		}
	}
}
