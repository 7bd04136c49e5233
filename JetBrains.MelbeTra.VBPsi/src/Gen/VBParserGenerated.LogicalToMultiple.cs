/*
 * Recursive-descent parsing of part of Visual Basic: logical Not, Or, Xor and Mod expressions,
 * loop statements and their control variables, modifiers, module declarations, multi-line If
 * bodies and constant and variable declaration lists. Each routine peeks at myLexer.TokenType,
 * consumes tokens through match or other parse methods, and attaches the results to a composite
 * node from TreeElementFactory. Methods returning a node build their own, while void methods
 * append into the caller's node. On a SyntaxError, node-building methods fold the partial tree
 * into their node and pass it up; the three declaration rules instead recover, skipping tokens
 * into an error node.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
	// Generated VBParser
	internal abstract partial class VBParserGenerated
	{
	
	  /// <summary>
	  /// &lt;logicalNotExpression&gt; ::= &lt;NOT_KEYWORD&gt; &lt;expression&gt;
	  /// </summary>
	  public virtual TreeElement parseLogicalNotExpression() {
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement subExprMatcher1 = null;
	    try {
	      // The node exists before anything is matched so that, if match or the operand parse
	      // throws, the catch below has a node to hold the Not keyword and whatever partial
	      // operand came with the error.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_NOT_EXPRESSION);
	      subExprMatcher1 = match(TokenType.NOT_KEYWORD);
	      result.AppendNewChild(subExprMatcher1);
	      // Not binds tighter than And, Or and Xor: its operand ends before them.
	      subExprMatcher1 = parseExpressionLogNot();
	      result.AppendNewChild(subExprMatcher1);
	    }
	    catch (SyntaxError e) {
	       // Error folding: the partial subtree carried by the error is appended after the
	       // children already matched, then the error is retargeted to this node and rethrown.
	       // Example: for Not followed by a broken operand, the caller receives a
	       // LOGICAL_NOT_EXPRESSION node holding the Not token and the operand's partial tree
	       // instead of the operand fragment alone.
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// &lt;logicalOrExpression&gt; ::= &lt;expression&gt; (&lt;OR_KEYWORD&gt; |
	  /// &lt;ORELSE_KEYWORD&gt;) &lt;expression&gt;
	  /// </summary>
	  public virtual TreeElement parseLogicalOrExpression() {
	      //token type
	      TokenNodeType type;
	       //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement subExprMatcher1 = null;
	    try {
	      result = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_OR_EXPRESSION);
	       subExprMatcher1 = parseExpression();
	       result.AppendNewChild(subExprMatcher1);
	       // The operator is chosen by peeking at the token after the left operand, and Or and
	       // OrElse each become their own leaf, so the two forms can be told apart by that child
	       // token. For a OrElse b the node gets a, OrElse, b.
	       type = myLexer.TokenType;
	       if((Object) type == (Object) TokenType.OR_KEYWORD){
	        subExprMatcher1 = match(TokenType.OR_KEYWORD);
	        result.AppendNewChild(subExprMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.ORELSE_KEYWORD){
	        subExprMatcher1 = match(TokenType.ORELSE_KEYWORD);
	        result.AppendNewChild(subExprMatcher1);
	       }
	       
	       else {
	       // When the left operand left no child, the empty node is dropped so the catch does not
	       // report an empty LOGICAL_OR_EXPRESSION as the partial tree; otherwise, as for a And b,
	       // the node holding a is what the caller gets.
	       if(result.firstChild == null) result = null;
	       throw new UnexpectedToken(ErrorMessages.GetErrorMessage104());
	       }
	       subExprMatcher1 = parseExpression();
	       result.AppendNewChild(subExprMatcher1);
	    }
	    catch (SyntaxError e) {
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// &lt;logicalXorExpression&gt; ::= &lt;expression&gt; &lt;XOR_KEYWORD&gt; &lt;expression&gt;
	  /// </summary>
	  public virtual TreeElement parseLogicalXorExpression() {
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement subExprMatcher1 = null;
	    try {
	      // The operator is not peeked at here; a SyntaxError raised by match for a token other
	      // than Xor lands in the catch with the left operand already attached.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.LOGICAL_XOR_EXPRESSION);
	      subExprMatcher1 = parseExpression();
	      result.AppendNewChild(subExprMatcher1);
	      subExprMatcher1 = match(TokenType.XOR_KEYWORD);
	      result.AppendNewChild(subExprMatcher1);
	      subExprMatcher1 = parseExpression();
	      result.AppendNewChild(subExprMatcher1);
	    }
	    catch (SyntaxError e) {
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// &lt;loopControlVariableInternal&gt; ::= &lt;loopControlVariableDeclaration&gt; |
	  /// &lt;primaryExpression&gt;
	  /// </summary>
	  protected virtual void parseLoopControlVariableInternal(CompositeElement result) {
	      //token type
	      TokenNodeType type;
	      // other element types
	      TreeElement decMatcher1 = null;
	    try {
	       // Fills the caller's node rather than building one. An identifier is tested first, so
	       // it always takes the declaration branch even if TokenBitset_16 also contains it; other
	       // tokens in that set go to parsePrimaryExpression, and anything else raises
	       // UnexpectedToken.
	       type = myLexer.TokenType;
	       if((Object) type == (Object) TokenType.IDENTIFIER){
	        decMatcher1 = parseLoopControlVariableDeclaration();
	        result.AppendNewChild(decMatcher1);
	       }
	       else if((Object) type != null && TokenBitsets.TokenBitset_16[type]){
	        decMatcher1 = parsePrimaryExpression();
	        result.AppendNewChild(decMatcher1);
	       }
	       else
	       throw new UnexpectedToken(ErrorMessages.GetErrorMessage105());
	       }
	    catch (SyntaxError e) {
	      // No folding here: children already went straight into the caller's node, so the
	      // caller's own catch owns the partial tree.
	      throw e;
	    }
	  }
	
	  /// <summary>
	  /// &lt;loopControlVariableDeclaration&gt; ::= &lt;identifier&gt; &lt;AS_KEYWORD&gt;
	  /// &lt;typeUsage&gt;
	  /// </summary>
	  public virtual TreeElement parseLoopControlVariableDeclaration() {
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement decMatcher1 = null;
	    try {
	      // Children are kept in source order: name, As keyword, type usage; a failure at any step
	      // keeps the earlier ones through the catch.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.LOOP_CONTROL_VARIABLE_DECLARATION);
	      decMatcher1 = parseVBIdentifier();
	      result.AppendNewChild(decMatcher1);
	      decMatcher1 = match(TokenType.AS_KEYWORD);
	      result.AppendNewChild(decMatcher1);
	      decMatcher1 = parseTypeUsage();
	      result.AppendNewChild(decMatcher1);
	    }
	    catch (SyntaxError e) {
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// &lt;loopStatement&gt; ::= &lt;whileStatement&gt; | &lt;doLoopStatement&gt; |
	  /// (&lt;FOR_KEYWORD&gt; (&lt;forStatement&gt; | &lt;forEachStatement&gt;))
	  /// </summary>
	  public virtual TreeElement parseLoopStatement() {
	      //token type
	      TokenNodeType type;
	      // other element types
	      TreeElement stmtMatcher1 = null;
	      //temporary variables
	      TreeElement forKeyword = null;
	    try {
	       // No node of its own is built; the chosen statement's node is returned directly.
	       type = myLexer.TokenType;
	       if((Object) type == (Object) TokenType.WHILE_KEYWORD){
	        stmtMatcher1 = parseWhileStatement();
	       }
	       else if((Object) type == (Object) TokenType.DO_KEYWORD){
	        stmtMatcher1 = parseDoLoopStatement();
	       }
	       else if((Object) type == (Object) TokenType.FOR_KEYWORD){
	        // The For keyword is consumed before it is known which loop form follows, and is
	        // handed to parseForStatement or parseForEachStatement. TokenBitset_16 is tested
	        // before Each, so Each reaches the second branch only when that set does not hold it.
	        stmtMatcher1 = match(TokenType.FOR_KEYWORD);
	        forKeyword = stmtMatcher1;
	        type = myLexer.TokenType;
	         if((Object) type != null && TokenBitsets.TokenBitset_16[type]){
	          stmtMatcher1 = parseForStatement(forKeyword);
	         }
	         else if((Object) type == (Object) TokenType.EACH_KEYWORD){
	          stmtMatcher1 = parseForEachStatement(forKeyword);
	         }
	         
	         else {
	         // Neither form fits: the consumed For token is wrapped in an error node with an empty
	         // message so it stays in the tree, and that node is stored before throwing so the
	         // catch can pass it up.
	         CompositeElement error = TreeElementFactory.CreateErrorElement("");
	         if (forKeyword != null) error.AppendNewChild(forKeyword);
	         stmtMatcher1 = error;
	         throw new UnexpectedToken(ErrorMessages.GetErrorMessage106());
	         }
	       }
	       
	       else {
	       throw new UnexpectedToken(ErrorMessages.GetErrorMessage107());
	       }
	    }
	    catch (SyntaxError e) {
	        // Only fills in a partial result when the inner error had none. stmtMatcher1 then
	        // holds what was last assigned: the error node from the For fallback, the For keyword
	        // token when parseForStatement or parseForEachStatement threw, or null when While, Do
	        // or the first token failed.
	        if(e.ParsingResult == null) e.ParsingResult = stmtMatcher1;
	        throw e;
	    }
	    return stmtMatcher1;
	  }
	
	  /// <summary>
	  /// &lt;modifier&gt; ::= &lt;accessModifier&gt; | &lt;SHADOWS_KEYWORD&gt; | &lt;SHARED_KEYWORD&gt; |
	  /// &lt;MUSTINHERIT_KEYWORD&gt; | &lt;NOTINHERITABLE_KEYWORD&gt; |
	  /// &lt;READONLY_KEYWORD&gt; | &lt;OVERRIDABLE_KEYWORD&gt; | &lt;NOTOVERRIDABLE_KEYWORD&gt; |
	  /// &lt;MUSTOVERRIDE_KEYWORD&gt; | &lt;OVERRIDES_KEYWORD&gt; | &lt;OVERLOADS_KEYWORD&gt; |
	  /// &lt;DEFAULT_KEYWORD&gt; | &lt;WRITEONLY_KEYWORD&gt; | &lt;PARTIAL_KEYWORD&gt; |
	  /// &lt;CUSTOM_KEYWORD&gt; | &lt;WITHEVENTS_KEYWORD&gt; | &lt;DIM_KEYWORD&gt; |
	  /// &lt;WIDENING_KEYWORD&gt; | &lt;NARROWING_KEYWORD&gt;
	  /// </summary>
	  public virtual void parseModifier(CompositeElement result) {
	      //token type
	      TokenNodeType type;
	      //token matcher for constants
	      TreeElement constMatcher1 = null;
	    try {
	       // Appends one modifier into the caller's node. Friend, Private, Protected and Public
	       // are handed to parseAccessModifier with the same node; every other keyword in the rule
	       // is matched into its own leaf. A token matching no branch raises UnexpectedToken and
	       // nothing is appended.
	       type = myLexer.TokenType;
	       if((Object) type == (Object) TokenType.FRIEND_KEYWORD || (Object) type == (Object) TokenType.PRIVATE_KEYWORD || (Object) type == (Object) TokenType.PROTECTED_KEYWORD || (Object) type == (Object) TokenType.PUBLIC_KEYWORD){
	        parseAccessModifier(result);
	       }
	       else if((Object) type == (Object) TokenType.SHADOWS_KEYWORD){
	        constMatcher1 = match(TokenType.SHADOWS_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.SHARED_KEYWORD){
	        constMatcher1 = match(TokenType.SHARED_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.MUSTINHERIT_KEYWORD){
	        constMatcher1 = match(TokenType.MUSTINHERIT_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.NOTINHERITABLE_KEYWORD){
	        constMatcher1 = match(TokenType.NOTINHERITABLE_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.READONLY_KEYWORD){
	        constMatcher1 = match(TokenType.READONLY_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.OVERRIDABLE_KEYWORD){
	        constMatcher1 = match(TokenType.OVERRIDABLE_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.NOTOVERRIDABLE_KEYWORD){
	        constMatcher1 = match(TokenType.NOTOVERRIDABLE_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.MUSTOVERRIDE_KEYWORD){
	        constMatcher1 = match(TokenType.MUSTOVERRIDE_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.OVERRIDES_KEYWORD){
	        constMatcher1 = match(TokenType.OVERRIDES_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.OVERLOADS_KEYWORD){
	        constMatcher1 = match(TokenType.OVERLOADS_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.DEFAULT_KEYWORD){
	        constMatcher1 = match(TokenType.DEFAULT_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.WRITEONLY_KEYWORD){
	        constMatcher1 = match(TokenType.WRITEONLY_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.PARTIAL_KEYWORD){
	        constMatcher1 = match(TokenType.PARTIAL_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.CUSTOM_KEYWORD){
	        constMatcher1 = match(TokenType.CUSTOM_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.WITHEVENTS_KEYWORD){
	        constMatcher1 = match(TokenType.WITHEVENTS_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.DIM_KEYWORD){
	        constMatcher1 = match(TokenType.DIM_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.WIDENING_KEYWORD){
	        constMatcher1 = match(TokenType.WIDENING_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       else if((Object) type == (Object) TokenType.NARROWING_KEYWORD){
	        constMatcher1 = match(TokenType.NARROWING_KEYWORD);
	        result.AppendNewChild(constMatcher1);
	       }
	       
	       else {
	       throw new UnexpectedToken(ErrorMessages.GetErrorMessage108());
	       }
	    }
	    catch (SyntaxError e) {
	      // Rethrown untouched; partial children are already in the caller's node.
	      throw e;
	    }
	  }
	
	  /// <summary>
	  /// &lt;modifierList&gt; ::= &lt;modifier&gt;*
	  /// </summary>
	  public virtual TreeElement parseModifierList() {
	      //token type
	      TokenNodeType type;
	      //this element type
	      CompositeElement result = null;
	    try {
	      // The node is created even when no modifier follows, so zero modifiers yield an empty
	      // MODIFIER_LIST rather than null.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.MODIFIER_LIST);
	       type = myLexer.TokenType;
	       // TokenBitset_0 decides whether another modifier starts, and the token is re-read after
	       // each parseModifier call since that call consumes tokens. A token in the set that
	       // parseModifier has no branch for ends the loop with UnexpectedToken, and the catch
	       // passes up the list built so far.
	       while((Object) type != null && TokenBitsets.TokenBitset_0[type]){
	        parseModifier(result);
	        type = myLexer.TokenType;
	       }
	    }
	    catch (SyntaxError e) {
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// &lt;moduleDeclaration&gt; ::= &lt;attribute&gt;? &lt;modifierList&gt;
	  /// &lt;MODULE_KEYWORD&gt; &lt;identifier&gt; &lt;lineTerminators&gt;
	  /// &lt;classMemberDeclarationsAux&gt; &lt;END_MODULE&gt; &lt;lineTerminator&gt;?
	  /// </summary>
	  public virtual TreeElement parseModuleDeclaration(TreeElement attr, TreeElement mods) {
	      //token type
	      TokenNodeType type;
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement moduleMatcher1 = null;
	      //temporary variables
	      TreeElement nam = null;
	    try {
	      // Attributes and modifiers were parsed by the caller and are attached first, each only
	      // when present, so the children start with whichever of them exist, then the Module
	      // keyword.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.MODULE_DECLARATION);
	       if(attr!=null){
	        nam = attr;
	        result.AppendNewChild(nam);
	       }
	       if (mods != null) {
	        nam = mods;
	        result.AppendNewChild(nam);
	       }
	       moduleMatcher1 = match(TokenType.MODULE_KEYWORD);
	       result.AppendNewChild(moduleMatcher1);
	       moduleMatcher1 = parseVBIdentifier();
	       result.AppendNewChild(moduleMatcher1);
	       // Line terminators and member declarations are appended straight into this node by the
	       // void helpers.
	       parseLineTerminators(result);
	       parseClassMemberDeclarationsAux(result);
	       moduleMatcher1 = match(TokenType.END_MODULE);
	       result.AppendNewChild(moduleMatcher1);
	       // After End Module the next token must satisfy expectlineTerminatorOrEOF; a null token
	       // type, the end of the token stream, is accepted without the call.
	       type = myLexer.TokenType;
	       if((Object) type != null && !expectlineTerminatorOrEOF()){
	        throw new FollowsFailure(ErrorMessages.GetErrorMessage109());
	       }
	    }
	    catch (SyntaxError e) {
	       // Unlike the expression rules, the error is not rethrown once the node exists:
	       // handleErrorInModuleDeclaration records it and skips tokens, and the method returns
	       // the partial node normally. Only with a null result does the error reach the caller.
	       if (e.ParsingResult!=null && result!=null)	result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	        if (result != null) {
	          handleErrorInModuleDeclaration(result, e);
	        }
	        else
	          throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// Handles macro recovery error in &lt;moduleDeclaration&gt;
	  /// </summary>
	  protected virtual CompositeElement handleErrorInModuleDeclaration(
	      CompositeElement result, SyntaxError error)
	  {
	      //token type
	      TokenNodeType type;
	      // The error message becomes an error node under result and the skipped tokens go inside
	      // it, so the bad text stays in the tree but marked. Skipping stops at end of input,
	      // where expectlineTerminatorOrEOF reports true, or at a token IsInFollow accepts,
	      // letting an enclosing rule resume there.
	      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
	      result.AppendNewChild(errorElement);
	       type = myLexer.TokenType;
	       while((Object) type != null && (!expectlineTerminatorOrEOF() && !IsInFollow(type))){
	         skip(errorElement);
	         type = myLexer.TokenType;
	       }
	      return result;
	  }
	
	  /// <summary>
	  /// &lt;modulusExpression&gt; ::= &lt;expression&gt; &lt;MOD_KEYWORD&gt; &lt;expression&gt;
	  /// </summary>
	  public virtual TreeElement parseModulusExpression() {
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement subExprMatcher1 = null;
	    try {
	      // Same shape as the Xor rule with Mod as the operator; both operands come from
	      // parseExpression.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.MODULUS_EXPRESSION);
	      subExprMatcher1 = parseExpression();
	      result.AppendNewChild(subExprMatcher1);
	      subExprMatcher1 = match(TokenType.MOD_KEYWORD);
	      result.AppendNewChild(subExprMatcher1);
	      subExprMatcher1 = parseExpression();
	      result.AppendNewChild(subExprMatcher1);
	    }
	    catch (SyntaxError e) {
	       if (e.ParsingResult!=null && result!=null) result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	       throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// Called when parsing multi line if body.
	  /// 
	  /// &lt;multiLineIfBody&gt; ::= &lt;innerBlock&gt; (&lt;lineTerminators&gt; &lt;ELSEIF_KEYWORD&gt;
	  /// &lt;innerBlock&gt; | &lt;lineTerminators&gt; &lt;ELSE_KEYWORD&gt;
	  /// &lt;innerBlock&gt;)* &lt;lineTerminators&gt;? &lt;END_IF&gt;
	  /// </summary>
	  public virtual void parseMultiLineIfBody(CompositeElement result) {
	      //token type
	      TokenNodeType type;
	      //other element types
	      TreeElement multiLineIfBody = null;
	    try {
	       // Line terminators are optional at each point: they are parsed only when the next token
	       // is LINE_TERMINATOR, so an ElseIf, Else or End If directly after a block is also
	       // accepted.
	       parseInnerBlock(result);
	       type = myLexer.TokenType;
	       if((Object) type == (Object) TokenType.LINE_TERMINATOR){
	        parseLineTerminators(result);
	       }
	       type = myLexer.TokenType;
	       // Each pass takes one ElseIf or Else part as a child node built by its own parse
	       // method, then optional terminators; the loop ends at the first other token, which must
	       // be End If. With one ElseIf and one Else, the caller's node gets the inner block, the
	       // ElseIf node, the Else node and the End If token, with terminators between.
	       while((Object) type == (Object) TokenType.ELSEIF_KEYWORD || (Object) type == (Object) TokenType.ELSE_KEYWORD){
	        type = myLexer.TokenType;
	         if((Object) type == (Object) TokenType.ELSEIF_KEYWORD){
	          multiLineIfBody = parseElseIfStatement();
	          result.AppendNewChild(multiLineIfBody);
	         }
	         else if((Object) type == (Object) TokenType.ELSE_KEYWORD){
	          multiLineIfBody = parseElseStatement();
	          result.AppendNewChild(multiLineIfBody);
	         }
	         
	         else {
	         throw new UnexpectedToken(ErrorMessages.GetErrorMessage110());
	         }
	        type = myLexer.TokenType;
	        if((Object) type == (Object) TokenType.LINE_TERMINATOR){
	         parseLineTerminators(result);
	        }
	        type = myLexer.TokenType;
	       }
	       multiLineIfBody = match(TokenType.END_IF);
	       result.AppendNewChild(multiLineIfBody);
	    }
	    catch (SyntaxError e) {
	         throw e;
	    }
	  }
	
	  /// <summary>
	  /// &lt;multipleConstantDeclaration&gt; ::= &lt;attribute&gt;? &lt;modifierList&gt;
	  /// &lt;CONST_KEYWORD&gt; &lt;constantDeclaration&gt; (&lt;COMMA&gt;
	  /// &lt;constantDeclaration&gt;)*
	  /// </summary>
	  public virtual TreeElement parseMultipleConstantDeclaration(TreeElement attr, TreeElement mods) {
	      //token type
	      TokenNodeType type;
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement mulConstDecl = null;
	      //temporary variables
	      TreeElement nam = null;
	    try {
	      // Only the first constant follows Const directly; each further one must be preceded by a
	      // comma, kept as a sibling leaf. Two constants give Const, first declaration node,
	      // comma, second declaration node, after any attribute and modifiers.
	      result = TreeElementFactory.CreateCompositeElement(ElementType.MULTIPLE_CONSTANT_DECLARATION);
	       if(attr!=null){
	        nam = attr;
	        result.AppendNewChild(nam);
	       }
	       if (mods != null) {
	        nam = mods;
	        result.AppendNewChild(nam);
	       }
	       mulConstDecl = match(TokenType.CONST_KEYWORD);
	       result.AppendNewChild(mulConstDecl);
	       mulConstDecl = parseConstantDeclaration();
	       result.AppendNewChild(mulConstDecl);
	       type = myLexer.TokenType;
	       while((Object) type == (Object) TokenType.COMMA){
	        mulConstDecl = match(TokenType.COMMA);
	        result.AppendNewChild(mulConstDecl);
	        mulConstDecl = parseConstantDeclaration();
	        result.AppendNewChild(mulConstDecl);
	        type = myLexer.TokenType;
	       }
	       type = myLexer.TokenType;
	       // After the list, the next token must be in TokenBitset_11 or be the end of input;
	       // anything else raises FollowsFailure.
	       if((Object) type != null && !TokenBitsets.TokenBitset_11[type]){
	        throw new FollowsFailure(ErrorMessages.GetErrorMessage111());
	       }
	    }
	    catch (SyntaxError e) {
	       // As with modules, recovery replaces rethrowing once the node exists.
	       if (e.ParsingResult!=null && result!=null)	result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	        if (result != null) {
	          handleErrorInMultipleConstantDeclaration(result, e);
	        }
	        else
	          throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// Handles macro recovery error in &lt;multipleConstantDeclaration&gt;
	  /// </summary>
	  protected virtual CompositeElement handleErrorInMultipleConstantDeclaration(
	      CompositeElement result, SyntaxError error)
	  {
	      //token type
	      TokenNodeType type;
	      // Skipping stops at TokenBitset_11, the same set the follow check uses, or at a token
	      // IsInFollow accepts, so parsing resumes where a constant declaration may end.
	      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
	      result.AppendNewChild(errorElement);
	       type = myLexer.TokenType;
	       while((Object) type != null && (!TokenBitsets.TokenBitset_11[type] && !IsInFollow(type))){
	         skip(errorElement);
	         type = myLexer.TokenType;
	       }
	      return result;
	  }
	
	  /// <summary>
	  /// &lt;multipleVariableDeclaration&gt; ::= &lt;attribute&gt;? &lt;modifierList&gt;
	  /// &lt;variableDeclarationList&gt; (&lt;COMMA&gt; &lt;variableDeclarationList&gt;)*
	  /// </summary>
	  public virtual TreeElement parseMultipleVariableDeclaration(TreeElement attr, TreeElement mods) {
	      //token type
	      TokenNodeType type;
	      //this element type
	      CompositeElement result = null;
	      // other element types
	      TreeElement mulVarDecl = null;
	      //temporary variables
	      TreeElement nam = null;
	    try {
	      result = TreeElementFactory.CreateCompositeElement(ElementType.MULTIPLE_VARIABLE_DECLARATION);
	       if(attr!=null){
	        nam = attr;
	        result.AppendNewChild(nam);
	       }
	        // mods is attached unconditionally here, unlike attr and unlike the module and
	        // constant rules.
	        nam = mods;
	        result.AppendNewChild(nam);
	       // Each variableDeclarationList is a child node; commas between lists are kept as
	       // sibling leaves.
	       mulVarDecl = parseVariableDeclarationList();
	       result.AppendNewChild(mulVarDecl);
	       type = myLexer.TokenType;
	       while((Object) type == (Object) TokenType.COMMA){
	        mulVarDecl = match(TokenType.COMMA);
	        result.AppendNewChild(mulVarDecl);
	        mulVarDecl = parseVariableDeclarationList();
	        result.AppendNewChild(mulVarDecl);
	        type = myLexer.TokenType;
	       }
	       type = myLexer.TokenType;
	       if((Object) type != null && !TokenBitsets.TokenBitset_11[type]){
	        throw new FollowsFailure(ErrorMessages.GetErrorMessage112());
	       }
	    }
	    catch (SyntaxError e) {
	         // If the error came before mods was attached, it is attached here so the caller's
	         // modifier list is not left outside the tree; a mods that already has a parent is
	         // passed over so it is not added twice.
	         if (mods != null  &&  mods.Parent == null  &&  mods != null)
	           result.AppendNewChild(mods);
	       if (e.ParsingResult!=null && result!=null)	result.AppendNewChild(e.ParsingResult);
	       if (result!=null) e.ParsingResult = result;
	        if (result != null) {
	          handleErrorInMultipleVariableDeclaration(result, e);
	        }
	        else
	          throw e;
	    }
	    return result;
	  }
	
	  /// <summary>
	  /// Handles macro recovery error in &lt;multipleVariableDeclaration&gt;
	  /// </summary>
	  protected virtual CompositeElement handleErrorInMultipleVariableDeclaration(
	      CompositeElement result, SyntaxError error)
	  {
	      //token type
	      TokenNodeType type;
	      // Same skipping rule as for constant declarations: tokens go into the error node until
	      // TokenBitset_11, a token IsInFollow accepts, or end of input.
	      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
	      result.AppendNewChild(errorElement);
	       type = myLexer.TokenType;
	       while((Object) type != null && (!TokenBitsets.TokenBitset_11[type] && !IsInFollow(type))){
	         skip(errorElement);
	         type = myLexer.TokenType;
	       }
	      return result;
	  }
	}
}
