/*
 * Provides the base visitor for the C# element tree. It has one virtual method per element
 * interface, and each forwards its argument to VisitElement, so a subclass overrides only the
 * kinds it handles and lets the rest reach the catch-all. The class keeps no state, so anything a
 * walk needs to collect lives in the subclass. Files take a longer chain, from VisitCSharpFile
 * through VisitFile to VisitElement. Nothing in this class picks a specific Visit method for an
 * element; each method only passes its argument on.
 */
namespace JetBrains.MelbeTra.Psi {
  //---------------------------------------------------------------------------
  // visitor
  public abstract class ElementVisitor {
    /// <summary>
    /// Fallback for every node kind. By default every specific Visit method below forwards here, so
    /// a visitor that overrides only this method sees every element.
    /// </summary>
    public virtual void VisitElement(IElement param) { }

    /// <summary>
    /// Each Visit method below forwards to VisitElement unless it is overridden. Overriding a
    /// specific method replaces that forward, so call the base method to keep the fallback running.
    /// None of these methods visit child elements.
    /// </summary>
    public virtual void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclarationParam) {
      // The argument is passed on unchanged but typed as IElement, so an override of VisitElement
      // must test or cast it to learn which kind arrived.
      VisitElement(accessorDeclarationParam);
    }
    /// <summary>
    /// Binary operators get one method per precedence group: additive, multiplicative, shift,
    /// relational, equality, the three bitwise forms and the two conditional forms. This class has
    /// no shared binary method, so a visitor for every binary operator must override each one or
    /// test types in VisitElement.
    /// </summary>
    public virtual void VisitAdditiveExpression(IAdditiveExpression additiveExpressionParam) {
      VisitElement(additiveExpressionParam);
    }
    public virtual void VisitArgument(IArgument argumentParam) {
      VisitElement(argumentParam);
    }
    /// <summary>
    /// Array creation, array initializer, expression initializer, the stack allocation initializer
    /// and the fixed pointer initializer are all separate kinds, so handling every initializer
    /// means overriding each of them.
    /// </summary>
    public virtual void VisitArrayCreationExpression(IArrayCreationExpression arrayCreationExpressionParam) {
      VisitElement(arrayCreationExpressionParam);
    }
    public virtual void VisitArrayInitializer(IArrayInitializer arrayInitializerParam) {
      VisitElement(arrayInitializerParam);
    }
    /// <summary>
    /// The as, is and cast expressions each have their own method, so logic about type tests and
    /// conversions has to be written for all three.
    /// </summary>
    public virtual void VisitAsExpression(IAsExpression asExpressionParam) {
      VisitElement(asExpressionParam);
    }
    public virtual void VisitAssignmentExpression(IAssignmentExpression assignmentExpressionParam) {
      VisitElement(assignmentExpressionParam);
    }
    /// <summary>
    /// An attribute and the section that holds it come through different methods, so overriding
    /// only one of them catches only that level.
    /// </summary>
    public virtual void VisitAttribute(IAttribute attributeParam) {
      VisitElement(attributeParam);
    }
    public virtual void VisitAttributeSection(IAttributeSection attributeSectionParam) {
      VisitElement(attributeSectionParam);
    }
    /// <summary>
    /// Base and this expressions are separate kinds, so code that handles both must override both
    /// methods.
    /// </summary>
    public virtual void VisitBaseExpression(IBaseExpression baseExpressionParam) {
      VisitElement(baseExpressionParam);
    }
    public virtual void VisitBitwiseAndExpression(IBitwiseAndExpression bitwiseAndExpressionParam) {
      VisitElement(bitwiseAndExpressionParam);
    }
    public virtual void VisitBitwiseExclusiveOrExpression(IBitwiseExclusiveOrExpression bitwiseExclusiveOrExpressionParam) {
      VisitElement(bitwiseExclusiveOrExpressionParam);
    }
    public virtual void VisitBitwiseInclusiveOrExpression(IBitwiseInclusiveOrExpression bitwiseInclusiveOrExpressionParam) {
      VisitElement(bitwiseInclusiveOrExpressionParam);
    }
    public virtual void VisitBlock(IBlock blockParam) {
      VisitElement(blockParam);
    }
    public virtual void VisitBreakStatement(IBreakStatement breakStatementParam) {
      VisitElement(breakStatementParam);
    }
    public virtual void VisitCastExpression(ICastExpression castExpressionParam) {
      VisitElement(castExpressionParam);
    }
    /// <summary>
    /// Variables come from several declaration kinds: catch variable, foreach variable, local
    /// variable, local constant, parameter and fixed pointer. Each has its own method, so a visitor
    /// that gathers all variables has to cover every one of them.
    /// </summary>
    public virtual void VisitCatchVariableDeclaration(ICatchVariableDeclaration catchVariableDeclarationParam) {
      VisitElement(catchVariableDeclarationParam);
    }
    /// <summary>
    /// Checked and unchecked each come as an expression and as a statement, which gives four
    /// methods in all, and none of them forwards to another.
    /// </summary>
    public virtual void VisitCheckedExpression(ICheckedExpression checkedExpressionParam) {
      VisitElement(checkedExpressionParam);
    }
    public virtual void VisitCheckedStatement(ICheckedStatement checkedStatementParam) {
      VisitElement(checkedStatementParam);
    }
    /// <summary>
    /// Type declarations for class, struct, interface, enum and delegate each have their own
    /// method. A visitor that treats all types alike can override VisitElement and test for them
    /// there instead.
    /// </summary>
    public virtual void VisitClassDeclaration(IClassDeclaration classDeclarationParam) {
      VisitElement(classDeclarationParam);
    }
    public virtual void VisitConditionalAndExpression(IConditionalAndExpression conditionalAndExpressionParam) {
      VisitElement(conditionalAndExpressionParam);
    }
    public virtual void VisitConditionalOrExpression(IConditionalOrExpression conditionalOrExpressionParam) {
      VisitElement(conditionalOrExpressionParam);
    }
    public virtual void VisitConditionalTernaryExpression(IConditionalTernaryExpression conditionalTernaryExpressionParam) {
      VisitElement(conditionalTernaryExpressionParam);
    }
    public virtual void VisitConstantDeclaration(IConstantDeclaration constantDeclarationParam) {
      VisitElement(constantDeclarationParam);
    }
    /// <summary>
    /// A constructor's declaration and its initializer are different elements, so handling a
    /// chained base or this call needs VisitConstructorInitializer rather than
    /// VisitConstructorDeclaration.
    /// </summary>
    public virtual void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclarationParam) {
      VisitElement(constructorDeclarationParam);
    }
    public virtual void VisitConstructorInitializer(IConstructorInitializer constructorInitializerParam) {
      VisitElement(constructorInitializerParam);
    }
    public virtual void VisitContinueStatement(IContinueStatement continueStatementParam) {
      VisitElement(continueStatementParam);
    }
    /// <summary>
    /// Operator declarations are split between this method and VisitSignOperatorDeclaration, so
    /// overriding one does not cover the other.
    /// </summary>
    public virtual void VisitConversionOperatorDeclaration(IConversionOperatorDeclaration conversionOperatorDeclarationParam) {
      VisitElement(conversionOperatorDeclarationParam);
    }
    public virtual void VisitDeclarationStatement(IDeclarationStatement declarationStatementParam) {
      VisitElement(declarationStatementParam);
    }
    public virtual void VisitDelegateDeclaration(IDelegateDeclaration delegateDeclarationParam) {
      VisitElement(delegateDeclarationParam);
    }
    public virtual void VisitDestructorDeclaration(IDestructorDeclaration destructorDeclarationParam) {
      VisitElement(destructorDeclarationParam);
    }
    public virtual void VisitDoStatement(IDoStatement doStatementParam) {
      VisitElement(doStatementParam);
    }
    public virtual void VisitElementAccessExpression(IElementAccessExpression elementAccessExpressionParam) {
      VisitElement(elementAccessExpressionParam);
    }
    public virtual void VisitEmptyStatement(IEmptyStatement emptyStatementParam) {
      VisitElement(emptyStatementParam);
    }
    public virtual void VisitEnumDeclaration(IEnumDeclaration enumDeclarationParam) {
      VisitElement(enumDeclarationParam);
    }
    public virtual void VisitEnumMemberDeclaration(IEnumMemberDeclaration enumMemberDeclarationParam) {
      VisitElement(enumMemberDeclarationParam);
    }
    public virtual void VisitEqualityExpression(IEqualityExpression equalityExpressionParam) {
      VisitElement(equalityExpressionParam);
    }
    public virtual void VisitEventDeclaration(IEventDeclaration eventDeclarationParam) {
      VisitElement(eventDeclarationParam);
    }
    public virtual void VisitExpressionInitializer(IExpressionInitializer expressionInitializerParam) {
      VisitElement(expressionInitializerParam);
    }
    public virtual void VisitExpressionStatement(IExpressionStatement expressionStatementParam) {
      VisitElement(expressionStatementParam);
    }
    public virtual void VisitFieldDeclaration(IFieldDeclaration fieldDeclarationParam) {
      VisitElement(fieldDeclarationParam);
    }
    /// <summary>
    /// A visitor can start from the file root through this method, which does nothing beyond
    /// VisitElement unless it is overridden.
    /// </summary>
    public virtual void VisitFile(IFile fileParam) {
      // This call is the last step of the file chain, so a visitor that overrides only
      // VisitElement sees a C# file once, not twice, when the walk enters at VisitCSharpFile.
      VisitElement(fileParam);
    }
    /// <summary>
    /// The newer name of the file's visit; it goes on to VisitFile.
    /// </summary>
    public virtual void VisitCSharpFile(CSharp.ICSharpFile fileParam) {
      // An override of VisitFile still runs for a C# file that comes in here. Overriding this
      // method without calling the base skips both VisitFile and VisitElement for that file.
      VisitFile(fileParam);
    }
    public virtual void VisitForStatement(IForStatement forStatementParam) {
      VisitElement(forStatementParam);
    }
    public virtual void VisitForeachStatement(IForeachStatement foreachStatementParam) {
      VisitElement(foreachStatementParam);
    }
    public virtual void VisitForeachVariableDeclaration(IForeachVariableDeclaration foreachVariableDeclarationParam) {
      VisitElement(foreachVariableDeclarationParam);
    }
    /// <summary>
    /// A catch clause reaches either this method or VisitSpecificCatchClause, depending on its
    /// kind, so a visitor that handles all catch clauses needs both.
    /// </summary>
    public virtual void VisitGeneralCatchClause(IGeneralCatchClause generalCatchClauseParam) {
      VisitElement(generalCatchClauseParam);
    }
    /// <summary>
    /// A goto case statement and a plain goto statement are separate kinds, so handling every jump
    /// means overriding both, plus the break and continue methods.
    /// </summary>
    public virtual void VisitGotoCaseStatement(IGotoCaseStatement gotoCaseStatementParam) {
      VisitElement(gotoCaseStatementParam);
    }
    public virtual void VisitGotoStatement(IGotoStatement gotoStatementParam) {
      VisitElement(gotoStatementParam);
    }
    public virtual void VisitIfStatement(IIfStatement ifStatementParam) {
      VisitElement(ifStatementParam);
    }
    public virtual void VisitIndexerDeclaration(IIndexerDeclaration indexerDeclarationParam) {
      VisitElement(indexerDeclarationParam);
    }
    public virtual void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam) {
      VisitElement(interfaceDeclarationParam);
    }
    public virtual void VisitInvocationExpression(IInvocationExpression invocationExpressionParam) {
      VisitElement(invocationExpressionParam);
    }
    public virtual void VisitIsExpression(IIsExpression isExpressionParam) {
      VisitElement(isExpressionParam);
    }
    /// <summary>
    /// Labels involve three kinds: the declaration, a reference to it and the labelled statement.
    /// Each needs its own override, and none of them forwards to another.
    /// </summary>
    public virtual void VisitLabelDeclaration(ILabelDeclaration labelDeclarationParam) {
      VisitElement(labelDeclarationParam);
    }
    public virtual void VisitLabelReferenceElement(ILabelReferenceElement labelReferenceElementParam) {
      VisitElement(labelReferenceElementParam);
    }
    public virtual void VisitLabelStatement(ILabelStatement labelStatementParam) {
      VisitElement(labelStatementParam);
    }
    public virtual void VisitLiteralExpression(ILiteralExpression literalExpressionParam) {
      VisitElement(literalExpressionParam);
    }
    public virtual void VisitLocalConstantDeclaration(ILocalConstantDeclaration localConstantDeclarationParam) {
      VisitElement(localConstantDeclarationParam);
    }
    public virtual void VisitLocalVariableDeclaration(ILocalVariableDeclaration localVariableDeclarationParam) {
      VisitElement(localVariableDeclarationParam);
    }
    public virtual void VisitLockStatement(ILockStatement lockStatementParam) {
      VisitElement(lockStatementParam);
    }
    public virtual void VisitMethodDeclaration(IMethodDeclaration methodDeclarationParam) {
      VisitElement(methodDeclarationParam);
    }
    public virtual void VisitMultiplicativeExpression(IMultiplicativeExpression multiplicativeExpressionParam) {
      VisitElement(multiplicativeExpressionParam);
    }
    public virtual void VisitNamespaceDeclaration(INamespaceDeclaration namespaceDeclarationParam) {
      VisitElement(namespaceDeclarationParam);
    }
    public virtual void VisitObjectCreationExpression(IObjectCreationExpression objectCreationExpressionParam) {
      VisitElement(objectCreationExpressionParam);
    }
    public virtual void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam) {
      VisitElement(parameterDeclarationParam);
    }
    public virtual void VisitParenthesizedExpression(IParenthesizedExpression parenthesizedExpressionParam) {
      VisitElement(parenthesizedExpressionParam);
    }
    public virtual void VisitPostfixOperatorExpression(IPostfixOperatorExpression postfixOperatorExpressionParam) {
      VisitElement(postfixOperatorExpressionParam);
    }
    /// <summary>
    /// Property assignment and property declaration are unrelated entry points, so overriding one
    /// has no effect on the other.
    /// </summary>
    public virtual void VisitPropertyAssignment(IPropertyAssignment propertyAssignmentParam) {
      VisitElement(propertyAssignmentParam);
    }
    public virtual void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclarationParam) {
      VisitElement(propertyDeclarationParam);
    }
    /// <summary>
    /// Reference expressions and reference names are distinct kinds, so a visitor that tracks every
    /// reference must override both.
    /// </summary>
    public virtual void VisitReferenceExpression(IReferenceExpression referenceExpressionParam) {
      VisitElement(referenceExpressionParam);
    }
    public virtual void VisitReferenceName(IReferenceName referenceNameParam) {
      VisitElement(referenceNameParam);
    }
    public virtual void VisitRelationalExpression(IRelationalExpression relationalExpressionParam) {
      VisitElement(relationalExpressionParam);
    }
    public virtual void VisitReturnStatement(IReturnStatement returnStatementParam) {
      VisitElement(returnStatementParam);
    }
    public virtual void VisitShiftExpression(IShiftExpression shiftExpressionParam) {
      VisitElement(shiftExpressionParam);
    }
    public virtual void VisitSignOperatorDeclaration(ISignOperatorDeclaration signOperatorDeclarationParam) {
      VisitElement(signOperatorDeclarationParam);
    }
    public virtual void VisitSpecificCatchClause(ISpecificCatchClause specificCatchClauseParam) {
      VisitElement(specificCatchClauseParam);
    }
    public virtual void VisitStructDeclaration(IStructDeclaration structDeclarationParam) {
      VisitElement(structDeclarationParam);
    }
    /// <summary>
    /// A switch label statement and the switch statement that holds it come through different
    /// methods.
    /// </summary>
    public virtual void VisitSwitchLabelStatement(ISwitchLabelStatement switchLabelStatementParam) {
      VisitElement(switchLabelStatementParam);
    }
    public virtual void VisitSwitchStatement(ISwitchStatement switchStatementParam) {
      VisitElement(switchStatementParam);
    }
    public virtual void VisitThisExpression(IThisExpression thisExpressionParam) {
      VisitElement(thisExpressionParam);
    }
    public virtual void VisitThrowStatement(IThrowStatement throwStatementParam) {
      VisitElement(throwStatementParam);
    }
    public virtual void VisitTryStatement(ITryStatement tryStatementParam) {
      VisitElement(tryStatementParam);
    }
    public virtual void VisitTypeofExpression(ITypeofExpression typeofExpressionParam) {
      VisitElement(typeofExpressionParam);
    }
    public virtual void VisitUnaryOperatorExpression(IUnaryOperatorExpression unaryOperatorExpressionParam) {
      VisitElement(unaryOperatorExpressionParam);
    }
    public virtual void VisitUncheckedExpression(IUncheckedExpression uncheckedExpressionParam) {
      VisitElement(uncheckedExpressionParam);
    }
    public virtual void VisitUncheckedStatement(IUncheckedStatement uncheckedStatementParam) {
      VisitElement(uncheckedStatementParam);
    }
    /// <summary>
    /// The unsafe code kinds all carry the UnsafeCode prefix and forward to VisitElement like the
    /// rest. A visitor that flags unsafe code must override all nine of them or test types in
    /// VisitElement.
    /// </summary>
    public virtual void VisitUnsafeCodeAddressOfExpression(IUnsafeCodeAddressOfExpression unsafeCodeAddressOfExpressionParam) {
      VisitElement(unsafeCodeAddressOfExpressionParam);
    }
    public virtual void VisitUnsafeCodeFixedPointerDeclaration(IUnsafeCodeFixedPointerDeclaration unsafeCodeFixedPointerDeclarationParam) {
      VisitElement(unsafeCodeFixedPointerDeclarationParam);
    }
    public virtual void VisitUnsafeCodeFixedPointerInitializer(IUnsafeCodeFixedPointerInitializer unsafeCodeFixedPointerInitializerParam) {
      VisitElement(unsafeCodeFixedPointerInitializerParam);
    }
    public virtual void VisitUnsafeCodeFixedStatement(IUnsafeCodeFixedStatement unsafeCodeFixedStatementParam) {
      VisitElement(unsafeCodeFixedStatementParam);
    }
    public virtual void VisitUnsafeCodePointerAccessExpression(IUnsafeCodePointerAccessExpression unsafeCodePointerAccessExpressionParam) {
      VisitElement(unsafeCodePointerAccessExpressionParam);
    }
    public virtual void VisitUnsafeCodePointerIndirectionExpression(IUnsafeCodePointerIndirectionExpression unsafeCodePointerIndirectionExpressionParam) {
      VisitElement(unsafeCodePointerIndirectionExpressionParam);
    }
    public virtual void VisitUnsafeCodeSizeOfExpression(IUnsafeCodeSizeOfExpression unsafeCodeSizeOfExpressionParam) {
      VisitElement(unsafeCodeSizeOfExpressionParam);
    }
    public virtual void VisitUnsafeCodeStackAllocInitializer(IUnsafeCodeStackAllocInitializer unsafeCodeStackAllocInitializerParam) {
      VisitElement(unsafeCodeStackAllocInitializerParam);
    }
    public virtual void VisitUnsafeCodeUnsafeStatement(IUnsafeCodeUnsafeStatement unsafeCodeUnsafeStatementParam) {
      VisitElement(unsafeCodeUnsafeStatementParam);
    }
    /// <summary>
    /// The two using directive kinds and the using statement are three separate methods. The
    /// directives are imports, while the statement is the resource block.
    /// </summary>
    public virtual void VisitUsingAliasDirective(IUsingAliasDirective usingAliasDirectiveParam) {
      VisitElement(usingAliasDirectiveParam);
    }
    public virtual void VisitUsingNamespaceDirective(IUsingNamespaceDirective usingNamespaceDirectiveParam) {
      VisitElement(usingNamespaceDirectiveParam);
    }
    public virtual void VisitUsingStatement(IUsingStatement usingStatementParam) {
      VisitElement(usingStatementParam);
    }
    /// <summary>
    /// Anonymous method expressions forward like any other expression, and nothing here links them
    /// to VisitMethodDeclaration, so a visitor that tracks method bodies must override both.
    /// </summary>
    public virtual void VisitAnonymousMethodExpression(IAnonymousMethodExpression anonymousMethodExpressionParam) {
      VisitElement(anonymousMethodExpressionParam);
    }
    /// <summary>
    /// Loops come as while, do, for and foreach statements, each with its own method, so code that
    /// treats all loops alike must override all four.
    /// </summary>
    public virtual void VisitWhileStatement(IWhileStatement whileStatementParam) {
      VisitElement(whileStatementParam);
    }
  }
}
