using JetBrains.MelbeTra.Lexing;
using System;

using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	/// <summary>
	/// Tree node for a method's parameter list: parameters separated by commas, without the
	/// parentheses, which belong to the owning declaration.
	/// </summary>
	internal class FormalParameterListStub : CompositeElement, IFormalParameterListNode {

		public const ChildRole CSHARP_PARAMETER = ChildRole.CSHARP_PARAMETER;

		public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

		internal FormalParameterListStub() : base(ElementType.FORMAL_PARAMETER_LIST) {
		}

		public override void Accept(TreeNodeVisitor visitor) {
			visitor.VisitFormalParameterListNode(this);
		}

		/// <summary>
		/// Only formal parameter nodes and commas get a role; any other child, such as a
		/// parenthesis, gets NONE and is absent from both arrays.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child) {
			switch (child.type) {
				case CSharpTokenType.COMMA:
					return CSHARP_COMMA;

				case ElementType.PARAMETER_DECLARATION:
					return CSHARP_PARAMETER;
			}

			return ChildRole.NONE;
		}


		public ITokenNode[] Comma { get {
			return (ITokenNode[]) FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode);
		}}


		public IParameterDeclarationNode[] ParameterDeclarations { get {
			// An empty list returns the shared empty array rather than null.
			return (IParameterDeclarationNode[]) FindChildrenByRole(ChildRole.CSHARP_PARAMETER, EmptyArrays.EMPTY_IParameterDeclarationNode);
		}}


		/// <summary>
		/// "param, anchor"; with no anchor the parameter goes last.
		/// </summary>
		public virtual IParameterDeclarationNode AddParameterDeclarationBefore(IParameterDeclarationNode param, IParameterDeclarationNode anchor) {
			return (IParameterDeclarationNode) ChildRoleUtil.AddItemBefore(this, param, anchor, CSHARP_PARAMETER, CSharpTokenType.COMMA, ChildRole.NONE);
		}

		/// <summary>
		/// "anchor, param"; with no anchor the parameter goes first.
		/// </summary>
		public virtual IParameterDeclarationNode AddParameterDeclarationAfter(IParameterDeclarationNode param, IParameterDeclarationNode anchor) {
			return (IParameterDeclarationNode) ChildRoleUtil.AddItemAfter(this, param, anchor, CSHARP_PARAMETER, CSharpTokenType.COMMA, ChildRole.NONE);
		}

		/// <summary>
		/// Removes the parameter together with the comma that separates it from its neighbour.
		/// </summary>
		public virtual void RemoveParameterDeclaration(IParameterDeclarationNode param) {
			ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
		}

		public override string ToString() {
			return "IFormalParameterList";
		}
	}
}
