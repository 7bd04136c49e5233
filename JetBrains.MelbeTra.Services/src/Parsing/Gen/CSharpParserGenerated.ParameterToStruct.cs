/*
 * Recursive-descent parsing routines for declarations, expressions and statements. Most of them
 * look at myLexer.TokenType, consume tokens with match or nested parse calls, and append each
 * result as a child of a composite node created with a fixed element type number, so children
 * appear in source order. When a SyntaxError is thrown, the partial tree carried by the exception
 * is adopted into the current node, and that node is then placed back on the exception, so each
 * outer caller receives the deepest partial tree. Several rules recover instead of rethrowing:
 * their handleErrorIn method appends an error element and skips tokens into it up to a follow
 * token, and the rule then returns normally. Void Aux and Internal methods append into a result
 * node owned by the caller instead of creating their own.
 */
namespace JetBrains.MelbeTra.Parsing.Gen
{
	internal abstract partial class CSharpParserGenerated
	{
		/// <summary>
		/// Builds a parameter node (type 247) from caller-parsed attrs, then optional modifier
		/// tokens, a type usage and an identifier. Modifiers come as 58 optionally followed by 63
		/// or 56, or as 63 or 56 optionally followed by 58, so there are at most two of them. For
		/// example, 56 58 and 58 63 are both accepted, but 56 is never paired with 63. Errors are
		/// recovered locally, and the node is returned with an error element inside.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseParameterDeclaration(Psi.Impl.Tree.TreeElement attrs)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(247);
				// Attributes are parsed by the caller and adopted here, so they become the node's
				// first child.
				if (attrs != null)
				{
					treeElement = attrs;
					compositeElement.AppendNewChild(treeElement);
				}
				num = myLexer.TokenType;
				// The whole modifier block is optional; any other token goes straight on to the
				// type usage.
				if (num == 56 || num == 58 || num == 63)
				{
					num = myLexer.TokenType;
					if (num == 58)
					{
						treeElement = match(58);
						compositeElement.AppendNewChild(treeElement);
						num = myLexer.TokenType;
						// After 58 a second modifier is optional, and only 56 or 63 is accepted as
						// that second token.
						if (num == 56 || num == 63)
						{
							num = myLexer.TokenType;
							if (num == 63)
							{
								treeElement = match(63);
								compositeElement.AppendNewChild(treeElement);
							}
							else if (num == 56)
							{
								treeElement = match(56);
								compositeElement.AppendNewChild(treeElement);
							}
							else
							{
								if (compositeElement.firstChild == null)
								{
									compositeElement = null;
								}
								throw new UnexpectedToken(ErrorMessages.GetErrorMessage102());
							}
						}
					}
					else if (num == 63)
					{
						treeElement = match(63);
						compositeElement.AppendNewChild(treeElement);
						num = myLexer.TokenType;
						if (num == 58)
						{
							treeElement = match(58);
							compositeElement.AppendNewChild(treeElement);
						}
					}
					else if (num == 56)
					{
						treeElement = match(56);
						compositeElement.AppendNewChild(treeElement);
						num = myLexer.TokenType;
						if (num == 58)
						{
							treeElement = match(58);
							compositeElement.AppendNewChild(treeElement);
						}
					}
					else
					{
						if (compositeElement.firstChild == null)
						{
							compositeElement = null;
						}
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage103());
					}
				}
				// The type and the name are mandatory. If either sub-parser throws, its partial
				// node reaches the catch below through ex.ParsingResult.
				treeElement = parseTypeUsage();
				compositeElement.AppendNewChild(treeElement);
				treeElement = parseIdentifier();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				// Follow check: a non-positive token type (end of input) always passes. Any
				// positive token other than 96, 94 or 90 raises FollowsFailure, which is caught
				// below and recovered.
				if (num > 0 && num != 96 && num != 94 && num != 90)
				{
					throw new FollowsFailure(ErrorMessages.GetErrorMessage104());
				}
			}
			catch (SyntaxError ex)
			{
				// The failing sub-parser's partial tree is appended first. The exception is then
				// repointed at this node, so anyone who later reads ParsingResult sees the whole
				// parameter rather than a fragment.
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				if (compositeElement != null)
				{
					// Recovery replaces the rethrow. The method falls through to return the node,
					// and the caller continues as if the parameter had parsed.
					handleErrorInParameterDeclaration(compositeElement, ex);
				}
				else
				{
					// Without a node there is nothing to hold an error element, so the error goes
					// up to the caller unchanged.
					throw ex;
				}
			}
			return compositeElement;
		}
		/// <summary>
		/// Appends an error element labelled with the exception message, then moves tokens into it
		/// with skip until it reaches end of input, one of 96, 94 or 90, or a token that IsInFollow
		/// accepts. For example, with the tokens A B 96 remaining, A and B go into the error
		/// element and 96 is left for the caller.
		/// </summary>
		protected virtual void handleErrorInParameterDeclaration(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			// This stop set matches the follow check in parseParameterDeclaration, so recovery
			// halts at exactly the tokens that rule would have accepted after a parameter.
			while (num > 0 && num != 96 && num != 94 && num != 90 && !IsInFollow(num))
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// Parses token 89, an expression and token 90 into node 248. It has no local recovery: if
		/// 90 is missing, the node holding 89 and the expression rides out on the exception.
		/// </summary>
		protected virtual Psi.Impl.Tree.TreeElement parseParenthesizedExpressionInternal()
		{
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(248);
				treeElement = match(89);
				compositeElement.AppendNewChild(treeElement);
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
				treeElement = match(90);
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				// The partial tree left on the exception by the failing call is adopted, so
				// already consumed tokens stay in this node.
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 249 is a primary expression followed by exactly one of the tokens 119 or 120. Any
		/// other token there raises UnexpectedToken.
		/// </summary>
		protected virtual Psi.Impl.Tree.TreeElement parsePostfixOperatorExpressionInternal()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(249);
				treeElement = parsePrimaryExpression();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num == 119)
				{
					treeElement = match(119);
					compositeElement.AppendNewChild(treeElement);
				}
				else
				{
					if (num != 120)
					{
						// The node is dropped only if nothing has been appended yet. A dropped
						// node leaves the catch below unable to adopt anything, so the exception
						// keeps its own ParsingResult.
						if (compositeElement.firstChild == null)
						{
							compositeElement = null;
						}
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage105());
					}
					treeElement = match(120);
					compositeElement.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 250 holds a single keyword token (54, 71, 15 or 86), or the tokens that
		/// parseNumericType appends for any token in TokenBitset_33. The tests run in order and the
		/// first one that holds is taken, so 54 and 71 are matched directly even if the bitset also
		/// contains them.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parsePredefinedTypeReference()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(250);
				num = myLexer.TokenType;
				if (num == 54)
				{
					treeElement = match(54);
					compositeElement.AppendNewChild(treeElement);
				}
				else if (num == 71)
				{
					treeElement = match(71);
					compositeElement.AppendNewChild(treeElement);
				}
				else if (num > 0 && TokenBitsets.TokenBitset_33[(int)num])
				{
					parseNumericType(compositeElement);
				}
				else if (num == 15)
				{
					treeElement = match(15);
					compositeElement.AppendNewChild(treeElement);
				}
				else
				{
					if (num != 86)
					{
						// Nothing has been appended on this path, so the node is always nulled
						// here. The new UnexpectedToken then leaves the catch with a null
						// ParsingResult.
						if (compositeElement.firstChild == null)
						{
							compositeElement = null;
						}
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage106());
					}
					treeElement = match(86);
					compositeElement.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Wraps the predefined type reference in node 196. If the reference fails on an unexpected
		/// token, its 250 node is dropped, and this empty 196 node becomes the exception's
		/// ParsingResult.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parsePredefinedTypeUsage()
		{
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(196);
				treeElement = parsePredefinedTypeReference();
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Dispatches on the current token to one sub-parser and returns that result directly,
		/// without creating a node of its own. Branches are tested top to bottom, so a token in
		/// both TokenBitset_34 and TokenBitset_22 is parsed as a literal.
		/// </summary>
		protected virtual Psi.Impl.Tree.TreeElement parsePrimaryExpressionInternal()
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				num = myLexer.TokenType;
				if (num > 0 && TokenBitsets.TokenBitset_34[(int)num])
				{
					treeElement = parseLiteralExpression();
				}
				else if (num > 0 && TokenBitsets.TokenBitset_22[(int)num])
				{
					treeElement = parseReferenceExpression();
				}
				else if (num == 89)
				{
					treeElement = parseParenthesizedExpression();
				}
				else if (num == 74)
				{
					treeElement = parseThisExpression();
				}
				else if (num == 14)
				{
					treeElement = parseBaseExpression();
				}
				else if (num == 52)
				{
					// The matched keyword token is passed to parseCreationExpression as its first
					// leading argument so the creation expression adopts it.
					treeElement = match(52);
					treeElement = parseCreationExpression(treeElement, null);
				}
				else if (num == 78)
				{
					treeElement = parseTypeofExpression();
				}
				else if (num == 21)
				{
					treeElement = parseCheckedExpression();
				}
				else if (num == 81)
				{
					treeElement = parseUncheckedExpression();
				}
				else if (num == 68)
				{
					treeElement = parseUnsafeCodeSizeOfExpression();
				}
				else if (num > 0 && TokenBitsets.TokenBitset_35[(int)num])
				{
					treeElement = parsePostfixOperatorExpression();
				}
				else if (num > 0 && TokenBitsets.TokenBitset_35[(int)num])
				{
					treeElement = parseElementAccessExpression();
				}
				else if (num > 0 && TokenBitsets.TokenBitset_35[(int)num])
				{
					treeElement = parseInvocationExpression();
				}
				else
				{
					if (num <= 0 || !TokenBitsets.TokenBitset_35[(int)num])
					{
						// This error is raised bare: treeElement is still null here, so the catch
						// sets nothing useful on the exception.
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage107());
					}
					treeElement = parseUnsafeCodePointerAccessExpression();
				}
			}
			catch (SyntaxError ex)
			{
				// treeElement holds a value at this point only if match(52) succeeded and
				// parseCreationExpression then threw. In that case the matched keyword token
				// becomes the partial result, unless the creation parser already supplied one.
				if (ex.ParsingResult == null)
				{
					ex.ParsingResult = treeElement;
				}
				throw ex;
			}
			return treeElement;
		}
		/// <summary>
		/// Node 251 is an identifier, token 98 and an expression. Afterwards the next token must be
		/// 96 or 90, or input must have ended; otherwise the error is recovered locally.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parsePropertyAssignment()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(251);
				treeElement = parseIdentifier();
				compositeElement.AppendNewChild(treeElement);
				treeElement = match(98);
				compositeElement.AppendNewChild(treeElement);
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num > 0 && num != 96 && num != 90)
				{
					throw new FollowsFailure(ErrorMessages.GetErrorMessage108());
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				if (compositeElement != null)
				{
					handleErrorInPropertyAssignment(compositeElement, ex);
				}
				else
				{
					throw ex;
				}
			}
			return compositeElement;
		}
		/// <summary>
		/// Skips into the error element until end of input, token 96 or 90, or a token accepted by
		/// IsInFollow, which mirrors the follow check in parsePropertyAssignment.
		/// </summary>
		protected virtual void handleErrorInPropertyAssignment(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			while (num > 0 && num != 96 && num != 90 && !IsInFollow(num))
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// The caller has already parsed the attributes, modifiers, type t, owner and name, and
		/// this method adopts them. It then parses token 91, the accessors (appended straight into
		/// the node) and token 92. A null attrs or mods is skipped, but t, owner and name are
		/// appended unconditionally.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parsePropertyDeclaration(Psi.Impl.Tree.TreeElement attrs, Psi.Impl.Tree.TreeElement mods, Psi.Impl.Tree.TreeElement t, Psi.Impl.Tree.TreeElement owner, Psi.Impl.Tree.TreeElement name)
		{
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(252);
				if (attrs != null)
				{
					treeElement = attrs;
					compositeElement.AppendNewChild(treeElement);
				}
				if (mods != null)
				{
					treeElement = mods;
					compositeElement.AppendNewChild(treeElement);
				}
				treeElement = t;
				compositeElement.AppendNewChild(treeElement);
				treeElement = owner;
				compositeElement.AppendNewChild(treeElement);
				treeElement = name;
				compositeElement.AppendNewChild(treeElement);
				treeElement = match(91);
				compositeElement.AppendNewChild(treeElement);
				parseAccessorDeclarations(compositeElement);
				treeElement = match(92);
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (t != null && t.Parent == null)
				{
					compositeElement.AppendNewChild(t);
					if (owner != null)
					{
						compositeElement.AppendNewChild(owner);
					}
					if (name != null)
					{
						compositeElement.AppendNewChild(name);
					}
				}
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 253 is token 93, zero or more 96 tokens and token 94. For example, 93 96 96 94
		/// yields four children, and 93 94 yields two.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseRankSpecifier()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(253);
				treeElement = match(93);
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				while (num == 96)
				{
					treeElement = match(96);
					compositeElement.AppendNewChild(treeElement);
					num = myLexer.TokenType;
				}
				treeElement = match(94);
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 254 is built in one of two ways. For token 5 it holds an identifier, plus a type
		/// argument list when IsTypeArgumentListInExpression agrees. For tokens in TokenBitset_23,
		/// parseMemberAccessAux appends directly into this node.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseReferenceExpression()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(254);
				num = myLexer.TokenType;
				if (num == 5)
				{
					treeElement = parseIdentifier();
					compositeElement.AppendNewChild(treeElement);
					// The type argument list is parsed only when the lookahead predicate approves.
					// Otherwise the following tokens are left untouched for the enclosing
					// expression.
					if (IsTypeArgumentListInExpression())
						compositeElement.AppendNewChild(parseTypeArgumentList());
				}
				else
				{
					if (num <= 0 || !TokenBitsets.TokenBitset_23[(int)num])
					{
						if (compositeElement.firstChild == null)
						{
							compositeElement = null;
						}
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage109());
					}
					parseMemberAccessAux(compositeElement);
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 255 wraps the caller's qualifier, then optionally token 97 and an identifier.
		/// Without 97 the node holds only the qualifier. The catch re-adopts the qualifier if it
		/// never got a parent.
		/// </summary>
		protected virtual Psi.Impl.Tree.TreeElement parseReferenceNameInternal(Psi.Impl.Tree.TreeElement qualifier)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(255);
				treeElement = qualifier;
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num == 97)
				{
					treeElement = match(97);
					compositeElement.AppendNewChild(treeElement);
					treeElement = parseIdentifier();
					compositeElement.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				if (qualifier != null && qualifier.Parent == null)
				{
					compositeElement.AppendNewChild(qualifier);
				}
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 256 is an expression, one operator token out of 100, 99, 114 or 115, and a second
		/// expression. Both operands are parsed through parseExpression.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseRelationalExpression()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(256);
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num == 100)
				{
					treeElement = match(100);
					compositeElement.AppendNewChild(treeElement);
				}
				else if (num == 99)
				{
					treeElement = match(99);
					compositeElement.AppendNewChild(treeElement);
				}
				else if (num == 114)
				{
					treeElement = match(114);
					compositeElement.AppendNewChild(treeElement);
				}
				else if (num == 115)
				{
					treeElement = match(115);
					compositeElement.AppendNewChild(treeElement);
				}
				else
				{
					if (compositeElement.firstChild == null)
					{
						compositeElement = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage110());
				}
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Appends either an expression (for a token in TokenBitset_3) or a multiple local variable
		/// declaration (for a token in TokenBitset_22) into the caller's result. TokenBitset_3 is
		/// tested first, so a token in both sets starts an expression. Afterwards the next token
		/// must be 90, or input must have ended.
		/// </summary>
		protected virtual void parseResourceAcquisitionInternal(Psi.Impl.Tree.CompositeElement result)
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				num = myLexer.TokenType;
				if (num > 0 && TokenBitsets.TokenBitset_3[(int)num])
				{
					treeElement = parseExpression();
					result.AppendNewChild(treeElement);
				}
				else
				{
					if (num <= 0 || !TokenBitsets.TokenBitset_22[(int)num])
					{
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage111());
					}
					treeElement = parseMultipleLocalVariableDeclaration();
					result.AppendNewChild(treeElement);
				}
				num = myLexer.TokenType;
				if (num > 0 && num != 90)
				{
					throw new FollowsFailure(ErrorMessages.GetErrorMessage112());
				}
			}
			catch (SyntaxError ex)
			{
				// The partial tree from the failing sub-parser is appended to the caller's node
				// before recovery, so the tokens it consumed stay in the tree. This method owns no
				// node, so ParsingResult is left as it is.
				if (ex.ParsingResult != null && result != null)
				{
					result.AppendNewChild(ex.ParsingResult);
				}
				if (result != null)
				{
					handleErrorInResourceAcquisition(result, ex);
				}
				else
				{
					throw ex;
				}
			}
		}
		/// <summary>
		/// Skips into the error element until end of input, token 90, or a token IsInFollow
		/// accepts.
		/// </summary>
		protected virtual void handleErrorInResourceAcquisition(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			while (num > 0 && num != 90 && !IsInFollow(num))
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// Node 257 is token 64, an expression only when the current token is in TokenBitset_3, and
		/// token 95. The token after the statement must then be in TokenBitset_10.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseReturnStatement()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(257);
				treeElement = match(64);
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num > 0 && TokenBitsets.TokenBitset_3[(int)num])
				{
					treeElement = parseExpression();
					compositeElement.AppendNewChild(treeElement);
				}
				treeElement = match(95);
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				// For example, if the token after 95 is outside TokenBitset_10, FollowsFailure is
				// caught below. The complete statement gets an error element appended, and tokens
				// are skipped until one in TokenBitset_10 or one IsInFollow accepts.
				if (num > 0 && !TokenBitsets.TokenBitset_10[(int)num])
				{
					throw new FollowsFailure(ErrorMessages.GetErrorMessage113());
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				if (compositeElement != null)
				{
					handleErrorInReturnStatement(compositeElement, ex);
				}
				else
				{
					throw ex;
				}
			}
			return compositeElement;
		}
		/// <summary>
		/// The stop set is TokenBitset_10 plus IsInFollow, the same set the statement's follow
		/// check accepts.
		/// </summary>
		protected virtual void handleErrorInReturnStatement(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			while (num > 0 && !TokenBitsets.TokenBitset_10[(int)num] && !IsInFollow(num))
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// Appends an if statement for token 42 or a switch statement for token 73, and raises
		/// UnexpectedToken for anything else. The catch rethrows untouched, so recovery is left to
		/// the caller.
		/// </summary>
		public virtual void parseSelectionStatementAux(Psi.Impl.Tree.CompositeElement result)
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				num = myLexer.TokenType;
				if (num == 42)
				{
					treeElement = parseIfStatement();
					result.AppendNewChild(treeElement);
				}
				else
				{
					if (num != 73)
					{
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage114());
					}
					treeElement = parseSwitchStatement();
					result.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Node 258 is an expression, one of the tokens 122 or 121, and a second expression.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseShiftExpression()
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(258);
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num == 122)
				{
					treeElement = match(122);
					compositeElement.AppendNewChild(treeElement);
				}
				else
				{
					if (num != 121)
					{
						if (compositeElement.firstChild == null)
						{
							compositeElement = null;
						}
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage115());
					}
					treeElement = match(121);
					compositeElement.AppendNewChild(treeElement);
				}
				treeElement = parseExpression();
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Node 259 holds the optional attrs and mods, then everything parseSignOperatorDeclarator
		/// appends (including the caller-parsed type), then the function body.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseSignOperatorDeclaration(Psi.Impl.Tree.TreeElement attrs, Psi.Impl.Tree.TreeElement mods, Psi.Impl.Tree.TreeElement type)
		{
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(259);
				if (attrs != null)
				{
					treeElement = attrs;
					compositeElement.AppendNewChild(treeElement);
				}
				if (mods != null)
				{
					treeElement = mods;
					compositeElement.AppendNewChild(treeElement);
				}
				parseSignOperatorDeclarator(compositeElement, type);
				parseFunctionBody(compositeElement);
			}
			catch (SyntaxError ex)
			{
				// parseSignOperatorDeclarator already attaches the type when it fails, so this
				// check adds the type only if failure came before the declarator ran. The type
				// therefore appears at most once.
				if (type != null && type.Parent == null)
				{
					compositeElement.AppendNewChild(type);
				}
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Appends the caller-parsed type t, token 55, one sign token, 89, a formal parameter list
		/// and 90 into the caller's node, in that order. If it fails before t is appended, the
		/// catch attaches t first and then rethrows.
		/// </summary>
		public virtual void parseSignOperatorDeclarator(Psi.Impl.Tree.CompositeElement result, Psi.Impl.Tree.TreeElement t)
		{
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				treeElement = t;
				result.AppendNewChild(treeElement);
				treeElement = match(55);
				result.AppendNewChild(treeElement);
				parseSignOperatorSign(result);
				treeElement = match(89);
				result.AppendNewChild(treeElement);
				treeElement = parseFormalParameterList();
				result.AppendNewChild(treeElement);
				treeElement = match(90);
				result.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (t != null && t.Parent == null)
				{
					result.AppendNewChild(t);
				}
				throw ex;
			}
		}
		/// <summary>
		/// Appends exactly one operator token chosen from a fixed list, and raises UnexpectedToken
		/// otherwise. It has no local recovery.
		/// </summary>
		public virtual void parseSignOperatorSign(Psi.Impl.Tree.CompositeElement result)
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				num = myLexer.TokenType;
				if (num == 101)
				{
					treeElement = match(101);
					result.AppendNewChild(treeElement);
				}
				else if (num == 102)
				{
					treeElement = match(102);
					result.AppendNewChild(treeElement);
				}
				else if (num == 119)
				{
					treeElement = match(119);
					result.AppendNewChild(treeElement);
				}
				else if (num == 120)
				{
					treeElement = match(120);
					result.AppendNewChild(treeElement);
				}
				else if (num == 76)
				{
					treeElement = match(76);
					result.AppendNewChild(treeElement);
				}
				else if (num == 35)
				{
					treeElement = match(35);
					result.AppendNewChild(treeElement);
				}
				else if (num == 107)
				{
					treeElement = match(107);
					result.AppendNewChild(treeElement);
				}
				else if (num == 108)
				{
					treeElement = match(108);
					result.AppendNewChild(treeElement);
				}
				else if (num == 112)
				{
					treeElement = match(112);
					result.AppendNewChild(treeElement);
				}
				else if (num == 109)
				{
					treeElement = match(109);
					result.AppendNewChild(treeElement);
				}
				else if (num == 110)
				{
					treeElement = match(110);
					result.AppendNewChild(treeElement);
				}
				else if (num == 111)
				{
					treeElement = match(111);
					result.AppendNewChild(treeElement);
				}
				else if (num == 122)
				{
					treeElement = match(122);
					result.AppendNewChild(treeElement);
				}
				else if (num == 121)
				{
					treeElement = match(121);
					result.AppendNewChild(treeElement);
				}
				else if (num == 113)
				{
					treeElement = match(113);
					result.AppendNewChild(treeElement);
				}
				else if (num == 116)
				{
					treeElement = match(116);
					result.AppendNewChild(treeElement);
				}
				else if (num == 99)
				{
					treeElement = match(99);
					result.AppendNewChild(treeElement);
				}
				else if (num == 100)
				{
					treeElement = match(100);
					result.AppendNewChild(treeElement);
				}
				else if (num == 115)
				{
					treeElement = match(115);
					result.AppendNewChild(treeElement);
				}
				else if (num == 114)
				{
					treeElement = match(114);
					result.AppendNewChild(treeElement);
				}
				else if (num == 105)
				{
					treeElement = match(105);
					result.AppendNewChild(treeElement);
				}
				else
				{
					if (num != 106)
					{
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage116());
					}
					treeElement = match(106);
					result.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Node 260 starts with the catch keyword the caller already matched. It continues with 89,
		/// the exception declaration (appended directly into the node), 90 and a block. The keyword
		/// is re-adopted if failure came before it was appended.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseSpecificCatchClause(Psi.Impl.Tree.TreeElement catchKeyword)
		{
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(260);
				treeElement = catchKeyword;
				compositeElement.AppendNewChild(treeElement);
				treeElement = match(89);
				compositeElement.AppendNewChild(treeElement);
				parseExceptionDeclarationAux(compositeElement);
				treeElement = match(90);
				compositeElement.AppendNewChild(treeElement);
				treeElement = parseBlock();
				compositeElement.AppendNewChild(treeElement);
			}
			catch (SyntaxError ex)
			{
				if (catchKeyword != null && catchKeyword.Parent == null)
				{
					compositeElement.AppendNewChild(catchKeyword);
				}
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Temporarily sets myCurrentContext to STATEMENTAUX while it parses. Tokens in
		/// TokenBitset_36 go to parseEmbeddedStatementNoIdentifier, and tokens in TokenBitset_37 go
		/// to parseDeclarationOrExpressionOrLabelStatement. TokenBitset_36 is tested first. Errors
		/// are recovered into the caller's result.
		/// </summary>
		[CSharpParserGenerated.ParsingContextAttribute(CSharpParserGenerated.ParsingContext.STATEMENTAUX)]
		public virtual void parseStatementAux(Psi.Impl.Tree.CompositeElement result)
		{
			short num;
			CSharpParserGenerated.ParsingContext parsingContext = myCurrentContext;
			myCurrentContext = CSharpParserGenerated.ParsingContext.STATEMENTAUX;
			try
			{
				try
				{
					num = myLexer.TokenType;
					if (num > 0 && TokenBitsets.TokenBitset_36[(int)num])
					{
						parseEmbeddedStatementNoIdentifier(result);
					}
					else
					{
						if (num <= 0 || !TokenBitsets.TokenBitset_37[(int)num])
						{
							throw new UnexpectedToken(ErrorMessages.GetErrorMessage117());
						}
						parseDeclarationOrExpressionOrLabelStatement(result);
					}
					num = myLexer.TokenType;
					if (num > 0 && !TokenBitsets.TokenBitset_10[(int)num])
					{
						throw new FollowsFailure(ErrorMessages.GetErrorMessage118());
					}
				}
				catch (SyntaxError ex)
				{
					if (ex.ParsingResult != null && result != null)
					{
						result.AppendNewChild(ex.ParsingResult);
					}
					if (result != null)
					{
						handleErrorInStatementAux(result, ex);
					}
					else
					{
						throw ex;
					}
				}
			}
			finally
			{
				// This runs on every exit path, including the rethrow when result is null, so the
				// caller's context is always restored.
				myCurrentContext = parsingContext;
			}
		}
		/// <summary>
		/// Unlike the other handlers here, this one does not consult IsInFollow. It stops only at
		/// end of input or at a token in TokenBitset_10.
		/// </summary>
		protected virtual void handleErrorInStatementAux(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			while (num > 0 && !TokenBitsets.TokenBitset_10[(int)num])
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// Node 261 holds the optional attrs and mods, token 72 and an identifier. Next come an
		/// optional type parameter list, an extends list only when the current token is 104,
		/// constraint clauses, a class body and an optional trailing 95. Errors propagate without
		/// local recovery.
		/// </summary>
		public virtual Psi.Impl.Tree.TreeElement parseStructDeclaration(Psi.Impl.Tree.TreeElement attrs, Psi.Impl.Tree.TreeElement mods)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = null;
			Psi.Impl.Tree.TreeElement treeElement = null;
			try
			{
				compositeElement = Psi.Impl.Tree.Factory.createCompositeElement(261);
				if (attrs != null)
				{
					treeElement = attrs;
					compositeElement.AppendNewChild(treeElement);
				}
				if (mods != null)
				{
					treeElement = mods;
					compositeElement.AppendNewChild(treeElement);
				}
				treeElement = match(72);
				compositeElement.AppendNewChild(treeElement);
				treeElement = parseIdentifier();
				compositeElement.AppendNewChild(treeElement);
				parseTypeParameterListOpt(compositeElement);
				num = myLexer.TokenType;
				if (num == 104)
				{
					treeElement = parseExtendsList();
					compositeElement.AppendNewChild(treeElement);
				}
				parseTypeParameterConstraintsClauses(compositeElement);
				treeElement = parseClassBody();
				compositeElement.AppendNewChild(treeElement);
				num = myLexer.TokenType;
				if (num == 95)
				{
					treeElement = match(95);
					compositeElement.AppendNewChild(treeElement);
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && compositeElement != null)
				{
					compositeElement.AppendNewChild(ex.ParsingResult);
				}
				if (compositeElement != null)
				{
					ex.ParsingResult = compositeElement;
				}
				throw ex;
			}
			return compositeElement;
		}
		/// <summary>
		/// Chooses a member parser from the current token and passes the caller-parsed attrs and
		/// mods along. Tokens are tested in order: 23, then 32, then 33 or 43, then TokenBitset_38,
		/// then 5, then TokenBitset_22. Afterwards the token must be in TokenBitset_16, or input
		/// must have ended.
		/// </summary>
		public virtual void parseStructMemberDeclaration(Psi.Impl.Tree.CompositeElement result, Psi.Impl.Tree.TreeElement attrs, Psi.Impl.Tree.TreeElement mods)
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			Psi.Impl.Tree.TreeElement treeElement2 = null;
			try
			{
				num = myLexer.TokenType;
				if (num == 23)
				{
					treeElement = parseMultipleConstantDeclaration(attrs, mods);
					result.AppendNewChild(treeElement);
				}
				else if (num == 32)
				{
					treeElement = parseMultipleEventDeclaration(attrs, mods);
					result.AppendNewChild(treeElement);
				}
				else if (num == 33 || num == 43)
				{
					treeElement = parseConversionOperatorDeclaration(attrs, mods);
					result.AppendNewChild(treeElement);
				}
				else if (num > 0 && TokenBitsets.TokenBitset_38[(int)num])
				{
					treeElement = parseTypeDeclaration(attrs, mods);
					result.AppendNewChild(treeElement);
				}
				else if (num == 5)
				{
					// The identifier is parsed but not appended here. It is handed to
					// parseWithIdentifierDeclaration, which decides which node adopts it.
					treeElement = parseIdentifier();
					treeElement2 = treeElement;
					parseWithIdentifierDeclaration(result, attrs, mods, treeElement2);
				}
				else
				{
					if (num <= 0 || !TokenBitsets.TokenBitset_22[(int)num])
					{
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage119());
					}
					parseTheFMPIODeclarationAux(result, attrs, mods);
				}
				num = myLexer.TokenType;
				if (num > 0 && !TokenBitsets.TokenBitset_16[(int)num])
				{
					throw new FollowsFailure(ErrorMessages.GetErrorMessage120());
				}
			}
			catch (SyntaxError ex)
			{
				if (ex.ParsingResult != null && result != null)
				{
					result.AppendNewChild(ex.ParsingResult);
				}
				if (result != null)
				{
					handleErrorInStructMemberDeclaration(result, ex);
				}
				else
				{
					throw ex;
				}
			}
		}
		/// <summary>
		/// Skips into the error element until end of input, a token in TokenBitset_16, or a token
		/// IsInFollow accepts.
		/// </summary>
		protected virtual void handleErrorInStructMemberDeclaration(Psi.Impl.Tree.CompositeElement result, SyntaxError error)
		{
			short num;
			Psi.Impl.Tree.CompositeElement compositeElement = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(compositeElement);
			num = myLexer.TokenType;
			while (num > 0 && !TokenBitsets.TokenBitset_16[(int)num] && !IsInFollow(num))
			{
				skip(compositeElement);
				num = myLexer.TokenType;
			}
		}
		/// <summary>
		/// Parses an attribute section list when the current token is 93 and a modifiers list when
		/// the token is in TokenBitset_18. Neither is appended here; both are handed, possibly
		/// null, to parseStructMemberDeclaration, whose builders skip a null attrs or mods.
		/// </summary>
		public virtual void parseStructMemberDeclarationAux(Psi.Impl.Tree.CompositeElement result)
		{
			short num;
			Psi.Impl.Tree.TreeElement treeElement = null;
			Psi.Impl.Tree.TreeElement attrs = null;
			Psi.Impl.Tree.TreeElement mods = null;
			try
			{
				num = myLexer.TokenType;
				if (num == 93)
				{
					treeElement = parseAttributeSectionList();
					attrs = treeElement;
				}
				num = myLexer.TokenType;
				if (num > 0 && TokenBitsets.TokenBitset_18[(int)num])
				{
					treeElement = parseModifiersList();
					mods = treeElement;
				}
				parseStructMemberDeclaration(result, attrs, mods);
			}
			catch (SyntaxError ex)
			{
				throw ex;
			}
		}
	}
}
