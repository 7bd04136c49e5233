/*
 * Checks a rename of a local variable, local constant or parameter for name clashes. The
 * constructor works out the scope the element is visible in and the statement that declares it,
 * and builds a NewLocalElementConflictSearcher for the new name in that scope. The three
 * IConflictSearcher members only forward to that inner searcher, so conflict search, the conflict
 * list and conflict fixing all behave exactly as it does.
 */
namespace MelbeTra
{
    using JetBrains.MelbeTra.Psi;
    using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
    using JetBrains.MelbeTra.Util;

    public class LocalVariableConflictSearcher : IConflictSearcher
    {
        public LocalVariableConflictSearcher(AtomicRename rename, RenameRefactoring renameRefactoring)
        {
            // Only the first declaration is used, so the rename is expected to have exactly one
            // declaration; the assertion flags any other count.
            IDeclaration[] declarations = rename.DeclaredElement.GetDeclarations();
            Logger.Assert(declarations.Length == 1, "We are renaming a local");
            IDeclaration declaration = declarations[0];

            // The scope bounds where another element with the new name would clash; a null result
            // is flagged by the assertion below.
            IElement targetScope = GetScopeElement(declaration);
            Logger.Assert(targetScope != null, "Scope should not be null");

            IStatement statement = StatementUtil.GetStatementByDeclaration(declaration);

            // An empty array is passed for the fourth argument, so the inner searcher is given no
            // extra declared elements.
            mySearcher = new NewLocalElementConflictSearcher(targetScope, statement, rename.NewName, new IDeclaredElement[0]);
        }

        /// <summary>
        /// Looks outward from the declaration for a function first, then an indexer, then a
        /// delegate, and returns the first one found; returns null when none contains the
        /// declaration.
        /// </summary>
        private IElement GetScopeElement(IDeclaration declaration)
        {
            // first search for a function
            IFunctionDeclaration functionDecl = (IFunctionDeclaration)declaration.GetContainingElement(typeof(IFunctionDeclaration), false);
            if (functionDecl != null)
            {
                // Locals and constants are scoped to the function body, while a parameter is
                // visible across the whole function declaration, so its scope is the declaration
                // itself.
                if (declaration is ILocalVariableDeclaration || declaration is ILocalConstantDeclaration)
                    return functionDecl.Body;
                else // parameter
                    return functionDecl;
            }

            // otherwise maybe it's an indexer?
            IIndexerDeclaration indexerDecl = (IIndexerDeclaration)declaration.GetContainingElement(typeof(IIndexerDeclaration), false);
            if (indexerDecl != null)
                return indexerDecl;

            // or a delegate?
            IDelegateDeclaration delegateDecl = (IDelegateDeclaration)declaration.GetContainingElement(typeof(IDelegateDeclaration), false);
            if (delegateDecl != null)
                return delegateDecl;


            return null;
        }

        public IConflict[] NonResolveableConflicts
        {
            get { return mySearcher.NonResolveableConflicts; }
        }

        public void FixResolveableConflicts()
        {
            mySearcher.FixResolveableConflicts();
        }

        public void SearchConflicts()
        {
            mySearcher.SearchConflicts();
        }

        #region Member Data
        NewLocalElementConflictSearcher mySearcher;
        #endregion
    }
}
