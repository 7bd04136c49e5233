/*
 * Implements an indexer declaration that is also its own declared indexer element. Its name is
 * always this, with the explicit interface qualification put in front when there is one. The
 * getter and setter are found by scanning the accessor declarations, and they also decide
 * IsReadable and IsWritable. Parameters go into the symbol table for the whole indexer. Edits to
 * accessors, parameters and the return type go through tree-modification helpers, and accessor
 * insertion runs under a write lock.
 */
#pragma warning disable 618

using System;
using System.Text;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	internal class IndexerDeclaration: IndexerDeclarationStub, IIndexer, IScope, IModifiersListOwnerNode, IIndexerDeclaration, IIndexerDeclarationNode, IDocCommentBlockOwnerNode, IInterfaceQualificationOwner
	{
    /// <summary>
    /// Null when there is no interface qualification, or when the qualification has no qualifier.
    /// </summary>
    public IReferenceNameNode InterfaceQualificationReference
    {
      get { return InterfaceQualification != null ? InterfaceQualification.Qualifier : null; }
    }

    /// <summary>
    /// Builds a whole owner qualification node from the qualifier and replaces the current
    /// qualification with it.
    /// </summary>
    public void SetInterfaceQualificationReference(IReferenceNameNode qualifier)
    {
      SetInterfaceQualification(CSharpParserUtil.OwnerQualification(qualifier, GetManager()));
    }

		private const string THIS = "this";

		/// <summary>
		/// Returns the declared element of the first accessor whose kind is GETTER, or null when
		/// none is declared; each accessor's declared element is cast to IAccessor.
		/// </summary>
		public IAccessor Getter
		{
			get
			{
				foreach (IAccessorDeclaration accessor in AccessorDeclarations)
				{
					IAccessor accessorElement = (IAccessor) accessor.DeclaredElement;
					if (accessorElement.Kind == AccessorKind.GETTER)
						return accessorElement;
				}

				return null;
			}
		}

		/// <summary>
		/// Same scan as Getter, matching SETTER instead.
		/// </summary>
		public IAccessor Setter
		{
			get
			{
				foreach (IAccessorDeclaration accessor in AccessorDeclarations)
				{
					IAccessor accessorElement = (IAccessor) accessor.DeclaredElement;
					if (accessorElement.Kind == AccessorKind.SETTER)
						return accessorElement;
				}

				return null;
			}
		}

		public bool IsReadable
		{
			get { return Getter != null; }
		}

		public bool IsWritable
		{
			get { return Setter != null; }
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitIndexerDeclaration(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitIndexerDeclarationNode(this);
		}

		public override string ShortName
		{
			get { return IndexerDeclaration.THIS; }
		}

		/// <summary>
		/// The qualifier text goes through StringUtil.CutSpaces into the builder, the dot token's
		/// text is appended, and then this is added, so qualifier IFoo gives IFoo.this; without a
		/// qualifier the name is just this.
		/// </summary>
		public override string DeclaredName
		{
			get
			{
				if (InterfaceQualification == null || InterfaceQualification.Qualifier == null)
					return IndexerDeclaration.THIS;
				string qualifierText = InterfaceQualification.Qualifier.GetText();
				StringBuilder builder = new StringBuilder(qualifierText.Length + 20);
				StringUtil.CutSpaces(qualifierText, builder);
				InterfaceQualification.Dot.GetText(builder);
				return builder.ToString() + IndexerDeclaration.THIS;
			}
		}

		/// <summary>
		/// Renaming is not supported because the name is fixed as this, so every call throws
		/// InvalidOperationException.
		/// </summary>
		public override void SetName(string name)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Range of the name token, or TextRange.InvalidRange when the declaration has no name
		/// token.
		/// </summary>
		public override TextRange GetNameRange()
		{
			ITokenNode nameIdentifier = NameInternal;
			if (nameIdentifier != null)
				return nameIdentifier.GetRange();
			return TextRange.InvalidRange;
		}

		public override bool HasAttributes
		{
			get
			{
				return Attributes.Length > 0;
			}
		}

		/// <summary>
		/// Each parameter is registered at the given level with this indexer as its owner; the
		/// before and after hooks add nothing, so parameters are visible throughout the indexer.
		/// </summary>
		public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
		{
			foreach (IDeclaredElement param in Parameters)
				table.AddSymbol(param, this, level);
		}

		public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
		{
		}

		public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
		{
		}

		public IType ReturnType
		{
			get { return TypeFactory.CreateType(TypeUsage); }
		}

		public IType Type
		{
			get { return ReturnType; }
		}

		public void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitIndexer(this);
		}

		public DeclaredElementType GetElementType()
		{
			return DeclaredElementType.INDEXER;
		}

		public IParameter[] Parameters
		{
			get { return SharedImplUtil.Parameters(ParameterDeclarations); }
		}

		public InvocableSignature Signature
		{
			get { return new InvocableSignature(this); }
		}

		/// <summary>
		/// The parameter must be a tree node among Params; its position there is counted by child
		/// and role.
		/// </summary>
		public int GetParameterIndex(IParameter parameter)
		{
			return ((CompositeElement)Params).GetIndexByChildAndRole((TreeElement)parameter);
		}

		public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
		{
			return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
		}

		public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
		{
			return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
		}

		public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
		{
			return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
		}

		/// <summary>
		/// Null unless there is a qualification with a qualifier, in which case the qualifier gives
		/// the declared type.
		/// </summary>
		public IDeclaredType QualifyingInterfaceType
		{
			get
			{
				IOwnerQualificationNode qualification = InterfaceQualification;
				if (qualification == null)
					return null;
				if (qualification.Qualifier != null)
					return TypeFactory.CreateType(qualification.Qualifier);
				return null;
			}
		}

		/// <summary>
		/// With no anchor, the accessor goes right after the opening brace and becomes the first
		/// one; the write lock, taken according to IsPhysical, covers only the insertion.
		/// </summary>
		public override IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor)
		{
			IAccessorDeclaration result;
			using (WriteLockCookie.Create(IsPhysical()))
			{
				if (anchor == null)
					result = (IAccessorDeclaration) ModifyUtil.AddChildAfter(LBrace, param.ToTreeNode()).ToElement();
				else
					result = (IAccessorDeclaration) ModifyUtil.AddChildAfter(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
			}

			return result;
		}

		/// <summary>
		/// With no anchor, the accessor goes right before the closing brace and becomes the last
		/// one.
		/// </summary>
		public override IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor)
		{
			IAccessorDeclaration result;
			using (WriteLockCookie.Create(IsPhysical()))
			{
				if (anchor == null)
					result = (IAccessorDeclaration) ModifyUtil.AddChildBefore(RBrace, param.ToTreeNode()).ToElement();
				else
					result = (IAccessorDeclaration) ModifyUtil.AddChildBefore(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
			}

			return result;
		}

		/// <summary>
		/// Builds a new type usage from the given type and the current TypeUsage, then installs it.
		/// </summary>
		public void SetReturnType(IType type)
		{
			SetTypeUsage(CSharpParserUtil.TypeUsage(type, TypeUsage));
		}

		public IDocCommentBlockNode GetDocCommentBlockNode()
		{
			return XMLDocUtil.GetDocCommentBlockNode(this);
		}

		public void SetDocCommentBlockNode(IDocCommentBlockNode node)
		{
			XMLDocUtil.SetDocCommentBlockNode(this, node);
		}

		/// <summary>
		/// Parameters sit in a comma-separated list, and the list role, item role and comma role
		/// are all passed to the shared list helpers.
		/// </summary>
		public override void RemoveParameterDeclaration(IParameterDeclaration param)
		{
			SharedImplUtil.RemoveListItem(this, ChildRole.PARAMETER, ChildRole.CSHARP_PARAMETER,
				ChildRole.CSHARP_COMMA, param);
		}

		public override IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor)
		{
			return (IParameterDeclaration) SharedImplUtil.AddListItemAfter(this, ChildRole.PARAMETER, ChildRole.CSHARP_PARAMETER,
				ChildRole.CSHARP_COMMA, 96, param, anchor);
		}

		public override IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor)
		{
			return (IParameterDeclaration) SharedImplUtil.AddListItemBefore(this, ChildRole.PARAMETER, ChildRole.CSHARP_PARAMETER,
				ChildRole.CSHARP_COMMA, 96, param, anchor);
		}
	}
}
