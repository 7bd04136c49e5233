/*
 * Implements the syntax-tree node for an if statement. Its children are expected in this order:
 * keyword (type 42), "(" (89), a condition expression, ")" (90), a then-branch statement, and an
 * optional else token (30) followed by an else-branch statement. GetChildRole gives a role to each
 * child, partly from the child's type alone and partly by walking the children in that order. The
 * read-only properties then look children up by role through FindChildByRole. SetCondition,
 * SetThen and SetElse each take the write lock and walk the same sequence from the first filtered
 * child to reach their slot. They then replace, insert, append or delete there through ModifyUtil.
 * All four walks test the same hand-written type sets, so a node type added to one set has to be
 * added to every copy.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using System;

  using JetBrains.MelbeTra.Shell;


  using TokenType = JetBrains.MelbeTra.Lexing.CSharpTokenType;
  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.Psi.Impl;

  internal abstract class IfStatementStub: StatementBase, IIfStatementNode {
    /// <summary>
    /// Passes 223 to the base constructor. The same number appears in the then-branch and
    /// else-branch type sets below, so one if statement can sit directly as a branch of another, as
    /// in an else-if chain.
    /// </summary>
    public IfStatementStub() : base(223) {
    }

    /// <summary>
    /// KEYWORD, CONDITION and ELSE are plain numbers cast to ChildRole. KEYWORD has the same value,
    /// 35, as the keyword roles of the catch and goto stubs.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole)35;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole CONDITION = (ChildRole)37;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_THEN = ChildRole.CSHARP_THEN;
    /// <summary>
    /// ELSE (64) marks the else token itself, while CSHARP_ELSE below marks the statement after it.
    /// ElseKeyword reads the first and Else reads the second.
    /// </summary>
    public const ChildRole ELSE = (ChildRole)64;
    public const ChildRole CSHARP_ELSE = ChildRole.CSHARP_ELSE;

    public override void Accept(ElementVisitor visitor) {
      // Double dispatch: the element visitor gets its if-specific callback. The cast needs the
      // runtime object to implement IIfStatement, which this abstract class does not list among
      // its interfaces. A subclass without it would make this call throw InvalidCastException.
      visitor.VisitIfStatement((IIfStatement) this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      // Tree-node visitors get this object directly through its IIfStatementNode view, without a
      // cast.
      visitor.VisitIfStatementNode(this);
    }

    /// <summary>
    /// Roles come from two stages. The switch settles every token type and every expression type by
    /// type alone. A child reaches the positional walk only if it is one of the 25 statement types
    /// or a type that is not listed at all. The walk then decides between CSHARP_THEN and
    /// CSHARP_ELSE by where that statement sits.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      // next is the walk cursor. At each step it holds the child currently being compared with the
      // argument by reference.
      TreeElement next;

      // Type 30 maps to ELSE wherever it stands, even when no complete then-branch comes before
      // it. In the same way, any expression-typed child is CONDITION at any position.
      switch(child.type) {
        case 30: return ELSE;
        // 42 is the if keyword, the type that all three setters require as the first filtered
        // child.
        case 42: return KEYWORD;
        // 89 and 90 are the parentheses that enclose the condition.
        case 89: return CSHARP_LPAR;
        case 90: return CSHARP_RPAR;
        // These 33 expression types form the condition set. They are the same 33 numbers that
        // GotoCaseStatementStub maps to its constant-expression role.
        case 164:
        case 167:
        case 169:
        case 170:
        case 175:
        case 176:
        case 177:
        case 178:
        case 181:
        case 183:
        case 187:
        case 188:
        case 189:
        case 200:
        case 206:
        case 226:
        case 227:
        case 231:
        case 242:
        case 245:
        case 248:
        case 249:
        case 254:
        case 256:
        case 258:
        case 264:
        case 268:
        case 269:
        case 270:
        case 272:
        case 277:
        case 278:
        case 279: return CONDITION;
      }

      // The switch above classifies a child by its own type alone. From here the children are
      // walked in order, so a child's role follows from its position in the sequence keyword, "(",
      // condition, ")", then-branch, optional else token and else-branch.
      next = GetNextFilteredChild(null);
      // An empty node gives NONE. This check also keeps the type test below from reading a null
      // cursor.
      if (next == null) return ChildRole.NONE;
      // A node that belongs to another parent never gets a role here, even if it is of a matching
      // type.
      if (child.parent != this) return ChildRole.NONE;

      // The first filtered child must be of type 42. Otherwise the sequence is not recognised and
      // no child gets a role.
      if (next.type == 42) {
        // The keyword, the parentheses and the condition already returned from the switch. At
        // these steps the walk in effect only moves the cursor past them toward the branch slots.
        if (next == child) return KEYWORD;
        next = GetNextFilteredChild(next);
        // When the children run out before the argument is met, the argument lies outside the
        // expected sequence and gets NONE.
        if (next == null) return ChildRole.NONE;
      } else  {
        return ChildRole.NONE;
      }

      // A missing "(" stops the walk. So in a node like [if, x, ")", s] no statement gets
      // CSHARP_THEN.
      if (next.type == 89) {
        if (next == child) return CSHARP_LPAR;
        next = GetNextFilteredChild(next);
        if (next == null) return ChildRole.NONE;
      } else  {
        return ChildRole.NONE;
      }

      // The condition slot accepts exactly the same type set as the CONDITION cases in the switch
      // above. The setters repeat this set in a different order, so any change has to be made in
      // all of these places.
      if (next.type == 164 ||
          next.type == 167 ||
          next.type == 169 ||
          next.type == 170 ||
          next.type == 175 ||
          next.type == 176 ||
          next.type == 177 ||
          next.type == 178 ||
          next.type == 181 ||
          next.type == 183 ||
          next.type == 187 ||
          next.type == 188 ||
          next.type == 189 ||
          next.type == 200 ||
          next.type == 206 ||
          next.type == 226 ||
          next.type == 227 ||
          next.type == 231 ||
          next.type == 242 ||
          next.type == 245 ||
          next.type == 248 ||
          next.type == 249 ||
          next.type == 254 ||
          next.type == 256 ||
          next.type == 258 ||
          next.type == 264 ||
          next.type == 268 ||
          next.type == 269 ||
          next.type == 270 ||
          next.type == 272 ||
          next.type == 277 ||
          next.type == 278 ||
          next.type == 279) {
        // A missing condition stops the walk as well. For [if, "(", ")", s], the ")" fails this
        // test and s gets NONE, until SetCondition inserts an expression before ")" and completes
        // the sequence.
        if (next == child) return CONDITION;
        next = GetNextFilteredChild(next);
        if (next == null) return ChildRole.NONE;
      } else  {
        return ChildRole.NONE;
      }

      // Only the closing parenthesis may follow the condition. A second expression child here ends
      // the walk with NONE.
      if (next.type == 90) {
        if (next == child) return CSHARP_RPAR;
        next = GetNextFilteredChild(next);
        if (next == null) return ChildRole.NONE;
      } else  {
        return ChildRole.NONE;
      }

      // The then-branch accepts either this set of types or the four types tested in the outer
      // else-if below. Each inner branch re-tests the type it has just matched, so only the outer
      // membership test decides the path.
      if (next.type == 179 ||
          next.type == 180 ||
          next.type == 184 ||
          next.type == 193 ||
          next.type == 199 ||
          next.type == 201 ||
          next.type == 215 ||
          next.type == 217 ||
          next.type == 221 ||
          next.type == 222 ||
          next.type == 223 ||
          next.type == 234 ||
          next.type == 257 ||
          next.type == 263 ||
          next.type == 265 ||
          next.type == 266 ||
          next.type == 271 ||
          next.type == 275 ||
          next.type == 281 ||
          next.type == 285 ||
          next.type == 286) {
        // 179 is the type that GeneralCatchClauseStub treats as its IBlock body, so a braced block
        // used as then-branch is matched by this branch.
        if (next.type == 179) {
          if (next.type == 179) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            // A node that ends right after the then-branch leaves no later child to classify. For
            // an if without an else, every child has been matched by this point.
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 201) {
          if (next.type == 201) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 223 || next.type == 263) {
          // 223 is this class's own type, so a nested if statement lands here. Only its type is
          // checked; its own children are not examined by this walk.
          if (next.type == 223) {
            if (next.type == 223) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 263) {
            if (next.type == 263) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 199 || next.type == 215 || next.type == 217 || next.type == 286) {
          // Each member of this four-type group advances the cursor from the statement to whatever
          // follows it, exactly like the single-type branches.
          if (next.type == 286) {
            if (next.type == 286) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 199) {
            if (next.type == 199) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 215) {
            if (next.type == 215) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 217) {
            if (next.type == 217) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 180 || next.type == 193 || next.type == 221 || next.type == 222 || next.type == 257 || next.type == 265) {
          if (next.type == 180) {
            if (next.type == 180) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 193) {
            if (next.type == 193) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 221 || next.type == 222) {
            // 221 and 222 are the numbers that GotoCaseStatementStub and GotoStatementStub pass to
            // their base constructors. So a goto-case or goto statement is a valid then-branch.
            if (next.type == 222) {
              if (next.type == 222) {
                if (next == child) return CSHARP_THEN;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 221) {
              if (next.type == 221) {
                if (next == child) return CSHARP_THEN;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 257) {
            if (next.type == 257) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 265) {
            if (next.type == 265) {
              if (next == child) return CSHARP_THEN;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 266) {
          // 266, 184, 271, 234, 285, 275 and 281 each get their own top-level branch rather than a
          // group, but they advance the cursor in the same way.
          if (next.type == 266) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 184) {
          if (next.type == 184) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 271) {
          if (next.type == 271) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 234) {
          if (next.type == 234) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 285) {
          if (next.type == 285) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 275) {
          if (next.type == 275) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 281) {
          if (next.type == 281) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else  {
          return ChildRole.NONE;
        }
      } else 
      if (next.type == 195 || next.type == 209 || next.type == 230 || next.type == 262) {
        // These four types are tested outside the 21-type membership test above, yet they lead to
        // the same CSHARP_THEN result and the same cursor advance.
        if (next.type == 209) {
          if (next.type == 209) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 195) {
          if (next.type == 195) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 230) {
          if (next.type == 230) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 262) {
          if (next.type == 262) {
            if (next == child) return CSHARP_THEN;
            next = GetNextFilteredChild(next);
            if (next == null) return ChildRole.NONE;
          } else  {
            return ChildRole.NONE;
          }
        } else  {
          return ChildRole.NONE;
        }
      } else  {
        // If the slot after ")" holds anything outside the 25 statement types, every later child
        // gets NONE, including a statement placed after an else token.
        return ChildRole.NONE;
      }

      // The else part is optional. When the next child is not of type 30, the walk ends here and
      // the child gets no role.
      if (next.type == 30) {
        // The inner test is the same as the outer one, so control always takes this branch. The
        // else token itself never arrives here as the argument, because the switch returns ELSE
        // for type 30.
        if (next.type == 30) {
          if (next == child) return ELSE;
          next = GetNextFilteredChild(next);
          // An else token with nothing after it leaves no child to hold CSHARP_ELSE, while the
          // token itself still has the ELSE role.
          if (next == null) return ChildRole.NONE;
        } else  {
          return ChildRole.NONE;
        }

        // The else-branch accepts the same statement type sets as the then-branch, so both lists
        // have to stay in step.
        if (next.type == 179 ||
            next.type == 180 ||
            next.type == 184 ||
            next.type == 193 ||
            next.type == 199 ||
            next.type == 201 ||
            next.type == 215 ||
            next.type == 217 ||
            next.type == 221 ||
            next.type == 222 ||
            next.type == 223 ||
            next.type == 234 ||
            next.type == 257 ||
            next.type == 263 ||
            next.type == 265 ||
            next.type == 266 ||
            next.type == 271 ||
            next.type == 275 ||
            next.type == 281 ||
            next.type == 285 ||
            next.type == 286) {
          if (next.type == 179) {
            if (next.type == 179) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 201) {
            if (next.type == 201) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 223 || next.type == 263) {
            if (next.type == 223) {
              if (next.type == 223) {
                // Worked trace for [if, "(", x, ")", {block 179}, else, {if 223}]: the walk passes
                // 42, 89, x and 90, then the 179 block, moves to the type-30 token, and here
                // compares the nested if. If the nested if is the argument, it gets CSHARP_ELSE.
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 263) {
              if (next.type == 263) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 199 || next.type == 215 || next.type == 217 || next.type == 286) {
            if (next.type == 286) {
              if (next.type == 286) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 199) {
              if (next.type == 199) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 215) {
              if (next.type == 215) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 217) {
              if (next.type == 217) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 180 || next.type == 193 || next.type == 221 || next.type == 222 || next.type == 257 || next.type == 265) {
            if (next.type == 180) {
              if (next.type == 180) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 193) {
              if (next.type == 193) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 221 || next.type == 222) {
              if (next.type == 222) {
                if (next.type == 222) {
                  // As in the then-branch, goto-case and goto statements are accepted directly
                  // after the else token.
                  if (next == child) return CSHARP_ELSE;
                  next = GetNextFilteredChild(next);
                  if (next == null) return ChildRole.NONE;
                } else  {
                  return ChildRole.NONE;
                }
              } else 
              if (next.type == 221) {
                if (next.type == 221) {
                  if (next == child) return CSHARP_ELSE;
                  next = GetNextFilteredChild(next);
                  if (next == null) return ChildRole.NONE;
                } else  {
                  return ChildRole.NONE;
                }
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 257) {
              if (next.type == 257) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else 
            if (next.type == 265) {
              if (next.type == 265) {
                if (next == child) return CSHARP_ELSE;
                next = GetNextFilteredChild(next);
                if (next == null) return ChildRole.NONE;
              } else  {
                return ChildRole.NONE;
              }
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 266) {
            if (next.type == 266) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 184) {
            if (next.type == 184) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 271) {
            if (next.type == 271) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 234) {
            if (next.type == 234) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 285) {
            if (next.type == 285) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 275) {
            if (next.type == 275) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 281) {
            if (next.type == 281) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else  {
            return ChildRole.NONE;
          }
        } else 
        if (next.type == 195 || next.type == 209 || next.type == 230 || next.type == 262) {
          // The same separate four-type group as in the then-branch, checked again so that these
          // statements can also serve as the else-branch.
          if (next.type == 209) {
            if (next.type == 209) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 195) {
            if (next.type == 195) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 230) {
            if (next.type == 230) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else 
          if (next.type == 262) {
            if (next.type == 262) {
              if (next == child) return CSHARP_ELSE;
              next = GetNextFilteredChild(next);
              if (next == null) return ChildRole.NONE;
            } else  {
              return ChildRole.NONE;
            }
          } else  {
            return ChildRole.NONE;
          }
        } else  {
          // A non-statement child after the else token ends the walk with NONE for that child and
          // for everything after it.
          return ChildRole.NONE;
        }
      }

      // Reached when a child lies past the last slot that was recognised, for example after a
      // complete else-branch.
      return ChildRole.NONE;
    }public IExpression Condition {
      get {
        // Any expression-typed child holds CONDITION from the switch whatever its position. So
        // this lookup can reach an expression even when the keyword or "(" is missing.
        return (IExpression) FindChildByRole(CONDITION);
      }
    }

    public IStatement Else {
      get {
        // CSHARP_ELSE comes only from the positional walk. A statement is found here only when the
        // whole sequence before it matches, including a then-branch and a type-30 token.
        return (IStatement) FindChildByRole(CSHARP_ELSE);
      }
    }

    public ITokenNode ElseKeyword {
      get {
        // The switch gives ELSE to any type-30 child, so the token is found even when the sequence
        // in front of it is incomplete.
        return (ITokenNode) FindChildByRole(ELSE);
      }
    }

    public ITokenNode IfKeyword {
      get {
        // Type 42 maps to KEYWORD in the switch, independent of the walk.
        return (ITokenNode) FindChildByRole(KEYWORD);
      }
    }

    public ITokenNode LPar {
      get {
        // Types 89 and 90 are mapped by type alone, so LPar and RPar do not depend on the rest of
        // the sequence.
        return (ITokenNode) FindChildByRole(CSHARP_LPAR);
      }
    }

    public ITokenNode RPar {
      get {
        return (ITokenNode) FindChildByRole(CSHARP_RPAR);
      }
    }

    public IStatementNode ThenNode {
      // Returns the then-branch through its tree-node view, or null when Then yields null. Then is
      // evaluated twice, once for the test and once for the conversion.
      get { return Then != null ? (IStatementNode) Then.ToTreeNode() : null; }
    }

    public IStatement Then {
      get {
        // CSHARP_THEN requires the keyword, "(", an expression from the condition set and ")" to
        // come first, in that order, as the walk in GetChildRole checks.
        return (IStatement) FindChildByRole(CSHARP_THEN);
      }
    }

    /// <summary>
    /// Replaces, inserts or removes the condition, and returns the inserted node. It returns null
    /// when the keyword and "(" are not found at the start, or when the condition is removed.
    /// </summary>
    public virtual IExpression SetCondition(IExpression param) {
    // Edits the tree under a write lock for the whole operation. The finally block releases the
    // lock on every early return and on any exception.
    WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
    // The try starts right after the cookie is created, so every path from here on reaches the
    // finally block.
    try {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;

      // anchor tracks the last child matched. newChild is what the call returns, and it stays null
      // unless an edit places a node.
      anchor = null;
      newChild = null;
      // With a null anchor, GetNextFilteredChild yields the first filtered child, just as
      // GetChildRole starts its walk.
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IExpression)newChild;
      // Anything other than the if keyword in first position leaves the tree untouched.
      if (child.type != 42) return (IExpression)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IExpression)newChild;
      // Without "(" there is nowhere to put a condition, so the call returns null. SetCondition
      // never creates the keyword or the parentheses.
      if (child.type != 89) return (IExpression)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      // When nothing follows "(", the new condition is appended at the end of this node.
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 169 ||
          child.type == 175 ||
          child.type == 264 ||
          child.type == 277 ||
          child.type == 242 ||
          child.type == 245 ||
          child.type == 189 ||
          child.type == 183 ||
          child.type == 170 ||
          child.type == 164 ||
          child.type == 278 ||
          child.type == 226 ||
          child.type == 231 ||
          child.type == 227 ||
          child.type == 256 ||
          child.type == 176 ||
          child.type == 249 ||
          child.type == 187 ||
          child.type == 258 ||
          child.type == 269 ||
          child.type == 206 ||
          child.type == 177 ||
          child.type == 272 ||
          child.type == 254 ||
          child.type == 268 ||
          child.type == 181 ||
          child.type == 248 ||
          child.type == 270 ||
          child.type == 200 ||
          child.type == 279 ||
          child.type == 167 ||
          child.type == 178 ||
          child.type == 188) {
      // A null param removes the existing condition. In that case nothing is inserted and the
      // result stays null.
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      // After removal the node reads [if, "(", ")", ...]. The walk in GetChildRole no longer
      // accepts this, so the then-branch and else-branch lose their roles until a condition is set
      // again.
      ModifyUtil.DeleteChild(child);
      }
      } else {
      // When the child after "(" is not an expression, param is inserted before it rather than
      // replacing it.
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      // Worked case: for [if, "(", ")", s], child is ")" (type 90), so param goes in front of it
      // and the node becomes [if, "(", param, ")", s]. The walk can then give s CSHARP_THEN again.
      anchor = child;
      }
      // The result is the node that ModifyUtil placed, cast back to IExpression. It is null after
      // a removal or an early exit.
      return (IExpression)newChild;
    }
    finally {
      cookie.Dispose();
    }
    }

    /// <summary>
    /// Walks past the keyword, "(", condition, ")" and then-branch to reach the else part. It
    /// returns null as soon as any of these is missing or has an unexpected type.
    /// </summary>
    public virtual IStatement SetElse(IStatement param) {
    WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
    try {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;
      anchor = null;
      newChild = null;
      // From here to the then-branch, the walk mirrors GetChildRole but only advances. Any
      // mismatch returns null before the tree is changed.
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type != 42) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type != 89) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      // A condition must already be present. Unlike SetCondition, this method never creates the
      // earlier slots.
      if (child == null) return (IStatement)newChild;
      else
      if (child.type == 169 ||
          child.type == 175 ||
          child.type == 264 ||
          child.type == 277 ||
          child.type == 242 ||
          child.type == 245 ||
          child.type == 189 ||
          child.type == 183 ||
          child.type == 170 ||
          child.type == 164 ||
          child.type == 278 ||
          child.type == 226 ||
          child.type == 231 ||
          child.type == 227 ||
          child.type == 256 ||
          child.type == 176 ||
          child.type == 249 ||
          child.type == 187 ||
          child.type == 258 ||
          child.type == 269 ||
          child.type == 206 ||
          child.type == 177 ||
          child.type == 272 ||
          child.type == 254 ||
          child.type == 268 ||
          child.type == 181 ||
          child.type == 248 ||
          child.type == 270 ||
          child.type == 200 ||
          child.type == 279 ||
          child.type == 167 ||
          child.type == 178 ||
          child.type == 188) {
      // Only the condition slot's type is checked; the expression itself is not inspected.
      anchor = child;
      } else return (IStatement)newChild;
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      // The closing parenthesis must follow the condition directly.
      if (child.type != 90) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      // A then-branch must already exist; otherwise SetElse returns null without an edit. A caller
      // building an if step by step therefore has to set Then before Else.
      if (child == null) return (IStatement)newChild;
      // The statement type sets used here are the same ones GetChildRole checks for the
      // then-branch.
      if (child.type == 179 || child.type == 180 || child.type == 184 || child.type == 193 || child.type == 199 || child.type == 201 || child.type == 215 || child.type == 217 || child.type == 221 || child.type == 222 || child.type == 223 || child.type == 234 || child.type == 257 || child.type == 263 || child.type == 265 || child.type == 266 || child.type == 271 || child.type == 275 || child.type == 281 || child.type == 285 || child.type == 286) {
      // This re-reads the same child, because anchor has not moved since the membership test
      // above. The chain below only chooses which equal-type check moves anchor onto the
      // then-branch.
      child = GetNextFilteredChild(anchor);
      if (child.type == 179) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 179) {
      // anchor now sits on the then-branch. Every group below ends the same way, so after the
      // chain anchor is always the then-branch node.
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 201) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 201) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 223 || child.type == 263) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 223) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 223) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 263) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 263) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else
      if (child.type == 199 || child.type == 215 || child.type == 217 || child.type == 286) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 286) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 286) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 199) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 199) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 215) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 215) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 217) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 217) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else
      if (child.type == 180 || child.type == 193 || child.type == 221 || child.type == 222 || child.type == 257 || child.type == 265) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 180) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 180) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 193) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 193) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 221 || child.type == 222) {
      // 221 and 222 are the goto-case and goto node types from this document. They are accepted as
      // then-branch here, just as in GetChildRole.
      child = GetNextFilteredChild(anchor);
      if (child.type == 222) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 222) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 221) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 221) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else
      if (child.type == 257) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 257) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 265) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 265) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else
      if (child.type == 266) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 266) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 184) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 184) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 271) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 271) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 234) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 234) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 285) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 285) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 275) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 275) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 281) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 281) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else
      if (child.type == 195 || child.type == 209 || child.type == 230 || child.type == 262) {
      // The same separate four-type group that GetChildRole checks outside the 21-type test.
      child = GetNextFilteredChild(anchor);
      if (child.type == 209) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 209) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 195) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 195) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 230) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 230) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else
      if (child.type == 262) {
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type == 262) {
      anchor = child;
      }
      else return (IStatement) newChild;
      }
      else return null;
      }
      else return null;
      // This reads what follows the then-branch: nothing, an else token, or something else.
      // Anything other than a type-30 token makes the call return null without an edit.
      child = GetNextFilteredChild(anchor);
      // With no else token yet, a new node of type 30 is created and appended first, so that the
      // statement branch can follow it.
      if (child == null) {
      // Removing an else that does not exist changes nothing and returns null.
      if (param == null) return (IStatement)newChild;
      // newChild briefly holds the created token. Because the token is now the last child, the
      // next step finds nothing after it, appends param, and overwrites newChild. So the caller
      // gets the placed branch, not the token.
      newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(30));
      }
      else
      if (child.type == 30) {
      // A null param deletes the else token here, together with the statement branch found
      // after it.
      if (param != null) anchor = child;
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      // This check covers an else token that has no branch after it.
      if (anchor != null) ModifyUtil.DeleteChild(anchor);
      // Returns null after the removal, as the other setters do.
      return (IStatement)newChild;
      }
      }
      else return (IStatement)newChild;
      // From here on, anchor is the else token, and the else-branch is replaced or inserted in
      // the same way as the condition.
      child = GetNextFilteredChild(anchor);
      // Reached right after a new token was appended, and also for an existing token with no
      // branch after it. In both cases param becomes the last child.
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 179 || child.type == 180 || child.type == 184 || child.type == 193 || child.type == 199 || child.type == 201 || child.type == 215 || child.type == 217 || child.type == 221 || child.type == 222 || child.type == 223 || child.type == 234 || child.type == 257 || child.type == 263 || child.type == 265 || child.type == 266 || child.type == 271 || child.type == 275 || child.type == 281 || child.type == 285 || child.type == 286) {
      // The inner chain re-reads the same child and picks a branch by its exact type. Each branch
      // replaces the existing else-branch with param.
      child = GetNextFilteredChild(anchor);
      if (child.type == 179) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 179) {
      // Worked case: for [if, "(", x, ")", s1, else, {block}], child is the block. A non-null
      // param replaces it and is returned, while the else token stays where it was.
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 201) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 201) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 223 || child.type == 263) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 223) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 223) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 263) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 263) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      if (child.type == 199 || child.type == 215 || child.type == 217 || child.type == 286) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 286) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 286) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 199) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 199) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 215) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 215) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 217) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 217) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      if (child.type == 180 || child.type == 193 || child.type == 221 || child.type == 222 || child.type == 257 || child.type == 265) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 180) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 180) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 193) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 193) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 221 || child.type == 222) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 222) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 222) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 221) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 221) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      if (child.type == 257) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 257) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 265) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 265) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      if (child.type == 266) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 266) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 184) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 184) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 271) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 271) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 234) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 234) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 285) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 285) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 275) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 275) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 281) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 281) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      if (child.type == 195 || child.type == 209 || child.type == 230 || child.type == 262) {
      child = GetNextFilteredChild(anchor);
      if (child.type == 209) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 209) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 195) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 195) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 230) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 230) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      if (child.type == 262) {
      child = GetNextFilteredChild(anchor);
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 262) {
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      ModifyUtil.DeleteChild(child);
      }
      }
      else {
      newChild = anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param);
      anchor = child;
      }
      }
      else
      return (IStatement)null;
      }
      else
      return (IStatement)null;
      // On this path newChild is either the placed else-branch or null.
      return (IStatement)newChild;
    }
    finally {
      cookie.Dispose();
    }
    }

    /// <summary>
    /// Requires the keyword, "(", condition and ")" to be present before the then-branch. It
    /// returns null when any of them is missing.
    /// </summary>
    public virtual IStatement SetThen(IStatement param) {
    WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
    try {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;
      anchor = null;
      newChild = null;
      // Unlike SetElse, this walk stops at ")" and edits the very next child.
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type != 42) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      if (child.type != 89) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      // SetThen never inserts a condition. With only [if, "("] present it returns null.
      if (child == null) return (IStatement)newChild;
      else
      if (child.type == 169 ||
          child.type == 175 ||
          child.type == 264 ||
          child.type == 277 ||
          child.type == 242 ||
          child.type == 245 ||
          child.type == 189 ||
          child.type == 183 ||
          child.type == 170 ||
          child.type == 164 ||
          child.type == 278 ||
          child.type == 226 ||
          child.type == 231 ||
          child.type == 227 ||
          child.type == 256 ||
          child.type == 176 ||
          child.type == 249 ||
          child.type == 187 ||
          child.type == 258 ||
          child.type == 269 ||
          child.type == 206 ||
          child.type == 177 ||
          child.type == 272 ||
          child.type == 254 ||
          child.type == 268 ||
          child.type == 181 ||
          child.type == 248 ||
          child.type == 270 ||
          child.type == 200 ||
          child.type == 279 ||
          child.type == 167 ||
          child.type == 178 ||
          child.type == 188) {
      // As in SetElse, only the condition's type is tested before moving on.
      anchor = child;
      } else return (IStatement)newChild;
      child = GetNextFilteredChild(anchor);
      if (child == null) return (IStatement)newChild;
      // ")" is required directly after the condition.
      if (child.type != 90) return (IStatement)newChild;
      anchor = child;
      child = GetNextFilteredChild(anchor);
      // A then-branch of any accepted statement type is replaced or removed here. When nothing
      // follows ")", param is appended; for any other type, nothing is changed and null is returned.
      if (child == null) newChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else
      if (child.type == 179 || child.type == 180 || child.type == 184 || child.type == 193 || child.type == 199 || child.type == 201 || child.type == 215 || child.type == 217 || child.type == 221 || child.type == 222 || child.type == 223 || child.type == 234 || child.type == 257 || child.type == 263 || child.type == 265 || child.type == 266 || child.type == 271 || child.type == 275 || child.type == 281 || child.type == 285 || child.type == 286 || child.type == 195 || child.type == 209 || child.type == 230 || child.type == 262) {
      // Worked case: for [if, "(", x, ")", s1, else, s2], child is s1 and is replaced by param.
      // The else part is not touched.
      if (param != null) newChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
      else {
      anchor = GetNextFilteredChild(child);
      // Deleting the then-branch leaves [if, "(", x, ")", else, s2]. The walk in GetChildRole then
      // meets the else token in the then slot, so s2 loses CSHARP_ELSE.
      ModifyUtil.DeleteChild(child);
      }
      }
      else return (IStatement)null;
      // newChild is null after a delete, or it is the placed node after a replace or an append.
      return (IStatement)newChild;
    }
    finally {
      cookie.Dispose();
    }
    }

    /// <summary>
    /// Returns a fixed label that does not depend on the children, in the same way as the other
    /// stubs in this document.
    /// </summary>
    public override String ToString() {return "IIfStatement";}

  }
}
