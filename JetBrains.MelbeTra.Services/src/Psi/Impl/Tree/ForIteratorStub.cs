/*
 * Models the update part of a for-loop as a node whose children are tagged by role: GetChildRole
 * labels each child as an expression, a comma or nothing, the Comma and Expressions properties
 * collect children by those roles, and the add and remove methods hand edits to ChildRoleUtil with
 * the comma as separator.
 */
using JetBrains.MelbeTra.Lexing;
using System;

using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	/// <summary>
	/// Tree node for the update expressions of a for-loop: expressions separated by commas.
	/// </summary>
	internal class ForIteratorStub : CompositeElement, IForIteratorNode {

		public const ChildRole EXPR = ChildRole.CSHARP_FOR_ITERATOR;
		public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

		internal ForIteratorStub() : base(ElementType.FOR_ITERATOR) {
		}

		public override void Accept(TreeNodeVisitor visitor) {
			visitor.VisitForIteratorNode(this);
		}

		public override ChildRole GetChildRole(TreeElement child) {
			switch (child.type) {
				// Children whose type code is in this list get the EXPR role; a type missing here
				// would not show up in Expressions.
				case 164: case 167: case 169: case 170: case 175: case 176: case 177: case 178: case 181: case 183: case 187: case 188: case 189: case 200: case 206: case 226: case 227: 
				case 231: case 242: case 245: case 248: case 249: case 254: case 256: case 258: case 264: case 268: case 269: case 270: case 272: case 277: case 278: case 279:
					return EXPR;

				case CSharpTokenType.COMMA:
					return CSHARP_COMMA;
			}

			return ChildRole.NONE;
		}

		public ITokenNode[] Comma { get {
			return (ITokenNode[]) FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode);
		}}


		public IExpressionNode[] Expressions { get {
			// CSHARP_FOR_ITERATOR equals EXPR, so this returns exactly the children tagged EXPR
			// above.
			return (IExpressionNode[]) FindChildrenByRole(ChildRole.CSHARP_FOR_ITERATOR, EmptyArrays.EMPTY_IExpressionNode);
		}}


		public virtual IExpressionNode AddExpressionBefore(IExpressionNode param, IExpressionNode anchor) {
			return (IExpressionNode) ChildRoleUtil.AddItemBefore(this, param, anchor, EXPR, CSharpTokenType.COMMA, ChildRole.NONE);
		}

		public virtual IExpressionNode AddExpressionAfter(IExpressionNode param, IExpressionNode anchor) {
			return (IExpressionNode) ChildRoleUtil.AddItemAfter(this, param, anchor, EXPR, CSharpTokenType.COMMA, ChildRole.NONE);
		}

		public virtual void RemoveExpression(IExpressionNode param) {
			// The comma token type is passed so ChildRoleUtil can deal with the separator as well.
			ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
		}

		public override string ToString() {
			return "IForIterator";
		}
	}
}
