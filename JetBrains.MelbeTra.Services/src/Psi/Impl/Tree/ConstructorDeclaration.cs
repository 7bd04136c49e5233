/*
 * Implements a C# constructor declaration as one object that is both a syntax tree node and its
 * own declared element. It answers syntax questions (name range, parameter list edits, body
 * replacement, doc comment) and semantic ones (element kind, void return type, parameters,
 * signature). Most work is delegated to the SharedImplUtil, ResolveUtil and XMLDocUtil helpers,
 * and this class supplies the child roles and token types that locate its parameter list. For name
 * resolution it adds its declarations globally through ResolveUtil, adds nothing tied to a
 * position, and exposes its parameters as its only local variables.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	internal class ConstructorDeclaration : ConstructorDeclarationStub, IConstructor, IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner, IScope, IModifiersListOwnerNode, ILocalScope, IDocCommentBlockOwnerNode, ITreeNode, IConstructorDeclaration{
		public override string DeclaredName {
			get { return SharedImplUtil.DeclaredName(Name); }
		}

		public override void SetName(string name) {
			SharedImplUtil.ReplaceIdentifier(Name, name);
		}

		public override TextRange GetNameRange() {
			IIdentifierNode name = Name;
			// A constructor parsed without an identifier has no name node, so the invalid range is
			// returned instead of dereferencing null.
			if (name != null) return name.GetRange();
			return TextRange.InvalidRange;
		}

		public override bool HasAttributes {
			// Attributes count as present whenever the attribute section child exists, without
			// checking whether that section holds any entries.
			get { return AttributesInternal != null; }
		}

		public IType ReturnType {
			get { return GetManager().Predefined.Type.Void; }
		}

		public void Accept(DeclaredElementVisitor visitor) {
			visitor.VisitConstructor(this);
		}

		public DeclaredElementType GetElementType() {
			return DeclaredElementType.CONSTRUCTOR;
		}

		public void AddGlobalDeclarations(IWritableSymbolTable table, int level) {
			ResolveUtil.AddDeclarations(table, this, level);
		}

		/// <summary>
		/// Adds nothing relative to a position inside the constructor, because
		/// AddGlobalDeclarations already adds its declarations for the whole scope.
		/// </summary>
		public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level) {
		}

		public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level) {
		}

		public IParameter[] Parameters {
			get {
				return SharedImplUtil.Parameters(ParameterDeclarations);
			}
		}

		public InvocableSignature Signature {
			// A new signature object is built on every access, so two reads are never the same
			// instance.
			get { return new InvocableSignature(this); }
		}

		public int GetParameterIndex(IParameter parameter) {
			// The index is the parameter's position among the children of the Params node; the
			// argument must be a TreeElement or the cast throws.
			return ((CompositeElement)Params).GetIndexByChildAndRole((TreeElement)parameter);
		}
		
		public bool IsPredefined { get { return false; } }

		public override void RemoveParameterDeclaration(IParameterDeclaration param) {
			// The shared list helper is given the child role of the list (CSHARP_ARGUMENTS here),
			// the role of its items and the role of the comma separators.
			SharedImplUtil.RemoveListItem(this, ChildRole.CSHARP_ARGUMENTS,
				ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, param);
		}

		public override IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
			// Insertion also passes the COMMA token type for separators, and the node the helper
			// returns is what this method hands back.
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemAfter(this, ChildRole.CSHARP_ARGUMENTS,
					ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}

		public override IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemBefore(this, ChildRole.CSHARP_ARGUMENTS,
					ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}
		
		public override IBlock SetBody(IBlock param) {
			return SharedImplUtil.SetFunctionBody(this, param);
		}

		public IVariable[] LocalVariables {
			get {
				IParameter[] parameters = Parameters;
				// With no parameters a shared empty array is returned instead of allocating a new
				// one.
				if (parameters.Length == 0) return EmptyArray.VARIABLE;
				IVariable[] result = new IVariable[parameters.Length];
				// Copying into a fresh IVariable[] gives the result a real IVariable element type;
				// returning the IParameter[] itself through array covariance would make storing a
				// non-parameter variable into it throw.
				parameters.CopyTo(result, 0);
				return result;
			}
		}
		
		public IDocCommentBlockNode GetDocCommentBlockNode() {
			return XMLDocUtil.GetDocCommentBlockNode(this);
		}

		public void SetDocCommentBlockNode(IDocCommentBlockNode node) {
			XMLDocUtil.SetDocCommentBlockNode(this, node);
		}
	}
}
