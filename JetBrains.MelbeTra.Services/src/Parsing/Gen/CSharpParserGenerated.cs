using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
	/// <summary>
	/// Auto-generated class.
	/// </summary>
	internal abstract partial class CSharpParserGenerated {
		protected Lexing.ILexer myLexer;

#if false // repeat of ParsingContext: the built copy is in CSharpParserGenerated.UnsafeToWith.cs
		protected enum ParsingContext {
			UNDEFINED,
			CLASSMEMBERDECLARATIONAUX,
			ENUMMEMBERDECLARATIONAUX,
			STATEMENTAUX
		}
#endif

		protected ParsingContext myCurrentContext = ParsingContext.UNDEFINED;

		protected abstract ParsingContext GetCurrentContext();

		protected bool IsInFollow(short tokenType) {
			switch (myCurrentContext) {
			case ParsingContext.CLASSMEMBERDECLARATIONAUX:
				return TokenBitsets.TokenBitset_16[tokenType];
			case ParsingContext.ENUMMEMBERDECLARATIONAUX:
				return (tokenType == 96) || (tokenType == 92);
			case ParsingContext.STATEMENTAUX:
				return TokenBitsets.TokenBitset_10[tokenType];
			default: return false;
			}
		}

		public CSharpParserGenerated() {
		}

		public void setLexer(Lexing.ILexer lexer) {
			myLexer = lexer;
		}

		public abstract TreeElement parseArgumentList();

		public abstract void parseArrayCreationAux(
			CompositeElement result);

		public abstract TreeElement parseArrayInitializer();

		public abstract void parseAttributeArguments(
			CompositeElement result);

		public abstract TreeElement parseAttributeList(
			Psi.Impl.Tree.TreeElement id);

		public abstract TreeElement parseConstructorInitializer();

		public abstract void parseDeclarationOrExpressionOrLabelStatement(
			CompositeElement result);

		public abstract TreeElement parseElementAccessExpression();

		public abstract TreeElement parseEnumBody();

		public abstract TreeElement parseErrorElement();

		public abstract void parseExceptionDeclarationAux(
			CompositeElement result);

		public abstract TreeElement parseExpectIdentifier();

		public abstract TreeElement parseForInitializer();

		public abstract void parseForeachHeaderAux(
			CompositeElement result);

		public abstract void parseFunctionBody(
			CompositeElement result);

		public abstract void parseGlobalAttributeSectionAux(
			CompositeElement result);

		public abstract TreeElement parseIdentifier();

		public abstract TreeElement parseInvocationExpression();

		public abstract void parseMemberAccessAux(
			CompositeElement result);

		public abstract TreeElement parseOwnerQualification(
			Psi.Impl.Tree.TreeElement id);

		public abstract void parseOwnerQualificationAux(
			CompositeElement result);

		public abstract TreeElement parseParenthesizedExpression();

		public abstract TreeElement parsePostfixOperatorExpression();

		public abstract TreeElement parsePrimaryExpression();

		public abstract TreeElement parseReferenceName(
			Psi.Impl.Tree.TreeElement qualifier);

		public abstract void parseResourceAcquisition(
			CompositeElement result);

		public abstract TreeElement parseTypeUsageInStackAlloc();

		public abstract TreeElement parseUnsafeCodeAddressOfExpression();

		public abstract TreeElement parseUnsafeCodeFixedStatement();

		public abstract TreeElement parseUnsafeCodePointerAccessExpression();

		public abstract TreeElement parseUnsafeCodePointerIndirectionExpression();

		public abstract TreeElement parseUnsafeCodeSizeOfExpression();

		public abstract TreeElement parseUnsafeCodeStackAllocInitializer();

		public abstract TreeElement parseUnsafeCodeUnsafeStatement();

		protected Psi.Impl.Tree.TreeElement match(short tokenType) {
			if (myLexer.TokenType != tokenType) {
				throw new UnexpectedToken(ParserResources.GetUnexpectedTokenMessage());
			}
			TreeElement element = ParseUtil.createTokenElement(myLexer);
			myLexer.Advance();
			return element;
		}
		
		protected void skip(CompositeElement parent) {
			TreeElement element = ParseUtil.createTokenElement(myLexer);
			parent.AppendNewChild(element);
			myLexer.Advance();
		}

		public virtual TreeElement parseAccessorDeclaration() {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(163);
				tokenType = myLexer.TokenType;
				if (tokenType == 93) {
					temp = parseAttributeSectionList();
					result.AppendNewChild(temp);
				}
				temp = parseExpectIdentifier();
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType == 91 || tokenType == 95) {
					parseFunctionBody(result);
				}
				else if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType]) {
					temp = parseErrorElement();
					result.AppendNewChild(temp);
				}
				else {
					temp = parseErrorElement();
					result.AppendNewChild(temp);
				}
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_1[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage0());
				}
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				if (result != null) {
					handleErrorInAccessorDeclaration(result, err);
				}
				else {
					throw err;
				}
			}
			return result;
		}

		protected virtual void handleErrorInAccessorDeclaration(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of accessor_declaration
			while (tokenType > 0 && (TokenBitsets.TokenBitset_1[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}
		
		public virtual void parseAccessorDeclarations(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				tokenType = myLexer.TokenType;
				while (tokenType == 32 || tokenType == 5 || tokenType == 93 || tokenType == 64) {
					temp = parseAccessorDeclaration();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
				}
				// fin loop
			}
			catch (SyntaxError err) {
				throw err;
			}
		}

		public virtual void parseAdditionalArgumentListFollow(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_2[tokenType]) {
					tokenType = myLexer.TokenType;
					if (tokenType == 97) {
						temp = match(97); result.AppendNewChild(temp);
					}
					else if (tokenType == 89) {
						temp = match(89); result.AppendNewChild(temp);
					}
					else if (tokenType == 93) {
						temp = match(93); result.AppendNewChild(temp);
					}
					else if (tokenType == 119) {
						temp = match(119); result.AppendNewChild(temp);
					}
					else if (tokenType == 120) {
						temp = match(120); result.AppendNewChild(temp);
					}
					else if (tokenType == 134) {
						temp = match(134); result.AppendNewChild(temp);
					}
					else {
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage1());
					}
				}
			}
			catch (SyntaxError err) {
				throw err;
			}
		}
		
		public virtual TreeElement parseAdditiveExpression() {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(164);
				temp = parseExpression();
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType == 105) {
					temp = match(105);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 106) {
					temp = match(106);
					result.AppendNewChild(temp);
				}
				else {
					if (result.firstChild == null) {
						result = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage2());
				}
				temp = parseExpression();
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
				result.AppendNewChild(err.ParsingResult);
			}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		public virtual TreeElement parseArgument() {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(165);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType]) {
					temp = parseExpression();
					result.AppendNewChild(temp);
				}
				else if (tokenType == 63) {
					temp = match(63);
					result.AppendNewChild(temp);
					parseVariableReference(result);
				}
				else if (tokenType == 56) {
					temp = match(56);
					result.AppendNewChild(temp);
					parseVariableReference(result);
				}
				else {
					if (result.firstChild == null) {
						result = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage3());
				}
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}

		protected virtual TreeElement parseArgumentListInternal() {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(166);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_4[tokenType]) {
					temp = parseArgument();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parseArgument();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
				}
				// fin optional
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		public virtual void parseArgumentListAux(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				temp = match(89);
				result.AppendNewChild(temp);
				temp = parseArgumentList();
				result.AppendNewChild(temp);
				temp = match(90);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_5[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage4());
				}
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					handleErrorInArgumentListAux(result, err);
				}
				else {
					throw err;
				}
			}
		}

		protected virtual void handleErrorInArgumentListAux(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of argument_list_aux
			while (tokenType > 0 && (TokenBitsets.TokenBitset_5[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}
		
		public virtual void parseArgumentListAux2(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				temp = match(93);
				result.AppendNewChild(temp);
				temp = parseArgumentList();
				result.AppendNewChild(temp);
				temp = match(94);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_6[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage5());
				}
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					handleErrorInArgumentListAux2(result, err);
				}
				else {
					throw err;
				}
			}
		}

		protected virtual void handleErrorInArgumentListAux2(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of argument_list_aux2
			while (tokenType > 0 && (TokenBitsets.TokenBitset_6[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}

		protected virtual void parseArrayCreationAuxInternal(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				tokenType = myLexer.TokenType;
				if (tokenType == 93) {
					temp = match(93);
					result.AppendNewChild(temp);
					temp = parseExpression();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parseExpression();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
					temp = match(94);
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 93) {
						temp = parseRankSpecifier();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
					tokenType = myLexer.TokenType;
					if (tokenType == 91) {
						temp = parseArrayInitializer();
						result.AppendNewChild(temp);
					}
					// fin optional(LHS)
				}
				else if (tokenType == 93) {
					tokenType = myLexer.TokenType;
					if (tokenType == 93) {
						do {
							temp = parseRankSpecifier();
							result.AppendNewChild(temp);
							tokenType = myLexer.TokenType;
						} while (tokenType == 93);
						// fin loop
					}
					else {
						throw new UnexpectedToken(ErrorMessages.GetErrorMessage6());
					}
					temp = parseArrayInitializer();
					result.AppendNewChild(temp);
				}
				else {
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage7());
				}
			}
			catch (SyntaxError err) {
				throw err;
			}
		}
		
		public virtual TreeElement parseArrayCreationExpression(Psi.Impl.Tree.TreeElement newKeyword, Psi.Impl.Tree.TreeElement t) {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(167);
				temp = newKeyword;
				result.AppendNewChild(temp);
				temp = t;
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				while (tokenType == 107) {
					temp = parseUnsafeCodePointer();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
				}
				// fin loop
				parseArrayCreationAux(result);
			}
			catch (SyntaxError err) {
				if (newKeyword != null && newKeyword.Parent == null) {
					if (newKeyword != null) {
						result.AppendNewChild(newKeyword);
					}
					if (t != null) {
						result.AppendNewChild(t);
					}
				}
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		protected virtual TreeElement parseArrayInitializerInternal() {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(168);
				temp = match(91);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_7[tokenType]) {
					temp = parseVariableInitializer();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parseVariableInitializer();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
				}
				// fin optional
				temp = match(92);
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		public virtual TreeElement parseAsExpression() {
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(169);
				temp = parseExpression();
				result.AppendNewChild(temp);
				temp = match(13);
				result.AppendNewChild(temp);
				temp = parseTypeUsage();
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		public virtual TreeElement parseAssignmentExpression() {
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(170);
				temp = parseExpression();
				result.AppendNewChild(temp);
				parseAssignmentOperatorAux(result);
				temp = parseExpression();
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}

		public virtual void parseAssignmentOperatorAux(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				tokenType = myLexer.TokenType;
				if (tokenType == 98) {
					temp = match(98);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 124) {
					temp = match(124);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 125) {
					temp = match(125);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 126) {
					temp = match(126);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 127) {
					temp = match(127);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 131) {
					temp = match(131);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 128) {
					temp = match(128);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 129) {
					temp = match(129);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 130) {
					temp = match(130);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 132) {
					temp = match(132);
					result.AppendNewChild(temp);
				}
				else if (tokenType == 133) {
					temp = match(133);
					result.AppendNewChild(temp);
				}
				else {
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage8());
				}
			}
			catch (SyntaxError err) {
				throw err;
			}
		}
		
		public virtual TreeElement parseAttribute(Psi.Impl.Tree.TreeElement id) {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(171);
				temp = parseReferenceName(id);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType == 89) {
					temp = match(89);
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					if (tokenType > 0 && TokenBitsets.TokenBitset_4[tokenType]) {
						parseAttributeArguments(result);
					}
					// fin optional
					temp = match(90);
					result.AppendNewChild(temp);
				}
				// fin optional(LHS)
			}
			catch (SyntaxError err) {
				if (id != null && id.Parent == null && id != null) {
					result.AppendNewChild(id);
				}
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}

		protected virtual void parseAttributeArgumentsInternal(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			try {
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_4[tokenType]) {
					temp = parseArgument();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parseArgument();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parsePropertyAssignment();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
				}
				else if (tokenType == 5) {
					temp = parsePropertyAssignment();
					result.AppendNewChild(temp);
					tokenType = myLexer.TokenType;
					while (tokenType == 96) {
						temp = match(96);
						result.AppendNewChild(temp);
						temp = parsePropertyAssignment();
						result.AppendNewChild(temp);
						tokenType = myLexer.TokenType;
					}
					// fin loop
				}
				else {
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage9());
				}
				tokenType = myLexer.TokenType;
				if (tokenType == 96) {
					temp = match(96);
					result.AppendNewChild(temp);
				}
				// fin optional(LHS)
			}
			catch (SyntaxError err) {
				throw err;
			}
		}
		
		public virtual void parseAttributeFull(CompositeElement result) {
			TreeElement temp = null;
			TreeElement identifier = null;
			try {
				temp = parseIdentifier();
				identifier = temp;
				temp = parseAttribute(identifier);
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (identifier != null && identifier.Parent == null && identifier != null) {
					result.AppendNewChild(identifier);
				}
				throw err;
			}
		}

		protected virtual TreeElement parseAttributeListInternal(Psi.Impl.Tree.TreeElement id) {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(172);
				temp = parseAttribute(id);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				while (tokenType == 96) {
					temp = match(96);
					result.AppendNewChild(temp);
					parseAttributeFull(result);
					tokenType = myLexer.TokenType;
				}
				// fin loop
				tokenType = myLexer.TokenType;
				if (tokenType == 96) {
					temp = match(96);
					result.AppendNewChild(temp);
				}
				// fin optional(LHS)
			}
			catch (SyntaxError err) {
				if (id != null && id.Parent == null && id != null) {
					result.AppendNewChild(id);
				}
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
		
		public virtual void parseAttributeListFull(CompositeElement result) {
			TreeElement temp = null;
			TreeElement identifier = null;
			try {
				temp = parseIdentifier();
				identifier = temp;
				temp = parseAttributeList(identifier);
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (identifier != null && identifier.Parent == null && identifier != null) {
					result.AppendNewChild(identifier);
				}
				throw err;
			}
		}
		
		public virtual TreeElement parseAttributeSection(Psi.Impl.Tree.TreeElement lbra, Psi.Impl.Tree.TreeElement id) {
			short tokenType;
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(173);
				temp = lbra;
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType == 104) {
					temp = id;
					result.AppendNewChild(temp);
					temp = match(104);
					result.AppendNewChild(temp);
					parseAttributeListFull(result);
				}
				else if (tokenType == 96 || tokenType == 97 || tokenType == 89) {
					temp = parseAttributeList(id);
					result.AppendNewChild(temp);
				}
				else {
					temp = parseAttributeList(id);
					result.AppendNewChild(temp);
				}
				temp = match(94);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage10());
				}
			}
			catch (SyntaxError err) {
				if (lbra != null && lbra.Parent == null) {
					if (lbra != null) {
						result.AppendNewChild(lbra);
					}
					if (id != null) {
						result.AppendNewChild(id);
					}
				}
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				if (result != null) {
					handleErrorInAttributeSection(result, err);
				}
				else {
					throw err;
				}
			}
			return result;
		}

		protected virtual void handleErrorInAttributeSection(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of attribute_section
			while (tokenType > 0 && (TokenBitsets.TokenBitset_0[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}
		
		public virtual void parseAttributeSectionAux(CompositeElement result) {
			short tokenType;
			TreeElement temp = null;
			TreeElement lbra = null;
			TreeElement identifier = null;
			try {
				temp = match(93);
				lbra = temp;
				temp = parseExpectIdentifier();
				identifier = temp;
				temp = parseAttributeSection(lbra, identifier);
				result.AppendNewChild(temp);
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage11());
				}
			}
			catch (SyntaxError err) {
				if (lbra != null && lbra.Parent == null) {
					if (lbra != null) {
						result.AppendNewChild(lbra);
					}
					if (identifier != null) {
						result.AppendNewChild(identifier);
					}
				}
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					handleErrorInAttributeSectionAux(result, err);
				}
				else {
					throw err;
				}
			}
		}

		protected virtual void handleErrorInAttributeSectionAux(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of attribute_section_aux
			while (tokenType > 0 && (TokenBitsets.TokenBitset_0[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}
		
		public virtual TreeElement parseAttributeSectionList() {
			short tokenType;
			CompositeElement result = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(174);
				tokenType = myLexer.TokenType;
				if (tokenType == 93) {
					do {
						parseAttributeSectionAux(result);
						tokenType = myLexer.TokenType;
					} while (tokenType == 93);
					// fin loop
				}
				else {
					if (result.firstChild == null) {
						result = null;
					}
					throw new UnexpectedToken(ErrorMessages.GetErrorMessage12());
				}
				tokenType = myLexer.TokenType;
				if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType] == false) {
					throw new FollowsFailure(ErrorMessages.GetErrorMessage13());
				}
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				if (result != null) {
					handleErrorInAttributeSectionList(result, err);
				}
				else {
					throw err;
				}
			}
			return result;
		}

		protected virtual void handleErrorInAttributeSectionList(CompositeElement result, SyntaxError error) {
			short tokenType;
			CompositeElement temp;
			
			temp = TreeElementFactory.createErrorElement(error.Message);
			result.AppendNewChild(temp);
			tokenType = myLexer.TokenType;
			// Jump: In the follow of attribute_section_list
			while (tokenType > 0 && (TokenBitsets.TokenBitset_0[tokenType] == false && (IsInFollow(tokenType) == false))) {
				skip(temp);
				tokenType = myLexer.TokenType;
			}
		}
		
		public virtual TreeElement parseBaseExpression() {
			CompositeElement result = null;
			TreeElement temp = null;
			try {
				result = Psi.Impl.Tree.Factory.createCompositeElement(175);
				temp = match(14);
				result.AppendNewChild(temp);
			}
			catch (SyntaxError err) {
				if (err.ParsingResult != null && result != null) {
					result.AppendNewChild(err.ParsingResult);
				}
				if (result != null) {
					err.ParsingResult = result;
				}
				throw err;
			}
			return result;
		}
	}
}
