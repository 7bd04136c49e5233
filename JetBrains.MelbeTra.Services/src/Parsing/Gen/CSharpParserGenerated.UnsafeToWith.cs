/*
 * Recursive-descent routines that build tree elements from the token stream for unsafe-code
 * constructs (address-of, fixed, pointers, sizeof, stackalloc, unsafe blocks), using directives
 * and statements, variable initializers, while statements and declarations that begin with an
 * identifier. Each routine reads the current token type from the shared myLexer, consumes tokens
 * through match or sub-parsers, and appends the pieces in source order to a composite element made
 * by Factory. Routines whose first parameter is the caller's CompositeElement append into it
 * rather than returning a node of their own. On a SyntaxError the partially built node is stored
 * in the error's ParsingResult, so callers keep the tokens already consumed. Routines with a
 * handleErrorIn companion recover locally instead: they wrap skipped tokens in an error element
 * until an expected follow token appears, then return normally.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Parsing.Gen {
	///======================================================
	///The parser of a language named CSharp
	///======================================================
	internal abstract partial class CSharpParserGenerated  {

		/// <summary>
		/// Four context values stored as short; ParsingContextAttribute below carries one of them.
		/// </summary>
		protected enum ParsingContext : short {
			CLASSMEMBERDECLARATIONAUX,
			ENUMMEMBERDECLARATIONAUX,
			STATEMENTAUX,
			UNDEFINED
		}

		/// <summary>
		/// Attribute holding one ParsingContext value, set by the constructor and exposed read-only
		/// through the ParsingContext property.
		/// </summary>
		protected class ParsingContextAttribute : System.Attribute {
			private ParsingContext myParsingContext;

			public ParsingContextAttribute(ParsingContext context) {
				myParsingContext = context;
			}

			public ParsingContext ParsingContext {
				get {
					return myParsingContext;
				}
			}
		}


		/// <summary>
		/// One zero-length string array kept in a static field, so no new empty array has to be
		/// allocated where one is needed.
		/// </summary>
		private static string[] EMPTY_STRINGS = new string[0];



		///UnsafeCodeAddressOfExpression:
		/// <para> op="&amp;" UnaryExpression </para>

		protected virtual TreeElement parseUnsafeCodeAddressOfExpressionInternal() {
			// Builds an address-of node whose children are the AND token and one unary expression.
			// result is null only if createCompositeElement itself throws; any later failure
			// carries this partial node outward.
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION);
				lastParsedElement = match(CSharpTokenType.AND);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseUnaryExpression();
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				// A deeper routine may have left its own partial subtree on the error. It is
				// appended as the last child so consumed tokens stay in order, and this node then
				// replaces it as the error's ParsingResult for the caller.
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodeFixedPointerDeclaration:
		/// <para> Identifier "=" VariableInitializer </para>
		/// <para> followed by ',' or ')' </para>

		    public virtual TreeElement parseUnsafeCodeFixedPointerDeclaration() {
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION);
				// Identifier, '=' and initializer are appended in source order.
				// parseVariableInitializer picks the initializer kind from the current token, so
				// '&x' here becomes a fixed pointer initializer.
				lastParsedElement = parseIdentifier();
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.EQ);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseVariableInitializer();
				result.AppendNewChild(lastParsedElement);
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && (tt != CSharpTokenType.COMMA) && (tt != CSharpTokenType.RPARENTH)) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage143()); 
				}
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}

				// Unlike the rethrowing routines, this one recovers. The node gets an error
				// element and the caller receives a normal return value; only a null result sends
				// the error further up.
				if(result != null)
					/// step #2
					handleErrorInUnsafeCodeFixedPointerDeclaration(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the unsafeCodeFixedPointerDeclaration syntax
		/// </summary>
		protected virtual void handleErrorInUnsafeCodeFixedPointerDeclaration(CompositeElement result, SyntaxError error) {
			// The error element is appended first and then filled with skipped tokens. Skipping
			// stops at ',' or ')', at any token IsInFollow accepts, or at a non-positive token
			// type. For 'p = &x y)' it swallows 'y' and leaves ')' for the enclosing fixed
			// statement to match.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			// The loop ends only when the lexer reaches a stop token, so it relies on each skip
			// call moving past the current token; the token type is read again after every skip.
			while ((tt > 0) && (tt != CSharpTokenType.COMMA) && (tt != CSharpTokenType.RPARENTH) && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///UnsafeCodeFixedPointerInitializer:
		/// <para> op="&amp;" VariableReference </para>

		public virtual TreeElement parseUnsafeCodeFixedPointerInitializer() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER);
				lastParsedElement = match(CSharpTokenType.AND);
				result.AppendNewChild(lastParsedElement);
				// parseVariableReference appends the expression straight into this node, so the
				// node ends up with the AND token and the expression as its two children.
				parseVariableReference((CompositeElement) result); 
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodeFixedStatement:
		/// <para> "fixed" "(" FixedPointerDeclarations ")" EmbeddedStatement </para>


		protected virtual TreeElement parseUnsafeCodeFixedStatementInternal() {
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_FIXED_STATEMENT);
				// 'fixed' and both parentheses are matched here. The declarations and the embedded
				// statement are appended directly into this node by their Aux routines, so 'fixed
				// (p = &x) s;' yields fixed, '(', the declaration pieces, ')', and then whatever
				// the statement routine appends.
				lastParsedElement = match(CSharpTokenType.FIXED_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.LPARENTH);
				result.AppendNewChild(lastParsedElement);
				parseMultipleFixedPointerDeclarationAux((CompositeElement) result); 
				lastParsedElement = match(CSharpTokenType.RPARENTH);
				result.AppendNewChild(lastParsedElement);
				/// Step #2
				parseEmbeddedStatementAux((CompositeElement) result); 
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage144()); 
				}
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}

				if(result != null)
					/// step #3
					handleErrorInUnsafeCodeFixedStatement(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the unsafeCodeFixedStatement syntax
		/// </summary>
		protected virtual void handleErrorInUnsafeCodeFixedStatement(CompositeElement result, SyntaxError error) {
			// This is the same recovery as the other handlers, stopping at a TokenBitset_10
			// member, an IsInFollow token or a non-positive token type. Skipped tokens end up
			// inside the error element, not as siblings of the statement's parts.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///UnsafeCodePointer:
		/// <para> o_marker="*" </para>
		
		public virtual TreeElement parseUnsafeCodePointer() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_POINTER);
				// The node wraps a single '*' token, so this marker is a composite with exactly
				// one child.
				lastParsedElement = match(CSharpTokenType.ASTERISK);
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodePointerAccessExpression:
		/// <para> PrimaryExpression op="-&gt;" Identifier </para>

		protected virtual TreeElement parseUnsafeCodePointerAccessExpressionInternal() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION);
				// The primary expression is parsed before ARROW is matched, so 'a->b' gives the
				// children a, '->', b. There is no follow check or local recovery here.
				lastParsedElement = parsePrimaryExpression();
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.ARROW);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseIdentifier();
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodePointerIndirectionExpression:
		/// <para> op="*" UnaryExpression </para>

		protected virtual TreeElement parseUnsafeCodePointerIndirectionExpressionInternal() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION);
				// This mirrors the address-of routine, with ASTERISK in place of AND before the
				// unary operand.
				lastParsedElement = match(CSharpTokenType.ASTERISK);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseUnaryExpression();
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodeSizeOfExpression:
		/// <para> o_keyword="sizeof" "(" ErrorHandlingTypeUsageBeforeRPar ")" </para>

		protected virtual TreeElement parseUnsafeCodeSizeOfExpressionInternal() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION);
				lastParsedElement = match(CSharpTokenType.SIZEOF_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.LPARENTH);
				result.AppendNewChild(lastParsedElement);
				/// Step #2
				parseErrorHandlingTypeUsageBeforeRPar((CompositeElement) result); 
				lastParsedElement = match(CSharpTokenType.RPARENTH);
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodeStackAllocInitializer:
		/// <para> o_keyword="stackalloc" TypeUsageInStackAlloc </para>
		/// <para>  '[' Expression ']' </para>

		protected virtual TreeElement parseUnsafeCodeStackAllocInitializerInternal() {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_STACK_ALLOC_INITIALIZER);
				// The children come in a fixed order: keyword, element type, '[', size expression
				// and ']', as in 'stackalloc int[n]'. A failure at any step leaves the already
				// appended children on the error's partial node.
				lastParsedElement = match(CSharpTokenType.STACKALLOC_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseTypeUsageInStackAlloc();
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.LBRACKET);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = parseExpression();
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.RBRACKET);
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UnsafeCodeUnsafeStatement:
		/// <para> o_keyword="unsafe" Block </para>


		protected virtual TreeElement parseUnsafeCodeUnsafeStatementInternal() {
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.UNSAFE_CODE_UNSAFE_STATEMENT);
				lastParsedElement = match(CSharpTokenType.UNSAFE_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				// The block is appended as one child. The follow check and recovery then use
				// TokenBitset_10, as the other statements here do.
				lastParsedElement = parseBlock();
				result.AppendNewChild(lastParsedElement);
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage145()); 
				}
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}

				if(result != null)
					/// step #2
					handleErrorInUnsafeCodeUnsafeStatement(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the unsafeCodeUnsafeStatement syntax
		/// </summary>
		protected virtual void handleErrorInUnsafeCodeUnsafeStatement(CompositeElement result, SyntaxError error) {
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///UsingAliasDirective:
		/// <para> keyword={T}UsingKeyword op={T}Identifier op="=" NamespaceOrTypeNameFull op=";" </para>

		public virtual TreeElement parseUsingAliasDirective(TreeElement usingKeyword, TreeElement id) {
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.USING_ALIAS_DIRECTIVE);
				// The using keyword and alias identifier were already consumed by
				// parseUsingDirectiveAux and are passed in; appending them first keeps source
				// order. 'using A = B.C;' gives using, A, '=', the name pieces appended by
				// parseNamespaceOrTypeNameFull, and ';'.
				lastParsedElement = usingKeyword;
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = id;
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.EQ);
				result.AppendNewChild(lastParsedElement);
				parseNamespaceOrTypeNameFull((CompositeElement) result); 
				lastParsedElement = match(CSharpTokenType.SEMICOLON);
				result.AppendNewChild(lastParsedElement);
			}
			catch(SyntaxError error) {
				if(usingKeyword != null && usingKeyword.Parent == null) {
					if(usingKeyword != null) result.AppendNewChild(usingKeyword);
					if(id != null) result.AppendNewChild(id);
					{
						if(id != null) result.AppendNewChild(id);
					}
				}
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error; 
			}
			return result;
		}

		///UsingDirective:
		/// <para> usingKeyword={T}UsingKeyword id={T}Identifier </para>
		/// <para>  ( UsingAliasDirective | UsingNamespaceDirective ) </para>


		    public virtual TreeElement parseUsingDirective(TreeElement usingKeyword, TreeElement id){
			short tt;
			TreeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Lookeaheading before step #1
				tt = myLexer.TokenType;
				if (tt == CSharpTokenType.EQ) {
					/// Switch Token Or Set seg #1.{T}
					lastParsedElement = parseUsingAliasDirective(usingKeyword, id);
					result = lastParsedElement;
				}
				else if ((tt > 0) && TokenBitsets.TokenBitset_0[(int) tt]) {
					/// Switch Token Or Set seg #2.{TS}
					/// Step #1
					lastParsedElement = parseUsingNamespaceDirective(usingKeyword, id);
					result = lastParsedElement;
				}
				else {
					/// Step #1
					lastParsedElement = parseUsingNamespaceDirective(usingKeyword, id);
					result = lastParsedElement;
				}
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage146()); 
				}
			}
			catch (SyntaxError error) {
				// The alias routine rethrows with its node on ParsingResult while result here is
				// still null, so that node is adopted and the handler adds an error element inside
				// it. If the FollowsFailure below is raised after result is set, result is stored
				// on the error instead.
				if (error.ParsingResult == null) {
					error.ParsingResult = result;
				}
				else {
					result = error.ParsingResult;
				}

				// result is null only when the failure left no node at all; the error then goes to
				// the caller unchanged.
				if (result == null) 
					throw error;
				else
					/// step #2
					handleErrorInUsingDirective((CompositeElement) result, error);
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the usingDirective syntax
		/// </summary>
		protected virtual void handleErrorInUsingDirective(CompositeElement result, SyntaxError error) {
			// Skipped tokens go into the error element until a TokenBitset_41 member, an
			// IsInFollow token or a non-positive token type is reached.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		public virtual void parseUsingDirectiveAux(CompositeElement result) {
			short tt;
			TreeElement lastParsedElement = null;
			TreeElement usingKeyword = null;
			TreeElement id = null;
			try {
				/// Step #1
				lastParsedElement = match(CSharpTokenType.USING_KEYWORD);
				usingKeyword = lastParsedElement;
				/// Lookeaheading before step #2
				tt = myLexer.TokenType;
				/// Switch Token Or Set seg #1.id=IDENTIFIER
				if (tt == CSharpTokenType.IDENTIFIER) {
					lastParsedElement = parseIdentifier();
					id = lastParsedElement;
					/// Step #2
					lastParsedElement = parseUsingDirective(usingKeyword, id);
					// The directive node, alias or namespace, is appended to the list element
					// supplied by parseUsingList.
					result.AppendNewChild( lastParsedElement);
				}
				else if ((tt > 0) && TokenBitsets.TokenBitset_0[(int) tt]) {
					/// Switch Token Or Set seg #2.{E}parseUsingDirectiveAux
					parseUsingDirectiveAuxError(result, usingKeyword);
				}
				else {
					parseUsingDirectiveAuxError(result, usingKeyword);
				}
			}
			catch (SyntaxError error) {
				// If a failure comes after the keyword was matched but before any node adopted it
				// (Parent still null), the keyword is attached to the list so the token is not
				// lost, and then the error goes up.
				if(usingKeyword != null && usingKeyword.Parent == null)
					if(usingKeyword != null) result.AppendNewChild(usingKeyword);
				throw error; 
			}
		}
		public virtual void parseUsingDirectiveAuxError(CompositeElement result, TreeElement usingKeyword) {
			short tt;
			TreeElement lastParsedElement = null;
			try {
				// The held keyword becomes a direct child of the list, followed by an error
				// element from parseErrorElement. The follow set TokenBitset_41 is then checked.
				lastParsedElement = usingKeyword;
				result.AppendNewChild(lastParsedElement);
				/// Step #1
				lastParsedElement = parseErrorElement();
				result.AppendNewChild( lastParsedElement);
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage147()); 
				}
			}
			catch(SyntaxError error) {
				// The keyword has a parent once the first append has run, so this adds it only if
				// the failure came before that append.
				if (usingKeyword != null && usingKeyword.Parent == null)
					if (usingKeyword != null) result.AppendNewChild(usingKeyword);
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}

				// Recovery here does not put the list on error.ParsingResult. The handler skips
				// tokens into an error element under the list, and the method returns normally.
				if(result != null)
					/// step #3
					handleErrorInUsingDirectiveAuxError(result, error);
				else 
					throw error;
			}
		}
		/// <summary>
		/// Error handling function for the usingDirectiveAux sub syntax
		/// </summary>
		protected virtual void handleErrorInUsingDirectiveAuxError(CompositeElement result, SyntaxError error) {
			// This uses the same stop rule as the using directive handler: a TokenBitset_41
			// member, an IsInFollow token or a non-positive token type.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///UsingList:
		/// <para> { UsingDirective } </para>



		public virtual TreeElement parseUsingList() {
			short tt;
			CompositeElement result = null;
			try {
				// An empty USING_LIST is returned when the current token is not 'using'. Each pass
				// consumes at least the 'using' token through match, so the loop advances and
				// stops at the first token other than USING_KEYWORD.
				result = Factory.createCompositeElement(ElementType.USING_LIST);
				tt = myLexer.TokenType;
				while (tt == CSharpTokenType.USING_KEYWORD) {
					parseUsingDirectiveAux((CompositeElement) result); 
					tt = myLexer.TokenType;
				}
			}
			catch (SyntaxError error) {
				// An error escaping a directive carries the list with the directives parsed so
				// far.
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				throw error;
			}
			return result;
		}

		///UsingNamespaceDirective:
		/// <para> usingKeyword={T}UsingKeyword id0={T}Identifier NamespaceOrTypeName[NAMESPACE_OR_TYPE_USAGE] </para>
		/// <para>  ";" </para>

		    public virtual TreeElement parseUsingNamespaceDirective(TreeElement usingKeyword, TreeElement id){
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				result = Factory.createCompositeElement(ElementType.USING_NAMESPACE_DIRECTIVE);
				// The keyword is appended here, while the identifier is passed on so the name
				// routines can make it the first part of the name.
				lastParsedElement = usingKeyword;
				result.AppendNewChild(lastParsedElement);
			/// Lookeaheading before step #1
				tt = myLexer.TokenType;
				// A '.' or ';' after the first identifier means a plain name: 'using System.Text;'
				// continues the qualified name from System and then matches ';'. Any other token,
				// as in 'using System class', gives a reference name of the lone identifier
				// followed by an error element, and no semicolon is matched.
				if ((tt == CSharpTokenType.DOT) || (tt == CSharpTokenType.SEMICOLON)) {
					/// Step #1
					parseNamespaceOrTypeName((CompositeElement) result, (TreeElement) id); 
					lastParsedElement = match(CSharpTokenType.SEMICOLON);
					result.AppendNewChild(lastParsedElement);
				}
				else if ((tt > 0) && (TokenBitsets.TokenBitset_0[(int) tt])) {
					lastParsedElement = parseReferenceName(id);
					result.AppendNewChild(lastParsedElement);
					lastParsedElement = parseErrorElement();
					result.AppendNewChild(lastParsedElement);
				}
				else {
					lastParsedElement = parseReferenceName(id);
					result.AppendNewChild(lastParsedElement);
					lastParsedElement = parseErrorElement();
					result.AppendNewChild(lastParsedElement);
				}
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage148()); 
				}
			}
			catch(SyntaxError error) {
				if(usingKeyword != null && usingKeyword.Parent == null) {
					if(usingKeyword != null) result.AppendNewChild(usingKeyword);
					if(id != null) result.AppendNewChild(id);
				}
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}
				
				// This method recovers through its handler and returns the node, so
				// parseUsingDirective sees a normal return here rather than an exception.
				if(result != null)
					/// step #2
					handleErrorInUsingNamespaceDirective(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the usingNamespaceDirective syntax
		/// </summary>
		protected virtual void handleErrorInUsingNamespaceDirective(CompositeElement result, SyntaxError error) {
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_41[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///UsingStatement:
		/// <para> o_keyword="using" "(" ResourceAcquisition ")" EmbeddedStatement </para>


		    public virtual TreeElement parseUsingStatement(){
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.USING_STATEMENT);
				// The keyword and both parentheses are matched here. The resource acquisition and
				// embedded statement are appended by their routines directly into this node, as in
				// 'using (r) s;'.
				lastParsedElement = match(CSharpTokenType.USING_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.LPARENTH);
				result.AppendNewChild(lastParsedElement);
				parseResourceAcquisition((CompositeElement) result); 
				lastParsedElement = match(CSharpTokenType.RPARENTH);
				result.AppendNewChild(lastParsedElement);
				/// Step #2
				parseEmbeddedStatementAux((CompositeElement) result); 
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage149()); 
				}
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}

				if(result != null)
					/// step #3
					handleErrorInUsingStatement(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the usingStatement syntax
		/// </summary>
		protected virtual void handleErrorInUsingStatement(CompositeElement result, SyntaxError error) {
			// The stop rule is the same as for the other statements: a TokenBitset_10 member, an
			// IsInFollow token or a non-positive token type.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		///VariableInitializer:
		/// <para> ExpressionInitializer </para>
		/// <para>  | ArrayInitializer </para>
		/// <para>  | UnsafeCodeStackAllocInitializer </para>
		/// <para>  | UnsafeCodeFixedPointerInitializer </para>

		    public virtual TreeElement parseVariableInitializer(){
			short tt;
			TreeElement result = null;
			try {
			/// Lookeaheading before step #1
				tt = myLexer.TokenType;
				if ((tt > 0) && TokenBitsets.TokenBitset_3[(int) tt]) {
					/// Switch Token Or Set seg #1.{H}
					/// Step #1
					result = parseExpressionInitializer();
				}
				else if (tt == CSharpTokenType.LBRACE) {
					/// Switch Token Or Set seg #2.{T}
					result = parseArrayInitializer();
				}
				else if (tt == CSharpTokenType.STACKALLOC_KEYWORD) {
					/// Switch Token Or Set seg #3.{T}
					result = parseUnsafeCodeStackAllocInitializer();
				}
				else if (tt == CSharpTokenType.AND) {
					/// Switch Token Or Set seg #4.{T}
					result = parseUnsafeCodeFixedPointerInitializer();
				}
				else {
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage150()); 				}
			}
			catch (SyntaxError error) {
				// When a branch throws, result has not been assigned yet. A ParsingResult set by
				// the branch is therefore kept, and no node of this routine's own is added.
				if (error.ParsingResult == null) {
					error.ParsingResult = result;
				}
				throw error;
			}
			return result;
		}

		public virtual void parseVariableReference(CompositeElement result) {
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				lastParsedElement = parseExpression();
				result.AppendNewChild( lastParsedElement);
			}
			catch(SyntaxError error) {
				throw error; 
			}
		}

		///WhileStatement:
		/// <para> o_keyword="while" "(" BooleanExpression ")" EmbeddedStatement </para>


		    public virtual TreeElement parseWhileStatement(){
			short tt;
			CompositeElement result = null;
			TreeElement lastParsedElement = null;
			try {
				/// Step #1
				result = Factory.createCompositeElement(ElementType.WHILE_STATEMENT);
				// 'while' and both parentheses are matched here. The condition and body are
				// appended into this node by parseBooleanExpression and parseEmbeddedStatementAux.
				lastParsedElement = match(CSharpTokenType.WHILE_KEYWORD);
				result.AppendNewChild(lastParsedElement);
				lastParsedElement = match(CSharpTokenType.LPARENTH);
				result.AppendNewChild(lastParsedElement);
				parseBooleanExpression((CompositeElement) result); 
				lastParsedElement = match(CSharpTokenType.RPARENTH);
				result.AppendNewChild(lastParsedElement);
				/// Step #2
				parseEmbeddedStatementAux((CompositeElement) result); 
			/// Lookeaheading after last step
				tt = myLexer.TokenType;
				if ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt]) {
					/// We have failed the expected set check 
					throw new FollowsFailure(ErrorMessages.GetErrorMessage151()); 
				}
			}
			catch(SyntaxError error) {
				if (error.ParsingResult != null && result != null) {
					result.AppendNewChild(error.ParsingResult);
				}
				if (result != null) {
					error.ParsingResult = result;
				}

				if(result != null)
					/// step #3
					handleErrorInWhileStatement(result, error);
				else 
					throw error;
			}
			return result;
		}
		/// <summary>
		/// Error handling function for the whileStatement syntax
		/// </summary>
		protected virtual void handleErrorInWhileStatement(CompositeElement result, SyntaxError error) {
			// The stop rule is the same as for the other statements: a TokenBitset_10 member, an
			// IsInFollow token or a non-positive token type.
			CompositeElement errorResult = TreeElementFactory.createErrorElement(error.Message);
			short tt;
			result.AppendNewChild(errorResult);
			tt = myLexer.TokenType;
			while ((tt > 0) && !TokenBitsets.TokenBitset_10[(int) tt] && !IsInFollow(tt) )
			{
				skip(errorResult);
				tt = myLexer.TokenType;
			}
		}

		public virtual void parseWithIdentifierDeclaration(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement id) {
			short tt;
			TreeElement lastParsedElement = null;
			TreeElement type = null;
			try {
			/// Lookeaheading before step #1
				tt = myLexer.TokenType;
				if (tt == CSharpTokenType.LPARENTH) {
					/// Switch Token Or Set seg #1.o_constructorDeclaration=LPARENTH
					lastParsedElement = parseConstructorDeclaration(attrs, mods, id);
					result.AppendNewChild( lastParsedElement);
				}
				else if ((tt > 0) && TokenBitsets.TokenBitset_0[(int) tt]) {
					/// Switch Token Or Set seg #2.{E}
					lastParsedElement = parseTypeUsageOfDeclaredType(id);
					type = lastParsedElement;
					parseOtherStructMemberDeclarationAux(result, attrs, mods, type);
				}
				else {
					lastParsedElement = parseTypeUsageOfDeclaredType(id);
					type = lastParsedElement;
					parseOtherStructMemberDeclarationAux(result, attrs, mods, type);
				}
			}
			catch(SyntaxError error) {
				// No recovery happens here: errors pass straight to the caller, and no partial
				// node is attached to them.
				throw error; 
			}
		}
	}
}
