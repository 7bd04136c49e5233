/*
 * Models a local constant declaration and evaluates its value with per-thread cycle detection.
 * Value records the calling thread in myComputationThreads under a lock on this object. It then
 * evaluates the initializer with the lock released, and removes the thread afterwards. If the same
 * thread reaches Value again while its earlier call is still evaluating, as with const int a = b,
 * b = a, it gets CYCLE_IN_COMPUTATION instead of recursing. The declared type is read from the
 * enclosing multiple declaration.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using System.Threading;
    using JetBrains.MelbeTra.Util;

    internal class LocalConstantDeclaration : LocalConstantDeclarationStub, ILocalConstant, IConstant, IVariable,
                                              IDeclaredElement, ILocalConstantDeclaration
    {
        /// <summary>
        /// Threads currently inside Value; null when none are. It is read and changed only while
        /// the lock on this object is held.
        /// </summary>
        private HashSet myComputationThreads = null;

        /// <summary>
        /// Callers must hold the lock on this object.
        /// </summary>
        private void RemoveCurrentThreadFromTable()
        {
            // The current thread is removed, and the whole set is dropped once it is empty.
            if (myComputationThreads != null)
            {
                myComputationThreads.Remove(Thread.CurrentThread);
                if (myComputationThreads.Count == 0)
                    myComputationThreads = null;
            }
        }

        #region IDeclaredElement Members

        public override String DeclaredName
        {
            get { return SharedImplUtil.DeclaredName(NameInternal); }
        }

        public override void SetName(String name)
        {
            SharedImplUtil.ReplaceIdentifier(NameInternal, name);
        }

        public override TextRange GetNameRange()
        {
            var name = NameInternal;
            if (name != null)
                return name.GetRange();
            return TextRange.InvalidRange;
        }

        public IType Type
        {
            // Builds a new type from the type usage held by the enclosing multiple declaration.
            get { return TypeFactory.CreateType(((IMultipleLocalConstantDeclarationNode) MultipleDeclaration).TypeUsage); }
        }

        public void Accept(DeclaredElementVisitor visitor)
        {
            visitor.VisitLocalConstant(this);
        }

        public ISearchDomain GetAccessibilityDomain()
        {
            return new LocalAccessibilityDomain(GetContainingBlock());
        }

        public DeclaredElementType GetElementType()
        {
            return DeclaredElementType.LOCAL_CONSTANT;
        }

        public override void SetType(IType type)
        {
            // The type usage lives on the enclosing multiple declaration, so this declaration is
            // extracted first and the new usage is then set on MultipleDeclaration. If no type
            // usage can be built, the assertion fires and no type usage is set.
            MultipleDeclarationUtil.ExtractDeclaration(this);
            var typeUsage = CSharpParserUtil.TypeUsage(type, TypeUsage);
            if (typeUsage == null)
            {
                Logger.Assert(false);
                return;
            }
            ((MultipleLocalConstantDeclarationStub) MultipleDeclaration).SetTypeUsage(typeUsage);
        }

        #endregion

        #region Local Variable Members

        public bool IsReadable
        {
            get { return true; }
        }

        public bool IsWritable
        {
            get { return false; }
        }

        #endregion

        #region Local Constant Members

        public ConstantValue Value
        {
            get
            {
                Monitor.Enter(this);
                Thread currentThread;
                try
                {
                    currentThread = Thread.CurrentThread;
                    if (myComputationThreads == null)
                        myComputationThreads = new HashSet();
                    else if (myComputationThreads.Contains(currentThread))
                    {
                        // The re-entered thread stays marked; the outer evaluation's finally
                        // removes it.
                        return ConstantValue.CYCLE_IN_COMPUTATION;
                    }

                    myComputationThreads.Add(currentThread);
                }
                finally
                {
                    Monitor.Exit(this);
                }

                // The lock is released during evaluation so that other threads can compute this
                // constant at the same time. A nested evaluation on the same thread still finds
                // its thread in the set.
                try
                {
                    var expression = ValueExpression;
                    // A missing initializer gives BAD_VALUE. Otherwise the initializer's constant
                    // is converted implicitly to the declared type.
                    return expression != null
                               ? expression.CompileTimeConstantValue().ToTypeImplicit(Type)
                               : ConstantValue.BAD_VALUE;
                }
                finally
                {
                    Monitor.Enter(this);
                    try
                    {
                        RemoveCurrentThreadFromTable();
                    }
                    finally
                    {
                        Monitor.Exit(this);
                    }
                }
            }
        }

        #endregion

        public override Object Clone()
        {
            var clone = (LocalConstantDeclaration) base.Clone();
            // The clone starts with no threads in evaluation instead of sharing the original's
            // set.
            clone.myComputationThreads = null;
            return clone;
        }
    }
}
