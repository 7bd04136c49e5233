/*
 * Represents a Visual Basic delegate declaration in the syntax tree and keeps its children in one
 * fixed order: attributes, modifiers, Delegate, then either a Sub form or a Function form, each
 * with a name, type parameters, parameters and a handles or implements clause, where only the
 * Function form has an As group. GetChildRole turns each direct child into a short role id, from
 * its element type where that type has one slot, and from its position for attribute lists. The
 * properties pass those ids to FindChildByRole, so they see the layout GetChildRole describes.
 * Each Set method takes a write lock, walks the same order to one part's slot, and then appends,
 * replaces, deletes or inserts before the next child.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  using System;

  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  /// <summary>
  ///   Implements: <c>IDelegateDeclaration</c>
  /// </summary>
  internal abstract class DelegateDeclarationStub: VBCachedDeclarationBase, IDelegateDeclarationNode, IDelegateDeclaration {
    public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationAfter");
    }

    public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationBefore");
    }

    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationAfter");
    }

    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationBefore");
    }

    public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveParameterDeclaration");
    }

    public virtual void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveTypeParameterDeclaration");
    }


    #region Constructors

    /// <summary>
    /// Role IDs returned by GetChildRole and looked up by FindChildByRole in the accessors below.
    /// Each role must keep a distinct value, or two accessors would return the same child. Zero is
    /// left free because GetChildRole returns 0 for a child with no role.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = (short) 31;
    public const short MODIFIERS_LIST = (short) 102;
    public const short DELEGATE_KEYWORD = (short) 103;
    public const short SUB_KEYWORD = (short) 104;
    public const short VB_NAME = (short) 37;
    public const short VB_TYPE_PARAMETERS_LIST = (short) 27;
    public const short VB_PARAMETERS_LIST = (short) 33;
    public const short HANDLES_OR_IMPLEMENTS = (short) 108;
    public const short FUNCTION_KEYWORD = (short) 109;
    public const short AS_KEYWORD = (short) 113;
    /// <summary>
    /// Both this role and VB_ATTRIBUTE_LIST belong to ATTRIBUTE_LIST nodes. Only the node's
    /// position tells them apart: a leading list is VB_ATTRIBUTE_LIST, and a list after As is this
    /// one.
    /// </summary>
    public const short VB_RETURN_ATTRIBUTE_LIST = (short) 32;
    public const short VB_TYPE_USAGE = (short) 30;

    /// <summary>
    /// A handles clause and an implements clause share the single HANDLES_OR_IMPLEMENTS role.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 =
      new NodeTypeSet(ElementType.HANDLES_CLAUSE,
                      ElementType.IMPLEMENTS_CLAUSE);

    /// <summary>
    /// Predefined and user type usages share the single VB_TYPE_USAGE role, which is the return
    /// type.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_1 =
      new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE,
                      ElementType.USER_TYPE_USAGE);

    /// <summary>
    /// The base constructor receives DELEGATE_DECLARATION as the node's element type. No children
    /// are added here, so a new instance holds nothing until children are attached to it.
    /// </summary>
    public DelegateDeclarationStub()
      : base(ElementType.DELEGATE_DECLARATION) {
        }

    #endregion



    #region AcceptVisitor

    /// <summary>
    /// Double dispatch. The visitor receives this node as a delegate declaration.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitDelegateDeclaration(this);
    }

    /// <summary>
    /// This overload serves tree-node visitors and hands the node over through its node interface,
    /// while the overload above passes it as the declaration element.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitDelegateDeclarationNode(this);
    }

    /// <summary>
    /// Maps a direct child to its role. Types that occur in only one slot are answered at once from
    /// the type. An ATTRIBUTE_LIST can sit either at the front or after As, so it needs the
    /// positional walk further down. Returns 0 when the child has no role, is not a child of this
    /// node, or the children break the expected order.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      // An identifier can only be the delegate's name, so its position needs no check.
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      // The set is indexed by element type and answers true for either clause type, so handles and
      // implements children both map to one role from the type alone.
      if (CHILD_ROLE_0[child.type]) return HANDLES_OR_IMPLEMENTS;

      // These type checks run before the parent check further down. For these types the role comes
      // from the type only, without looking at where the child sits among its siblings.
      if (child.type == TokenType.DELEGATE_KEYWORD) return DELEGATE_KEYWORD;
      if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
      if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;
      // A predefined type usage and a user type usage both map to the return-type role through the
      // second set.
      if (CHILD_ROLE_1[child.type]) return VB_TYPE_USAGE;

      // Sub and Function get separate roles, which lets the keyword accessors tell the two forms
      // apart.
      if (child.type == TokenType.FUNCTION_KEYWORD) return FUNCTION_KEYWORD;
      if (child.type == TokenType.SUB_KEYWORD) return SUB_KEYWORD;

      // Modifier lists and type parameter lists each have a single slot, so they too are answered
      // before the walk.
      if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      if (child.type == ElementType.TYPE_PARAMETER_LIST)
        return VB_TYPE_PARAMETERS_LIST;

      // Positional walk over the filtered children. The expected order is: attributes? modifiers?
      // Delegate, then either Sub name typeParams? params? handles?, or Function name typeParams?
      // params? (As returnAttributes? type)? handles?.
      TreeElement first = base.GetNextFilteredChild(null);

      // Every type with a single slot has been answered above, so only attribute lists and
      // children of other types reach this point. A node with no filtered children has nothing to
      // compare against.
      if (first == null) return 0;
      // A node owned by another parent must not get a role from this node's layout.
      if (child.parent != this) return 0;

      // A leading attribute list can only be the first filtered child. For <A> Delegate Function
      // F() As <R> Integer, the list <A> matches here and gets VB_ATTRIBUTE_LIST, while <R> is met
      // only after Delegate, Function, F, the parameter list and As, and gets the return role.
      if (first.type == ElementType.ATTRIBUTE_LIST) {
        if (first == child) return VB_ATTRIBUTE_LIST;
        // Steps past the leading list so the next check looks at the child after it. Running out
        // of children here means the child was not found.
        first = base.GetNextFilteredChild(first);

        if (first == null) return 0;
      }

      // Modifiers are optional. They may follow the attributes, or come first when there are none.
      if (first.type == ElementType.MODIFIER_LIST) {
        if (first == child) return MODIFIERS_LIST;
        first = base.GetNextFilteredChild(first);

        if (first == null) return 0;
      }

      // A missing Delegate keyword means the shape is unknown, so no later child can be placed.
      if (first.type == TokenType.DELEGATE_KEYWORD) {
        // Delegate is the first mandatory part. Matching it here gives its role, and the walk then
        // moves to the keyword that picks the form.
        if (first == child) return DELEGATE_KEYWORD;
        first = base.GetNextFilteredChild(first);

        if (first == null) return 0;
      } else {
        return 0;
      }

      // The Sub form has no As clause, so an attribute list met after this point gets no role.
      if (first.type == TokenType.SUB_KEYWORD) {
        // In the Sub form the keyword is followed by the name, then an optional type parameter
        // list, an optional parameter list and an optional clause.
        if (first == child) return SUB_KEYWORD;
        first = base.GetNextFilteredChild(first);

        if (first == null) return 0;

        // The name is mandatory after the keyword. A child of any other type here means the layout
        // is broken, and the walk gives 0.
        if (first.type == ElementType.V_B_IDENTIFIER) {
          if (first == child) return VB_NAME;
          first = base.GetNextFilteredChild(first);

          if (first == null) return 0;
        } else {
          return 0;
        }

        // The type parameter list is optional. When it is absent the walk stays on the same child
        // and tests it against the parameter-list slot next.
        if (first.type == ElementType.TYPE_PARAMETER_LIST) {
          if (first.type == ElementType.TYPE_PARAMETER_LIST) {
            if (first == child) return VB_TYPE_PARAMETERS_LIST;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }

        // The parameter list is optional in the same way. When absent, the same child is tested
        // against the clause slot.
        if (first.type == ElementType.PARAMETER_LIST) {
          if (first.type == ElementType.PARAMETER_LIST) {
            if (first == child) return VB_PARAMETERS_LIST;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }

        // The handles or implements clause is the last slot of the Sub form.
        if ((first.type == ElementType.HANDLES_CLAUSE) ||
            (first.type == ElementType.IMPLEMENTS_CLAUSE)) {
          if ((first.type == ElementType.HANDLES_CLAUSE) ||
              (first.type == ElementType.IMPLEMENTS_CLAUSE)) {
            if (first == child) return HANDLES_OR_IMPLEMENTS;
            first = base.GetNextFilteredChild(first);

            // The Sub form has no slot after the clause. Whether or not a child follows, the walk
            // ends at the final return with 0.
            if (first == null) return 0;
          } else {
            return 0;
          }
        }
      } else if (first.type == TokenType.FUNCTION_KEYWORD) {
        // The Function form has the same name, type parameter and parameter slots as the Sub form.
        // The As group and the clause follow them.
        if (first.type == TokenType.FUNCTION_KEYWORD) {
          if (first == child) return FUNCTION_KEYWORD;
          first = base.GetNextFilteredChild(first);

          if (first == null) return 0;
        } else {
          return 0;
        }

        // As in the Sub form, the name must directly follow the keyword. Anything else yields 0.
        if (first.type == ElementType.V_B_IDENTIFIER) {
          if (first == child) return VB_NAME;
          first = base.GetNextFilteredChild(first);

          if (first == null) return 0;
        } else {
          return 0;
        }

        if (first.type == ElementType.TYPE_PARAMETER_LIST) {
          if (first.type == ElementType.TYPE_PARAMETER_LIST) {
            if (first == child) return VB_TYPE_PARAMETERS_LIST;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }

        if (first.type == ElementType.PARAMETER_LIST) {
          if (first.type == ElementType.PARAMETER_LIST) {
            if (first == child) return VB_PARAMETERS_LIST;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }

        // The As group is optional as a whole. It holds As, an optional return attribute list and
        // a mandatory type. When As is absent, the walk goes straight to the clause check.
        if (first.type == TokenType.AS_KEYWORD) {
          if (first.type == TokenType.AS_KEYWORD) {
            if (first == child) return AS_KEYWORD;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }

          // An attribute list is checked only after As, so it can only be the return attribute
          // list here.
          if (first.type == ElementType.ATTRIBUTE_LIST) {
            if (first.type == ElementType.ATTRIBUTE_LIST) {
              if (first == child) return VB_RETURN_ATTRIBUTE_LIST;
              first = base.GetNextFilteredChild(first);

              if (first == null) return 0;
            } else {
              return 0;
            }
          }

          // Once As is present the type is mandatory. As followed by something other than a type
          // usage stops the walk with 0, and any later child gets no role.
          if ((first.type == ElementType.PREDEFINED_TYPE_USAGE) ||
              (first.type == ElementType.USER_TYPE_USAGE)) {
            if (first == child) return VB_TYPE_USAGE;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }

        // The clause closes the Function form as well. If the As group is absent, this check runs
        // right after the parameters.
        if ((first.type == ElementType.HANDLES_CLAUSE) ||
            (first.type == ElementType.IMPLEMENTS_CLAUSE)) {
          if ((first.type == ElementType.HANDLES_CLAUSE) ||
              (first.type == ElementType.IMPLEMENTS_CLAUSE)) {
            if (first == child) return HANDLES_OR_IMPLEMENTS;
            first = base.GetNextFilteredChild(first);

            if (first == null) return 0;
          } else {
            return 0;
          }
        }
      } else {
        // Any token other than Sub or Function after Delegate gives an unknown shape, and no later
        // child can be placed.
        return 0;
      }

      // Reached when the walk runs past every slot without meeting the child.
      return 0;
    }

    #endregion

    #region Properties accessors

    /// <summary>
    /// Each accessor returns the child holding its role, or null when that part is absent. Each one
    /// depends on GetChildRole, so a change to the role walk changes what these return.
    /// </summary>
    public ITokenNode AsKeyword {
      get {
        // The found child is cast to the property's interface, so a child that holds a role must
        // implement that interface or the cast throws. Without an As clause there is no child to
        // return.
        return (ITokenNode) this.FindChildByRole(AS_KEYWORD);
      }
    }

    /// <summary>
    /// Only the leading attribute list. Attributes after As are read through ReturnAttributeList.
    /// </summary>
    public IAttributeListNode AttributeList {
      get {
        // GetChildRole gives VB_ATTRIBUTE_LIST only to an attribute list that is the first
        // filtered child. A declaration that starts with modifiers has no leading list here.
        return (IAttributeListNode) this.FindChildByRole(VB_ATTRIBUTE_LIST);
      }
    }

    public ITokenNode DelegateKeyword {
      get {
        // Delegate gets its role from its type alone, so this finds the keyword even when its
        // siblings are out of the expected order.
        return (ITokenNode) this.FindChildByRole(DELEGATE_KEYWORD);
      }
    }

    public ITokenNode FunctionKeyword {
      get {
        // Present for the Function form. On a tree in the expected order only one of this and
        // SubKeyword is set, since the layout branches on one of the two keywords.
        return (ITokenNode) this.FindChildByRole(FUNCTION_KEYWORD);
      }
    }

    public IHandlesOrImplementsClauseNode HandlesOrImplements {
      get {
        // Returns whichever of the handles or implements clause is present, since both share one
        // role.
        return (IHandlesOrImplementsClauseNode) this.FindChildByRole(
          HANDLES_OR_IMPLEMENTS);
      }
    }

    public IModifierListNode ModifierList {
      get {
        return (IModifierListNode) this.FindChildByRole(MODIFIERS_LIST);
      }
    }

    public IVBIdentifierNode Name {
      get {
        // The identifier is found in either form, because GetChildRole maps identifiers to VB_NAME
        // from the type alone.
        return (IVBIdentifierNode) this.FindChildByRole(VB_NAME);
      }
    }

    public IParameterListNode ParameterList {
      get {
        // Returns the list node itself. The individual declarations inside it are read through
        // ParameterDeclarations.
        return (IParameterListNode) this.FindChildByRole(VB_PARAMETERS_LIST);
      }
    }

    public IAttributeListNode ReturnAttributeList {
      get {
        // GetChildRole gives this role only to an attribute list met after As. A Sub declaration
        // has no As slot, so none of its children carries this role.
        return (IAttributeListNode) this.FindChildByRole(
          VB_RETURN_ATTRIBUTE_LIST);
      }
    }

    /// <summary>
    /// Null for a Sub declaration and for a Function declaration that has no As clause.
    /// </summary>
    public ITypeUsageNode ReturnType {
      get {
        return (ITypeUsageNode) this.FindChildByRole(VB_TYPE_USAGE);
      }
    }

    public ITokenNode SubKeyword {
      get {
        // Present for the Sub form. Together with FunctionKeyword it tells which of the two
        // layouts the declaration uses.
        return (ITokenNode) this.FindChildByRole(SUB_KEYWORD);
      }
    }

    public ITypeParameterListNode TypeParameterList {
      get {
        // The generic parameter list, which sits between the name and the parameter list in both
        // forms.
        return (ITypeParameterListNode) this.FindChildByRole(
          VB_TYPE_PARAMETERS_LIST);
      }
    }

    #endregion

    #region IParameters

    /// <summary>
    /// Returns the shared empty array, not null, when there is no parameter list.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations {
      get {
        CompositeElement parent = this;
        IParameterDeclaration[] result = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement param_list = (CompositeElement) parent.FindChildByRole(
          VB_PARAMETERS_LIST);

        if (param_list != null) {
          result = (IParameterDeclaration[])
            param_list.FindChildrenByRole(MODIFIERS_LIST, result);
        }

        return result;
      }
    }

    #endregion

    #region ITypeParameters

    /// <summary>
    /// Returns the shared empty array, not null, when there is no type parameter list.
    /// </summary>
    public ITypeParameterDeclaration[] TypeParameterDeclarations {
      get {
        CompositeElement parent = this;
        ITypeParameterDeclaration[] result =
          EmptyArrays.EMPTY_ITypeParameterDeclaration;
        CompositeElement type_parameter_list =
          (CompositeElement) parent.FindChildByRole(VB_TYPE_PARAMETERS_LIST);

        if (type_parameter_list != null) {
          result = (ITypeParameterDeclaration[])
            type_parameter_list.FindChildrenByRole(DELEGATE_KEYWORD, result);
        }

        return result;
      }
    }

    #endregion

    #region Modificator setters

    /// <summary>
    /// Common pattern for every setter. The children are walked from the first one, and
    /// insertion_point tracks the last child before the target slot. At the slot there are three
    /// cases: nothing follows, so param is appended; the slot's own node follows, so it is
    /// replaced, or deleted when param is null; another node follows, so param is inserted before
    /// it. Passing null removes the part. Null is also returned when there was nothing to remove.
    /// The write lock covers both the walk and the edit, so the position found still holds when the
    /// tree is changed.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param) {
      // Everything below, including each early return, runs inside the using block, so the cookie
      // is disposed on every exit path.
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        // The leading attribute list is the first slot, so the walk starts with no predecessor.
        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The node compared against the slot is the first filtered child, since the leading
        // attribute list can only be first.
        current_node = base.GetNextFilteredChild(insertion_point);

        // A null param on an empty declaration returns null, because there is nothing to remove. A
        // non-null param is appended as the only child.
        if (current_node == null) {
          if (param == null) {
            return null;
          }

          // Only reached when the declaration has no children at all.
          result = insertion_point =
            (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                         param);
        } else if (current_node.type == ElementType.ATTRIBUTE_LIST) {
          // For <A> Delegate Sub S(), a new list takes the place of <A>. The node that
          // ReplaceChild returns becomes the result.
          if (param != null) {
            result = insertion_point =
              (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
          } else {
            // The successor is read before the delete, while current_node is still linked into the
            // tree. After the delete, result stays null and is returned.
            insertion_point = GetNextFilteredChild(current_node);
            ModificationUtil.DeleteChild(current_node);
          }
        } else {
          // A null param with no attribute list present leaves the tree as it is.
          if (param == null) {
            return null;
          }

          // The first child is something else, such as modifiers or Delegate, so the attributes
          // must go in front of it.
          result =
            (TreeElement) ModificationUtil.AddChildBefore(current_node, param);
          insertion_point = current_node;
        }

        // Returns the added or replacing node, or null after a delete or when nothing was done.
        return (IAttributeListNode) result;
      }
    }

    /// <summary>
    /// The handles or implements clause comes last in the Sub form. The walk steps over each
    /// earlier part, and any missing mandatory part (Delegate, Sub, name) ends the call with null
    /// and no change.
    /// </summary>
    public virtual IHandlesOrImplementsClauseNode SetHandlesOrImplements(
                                                    IHandlesOrImplementsClauseNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The walk starts at the first filtered child with no predecessor. Each part stepped over
        // becomes insertion_point, so the clause lands after the last part present.
        current_node = base.GetNextFilteredChild(insertion_point);

        // Optional parts are entered only when present. The re-read then moves insertion_point
        // past them.
        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IHandlesOrImplementsClauseNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (IHandlesOrImplementsClauseNode) result;
          }
        }

        // The modifier list is stepped over the same way, starting from after the attributes or
        // from the first child.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IHandlesOrImplementsClauseNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (IHandlesOrImplementsClauseNode) result;
          }
        }

        // A declaration that holds only attributes or modifiers ends here with null.
        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (IHandlesOrImplementsClauseNode) result;
        }

        // Delegate is mandatory. Without it the layout is unknown, and nothing is changed.
        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (IHandlesOrImplementsClauseNode) result;
        }

        // The keyword after Delegate picks the branch.
        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IHandlesOrImplementsClauseNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (IHandlesOrImplementsClauseNode) result;
          }

          // After Sub the name must follow. Stepping past it lets the optional lists be checked
          // next.
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IHandlesOrImplementsClauseNode) result;
          }

          // In the Sub form the name is mandatory before the optional type and parameter lists.
          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (IHandlesOrImplementsClauseNode) result;
          }

          // An optional type parameter list is stepped over when present. Otherwise
          // insertion_point stays on the name.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IHandlesOrImplementsClauseNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IHandlesOrImplementsClauseNode) result;
            }
          }

          // An optional parameter list is stepped over when present. Otherwise insertion_point
          // stays where it was.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IHandlesOrImplementsClauseNode) result;
            }

            if (current_node.type == ElementType.PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IHandlesOrImplementsClauseNode) result;
            }
          }

          // insertion_point is now the last of Sub, name, type parameters and parameters that
          // exists, and current_node is whatever follows it.
          current_node = base.GetNextFilteredChild(insertion_point);

          // Example: for Delegate Sub S(x As Integer) with no clause, nothing follows the
          // parameter list, so param is appended after it and becomes the result.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if ((current_node.type == ElementType.HANDLES_CLAUSE) ||
                     (current_node.type == ElementType.IMPLEMENTS_CLAUSE)) {
            // An existing clause is replaced by param, whichever of the two clause kinds each of
            // them is.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              // Clearing reads the successor first and then deletes the clause. The result stays
              // null.
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // A node after the last known slot is not part of the expected layout. With a param,
            // the clause goes in front of it. With null, nothing changes.
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }
        } else if (current_node.type != TokenType.FUNCTION_KEYWORD) {
          // Any keyword other than Sub or Function after Delegate ends the call with null.
          return null;
        }

        return (IHandlesOrImplementsClauseNode) result;
      }
    }

    /// <summary>
    /// Modifiers follow the optional leading attributes. Only that one part is stepped over before
    /// the slot.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The walk starts at the first child. The only part that may come before modifiers is the
        // leading attribute list.
        current_node = base.GetNextFilteredChild(insertion_point);

        // When present, the attribute list becomes insertion_point, so modifiers go right after
        // it.
        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IModifierListNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (IModifierListNode) result;
          }
        }

        // current_node is now the child right after the attributes, or the first child when there
        // are none.
        current_node = base.GetNextFilteredChild(insertion_point);

        // Appending happens when the declaration is empty or holds only attributes. Example: on a
        // node with just <A>, a new modifier list is added after <A>.
        if (current_node == null) {
          if (param == null) {
            return null;
          }

          result = insertion_point =
            (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                         param);
        } else if (current_node.type == ElementType.MODIFIER_LIST) {
          // For <A> Public Delegate Sub S(), the Public list is swapped for param, and the node
          // returned by ReplaceChild becomes the result.
          if (param != null) {
            result = insertion_point =
              (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
          } else {
            // The node that followed becomes the insertion point, so the order of the remaining
            // children is kept.
            insertion_point = GetNextFilteredChild(current_node);
            ModificationUtil.DeleteChild(current_node);
          }
        } else {
          // When the slot is taken by another part such as Delegate, there is nothing to remove,
          // and the tree is left untouched.
          if (param == null) {
            return null;
          }

          result =
            (TreeElement) ModificationUtil.AddChildBefore(current_node, param);
          // Example: in <A> Delegate Sub S(), the child after <A> is Delegate, so param goes in
          // before it, giving <A> param Delegate Sub S().
          insertion_point = current_node;
        }

        return (IModifierListNode) result;
      }
    }

    /// <summary>
    /// The name sits directly after Sub. The edit is done only in the Sub branch below.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // Starts from the first child and steps over attributes and modifiers, as in the other
        // setters.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IVBIdentifierNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (IVBIdentifierNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IVBIdentifierNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (IVBIdentifierNode) result;
          }
        }

        // Delegate must follow the optional parts. An empty tail returns null.
        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (IVBIdentifierNode) result;
        }

        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (IVBIdentifierNode) result;
        }

        // The keyword after Delegate decides the form.
        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IVBIdentifierNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (IVBIdentifierNode) result;
          }

          // The name slot directly follows Sub, so current_node is the first candidate for it.
          current_node = base.GetNextFilteredChild(insertion_point);

          // A declaration that ends at Sub gets param appended after the keyword, and param
          // becomes the last child.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if (current_node.type == ElementType.V_B_IDENTIFIER) {
            // Example: Delegate Sub Old() with a New identifier becomes Delegate Sub New(). The
            // node returned by ReplaceChild is the result.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              // Removing the name reads its successor first and then deletes it. The result stays
              // null.
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // When the node after Sub is not an identifier, for example the parameter list, param
            // is inserted before it and lands between Sub and that list.
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }
        } else if (current_node.type != TokenType.FUNCTION_KEYWORD) {
          // Neither Sub nor Function follows Delegate, so the form is unknown and nothing changes.
          return null;
        }

        return (IVBIdentifierNode) result;
      }
    }

    /// <summary>
    /// The parameter list follows the name and the optional type parameter list in the Sub form.
    /// </summary>
    public virtual IParameterListNode SetParameterList(IParameterListNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // Starts from the first child. Attributes, modifiers, Delegate, Sub and the name all have
        // to be stepped over before the slot.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IParameterListNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (IParameterListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IParameterListNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (IParameterListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (IParameterListNode) result;
        }

        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (IParameterListNode) result;
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IParameterListNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (IParameterListNode) result;
          }

          // The name is mandatory between Sub and the lists. A missing name leaves the slot
          // unplaceable, so the call returns null.
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IParameterListNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (IParameterListNode) result;
          }

          // An optional type parameter list comes before the parameter slot. When present, it
          // becomes insertion_point.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IParameterListNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IParameterListNode) result;
            }
          }

          // current_node is now the child after the name or after the type parameter list, which
          // is where the parameter list belongs.
          current_node = base.GetNextFilteredChild(insertion_point);

          // Example: for Delegate Sub S(Of T) with nothing after it, param is appended after the
          // type parameter list.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if (current_node.type == ElementType.PARAMETER_LIST) {
            // An existing parameter list is replaced as a whole. Its individual declarations are
            // not merged into the new list.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // Example: when a handles clause directly follows the name, param goes in before the
            // clause, so the order name, parameters, clause holds.
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }
        } else if (current_node.type != TokenType.FUNCTION_KEYWORD) {
          return null;
        }

        return (IParameterListNode) result;
      }
    }

    /// <summary>
    /// Return attributes exist only in the Function form, after As. In the Sub branch the walk only
    /// steps over the parts and returns null with no change.
    /// </summary>
    public virtual IAttributeListNode SetReturnAttributeList(
                                        IAttributeListNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The walk starts at the first child and steps over every part that precedes As in the
        // Function form.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (IAttributeListNode) result;
        }

        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (IAttributeListNode) result;
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IAttributeListNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IAttributeListNode) result;
            }
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IAttributeListNode) result;
            }

            if (current_node.type == ElementType.PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IAttributeListNode) result;
            }
          }

          // A Sub declaration without a handles or implements clause returns at this check. One
          // with a clause returns after stepping onto it.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node == null) ||
              ((current_node.type != ElementType.HANDLES_CLAUSE) &&
               (current_node.type != ElementType.IMPLEMENTS_CLAUSE))) {
            return (IAttributeListNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if ((current_node.type == ElementType.HANDLES_CLAUSE) ||
              (current_node.type == ElementType.IMPLEMENTS_CLAUSE)) {
            insertion_point = current_node;
          }

          return (IAttributeListNode) result;
        }

        // The Function branch is where the As group can be found, filled in or edited.
        if (current_node.type == TokenType.FUNCTION_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == TokenType.FUNCTION_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }

          // The name is mandatory after Function. Any other node ends the call with null before
          // any edit.
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (IAttributeListNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (IAttributeListNode) result;
          }

          // Optional type parameters and parameters are stepped over the same way as in the other
          // setters.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IAttributeListNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IAttributeListNode) result;
            }
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (IAttributeListNode) result;
            }

            if (current_node.type == ElementType.PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (IAttributeListNode) result;
            }
          }

          // insertion_point is now the last of Function, name and the optional lists, and the As
          // slot is checked next.
          current_node = base.GetNextFilteredChild(insertion_point);

          // When the tree ends before As, an empty error element is appended in its place. This
          // keeps the As-attributes-type positions, so the walk can go on.
          if (current_node == null) {
            // The placeholder becomes both the result and insertion_point, so the attribute list
            // that follows is appended after it.
            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                TreeElementFactory.CreateErrorElement(String.Empty));
          } else if (current_node.type == TokenType.AS_KEYWORD) {
            // An existing As is kept when attributes are set. With null it is deleted, so clearing
            // the return attributes also removes the As clause.
            if (param != null) {
              insertion_point = current_node;
            } else {
              // The successor of As is read before the delete, so the walk continues at the return
              // attribute slot.
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            return (IAttributeListNode) result;
          }

          // current_node is now the child after As, after its placeholder, or after the place
          // where As was removed.
          current_node = base.GetNextFilteredChild(insertion_point);

          // With nothing after As, the attributes are appended. A null param returns null here.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            // An existing return attribute list is replaced by param, and the node returned by
            // ReplaceChild becomes the result.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // Example: for Delegate Function F() As Integer, the child after As is the type usage,
            // so param is inserted before it, giving As param Integer.
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          // A missing return type is filled with an empty error element, the same way the missing
          // As was filled.
          if (current_node == null) {
            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                TreeElementFactory.CreateErrorElement(String.Empty));
          } else if ((current_node.type == ElementType.USER_TYPE_USAGE) ||
                     (current_node.type == ElementType.PREDEFINED_TYPE_USAGE)) {
            // With null the return type is deleted too, so the As clause is not left holding only
            // a type.
            if (param != null) {
              insertion_point = current_node;
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            return (IAttributeListNode) result;
          }
        } else {
          // Neither Sub nor Function follows Delegate, so the layout is unknown and nothing is
          // changed.
          return null;
        }

        return (IAttributeListNode) result;
      }
    }

    /// <summary>
    /// The return type sits after As and the optional return attributes, and it exists only in the
    /// Function form. In the Sub branch the walk returns null with no change.
    /// </summary>
    public virtual ITypeUsageNode SetReturnType(ITypeUsageNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The walk starts at the first child and steps over every part before As, then works
        // through As, the return attributes and the type.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (ITypeUsageNode) result;
        }

        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (ITypeUsageNode) result;
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (ITypeUsageNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (ITypeUsageNode) result;
            }
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (ITypeUsageNode) result;
            }

            if (current_node.type == ElementType.PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (ITypeUsageNode) result;
            }
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node == null) ||
              ((current_node.type != ElementType.HANDLES_CLAUSE) &&
               (current_node.type != ElementType.IMPLEMENTS_CLAUSE))) {
            return (ITypeUsageNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if ((current_node.type == ElementType.HANDLES_CLAUSE) ||
              (current_node.type == ElementType.IMPLEMENTS_CLAUSE)) {
            insertion_point = current_node;
          }

          return (ITypeUsageNode) result;
        }

        // Only the Function form can hold a return type, so this branch does the edit.
        if (current_node.type == TokenType.FUNCTION_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == TokenType.FUNCTION_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeUsageNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (ITypeUsageNode) result;
          }

          // Optional type parameters are stepped over when present.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.TYPE_PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (ITypeUsageNode) result;
            }

            if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (ITypeUsageNode) result;
            }
          }

          // Optional parameters are stepped over when present. After that, the next child is
          // expected to be As.
          current_node = base.GetNextFilteredChild(insertion_point);

          if ((current_node != null) &&
              (current_node.type == ElementType.PARAMETER_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              return (ITypeUsageNode) result;
            }

            if (current_node.type == ElementType.PARAMETER_LIST) {
              insertion_point = current_node;
            } else {
              return (ITypeUsageNode) result;
            }
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          // When the tree ends before As, an empty error element is appended in its place, so the
          // type still has a position to go into.
          if (current_node == null) {
            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                TreeElementFactory.CreateErrorElement(String.Empty));
          } else if (current_node.type == TokenType.AS_KEYWORD) {
            // An existing As is kept when a type is set. With null it is deleted, because a type
            // cannot be cleared while leaving a bare As.
            if (param != null) {
              insertion_point = current_node;
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            return (ITypeUsageNode) result;
          }

          current_node = base.GetNextFilteredChild(insertion_point);

          // Return attributes are optional and are stepped over only when present. With null they
          // are deleted together with the type.
          if ((current_node != null) &&
              (current_node.type == ElementType.ATTRIBUTE_LIST)) {
            current_node = base.GetNextFilteredChild(insertion_point);

            if (current_node == null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.AddChildAfter(this,
                  insertion_point,
                  TreeElementFactory.CreateErrorElement(String.Empty));
            } else if (current_node.type == ElementType.ATTRIBUTE_LIST) {
              if (param != null) {
                // Existing return attributes are kept and stepped over, so a type set after them
                // lands after the list.
                insertion_point = current_node;
              } else {
                // The list's successor is read before the delete, so the walk can go on to the
                // type slot.
                insertion_point = GetNextFilteredChild(current_node);
                ModificationUtil.DeleteChild(current_node);
              }
            } else {
              return (ITypeUsageNode) result;
            }
          }

          // current_node now sits where the type belongs, after As and any attributes that were
          // kept.
          current_node = base.GetNextFilteredChild(insertion_point);

          // Example: for Delegate Function F(), nothing follows the parameter list, so a
          // placeholder for As is appended, nothing follows it, and param is appended after the
          // placeholder as the result.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if ((current_node.type == ElementType.USER_TYPE_USAGE) ||
                     (current_node.type == ElementType.PREDEFINED_TYPE_USAGE)) {
            // Example: Delegate Function F() As Integer given a String type usage has Integer
            // replaced. The node ReplaceChild returns is the result.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // When something other than a type follows, such as a handles clause, param goes in
            // before it.
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }
        } else {
          // Neither Sub nor Function follows Delegate, so the form is unknown and the call returns
          // null with no change.
          return null;
        }

        return (ITypeUsageNode) result;
      }
    }

    /// <summary>
    /// The type parameter list sits between the name and the parameter list in the Sub form.
    /// </summary>
    public virtual ITypeParameterListNode SetTypeParameterList(
                                            ITypeParameterListNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement insertion_point;
        TreeElement current_node;
        TreeElement result = null;

        insertion_point = null;
        current_node = base.GetNextFilteredChild(insertion_point);

        result = null;

        // The walk starts at the first child and steps over attributes, modifiers, Delegate and
        // Sub before reaching the name.
        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.ATTRIBUTE_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeParameterListNode) result;
          }

          if (current_node.type == ElementType.ATTRIBUTE_LIST) {
            insertion_point = current_node;
          } else {
            return (ITypeParameterListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if ((current_node != null) &&
            (current_node.type == ElementType.MODIFIER_LIST)) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeParameterListNode) result;
          }

          if (current_node.type == ElementType.MODIFIER_LIST) {
            insertion_point = current_node;
          } else {
            return (ITypeParameterListNode) result;
          }
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node == null) {
          return (ITypeParameterListNode) result;
        }

        if (current_node.type == TokenType.DELEGATE_KEYWORD) {
          insertion_point = current_node;
        } else {
          return (ITypeParameterListNode) result;
        }

        current_node = base.GetNextFilteredChild(insertion_point);

        if (current_node.type == TokenType.SUB_KEYWORD) {
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeParameterListNode) result;
          }

          if (current_node.type == TokenType.SUB_KEYWORD) {
            insertion_point = current_node;
          } else {
            return (ITypeParameterListNode) result;
          }

          // The name is mandatory, since the type parameter list attaches directly after it.
          current_node = base.GetNextFilteredChild(insertion_point);

          if (current_node == null) {
            return (ITypeParameterListNode) result;
          }

          if (current_node.type == ElementType.V_B_IDENTIFIER) {
            insertion_point = current_node;
          } else {
            return (ITypeParameterListNode) result;
          }

          // current_node is the child right after the name, which is where the type parameter list
          // belongs.
          current_node = base.GetNextFilteredChild(insertion_point);

          // A declaration that ends at the name gets param appended after it.
          if (current_node == null) {
            if (param == null) {
              return null;
            }

            result = insertion_point =
              (TreeElement) ModificationUtil.AddChildAfter(this, insertion_point,
                                                           param);
          } else if (current_node.type == ElementType.TYPE_PARAMETER_LIST) {
            // An existing type parameter list is replaced, and the node returned by ReplaceChild
            // becomes the result.
            if (param != null) {
              result = insertion_point =
                (TreeElement) ModificationUtil.ReplaceChild(current_node, param);
            } else {
              insertion_point = GetNextFilteredChild(current_node);
              ModificationUtil.DeleteChild(current_node);
            }
          } else {
            // Example: for Delegate Sub S(x As Integer), the child after S is the parameter list,
            // so param goes before it, giving S (Of T)(x As Integer).
            if (param == null) {
              return null;
            }

            result = (TreeElement) ModificationUtil.AddChildBefore(current_node,
              param);
            insertion_point = current_node;
          }
        } else if (current_node.type != TokenType.FUNCTION_KEYWORD) {
          // Any keyword other than Sub or Function after Delegate ends the call with null.
          return null;
        }

        return (ITypeParameterListNode) result;
      }
    }

    #endregion

    /// <summary>
    /// Reports the interface name, not the source text, so debugger views show the node kind.
    /// </summary>
    public override String ToString() {
      return ("IDelegateDeclaration");
    }
  }
}
