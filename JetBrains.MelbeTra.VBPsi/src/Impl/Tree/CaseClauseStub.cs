/*
 * Holds one Case clause as a syntax node whose children follow either a relational shape or a
 * range shape. GetChildRole walks the filtered children in grammar order and tags each one with a
 * role constant, and the typed properties look children up by those constants. The four setters
 * repeat that walk by hand inside a write-lock scope, keeping the last accepted child as an
 * anchor. They then insert, replace or delete a value through ModificationUtil, and add a To token
 * when a range end is set on a clause without one. A grammar change must therefore be made in all
 * five walks.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Shell;
    
    
    /// <summary>
    /// Syntax node for one Case clause. It accepts two child shapes. The relational form is an
    /// optional Is keyword, one comparison operator token and a value. The range form is a value,
    /// optionally followed by To and a second value. The role constants below are what GetChildRole
    /// returns for those parts. Role 0 means the child has no role; this includes the comparison
    /// operator token, which has no constant of its own.
    /// </summary>
    internal class CaseClauseStub : VBCompositeElement, ICaseClauseNode, ICaseClause {
        
        /// <summary>
        /// Role of the optional Is keyword in the relational form.
        /// </summary>
        public const short IS_KEYWORD = 101;
        
        /// <summary>
        /// Role of the compared value. This is the value after the operator in the relational form,
        /// or the first value in the range form.
        /// </summary>
        public const short EXPRESSION = 102;
        
        /// <summary>
        /// Role of the To keyword between the two values of the range form.
        /// </summary>
        public const short TO_KEYWORD = 104;
        
        /// <summary>
        /// Role of the value after To.
        /// </summary>
        public const short TO_EXPRESSION = 105;
        
        /// <summary>
        /// Internal, so clauses are created only inside this assembly. The node is tagged with the
        /// CASE_CLAUSE element type.
        /// </summary>
        internal CaseClauseStub() : 
                base(ElementType.CASE_CLAUSE) {
        }

        /// <summary>
        /// Dispatches to the element-level visitor, with this node seen as ICaseClause.
        /// </summary>
        public override void Accept(ElementVisitor visitor) {
            // Only this node is handed to the visitor and no child is visited here, so any descent
            // into the compared value or the range end is left to VisitCaseClause.
            visitor.VisitCaseClause(this);
        }

        /// <summary>
        /// Dispatches to the tree-node visitor, with this node seen as ICaseClauseNode. Each
        /// visitor kind has its own entry point, so both Accept overloads are needed.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor) {
            // As with the other overload, the visitor receives just this node; children are not
            // walked from here.
            visitor.VisitCaseClauseNode(this);
        }

        /// <summary>
        /// Assigns a role by walking the filtered children from the first one, matching them in
        /// grammar order until the walk reaches child. For "Case Is &gt;= 5" the Is token gets
        /// IS_KEYWORD, the &gt;= token gets 0 and the literal gets EXPRESSION. For "Case 1 To 10"
        /// the three children get EXPRESSION, TO_KEYWORD and TO_EXPRESSION. A child that is out of
        /// place, or any child after the sequence stops matching, gets 0.
        /// </summary>
        public override short GetChildRole(TreeElement child) {
            // nodeType first describes the requested child. It is reused further down for the type
            // of whichever child the walk has reached.
            NodeType nodeType = child.type;
            // The Is and To keywords are classified by token type alone, before the ownership
            // check and the walk. Any such token gets its role wherever it sits.
            if ((nodeType == TokenType.IS_KEYWORD)) {
                // This returns before the walk, so an Is token gets IS_KEYWORD even when it sits
                // after a value. The reference test on the Is token inside the relational branch
                // is therefore only reached when the requested child is some other node.
                return IS_KEYWORD;
            }
            if ((nodeType == TokenType.TO_KEYWORD)) {
                // A To token also gets its role here by type alone, even in a clause that started
                // with Is or an operator, where the walk would never reach a To part.
                return TO_KEYWORD;
            }
            // Every walk in this class starts by passing null and takes the result as the clause's
            // first filtered child. In an empty clause, every child other than an Is or To keyword
            // gets role 0.
            TreeElement firstChild = GetNextFilteredChild(null);
            // GetNextFilteredChild(null) is the walk's starting point. A null here means the
            // clause has no filtered child at all, so nothing else can be matched.
            if ((firstChild == null)) {
                return 0;
            }
            // A child of another node can never be met by the reference comparisons in the walk
            // below, so this returns 0 without walking.
            if ((child.parent != this)) {
                return 0;
            }
            // From here on nodeType holds the type of the first filtered child, and that type
            // alone picks the form. For "Case Is >= 5" it is the Is token, so the relational
            // branch runs; for "Case 1 To 10" it is a literal, so the range branch runs.
            nodeType = firstChild.type;
            // Relational form: the optional Is is consumed first, then exactly one operator token
            // must follow.
            if ((((((((nodeType == TokenType.EQ) 
                        || (nodeType == TokenType.GE)) 
                        || (nodeType == TokenType.GT)) 
                        || (nodeType == TokenType.IS_KEYWORD)) 
                        || (nodeType == TokenType.LE)) 
                        || (nodeType == TokenType.LT)) 
                        || (nodeType == TokenType.NE))) {
                // Is is optional; without it, the walk goes straight to the operator check.
                if ((firstChild.type == TokenType.IS_KEYWORD)) {
                    // The enclosing test has just confirmed the first child is Is, so the walk
                    // enters this block whenever the clause starts with Is.
                    if ((firstChild.type == TokenType.IS_KEYWORD)) {
                        if ((firstChild == child)) {
                            return IS_KEYWORD;
                        }
                        // Is matched but was not the requested child. The operator must come next,
                        // or no later child gets a role.
                        firstChild = GetNextFilteredChild(firstChild);
                        // A clause made only of an Is token has nothing after it, so every child
                        // asked about here gets 0.
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                // Exactly one operator token is required here. The operator has no role, so
                // reaching it only advances the walk.
                nodeType = firstChild.type;
                // The operator check reads the child reached so far: the first child when there
                // was no Is, or the child after Is. For "Case Is 5" this is the literal, which is
                // none of the six operators, so the final else returns 0 and the 5 gets no role.
                if ((nodeType == TokenType.EQ)) {
                    if ((firstChild.type == TokenType.EQ)) {
                        // Stepping past the EQ token moves the walk to the value slot; the
                        // operator itself is never compared with child, so a requested operator
                        // falls through to 0 later.
                        firstChild = GetNextFilteredChild(firstChild);
                        // An EQ token with nothing after it ends the clause before any value, so
                        // no child can take EXPRESSION.
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else if ((nodeType == TokenType.NE)) {
                    if ((firstChild.type == TokenType.NE)) {
                        // Same step as for EQ: the NE token is passed over without a role and the
                        // walk moves to the value slot.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else if ((nodeType == TokenType.LT)) {
                    if ((firstChild.type == TokenType.LT)) {
                        // The LT token is passed over the same way, leaving firstChild on the
                        // value slot.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else if ((nodeType == TokenType.LE)) {
                    if ((firstChild.type == TokenType.LE)) {
                        // The LE token is passed over the same way; a clause ending right after it
                        // returns 0 below.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else if ((nodeType == TokenType.GT)) {
                    if ((firstChild.type == TokenType.GT)) {
                        // The GT token is passed over the same way before the value is checked.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else if ((nodeType == TokenType.GE)) {
                    if ((firstChild.type == TokenType.GE)) {
                        // For "Case Is >= 5" the walk moves here from the >= token to the literal
                        // 5, which the expression check below then accepts.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else {
                    // After an optional Is, a token that is not one of the six operators ends the
                    // match.
                    return 0;
                }
                // At this point exactly one operator has been consumed, with or without Is before
                // it. If the requested child was that operator, the walk has passed it unnoticed
                // and will end at 0 after the value.
                nodeType = firstChild.type;
                // The value after the operator must be one of the thirty expression element types.
                // Any other node leaves every later child with role 0.
                if (((((((((((((((((((((((((((((((nodeType == ElementType.ADDITIVE_EXPRESSION) 
                            || (nodeType == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (nodeType == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (nodeType == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (nodeType == ElementType.CAST_EXPRESSION)) 
                            || (nodeType == ElementType.CONCATENATION_EXPRESSION)) 
                            || (nodeType == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (nodeType == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (nodeType == ElementType.GET_TYPE_EXPRESSION)) 
                            || (nodeType == ElementType.INDEX_EXPRESSION)) 
                            || (nodeType == ElementType.INSTANCE_EXPRESSION)) 
                            || (nodeType == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (nodeType == ElementType.IS_EXPRESSION)) 
                            || (nodeType == ElementType.IS_NOT_EXPRESSION)) 
                            || (nodeType == ElementType.LIKE_EXPRESSION)) 
                            || (nodeType == ElementType.LITERAL_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (nodeType == ElementType.MODULUS_EXPRESSION)) 
                            || (nodeType == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (nodeType == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (nodeType == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (nodeType == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (nodeType == ElementType.REFERENCE_EXPRESSION)) 
                            || (nodeType == ElementType.RELATIONAL_EXPRESSION)) 
                            || (nodeType == ElementType.SHIFT_EXPRESSION)) 
                            || (nodeType == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (nodeType == ElementType.UNARY_NEGATION_EXPRESSION))) {
                    // Trace for "Case Is >= 5" with the literal as child: Is is passed, then >=,
                    // then the literal matches here and EXPRESSION is returned.
                    if ((firstChild == child)) {
                        return EXPRESSION;
                    }
                    // The relational form has no To part, so the walk ends here. Any later child
                    // other than an Is or To keyword gets 0.
                    firstChild = GetNextFilteredChild(firstChild);
                    // Whether or not a child follows the value, the relational branch ends after
                    // this step and no later child is compared with child, so the method falls to
                    // its final return of 0.
                    if ((firstChild == null)) {
                        return 0;
                    }
                }
                else {
                    // A non-expression after the operator, such as a second operator token in
                    // "Case > > 5", stops the walk here, so the 5 after it also gets 0.
                    return 0;
                }
            }
            else if (((((((((((((((((((((((((((((((nodeType == ElementType.ADDITIVE_EXPRESSION) 
                        || (nodeType == ElementType.ADDRESS_OF_EXPRESSION)) 
                        || (nodeType == ElementType.ARRAY_CREATION_EXPRESSION)) 
                        || (nodeType == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                        || (nodeType == ElementType.CAST_EXPRESSION)) 
                        || (nodeType == ElementType.CONCATENATION_EXPRESSION)) 
                        || (nodeType == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                        || (nodeType == ElementType.EXPONENTIATION_EXPRESSION)) 
                        || (nodeType == ElementType.GET_TYPE_EXPRESSION)) 
                        || (nodeType == ElementType.INDEX_EXPRESSION)) 
                        || (nodeType == ElementType.INSTANCE_EXPRESSION)) 
                        || (nodeType == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                        || (nodeType == ElementType.IS_EXPRESSION)) 
                        || (nodeType == ElementType.IS_NOT_EXPRESSION)) 
                        || (nodeType == ElementType.LIKE_EXPRESSION)) 
                        || (nodeType == ElementType.LITERAL_EXPRESSION)) 
                        || (nodeType == ElementType.LOGICAL_AND_EXPRESSION)) 
                        || (nodeType == ElementType.LOGICAL_NOT_EXPRESSION)) 
                        || (nodeType == ElementType.LOGICAL_OR_EXPRESSION)) 
                        || (nodeType == ElementType.LOGICAL_XOR_EXPRESSION)) 
                        || (nodeType == ElementType.MODULUS_EXPRESSION)) 
                        || (nodeType == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                        || (nodeType == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                        || (nodeType == ElementType.OBJECT_CREATION_EXPRESSION)) 
                        || (nodeType == ElementType.PARENTHESIZED_EXPRESSION)) 
                        || (nodeType == ElementType.REFERENCE_EXPRESSION)) 
                        || (nodeType == ElementType.RELATIONAL_EXPRESSION)) 
                        || (nodeType == ElementType.SHIFT_EXPRESSION)) 
                        || (nodeType == ElementType.TYPE_OF_IS_EXPRESSION)) 
                        || (nodeType == ElementType.UNARY_NEGATION_EXPRESSION))) {
                // Range form: the clause starts directly with a value, and that value takes the
                // EXPRESSION role.
                if (((((((((((((((((((((((((((((((nodeType == ElementType.ADDITIVE_EXPRESSION) 
                            || (nodeType == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (nodeType == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (nodeType == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (nodeType == ElementType.CAST_EXPRESSION)) 
                            || (nodeType == ElementType.CONCATENATION_EXPRESSION)) 
                            || (nodeType == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (nodeType == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (nodeType == ElementType.GET_TYPE_EXPRESSION)) 
                            || (nodeType == ElementType.INDEX_EXPRESSION)) 
                            || (nodeType == ElementType.INSTANCE_EXPRESSION)) 
                            || (nodeType == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (nodeType == ElementType.IS_EXPRESSION)) 
                            || (nodeType == ElementType.IS_NOT_EXPRESSION)) 
                            || (nodeType == ElementType.LIKE_EXPRESSION)) 
                            || (nodeType == ElementType.LITERAL_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (nodeType == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (nodeType == ElementType.MODULUS_EXPRESSION)) 
                            || (nodeType == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (nodeType == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (nodeType == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (nodeType == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (nodeType == ElementType.REFERENCE_EXPRESSION)) 
                            || (nodeType == ElementType.RELATIONAL_EXPRESSION)) 
                            || (nodeType == ElementType.SHIFT_EXPRESSION)) 
                            || (nodeType == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (nodeType == ElementType.UNARY_NEGATION_EXPRESSION))) {
                    // In the range form the first value is tested before anything else, so for
                    // "Case 1 To 10" the literal 1 gets EXPRESSION here; position, not type, is
                    // what separates it from the range end.
                    if ((firstChild == child)) {
                        return EXPRESSION;
                    }
                    // Advances past the first value to see whether a To part follows.
                    firstChild = GetNextFilteredChild(firstChild);
                    if ((firstChild == null)) {
                        // "Case 1" has nothing after its value, so any other child asked about
                        // ends with 0 here.
                        return 0;
                    }
                }
                else {
                    return 0;
                }
                // The To part is optional; without a To token, the range form ends after its first
                // value.
                nodeType = firstChild.type;
                // When the child after the first value is some node other than To, this test fails
                // and the method reaches its final return of 0 without looking further.
                if ((nodeType == TokenType.TO_KEYWORD)) {
                    if ((firstChild.type == TokenType.TO_KEYWORD)) {
                        if ((firstChild == child)) {
                            return TO_KEYWORD;
                        }
                        // For "Case 1 To 10" the walk moves from the To token to the literal 10.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            // "Case 1 To" with nothing after To has no range end to match, so 0.
                            return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                    // After To, the second value must be one of the same thirty expression types
                    // to take TO_EXPRESSION.
                    nodeType = firstChild.type;
                    if (((((((((((((((((((((((((((((((nodeType == ElementType.ADDITIVE_EXPRESSION) 
                                || (nodeType == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (nodeType == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (nodeType == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (nodeType == ElementType.CAST_EXPRESSION)) 
                                || (nodeType == ElementType.CONCATENATION_EXPRESSION)) 
                                || (nodeType == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (nodeType == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (nodeType == ElementType.GET_TYPE_EXPRESSION)) 
                                || (nodeType == ElementType.INDEX_EXPRESSION)) 
                                || (nodeType == ElementType.INSTANCE_EXPRESSION)) 
                                || (nodeType == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (nodeType == ElementType.IS_EXPRESSION)) 
                                || (nodeType == ElementType.IS_NOT_EXPRESSION)) 
                                || (nodeType == ElementType.LIKE_EXPRESSION)) 
                                || (nodeType == ElementType.LITERAL_EXPRESSION)) 
                                || (nodeType == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (nodeType == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (nodeType == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (nodeType == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (nodeType == ElementType.MODULUS_EXPRESSION)) 
                                || (nodeType == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (nodeType == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (nodeType == ElementType.OBJECT_CREATION_EXPRESSION)) 
                                || (nodeType == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (nodeType == ElementType.REFERENCE_EXPRESSION)) 
                                || (nodeType == ElementType.RELATIONAL_EXPRESSION)) 
                                || (nodeType == ElementType.SHIFT_EXPRESSION)) 
                                || (nodeType == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (nodeType == ElementType.UNARY_NEGATION_EXPRESSION))) {
                        // For "Case 1 To 10" with the literal 10 as child, this returns
                        // TO_EXPRESSION. The 1 and the 10 may be of the same expression type; only
                        // their place before or after To decides the role.
                        if ((firstChild == child)) {
                            return TO_EXPRESSION;
                        }
                        // Children after the range end have no role.
                        firstChild = GetNextFilteredChild(firstChild);
                        if ((firstChild == null)) {
                            // Nothing follows the range end, so a child not matched so far gets 0.
                            return 0;
                        }
                    }
                    else {
                        // A node after To that is not one of the thirty expression types takes no
                        // role and stops the walk.
                        return 0;
                    }
                }
            }
            else {
                // The first child is neither Is, an operator nor an expression, so only Is and To
                // tokens, through the checks at the top, can get a non-zero role in such a clause.
                return 0;
            }
            // Reached when the walk consumes a whole clause without meeting child.
            return 0;
        }

        /// <summary>
        /// The explicit cast passes a null through. A clause without a compared value therefore
        /// yields null rather than throwing.
        /// </summary>
        public IExpression Expression {
            get {
                // Both forms put the compared value under EXPRESSION, so this reads the value
                // after the operator in "Case Is > 5" and the 1 in "Case 1 To 10". If the child
                // found does not implement IExpression, the explicit cast throws
                // InvalidCastException.
                return ((IExpression)(FindChildByRole(CaseClauseStub.EXPRESSION)));
            }
        }

        /// <summary>
        /// Same child as Expression, seen through the node interface.
        /// </summary>
        public IExpressionNode ExpressionNode {
            get {
                // Uses the same role as Expression, so the two properties point at the same child
                // and differ only in the interface the cast produces.
                return ((IExpressionNode)(FindChildByRole(CaseClauseStub.EXPRESSION)));
            }
        }

        /// <summary>
        /// Null when the clause has no Is keyword, which includes every range-form clause.
        /// </summary>
        public ITokenNode IsKeyword {
            get {
                // GetChildRole gives IS_KEYWORD to an Is token by type alone, wherever it sits in
                // the clause, and this property looks up that role.
                return ((ITokenNode)(FindChildByRole(CaseClauseStub.IS_KEYWORD)));
            }
        }

        /// <summary>
        /// Null unless the clause is in range form and has a value after To.
        /// </summary>
        public IExpression ToExpression {
            get {
                // GetChildRole returns TO_EXPRESSION only for a value reached after a To token in
                // a clause whose first child is a value. In a clause that starts with Is or an
                // operator, no child gets this role.
                return ((IExpression)(FindChildByRole(CaseClauseStub.TO_EXPRESSION)));
            }
        }

        /// <summary>
        /// Same child as ToExpression, seen through the node interface.
        /// </summary>
        public IExpressionNode ToExpressionNode {
            get {
                // Looks up the same TO_EXPRESSION role as ToExpression; only the cast target
                // differs.
                return ((IExpressionNode)(FindChildByRole(CaseClauseStub.TO_EXPRESSION)));
            }
        }

        /// <summary>
        /// Null when the clause has no To keyword.
        /// </summary>
        public ITokenNode ToKeyword {
            get {
                // To tokens get TO_KEYWORD by type alone in GetChildRole, so this role is also
                // found for a To that does not sit between two values.
                return ((ITokenNode)(FindChildByRole(CaseClauseStub.TO_KEYWORD)));
            }
        }

        /// <summary>
        /// Replaces, inserts or, with a null param, deletes the compared value of a relational
        /// clause, or replaces or deletes the first value of a range clause. It returns the node
        /// ModificationUtil hands back for the new value, or null. The walk follows GetChildRole:
        /// element holds the last accepted child, and GetNextFilteredChild(element) reads the child
        /// after it.
        /// </summary>
        public virtual IExpression SetExpression(IExpression param) {
            // All edits happen inside this scope. The cookie takes IsPhysical() as its argument,
            // and the using block releases it on every return path, including the early returns
            // below.
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                // element is the last accepted child, and null stands for the position before the
                // first child. GetNextFilteredChild(element) therefore always reads the slot right
                // after the anchor.
                TreeElement element = null;
                // Unlike GetChildRole, this setter has no empty-clause test before the first
                // child's type is read next, so it expects the clause to have at least one
                // filtered child.
                TreeElement firstChild = GetNextFilteredChild(element);
                // result stays null on every path that does not insert or replace, which is how a
                // caller sees that no new value was placed.
                IExpression result = null;
                // The first child's type picks the form as in GetChildRole: Is or an operator
                // means the relational path, one of the thirty expression types means the range
                // path.
                NodeType nodeType = firstChild.type;
                if ((((((((nodeType == TokenType.EQ) 
                            || (nodeType == TokenType.GE)) 
                            || (nodeType == TokenType.GT)) 
                            || (nodeType == TokenType.IS_KEYWORD)) 
                            || (nodeType == TokenType.LE)) 
                            || (nodeType == TokenType.LT)) 
                            || (nodeType == TokenType.NE))) {
                    // element is still null, so this reads the first child again.
                    firstChild = GetNextFilteredChild(element);
                    // The null test guards only the Is check. Without Is the walk goes on to the
                    // operator check with element still null, so the operator is read as the first
                    // child.
                    if (((firstChild != null) 
                                && (firstChild.type == TokenType.IS_KEYWORD))) {
                        // Is is present; it becomes element, so the operator check reads the child
                        // after it.
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.IS_KEYWORD)) {
                            // element now points at Is, so the next read returns the token after
                            // it; in "Case Is >= 5" that is the >= token.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    // The next child must be exactly one operator token. It becomes element, and
                    // the value slot is the child after it.
                    firstChild = GetNextFilteredChild(element);
                    nodeType = firstChild.type;
                    if ((nodeType == TokenType.EQ)) {
                        // element has not moved yet, so this reads the same child whose type was
                        // just tested as EQ.
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.EQ)) {
                            // The EQ token becomes the anchor, and the value slot is the child
                            // that comes after it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.NE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.NE)) {
                            // The NE token becomes the anchor in the same way, so the value slot
                            // is read right after it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LT)) {
                            // The LT token becomes the anchor; any edit below happens just after
                            // it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LE)) {
                            // The LE token becomes the anchor, so an inserted value lands right
                            // after it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GT)) {
                            // The GT token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GE)) {
                            // For "Case Is >= 5" the >= token becomes the anchor here, and the
                            // next read returns the literal 5.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else {
                        // A token other than the six operators after Is leaves the tree unchanged.
                        return null;
                    }
                    // The value slot is empty, already holds an expression, or holds some other
                    // node; each case is handled below.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        // Nothing follows the operator. A null param then has nothing to remove,
                        // so the tree stays as it is.
                        if ((param == null)) {
                            // Returning here skips every ModificationUtil call, so the tree is
                            // unchanged and the result is null.
                            return null;
                        }
                        // The new value goes directly after the operator token, which is the last
                        // accepted child.
                        result = ((IExpression)(ModificationUtil.AddChildAfter(this, element, ((ITreeNode)(param)))));
                    }
                    else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        if ((param != null)) {
                            // The old value is swapped in place. The return value is the node
                            // ModificationUtil reports, not param.
                            result = ((IExpression)(ModificationUtil.ReplaceChild(firstChild, ((ITreeNode)(param)))));
                        }
                        else {
                            // A null param clears the value, and the method then returns null.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        // Something other than an expression follows the operator. The new value
                        // is inserted before it, and a null param changes nothing.
                        if ((param == null)) {
                            // A null param has no expression here to delete, so the non-expression
                            // child stays and null is returned.
                            return null;
                        }
                        // The existing non-expression child is kept and ends up after the new
                        // value, which becomes the child right after the operator.
                        result = ((IExpression)(ModificationUtil.AddChildBefore(firstChild, ((ITreeNode)(param)))));
                    }
                }
                else if (!(((((((((((((((((((((((((((((((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                            || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                            || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                            || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LIKE_EXPRESSION)) 
                            || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                            || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                            || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)))) {
                    // A clause that starts with neither an operator token nor a value yields null
                    // without an edit.
                    return null;
                }
                else if ((param != null)) {
                    // In the range form the first value, the first child, is the compared value.
                    result = ((IExpression)(ModificationUtil.ReplaceChild(firstChild, ((ITreeNode)(param)))));
                }
                else {
                    // The To token and range end stay in place. "Case 1 To 10" becomes "To 10", in
                    // which GetChildRole gives a role only to the To token, because the first
                    // child is no longer a value.
                    ModificationUtil.DeleteChild(firstChild);
                }
                // Null whenever nothing was inserted or replaced, including after a deletion.
                return result;
            }
        }

        /// <summary>
        /// Mirrors SetExpression step for step for the IExpressionNode interface. A change to one
        /// walk must be made to the other, or the two setters would reach different children.
        /// </summary>
        public virtual IExpressionNode SetExpressionNode(IExpressionNode param) {
            // Same write-lock scope as in SetExpression; every early return releases it through
            // the using block.
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                // As in SetExpression, element is the anchor and null means the position before
                // the first child.
                TreeElement element = null;
                // The same precondition as SetExpression holds: the first child's type is read
                // next, with no empty-clause test before it.
                TreeElement firstChild = GetNextFilteredChild(element);
                // Holds the node-interface result; it stays null unless an insert or a replacement
                // happens.
                IExpressionNode result = null;
                // The first child's type chooses between the relational and range paths, exactly
                // as in SetExpression.
                NodeType nodeType = firstChild.type;
                if ((((((((nodeType == TokenType.EQ) 
                            || (nodeType == TokenType.GE)) 
                            || (nodeType == TokenType.GT)) 
                            || (nodeType == TokenType.IS_KEYWORD)) 
                            || (nodeType == TokenType.LE)) 
                            || (nodeType == TokenType.LT)) 
                            || (nodeType == TokenType.NE))) {
                    // Reads the first child again, since element is still null.
                    firstChild = GetNextFilteredChild(element);
                    // Without Is, element stays null and the operator check below reads the first
                    // child.
                    if (((firstChild != null) 
                                && (firstChild.type == TokenType.IS_KEYWORD))) {
                        // Reads the same Is token again, since element has not moved yet.
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.IS_KEYWORD)) {
                            // Is becomes the anchor, so the operator is read as the child after
                            // it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    // Exactly one operator token must come next; it becomes the anchor for the
                    // value slot.
                    firstChild = GetNextFilteredChild(element);
                    // The operator's type decides which of the six branches runs; any other type
                    // exits with null and no edit.
                    nodeType = firstChild.type;
                    if ((nodeType == TokenType.EQ)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.EQ)) {
                            // The EQ token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.NE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.NE)) {
                            // The NE token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LT)) {
                            // The LT token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LE)) {
                            // The LE token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GT)) {
                            // The GT token becomes the anchor for the value slot.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GE)) {
                            // The GE token becomes the anchor, so in "Case >= 5" the next read
                            // returns the 5.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else {
                        // A token other than the six operators, after Is, leaves the clause
                        // untouched.
                        return null;
                    }
                    // The value slot after the operator is handled as in SetExpression.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        if ((param == null)) {
                            // With no value present and nothing to set, the tree stays unchanged.
                            return null;
                        }
                        // Inserted directly after the operator when the clause ends there.
                        result = ((IExpressionNode)(ModificationUtil.AddChildAfter(this, element, param)));
                    }
                    else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        if ((param != null)) {
                            // "Case Is >= 5" with a node for 10 ends with that node in the value
                            // slot; the returned node is what ModificationUtil reports, cast to
                            // IExpressionNode.
                            result = ((IExpressionNode)(ModificationUtil.ReplaceChild(firstChild, param)));
                        }
                        else {
                            // A null param deletes the existing value and returns null.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        if ((param == null)) {
                            // A null param leaves the non-expression child in place and yields
                            // null.
                            return null;
                        }
                        // Inserted ahead of a non-expression child that follows the operator.
                        result = ((IExpressionNode)(ModificationUtil.AddChildBefore(firstChild, param)));
                    }
                }
                else if (!(((((((((((((((((((((((((((((((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                            || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                            || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                            || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LIKE_EXPRESSION)) 
                            || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                            || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                            || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)))) {
                    // A first child that is none of the recognised operators or expression types
                    // yields null without an edit, as in SetExpression.
                    return null;
                }
                else if ((param != null)) {
                    // The range form's first value is replaced or deleted as in SetExpression.
                    result = ((IExpressionNode)(ModificationUtil.ReplaceChild(firstChild, param)));
                }
                else {
                    // The range form's first value is deleted and result stays null; a To part
                    // after it remains.
                    ModificationUtil.DeleteChild(firstChild);
                }
                // Null unless an insert or replacement ran in one of the branches above.
                return result;
            }
        }

        /// <summary>
        /// Sets, inserts or, with a null param, removes the range end of a range-form clause.
        /// Relational clauses are only checked for shape and give null, since that form has no To
        /// part.
        /// </summary>
        public virtual IExpression SetToExpression(IExpression param) {
            // Same write-lock scope as the other setters; released on every return path.
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement element = null;
                // The walk starts before the first child, the same anchor convention as the other
                // setters.
                TreeElement firstChild = GetNextFilteredChild(element);
                // Stays null unless a range end is inserted or replaced.
                IExpression result = null;
                // The first child's type is read with no empty-clause test, as in the other
                // setters.
                NodeType nodeType = firstChild.type;
                if ((((((((nodeType == TokenType.EQ) 
                            || (nodeType == TokenType.GE)) 
                            || (nodeType == TokenType.GT)) 
                            || (nodeType == TokenType.IS_KEYWORD)) 
                            || (nodeType == TokenType.LE)) 
                            || (nodeType == TokenType.LT)) 
                            || (nodeType == TokenType.NE))) {
                    // Both forms are walked so that a relational clause is recognised, but only
                    // the range path below edits the tree.
                    firstChild = GetNextFilteredChild(element);
                    if (((firstChild != null) 
                                && (firstChild.type == TokenType.IS_KEYWORD))) {
                        // element is still null, so this re-reads the same Is token before it
                        // becomes the anchor.
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.IS_KEYWORD)) {
                            // Is becomes the anchor, and the operator is then read as the child
                            // after it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    // The operator token is required, and the clause's value must follow it.
                    firstChild = GetNextFilteredChild(element);
                    // The operator's type is read here; a token other than the six operators leads
                    // to null further down.
                    nodeType = firstChild.type;
                    if ((nodeType == TokenType.EQ)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.EQ)) {
                            // The EQ token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.NE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.NE)) {
                            // The NE token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LT)) {
                            // The LT token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LE)) {
                            // The LE token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GT)) {
                            // The GT token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GE)) {
                            // The GE token becomes the anchor, and the value after it is checked
                            // next.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else {
                        // A token other than the six operators after Is ends the method with null
                        // and no edit.
                        return null;
                    }
                    // A relational clause without a value yields null.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        return result;
                    }
                    if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        // The relational form has no range end. After its value is checked, this
                        // branch ends and the method returns null without changing the tree.
                        element = firstChild;
                    }
                    else {
                        // A non-expression after the operator also ends with null, since no range
                        // end can be placed in this form.
                        return result;
                    }
                }
                else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                            || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                            || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                            || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LIKE_EXPRESSION)) 
                            || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                            || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                            || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
                    // element is still null, so this reads the first child again. In the range
                    // form that is the first value, which becomes the anchor.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        return result;
                    }
                    // The outer test has already accepted this node's type, so the first value
                    // becomes the anchor whenever this point is reached.
                    if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        // The first value is now the anchor. Any To token and range end must come
                        // after it.
                        element = firstChild;
                    }
                    else {
                        return result;
                    }
                    // The child after the first value decides the path: it is absent, it is a To
                    // token, or it is anything else, which stops the edit.
                    firstChild = GetNextFilteredChild(element);
                    // Three cases follow. "Case 1" has no child after its value, "Case 1 To 10"
                    // has a To token, and any other node ends the method.
                    if ((firstChild == null)) {
                        // There is no To part yet. A To keyword is appended after the first value
                        // and becomes the anchor, so the new range end lands after it.
                        if ((param == null)) {
                            // "Case 1" with a null param has no range end to remove, so no To
                            // token is added and null is returned.
                            return null;
                        }
                        // TreeElementFactory builds a new To leaf, and AddChildAfter places it
                        // after the first value. The node handed back, cast to TreeElement,
                        // becomes the anchor. For "Case 1" with param 10, the clause is now "1 To"
                        // before the value is added.
                        element = ((TreeElement)(ModificationUtil.AddChildAfter(this, element, TreeElementFactory.CreateLeafElement(TokenType.TO_KEYWORD))));
                    }
                    else if ((firstChild.type == TokenType.TO_KEYWORD)) {
                        // With a value to set, the existing To token is the anchor for the
                        // range-end slot.
                        if ((param != null)) {
                            // For "Case 1 To 10" with param 20, To becomes the anchor, and the
                            // read that follows returns the literal 10.
                            element = firstChild;
                        }
                        else {
                            // The first value stays the anchor, so the walk below reaches the old
                            // range end after To is deleted.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        // Any other child after the first value stops the edit, and the method
                        // returns null.
                        return result;
                    }
                    // The range-end slot is handled like the value slot in SetExpression. The new
                    // value is inserted when the slot is empty, replaces or deletes an expression,
                    // and goes before anything else.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        // A null param and an empty slot can also be reached after an existing To
                        // was deleted with nothing after it. The deletion stands and null is
                        // returned.
                        if ((param == null)) {
                            return null;
                        }
                        // Appended after the anchor, the To token found or added above.
                        result = ((IExpression)(ModificationUtil.AddChildAfter(this, element, ((ITreeNode)(param)))));
                    }
                    else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        if ((param != null)) {
                            // "Case 1 To 10" with param 20 becomes "1 To 20". The first value and
                            // the To token are kept.
                            result = ((IExpression)(ModificationUtil.ReplaceChild(firstChild, ((ITreeNode)(param)))));
                        }
                        else {
                            // A null param deletes the old range end and returns null.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        // With a null param, this point is reached after the To token was already
                        // deleted and a non-expression followed it. The deletion stays, and the
                        // method returns null.
                        if ((param == null)) {
                            return null;
                        }
                        // A non-expression child after the anchor is kept, and the new range end
                        // goes in front of it.
                        result = ((IExpression)(ModificationUtil.AddChildBefore(firstChild, ((ITreeNode)(param)))));
                    }
                }
                else {
                    // A clause that starts with neither an operator nor a value yields null
                    // without an edit.
                    return null;
                }
                // Null on every path that added nothing, including the relational path, which only
                // checked the clause's shape.
                return result;
            }
        }

        /// <summary>
        /// Mirrors SetToExpression for the IExpressionNode interface; the two walks must change
        /// together.
        /// </summary>
        public virtual IExpressionNode SetToExpressionNode(IExpressionNode param) {
            // Same write-lock scope as the other setters; released on every return path.
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                // Same anchor convention as SetToExpression: null stands before the first child.
                TreeElement element = null;
                // As in the other setters, the first child's type is read next with no
                // empty-clause test.
                TreeElement firstChild = GetNextFilteredChild(element);
                IExpressionNode result = null;
                // Chooses between the relational path, which only checks shape, and the range
                // path, which edits.
                NodeType nodeType = firstChild.type;
                if ((((((((nodeType == TokenType.EQ) 
                            || (nodeType == TokenType.GE)) 
                            || (nodeType == TokenType.GT)) 
                            || (nodeType == TokenType.IS_KEYWORD)) 
                            || (nodeType == TokenType.LE)) 
                            || (nodeType == TokenType.LT)) 
                            || (nodeType == TokenType.NE))) {
                    // Without Is, element stays null and the operator is read as the first child.
                    firstChild = GetNextFilteredChild(element);
                    if (((firstChild != null) 
                                && (firstChild.type == TokenType.IS_KEYWORD))) {
                        // Re-reads the same Is token, since the anchor has not moved.
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.IS_KEYWORD)) {
                            // Is becomes the anchor, and the operator is then the child after it.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    // This is the first child or the child after Is, depending on whether an Is
                    // was accepted.
                    firstChild = GetNextFilteredChild(element);
                    nodeType = firstChild.type;
                    if ((nodeType == TokenType.EQ)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.EQ)) {
                            // EQ becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.NE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.NE)) {
                            // NE becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LT)) {
                            // LT becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.LE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.LE)) {
                            // LE becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GT)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GT)) {
                            // GT becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else if ((nodeType == TokenType.GE)) {
                        firstChild = GetNextFilteredChild(element);
                        if ((firstChild == null)) {
                            return result;
                        }
                        if ((firstChild.type == TokenType.GE)) {
                            // GE becomes the anchor for the value check.
                            element = firstChild;
                        }
                        else {
                            return result;
                        }
                    }
                    else {
                        // Any other token after Is ends with null and no edit.
                        return null;
                    }
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        // A relational clause without a value yields null.
                        return result;
                    }
                    if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        // As in SetToExpression, a relational clause ends here and the method
                        // returns null with the tree untouched.
                        element = firstChild;
                    }
                    else {
                        // A non-expression after the operator also yields null, with no edit.
                        return result;
                    }
                }
                else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                            || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                            || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                            || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                            || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                            || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                            || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LIKE_EXPRESSION)) 
                            || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                            || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                            || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                            || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                            || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                            || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION)) 
                            || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                            || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                            || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                            || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                            || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                            || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
                    // Re-reads the first child, the range form's first value, since element is
                    // still null.
                    firstChild = GetNextFilteredChild(element);
                    // Cannot be empty here in practice, since the first child was just read and
                    // matched; the check keeps the walk uniform with the other steps.
                    if ((firstChild == null)) {
                        return result;
                    }
                    if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        // The first value becomes the anchor for the To check that follows.
                        element = firstChild;
                    }
                    else {
                        return result;
                    }
                    // Decides between appending a To token, reusing the existing one, or stopping.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        // When no To token follows the first value, a To keyword is appended as
                        // the anchor for the new range end, as in SetToExpression.
                        if ((param == null)) {
                            // A clause without To and a null param leave nothing to remove, so the
                            // tree is unchanged.
                            return null;
                        }
                        // The new To leaf is placed after the first value and becomes the anchor,
                        // so "Case 1" with a node for 10 ends as "1 To 10".
                        element = ((TreeElement)(ModificationUtil.AddChildAfter(this, element, TreeElementFactory.CreateLeafElement(TokenType.TO_KEYWORD))));
                    }
                    else if ((firstChild.type == TokenType.TO_KEYWORD)) {
                        // With a value to set, the existing To token is the anchor for the
                        // range-end slot.
                        if ((param != null)) {
                            // The existing To token becomes the anchor, and the slot after it is
                            // read next.
                            element = firstChild;
                        }
                        else {
                            // The first value stays the anchor, as in SetToExpression.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        // Any other child after the first value stops the edit, and the method
                        // returns null.
                        return result;
                    }
                    // Reads the range-end slot after the anchor: the To token, or the first value
                    // if To was just deleted.
                    firstChild = GetNextFilteredChild(element);
                    if ((firstChild == null)) {
                        if ((param == null)) {
                            // Nothing to delete and nothing to add; a To token deleted above stays
                            // deleted.
                            return null;
                        }
                        // Appended after the To token.
                        result = ((IExpressionNode)(ModificationUtil.AddChildAfter(this, element, param)));
                    }
                    else if (((((((((((((((((((((((((((((((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                                || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION)) 
                                || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.INDEX_EXPRESSION)) 
                                || (firstChild.type == ElementType.CONCATENATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) 
                                || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION)) 
                                || (firstChild.type == ElementType.MODULUS_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION)) 
                                || (firstChild.type == ElementType.IS_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)) 
                                || (firstChild.type == ElementType.RELATIONAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION)) 
                                || (firstChild.type == ElementType.REFERENCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION)) 
                                || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) 
                                || (firstChild.type == ElementType.CAST_EXPRESSION)) 
                                || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION)) 
                                || (firstChild.type == ElementType.GET_TYPE_EXPRESSION)) 
                                || (firstChild.type == ElementType.SHIFT_EXPRESSION)) 
                                || (firstChild.type == ElementType.INSTANCE_EXPRESSION)) 
                                || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION)) 
                                || (firstChild.type == ElementType.LITERAL_EXPRESSION)) 
                                || (firstChild.type == ElementType.ADDITIVE_EXPRESSION)) 
                                || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION)) 
                                || (firstChild.type == ElementType.LIKE_EXPRESSION))) {
                        if ((param != null)) {
                            // "Case 1 To 10" with a node for 20 ends as "1 To 20"; the node that
                            // ReplaceChild reports is returned.
                            result = ((IExpressionNode)(ModificationUtil.ReplaceChild(firstChild, param)));
                        }
                        else {
                            // A null param deletes the old range end and returns null.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else {
                        if ((param == null)) {
                            // With a null param, a To token deleted above stays deleted, and null
                            // is returned.
                            return null;
                        }
                        // Inserted in front of a non-expression child that follows the anchor.
                        result = ((IExpressionNode)(ModificationUtil.AddChildBefore(firstChild, param)));
                    }
                }
                else {
                    return null;
                }
                // The inserted or replacing node, or null when the method only checked the shape
                // or deleted.
                return result;
            }
        }

        /// <summary>
        /// Returns a fixed label naming the interface, not the clause's source text.
        /// </summary>
        public override string ToString() {
            // The text is constant and does not depend on the children, so every clause prints the
            // same, whatever its form.
            return "ICaseClause";
        }
    }
}
