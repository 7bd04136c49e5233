/*
 * A local variable declaration node that also serves as the declared element for its variable. The
 * name and name range come from the identifier child, and the type is read from the type usage of
 * the enclosing multiple declaration. Visitors see it as a local variable whose search domain is
 * the containing block. Setting a type first splits the variable out of its shared declaration and
 * then stores the new type usage there.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Util;

    /// <summary>
    /// Local variable declaration; its type comes from the shared multiple declaration it belongs
    /// to.
    /// </summary>
    internal class LocalVariableDeclaration : LocalVariableDeclarationStub, ILocalVariable, IVariable, IDeclaredElement, ILocalVariableDeclaration
    {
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
            // A declaration without an identifier yet gets InvalidRange instead of a range read
            // off a missing node.
            var name = NameInternal;
            if (name != null)
                return name.GetRange();
            return TextRange.InvalidRange;
        }

        public IType Type
        {
            // Nothing is cached; each read builds the type from the shared type usage, so in "int
            // a, b" both variables report the same type.
            get { return TypeFactory.CreateType(((IMultipleLocalVariableDeclarationNode) MultipleDeclaration).TypeUsage); }
        }

        #endregion

        #region IVariable Members

        /// <summary>
        /// Both flags are unconditionally true; no modifier is consulted for either.
        /// </summary>
        public bool IsReadable
        {
            get { return true; }
        }

        public bool IsWritable
        {
            get { return true; }
        }

        #endregion

        #region ILocalVariable Members

        public void Accept(DeclaredElementVisitor visitor)
        {
            visitor.VisitLocalVariable(this);
        }

        public ISearchDomain GetAccessibilityDomain()
        {
            // Usage searches for the variable are limited to the block that contains the
            // declaration.
            return new LocalAccessibilityDomain(GetContainingBlock());
        }

        public DeclaredElementType GetElementType()
        {
            return DeclaredElementType.LOCAL_VARIABLE;
        }

        /// <summary>
        /// The declaration is extracted from "T a, b" first, so retyping one variable leaves the
        /// others as they were.
        /// </summary>
        public override void SetType(IType type)
        {
            MultipleDeclarationUtil.ExtractDeclaration(this);
            var typeUsage = CSharpParserUtil.TypeUsage(type, TypeUsage);
            // If no type usage can be built, the assertion fires and the method returns, but the
            // extraction above has already happened, so the variable stays split out with its old
            // type.
            if (typeUsage == null)
            {
                Logger.Assert(false);
                return;
            }
            ((MultipleLocalVariableDeclarationStub) MultipleDeclaration).SetTypeUsage(typeUsage);
        }

        #endregion
    }
}
