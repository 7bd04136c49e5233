/*
 * Recursive-descent parsing of C# expressions into trees of CompositeElement nodes, plus
 * expression statements, extends lists, field declarators, the file root and finally clauses. The
 * expression levels form one chain: parseExpression calls parseExpressionAssn, then Cond, Cor,
 * Cand, Ior, Eor, And, Equ, Rel, Shift, Add and Mul, down to parseExpressionSimple, and each level
 * gets its operands from the next tighter one. Every method reads the current token from the
 * shared myLexer and builds nodes through Factory. Failures travel as SyntaxError exceptions whose
 * ParsingResult carries the partial tree upward. Methods with a handleErrorIn counterpart absorb
 * the error there by attaching an error element and skipping tokens, instead of rethrowing.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Parsing.Gen {
internal abstract partial class CSharpParserGenerated {
  /// <summary>
  /// Top of the expression chain: parses one assignment-level expression, then requires the
  /// following token to be a legal expression follower in TokenBitset_26. A zero or negative token
  /// type passes the check without indexing the bitset.
  /// </summary>
  public virtual TreeElement parseExpression() {
    short tokenType; TreeElement result=null;
    try {
      result = parseExpressionAssn();
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage48());
    }
    catch (SyntaxError e) {
      // Merges the partial tree in both directions: a deeper partial result already on the
      // exception wins over the local one, otherwise the local one is recorded on the exception so
      // callers can see it.
      if (e.ParsingResult == null) e.ParsingResult = result; else result = e.ParsingResult;
      // Nothing was built at all, so there is no node to hang an error element on, and the failure
      // is passed up unchanged.
      if (result == null) throw e;
      handleErrorInExpression((CompositeElement)result, e);
    }
    return result;
  }
  /// <summary>
  /// Parses an assignment chain. The right operand comes from recursing into this method, so the
  /// tree nests to the right: for a OP b OP c, with both OPs in TokenBitset_27, the outer node 170
  /// holds a and also the node 170 built for b OP c.
  /// </summary>
  public virtual TreeElement parseExpressionAssn() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionCond();
      // A non-composite result is returned as is, which skips both the operator loop and the
      // follow check.
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) > 0 && TokenBitsets.TokenBitset_27[tokenType]) {
        // The node built so far becomes the first child of a fresh node, so the left operand is
        // always the first child of its operator node.
        CompositeElement parseExpressionAssnOp0=Factory.createCompositeElement(170);
        parseExpressionAssnOp0.AppendNewChild(result);
        result=parseExpressionAssnOp0;
        // The new node is passed in so the operator tokens are appended into it before the right
        // operand is parsed.
        parseAssignmentOperatorAux(result);
        el=parseExpressionAssn();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     // Closing check shared by the binary levels: after the loop, the current token must be an
     // expression follower, otherwise FollowsFailure is raised with this level's message.
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage49());
    }
    catch (SyntaxError e) {
      // The partial subtree carried by the exception is grafted under the node being built, and
      // then that whole node replaces it as the exception's result.
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      // When a node exists, the error is absorbed here: an error element is appended, tokens are
      // skipped, and the method returns normally. When no node exists, the exception keeps
      // unwinding to the caller.
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Conditional level over tokens 103 and 104. The middle and last operands both recurse into this
  /// method, so a 103 b 104 c 103 d 104 e becomes node 189 with children a, 103, b, 104 and a
  /// nested node 189 for c 103 d 104 e.
  /// </summary>
  public virtual TreeElement parseExpressionCond() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionCor();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 103) {
        CompositeElement parseExpressionCondOp1=Factory.createCompositeElement(189);
        parseExpressionCondOp1.AppendNewChild(result);
        result=parseExpressionCondOp1;
        // The elements returned by match for each expected token are appended in source order
        // between the operands.
        el=match(103);
        result.AppendNewChild(el);
        el=parseExpressionCond();
        result.AppendNewChild(el);
        el=match(104);
        result.AppendNewChild(el);
        el=parseExpressionCond();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage50());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over token 118: a 118 b 118 c becomes node 188, whose first child is the
  /// node 188 for a 118 b, followed by 118 and c.
  /// </summary>
  public virtual TreeElement parseExpressionCor() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionCand();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 118) {
        CompositeElement parseExpressionCorOp2=Factory.createCompositeElement(188);
        parseExpressionCorOp2.AppendNewChild(result);
        result=parseExpressionCorOp2;
        el=match(118);
        result.AppendNewChild(el);
        el=parseExpressionCand();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage51());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Same left-associative shape over token 117, with operands from parseExpressionIor. Each pass
  /// wraps the tree built so far as the left child of a new node 187.
  /// </summary>
  public virtual TreeElement parseExpressionCand() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionIor();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 117) {
        CompositeElement parseExpressionCandOp3=Factory.createCompositeElement(187);
        parseExpressionCandOp3.AppendNewChild(result);
        result=parseExpressionCandOp3;
        el=match(117);
        result.AppendNewChild(el);
        el=parseExpressionIor();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage52());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over token 110, with operands from parseExpressionEor, wrapping the tree
  /// into a new node 178 for each operator.
  /// </summary>
  public virtual TreeElement parseExpressionIor() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionEor();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 110) {
        CompositeElement parseExpressionIorOp4=Factory.createCompositeElement(178);
        parseExpressionIorOp4.AppendNewChild(result);
        result=parseExpressionIorOp4;
        el=match(110);
        result.AppendNewChild(el);
        el=parseExpressionEor();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage53());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over token 111, with operands from parseExpressionAnd, wrapping the tree
  /// into a new node 177 for each operator.
  /// </summary>
  public virtual TreeElement parseExpressionEor() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionAnd();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 111) {
        CompositeElement parseExpressionEorOp5=Factory.createCompositeElement(177);
        parseExpressionEorOp5.AppendNewChild(result);
        result=parseExpressionEorOp5;
        el=match(111);
        result.AppendNewChild(el);
        el=parseExpressionAnd();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage54());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over token 109, with operands from parseExpressionEqu, wrapping the tree
  /// into a new node 176 for each operator.
  /// </summary>
  public virtual TreeElement parseExpressionAnd() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionEqu();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 109) {
        CompositeElement parseExpressionAndOp6=Factory.createCompositeElement(176);
        parseExpressionAndOp6.AppendNewChild(result);
        result=parseExpressionAndOp6;
        el=match(109);
        result.AppendNewChild(el);
        el=parseExpressionEqu();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage55());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Tokens 116 and 113 share one node type, 206. The loop test accepts either, and the inner
  /// branch appends whichever is present, so a 113 b 116 c gives node 206 (node 206 (a, 113, b),
  /// 116, c).
  /// </summary>
  public virtual TreeElement parseExpressionEqu() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionRel();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 116 || tokenType == 113) {
        CompositeElement parseExpressionEquOp7=Factory.createCompositeElement(206);
        parseExpressionEquOp7.AppendNewChild(result);
        result=parseExpressionEquOp7;
        // The token is read again for the branch below. Nothing has been consumed since the loop
        // test, so it matches the value tested there.
        tokenType = myLexer.TokenType;
        if (tokenType == 113) {
          el=match(113);
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 116) {
          el=match(116);
          result.AppendNewChild(el);
        }
        else {
          if (result.firstChild == null) result=null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage56());
        }
        el=parseExpressionRel();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage57());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Relational level with two kinds of continuation. Tokens 100, 114, 99 and 115 take a shift
  /// expression on the right and build node 256, while tokens 48 and 13 take a type from
  /// parseTypeUsage and build nodes 227 and 169. All kinds mix in one left-associative loop, so a
  /// 100 b 48 T yields node 227 (node 256 (a, 100, b), 48, T).
  /// </summary>
  public virtual TreeElement parseExpressionRel() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionShift();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 100 || tokenType == 114 || tokenType == 99 || tokenType == 115 || tokenType == 48 || tokenType == 13) {
        tokenType = myLexer.TokenType;
        if (tokenType == 100 || tokenType == 114 || tokenType == 99 || tokenType == 115) {
          // The wrapping node is created only after the branch is chosen, because each kind of
          // continuation uses a different node type.
          CompositeElement parseExpressionRelOp8=Factory.createCompositeElement(256);
          parseExpressionRelOp8.AppendNewChild(result);
          result=parseExpressionRelOp8;
          tokenType = myLexer.TokenType;
          if (tokenType == 100) {
            el=match(100);
            result.AppendNewChild(el);
          }
          else
          if (tokenType == 114) {
            el=match(114);
            result.AppendNewChild(el);
          }
          else
          if (tokenType == 99) {
            el=match(99);
            result.AppendNewChild(el);
          }
          else
          if (tokenType == 115) {
            el=match(115);
            result.AppendNewChild(el);
          }
          else {
            if (result.firstChild == null) result=null;
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage58());
          }
          el=parseExpressionShift();
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 48) {
          CompositeElement parseExpressionRelOp10=Factory.createCompositeElement(227);
          parseExpressionRelOp10.AppendNewChild(result);
          result=parseExpressionRelOp10;
          el=match(48);
          result.AppendNewChild(el);
          // The right side here is a type rather than an expression, so no operators are parsed
          // inside it. The loop then examines the next token again.
          el=parseTypeUsage();
          result.AppendNewChild(el);
        }
        else {
          if (tokenType != 13) break;
          CompositeElement parseExpressionRelOp12=Factory.createCompositeElement(169);
          parseExpressionRelOp12.AppendNewChild(result);
          result=parseExpressionRelOp12;
          el=match(13);
          result.AppendNewChild(el);
          el=parseTypeUsage();
          result.AppendNewChild(el);
        }
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage59());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over tokens 122 and 121. Both produce node 258, with operands from
  /// parseExpressionAdd.
  /// </summary>
  public virtual TreeElement parseExpressionShift() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionAdd();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 122 || tokenType == 121) {
        CompositeElement parseExpressionShiftOp13=Factory.createCompositeElement(258);
        parseExpressionShiftOp13.AppendNewChild(result);
        result=parseExpressionShiftOp13;
        tokenType = myLexer.TokenType;
        if (tokenType == 122) {
          el=match(122);
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 121) {
          el=match(121);
          result.AppendNewChild(el);
        }
        else {
          if (result.firstChild == null) result=null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage60());
        }
        el=parseExpressionAdd();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage61());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Left-associative loop over tokens 106 and 105. Both produce node 164, with operands from
  /// parseExpressionMul, so a 105 b 106 c becomes node 164 (node 164 (a, 105, b), 106, c).
  /// </summary>
  public virtual TreeElement parseExpressionAdd() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionMul();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 106 || tokenType == 105) {
        CompositeElement parseExpressionAddOp14=Factory.createCompositeElement(164);
        parseExpressionAddOp14.AppendNewChild(result);
        result=parseExpressionAddOp14;
        tokenType = myLexer.TokenType;
        if (tokenType == 105) {
          el=match(105);
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 106) {
          el=match(106);
          result.AppendNewChild(el);
        }
        else {
          if (result.firstChild == null) result=null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage62());
        }
        el=parseExpressionMul();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage63());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Tightest binary level: tokens 108, 107 and 112 all produce node 242, with operands from
  /// parseExpressionSimple.
  /// </summary>
  public virtual TreeElement parseExpressionMul() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      TreeElement cur=parseExpressionSimple();
      if (!(cur is CompositeElement)) return cur;
      result=(CompositeElement)cur;
      while ((tokenType = myLexer.TokenType) == 108 || tokenType == 107 || tokenType == 112) {
        CompositeElement parseExpressionMulOp15=Factory.createCompositeElement(242);
        parseExpressionMulOp15.AppendNewChild(result);
        result=parseExpressionMulOp15;
        tokenType = myLexer.TokenType;
        if (tokenType == 107) {
          el=match(107);
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 108) {
          el=match(108);
          result.AppendNewChild(el);
        }
        else
        if (tokenType == 112) {
          el=match(112);
          result.AppendNewChild(el);
        }
        else {
          if (result.firstChild == null) result=null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage64());
        }
        el=parseExpressionSimple();
        result.AppendNewChild(el);
      }
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage65());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpression(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Operand entry point: the current token must be in TokenBitset_3 before parseUnaryExpression is
  /// called. Otherwise UnexpectedToken is raised with nothing built.
  /// </summary>
  public virtual TreeElement parseExpressionSimple() {
    short tokenType; TreeElement result=null;
    try {
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType]) result=parseUnaryExpression();
      else throw new UnexpectedToken(ErrorMessages.GetErrorMessage66());
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage67());
    }
    catch (SyntaxError e) {
      // If the failure came before any result existed, both sides are null and the next line
      // rethrows, leaving the error to the caller's own catch.
      if (e.ParsingResult == null) e.ParsingResult = result; else result = e.ParsingResult;
      if (result == null) throw e;
      handleErrorInExpression((CompositeElement)result, e);
    }
    return result;
  }
  /// <summary>
  /// Recovery shared by the expression levels. The exception's message becomes an error element,
  /// appended as the last child of result. Then each token that is neither an expression follower
  /// in TokenBitset_26 nor accepted by IsInFollow is given to skip along with that element. The
  /// loop also stops at a zero or negative token type.
  /// </summary>
  protected virtual void handleErrorInExpression(CompositeElement result, SyntaxError error) {
    short tokenType;
    CompositeElement ErrorElement=TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(ErrorElement);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && !TokenBitsets.TokenBitset_26[tokenType] && !IsInFollow(tokenType)) {
      skip(ErrorElement);
      tokenType = myLexer.TokenType;
    }
  }
  /// <summary>
  /// Wraps one full expression in node 208. This method has no handler of its own: any partial tree
  /// is attached and the exception is always rethrown.
  /// </summary>
  public virtual TreeElement parseExpressionInitializer() {
    CompositeElement result=null; TreeElement el=null;
    try {
      result=Factory.createCompositeElement(208);
      el=parseExpression();
      result.AppendNewChild(el);
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      throw e;
    }
    return result;
  }
  /// <summary>
  /// Expression statement: node 209 holds the expression and token 95. It is then checked against
  /// the statement follower set TokenBitset_10 rather than the expression set.
  /// </summary>
  public virtual TreeElement parseExpressionStatement() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      result=Factory.createCompositeElement(209);
      // When parseExpression recovers internally it returns normally, and parsing goes on to match
      // token 95.
      el=parseExpression();
      result.AppendNewChild(el);
      el=match(95);
      result.AppendNewChild(el);
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage68());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExpressionStatement(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Same recovery as for expressions, except that skipping stops at a token in TokenBitset_10 or
  /// one that IsInFollow accepts, so parsing resumes at statement followers.
  /// </summary>
  protected virtual void handleErrorInExpressionStatement(CompositeElement result, SyntaxError error) {
    short tokenType;
    CompositeElement ErrorElement=TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(ErrorElement);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)) {
      skip(ErrorElement);
      tokenType = myLexer.TokenType;
    }
  }
  /// <summary>
  /// Parses token 104, then one or more declared type usages separated by token 96, all as direct
  /// children of node 210. For 104 A 96 B the children are 104, A, 96, B.
  /// </summary>
  public virtual TreeElement parseExtendsList() {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      result=Factory.createCompositeElement(210);
      el=match(104);
      result.AppendNewChild(el);
      el=parseDeclaredTypeUsage();
      result.AppendNewChild(el);
      tokenType = myLexer.TokenType;
      while (tokenType == 96) {
        el=match(96);
        result.AppendNewChild(el);
        el=parseDeclaredTypeUsage();
        result.AppendNewChild(el);
        tokenType = myLexer.TokenType;
      }
      tokenType = myLexer.TokenType;
     // The legal followers are token 91 or a token for which IsWhereKeyword holds. Any other
     // positive token raises FollowsFailure.
     if (tokenType > 0 && tokenType != 91 && !IsWhereKeyword()) throw new FollowsFailure(ErrorMessages.GetErrorMessage69());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      if (result != null) handleErrorInExtendsList(result, e); else throw e;
    }
    return result;
  }
  /// <summary>
  /// Skipping stops at token 91, at any token IsInFollow accepts, or at a zero or negative token
  /// type. IsWhereKeyword is not consulted here.
  /// </summary>
  protected virtual void handleErrorInExtendsList(CompositeElement result, SyntaxError error) {
    short tokenType;
    CompositeElement ErrorElement=TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(ErrorElement);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && tokenType != 91 && !IsInFollow(tokenType)) {
      skip(ErrorElement);
      tokenType = myLexer.TokenType;
    }
  }
  /// <summary>
  /// Assembles node 235 from five elements the caller already parsed, in the order attrs, mods, t,
  /// owner, name. It then appends whatever parseErrorElement returns.
  /// </summary>
  public virtual TreeElement parseFakeMethodDeclaration(TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement name) {
    CompositeElement result=null; TreeElement el=null;
    try {
      result=Factory.createCompositeElement(235);
      el=attrs;
      result.AppendNewChild(el);
      el=mods;
      result.AppendNewChild(el);
      el=t;
      result.AppendNewChild(el);
      el=owner;
      result.AppendNewChild(el);
      el=name;
      result.AppendNewChild(el);
      el=parseErrorElement();
      result.AppendNewChild(el);
    }
    catch (SyntaxError e) {
      // While attrs still has no parent, the caller's pieces are added here so they stay in the
      // partial tree. The test is made on attrs alone, and each piece is added only if it is
      // non-null.
      if (attrs != null && attrs.Parent == null) { if (attrs != null) result.AppendNewChild(attrs); if (mods != null) result.AppendNewChild(mods); if (t != null) result.AppendNewChild(t); if (owner != null) result.AppendNewChild(owner); if (name != null) result.AppendNewChild(name); }
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      throw e;
    }
    return result;
  }
  /// <summary>
  /// Field declaration node 211, built around an identifier the caller already parsed. When the
  /// next token is 98, that token and a variable initializer follow; otherwise the node holds only
  /// the identifier.
  /// </summary>
  public virtual TreeElement parseFieldDeclaration(TreeElement id) {
    short tokenType; CompositeElement result=null; TreeElement el=null;
    try {
      result=Factory.createCompositeElement(211);
      el=id;
      result.AppendNewChild(el);
      tokenType = myLexer.TokenType;
      if (tokenType == 98) {
        el=match(98);
        result.AppendNewChild(el);
        el=parseVariableInitializer();
        result.AppendNewChild(el);
      }
    }
    catch (SyntaxError e) {
      // Re-attaches the caller's identifier if the failure left it without a parent, so it is
      // carried upward inside the partial tree.
      if (id != null && id.Parent == null) { if (id != null) result.AppendNewChild(id); }
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      throw e;
    }
    return result;
  }
  /// <summary>
  /// Parses a fresh identifier and feeds it to parseFieldDeclaration. The resulting declaration is
  /// appended to the caller's node rather than returned.
  /// </summary>
  public virtual void parseFieldDeclaratorFull(CompositeElement result) {
    TreeElement el=null; TreeElement parseFieldDeclaratorFullOp20=null;
    try {
      el=parseIdentifier();
      parseFieldDeclaratorFullOp20=el;
      el=parseFieldDeclaration(parseFieldDeclaratorFullOp20);
      result.AppendNewChild(el);
    }
    catch (SyntaxError e) {
      // If the declaration failed before adopting the identifier, the identifier is added straight
      // to the caller's node so it still appears in the tree.
      if (parseFieldDeclaratorFullOp20 != null && parseFieldDeclaratorFullOp20.Parent == null) { if (parseFieldDeclaratorFullOp20 != null) result.AppendNewChild(parseFieldDeclaratorFullOp20); }
      throw e;
    }
  }
  /// <summary>
  /// Parses a list of field declarations. The first uses the identifier the caller already
  /// consumed; each later one is preceded by token 96 and reads its own identifier. For id0 96 id1
  /// 98 init, result gains node 211 (id0), then 96, then node 211 (id1, 98, init).
  /// </summary>
  public virtual void parseFieldDeclarators(CompositeElement result, TreeElement id) {
    short tokenType; TreeElement el=null;
    try {
      el=parseFieldDeclaration(id);
      result.AppendNewChild(el);
      tokenType = myLexer.TokenType;
      while (tokenType == 96) {
        el=match(96);
        result.AppendNewChild(el);
        parseFieldDeclaratorFull(result);
        tokenType = myLexer.TokenType;
      }
    }
    catch (SyntaxError e) {
      // Same orphan rule as in parseFieldDeclaration, applied to the first identifier. Errors are
      // never absorbed here.
      if (id != null && id.Parent == null) { if (id != null) result.AppendNewChild(id); }
      throw e;
    }
  }
  /// <summary>
  /// Root of a parse: creates node 212 and lets parseCompilationUnit fill it. Errors are not
  /// absorbed, but the root is placed on the exception so the caller still receives the partial
  /// tree.
  /// </summary>
  public virtual TreeElement parseFile() {
    CompositeElement result=null;
    try {
      result=Factory.createCompositeElement(212);
      parseCompilationUnit(result);
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      if (result != null) e.ParsingResult=result;
      throw e;
    }
    return result;
  }
  /// <summary>
  /// Appends token 36 and a block directly into the caller's node, then checks the following token
  /// against TokenBitset_10.
  /// </summary>
  public virtual void parseFinallyClauseAux(CompositeElement result) {
    short tokenType; TreeElement el=null;
    try {
      el=match(36);
      result.AppendNewChild(el);
      el=parseBlock();
      result.AppendNewChild(el);
      tokenType = myLexer.TokenType;
     if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType]) throw new FollowsFailure(ErrorMessages.GetErrorMessage70());
    }
    catch (SyntaxError e) {
      if (e.ParsingResult != null && result != null) result.AppendNewChild(e.ParsingResult);
      // Unlike the expression levels, this catch does not store result on the exception. The
      // handler recovers into the caller's node, and the exception escapes only when that node is
      // null.
      if (result != null) handleErrorInFinallyClauseAux(result, e); else throw e;
    }
  }
  /// <summary>
  /// Recovery for the clause above: an error element carrying the message is appended to the
  /// caller's node. Tokens are then skipped until one is in TokenBitset_10, IsInFollow accepts one,
  /// or the token type is zero or negative.
  /// </summary>
  protected virtual void handleErrorInFinallyClauseAux(CompositeElement result, SyntaxError error) {
    short tokenType;
    CompositeElement ErrorElement=TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(ErrorElement);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)) {
      skip(ErrorElement);
      tokenType = myLexer.TokenType;
    }
  }
}
}
