/*
 * Parses Visual Basic operator expressions by recursive descent, with one method per precedence
 * level running from Xor down to Mod; each level gets its operands from the next tighter level.
 * Each level with binary operators loops over them and wraps the tree built so far as the first
 * child of a new node, so operator chains come out left-associative. After the loop, a level
 * checks the current token against the shared follow set TokenBitset_14 and throws FollowsFailure
 * if the token is not in it. On a SyntaxError, a level that already holds a node attaches the
 * exception's partial tree to that node, records the node as the exception's result, and passes
 * both to handleErrorInExpression. A level that holds nothing rethrows to its caller.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
	internal abstract partial class VBParserGenerated
	{
		#region Method Declaration
		/// <summary>
		/// Entry point for a whole expression. The work starts at the loosest level, Xor, and the
		/// other levels are reached through the call chain.
		/// </summary>
		public virtual TreeElement parseExpression()
		{
			TokenNodeType tt;
			TreeElement _ = null;
			try {
				_ = parseExpressionLogXor();
				tt = myLexer.TokenType;
				// A null token type passes this check, so reaching the end of input right after an
				// expression is not a follow failure. Any other token must belong to
				// TokenBitset_14.
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage49());
				}
			}
			catch (SyntaxError ex) {
				// The two trees are merged in one direction only. If the exception carries no
				// tree, it takes the one built here; if it already carries one, that tree becomes
				// this method's result instead.
				if (ex.ParsingResult == null) ex.ParsingResult = _;
				else _ = ex.ParsingResult;
				// When neither side produced a tree there is nothing to recover into, so the error
				// goes on to the caller unchanged.
				if (_ == null) throw;
				// Unlike the per-level methods, this method returns the value that
				// handleErrorInExpression gives back, rather than the node it passed in.
				_ = handleErrorInExpression((CompositeElement) _, ex);
			}
			return _;
		}

		public virtual TreeElement parseExpressionLogXor()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionLogOr();
				// A non-composite operand is returned as it is, without the operator loop and
				// without the follow check below. The loop can only wrap a CompositeElement.
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					if (!ReferenceEquals(tt, TokenType.XOR_KEYWORD)) break;
					// Wrapping before matching keeps the chain left-associative. For example, `a
					// Xor b Xor c` first becomes XOR(a, Xor, b), and that node then becomes the
					// first child of XOR(XOR(a, Xor, b), Xor, c).
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_XOR_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					__ = match(TokenType.XOR_KEYWORD);
					_.AppendNewChild(__);
					__ = parseExpressionLogOr();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage50());
				}
			}
			catch (SyntaxError ex) {
				// When a nested call failed part-way, the partial subtree it reported is attached
				// as the last child of the node under construction. The text parsed so far
				// therefore stays in the tree.
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				// The value returned by handleErrorInExpression is ignored here. The method
				// returns _, the node that the exception now also refers to.
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionLogOr()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionLogAnd();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// Or and OrElse both produce LOGICAL_OR_EXPRESSION and differ only in the
					// keyword leaf. For example, `a Or b OrElse c` becomes
					// LOGICAL_OR(LOGICAL_OR(a, Or, b), OrElse, c).
					if (!ReferenceEquals(tt, TokenType.ORELSE_KEYWORD) && !ReferenceEquals(tt, TokenType.OR_KEYWORD)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_OR_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					tt = myLexer.TokenType;
					if (ReferenceEquals(tt, TokenType.OR_KEYWORD)) {
						__ = match(TokenType.OR_KEYWORD);
						_.AppendNewChild(__);
					}
					else if (ReferenceEquals(tt, TokenType.ORELSE_KEYWORD)) {
						__ = match(TokenType.ORELSE_KEYWORD);
						_.AppendNewChild(__);
					}
					else {
						// The node is cleared only when it has no children, so the catch block
						// rethrows instead of recovering into an empty node.
						if (_.firstChild == null) _ = null;
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage51());
					}
					__ = parseExpressionLogAnd();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage52());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionLogAnd()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionLogNot();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// And and AndAlso share LOGICAL_AND_EXPRESSION in the same way that Or and
					// OrElse share a node one level up. The right operand comes from the Not
					// level, so `a And Not b` nests the negation under the And node.
					if (!ReferenceEquals(tt, TokenType.AND_KEYWORD) && !ReferenceEquals(tt, TokenType.ANDALSO_KEYWORD)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_AND_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					tt = myLexer.TokenType;
					if (ReferenceEquals(tt, TokenType.AND_KEYWORD)) {
						__ = match(TokenType.AND_KEYWORD);
						_.AppendNewChild(__);
					}
					else if (ReferenceEquals(tt, TokenType.ANDALSO_KEYWORD)) {
						__ = match(TokenType.ANDALSO_KEYWORD);
						_.AppendNewChild(__);
					}
					else {
						if (_.firstChild == null) _ = null;
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage53());
					}
					__ = parseExpressionLogNot();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage54());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionLogNot()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				tt = myLexer.TokenType;
				// A leading Not is passed to parseLogicalNotExpression, and its result is cast to
				// CompositeElement. This level has no operator loop, so any repeated Not must be
				// handled inside that method.
				if (ReferenceEquals(tt, TokenType.NOT_KEYWORD)) {
					__ = parseLogicalNotExpression();
					_ = (CompositeElement) __;
				}
				else {
					// Without a leading Not, this level passes straight through to the relational
					// level.
					TreeElement _0 = parseExpressionRelational();
					if (!(_0 is CompositeElement)) return _0;
					_ = (CompositeElement) _0;
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage55());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionRelational()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				tt = myLexer.TokenType;
				// A TypeOf at the start of the expression goes to parseTypeOfIsExpression. That
				// result is not fed into the loop below, so trailing relational operators are left
				// for the follow check.
				if (ReferenceEquals(tt, TokenType.TYPEOF_KEYWORD)) {
					__ = parseTypeOfIsExpression();
					_ = (CompositeElement) __;
				}
				else {
					TreeElement _0 = parseExpressionShift();
					if (!(_0 is CompositeElement)) return _0;
					_ = (CompositeElement) _0;
					while (true) {
						tt = myLexer.TokenType;
						// Membership in TokenBitset_15 selects the shared RELATIONAL_EXPRESSION
						// node. The chain below then picks the exact comparison token among EQ,
						// NE, LT, GT, LE and GE.
						if (tt != null && TokenBitsets.TokenBitset_15[tt]) {
							CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.RELATIONAL_EXPRESSION);
							_1.AppendNewChild(_);
							_ = _1;
							tt = myLexer.TokenType;
							if (ReferenceEquals(tt, TokenType.EQ)) {
								__ = match(TokenType.EQ);
								_.AppendNewChild(__);
							}
							else if (ReferenceEquals(tt, TokenType.NE)) {
								__ = match(TokenType.NE);
								_.AppendNewChild(__);
							}
							else if (ReferenceEquals(tt, TokenType.LT)) {
								__ = match(TokenType.LT);
								_.AppendNewChild(__);
							}
							else if (ReferenceEquals(tt, TokenType.GT)) {
								__ = match(TokenType.GT);
								_.AppendNewChild(__);
							}
							else if (ReferenceEquals(tt, TokenType.LE)) {
								__ = match(TokenType.LE);
								_.AppendNewChild(__);
							}
							else if (ReferenceEquals(tt, TokenType.GE)) {
								__ = match(TokenType.GE);
								_.AppendNewChild(__);
							}
							else {
								if (_.firstChild == null) _ = null;
								throw new UnexpectedToken(ErrorMessages.GetErrorMessage56());
							}
							__ = parseExpressionShift();
							_.AppendNewChild(__);
							// Each branch continues the loop, so comparison, Like, TypeOf, Is and
							// IsNot can be mixed left to right. For example, `a = b Like c`
							// becomes LIKE(RELATIONAL(a, =, b), Like, c).
							continue;
						}
						if (ReferenceEquals(tt, TokenType.LIKE_KEYWORD)) {
							CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.LIKE_EXPRESSION);
							_1.AppendNewChild(_);
							_ = _1;
							__ = match(TokenType.LIKE_KEYWORD);
							_.AppendNewChild(__);
							__ = parseExpressionShift();
							_.AppendNewChild(__);
							continue;
						}
						if (ReferenceEquals(tt, TokenType.TYPEOF_KEYWORD)) {
							// Like the other branches, this one appends the current tree, so the
							// left-hand expression parsed so far is the first child of the
							// new TYPE_OF_IS_EXPRESSION node.
							CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_OF_IS_EXPRESSION);
							_1.AppendNewChild(_);
							_ = _1;
							__ = match(TokenType.TYPEOF_KEYWORD);
							_.AppendNewChild(__);
							// The auxiliary parser receives the new node itself, and any return
							// value it has is discarded. After it runs, Is and a type usage must
							// follow, so the right side is a type rather than a shift expression.
							parseTypeOfIsExpressionAux(_);
							__ = match(TokenType.IS_KEYWORD);
							_.AppendNewChild(__);
							__ = parseTypeUsage();
							_.AppendNewChild(__);
							continue;
						}
						// Is and IsNot build separate node kinds but are otherwise parsed the same
						// way. Both take a shift-level expression as the right operand.
						if (ReferenceEquals(tt, TokenType.IS_KEYWORD)) {
							CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.IS_EXPRESSION);
							_1.AppendNewChild(_);
							_ = _1;
							__ = match(TokenType.IS_KEYWORD);
							_.AppendNewChild(__);
							__ = parseExpressionShift();
							_.AppendNewChild(__);
							continue;
						}
						if (ReferenceEquals(tt, TokenType.ISNOT_KEYWORD)) {
							CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.IS_NOT_EXPRESSION);
							_1.AppendNewChild(_);
							_ = _1;
							__ = match(TokenType.ISNOT_KEYWORD);
							_.AppendNewChild(__);
							__ = parseExpressionShift();
							_.AppendNewChild(__);
							continue;
						}
						// Any other token ends the relational chain and falls through to the
						// follow check.
						break;
					}
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage57());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionShift()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionConcatenation();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// `<<` and `>>` share SHIFT_EXPRESSION. Their operands come from the
					// concatenation level, so `a & b << 2` shifts the whole concatenation.
					if (!ReferenceEquals(tt, TokenType.LTLT) && !ReferenceEquals(tt, TokenType.GTGT)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.SHIFT_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					tt = myLexer.TokenType;
					if (ReferenceEquals(tt, TokenType.LTLT)) {
						__ = match(TokenType.LTLT);
						_.AppendNewChild(__);
					}
					else if (ReferenceEquals(tt, TokenType.GTGT)) {
						__ = match(TokenType.GTGT);
						_.AppendNewChild(__);
					}
					else {
						if (_.firstChild == null) _ = null;
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage58());
					}
					__ = parseExpressionConcatenation();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage59());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionConcatenation()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionAdditive();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// This loop matches the AND token type, which is distinct from AND_KEYWORD
					// handled in parseExpressionLogAnd. Its operands are additive expressions.
					if (!ReferenceEquals(tt, TokenType.AND)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.CONCATENATION_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					__ = match(TokenType.AND);
					_.AppendNewChild(__);
					__ = parseExpressionAdditive();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage60());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionAdditive()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionModulus();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// The loop condition accepts MINUS or PLUS, while the dispatch below tests
					// PLUS first. For example, `a - b + c` becomes ADDITIVE(ADDITIVE(a, -, b), +,
					// c).
					if (!ReferenceEquals(tt, TokenType.MINUS) && !ReferenceEquals(tt, TokenType.PLUS)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.ADDITIVE_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					tt = myLexer.TokenType;
					if (ReferenceEquals(tt, TokenType.PLUS)) {
						__ = match(TokenType.PLUS);
						_.AppendNewChild(__);
					}
					else if (ReferenceEquals(tt, TokenType.MINUS)) {
						__ = match(TokenType.MINUS);
						_.AppendNewChild(__);
					}
					else {
						if (_.firstChild == null) _ = null;
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage61());
					}
					__ = parseExpressionModulus();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage62());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}

		public virtual TreeElement parseExpressionModulus()
		{
			TokenNodeType tt;
			CompositeElement _ = null;
			TreeElement __ = null;
			try {
				TreeElement _0 = parseExpressionIntDivision();
				if (!(_0 is CompositeElement)) return _0;
				_ = (CompositeElement) _0;
				while (true) {
					tt = myLexer.TokenType;
					// Mod binds tighter than + and -. Its operands come from
					// parseExpressionIntDivision, so `a Mod b` nests under any surrounding
					// additive node.
					if (!ReferenceEquals(tt, TokenType.MOD_KEYWORD)) break;
					CompositeElement _1 = TreeElementFactory.CreateCompositeElement(ElementType.MODULUS_EXPRESSION);
					_1.AppendNewChild(_);
					_ = _1;
					__ = match(TokenType.MOD_KEYWORD);
					_.AppendNewChild(__);
					__ = parseExpressionIntDivision();
					_.AppendNewChild(__);
				}
				tt = myLexer.TokenType;
				// This follow check runs after the Mod loop, as on every other level. A stray
				// token after a complete Mod chain is therefore reported here before it is
				// reported at the outer levels.
				if (tt != null && !(TokenBitsets.TokenBitset_14[tt])) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage63());
				}
			}
			catch (SyntaxError ex) {
				if (ex.ParsingResult != null && _ != null) {
					_.AppendNewChild(ex.ParsingResult);
				}
				if (_ != null) ex.ParsingResult = _;
				if (_ != null) handleErrorInExpression(_, ex);
				else throw;
			}
			return _;
		}
		#endregion
	}
}
