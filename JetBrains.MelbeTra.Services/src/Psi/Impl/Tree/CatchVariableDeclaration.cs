/*
 * Gives a catch clause's variable the behavior of a local variable: its name, range and type are
 * read from the stub's Name and DeclaredTypeUsage nodes, and renaming or retyping rewrites those
 * nodes in place. Visitors of either kind reach it, as a syntax element or as a local variable.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using Tree;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.ProjectModel;

    internal class CatchVariableDeclaration : CatchVariableDeclarationStub, ILocalVariable, ICatchVariableDeclaration
    {
        public override string DeclaredName
        {
            get { return SharedImplUtil.DeclaredName(Name); }
        }

        public override void SetName(string name)
        {
            SharedImplUtil.ReplaceIdentifier(Name, name);
        }

        /// <summary>
        /// Name can be null, and then InvalidRange is returned instead of a range.
        /// </summary>
        public override TextRange GetNameRange()
        {
            if (Name != null)
                return Name.GetRange();

            return TextRange.InvalidRange;
        }

        public IType Type
        {
            get { return TypeFactory.CreateType(DeclaredTypeUsage); }
        }

        public bool IsReadable
        {
            get { return true; }
        }

        public bool IsWritable
        {
            get { return true; }
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitCatchVariableDeclaration(this);
        }

        public void Accept(DeclaredElementVisitor visitor)
        {
            visitor.VisitLocalVariable(this);
        }

        /// <summary>
        /// Searches for uses of the variable are limited to the enclosing catch clause.
        /// </summary>
        public ISearchDomain GetAccessibilityDomain()
        {
            return new LocalAccessibilityDomain(CatchClauseInternal);
        }

        public DeclaredElementType GetElementType()
        {
            return DeclaredElementType.LOCAL_VARIABLE;
        }

        /// <summary>
        /// Only declared types can be written back into the type usage node; any other IType trips
        /// the assertion and leaves the tree unchanged.
        /// </summary>
        public override void SetType(IType type)
        {
            if (!(type is IDeclaredType))
            {
                Logger.Assert(false);
                return;
            }
            // The new usage node is built with the current one passed in, then
            // SetDeclaredTypeUsage puts it into the tree.
            IDeclaredTypeUsageNode typeUsage = CSharpParserUtil.DeclaredTypeUsage((IDeclaredType)type, DeclaredTypeUsage);
            SetDeclaredTypeUsage(typeUsage);
        }
    }
}
