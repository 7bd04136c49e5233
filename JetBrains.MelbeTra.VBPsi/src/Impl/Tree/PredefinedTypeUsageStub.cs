/*
 * Implements the tree node for a Visual Basic predefined type usage: a built-in type keyword,
 * optionally followed by an array modifiers list. GetChildRole gives each child a role code, and
 * the TypeName and ArrayModifiersList properties find children through those codes with
 * FindChildByRole. SetArrayModifiersList edits the tree in two stages. It first confirms through a
 * decision tree that the leading child is one of the recognised keywords, then inserts, replaces
 * or deletes the modifiers list that follows that keyword, all inside a write-lock cookie scope.
 * Accept hands the node to a tree visitor.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  /// <summary>
  /// Children are told apart only by their token or element type, and the role constants below are
  /// the values GetChildRole returns for them.
  /// </summary>
  internal class PredefinedTypeUsageStub : VBCompositeElement, IPredefinedTypeUsageNode {
    /// <summary>
    /// Role shared by all sixteen built-in type keywords tested in GetChildRole, so TypeName finds
    /// whichever one is present.
    /// </summary>
    public const short TYPE_NAME = 101;
    /// <summary>
    /// Role given only to the ARRAY_MODIFIERS_LIST child, which lets ArrayModifiersList cast its
    /// lookup result to the list interface.
    /// </summary>
    public const short VB_ARRAY_MODIFIERS_LIST = 36;
    #region Constructors
    /// <summary>
    /// Fixes the element type to PREDEFINED_TYPE_USAGE, and being internal, only code in this
    /// assembly creates these nodes.
    /// </summary>
    internal PredefinedTypeUsageStub() : base(ElementType.PREDEFINED_TYPE_USAGE) {
    }
    #endregion
    #region Visitors

    /// <summary>
    /// Double dispatch: calls the visitor's predefined-type-usage overload with this node.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitPredefinedTypeUsageNode(this);
    }

    #endregion

    #region IPredefinedTypeUsage members

    /// <summary>
    /// Maps a child to its role by testing its type for exact equality against each known token or
    /// element type in turn. Any child matching none of them gets UNKNOWN_ROLE, so FindChildByRole
    /// never returns it for either role.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.OBJECT_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.CHAR_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.ULNG_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.DECIMAL_KEYWORD) return TYPE_NAME;
      if (child.type == ElementType.ARRAY_MODIFIERS_LIST) return VB_ARRAY_MODIFIERS_LIST;
      if (child.type == TokenType.BOOLEAN_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.SINGLE_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.SHORT_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.USHORT_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.DATE_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.INTEGER_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.STRING_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.BYTE_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.SBYTE_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.LONG_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.UINT_KEYWORD) return TYPE_NAME;
      if (child.type == TokenType.DOUBLE_KEYWORD) return TYPE_NAME;

      return UNKNOWN_ROLE;
    }

    /// <summary>
    /// Returns the child whose role is VB_ARRAY_MODIFIERS_LIST, cast to the list interface; the
    /// cast relies on GetChildRole giving that role only to ARRAY_MODIFIERS_LIST elements.
    /// </summary>
    public IArrayModifiersListNode ArrayModifiersList {
      get { return (IArrayModifiersListNode) FindChildByRole(VB_ARRAY_MODIFIERS_LIST); }
    }

    /// <summary>
    /// Returns the built-in type keyword token; any of the sixteen keywords qualifies because they
    /// all share TYPE_NAME.
    /// </summary>
    public ITokenNode TypeName {
      get { return (ITokenNode) FindChildByRole(TYPE_NAME); }
    }

    /// <summary>
    /// Sets, replaces or removes the array modifiers list after the type keyword, returning the
    /// node now in the tree, or null. It first walks a decision tree over the keyword's type, and
    /// every branch ends by requiring the child it fetched to be exactly the keyword it narrowed
    /// to; that child becomes the anchor. Any mismatch returns null without touching the tree.
    /// Example: a lone INTEGER_KEYWORD child with a non-null param ends with the list added after
    /// the keyword and returned.
    /// </summary>
    public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param) {
      // The cookie is created from IsPhysical() and disposed on every exit, including each early
      // return null.
      using (WriteLockCookie.Create(IsPhysical())) {
        // anchor ends up as the keyword child, and the edit below is positioned relative to it.
        TreeElement anchor = null;
        TreeElement current;

        current = GetNextFilteredChild(null);
        // last stays null unless a node is added or replaced, which is why deleting the list
        // returns null.
        TreeElement last = null;
        // Every lookup in the decision tree passes null, the same argument that yields the first
        // child in the other setters, so each level tests the leading child again.
        current = GetNextFilteredChild(null);
        // BOOLEAN_KEYWORD | BYTE_KEYWORD | CHAR_KEYWORD | DATE_KEYWORD | DECIMAL_KEYWORD | DOUBLE_KEYWORD | INTEGER_KEYWORD | LONG_KEYWORD | SBYTE_KEYWORD | SHORT_KEYWORD | SINGLE_KEYWORD | STRING_KEYWORD | UINT_KEYWORD | ULNG_KEYWORD | USHORT_KEYWORD
        if (current.type == TokenType.BOOLEAN_KEYWORD || current.type == TokenType.BYTE_KEYWORD ||
            current.type == TokenType.CHAR_KEYWORD || current.type == TokenType.DATE_KEYWORD ||
            current.type == TokenType.DECIMAL_KEYWORD || current.type == TokenType.DOUBLE_KEYWORD ||
            current.type == TokenType.INTEGER_KEYWORD || current.type == TokenType.LONG_KEYWORD ||
            current.type == TokenType.SBYTE_KEYWORD || current.type == TokenType.SHORT_KEYWORD ||
            current.type == TokenType.SINGLE_KEYWORD || current.type == TokenType.STRING_KEYWORD ||
            current.type == TokenType.UINT_KEYWORD || current.type == TokenType.ULNG_KEYWORD ||
            current.type == TokenType.USHORT_KEYWORD) {
          // Second level: numeric keywords go on to the inner tests, while BOOLEAN, DATE, CHAR and
          // STRING fall to the else branch further down.
          current = GetNextFilteredChild(null);
          // BYTE_KEYWORD | DECIMAL_KEYWORD | DOUBLE_KEYWORD | INTEGER_KEYWORD | LONG_KEYWORD | SBYTE_KEYWORD | SHORT_KEYWORD | SINGLE_KEYWORD | UINT_KEYWORD | ULNG_KEYWORD | USHORT_KEYWORD
          if (current.type == TokenType.BYTE_KEYWORD || current.type == TokenType.DECIMAL_KEYWORD ||
              current.type == TokenType.DOUBLE_KEYWORD || current.type == TokenType.INTEGER_KEYWORD ||
              current.type == TokenType.LONG_KEYWORD || current.type == TokenType.SBYTE_KEYWORD ||
              current.type == TokenType.SHORT_KEYWORD || current.type == TokenType.SINGLE_KEYWORD ||
              current.type == TokenType.UINT_KEYWORD || current.type == TokenType.ULNG_KEYWORD ||
              current.type == TokenType.USHORT_KEYWORD) {
            current = GetNextFilteredChild(null);
            // Floating-point branch: DOUBLE or SINGLE must match exactly before becoming the
            // anchor.
            if (current.type == TokenType.DOUBLE_KEYWORD || current.type == TokenType.SINGLE_KEYWORD) {
              current = GetNextFilteredChild(null);
              // SINGLE_KEYWORD | DOUBLE_KEYWORD
              if (current.type == TokenType.DOUBLE_KEYWORD) {
                // Innermost step of each branch: a null child, or a keyword other than the one
                // just narrowed to, aborts with null.
                current = GetNextFilteredChild(null);
                // DOUBLE_KEYWORD
                if (current == null) return null;
                if (current.type == TokenType.DOUBLE_KEYWORD) {
                  anchor = current;
                }
                else return null;
              }
              else {
                if (current.type == TokenType.SINGLE_KEYWORD) {
                  current = GetNextFilteredChild(null);
                  // SINGLE_KEYWORD
                  if (current == null) return null;
                  if (current.type == TokenType.SINGLE_KEYWORD) {
                    anchor = current;
                  }
                  else return null;
                }
                else return null;
              }
            }
            else {
              // Integral keywords are matched one by one through the nested else chain, leaving
              // DECIMAL as the only numeric keyword for the final else.
              if (current.type == TokenType.BYTE_KEYWORD || current.type == TokenType.INTEGER_KEYWORD ||
                  current.type == TokenType.LONG_KEYWORD || current.type == TokenType.SBYTE_KEYWORD ||
                  current.type == TokenType.SHORT_KEYWORD || current.type == TokenType.UINT_KEYWORD ||
                  current.type == TokenType.ULNG_KEYWORD || current.type == TokenType.USHORT_KEYWORD) {
                current = GetNextFilteredChild(null);
                // BYTE_KEYWORD | SBYTE_KEYWORD | SHORT_KEYWORD | USHORT_KEYWORD | INTEGER_KEYWORD | UINT_KEYWORD | LONG_KEYWORD | ULNG_KEYWORD
                if (current.type == TokenType.BYTE_KEYWORD) {
                  current = GetNextFilteredChild(null);
                  // BYTE_KEYWORD
                  if (current == null) return null;
                  if (current.type == TokenType.BYTE_KEYWORD) {
                    anchor = current;
                  }
                  else return null;
                }
                else {
                  if (current.type == TokenType.SBYTE_KEYWORD) {
                    current = GetNextFilteredChild(null);
                    // SBYTE_KEYWORD
                    if (current == null) return null;
                    if (current.type == TokenType.SBYTE_KEYWORD) {
                      anchor = current;
                    }
                    else return null;
                  }
                  else {
                    if (current.type == TokenType.SHORT_KEYWORD) {
                      current = GetNextFilteredChild(null);
                      // SHORT_KEYWORD
                      if (current == null) return null;
                      if (current.type == TokenType.SHORT_KEYWORD) {
                        anchor = current;
                      }
                      else return null;
                    }
                    else {
                      if (current.type == TokenType.USHORT_KEYWORD) {
                        current = GetNextFilteredChild(null);
                        // USHORT_KEYWORD
                        if (current == null) return null;
                        if (current.type == TokenType.USHORT_KEYWORD) {
                          anchor = current;
                        }
                        else return null;
                      }
                      else {
                        if (current.type == TokenType.INTEGER_KEYWORD) {
                          current = GetNextFilteredChild(null);
                          // INTEGER_KEYWORD
                          if (current == null) return null;
                          if (current.type == TokenType.INTEGER_KEYWORD) {
                            anchor = current;
                          }
                          else return null;
                        }
                        else {
                          if (current.type == TokenType.UINT_KEYWORD) {
                            current = GetNextFilteredChild(null);
                            // UINT_KEYWORD
                            if (current == null) return null;
                            if (current.type == TokenType.UINT_KEYWORD) {
                              anchor = current;
                            }
                            else return null;
                          }
                          else {
                            if (current.type == TokenType.LONG_KEYWORD) {
                              current = GetNextFilteredChild(null);
                              // LONG_KEYWORD
                              if (current == null) return null;
                              if (current.type == TokenType.LONG_KEYWORD) {
                                anchor = current;
                              }
                              else return null;
                            }
                            else {
                              if (current.type == TokenType.ULNG_KEYWORD) {
                                current = GetNextFilteredChild(null);
                                // ULNG_KEYWORD
                                if (current == null) return null;
                                if (current.type == TokenType.ULNG_KEYWORD) {
                                  anchor = current;
                                }
                                else return null;
                              }
                              else return null;
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
              else {
                // DECIMAL is handled apart from the integral chain.
                if (current.type == TokenType.DECIMAL_KEYWORD) {
                  current = GetNextFilteredChild(null);
                  // DECIMAL_KEYWORD
                  if (current == null) return null;
                  if (current.type == TokenType.DECIMAL_KEYWORD) {
                    anchor = current;
                  }
                  else return null;
                }
                else return null;
              }
            }
          }
          else {
            // Non-numeric keywords: BOOLEAN, DATE, CHAR and STRING, each checked for an exact
            // match.
            if (current.type == TokenType.BOOLEAN_KEYWORD) {
              current = GetNextFilteredChild(null);
              // BOOLEAN_KEYWORD
              if (current == null) return null;
              if (current.type == TokenType.BOOLEAN_KEYWORD) {
                anchor = current;
              }
              else return null;
            }
            else {
              if (current.type == TokenType.DATE_KEYWORD) {
                current = GetNextFilteredChild(null);
                // DATE_KEYWORD
                if (current == null) return null;
                if (current.type == TokenType.DATE_KEYWORD) {
                  anchor = current;
                }
                else return null;
              }
              else {
                if (current.type == TokenType.CHAR_KEYWORD) {
                  current = GetNextFilteredChild(null);
                  // CHAR_KEYWORD
                  if (current == null) return null;
                  if (current.type == TokenType.CHAR_KEYWORD) {
                    anchor = current;
                  }
                  else return null;
                }
                else {
                  if (current.type == TokenType.STRING_KEYWORD) {
                    current = GetNextFilteredChild(null);
                    // STRING_KEYWORD
                    if (current == null) return null;
                    if (current.type == TokenType.STRING_KEYWORD) {
                      anchor = current;
                    }
                    else return null;
                  }
                  else return null;
                }
              }
            }
          }
        }
        else {
          // OBJECT is the only keyword outside the first set, so any other leading child returns
          // null and leaves the tree unchanged.
          if (current.type == TokenType.OBJECT_KEYWORD) {
            current = GetNextFilteredChild(null);
            // OBJECT_KEYWORD
            if (current == null) return null;
            if (current.type == TokenType.OBJECT_KEYWORD) {
              anchor = current;
            }
            else return null;
          }
          else return null;
        }

        // With the keyword as anchor, the child right after it decides the edit. Nothing there
        // means append, a modifiers list means replace or delete, and anything else means insert
        // before it.
        current = GetNextFilteredChild(anchor);
        if (current == null) {
          // Clearing a list that doesn't exist does nothing and returns null.
          if (param == null) return null;
          // Adds param directly after the keyword, and both last and anchor point at the inserted
          // node.
          last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else {
          if (current.type == ElementType.ARRAY_MODIFIERS_LIST) {
            if (param != null) {
              // Replaces the existing list; the method returns the node ReplaceChild gives back,
              // not param itself.
              last = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              // A null param removes the list; anchor is read from current before current is
              // detached.
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild((ITreeNode) current);
            }
          }
          else {
            // Some other child follows the keyword, so a null param has nothing to remove.
            if (param == null) return null;
            // Inserts the list between the keyword and that child, e.g. keyword, X becomes
            // keyword, list, X.
            last = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }

        // Either the added or replacing node, or null after a deletion.
        return (IArrayModifiersListNode) last;
      }
    }

    /// <summary>
    /// Returns the interface name as fixed text, not the node's source text.
    /// </summary>
    public override string ToString() {
      return "IPredefinedTypeUsage";
    }
    #endregion
  }
}
