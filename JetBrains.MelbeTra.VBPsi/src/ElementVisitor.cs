/*
 * Defines the dispatch skeleton for visitors over the Visual Basic syntax tree. There is one
 * virtual method per element kind, and each one hands its argument on to VisitElement, whose body
 * is empty. A subclass overrides only the kinds it cares about, and any kind it leaves alone falls
 * back to VisitElement, so overriding VisitElement alone gives a catch-all hook. No method here
 * inspects or walks into child elements. Picking the right Visit method for an element and
 * descending into its children are left to callers and subclasses.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
  /// <summary>
  /// The attribute only addresses code analysis tooling, with the category and identifier as
  /// written, and changes nothing about how the visit methods run. The class is abstract but has no
  /// abstract members, so a subclass with no overrides at all compiles; that subclass accepts every
  /// element kind and does nothing with any of them.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "CC1032")]
  public abstract class ElementVisitor
  {
    /// <summary>
    /// Common fallback reached by every typed method below. The base body is empty and never
    /// dereferences its argument, so a null passed in through any typed method is ignored here and
    /// only matters once an override touches it. Calling VisitElement directly with, say, an
    /// IIfStatement skips VisitIfStatement entirely. The typed methods have distinct names rather
    /// than being overloads, so the caller picks the route by name and the runtime type of the
    /// argument plays no part.
    /// </summary>
    public virtual void VisitElement(IElement param)
    {
    }

    public virtual void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclarationParam)
    {
      // Worked example: a subclass overrides VisitIfStatement and VisitElement. An if statement
      // then reaches only the VisitIfStatement override, while a while statement reaches
      // VisitWhileStatement here, which forwards to the VisitElement override. If the
      // VisitIfStatement override should also run the catch-all, it has to call
      // base.VisitIfStatement or VisitElement itself.
      VisitElement(accessorDeclarationParam);
    }

    public virtual void VisitAddHandlerStatement(IAddHandlerStatement addHandlerStatementParam)
    {
      VisitElement(addHandlerStatementParam);
    }

    public virtual void VisitAdditiveExpression(IAdditiveExpression additiveExpressionParam)
    {
      // Each kind of binary expression (additive, multiplicative, concatenation, modulus,
      // exponentiation, shift and the others below) has its own method. There is no shared method
      // for expressions as a group, so treating them all alike means overriding each one or
      // filtering by type inside VisitElement.
      VisitElement(additiveExpressionParam);
    }

    public virtual void VisitAddressOfExpression(IAddressOfExpression addressOfExpressionParam)
    {
      VisitElement(addressOfExpressionParam);
    }

    public virtual void VisitArrayCreationExpression(IArrayCreationExpression arrayCreationExpressionParam)
    {
      VisitElement(arrayCreationExpressionParam);
    }

    public virtual void VisitArrayElementInitializer(IArrayElementInitializer arrayElementInitializerParam)
    {
      VisitElement(arrayElementInitializerParam);
    }

    public virtual void VisitAssignmentStatement(IAssignmentStatement assignmentStatementParam)
    {
      VisitElement(assignmentStatementParam);
    }

    public virtual void VisitAttribute(IAttribute attributeParam)
    {
      VisitElement(attributeParam);
    }

    public virtual void VisitBlock(IBlock blockParam)
    {
      // The block is passed on as a single element and its statements are not visited from here. A
      // visitor that needs them must reach them through the block and call the matching Visit
      // methods itself.
      VisitElement(blockParam);
    }

    public virtual void VisitBuiltInTypeNameExpression(IBuiltInTypeNameExpression builtInTypeNameExpressionParam)
    {
      VisitElement(builtInTypeNameExpressionParam);
    }

    public virtual void VisitCaseClause(ICaseClause caseClauseParam)
    {
      VisitElement(caseClauseParam);
    }

    public virtual void VisitCaseStatement(ICaseStatement caseStatementParam)
    {
      // Case clauses, case statements and the select statement further down are three unrelated
      // entry points. Overriding VisitSelectStatement or VisitCaseStatement does not cause the
      // nested cases or clauses to be visited.
      VisitElement(caseStatementParam);
    }

    public virtual void VisitCastExpression(ICastExpression castExpressionParam)
    {
      VisitElement(castExpressionParam);
    }

    public virtual void VisitCatchStatement(ICatchStatement catchStatementParam)
    {
      VisitElement(catchStatementParam);
    }

    public virtual void VisitCatchVariableDeclaration(ICatchVariableDeclaration catchVariableDeclarationParam)
    {
      VisitElement(catchVariableDeclarationParam);
    }

    public virtual void VisitClassDeclaration(IClassDeclaration classDeclarationParam)
    {
      VisitElement(classDeclarationParam);
    }

    public virtual void VisitConcatenationExpression(IConcatenationExpression concatenationExpressionParam)
    {
      VisitElement(concatenationExpressionParam);
    }

    public virtual void VisitConstantDeclaration(IConstantDeclaration constantDeclarationParam)
    {
      VisitElement(constantDeclarationParam);
    }

    public virtual void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclarationParam)
    {
      VisitElement(constructorDeclarationParam);
    }

    public virtual void VisitContinueStatement(IContinueStatement continueStatementParam)
    {
      VisitElement(continueStatementParam);
    }

    public virtual void VisitDelegateDeclaration(IDelegateDeclaration delegateDeclarationParam)
    {
      VisitElement(delegateDeclarationParam);
    }

    public virtual void VisitDictionaryAccessExpression(IDictionaryAccessExpression dictionaryAccessExpressionParam)
    {
      VisitElement(dictionaryAccessExpressionParam);
    }

    public virtual void VisitDoLoopStatement(IDoLoopStatement doLoopStatementParam)
    {
      VisitElement(doLoopStatementParam);
    }

    public virtual void VisitElseIfStatement(IElseIfStatement elseIfStatementParam)
    {
      VisitElement(elseIfStatementParam);
    }

    public virtual void VisitElseStatement(IElseStatement elseStatementParam)
    {
      VisitElement(elseStatementParam);
    }

    public virtual void VisitEndStatement(IEndStatement endStatementParam)
    {
      VisitElement(endStatementParam);
    }

    public virtual void VisitEnumDeclaration(IEnumDeclaration enumDeclarationParam)
    {
      VisitElement(enumDeclarationParam);
    }

    public virtual void VisitEnumMemberDeclaration(IEnumMemberDeclaration enumMemberDeclarationParam)
    {
      VisitElement(enumMemberDeclarationParam);
    }

    public virtual void VisitEraseStatement(IEraseStatement eraseStatementParam)
    {
      VisitElement(eraseStatementParam);
    }

    public virtual void VisitErrorStatement(IErrorStatement errorStatementParam)
    {
      VisitElement(errorStatementParam);
    }

    public virtual void VisitEventDeclaration(IEventDeclaration eventDeclarationParam)
    {
      VisitElement(eventDeclarationParam);
    }

    public virtual void VisitExitStatement(IExitStatement exitStatementParam)
    {
      VisitElement(exitStatementParam);
    }

    public virtual void VisitExponentiationExpression(IExponentiationExpression exponentiationExpressionParam)
    {
      VisitElement(exponentiationExpressionParam);
    }

    public virtual void VisitExternalFunctionDeclaration(IExternalFunctionDeclaration externalFunctionDeclarationParam)
    {
      VisitElement(externalFunctionDeclarationParam);
    }

    public virtual void VisitExternalSubDeclaration(IExternalSubDeclaration externalSubDeclarationParam)
    {
      VisitElement(externalSubDeclarationParam);
    }

    public virtual void VisitFinallyStatement(IFinallyStatement finallyStatementParam)
    {
      VisitElement(finallyStatementParam);
    }

    public virtual void VisitForEachStatement(IForEachStatement forEachStatementParam)
    {
      VisitElement(forEachStatementParam);
    }

    public virtual void VisitForStatement(IForStatement forStatementParam)
    {
      VisitElement(forStatementParam);
    }

    public virtual void VisitFunctionDeclaration(IFunctionDeclaration functionDeclarationParam)
    {
      // Function declarations are routed apart from sub declarations, and the external forms of
      // each have their own methods above. A visitor that handles every kind of method the same
      // way needs four overrides, or one shared helper that all four call.
      VisitElement(functionDeclarationParam);
    }

    public virtual void VisitGetTypeExpression(IGetTypeExpression getTypeExpressionParam)
    {
      VisitElement(getTypeExpressionParam);
    }

    public virtual void VisitGotoStatement(IGotoStatement gotoStatementParam)
    {
      VisitElement(gotoStatementParam);
    }

    public virtual void VisitIfStatement(IIfStatement ifStatementParam)
    {
      VisitElement(ifStatementParam);
    }

    public virtual void VisitImplementsClause(IImplementsClause implementsClauseParam)
    {
      VisitElement(implementsClauseParam);
    }

    public virtual void VisitImportAliasClause(IImportAliasClause importAliasClauseParam)
    {
      VisitElement(importAliasClauseParam);
    }

    public virtual void VisitImportNamespaceClause(IImportNamespaceClause importNamespaceClauseParam)
    {
      VisitElement(importNamespaceClauseParam);
    }

    public virtual void VisitIndexExpression(IIndexExpression indexExpressionParam)
    {
      VisitElement(indexExpressionParam);
    }

    public virtual void VisitInstanceExpression(IInstanceExpression instanceExpressionParam)
    {
      VisitElement(instanceExpressionParam);
    }

    public virtual void VisitIntegerDivisionExpression(IIntegerDivisionExpression integerDivisionExpressionParam)
    {
      VisitElement(integerDivisionExpressionParam);
    }

    public virtual void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam)
    {
      VisitElement(interfaceDeclarationParam);
    }

    public virtual void VisitInvocationStatement(IInvocationStatement invocationStatementParam)
    {
      VisitElement(invocationStatementParam);
    }

    public virtual void VisitIsExpression(IIsExpression isExpressionParam)
    {
      // Is and IsNot expressions use separate methods. Overriding VisitIsExpression alone leaves
      // IsNot expressions on the VisitElement fallback, and the same holds for the TypeOf...Is
      // method further down.
      VisitElement(isExpressionParam);
    }

    public virtual void VisitIsNotExpression(IIsNotExpression isNotExpressionParam)
    {
      VisitElement(isNotExpressionParam);
    }

    public virtual void VisitLabelDeclaration(ILabelDeclaration labelDeclarationParam)
    {
      VisitElement(labelDeclarationParam);
    }

    public virtual void VisitLabelStatement(ILabelStatement labelStatementParam)
    {
      VisitElement(labelStatementParam);
    }

    public virtual void VisitLikeExpression(ILikeExpression likeExpressionParam)
    {
      VisitElement(likeExpressionParam);
    }

    public virtual void VisitLiteralExpression(ILiteralExpression literalExpressionParam)
    {
      VisitElement(literalExpressionParam);
    }

    public virtual void VisitLocalDeclarationStatement(ILocalDeclarationStatement localDeclarationStatementParam)
    {
      // The local declaration statement and the variable declarations it holds go to two different
      // methods. Neither forwards to the other, so overriding one has no effect on when the other
      // runs.
      VisitElement(localDeclarationStatementParam);
    }

    public virtual void VisitLocalVariableDeclaration(ILocalVariableDeclaration localVariableDeclarationParam)
    {
      VisitElement(localVariableDeclarationParam);
    }

    public virtual void VisitLogicalAndExpression(ILogicalAndExpression logicalAndExpressionParam)
    {
      // And, Or, Xor and Not each get their own method with no common logical-operator method. A
      // visitor covering all four must override all four or test the element type in VisitElement.
      VisitElement(logicalAndExpressionParam);
    }

    public virtual void VisitLogicalNotExpression(ILogicalNotExpression logicalNotExpressionParam)
    {
      VisitElement(logicalNotExpressionParam);
    }

    public virtual void VisitLogicalOrExpression(ILogicalOrExpression logicalOrExpressionParam)
    {
      VisitElement(logicalOrExpressionParam);
    }

    public virtual void VisitLogicalXorExpression(ILogicalXorExpression logicalXorExpressionParam)
    {
      VisitElement(logicalXorExpressionParam);
    }

    public virtual void VisitLoopControlVariableDeclaration(ILoopControlVariableDeclaration loopControlVariableDeclarationParam)
    {
      VisitElement(loopControlVariableDeclarationParam);
    }

    public virtual void VisitModuleDeclaration(IModuleDeclaration moduleDeclarationParam)
    {
      VisitElement(moduleDeclarationParam);
    }

    public virtual void VisitModulusExpression(IModulusExpression modulusExpressionParam)
    {
      VisitElement(modulusExpressionParam);
    }

    public virtual void VisitMultiplicativeExpression(IMultiplicativeExpression multiplicativeExpressionParam)
    {
      VisitElement(multiplicativeExpressionParam);
    }

    public virtual void VisitNamespaceDeclaration(INamespaceDeclaration namespaceDeclarationParam)
    {
      VisitElement(namespaceDeclarationParam);
    }

    public virtual void VisitNamespacePrefixExpression(INamespacePrefixExpression namespacePrefixExpressionParam)
    {
      VisitElement(namespacePrefixExpressionParam);
    }

    public virtual void VisitObjectCreationExpression(IObjectCreationExpression objectCreationExpressionParam)
    {
      VisitElement(objectCreationExpressionParam);
    }

    public virtual void VisitOnErrorStatement(IOnErrorStatement onErrorStatementParam)
    {
      VisitElement(onErrorStatementParam);
    }

    public virtual void VisitOperatorDeclaration(IOperatorDeclaration operatorDeclarationParam)
    {
      VisitElement(operatorDeclarationParam);
    }

    public virtual void VisitOptionStatement(IOptionStatement optionStatementParam)
    {
      VisitElement(optionStatementParam);
    }

    public virtual void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam)
    {
      VisitElement(parameterDeclarationParam);
    }

    public virtual void VisitParenthesizedExpression(IParenthesizedExpression parenthesizedExpressionParam)
    {
      VisitElement(parenthesizedExpressionParam);
    }

    public virtual void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclarationParam)
    {
      VisitElement(propertyDeclarationParam);
    }

    public virtual void VisitRaiseEventStatement(IRaiseEventStatement raiseEventStatementParam)
    {
      VisitElement(raiseEventStatementParam);
    }

    public virtual void VisitRedimClause(IRedimClause redimClauseParam)
    {
      // A ReDim clause and the ReDim statement that holds it are separate entry points. Visiting
      // the statement here does not reach its clauses.
      VisitElement(redimClauseParam);
    }

    public virtual void VisitRedimStatement(IRedimStatement redimStatementParam)
    {
      VisitElement(redimStatementParam);
    }

    public virtual void VisitReferenceExpression(IReferenceExpression referenceExpressionParam)
    {
      VisitElement(referenceExpressionParam);
    }

    public virtual void VisitReferenceName(IReferenceName referenceNameParam)
    {
      VisitElement(referenceNameParam);
    }

    public virtual void VisitRelationalExpression(IRelationalExpression relationalExpressionParam)
    {
      VisitElement(relationalExpressionParam);
    }

    public virtual void VisitRemoveHandlerStatement(IRemoveHandlerStatement removeHandlerStatementParam)
    {
      VisitElement(removeHandlerStatementParam);
    }

    public virtual void VisitResumeStatement(IResumeStatement resumeStatementParam)
    {
      VisitElement(resumeStatementParam);
    }

    public virtual void VisitReturnStatement(IReturnStatement returnStatementParam)
    {
      VisitElement(returnStatementParam);
    }

    public virtual void VisitSelectStatement(ISelectStatement selectStatementParam)
    {
      VisitElement(selectStatementParam);
    }

    public virtual void VisitShiftExpression(IShiftExpression shiftExpressionParam)
    {
      VisitElement(shiftExpressionParam);
    }

    public virtual void VisitStopStatement(IStopStatement stopStatementParam)
    {
      VisitElement(stopStatementParam);
    }

    public virtual void VisitStructureDeclaration(IStructureDeclaration structureDeclarationParam)
    {
      VisitElement(structureDeclarationParam);
    }

    public virtual void VisitSubDeclaration(ISubDeclaration subDeclarationParam)
    {
      VisitElement(subDeclarationParam);
    }

    public virtual void VisitSyncLockStatement(ISyncLockStatement syncLockStatementParam)
    {
      VisitElement(syncLockStatementParam);
    }

    public virtual void VisitThrowStatement(IThrowStatement throwStatementParam)
    {
      VisitElement(throwStatementParam);
    }

    public virtual void VisitTryStatement(ITryStatement tryStatementParam)
    {
      VisitElement(tryStatementParam);
    }

    public virtual void VisitTypeOfIsExpression(ITypeOfIsExpression typeOfIsExpressionParam)
    {
      VisitElement(typeOfIsExpressionParam);
    }

    public virtual void VisitTypeParameterDeclaration(ITypeParameterDeclaration typeParameterDeclarationParam)
    {
      VisitElement(typeParameterDeclarationParam);
    }

    public virtual void VisitUnaryNegationExpression(IUnaryNegationExpression unaryNegationExpressionParam)
    {
      VisitElement(unaryNegationExpressionParam);
    }

    public virtual void VisitUserDeclaredTypeUsage(IUserDeclaredTypeUsage userDeclaredTypeUsageParam)
    {
      // User-declared and user type usages are two unrelated entry points. Neither calls the
      // other, so each needs its own override if both should be handled.
      VisitElement(userDeclaredTypeUsageParam);
    }

    public virtual void VisitUserTypeUsage(IUserTypeUsage userTypeUsageParam)
    {
      VisitElement(userTypeUsageParam);
    }

    public virtual void VisitUsingStatement(IUsingStatement usingStatementParam)
    {
      VisitElement(usingStatementParam);
    }

    public virtual void VisitUsingVariableDeclaration(IUsingVariableDeclaration usingVariableDeclarationParam)
    {
      VisitElement(usingVariableDeclarationParam);
    }

    public virtual void VisitVBFile(IVBFile vBFileParam)
    {
      // Visiting the file element hands only the file itself to VisitElement. Nothing in this
      // class goes on to its imports, namespaces or types, so a whole-file pass must drive that
      // descent itself.
      VisitElement(vBFileParam);
    }

    public virtual void VisitVariableDeclaration(IVariableDeclaration variableDeclarationParam)
    {
      // The catch, loop control, using and local variable declarations each have their own entry
      // point, and none forwards to VisitVariableDeclaration. That method is reached only when a
      // caller invokes it directly.
      VisitElement(variableDeclarationParam);
    }

    public virtual void VisitWhileStatement(IWhileStatement whileStatementParam)
    {
      VisitElement(whileStatementParam);
    }

    public virtual void VisitWhileUntilCondition(IWhileUntilCondition whileUntilConditionParam)
    {
      VisitElement(whileUntilConditionParam);
    }

    public virtual void VisitWithStatement(IWithStatement withStatementParam)
    {
      // The last typed method, and like all the others it adds no behaviour of its own. A new
      // element kind added to this class keeps the catch-all working only if it follows the same
      // pattern of forwarding to VisitElement.
      VisitElement(withStatementParam);
    }
  }
}
