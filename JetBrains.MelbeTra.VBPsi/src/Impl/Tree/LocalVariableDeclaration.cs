/*
 * Models a local variable declaration node: its name, rename and name range all go through
 * VBImplUtil on the identifier child found by role, and its search domain is limited to the
 * nearest enclosing block or statement.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Local variable node whose name is the identifier child.
	/// </summary>
	internal class LocalVariableDeclaration : LocalVariableDeclarationStub, IResolveDeclaration
	{
		/// <summary>
		/// A local is seen only inside the statement or block that holds it.
		/// </summary>
		public override ISearchDomain GetAccessibilityDomain()
		{
			ITreeNode holder = Parent;
			// The walk starts at Parent, so the declaration itself never counts, and it stops at
			// the first ancestor that is a block or a statement.
			while (holder != null && !(holder is IBlockNode) && !(holder is IStatementNode))
				holder = holder.Parent;
			// With no such ancestor, the search domain shrinks to this declaration node alone.
			return holder == null ? SearchDomainFactory.CreateSearchDomain((ITreeNode) this) : SearchDomainFactory.CreateSearchDomain(holder);
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			throw new System.NotImplementedException();
		}

		public override IValue ToValue(LanguageType language)
		{
			throw new System.NotImplementedException();
		}

		internal LocalVariableDeclaration()
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return DeclaredElementType.LOCAL_VARIABLE;
		}
	
		public override string DeclaredName
		{
			get { return VBImplUtil.DeclaredName(this.Name); }
		}

		public override void SetName(string name)
		{
			VBImplUtil.ReplaceIdentifier(this.Name, name);
		}

		public override TextRange GetNameRange()
		{
			IVBIdentifierNode qualifier = this.Name;

			return VBImplUtil.GetNameRange(qualifier);
		}
	}
}
