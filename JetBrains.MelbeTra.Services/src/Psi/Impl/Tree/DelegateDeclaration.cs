/*
 * Implements a delegate declaration that is at once a tree node, a type element and an invocable.
 * As a type it exposes synthetic members built around this declaration: + and - operators,
 * begin-invoke, invoke and end-invoke methods, and one constructor. MulticastDelegate is its only
 * supertype, and it has no properties, events, indexers or nested types. As an invocable it takes
 * its return type and parameters from its own signature syntax. GetMembers caches the combined
 * operator and method array under a lock, and Clone clears that cache so a copy builds members of
 * its own.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	internal class DelegateDeclaration : DelegateDeclarationStub, IDelegate, ITypeMember, ITypeElement, IInvocable, IDeclaredElement, ISymbolTableOwner, IModifiersListOwnerNode,
		IDelegateDeclaration, _IDelegateDeclaration, IDeclarationWithParameters, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration,
		IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner,
		IDelegateDeclarationNode, _IDelegateDeclarationNode, IDeclarationWithParametersNode, ITypeDeclarationNode, _ITypeDeclarationNode, IModifiersOwnerDeclarationNode,
		_IModifiersOwnerDeclarationNode, IDocCommentBlockOwnerNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode,
		_IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode, IScope {
		/// <summary>
		/// Filled lazily by GetMembers and reset by Clone; it holds the operators first, then the
		/// methods.
		/// </summary>
		private ITypeMember[] myMembers;

		public override void Accept(ElementVisitor visitor) {
			visitor.VisitDelegateDeclaration(this);
		}

		public override void Accept(TreeNodeVisitor visitor) {
			visitor.VisitDelegateDeclarationNode(this);
		}

		/// <summary>
		/// A delegate always reports itself as static, and SetStatic ignores its argument, so this
		/// cannot be changed.
		/// </summary>
		public override bool IsStatic {
			get {
				return true;
			}
		}

		public override void SetStatic(bool value) {
		}

		public override string DeclaredName {
			get { return SharedImplUtil.DeclaredName(NameInternal); }
		}

		public override void SetName(string name) {
			SharedImplUtil.ReplaceIdentifier(NameInternal, name);
		}

		public override TextRange GetNameRange() {
			IIdentifierNode name = NameInternal;
			if (name != null) return name.GetRange();
			return TextRange.InvalidRange;
		}

		public override bool HasAttributes {
			get { return AttributesInternal != null; }
		}

		public void Accept(DeclaredElementVisitor visitor) {
			visitor.VisitDelegate(this);
		}

		public DeclaredElementType GetElementType() {
			return DeclaredElementType.DELEGATE;
		}

		public string QualifiedName {
			get {
				// The namespace part comes from the containing type, but an owning namespace
				// declaration, when present, replaces it before it is combined with the declared
				// name.
				string ns = null;
				ITypeElement containingType = GetContainingType();
				if (containingType != null) ns = containingType.QualifiedName;
				if (OwnerNamespaceDeclaration != null) ns = OwnerNamespaceDeclaration.QualifiedName;
				return StringUtil.Combine(ns, DeclaredName);
			}
		}

		public IDeclaredType[] GetSuperTypes() {
			// Each call allocates a new array holding the predefined MulticastDelegate type.
			return new IDeclaredType[] { Predefined.GetInstance(GetManager().Solution).Type.MulticastDelegate };
		}

		public ITypeMember[] GetMembers() {
			// Locking on this lets only one caller build the cache, and every later call returns
			// that same shared array. With 2 operators and 3 methods the array has 5 entries:
			// operators at indexes 0 and 1, methods at 2 to 4.
			lock(this) {
				if (myMembers == null) {
					IOperator[] operators = Operators;
					IMethod[] methods = Methods;
					myMembers = new ITypeMember[operators.Length + methods.Length];
					operators.CopyTo(myMembers, 0);
					methods.CopyTo(myMembers, operators.Length);
				}
				return myMembers;
			}
		}

		public ITypeMember[] GetMembers(string name) {
			return SharedImplUtil.GetMembersByName(this, name);
		}

		public IOperator[] Operators {
			get {
				// Each access creates new operator objects, so GetMembers keeps one cached set
				// while direct reads of Operators or Methods get fresh instances.
				return new IOperator[] {
								new DelegateOperator(this, "+"),
								new DelegateOperator(this, "-"),
							};
			}
		}

		public IMethod[] Methods {
			get {
				return new IMethod[] {
								new DelegateBeginInvokeMethod(this),
								new DelegateInvokeMethod(this),
								new DelegateEndInvokeMethod(this),
							};
			}
		}

		public IProperty[] Properties {
			get {
				return EmptyArray.PROPERTY;
			}
		}

		public IEvent[] Events {
			get {
				return EmptyArray.EVENT;
			}
		}

		public IIndexer[] Indexers {
			get {
				return EmptyArray.INDEXER;
			}
		}

		public ITypeElement[] NestedTypes {
			get {
				return EmptyArray.TYPE_ELEMENT;
			}
		}

		public IConstructor[] Constructors {
			get {
				// A single synthetic constructor, rebuilt on each access.
				return new IConstructor[] { new DelegateConstructor(this) };
			}
		}

		public IParameter[] Parameters {
			get {
				return SharedImplUtil.Parameters(ParameterDeclarations);
			}
		}

		public IType ReturnType {
			get {
				// Missing return type syntax yields the predefined unknown type.
				if (TypeUsage != null) return TypeFactory.CreateType(TypeUsage);
				return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
			}
		}

		public InvocableSignature Signature {
			get { return new InvocableSignature(this); }
		}

		public int GetParameterIndex(IParameter parameter) {
			return ((CompositeElement) Params).GetIndexByChildAndRole((TreeElement) parameter);
		}

		public void SetReturnType (IType type) {
			// Passes the new type together with the current type usage node, which may be null, to
			// CSharpParserUtil, and stores the resulting usage as the type usage child.
			SetTypeUsage(CSharpParserUtil.TypeUsage(type, (ITreeNode)TypeUsage));
		}

		public override void RemoveParameterDeclaration(IParameterDeclaration param) {
			SharedImplUtil.RemoveListItem(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
				ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, param);
		}

		public override IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemAfter(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
					ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}

		public override IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemBefore(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
					ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}

		/// <summary>
		/// The type parameters of a generic delegate (C# 2.0) are types in its signature.
		/// </summary>
		public void AddGlobalDeclarations(IWritableSymbolTable table, int level) {
			// Only type parameters are added to the table; the positional methods below add
			// nothing.
			foreach (ITypeParameter typeParameter in TypeParameters)
				table.AddSymbol(typeParameter, this, level);
		}

		public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level) {
		}

		public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level) {
		}

		public override object Clone() {
			DelegateDeclaration decl = (DelegateDeclaration) base.Clone();
			// Clearing the cache makes the clone build members around itself on its first
			// GetMembers call instead of reusing an array carried over from the original.
			decl.myMembers = null;
			return decl;
		}
	}
}
