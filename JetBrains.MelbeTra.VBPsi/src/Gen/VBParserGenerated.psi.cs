/*
 * Builds syntax-tree nodes for a set of Visual Basic constructs by recursive descent: namespace
 * declarations and their members, qualified names, `New` expressions, multiplicative expressions,
 * named arguments, `Next` clauses, numeric type names and `On Error` statements. Every method
 * reads the current token from the shared `myLexer` to pick a branch and calls `match` or other
 * parse methods to consume input and produce children, which go into a `CompositeElement`. When a
 * `SyntaxError` escapes a nested call, most methods append the partial child carried in
 * `e.ParsingResult` to their own node and set their node as the new `ParsingResult` before
 * rethrowing, so the partial tree grows one level as the error unwinds.
 * `parseNamespaceDeclaration` and `parseOnErrorStatement` do not rethrow. They hand the error to a
 * `handleErrorIn…` method, which adds an error element and skips tokens into it until a stopping
 * token, then return their node normally.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
	using System;
	
	
	using JetBrains.MelbeTra.Lexing;
	
	// MelbeTra disable RedundantStringFormatCall
	internal abstract partial class VBParserGenerated
	{
		
		/// <summary>
		/// Shared token cursor for every method here. `tokenType` is read again after each call
		/// that consumes input, so a branch is always chosen from the token at the current
		/// position.
		/// </summary>
		protected ILexer myLexer;
		
		/// <summary>
		/// Called by `parseNamespaceDeclaration` with the namespace node as `result` and the
		/// attribute list read before the members, or null when no `&lt;` was found.
		/// </summary>
		public abstract void parseNamespaceMembersDeclarationAux(CompositeElement result, TreeElement attr);
		
		/// <summary>
		/// Used by `parseNamespaceDeclaration` only when the token after `Namespace` is `Global`,
		/// an identifier or `My`.
		/// </summary>
		public abstract TreeElement parseOwnerQualification();
		
		/// <summary>
		/// Called by `parseNamespaceOrTypeName` with an already parsed simple name as `qualifier`.
		/// </summary>
		public abstract TreeElement parseReferenceName(TreeElement qualifier);
		
		/// <summary>
		/// Supplies the first name in `parseNamespaceOrTypeNameFull`, which then passes it on as
		/// the qualifier.
		/// </summary>
		public abstract TreeElement parseSimpleReferenceName();
		
		/// <summary>
		/// Used as a test in conditions. In the recovery loops it is evaluated again on every
		/// iteration, after each skipped token.
		/// </summary>
		protected abstract bool expectlineTerminatorOrEOF();
		
		/// <summary>
		/// Produces a `MULTIPLICATIVE_EXPRESSION` node with exactly three children: operand,
		/// operator and operand. Only `*` or `DIV` can follow the first operand. Any other token
		/// raises `UnexpectedToken`, and only one operator is consumed here.
		/// </summary>
		public virtual TreeElement parseMultiplicativeExpression()
		{
			// parseMultiplicativeExpression
			TokenNodeType tokenType;
			// Stays null until the factory call succeeds. The catch block tests for null, so a
			// failure before creation rethrows without a partial node.
			CompositeElement multiplicativeExpressionEE1 = null;
			TreeElement fresh2 = null;
			try
			{
				multiplicativeExpressionEE1 = TreeElementFactory.CreateCompositeElement(ElementType.MULTIPLICATIVE_EXPRESSION);
				fresh2 = parseExpression();
				multiplicativeExpressionEE1.AppendNewChild(fresh2);
				tokenType = myLexer.TokenType;
				#line 128 "VBParserGenerated.psi"
				
				// Token types are compared by reference identity through the `(Object)` casts, so
				// no overloaded equality operator takes part.
				if ((Object)tokenType == (Object)TokenType.ASTERISK) {
				
				#line 131
					fresh2 = match(TokenType.ASTERISK);
					multiplicativeExpressionEE1.AppendNewChild(fresh2);
				
				#line 128 "VBParserGenerated.psi"
				} else if ((Object)tokenType == (Object)TokenType.DIV) {
				
				#line 133
					fresh2 = match(TokenType.DIV);
					multiplicativeExpressionEE1.AppendNewChild(fresh2);
				
				#line 128 "VBParserGenerated.psi"
				} else {
				
				#line 135
					// Once the first operand has been appended the node has a child and is kept,
					// so the catch block wraps it. A node with no children is dropped so that an
					// empty node is never handed up.
					if (multiplicativeExpressionEE1.firstChild == null) {
						multiplicativeExpressionEE1 = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage113());
				
				#line 128 "VBParserGenerated.psi"
				}
				
				#line 141
				fresh2 = parseExpression();
				multiplicativeExpressionEE1.AppendNewChild(fresh2);
			}
			catch (SyntaxError e)
			{
				// Partial-result chaining. For example, if the second operand fails after `a *`,
				// this node receives `a`, `*` and the failed operand's partial node, then becomes
				// `e.ParsingResult` for the caller.
				if (e.ParsingResult != null && multiplicativeExpressionEE1 != null)
				{
					multiplicativeExpressionEE1.AppendNewChild(e.ParsingResult);
				}
				if (multiplicativeExpressionEE1 != null)
				{
					e.ParsingResult = multiplicativeExpressionEE1;
				}
				throw e;
			}
			
			return multiplicativeExpressionEE1;
		}
		
		/// <summary>
		/// Writes into the caller's `result` instead of creating its own node. It reads an
		/// identifier, then a type parameter list only when the next token is `LPARENTH`. Errors
		/// pass through without partial-result wrapping.
		/// </summary>
		protected virtual void parseNameWithTypeParameterAuxInternal(CompositeElement result)
		{
			// parseNameWithTypeParameterAux
			TokenNodeType tokenType;
			TreeElement fresh3 = null;
			try
			{
				fresh3 = parseVBIdentifier();
				result.AppendNewChild(fresh3);
				tokenType = myLexer.TokenType;
				#line 282 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.LPARENTH) {
				
				#line 285
					fresh3 = parseTypeParameterList();
					result.AppendNewChild(fresh3);
				
				#line 282 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Reads a fixed sequence into a `NAMED_ARGUMENT` node: a name (an identifier or a
		/// keyword), `COLON`, `EQ`, then an expression. Any token out of that order throws through
		/// `match`, and the catch passes the children read so far up in `ParsingResult`.
		/// </summary>
		public virtual TreeElement parseNamedArgument()
		{
			// parseNamedArgument
			CompositeElement namedArgumentEE4 = null;
			TreeElement fresh5 = null;
			try
			{
				namedArgumentEE4 = TreeElementFactory.CreateCompositeElement(ElementType.NAMED_ARGUMENT);
				fresh5 = parseIdentifierOrKeyword();
				namedArgumentEE4.AppendNewChild(fresh5);
				fresh5 = match(TokenType.COLON);
				namedArgumentEE4.AppendNewChild(fresh5);
				fresh5 = match(TokenType.EQ);
				namedArgumentEE4.AppendNewChild(fresh5);
				fresh5 = parseExpression();
				namedArgumentEE4.AppendNewChild(fresh5);
			}
			catch (SyntaxError e)
			{
				if (e.ParsingResult != null && namedArgumentEE4 != null)
				{
					namedArgumentEE4.AppendNewChild(e.ParsingResult);
				}
				if (namedArgumentEE4 != null)
				{
					e.ParsingResult = namedArgumentEE4;
				}
				throw e;
			}
			
			return namedArgumentEE4;
		}
		
		/// <summary>
		/// Parses `Namespace` with an optional qualification and a final name, line terminators,
		/// optional attributes, members, then `End Namespace`. Errors are recovered inside this
		/// method rather than propagated.
		/// </summary>
		public virtual TreeElement parseNamespaceDeclaration()
		{
			// parseNamespaceDeclaration
			TokenNodeType tokenType;
			CompositeElement namespaceDeclarationEE5 = null;
			TreeElement fresh7 = null;
			TreeElement fresh9 = null;
			try
			{
				namespaceDeclarationEE5 = TreeElementFactory.CreateCompositeElement(ElementType.NAMESPACE_DECLARATION);
				fresh7 = match(TokenType.NAMESPACE_KEYWORD);
				namespaceDeclarationEE5.AppendNewChild(fresh7);
				tokenType = myLexer.TokenType;
				#line 287 "VBParserGenerated.psi"
				
				// The qualification is read only when the token could start a qualified name. In
				// every case `parseVBIdentifier` then reads the last name.
				if ((Object)tokenType == (Object)TokenType.GLOBAL_KEYWORD || (Object)tokenType == (Object)TokenType.IDENTIFIER || (Object)tokenType == (Object)TokenType.MY_KEYWORD) {
				
				#line 290
					fresh7 = parseOwnerQualification();
					namespaceDeclarationEE5.AppendNewChild(fresh7);
				
				#line 287 "VBParserGenerated.psi"
				}
				
				#line 295
				fresh7 = parseVBIdentifier();
				namespaceDeclarationEE5.AppendNewChild(fresh7);
				parseLineTerminators(namespaceDeclarationEE5);
				tokenType = myLexer.TokenType;
				#line 299 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.LT) {
				
				#line 302
					// The attribute list is not appended to the namespace node. It is held in
					// `fresh9` and passed to the members parser, and it stays null when no `<` is
					// present.
					fresh7 = parseAttributeList();
					fresh9 = fresh7;
				
				#line 299 "VBParserGenerated.psi"
				}
				
				#line 308
				parseNamespaceMembersDeclarationAux(namespaceDeclarationEE5, fresh9);
				fresh7 = match(TokenType.END_NAMESPACE);
				namespaceDeclarationEE5.AppendNewChild(fresh7);
				tokenType = myLexer.TokenType;
				#line 312 "VBParserGenerated.psi"
				// After `End Namespace`, only a line terminator or end of input may follow. A null
				// token type skips the check. Anything else throws `FollowsFailure`, which the
				// catch block below recovers from.
				if (tokenType != null && !(expectlineTerminatorOrEOF()))
				{
				
				#line 315
					throw new FollowsFailure(ErrorMessages.GetErrorMessage114());
				
				#line 312 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				if (e.ParsingResult != null && namespaceDeclarationEE5 != null)
				{
					namespaceDeclarationEE5.AppendNewChild(e.ParsingResult);
				}
				if (namespaceDeclarationEE5 != null)
				{
					e.ParsingResult = namespaceDeclarationEE5;
				}
				// Local recovery: when the node exists, the error is recorded in it, tokens are
				// skipped and the node is returned normally. The exception is rethrown only when
				// the node was never created.
				if (namespaceDeclarationEE5 != null)
				{
					handleErrorInNamespaceDeclaration(namespaceDeclarationEE5, e);
				}
				else
				{
					throw e;
				}
			}
			
			return namespaceDeclarationEE5;
		}
		
		/// <summary>
		/// Appends an error element carrying the exception message to `result`. It then moves
		/// tokens into that element until end of input, a line terminator or end of file, or a
		/// token that `IsInFollow` accepts, and returns the same `result`.
		/// </summary>
		protected virtual CompositeElement handleErrorInNamespaceDeclaration(CompositeElement result, SyntaxError error)
		{
			// handleError
			TokenNodeType tokenType;
			CompositeElement tmpError = TreeElementFactory.CreateErrorElement(error.Message);
			result.AppendNewChild(tmpError);
			tokenType = myLexer.TokenType;
			// The null check comes first so the loop stops at end of input before the other tests
			// run.
			while (tokenType != null && !(expectlineTerminatorOrEOF()) && !(IsInFollow(tokenType)))
			{
				skip(tmpError);
				tokenType = myLexer.TokenType;
			}
			
			return result;
		}
		
		/// <summary>
		/// Parses one namespace member into `result`: either a nested namespace or a type
		/// declaration with optional modifiers. It then consumes the declaration terminator and any
		/// extra line terminators.
		/// </summary>
		public virtual void parseNamespaceMemberDeclarationAux(CompositeElement result, TreeElement attr)
		{
			// parseNamespaceMemberDeclarationAux
			TokenNodeType tokenType;
			TreeElement fresh0 = null;
			TreeElement fresh1 = null;
			try
			{
				tokenType = myLexer.TokenType;
				#line 322 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.NAMESPACE_KEYWORD) {
				
				#line 325
					// An attribute list in front of `Namespace` is not valid. It is wrapped in an
					// error element so its tokens stay in the tree but are flagged, and the
					// namespace is still parsed normally.
					if (attr != null) {
						CompositeElement fresh11 = TreeElementFactory.CreateErrorElement("Cannot apply attribute to namespace");
						if (attr != null) {
							fresh11.AppendNewChild(attr);
						}
						fresh0 = fresh11;
						result.AppendNewChild(fresh0);
					}
					
					#line 331
					fresh0 = parseNamespaceDeclaration();
					result.AppendNewChild(fresh0);
				
				#line 322 "VBParserGenerated.psi"
				} else {
				
				#line 335
					tokenType = myLexer.TokenType;
					// Both branches run the same steps: a modifier list when the token is in
					// `TokenBitset_0`, then `parseTypeDeclarationAux`.
					if (tokenType != null && TokenBitsets.TokenBitset_20[tokenType]) {
					
						tokenType = myLexer.TokenType;
						#line 338 "VBParserGenerated.psi"
						if (tokenType != null && TokenBitsets.TokenBitset_0[tokenType])
						{
						
						#line 341
							// The modifier list is not appended here. It goes to
							// `parseTypeDeclarationAux` together with `attr`, and `fresh1` stays
							// null when no modifier is present.
							fresh0 = parseModifierList();
							fresh1 = fresh0;
						
						#line 338 "VBParserGenerated.psi"
						}
						
						#line 345
						parseTypeDeclarationAux(result, attr, fresh1);
					
					#line 347 "VBParserGenerated.psi"
					} else {
					
					#line 349
						tokenType = myLexer.TokenType;
						#line 351 "VBParserGenerated.psi"
						if (tokenType != null && TokenBitsets.TokenBitset_0[tokenType])
						{
						
						#line 354
							fresh0 = parseModifierList();
							fresh1 = fresh0;
						
						#line 351 "VBParserGenerated.psi"
						}
						
						#line 358
						parseTypeDeclarationAux(result, attr, fresh1);
					
					#line 347 "VBParserGenerated.psi"
					}
				
				#line 322 "VBParserGenerated.psi"
				}
				
				#line 362
				// This runs after either kind of member. Extra blank lines are consumed only when
				// the next token is `LINE_TERMINATOR`.
				parseDeclarationTerminator(result);
				tokenType = myLexer.TokenType;
				#line 364 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.LINE_TERMINATOR) {
				
				#line 367
					parseLineTerminators(result);
				
				#line 364 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				// Children go straight into `result`, so there is no node of its own to wrap
				// around the error, and it propagates unchanged.
				throw e;
			}
		}
		
		/// <summary>
		/// Recovery for a member list. It skips tokens into an error element until a token that can
		/// begin a member (a type keyword, a modifier, `&lt;` for attributes, `Namespace`), `End
		/// Namespace`, a line terminator or end of file, a follow token, or end of input. The next
		/// member can then be parsed from a plausible start.
		/// </summary>
		protected virtual CompositeElement handleErrorInNamespaceMembersDeclarationAux(CompositeElement result, SyntaxError error)
		{
			// handleError
			TokenNodeType tokenType;
			CompositeElement tmpError = TreeElementFactory.CreateErrorElement(error.Message);
			result.AppendNewChild(tmpError);
			tokenType = myLexer.TokenType;
			#line 372 "VBParserGenerated.psi"
			while (tokenType != null && tokenType != TokenType.CLASS_KEYWORD && tokenType != TokenType.CUSTOM_KEYWORD && tokenType != TokenType.DEFAULT_KEYWORD && tokenType != TokenType.DELEGATE_KEYWORD && tokenType != TokenType.DIM_KEYWORD && tokenType != TokenType.END_NAMESPACE && tokenType != TokenType.ENUM_KEYWORD && tokenType != TokenType.FRIEND_KEYWORD && tokenType != TokenType.INTERFACE_KEYWORD && !(expectlineTerminatorOrEOF()) && tokenType != TokenType.LT && tokenType != TokenType.MODULE_KEYWORD && tokenType != TokenType.MUSTINHERIT_KEYWORD && tokenType != TokenType.MUSTOVERRIDE_KEYWORD && tokenType != TokenType.NAMESPACE_KEYWORD && tokenType != TokenType.NARROWING_KEYWORD && tokenType != TokenType.NOTINHERITABLE_KEYWORD && tokenType != TokenType.NOTOVERRIDABLE_KEYWORD && tokenType != TokenType.OVERLOADS_KEYWORD && tokenType != TokenType.OVERRIDABLE_KEYWORD && tokenType != TokenType.OVERRIDES_KEYWORD && tokenType != TokenType.PARTIAL_KEYWORD && tokenType != TokenType.PRIVATE_KEYWORD && tokenType != TokenType.PROTECTED_KEYWORD && tokenType != TokenType.PUBLIC_KEYWORD && tokenType != TokenType.READONLY_KEYWORD && tokenType != TokenType.SHADOWS_KEYWORD && tokenType != TokenType.SHARED_KEYWORD && tokenType != TokenType.STRUCTURE_KEYWORD && tokenType != TokenType.WIDENING_KEYWORD && tokenType != TokenType.WITHEVENTS_KEYWORD && tokenType != TokenType.WRITEONLY_KEYWORD && !(IsInFollow(tokenType)))
			#line 387 "VBParserGenerated.psi"
			{
				skip(tmpError);
				tokenType = myLexer.TokenType;
			}
			
			return result;
		}
		
		/// <summary>
		/// `id` is the first name, already parsed by the caller. If the reference parse fails and
		/// `id` has no parent yet, it is appended to `result` so its tokens are not lost from the
		/// tree.
		/// </summary>
		public virtual void parseNamespaceOrTypeName(CompositeElement result, TreeElement id)
		{
			// parseNamespaceOrTypeName
			TreeElement fresh13 = null;
			try
			{
				fresh13 = parseReferenceName(id);
				result.AppendNewChild(fresh13);
			}
			catch (SyntaxError e)
			{
				if (id != null && id.Parent == null && id != null)
				{
					result.AppendNewChild(id);
				}
				throw e;
			}
		}
		
		/// <summary>
		/// Reads a simple name first, then lets `parseNamespaceOrTypeName` build the full reference
		/// with that name as its qualifier.
		/// </summary>
		public virtual void parseNamespaceOrTypeNameFull(CompositeElement result)
		{
			// parseNamespaceOrTypeName
			TreeElement fresh14 = null;
			TreeElement fresh15 = null;
			try
			{
				fresh14 = parseSimpleReferenceName();
				fresh15 = fresh14;
				parseNamespaceOrTypeName(result, fresh15);
			}
			catch (SyntaxError e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Produces a `NAMESPACE_PREFIX_EXPRESSION` node holding exactly one token, `My` or
		/// `Global`.
		/// </summary>
		public virtual TreeElement parseNamespacePrefixExpression()
		{
			// parseNamespacePrefixExpression
			TokenNodeType tokenType;
			CompositeElement namespacePrefixExpressionEE29 = null;
			TreeElement fresh31 = null;
			try
			{
				namespacePrefixExpressionEE29 = TreeElementFactory.CreateCompositeElement(ElementType.NAMESPACE_PREFIX_EXPRESSION);
				tokenType = myLexer.TokenType;
				#line 393 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.MY_KEYWORD) {
				
				#line 398
					fresh31 = match(TokenType.MY_KEYWORD);
					namespacePrefixExpressionEE29.AppendNewChild(fresh31);
				
				#line 393 "VBParserGenerated.psi"
				} else if ((Object)tokenType == (Object)TokenType.GLOBAL_KEYWORD) {
				
				#line 400
					fresh31 = match(TokenType.GLOBAL_KEYWORD);
					namespacePrefixExpressionEE29.AppendNewChild(fresh31);
				
				#line 393 "VBParserGenerated.psi"
				} else {
				
				#line 402
					// Nothing has been appended at this point, so the node is always dropped here
					// and the catch block rethrows with no partial result.
					if (namespacePrefixExpressionEE29.firstChild == null) {
						namespacePrefixExpressionEE29 = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage115());
				
				#line 393 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				if (e.ParsingResult != null && namespacePrefixExpressionEE29 != null)
				{
					namespacePrefixExpressionEE29.AppendNewChild(e.ParsingResult);
				}
				if (namespacePrefixExpressionEE29 != null)
				{
					e.ParsingResult = namespacePrefixExpressionEE29;
				}
				throw e;
			}
			
			return namespacePrefixExpressionEE29;
		}
		
		/// <summary>
		/// Consumes `New` and the declared type before the kind of node is known. Both are then
		/// passed in and become the first two children of whichever creation node is chosen.
		/// </summary>
		protected virtual TreeElement parseNewExpressionInternal()
		{
			// parseNewExpressionWithToken
			TokenNodeType tokenType;
			TreeElement fresh36 = null;
			TreeElement fresh37 = null;
			TreeElement fresh38 = null;
			try
			{
				fresh36 = match(TokenType.NEW_KEYWORD);
				fresh37 = fresh36;
				fresh36 = parseDeclaredTypeUsage();
				fresh38 = fresh36;
				tokenType = myLexer.TokenType;
				#line 432 "VBParserGenerated.psi"
				
				// `New Foo()` takes this branch, producing an object creation with an argument
				// list. `New Foo {` goes to the array branch. A bare `New Foo` falls to the last
				// branch and yields an object creation with only the keyword and the type.
				if ((Object)tokenType == (Object)TokenType.LPARENTH) {
				
				#line 435
					fresh36 = parseObjectCreationExpression(fresh37, fresh38);
				
				#line 432 "VBParserGenerated.psi"
				} else if ((Object)tokenType == (Object)TokenType.LBRACE || (Object)tokenType == (Object)TokenType.LPARENTH) {
				
				#line 441
					fresh36 = parseArrayCreationExpression(fresh37, fresh38);
				
				#line 432 "VBParserGenerated.psi"
				} else {
				
				#line 445
					fresh36 = parseObjectCreationExpression(fresh37, fresh38);
				
				#line 432 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				// A partial result already supplied by a sub-rule wins. Otherwise the last value
				// held in `fresh36` is offered. For example, if `parseDeclaredTypeUsage` throws,
				// it still holds the `New` token.
				if (e.ParsingResult == null)
				{
					e.ParsingResult = fresh36;
				}
				throw e;
			}
			
			return fresh36;
		}
		
		/// <summary>
		/// Produces a `NEXT_CLAUSE` node from `Next` and an optional comma-separated list of
		/// expressions. The list is read only when the token after `Next` is in `TokenBitset_3`.
		/// For example, `Next i, j` gives the children `NEXT`, `i`, `COMMA`, `j`.
		/// </summary>
		public virtual TreeElement parseNextClause()
		{
			// parseNextClause
			TokenNodeType tokenType;
			CompositeElement nc = null;
			TreeElement fresh40 = null;
			try
			{
				nc = TreeElementFactory.CreateCompositeElement(ElementType.NEXT_CLAUSE);
				fresh40 = match(TokenType.NEXT_KEYWORD);
				nc.AppendNewChild(fresh40);
				tokenType = myLexer.TokenType;
				#line 467 "VBParserGenerated.psi"
				if (tokenType != null && TokenBitsets.TokenBitset_3[tokenType])
				{
				
				#line 470
					fresh40 = parseExpression();
					nc.AppendNewChild(fresh40);
					tokenType = myLexer.TokenType;
					#line 473 "VBParserGenerated.psi"
					
					while ((Object)tokenType == (Object)TokenType.COMMA) {
					
					#line 476
						fresh40 = match(TokenType.COMMA);
						nc.AppendNewChild(fresh40);
						fresh40 = parseExpression();
						nc.AppendNewChild(fresh40);
						tokenType = myLexer.TokenType;
					}
					#line 473 "VBParserGenerated.psi"
					
				#line 467 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				if (e.ParsingResult != null && nc != null)
				{
					nc.AppendNewChild(e.ParsingResult);
				}
				if (nc != null)
				{
					e.ParsingResult = nc;
				}
				throw e;
			}
			
			return nc;
		}
		
		/// <summary>
		/// Appends into the caller's `result`. `Double` and `Single` go to the floating-point rule
		/// and tokens in `TokenBitset_21` go to the integral rule. `Decimal` is matched directly,
		/// and any other token throws `UnexpectedToken`.
		/// </summary>
		public virtual void parseNumericTypeName(CompositeElement result)
		{
			// parseNumericTypeName
			TokenNodeType tokenType;
			TreeElement fresh42 = null;
			try
			{
				tokenType = myLexer.TokenType;
				#line 491 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.DOUBLE_KEYWORD || (Object)tokenType == (Object)TokenType.SINGLE_KEYWORD) {
				
				#line 494
					parseFloatingPointTypeName(result);
				
				#line 491 "VBParserGenerated.psi"
				} else if (tokenType != null && TokenBitsets.TokenBitset_21[tokenType]) {
				
				#line 496
					parseIntegralTypeName(result);
				
				#line 491 "VBParserGenerated.psi"
				} else if ((Object)tokenType == (Object)TokenType.DECIMAL_KEYWORD) {
				
				#line 498
					fresh42 = match(TokenType.DECIMAL_KEYWORD);
					result.AppendNewChild(fresh42);
				
				#line 491 "VBParserGenerated.psi"
				} else {
				
				#line 500
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage116());
				
				#line 491 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// `keyword` and `typeusage` were consumed by the caller and become the first two children.
		/// An argument list is added only when `LPARENTH` follows.
		/// </summary>
		public virtual TreeElement parseObjectCreationExpression(TreeElement keyword, TreeElement typeusage)
		{
			// parseObjectCreationExpressionWithTokenType
			TokenNodeType tokenType;
			CompositeElement objectCreationExpressionEE49 = null;
			TreeElement fresh51 = null;
			try
			{
				objectCreationExpressionEE49 = TreeElementFactory.CreateCompositeElement(ElementType.OBJECT_CREATION_EXPRESSION);
				fresh51 = keyword;
				objectCreationExpressionEE49.AppendNewChild(fresh51);
				fresh51 = typeusage;
				objectCreationExpressionEE49.AppendNewChild(fresh51);
				tokenType = myLexer.TokenType;
				#line 523 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.LPARENTH) {
				
				#line 526
					fresh51 = parseArgumentList();
					objectCreationExpressionEE49.AppendNewChild(fresh51);
				
				#line 523 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				// If `keyword` has no parent yet, both caller-supplied elements are attached here
				// so their tokens remain in the tree before the node is wrapped into
				// `ParsingResult`.
				if (keyword != null && keyword.Parent == null)
				{
					if (keyword != null)
					{
						objectCreationExpressionEE49.AppendNewChild(keyword);
					}
					if (typeusage != null)
					{
						objectCreationExpressionEE49.AppendNewChild(typeusage);
					}
				}
				if (e.ParsingResult != null && objectCreationExpressionEE49 != null)
				{
					objectCreationExpressionEE49.AppendNewChild(e.ParsingResult);
				}
				if (objectCreationExpressionEE49 != null)
				{
					e.ParsingResult = objectCreationExpressionEE49;
				}
				throw e;
			}
			
			return objectCreationExpressionEE49;
		}
		
		/// <summary>
		/// Accepts `On Error GoTo` followed by an optional expression, or `On Error Resume Next`.
		/// After either form the next token must be a colon, `Else`, a line terminator or end of
		/// input.
		/// </summary>
		public virtual TreeElement parseOnErrorStatement()
		{
			// parseOnErrorStatement
			TokenNodeType tokenType;
			CompositeElement onErrorStatementEE53 = null;
			TreeElement fresh55 = null;
			try
			{
				onErrorStatementEE53 = TreeElementFactory.CreateCompositeElement(ElementType.ON_ERROR_STATEMENT);
				fresh55 = match(TokenType.ON_KEYWORD);
				onErrorStatementEE53.AppendNewChild(fresh55);
				fresh55 = match(TokenType.ERROR_KEYWORD);
				onErrorStatementEE53.AppendNewChild(fresh55);
				tokenType = myLexer.TokenType;
				#line 529 "VBParserGenerated.psi"
				
				if ((Object)tokenType == (Object)TokenType.GOTO_KEYWORD) {
				
				#line 532
					fresh55 = match(TokenType.GOTO_KEYWORD);
					onErrorStatementEE53.AppendNewChild(fresh55);
					tokenType = myLexer.TokenType;
					#line 535 "VBParserGenerated.psi"
					// The `GoTo` target is optional. It is parsed only when the token is in
					// `TokenBitset_3`.
					if (tokenType != null && TokenBitsets.TokenBitset_3[tokenType])
					
					#line 538
					{
						fresh55 = parseExpression();
						onErrorStatementEE53.AppendNewChild(fresh55);
					}
					#line 535 "VBParserGenerated.psi"
				
				#line 529 "VBParserGenerated.psi"
				} else if ((Object)tokenType == (Object)TokenType.RESUME_KEYWORD) {
				
				#line 540
					fresh55 = match(TokenType.RESUME_KEYWORD);
					onErrorStatementEE53.AppendNewChild(fresh55);
					fresh55 = match(TokenType.NEXT_KEYWORD);
					onErrorStatementEE53.AppendNewChild(fresh55);
				
				#line 529 "VBParserGenerated.psi"
				} else {
				
				#line 543
					// `ON` and `ERROR` are already appended, so the node is kept. The catch block
					// then records the error and recovers instead of rethrowing.
					if (onErrorStatementEE53.firstChild == null) {
						onErrorStatementEE53 = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage117());
				
				#line 529 "VBParserGenerated.psi"
				}
				
				#line 549
				tokenType = myLexer.TokenType;
				#line 551 "VBParserGenerated.psi"
				// A colon or `Else` lets more code follow on the same line. Any other non-null
				// token throws `FollowsFailure`.
				if (tokenType != null && tokenType != TokenType.COLON && tokenType != TokenType.ELSE_KEYWORD && tokenType != TokenType.LINE_TERMINATOR)
				{
				
				#line 554
					throw new FollowsFailure(ErrorMessages.GetErrorMessage118());
				
				#line 551 "VBParserGenerated.psi"
				}
			}
			catch (SyntaxError e)
			{
				if (e.ParsingResult != null && onErrorStatementEE53 != null)
				{
					onErrorStatementEE53.AppendNewChild(e.ParsingResult);
				}
				if (onErrorStatementEE53 != null)
				{
					e.ParsingResult = onErrorStatementEE53;
				}
				// Like `parseNamespaceDeclaration`, this recovers locally and returns the node. It
				// rethrows only when node creation itself failed.
				if (onErrorStatementEE53 != null)
				{
					handleErrorInOnErrorStatement(onErrorStatementEE53, e);
				}
				else
				{
					throw e;
				}
			}
			
			return onErrorStatementEE53;
		}
		
		/// <summary>
		/// Stops skipping at the same tokens the follow check in `parseOnErrorStatement` accepts
		/// (colon, `Else`, line terminator), at end of input, or at a token `IsInFollow` accepts.
		/// Parsing therefore resumes where a statement could end.
		/// </summary>
		protected virtual CompositeElement handleErrorInOnErrorStatement(CompositeElement result, SyntaxError error)
		{
			// handleError
			TokenNodeType tokenType;
			CompositeElement tmpError = TreeElementFactory.CreateErrorElement(error.Message);
			result.AppendNewChild(tmpError);
			tokenType = myLexer.TokenType;
			while (tokenType != null && tokenType != TokenType.COLON && tokenType != TokenType.ELSE_KEYWORD && tokenType != TokenType.LINE_TERMINATOR && !(IsInFollow(tokenType)))
			{
				skip(tmpError);
				tokenType = myLexer.TokenType;
			}
			
			return result;
		}
	}
}
