/*
 * Tree node for a literal expression. GetChildRole gives role LITERAL (101) to a child of any of
 * eight token types (Nothing, string, False, True, date, integer, floating-point and char) and 0
 * to anything else. The Literal property fetches the child holding that role as an ITokenNode, and
 * visitors are routed to the literal-expression visits.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal abstract class LiteralExpressionStub : VBExpressionBase, ILiteralExpressionNode, ILiteralExpression
	{
		public const short LITERAL = 101;

		public LiteralExpressionStub() : base(ElementType.LITERAL_EXPRESSION)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitLiteralExpression(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitLiteralExpressionNode(this);
		}

		/// <summary>
		/// These eight token types match the ones LiteralExpression turns into constants, so a
		/// child found by Literal always has a parser there.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if(child.type == TokenType.NOTHING_KEYWORD)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.STRING_LITERAL)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.FALSE_KEYWORD)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.TRUE_KEYWORD)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.DATE_LITERAL)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.INTEGER_LITERAL)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.FLOATPOINT_LITERAL)
			{
				return LITERAL;
			} else
			if(child.type == TokenType.CHAR_LITERAL)
			{
				return LITERAL;
			}
			return 0;
		}


		public ITokenNode Literal
		{
			get
			{
				return (ITokenNode) this.FindChildByRole(LITERAL);
			}
		}


		public override string ToString()
		{
			return "ILiteralExpression";
		}
	}
}
