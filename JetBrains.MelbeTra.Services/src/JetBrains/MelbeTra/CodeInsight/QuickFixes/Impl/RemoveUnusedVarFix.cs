/*
 * Quick fix that deletes an unused variable-like element: a field, event, property, constant,
 * local constant, local variable, foreach variable or catch variable. Availability runs a usages
 * search over the variable's accessibility domain and always rejects parameters. Execution then
 * walks every declaration of the element and removes each one in the way its syntactic form
 * requires. When a local's initializer is a call, an object creation or an assignment, that
 * expression is kept as a standalone statement, so its effect survives the removal.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveUnusedVarFix : FixBase
    {
        private IVariable myVariable;

        public RemoveUnusedVarFix(IVariable variable)
        {
            myVariable = variable;
        }

        public RemoveUnusedVarFix(IVariableDeclaration declaration)
        {
            // Stays null when the declaration is null or when it declares something that is not an
            // IVariable.
            myVariable = declaration == null ? null : declaration.DeclaredElement as IVariable;
        }

        public override string Text
        {
            get { return Resources.ResourcesMessages.GetQFixRemoveUnusedVar(myVariable.ShortName); }
        }

        protected override bool IsValid
        {
            get { return Valid(myVariable, true); }
        }

        protected override bool IsAvailableEx()
        {
            // Usages are searched across the variable's whole accessibility domain, with no
            // progress reporting.
            IFindResultConsumer frs = new FindResultConsumer();
            myVariable.GetManager().Finder.Find(new IDeclaredElement[] { myVariable }, myVariable.GetAccessibilityDomain(), frs, SearchPattern.FIND_USAGES, NullProgressIndicator.INSTANCE);

            DeclaredElementType type = myVariable.GetElementType();
            // Parameters are never offered, whatever their usages. Any other element is offered
            // only when the search found no usages at all.
            if (type == DeclaredElementType.PARAMETER)
                return false;

            return frs.GetResults().Length == 0;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            foreach (IDeclaration declaraton in myVariable.GetDeclarations())
            {
                IVariableDeclaration variableDeclaration = (IVariableDeclaration)declaraton;

                // The element type belongs to the variable, not to the declaration, so every
                // iteration takes the same branch. Parameters and labels are left unchanged.
                switch (myVariable.GetElementType())
                {
                    case DeclaredElementType.PARAMETER:
                        continue;

                    case DeclaredElementType.LABEL:
                        continue;

                    case DeclaredElementType.FIELD:
                    case DeclaredElementType.EVENT:
                    case DeclaredElementType.PROPERTY:
                    case DeclaredElementType.CONSTANT:
                        // Member-like kinds are removed from their containing type declaration,
                        // which is asserted to be able to own members.
                        IMemberOwnerDeclaration typeDeclaration = variableDeclaration.GetContainingTypeDeclaration() as IMemberOwnerDeclaration;
                        CodeInsightUtil.Assert(typeDeclaration != null);
                        typeDeclaration.RemoveTypeMemberDeclaration((ITypeMemberDeclaration)variableDeclaration);

                        continue;

                    case DeclaredElementType.LOCAL_CONSTANT:
                        ILocalConstantDeclaration constantDeclaration = (ILocalConstantDeclaration)variableDeclaration;
                        IDeclarationStatement constantLocalDeclarationStatement = DeclarationStatementNavigator.GetByConstantDeclaration(constantDeclaration);

                        // When the statement declares several constants, as in "const int a = 1, b
                        // = 2;", only this declarator is removed. Otherwise the whole statement
                        // goes.
                        if (constantLocalDeclarationStatement.ConstantDeclarations.Length > 1)
                        {
                            constantLocalDeclarationStatement.RemoveConstantDeclaration(constantDeclaration);
                            continue;
                        }

                        QuickFixUtil.RemoveStatement(constantLocalDeclarationStatement);
                        continue;

                    case DeclaredElementType.LOCAL_VARIABLE:
                    {
                        ILocalVariableDeclaration variable = variableDeclaration as ILocalVariableDeclaration;
                        if (variable != null)
                        {
                            IElementFactory factory = GetElementFactory(myVariable);

                            // A side-effecting initializer, as chosen by EffectiveValue, is
                            // wrapped as an expression statement. For example, "var x = Foo();"
                            // yields the statement "Foo();".
                            IStatement keepStatementIfAny = null;
                            IExpression keepValue = EffectiveValue(variable);
                            if (keepValue != null)
                                keepStatementIfAny = factory.CreateStatement("$0;", keepValue);

                            IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(variable);
                            if (declarationStatement != null)
                            {
                                // With several declarators, as in "int a = 0, b = Foo();",
                                // removing b leaves "int a = 0;" followed by the kept "Foo();".
                                if (declarationStatement.VariableDeclarations.Length > 1)
                                {
                                    declarationStatement.RemoveVariableDeclaration(variable);
                                    if (keepStatementIfAny != null)
                                    {
                                        IBlock block = BlockNavigator.GetByStatement(declarationStatement);

                                        // When the declaration statement is not directly inside a
                                        // block, it is wrapped in a new block, giving the kept
                                        // statement a place after it.
                                        if (block == null)
                                            block = (IBlock)declarationStatement.ReplaceBy(factory.CreateBlock("{$0}", declarationStatement));

                                        block.AddStatementAfter(keepStatementIfAny, declarationStatement);
                                    }
                                }
                                else
                                {
                                    // For a single declarator, the whole statement is removed, or
                                    // it is replaced by the kept expression statement when there
                                    // is one.
                                    if (keepStatementIfAny == null)
                                        QuickFixUtil.RemoveStatement(declarationStatement);
                                    else
                                        declarationStatement.ReplaceBy(keepStatementIfAny);
                                }
                            }
                            else
                            {
                                // Outside a declaration statement, the declaration may be a
                                // for-loop initializer. If removing it leaves no initializer
                                // declarations and a value must be kept, that value is added as an
                                // initializer expression.
                                IForStatement forStatement = ForStatementNavigator.GetByInitializerDeclaration(variable);
                                if (forStatement != null)
                                {
                                    forStatement.RemoveInitializerDeclaration(variable);
                                    if (keepValue != null && forStatement.InitializerDeclarations.Length == 0)
                                        forStatement.AddInitializerExpressionAfter(keepValue, null);
                                }
                            }
                        }
                        else
                        {
                            // Other forms: an unused foreach variable removes the entire foreach
                            // statement. An unused catch variable only clears the exception
                            // declaration of its catch clause and keeps the clause.
                            IForeachVariableDeclaration foreachVariableDeclaration = variableDeclaration as IForeachVariableDeclaration;
                            if (foreachVariableDeclaration != null)
                            {
                                IForeachStatement statement = ForeachStatementNavigator.GetByIteratorDeclaration(foreachVariableDeclaration);
                                QuickFixUtil.RemoveStatement(statement);
                            }

                            ICatchVariableDeclaration catchVariableDeclaration = variableDeclaration as ICatchVariableDeclaration;
                            if (catchVariableDeclaration != null)
                            {
                                ISpecificCatchClause catchClause = SpecificCatchClauseNavigator.GetByExceptionDeclaration(catchVariableDeclaration);
                                if (catchClause != null)
                                    catchClause.SetExceptionDeclaration(null);
                            }
                        }

                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the initializer value only when it is an invocation, object creation or
        /// assignment expression. Any other value (for example a literal or plain reference), a
        /// non-expression initializer, or a missing initializer gives null, and then nothing is
        /// kept.
        /// </summary>
        private IExpression EffectiveValue(ILocalVariableDeclaration variableDeclaration)
        {
            IExpressionInitializer initializer = variableDeclaration.Initial as IExpressionInitializer;

            if (initializer != null)
            {
                IExpression value = initializer.Value;

                if (value is IInvocationExpression || value is ICreationExpression || value is IAssignmentExpression)
                    return value;
            }
            return null;
        }


        /// <summary>
        /// Every declaration of the variable is reported as affected, matching the declarations
        /// walked in ExecuteEx.
        /// </summary>
        protected override ICollection AffectedElements()
        {
            return myVariable.GetDeclarations();
        }
    }
}
