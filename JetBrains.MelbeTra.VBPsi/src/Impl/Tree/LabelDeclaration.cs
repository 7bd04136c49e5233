/*
 * Label declaration that reads its name and name range from its LabelName child. When that child
 * is absent, it falls back to a missing-name marker or an invalid range, and it limits its
 * visibility to the enclosing block or statement.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class LabelDeclaration : JetBrains.MelbeTra.VB.Psi.Impl.Tree.LabelDeclarationStub, IResolveDeclaration
	{
		/// <summary>
		/// A local is seen only inside the statement or block that holds it.
		/// </summary>
		public override ISearchDomain GetAccessibilityDomain()
		{
			ITreeNode holder = Parent;
			// The climb starts at the parent, so the label node itself never counts as the holder,
			// and it stops at the first block or statement ancestor. With no such ancestor, the
			// domain shrinks to this node alone.
			while (holder != null && !(holder is IBlockNode) && !(holder is IStatementNode))
				holder = holder.Parent;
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

		internal LabelDeclaration()
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return DeclaredElementType.LABEL; 
		}

		public override string DeclaredName
		{
			get
			{
				ITreeNode nameIdentifier = this.LabelName;

				if (nameIdentifier != null)
					return nameIdentifier.GetText();

				return SharedImplUtil.MISSING_DECLARATION_NAME;
			}
		}

		public override void SetName(string name)
		{
			// Renaming a label through this method is refused with an exception, whatever the
			// argument.
			throw new System.InvalidOperationException();
		}

		public override TextRange GetNameRange()
		{
			ITreeNode nameIdentifier = this.LabelName;
			
			if (nameIdentifier != null)
				return nameIdentifier.GetTreeTextRange();

			return TextRange.InvalidRange;
		}
	}
}
