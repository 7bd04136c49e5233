/*
 * Implements the syntax-tree node for an operator declaration. It gives each direct child a
 * numbered role, exposes typed accessors that fetch a child by role, and offers setters that
 * insert, replace or delete one child slot. GetChildRole answers most children from their node
 * type alone. It falls back to a positional walk over the filtered children, and that walk is what
 * tells the leading attribute list apart from the one after As. The accessors call
 * FindChildByRole, so they find a child only when GetChildRole gives it the matching role. The
 * setters work under a write-lock cookie and walk the children from the first one, stepping past
 * the slots before their target, and they return null early when a child they must pass is missing
 * or out of place.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
/// <summary>
/// Syntax node for an operator declaration. Children are expected in this order: an optional
/// attribute list, an optional modifier list, the Operator keyword, one operator sign token, the
/// parameter list, an optional As clause (As keyword, optional return attribute list, return type),
/// line terminators, the body block, then the End Operator token. GetChildRole and the Set* methods
/// both walk children in this order, so a change to the order must be made in every one of them.
/// </summary>
abstract class OperatorDeclarationStub : VBCachedDeclarationBase, IOperatorDeclarationNode, IOperatorDeclaration {
  /// <summary>
  /// Always throws NotImplementedException. The method is virtual, so a subclass can override it,
  /// but this class itself offers no way to add a parameter declaration after an anchor.
  /// </summary>
  public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
    throw new System.NotImplementedException("AddParameterDeclarationAfter");
  }

  /// <summary>
  /// Always throws NotImplementedException, like the method above. Inserting before an anchor is
  /// not supported by this class either.
  /// </summary>
  public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
    throw new System.NotImplementedException("AddParameterDeclarationBefore");
  }

  /// <summary>
  /// Always throws NotImplementedException. The declarations can still be read through
  /// ParameterDeclarations, but removing one through this node fails.
  /// </summary>
  public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
    throw new System.NotImplementedException("RemoveParameterDeclaration");
  }


  /// <summary>
  /// Role numbers are looked up by FindChildByRole. An attribute list takes this role only when it
  /// comes before the modifiers.
  /// </summary>
  public const short VB_ATTRIBUTE_LIST = 31;
  /// <summary>
  /// Role for the modifier list. Like every role constant here, this is the value GetChildRole
  /// returns and FindChildByRole looks for. The eleven values are distinct and none is 0, because 0
  /// means that the child has no role.
  /// </summary>
  public const short MODIFIERS_LIST = 102;
  /// <summary>
  /// Role for the Operator keyword. The positional walk requires this child before it can reach the
  /// sign or any later slot.
  /// </summary>
  public const short OPERATOR_KEYWORD = 103;
  /// <summary>
  /// One role covers all 24 operator tokens. OpSign therefore returns a token whose node type, not
  /// its role, tells which operator was declared.
  /// </summary>
  public const short OP_SIGN = 104;
  /// <summary>
  /// Role for the parameter list. ParameterDeclarations reads through the child that holds this
  /// role to reach the individual declarations.
  /// </summary>
  public const short VB_PARAMETERS_LIST = 33;
  /// <summary>
  /// Role for the As keyword. In the walk, As opens the optional clause that holds the return
  /// attribute list and the return type.
  /// </summary>
  public const short AS_KEYWORD = 129;
  /// <summary>
  /// An attribute list takes this role only when it comes after the As keyword. That is why
  /// ATTRIBUTE_LIST has no entry in the fast type checks of GetChildRole.
  /// </summary>
  public const short VB_RETURN_ATTRIBUTE_LIST = 32;
  /// <summary>
  /// Role for the return type. A predefined type usage and a user type usage both get this role.
  /// </summary>
  public const short RETURN_TYPE = 131;
  /// <summary>
  /// Role for every line terminator child, whether it comes before or after the body.
  /// lineTerminator collects all of them.
  /// </summary>
  public const short LINE_TERMINATOR = 132;
  /// <summary>
  /// Role for the body block. Block reads it, and SetBlock writes it.
  /// </summary>
  public const short VB_BODY = 38;
  /// <summary>
  /// Role for the End Operator token, the last slot that the positional walk checks.
  /// </summary>
  public const short VB_END_DECLARATION = 40;
  /// <summary>
  /// The element type passed here ties this stub to the operator-declaration node kind used by the
  /// parser.
  /// </summary>
  public OperatorDeclarationStub() : base(ElementType.OPERATOR_DECLARATION) {
  }
  /// <summary>
  /// Double dispatch: the call goes to the operator-declaration overload of the element visitor, so
  /// the visitor needs no type test.
  /// </summary>
  public override void Accept(ElementVisitor visitor) {
    visitor.VisitOperatorDeclaration(this);
  }

  /// <summary>
  /// The same double dispatch for tree-node visitors, which see this object through its node
  /// interface.
  /// </summary>
  public override void Accept(TreeNodeVisitor visitor) {
    visitor.VisitOperatorDeclarationNode(this);
  }

  /// <summary>
  /// Returns the role of a direct child, or 0 when the child has none. Children whose type maps to
  /// exactly one role are answered by the type checks that follow, without walking the other
  /// children. Only attribute lists, and children of types not listed, fall through to the
  /// positional walk.
  /// </summary>
  public override short GetChildRole(TreeElement child) {
    // Every token that can name the overloaded operator, from Mod to IsTrue, maps to the single
    // OP_SIGN role, so OpSign finds whichever sign is present.
    if (child.type == TokenType.MOD_KEYWORD) return OP_SIGN;
    if (child.type == TokenType.XOR_KEYWORD) return OP_SIGN;
    if (child.type == TokenType.XOR) return OP_SIGN;
    if (child.type == TokenType.ASTERISK) return OP_SIGN;
    if (child.type == TokenType.LTLT) return OP_SIGN;
    if (child.type == TokenType.BACKSLASH) return OP_SIGN;
    if (child.type == TokenType.GTGT) return OP_SIGN;
    if (child.type == TokenType.AND_KEYWORD) return OP_SIGN;
    // End Operator is answered here, so the walk below never has to reach the end of the children
    // to give it a role.
    if (child.type == TokenType.END_OPERATOR) return VB_END_DECLARATION;
    // The parameter list is answered by its type. In the walk, its check only acts as a gate on
    // the way to the As clause.
    if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;
    if (child.type == TokenType.MINUS) return OP_SIGN;
    if (child.type == TokenType.NOT_KEYWORD) return OP_SIGN;
    // A block child gets VB_BODY at once, however many line terminators come before it.
    if (child.type == ElementType.BLOCK) return VB_BODY;
    if (child.type == TokenType.EQ) return OP_SIGN;
    if (child.type == TokenType.PLUS) return OP_SIGN;
    // As is answered by its type. The walk still steps over As for an attribute list that might
    // come after it.
    if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
    if (child.type == TokenType.AND) return OP_SIGN;
    if (child.type == TokenType.LIKE_KEYWORD) return OP_SIGN;
    // CHILD_ROLE_0 holds both type-usage kinds, so either predefined or user-defined return types
    // resolve to RETURN_TYPE.
    if (CHILD_ROLE_0[child.type]) return RETURN_TYPE;
    // A modifier list gets its role without a walk. This holds even when an attribute list comes
    // before it.
    if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
    // Every line terminator is answered here. The terminator loops in the walk therefore only step
    // past terminators and never return their role in practice.
    if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
    if (child.type == TokenType.CTYPE_KEYWORD) return OP_SIGN;
    if (child.type == TokenType.LT) return OP_SIGN;
    if (child.type == TokenType.OR_KEYWORD) return OP_SIGN;
    // Operator keyword tokens get their role here. The walk repeats the check only to step past
    // the keyword.
    if (child.type == TokenType.OPERATOR_KEYWORD) return OPERATOR_KEYWORD;
    if (child.type == TokenType.NE) return OP_SIGN;
    if (child.type == TokenType.GE) return OP_SIGN;
    if (child.type == TokenType.LE) return OP_SIGN;
    if (child.type == TokenType.DIV) return OP_SIGN;
    if (child.type == TokenType.ISFALSE_KEYWORD) return OP_SIGN;
    if (child.type == TokenType.GT) return OP_SIGN;
    if (child.type == TokenType.ISTRUE_KEYWORD) return OP_SIGN;

    // Positional walk. It is reached mainly by attribute lists, whose role depends on whether they
    // come before the modifiers or after the As keyword.
    TreeElement currentNode = GetNextFilteredChild(null);
    // A node with no filtered children gives the child no role.
    if (currentNode == null) return 0;
    // The walk compares nodes by identity, so a node from another parent could never match. It is
    // rejected early.
    if (!ReferenceEquals(child.parent, this)) return 0;

    // The leading attribute list is optional. When it is absent, the walk goes straight on to the
    // modifier check.
    if (currentNode.type == ElementType.ATTRIBUTE_LIST) {
      // Identity test: only this exact node gets the leading role. Example: for <A> Public
      // Operator + (...), the first filtered child is <A>, so asking about <A> returns
      // VB_ATTRIBUTE_LIST here.
      if (currentNode == child) return VB_ATTRIBUTE_LIST;

      // Steps to the next filtered child. If the declaration ends right after the attribute list,
      // no later slot can hold the child, and the method returns 0.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    }

    // The modifiers are optional too. When they are absent, the same node is tested next as the
    // Operator keyword.
    if (currentNode.type == ElementType.MODIFIER_LIST) {
      // Only reached for attribute lists and unlisted types, because a modifier list was already
      // answered by type. For such a child this test never matches.
      if (currentNode == child) return MODIFIERS_LIST;

      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    }

    // The Operator keyword is required. If it is not where the grammar expects it, the tree does
    // not match and no role is given.
    if (currentNode.type == TokenType.OPERATOR_KEYWORD) {
      // As with the modifiers, a keyword child would have been answered earlier. This line only
      // matters if the fast check and the walk ever disagree.
      if (currentNode == child) return OPERATOR_KEYWORD;

      // The sign slot comes next. A declaration with nothing after Operator gives no role to the
      // child.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    } else return 0;

    // Exactly one sign token is expected after Operator. The chain below tests the 24 sign types
    // one by one. A node of any other type ends the walk with 0, since no later slot can then be
    // reached.
    if (currentNode.type == TokenType.PLUS) {
    if (currentNode.type == TokenType.PLUS) {
    // Sign tokens are answered by the fast checks above, so these identity tests are passed over
    // while the walk heads for a later attribute list.
    if (currentNode == child) return OP_SIGN;

    // After the sign there must be another node. A declaration that stops at the sign gives no
    // role to anything after it.
    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.MINUS) {
    if (currentNode.type == TokenType.MINUS) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.NOT_KEYWORD) {
    if (currentNode.type == TokenType.NOT_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.ISTRUE_KEYWORD) {
    if (currentNode.type == TokenType.ISTRUE_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.ISFALSE_KEYWORD) {
    if (currentNode.type == TokenType.ISFALSE_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.CTYPE_KEYWORD) {
    // CType is handled as one more sign, so a conversion operator goes through the same slot as
    // the arithmetic and comparison signs.
    if (currentNode.type == TokenType.CTYPE_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.ASTERISK) {
    if (currentNode.type == TokenType.ASTERISK) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.DIV) {
    if (currentNode.type == TokenType.DIV) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.BACKSLASH) {
    if (currentNode.type == TokenType.BACKSLASH) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.AND) {
    if (currentNode.type == TokenType.AND) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.LIKE_KEYWORD) {
    if (currentNode.type == TokenType.LIKE_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.MOD_KEYWORD) {
    if (currentNode.type == TokenType.MOD_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.AND_KEYWORD) {
    if (currentNode.type == TokenType.AND_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.OR_KEYWORD) {
    if (currentNode.type == TokenType.OR_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.XOR_KEYWORD) {
    if (currentNode.type == TokenType.XOR_KEYWORD) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.XOR) {
    if (currentNode.type == TokenType.XOR) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.LTLT) {
    if (currentNode.type == TokenType.LTLT) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.GTGT) {
    if (currentNode.type == TokenType.GTGT) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.EQ) {
    if (currentNode.type == TokenType.EQ) {
    // The comparison signs follow the same pattern: test the type, test identity, then step to the
    // next filtered child.
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.NE) {
    if (currentNode.type == TokenType.NE) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.LE) {
    if (currentNode.type == TokenType.LE) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.GE) {
    if (currentNode.type == TokenType.GE) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.LT) {
    if (currentNode.type == TokenType.LT) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else
    if (currentNode.type == TokenType.GT) {
    if (currentNode.type == TokenType.GT) {
    if (currentNode == child) return OP_SIGN;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;
    } else return 0;

    // The parameter list is required right after the sign.
    if (currentNode.type == ElementType.PARAMETER_LIST) {
      // The parameter list is required right after the sign. Reaching it is what makes the As
      // clause reachable.
      if (currentNode == child) return VB_PARAMETERS_LIST;

      // When the parameter list is the last child, the walk stops here with 0. An attribute list
      // can then only be the leading one, which was handled above.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    } else return 0;

    // The whole As clause is optional. Without As, the walk goes straight on to the terminators,
    // the body and End Operator. An attribute list found there gets no role, because none of those
    // slots accept one.
    if (currentNode.type == TokenType.AS_KEYWORD) {
    if (currentNode.type == TokenType.AS_KEYWORD) {
    // As is answered by its type, so this line only moves the walk past As for an attribute-list
    // lookup.
    if (currentNode == child) return AS_KEYWORD;

    currentNode = GetNextFilteredChild(currentNode);
    if (currentNode == null) return 0;
    } else return 0;

    // An attribute list met after As is the return attribute list, not the leading one.
    if (currentNode.type == ElementType.ATTRIBUTE_LIST) {
      if (currentNode.type == ElementType.ATTRIBUTE_LIST) {
      // This is where a list after As gets its role. Trace for Operator + (a) As <R> T: the walk
      // passes Operator, +, the parameter list and As, then meets <R> and returns
      // VB_RETURN_ATTRIBUTE_LIST.
      if (currentNode == child) return VB_RETURN_ATTRIBUTE_LIST;

      // A declaration that ends right after the return attribute list has no return type, and the
      // walk gives 0.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
      } else return 0;
    }

    // A return type is required once As appears. Any other node here, a line terminator included,
    // ends the walk with 0.
    if (currentNode.type == ElementType.PREDEFINED_TYPE_USAGE || currentNode.type == ElementType.USER_TYPE_USAGE) {
      if (currentNode == child) return RETURN_TYPE;

      // Moves past the return type to the optional terminators and body.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    } else return 0;
    }

    // Any run of line terminators before the body is consumed one at a time. Each terminator gets
    // the LINE_TERMINATOR role, so the lineTerminator property returns all of them.
    if (currentNode.type == TokenType.LINE_TERMINATOR) {
      do {
      if (currentNode.type == TokenType.LINE_TERMINATOR) {
      if (currentNode == child) return LINE_TERMINATOR;

      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
      } else return 0;
      } while (currentNode.type == TokenType.LINE_TERMINATOR);
    }
    // The body and the terminators around it form an optional group. When the node after the
    // return type is neither a terminator nor a block, the walk goes on to check for End Operator.
    if (currentNode.type == TokenType.LINE_TERMINATOR || currentNode.type == ElementType.BLOCK) {
      // This branch runs only if terminators are still left. The loop above has normally consumed
      // them, so the block is what is usually seen next.
      if (currentNode.type == TokenType.LINE_TERMINATOR && currentNode.type == TokenType.LINE_TERMINATOR) {
        do {
        if (currentNode.type == TokenType.LINE_TERMINATOR) {
        if (currentNode == child) return LINE_TERMINATOR;

        currentNode = GetNextFilteredChild(currentNode);
        if (currentNode == null) return 0;
        } else return 0;
        } while (currentNode.type == TokenType.LINE_TERMINATOR);
      }

      // Inside this group a block is required. Terminators followed by something other than a
      // block give 0.
      if (currentNode.type == ElementType.BLOCK) {
      if (currentNode == child) return VB_BODY;

      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
      } else return 0;

      // Terminators after the body are stepped over in the same way. End Operator is then checked
      // on the node after the last of them.
      if (currentNode.type == TokenType.LINE_TERMINATOR && currentNode.type == TokenType.LINE_TERMINATOR) {
        do {
        if (currentNode.type == TokenType.LINE_TERMINATOR) {
        if (currentNode == child) return LINE_TERMINATOR;

        currentNode = GetNextFilteredChild(currentNode);
        if (currentNode == null) return 0;
        } else return 0;
        } while (currentNode.type == TokenType.LINE_TERMINATOR);
      }
    }

    // End Operator closes the walk. A child that was not met by this point gets role 0.
    if (currentNode.type == TokenType.END_OPERATOR) {
      // Answered by type earlier, so in practice this only ends the walk for attribute-list
      // lookups.
      if (currentNode == child) return VB_END_DECLARATION;

      // Nothing after End Operator can hold a role. Both branches here lead to 0.
      currentNode = GetNextFilteredChild(currentNode);
      if (currentNode == null) return 0;
    } else return 0;
    // Also reached by any child of a type not tested above. Every identity test in the walk sits
    // inside a type test for a listed type or an attribute list, so such a child never matches.
    return 0;
  }

  /// <summary>
  /// Each accessor below returns null when no child holds the role. The cast assumes the parser
  /// only gives a role to a node of the matching kind.
  /// </summary>
  public ITokenNode AsKeyword {
    // Null for a declaration with no return clause.
    get { return (ITokenNode) FindChildByRole(AS_KEYWORD); }
  }

  /// <summary>
  /// Only returns the attribute list that comes before the modifiers. The list after As is reached
  /// through ReturnAttributeList, even though both have the same element type.
  /// </summary>
  public IAttributeListNode AttributeList {
    get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); }
  }

  /// <summary>
  /// Null when the declaration has no block child.
  /// </summary>
  public IBlockNode Block {
    get { return (IBlockNode) FindChildByRole(VB_BODY); }
  }

  /// <summary>
  /// Null when no End Operator token is among the children.
  /// </summary>
  public ITokenNode EndOperator {
    get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); }
  }

  /// <summary>
  /// Null when no modifier list is among the children.
  /// </summary>
  public IModifierListNode ModifierList {
    get { return (IModifierListNode) FindChildByRole(MODIFIERS_LIST); }
  }

  /// <summary>
  /// Whatever the operator, the role is the same. Callers read the returned token's type to know
  /// which operator it is.
  /// </summary>
  public ITokenNode OpSign {
    get { return (ITokenNode) FindChildByRole(OP_SIGN); }
  }

  /// <summary>
  /// Returns the Operator keyword token, found by its role.
  /// </summary>
  public ITokenNode OperatorKeyword {
    get { return (ITokenNode) FindChildByRole(OPERATOR_KEYWORD); }
  }

  /// <summary>
  /// This is also the child that ParameterDeclarations reads from.
  /// </summary>
  public IParameterListNode ParameterList {
    get { return (IParameterListNode) FindChildByRole(VB_PARAMETERS_LIST); }
  }

  /// <summary>
  /// Depends on the positional walk in GetChildRole, because only its position after As separates
  /// this list from AttributeList.
  /// </summary>
  public IAttributeListNode ReturnAttributeList {
    get { return (IAttributeListNode) FindChildByRole(VB_RETURN_ATTRIBUTE_LIST); }
  }

  /// <summary>
  /// Both type usage kinds come back through the shared ITypeUsageNode interface.
  /// </summary>
  public ITypeUsageNode ReturnType {
    get { return (ITypeUsageNode) FindChildByRole(RETURN_TYPE); }
  }

  /// <summary>
  /// Returns the shared empty array, rather than null, when there are no terminators.
  /// </summary>
  public ITokenNode[] lineTerminator {
    // Gathers every child whose role is LINE_TERMINATOR, in whatever slot it sits, into one array.
    get { return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
  }

  /// <summary>
  /// Reads the declarations from inside the parameter list child. The role 102 is looked up on that
  /// child, not on this node. When there is no parameter list, the shared empty array is returned,
  /// never null.
  /// </summary>
  public IParameterDeclaration[] ParameterDeclarations {
    get {
      var result = this;
      // The result is cast to CompositeElement so that the role lookup can run on the parameter
      // list node itself. A missing list skips the lookup.
      var parent = (CompositeElement)result.FindChildByRole(VB_PARAMETERS_LIST);
      var emptyArray = EmptyArrays.EMPTY_IParameterDeclaration;
      if (parent != null) {
        // Although 102 equals MODIFIERS_LIST in value, it is passed to the parameter list's own
        // lookup, not to this node's.
        emptyArray = (IParameterDeclaration[])parent.FindChildrenByRole(102, emptyArray);
      }
      // Holds either the shared empty array or the declarations that were found.
      return emptyArray;
    }
  }

  /// <summary>
  /// Replaces, inserts or removes the leading attribute list, which is always the first slot. A
  /// null param deletes an existing list and returns null. A non-null param replaces an existing
  /// list, or is inserted before the current first child, and the inserted node is returned. The
  /// write lock is taken only for physical trees.
  /// </summary>
  public virtual IAttributeListNode SetAttributeList(IAttributeListNode param) {
    // The using block disposes the cookie on every path, the early null returns included.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                // Because old starts as null, GetNextFilteredChild(null) yields the first filtered
                // child.
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                // body is what the caller gets back. It stays null when the call deletes something
                // or does nothing.
                TreeElement body = null;

                // AttributeList?;
                if (temp == null) {
                    // A null param on a node with no children: there is nothing to remove, so
                    // nothing changes.
                    if (param == null) return null;
                    // There is no child at all, so the new list becomes the only child.
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.ATTRIBUTE_LIST) {
                    // An existing leading list is swapped for param. The node that ReplaceChild
                    // returns is the one now in the tree.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        // Take the following sibling before deleting, because the deleted node can
                        // no longer be used to navigate.
                        old = GetNextFilteredChild(temp);
                        // After the deletion, the method returns null, because body was never set.
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // A null param with no leading attribute list is a no-op.
                    if (param == null) return null;
                    // Some other first child exists, so the new list goes in front of it to keep
                    // the attribute list first.
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    // old is not read again before the return. The method ends right after this
                    // branch.
                    old = temp;
                }
                // Returns the inserted or replacing list, or null after a deletion or a no-op.
                return (IAttributeListNode)body;
    }
  }

  /// <summary>
  /// Sets or removes the body block. The method first walks past every child that must come before
  /// the block. If the tree does not match the expected order, it returns null without changing
  /// anything.
  /// </summary>
  public virtual IBlockNode SetBlock(IBlockNode param) {
    // Edits happen under the cookie, and the using block releases it on every return.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                TreeElement body = null;

                // AttributeList?;
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    // Reading again from old gives the same attribute list, which then becomes
                    // old, so the later searches start after it.
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
                    if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                    else return (IBlockNode)body;
                }

                // ModifierList?;
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == ElementType.MODIFIER_LIST) {
                    // The same re-read pattern steps past the modifier list when it is present.
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
                    if (temp.type == ElementType.MODIFIER_LIST)  old = temp;
                    else return (IBlockNode)body;
                }

                // (OPERATOR_KEYWORD);
                temp = GetNextFilteredChild(old);
                // A node that stops before the Operator keyword has no place for a body. The
                // method returns null and changes nothing.
                if (temp == null) return (IBlockNode)body;
                if (temp.type == TokenType.OPERATOR_KEYWORD) old = temp;
                else return (IBlockNode)body;

                // ((PLUS PLUS) | (MINUS MINUS) | (NOT_KEYWORD NOT_KEYWORD) | (ISTRUE_KEYWORD ISTRUE_KEYWORD)
                // | (ISFALSE_KEYWORD ISFALSE_KEYWORD) | (CTYPE_KEYWORD CTYPE_KEYWORD) | (ASTERISK ASTERISK)
                // | (DIV DIV) | (BACKSLASH BACKSLASH) | (AND AND) | (LIKE_KEYWORD LIKE_KEYWORD) | (MOD_KEYWORD MOD_KEYWORD)
                // | (AND_KEYWORD AND_KEYWORD) | (OR_KEYWORD OR_KEYWORD) | (XOR_KEYWORD XOR_KEYWORD) | (XOR XOR) | (LTLT LTLT)
                // | (GTGT GTGT) | (EQ EQ) | (NE NE) | (LE LE) | (GE GE) | (LT LT) | (GT GT));
                temp = GetNextFilteredChild(old);
                // With no child after Operator there is no sign, so the method stops.
                if (temp == null) return (IBlockNode)body;
                // Unlike SetParameterList, each sign branch here also moves temp to the node after
                // the sign. The parameter-list test below therefore uses temp directly instead of
                // reading again.
                if (temp.type == TokenType.PLUS) {
                if (temp.type == TokenType.PLUS) {
                    // old now points at the sign. The block must land after the sign, after the
                    // parameter list and after any return clause.
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    // A declaration that ends at the sign has no parameter list, so no body slot
                    // can be reached.
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.MINUS) {
                if (temp.type == TokenType.MINUS) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.NOT_KEYWORD) {
                if (temp.type == TokenType.NOT_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.ISTRUE_KEYWORD) {
                if (temp.type == TokenType.ISTRUE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.ISFALSE_KEYWORD) {
                if (temp.type == TokenType.ISFALSE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.CTYPE_KEYWORD) {
                if (temp.type == TokenType.CTYPE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.ASTERISK) {
                if (temp.type == TokenType.ASTERISK) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.DIV) {
                if (temp.type == TokenType.DIV) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.BACKSLASH) {
                if (temp.type == TokenType.BACKSLASH) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.AND) {
                if (temp.type == TokenType.AND) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.LIKE_KEYWORD) {
                if (temp.type == TokenType.LIKE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.MOD_KEYWORD) {
                if (temp.type == TokenType.MOD_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.AND_KEYWORD) {
                if (temp.type == TokenType.AND_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.OR_KEYWORD) {
                if (temp.type == TokenType.OR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.XOR_KEYWORD) {
                if (temp.type == TokenType.XOR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.XOR) {
                if (temp.type == TokenType.XOR) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.LTLT) {
                if (temp.type == TokenType.LTLT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.GTGT) {
                if (temp.type == TokenType.GTGT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.EQ) {
                if (temp.type == TokenType.EQ) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.NE) {
                if (temp.type == TokenType.NE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.LE) {
                if (temp.type == TokenType.LE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.GE) {
                if (temp.type == TokenType.GE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.LT) {
                if (temp.type == TokenType.LT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else
                    if (temp.type == TokenType.GT) {
                if (temp.type == TokenType.GT) {
                    // The last sign type. A node that matches none of the 24 sign types makes the
                    // method return null without edits.
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
              } else return (IBlockNode)body;
                } else return (IBlockNode)body;

                // ParameterList;
                if (temp.type == ElementType.PARAMETER_LIST)  old = temp;
                else return (IBlockNode)body;

                // (AS_KEYWORD);
                temp = GetNextFilteredChild(old);
                // The As clause is optional here. Without As, temp keeps the node after the
                // parameter list, and the terminator step below examines that node.
                if (temp != null && temp.type == TokenType.AS_KEYWORD) {
                    // The re-read gives the same As token and moves old onto it.
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IBlockNode)body;
                    if (temp.type == TokenType.AS_KEYWORD)  old = temp;
                    else return (IBlockNode)body;

                    // AttributeList?;
                    temp = GetNextFilteredChild(old);
                    // A return attribute list between As and the type is stepped over. This method
                    // never edits it.
                    if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                        temp = GetNextFilteredChild(old);
                        if (temp == null) return (IBlockNode)body;
                        if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                        else return (IBlockNode)body;
                    }

                    // (typeUsage);
                    temp = GetNextFilteredChild(old);
                    // After As a type usage is required. A missing or different node stops the
                    // method with null.
                    if (temp == null) return (IBlockNode)body;
                    // Either type usage kind is accepted here as the return type.
                    if (temp.type == ElementType.USER_TYPE_USAGE || temp.type == ElementType.PREDEFINED_TYPE_USAGE)  old = temp;
                    else return (IBlockNode)body;
                }

                // (LINE_TERMINATOR)+;
                if (temp.type == TokenType.LINE_TERMINATOR) {
                    do {
                        temp = GetNextFilteredChild(old);
                        if (temp == null) return (IBlockNode)body;
                        if (temp.type == TokenType.LINE_TERMINATOR)  old = temp;
                        else return (IBlockNode)body;
                    } while (temp.type == TokenType.LINE_TERMINATOR);
                }

                // (LINE_TERMINATOR? (LINE_TERMINATOR LINE_TERMINATOR)?);
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == TokenType.LINE_TERMINATOR && temp.type == TokenType.LINE_TERMINATOR) {
                    do {
                        temp = GetNextFilteredChild(old);
                        if (temp == null) {
                            // Where a required line terminator is missing at the end, an empty
                            // error element is appended. This keeps the child sequence in the
                            // shape the grammar expects.
                            body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                        } else if (temp.type == TokenType.LINE_TERMINATOR) {
                            if (param != null) old = temp;
                            else {
                                old = GetNextFilteredChild(temp);
                                ModificationUtil.DeleteChild(temp);
                            }
                        } else return (IBlockNode)body;
                    } while (temp.type == TokenType.LINE_TERMINATOR);
                }

                // Block?;
                temp = GetNextFilteredChild(old);
                // The block is optional. A null param with no existing block is a no-op that
                // returns null.
                if (temp == null) {
                    // The node ends here and param is null, so there is no block to delete and
                    // null is returned.
                    if (param == null) return null;
                    // The new block is appended after the last child passed. It becomes the anchor
                    // for the trailing-terminator step.
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.BLOCK) {
                    // ReplaceChild returns the node that now sits in the tree, and that node is
                    // what the caller gets back.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        // old moves to the block's successor before the deletion, so the next step
                        // starts from a node that is still in the tree.
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // A null param with some other node in the block's slot is a no-op.
                    if (param == null) return null;
                    // A non-null param goes in front of the node found there, for example End
                    // Operator when there was no body, and the inserted node becomes the result.
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    // old becomes the node the block was placed before, so the next read looks at
                    // the node after it.
                    old = temp;
                }

                // (LINE_TERMINATOR? (LINE_TERMINATOR LINE_TERMINATOR)?);
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == TokenType.LINE_TERMINATOR && temp.type == TokenType.LINE_TERMINATOR) {
                    do {
                        temp = GetNextFilteredChild(old);
                        if (temp == null) {
                            body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                        } else if (temp.type == TokenType.LINE_TERMINATOR) {
                            if (param != null) old = temp;
                            else {
                                old = GetNextFilteredChild(temp);
                                ModificationUtil.DeleteChild(temp);
                            }
                        } else return (IBlockNode)body;
                    } while (temp.type == TokenType.LINE_TERMINATOR);
                }
                return (IBlockNode)body;
    }
  }

  /// <summary>
  /// Sets or removes the modifier list. It skips at most the leading attribute list, so the
  /// modifiers always stay before the Operator keyword.
  /// </summary>
  public virtual IModifierListNode SetModifierList(IModifierListNode param) {
    // The cookie is taken only when the tree is physical, as in the other setters.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                TreeElement body = null;

                // AttributeList?;
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    // The re-read gives the same attribute list and moves old onto it. The
                    // modifier slot is searched after it.
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IModifierListNode)body;
                    if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                    else return (IModifierListNode)body;
                }

                // ModifierList?;
                temp = GetNextFilteredChild(old);
                // Reached when the node is empty or holds only an attribute list. A null param
                // then changes nothing, and a non-null param is appended after old.
                if (temp == null) {
                    if (param == null) return null;
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.MODIFIER_LIST) {
                    // An existing modifier list is replaced in place, so it keeps its position
                    // before Operator.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        // The successor is read before the deletion. The method then returns null,
                        // because body stays unset.
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // The next child is not a modifier list, so the new list is inserted before
                    // it. That child is usually the Operator keyword.
                    if (param == null) return null;
                    // Example: for <A> Operator + (...), temp after <A> is the Operator keyword,
                    // so param goes in front of Operator and is returned.
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    old = temp;
                }
                return (IModifierListNode)body;
    }
  }

  /// <summary>
  /// Sets or removes the parameter list. The Operator keyword and the sign must already be present.
  /// Without them, the method returns null and leaves the tree unchanged.
  /// </summary>
  public virtual IParameterListNode SetParameterList(IParameterListNode param) {
    // The write-lock cookie covers the walk and the edit, and it is released on every return.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                TreeElement body = null;

                // AttributeList?;
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IParameterListNode)body;
                    if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                    else return (IParameterListNode)body;
                }

                // ModifierList?;
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == ElementType.MODIFIER_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IParameterListNode)body;
                    if (temp.type == ElementType.MODIFIER_LIST)  old = temp;
                    else return (IParameterListNode)body;
                }

                // (OPERATOR_KEYWORD);
                temp = GetNextFilteredChild(old);
                // Without the Operator keyword where it is expected, the parameter list has no
                // valid slot. The method returns null and leaves the tree as it was.
                if (temp == null) return (IParameterListNode)body;
                if (temp.type == TokenType.OPERATOR_KEYWORD) old = temp;
                else return (IParameterListNode)body;

                // ((PLUS PLUS) | (MINUS MINUS) | (NOT_KEYWORD NOT_KEYWORD) | (ISTRUE_KEYWORD ISTRUE_KEYWORD)
                // | (ISFALSE_KEYWORD ISFALSE_KEYWORD) | (CTYPE_KEYWORD CTYPE_KEYWORD) | (ASTERISK ASTERISK)
                // | (DIV DIV) | (BACKSLASH BACKSLASH) | (AND AND) | (LIKE_KEYWORD LIKE_KEYWORD) | (MOD_KEYWORD MOD_KEYWORD)
                // | (AND_KEYWORD AND_KEYWORD) | (OR_KEYWORD OR_KEYWORD) | (XOR_KEYWORD XOR_KEYWORD) | (XOR XOR) | (LTLT LTLT)
                // | (GTGT GTGT) | (EQ EQ) | (NE NE) | (LE LE) | (GE GE) | (LT LT) | (GT GT));
                temp = GetNextFilteredChild(old);
                if (temp == null) return (IParameterListNode)body;
                // These sign branches only move old onto the sign and leave temp alone. The
                // parameter list is then read fresh from old.
                if (temp.type == TokenType.PLUS) {
                if (temp.type == TokenType.PLUS) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.MINUS) {
                if (temp.type == TokenType.MINUS) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.NOT_KEYWORD) {
                if (temp.type == TokenType.NOT_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.ISTRUE_KEYWORD) {
                if (temp.type == TokenType.ISTRUE_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.ISFALSE_KEYWORD) {
                if (temp.type == TokenType.ISFALSE_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.CTYPE_KEYWORD) {
                if (temp.type == TokenType.CTYPE_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.ASTERISK) {
                if (temp.type == TokenType.ASTERISK) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.DIV) {
                if (temp.type == TokenType.DIV) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.BACKSLASH) {
                if (temp.type == TokenType.BACKSLASH) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.AND) {
                if (temp.type == TokenType.AND) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.LIKE_KEYWORD) {
                if (temp.type == TokenType.LIKE_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.MOD_KEYWORD) {
                if (temp.type == TokenType.MOD_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.AND_KEYWORD) {
                if (temp.type == TokenType.AND_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.OR_KEYWORD) {
                if (temp.type == TokenType.OR_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.XOR_KEYWORD) {
                if (temp.type == TokenType.XOR_KEYWORD) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.XOR) {
                if (temp.type == TokenType.XOR) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.LTLT) {
                if (temp.type == TokenType.LTLT) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.GTGT) {
                if (temp.type == TokenType.GTGT) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.EQ) {
                if (temp.type == TokenType.EQ) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.NE) {
                if (temp.type == TokenType.NE) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.LE) {
                if (temp.type == TokenType.LE) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.GE) {
                if (temp.type == TokenType.GE) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.LT) {
                if (temp.type == TokenType.LT) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else
                    if (temp.type == TokenType.GT) {
                if (temp.type == TokenType.GT) {
                    old = temp;
              } else return (IParameterListNode)body;
                } else return (IParameterListNode)body;

                // ParameterList;
                temp = GetNextFilteredChild(old);
                // When the sign is the last child, a null param is a no-op and a non-null param is
                // appended after the sign.
                if (temp == null) {
                    if (param == null) return null;
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.PARAMETER_LIST) {
                    // A replacement keeps the slot between the sign and As. The node now in the
                    // tree is returned.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        // old moves past the old list before it is deleted. The method then
                        // returns null.
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // A non-null param goes in front of whatever follows the sign, for example the
                    // As keyword when the list was absent.
                    if (param == null) return null;
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    old = temp;
                }
                // Returns the inserted or replacing list, or null after a deletion or a no-op.
                return (IParameterListNode)body;
    }
  }

  /// <summary>
  /// Sets or removes the attribute list that follows As. It is found by position after the
  /// parameter list, because an attribute list before the modifiers has the same element type.
  /// </summary>
  public virtual IAttributeListNode SetReturnAttributeList(IAttributeListNode param) {
    // The walk up to the parameter list matches SetReturnType, because both setters target slots
    // inside the As clause.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                TreeElement body = null;

                // AttributeList?;
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
                    if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                    else return (IAttributeListNode)body;
                }

                // ModifierList?;
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == ElementType.MODIFIER_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
                    if (temp.type == ElementType.MODIFIER_LIST)  old = temp;
                    else return (IAttributeListNode)body;
                }

                // (OPERATOR_KEYWORD);
                temp = GetNextFilteredChild(old);
                // Without the Operator keyword, no return clause can be located, and the method
                // returns null.
                if (temp == null) return (IAttributeListNode)body;
                if (temp.type == TokenType.OPERATOR_KEYWORD) old = temp;
                else return (IAttributeListNode)body;

                // ((PLUS PLUS) | (MINUS MINUS) | (NOT_KEYWORD NOT_KEYWORD) | (ISTRUE_KEYWORD ISTRUE_KEYWORD)
                // | (ISFALSE_KEYWORD ISFALSE_KEYWORD) | (CTYPE_KEYWORD CTYPE_KEYWORD) | (ASTERISK ASTERISK)
                // | (DIV DIV) | (BACKSLASH BACKSLASH) | (AND AND) | (LIKE_KEYWORD LIKE_KEYWORD) | (MOD_KEYWORD MOD_KEYWORD)
                // | (AND_KEYWORD AND_KEYWORD) | (OR_KEYWORD OR_KEYWORD) | (XOR_KEYWORD XOR_KEYWORD) | (XOR XOR) | (LTLT LTLT)
                // | (GTGT GTGT) | (EQ EQ) | (NE NE) | (LE LE) | (GE GE) | (LT LT) | (GT GT));
                temp = GetNextFilteredChild(old);
                if (temp == null) return (IAttributeListNode)body;
                // These branches also move temp past the sign, so the parameter-list test reuses
                // temp.
                if (temp.type == TokenType.PLUS) {
                if (temp.type == TokenType.PLUS) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.MINUS) {
                if (temp.type == TokenType.MINUS) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.NOT_KEYWORD) {
                if (temp.type == TokenType.NOT_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.ISTRUE_KEYWORD) {
                if (temp.type == TokenType.ISTRUE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.ISFALSE_KEYWORD) {
                if (temp.type == TokenType.ISFALSE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.CTYPE_KEYWORD) {
                if (temp.type == TokenType.CTYPE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.ASTERISK) {
                if (temp.type == TokenType.ASTERISK) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.DIV) {
                if (temp.type == TokenType.DIV) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.BACKSLASH) {
                if (temp.type == TokenType.BACKSLASH) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.AND) {
                if (temp.type == TokenType.AND) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.LIKE_KEYWORD) {
                if (temp.type == TokenType.LIKE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.MOD_KEYWORD) {
                if (temp.type == TokenType.MOD_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.AND_KEYWORD) {
                if (temp.type == TokenType.AND_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.OR_KEYWORD) {
                if (temp.type == TokenType.OR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.XOR_KEYWORD) {
                if (temp.type == TokenType.XOR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.XOR) {
                if (temp.type == TokenType.XOR) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.LTLT) {
                if (temp.type == TokenType.LTLT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.GTGT) {
                if (temp.type == TokenType.GTGT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.EQ) {
                if (temp.type == TokenType.EQ) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.NE) {
                if (temp.type == TokenType.NE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.LE) {
                if (temp.type == TokenType.LE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.GE) {
                if (temp.type == TokenType.GE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.LT) {
                if (temp.type == TokenType.LT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else
                    if (temp.type == TokenType.GT) {
                if (temp.type == TokenType.GT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (IAttributeListNode)body;
              } else return (IAttributeListNode)body;
                } else return (IAttributeListNode)body;

                // ParameterList;
                if (temp.type == ElementType.PARAMETER_LIST)  old = temp;
                else return (IAttributeListNode)body;
                // If the parameter list is followed by anything other than As, for example a line
                // terminator, the method returns null without edits and does not create an As
                // keyword there.
                temp = GetNextFilteredChild(old);
                if (temp == null) {
                    // An As clause is needed before a return attribute list. When the node ends
                    // here, an empty error element is appended in its place.
                    body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                } else if (temp.type == TokenType.AS_KEYWORD) {
                    // With a non-null param, the As keyword stays and becomes the anchor for the
                    // attribute list.
                    if (param != null) old = temp;
                    else {
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else return (IAttributeListNode)body;

                // AttributeList?;
                temp = GetNextFilteredChild(old);
                // A non-null param placed before the return type becomes the return attribute
                // list, because it comes after As.
                if (temp == null) {
                    // A null param with nothing after As leaves nothing to remove.
                    if (param == null) return null;
                    // Appended after As, or after the error element put in its place, so the list
                    // lands in the slot after As.
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.ATTRIBUTE_LIST) {
                    // An existing return attribute list is replaced, and body is the node now in
                    // the tree.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // Otherwise the list goes in front of the node found there, typically the
                    // return type when no return attributes exist yet.
                    if (param == null) return null;
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    old = temp;
                }

                // (USER_TYPE_USAGE | PREDEFINED_TYPE_USAGE);
                temp = GetNextFilteredChild(old);
                if (temp == null) {
                    body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                } else if (temp.type == ElementType.USER_TYPE_USAGE || temp.type == ElementType.PREDEFINED_TYPE_USAGE) {
                    // With a non-null param, the return type is only passed over and is never
                    // changed.
                    if (param != null) old = temp;
                    else {
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else return (IAttributeListNode)body;
                return (IAttributeListNode)body;
    }
  }

  /// <summary>
  /// Sets or removes the return type in the As clause. Any return attribute list between As and the
  /// type is stepped over and kept in place.
  /// </summary>
  public virtual ITypeUsageNode SetReturnType(ITypeUsageNode param) {
    // The lock is scoped by the using block, so every early return below releases it.
    using (var l = WriteLockCookie.Create(IsPhysical())) {
                TreeElement old = null;
                TreeElement temp = GetNextFilteredChild(old);
                TreeElement body = null;

                // AttributeList?;
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
                    if (temp.type == ElementType.ATTRIBUTE_LIST)  old = temp;
                    else return (ITypeUsageNode)body;
                }

                // ModifierList?;
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == ElementType.MODIFIER_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
                    if (temp.type == ElementType.MODIFIER_LIST)  old = temp;
                    else return (ITypeUsageNode)body;
                }

                // (OPERATOR_KEYWORD);
                temp = GetNextFilteredChild(old);
                // A node that does not reach the Operator keyword cannot hold a return type, and
                // the method returns null.
                if (temp == null) return (ITypeUsageNode)body;
                if (temp.type == TokenType.OPERATOR_KEYWORD) old = temp;
                else return (ITypeUsageNode)body;

                // ((PLUS PLUS) | (MINUS MINUS) | (NOT_KEYWORD NOT_KEYWORD) | (ISTRUE_KEYWORD ISTRUE_KEYWORD)
                // | (ISFALSE_KEYWORD ISFALSE_KEYWORD) | (CTYPE_KEYWORD CTYPE_KEYWORD) | (ASTERISK ASTERISK)
                // | (DIV DIV) | (BACKSLASH BACKSLASH) | (AND AND) | (LIKE_KEYWORD LIKE_KEYWORD) | (MOD_KEYWORD MOD_KEYWORD)
                // | (AND_KEYWORD AND_KEYWORD) | (OR_KEYWORD OR_KEYWORD) | (XOR_KEYWORD XOR_KEYWORD) | (XOR XOR) | (LTLT LTLT)
                // | (GTGT GTGT) | (EQ EQ) | (NE NE) | (LE LE) | (GE GE) | (LT LT) | (GT GT));
                temp = GetNextFilteredChild(old);
                if (temp == null) return (ITypeUsageNode)body;
                // As in SetBlock, each sign branch moves temp past the sign, and the
                // parameter-list test reuses it.
                if (temp.type == TokenType.PLUS) {
                if (temp.type == TokenType.PLUS) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.MINUS) {
                if (temp.type == TokenType.MINUS) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.NOT_KEYWORD) {
                if (temp.type == TokenType.NOT_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.ISTRUE_KEYWORD) {
                if (temp.type == TokenType.ISTRUE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.ISFALSE_KEYWORD) {
                if (temp.type == TokenType.ISFALSE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.CTYPE_KEYWORD) {
                if (temp.type == TokenType.CTYPE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.ASTERISK) {
                if (temp.type == TokenType.ASTERISK) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.DIV) {
                if (temp.type == TokenType.DIV) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.BACKSLASH) {
                if (temp.type == TokenType.BACKSLASH) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.AND) {
                if (temp.type == TokenType.AND) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.LIKE_KEYWORD) {
                if (temp.type == TokenType.LIKE_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.MOD_KEYWORD) {
                if (temp.type == TokenType.MOD_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.AND_KEYWORD) {
                if (temp.type == TokenType.AND_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.OR_KEYWORD) {
                if (temp.type == TokenType.OR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.XOR_KEYWORD) {
                if (temp.type == TokenType.XOR_KEYWORD) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.XOR) {
                if (temp.type == TokenType.XOR) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.LTLT) {
                if (temp.type == TokenType.LTLT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.GTGT) {
                if (temp.type == TokenType.GTGT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.EQ) {
                if (temp.type == TokenType.EQ) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.NE) {
                if (temp.type == TokenType.NE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.LE) {
                if (temp.type == TokenType.LE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.GE) {
                if (temp.type == TokenType.GE) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.LT) {
                if (temp.type == TokenType.LT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else
                    if (temp.type == TokenType.GT) {
                if (temp.type == TokenType.GT) {
                    old = temp;
                    temp = GetNextFilteredChild(old);
                    if (temp == null) return (ITypeUsageNode)body;
              } else return (ITypeUsageNode)body;
                } else return (ITypeUsageNode)body;

                // ParameterList;
                if (temp.type == ElementType.PARAMETER_LIST)  old = temp;
                else return (ITypeUsageNode)body;
                // As must follow the parameter list for a type to be set. Any other node there
                // ends the method with null and no change.
                temp = GetNextFilteredChild(old);
                if (temp == null) {
                    body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                } else if (temp.type == TokenType.AS_KEYWORD) {
                    // A non-null param keeps As and anchors the search after it.
                    if (param != null) old = temp;
                    else {
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else return (ITypeUsageNode)body;

                // (attribute_list | attribute_list*);
                temp = GetNextFilteredChild(old);
                if (temp != null && temp.type == ElementType.ATTRIBUTE_LIST) {
                    temp = GetNextFilteredChild(old);
                    if (temp == null) {
                        body = old = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, old, TreeElementFactory.CreateErrorElement(String.Empty));
                    } else if (temp.type == ElementType.ATTRIBUTE_LIST) {
                        // With a non-null param, the return attribute list becomes the anchor, so
                        // the type is looked for after it.
                        if (param != null) old = temp;
                        else {
                            old = GetNextFilteredChild(temp);
                            ModificationUtil.DeleteChild(temp);
                        }
                    } else return (ITypeUsageNode)body;
                }

                // (USER_TYPE_USAGE | PREDEFINED_TYPE_USAGE);
                temp = GetNextFilteredChild(old);
                // With no type present, the new type is appended after As, or after the return
                // attributes when they exist.
                if (temp == null) {
                    if (param == null) return null;
                    // The new type becomes the last child, following As or the return attribute
                    // list.
                    body = old = (TreeElement)ModificationUtil.AddChildAfter(this, old, param);
                } else if (temp.type == ElementType.USER_TYPE_USAGE || temp.type == ElementType.PREDEFINED_TYPE_USAGE) {
                    // A type of either kind is replaced, so a predefined type can become a user
                    // type and the other way round. The node now in the tree is returned.
                    if (param != null) body = old = (TreeElement)ModificationUtil.ReplaceChild(temp, param);
                    else {
                        old = GetNextFilteredChild(temp);
                        ModificationUtil.DeleteChild(temp);
                    }
                } else {
                    // A null param with no type in its slot changes nothing.
                    if (param == null) return null;
                    // A non-null param goes in front of the node found in the type's slot, for
                    // example a line terminator when there was no type.
                    body =
                      (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)temp, param);
                    old = temp;
                }
                // Returns the inserted or replacing type, or null after a deletion or a no-op.
                return (ITypeUsageNode)body;
    }
  }

  /// <summary>
  /// Gives the interface name as a fixed label for debugging output. It is not source text.
  /// </summary>
  public override string ToString()
  {
    // Returns the same text for every instance, whatever the operator or children.
    return "IOperatorDeclaration";
  }

  /// <summary>
  /// Type set for the return-type fast check in GetChildRole. It is filled once by the static
  /// constructor, before any instance exists.
  /// </summary>
  private static readonly NodeTypeSet CHILD_ROLE_0;
  /// <summary>
  /// A static constructor runs once per type, before the first use of the type, so GetChildRole
  /// always sees the set filled.
  /// </summary>
  static OperatorDeclarationStub(){
    // The set holds exactly the two type-usage kinds. GetChildRole tests membership by indexing
    // the set with a child's node type.
    CHILD_ROLE_0 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE,ElementType.USER_TYPE_USAGE);
  }
}
}
