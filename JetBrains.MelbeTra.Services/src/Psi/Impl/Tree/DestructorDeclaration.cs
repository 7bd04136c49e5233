/*
 * Implements a C# destructor declaration as both tree node and declared element. It takes no
 * parameters, returns void, and is named by its identifier with a tilde in front. For name
 * resolution it adds declarations globally through ResolveUtil and adds nothing tied to a
 * position. Body replacement and doc comment access go through the shared helpers.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	internal class DestructorDeclaration : DestructorDeclarationStub, IDestructor, IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner, IScope, IModifiersListOwnerNode, IDocCommentBlockOwnerNode, ITreeNode, IDestructorDeclaration{
		private const char TILDE_CHAR = '~';

		public bool IsPredefined {
			get { return false; }
		}

		public IParameter[] Parameters {
			get { return EmptyArray.PARAMETER; }
		}

		public override string DeclaredName {
			// For identifier Foo this yields "~Foo"; starting the concatenation with a string
			// keeps the tilde as text instead of a char value.
			get { return "" + TILDE_CHAR + SharedImplUtil.DeclaredName(Name); }
		}

		public override void SetName(string name) {
			// Accepts the name with or without the tilde, so both "~Foo" (as DeclaredName returns
			// it) and "Foo" set the identifier to Foo; only one leading tilde is stripped.
			if (name.StartsWith("~")) {
				SharedImplUtil.ReplaceIdentifier(Name, name.Substring(1));
			} else {
				SharedImplUtil.ReplaceIdentifier(Name, name);
			}
		}

		public override TextRange GetNameRange() {
			IIdentifierNode name = Name;
			if (name != null) return name.GetRange();
			return TextRange.InvalidRange;
		}

		public override bool HasAttributes {
			// Attributes count as present whenever the attribute section child exists.
			get { return AttributesInternal != null; }
		}

		public void AddGlobalDeclarations(IWritableSymbolTable table, int level) {
			ResolveUtil.AddDeclarations(table, this, level);
		}

		public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level) {
		}

		public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level) {
		}


		public IType ReturnType {
			get {
				// Destructors report the predefined void type as their return type.
				return Predefined.GetInstance(GetManager().Solution).Type.Void;
			}
		}

		public InvocableSignature Signature {
			get { return new InvocableSignature(this); }
		}

		public int GetParameterIndex(IParameter parameter) {
			// A destructor has no parameters, so every parameter gets -1.
			return -1;
		}

		public void Accept(DeclaredElementVisitor visitor) {
			visitor.VisitDestructor(this);
		}

		public DeclaredElementType GetElementType() {
			return DeclaredElementType.DESTRUCTOR;
		}

		public override IBlock SetBody(IBlock param) {
			return SharedImplUtil.SetFunctionBody(this, param);
		}
		
		public IDocCommentBlockNode GetDocCommentBlockNode() {
			return XMLDocUtil.GetDocCommentBlockNode(this);
		}

		public void SetDocCommentBlockNode(IDocCommentBlockNode node) {
			XMLDocUtil.SetDocCommentBlockNode(this, node);
		}
	}
}
