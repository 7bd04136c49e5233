using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Resolve
{
    /// <summary>
    /// The base class for resolver algorithm implementation
    /// </summary>
    public abstract class Resolver : IAccessContext, IRecursiveElementProcessor
    {
        /// <summary>
        /// A scope paired with the symbol level it was entered at. Declarations added for the scope
        /// use this level, so nested scopes rank above outer ones.
        /// </summary>
        private sealed class ScopePair
        {
            public IScope Scope;
            public int Level;
            public ScopePair(IScope scope, int level)
            {
                Scope = scope;
                Level = level;
            }
        }

        private Stack myAccessContainingTypeStack = new Stack();
        private Stack myAccessContextStack = new Stack();
        private Stack myScopeStack = new Stack();

        private IWritableSymbolTable mySymbols;
        private IFile myFile;

        /// <summary>
        /// Processes the file by running a resolve algorithm
        /// </summary>
        /// <param name="file"> The file to be processed </param>
        public virtual void ProcessFile(IFile file)
        {
            myFile = file;
            mySymbols = CreateSymbolTable();
            ProcessBeforeInterior(file);
            file.ProcessDescendants(this);
            ProcessAfterInterior(file);
        }

        /// <summary>
        /// Executed when a tree node starts to be processed. Pushes the current scopes on the
        /// stack, adds declarations to the symbol table, enqueues scope for processing.
        /// </summary>
        /// <param name="element"> The tree element being processed</param>
        public void ProcessBeforeInterior(IElement element)
        {
            if (ProcessingIsFinished || element == null) return;
            ITreeNode node = element.ToTreeNode();
            if (node is ITokenNode)
                return;

            if (element is ITypeDeclaration)
                myAccessContainingTypeStack.Push(element);
            if (element is ITypeMemberDeclaration)
                myAccessContextStack.Push(element); // Do NOT inline into next if!

            IScope scope = element as IScope;
            // The enclosing scope adds the declarations that become visible before this child.
            // This runs before the child's own scope is pushed.
            ScopePair scopePair = (ScopePair) (myScopeStack.Count == 0 ? null : myScopeStack.Peek());
            if (scopePair != null)
                scopePair.Scope.AddDeclarationsBeforeElement(mySymbols, element, scopePair.Level);

            if (scope != null)
            {
                // A skipped scope pushes nothing, and ProcessAfterInterior checks the same
                // condition before it pops, so the stacks stay balanced.
                if (!ScopeShouldBeVisited(scope))
                    return;

                int currentLevel = scopePair == null ? 0 : scopePair.Level;
                // A namespace body steps the level by 100 and any other scope by 1. For example, a
                // block inside a method inside a namespace gets 100 + 1 + 1 = 102, which keeps
                // namespace levels apart from local nesting.
                int level = currentLevel + (scope is INamespaceBodyNode? 100 : 1);
                scope.AddGlobalDeclarations(mySymbols, level);
                myScopeStack.Push(new ScopePair(scope, level));
            }
        }

        /// <summary>
        /// Executed when a tree node has been processed. Restores stacks and removes
        /// local symbols from the symbol table during scope processing.
        /// </summary>
        /// <param name="element"> The tree element being processed</param>
        public void ProcessAfterInterior(IElement element)
        {
            if (ProcessingIsFinished || element == null) return;
            ITreeNode node = element.ToTreeNode();
            if (node is IWhitespaceNode || node is ITokenNode)
            {
                VisitElement(element);
                return;
            }
            IScope scope = element as IScope;
            // Peeked before any pop; for a visited scope element it is read again after the pop,
            // so in every case it is the enclosing scope.
            ScopePair scopePair = (ScopePair) (myScopeStack.Count == 0 ? null : myScopeStack.Peek());

            if (scope != null)
            {
                if (!ScopeShouldBeVisited(scope))
                {
                    if (element is ITypeDeclaration)
                        myAccessContainingTypeStack.Pop();
                    if (element is ITypeMemberDeclaration)
                        myAccessContextStack.Pop();
                    VisitElement(element);
                    return;
                }
                // Symbols of the scope are removed before the pop, so names declared inside it
                // stop being visible to the siblings that follow.
                mySymbols.RemoveSymbols(scope);
                myScopeStack.Pop();
                scopePair = (ScopePair) (myScopeStack.Count == 0 ? null : myScopeStack.Peek());
            }

            if (element is ITypeDeclaration)
                myAccessContainingTypeStack.Pop();
            if (element is ITypeMemberDeclaration)
                myAccessContextStack.Pop();

            // Visited after the stacks are restored, so a subclass sees the access context of the
            // enclosing element and not the element's own.
            VisitElement(element);

            // Lets the enclosing scope add declarations that only become visible after this
            // element, such as locals for the siblings that follow.
            if (scopePair != null)
                scopePair.Scope.AddDeclarationsAfterElement(mySymbols, element, scopePair.Level);
        }

        /// <summary>
        /// The symbol table accompanied resolver instance. Used to lookup declarations.
        /// </summary>
        protected IWritableSymbolTable Symbols
        {
            get { return mySymbols; }
        }

        /// <summary>
        /// The access context accompanied resolver instance. Used to check reference correctness
        /// </summary>
        protected IAccessContext AccessContext
        {
            get { return this; }
        }

        /// <summary>
        /// Creates symbol table instance, override to change behaviour.
        /// </summary>
        /// <returns> Symbol table instance </returns>
        protected virtual IWritableSymbolTable CreateSymbolTable()
        {
            return new SymbolTable();
        }

        /// <summary>
        /// Visits an element during processing. Template method to be overriden by subclasses.
        /// </summary>
        /// <param name="element"> Element to be visited </param>
        protected virtual void VisitElement(IElement element)
        {
        }

        /// <summary>
        /// Returns true if the scope should be visited, false otherwise.
        /// Remark. An overriden implementation should also assure
        /// the correct push-pop balance of the resolver stacks.
        /// </summary>
        /// <param name="scope">scope to be tested for visitability</param>
        /// <returns>True if denoted scope should be visited, false otherwise</returns>
        protected virtual bool ScopeShouldBeVisited(IScope scope)
        {
            return true;
        }

        /// <summary>
        /// Whether processing is finished, regardless of file
        /// </summary>
        public virtual bool ProcessingIsFinished
        {
            get { return false; }
        }

        public ITypeElement GetAccessContainingTypeElement()
        {
            if (myAccessContainingTypeStack.Count == 0)
                return null;
            return (ITypeElement) myAccessContainingTypeStack.Peek();
        }

        public Staticness GetStaticness()
        {
            // Outside any member everything is accessible. Inside a static member only static
            // members are.
            if (myAccessContextStack.Count == 0)
                return Staticness.Any;
            ITypeMember typeMember = (ITypeMember) myAccessContextStack.Peek();
            if (!typeMember.IsStatic)
                return Staticness.Any;
            return Staticness.OnlyStatic;
        }

        public QualifierKind GetQualifierKind()
        {
            return QualifierKind.NONE;
        }

        public ITypeElement GetQualifierTypeElement()
        {
            return null;
        }

        public IFile GetAccessContainingFile()
        {
            return myFile;
        }

        /// <summary>
        /// Uses the same test as the stack push and pop, so a scope that is not visited also has
        /// its contents skipped.
        /// </summary>
        public bool InteriorShouldBeProcessed(IElement element)
        {
            if (element is IScope)
                if (!ScopeShouldBeVisited((IScope) element))
                    return false;

            return true;
        }
    }
}
