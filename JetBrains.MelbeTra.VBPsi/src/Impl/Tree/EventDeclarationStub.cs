/*
 * Represents a Visual Basic event declaration as a composite tree node. GetChildRole gives each
 * known child kind a role number, and the typed getters fetch children by those roles. Each setter
 * finds one slot by walking the children in grammar order: optional attribute list, optional
 * modifier list, the Event keyword, the name, optional type parameters, then a parameter list or
 * an As clause, then the implements clause. It then inserts, replaces or deletes the child there
 * under a write-lock cookie. The add and remove methods for accessor, parameter and type parameter
 * lists all throw NotImplementedException.
 */
#pragma warning disable 109

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// The class is abstract, so only subclasses are created, and each one passes through the
    /// constructor that gives the base the EVENT_DECLARATION element type. One object serves both
    /// the node view (IEventDeclarationNode) and the declaration view (IEventDeclaration). That is
    /// why several children have paired getters reading the same role: Type and TypeNode, and
    /// AccessorDeclarations and AccessorDeclarationsNode.
    /// </summary>
    internal abstract class EventDeclarationStub : VBCachedDeclarationBase, IEventDeclarationNode, IEventDeclaration
    {
      /// <summary>
      /// Each list-editing member from here on is virtual and throws NotImplementedException
      /// carrying its own name. A call on an instance that does not override it fails at once,
      /// before any tree edit or write lock.
      /// </summary>
      public virtual IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor) {
        throw new System.NotImplementedException("AddAccessorDeclarationAfter");
      }

      /// <summary>
      /// Like the After variant, this would take an anchor that param goes in front of. It throws
      /// for the same reason and leaves the accessors as they are.
      /// </summary>
      public virtual IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor) {
        throw new System.NotImplementedException("AddAccessorDeclarationBefore");
      }

      /// <summary>
      /// Parameters sit inside the parameter list child (role 33), not directly under this node, as
      /// ParameterDeclarations shows. This method throws instead of editing that inner list.
      /// </summary>
      public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
        throw new System.NotImplementedException("AddParameterDeclarationAfter");
      }

      /// <summary>
      /// Throws too. To change parameters today, replace the whole list with SetParameterList
      /// rather than editing single entries.
      /// </summary>
      public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
        throw new System.NotImplementedException("AddParameterDeclarationBefore");
      }

      /// <summary>
      /// Type parameters sit inside the type parameter list child (role 27). This method throws
      /// rather than edit that list.
      /// </summary>
      public virtual ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
        throw new System.NotImplementedException("AddTypeParameterDeclarationAfter");
      }

      /// <summary>
      /// Throws. SetTypeParameterList is the member that actually changes the tree for type
      /// parameters, by swapping the whole list.
      /// </summary>
      public virtual ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
        throw new System.NotImplementedException("AddTypeParameterDeclarationBefore");
      }

      /// <summary>
      /// Removal throws as well. Accessors are direct children with role 111, but no member here
      /// deletes them one by one.
      /// </summary>
      public virtual void RemoveAccessorDeclaration(IAccessorDeclaration param) {
        throw new System.NotImplementedException("RemoveAccessorDeclaration");
      }

      /// <summary>
      /// Throws. Calling SetParameterList with null on a declaration whose name is followed by a
      /// parameter list removes the whole list instead.
      /// </summary>
      public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
        throw new System.NotImplementedException("RemoveParameterDeclaration");
      }

      /// <summary>
      /// Throws. SetTypeParameterList with null removes the whole type parameter list when one
      /// follows the name.
      /// </summary>
      public virtual void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param) {
        throw new System.NotImplementedException("RemoveTypeParameterDeclaration");
      }


      /// <summary>
      /// This is the node-level counterpart of AddAccessorDeclarationAfter, typed with
      /// IAccessorDeclarationNode, and it throws the same way.
      /// </summary>
      public virtual IAccessorDeclarationNode AddAccessorDeclarationsNodeAfter(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor) {
        throw new System.NotImplementedException("AddAccessorDeclarationsNodeAfter");
      }

      /// <summary>
      /// Node-level insert-before for accessors; throws like its declaration-level twin.
      /// </summary>
      public virtual IAccessorDeclarationNode AddAccessorDeclarationsNodeBefore(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor) {
        throw new System.NotImplementedException("AddAccessorDeclarationsNodeBefore");
      }

      /// <summary>
      /// Node-level removal of an accessor; throws, leaving role-111 children untouched.
      /// </summary>
      public virtual void RemoveAccessorDeclarationsNode(IAccessorDeclarationNode param) {
        throw new System.NotImplementedException("RemoveAccessorDeclarationsNode");
      }


        /// <summary>
        /// Role numbers for this node's children. GetChildRole and the getters use the same numbers
        /// as literals rather than through these constants. Changing a value here alone therefore
        /// changes neither the role a child receives nor the role a getter asks for.
        /// </summary>
        public const short VB_ATTRIBUTE_LIST = 31;
        /// <summary>
        /// Role of the MODIFIER_LIST child, read by ModifierList. The setters find modifiers by
        /// element type, not by this role.
        /// </summary>
        public const short MODIFIERS_LIST = 102;
        /// <summary>
        /// GetChildRole gives this role to the EVENT_KEYWORD token, so the SubKeyword getter
        /// returns the Event keyword.
        /// </summary>
        public const short SUB_KEYWORD = 103;
        /// <summary>
        /// Given to the V_B_IDENTIFIER child, which the Name getter returns and SetName replaces.
        /// </summary>
        public const short VB_NAME = 37;
        /// <summary>
        /// Given to the TYPE_PARAMETER_LIST child; TypeParameterDeclarations looks inside that
        /// child for the individual entries.
        /// </summary>
        public const short VB_TYPE_PARAMETERS_LIST = 27;
        /// <summary>
        /// Given to the PARAMETER_LIST child; ParameterDeclarations looks inside that child for the
        /// individual parameters.
        /// </summary>
        public const short VB_PARAMETERS_LIST = 33;
        /// <summary>
        /// Given to the AS_KEYWORD token that comes before the event's type.
        /// </summary>
        public const short AS_KEYWORD = 107;
        /// <summary>
        /// Given to a REFERENCE_NAME child, the type written after As. Type and TypeNode both read
        /// this role.
        /// </summary>
        public const short VB_TYPE_USAGE = 30;
        /// <summary>
        /// Given to the IMPLEMENTS_CLAUSE child, which SetImplementsClause places after any
        /// parameter list or As clause.
        /// </summary>
        public const short IMPLEMENTS_CLAUSE = 109;
        /// <summary>
        /// Line terminators can occur more than once, so lineTerminator returns every child with
        /// this role as an array.
        /// </summary>
        public const short LINE_TERMINATOR = 110;
        /// <summary>
        /// Every ACCESSOR_DECLARATION child gets this one role, so AccessorDeclarations returns all
        /// of them in one array, in whatever order FindChildrenByRole yields.
        /// </summary>
        public const short ACCESSOR = 111;
        /// <summary>
        /// Given to the END_EVENT token, which EndEvent returns.
        /// </summary>
        public const short VB_END_DECLARATION = 40;

        /// <summary>
        /// Passes ElementType.EVENT_DECLARATION so the base records this node's kind. The
        /// constructor adds no children.
        /// </summary>
        public EventDeclarationStub()
        : base(ElementType.EVENT_DECLARATION)
        {
        }

        /// <summary>
        /// Double dispatch: the element visitor is handed this object through its event-declaration
        /// overload.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitEventDeclaration(this);
        }
        /// <summary>
        /// The tree-node visitor receives the node view through VisitEventDeclarationNode, a
        /// separate overload from the element visitor's.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitEventDeclarationNode(this);
        }
        /// <summary>
        /// Maps a child's element or token type to its role by reference comparison against the
        /// shared type objects. Each type is checked once, so the order of the checks does not
        /// change the outcome. Example: an IMPLEMENTS_CLAUSE child yields 109, the role
        /// ImplementsClause asks for. A child of any kind not listed gets role 0, which no getter
        /// here requests.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            // The Event keyword gets 103, the value of the constant named SUB_KEYWORD.
            if (ReferenceEquals(child.type, TokenType.EVENT_KEYWORD))
            {
                return 103;
            }
            // The identifier child gets 37, the same number as VB_NAME.
            if (ReferenceEquals(child.type, ElementType.V_B_IDENTIFIER))
            {
                return 37;
            }
            if (ReferenceEquals(child.type, ElementType.IMPLEMENTS_CLAUSE))
            {
                return 109;
            }
            // All accessor declarations share 111, so the role alone does not tell one accessor
            // from another.
            if (ReferenceEquals(child.type, ElementType.ACCESSOR_DECLARATION))
            {
                return 111;
            }
            // Any REFERENCE_NAME directly under this node is treated as the As type; names inside
            // an implements clause belong to that clause's own children and are not seen here.
            if (ReferenceEquals(child.type, ElementType.REFERENCE_NAME))
            {
                return 30;
            }
            if (ReferenceEquals(child.type, TokenType.AS_KEYWORD))
            {
                return 107;
            }
            if (ReferenceEquals(child.type, ElementType.ATTRIBUTE_LIST))
            {
                return 31;
            }
            // The closing END_EVENT token gets 40, the value of VB_END_DECLARATION.
            if (ReferenceEquals(child.type, TokenType.END_EVENT))
            {
                return 40;
            }
            if (ReferenceEquals(child.type, ElementType.PARAMETER_LIST))
            {
                return 33;
            }
            if (ReferenceEquals(child.type, ElementType.MODIFIER_LIST))
            {
                return 102;
            }
            // Every line terminator token gets 110, so several children can share this role.
            if (ReferenceEquals(child.type, TokenType.LINE_TERMINATOR))
            {
                return 110;
            }
            if (ReferenceEquals(child.type, ElementType.TYPE_PARAMETER_LIST))
            {
                return 27;
            }
            // Unknown kinds fall back to role 0, so they are ignored by every role lookup in this
            // class.
            return 0;
        }
        /// <summary>
        /// Reads every child with role 111 and casts the result to IAccessorDeclaration[]. The
        /// shared empty array of that type is passed along with the role.
        /// </summary>
        public IAccessorDeclaration[] AccessorDeclarations
        {
            get
            {
                return (IAccessorDeclaration[])FindChildrenByRole(111, EmptyArrays.EMPTY_IAccessorDeclaration);
            }
        }
        /// <summary>
        /// Node view of the same role-111 children. It passes the empty IAccessorDeclarationNode
        /// array, so the result can be cast to the node interface array.
        /// </summary>
        public IAccessorDeclarationNode[] AccessorDeclarationsNode
        {
            get
            {
                return (IAccessorDeclarationNode[])FindChildrenByRole(111, EmptyArrays.EMPTY_IAccessorDeclarationNode);
            }
        }
        /// <summary>
        /// The As token of an event declared in the "Event E As T" form, found by role 107.
        /// </summary>
        public ITokenNode AsKeyword
        {
            get
            {
                return (ITokenNode)FindChildByRole(107);
            }
        }
        /// <summary>
        /// The leading attribute list, role 31, which SetAttributeList keeps as the first child.
        /// </summary>
        public IAttributeListNode AttributeList
        {
            get
            {
                return (IAttributeListNode)FindChildByRole(31);
            }
        }
        /// <summary>
        /// Role 40, which GetChildRole assigns to the END_EVENT token.
        /// </summary>
        public ITokenNode EndEvent
        {
            get
            {
                return (ITokenNode)FindChildByRole(40);
            }
        }
        /// <summary>
        /// Role 109, the implements clause; read it back through this getter after
        /// SetImplementsClause.
        /// </summary>
        public IImplementsClauseNode ImplementsClause
        {
            get
            {
                return (IImplementsClauseNode)FindChildByRole(109);
            }
        }
        /// <summary>
        /// Role 102, the modifier list that may follow the attribute list.
        /// </summary>
        public IModifierListNode ModifierList
        {
            get
            {
                return (IModifierListNode)FindChildByRole(102);
            }
        }
        /// <summary>
        /// Role 37, the identifier that SetName edits.
        /// </summary>
        public IVBIdentifierNode Name
        {
            get
            {
                return (IVBIdentifierNode)FindChildByRole(37);
            }
        }
        /// <summary>
        /// Role 33, the parenthesized parameter list; ParameterDeclarations reads inside this same
        /// child.
        /// </summary>
        public IParameterListNode ParameterList
        {
            get
            {
                return (IParameterListNode)FindChildByRole(33);
            }
        }
        /// <summary>
        /// Returns the role-103 child, which GetChildRole gives to the EVENT_KEYWORD token.
        /// </summary>
        public ITokenNode SubKeyword
        {
            get
            {
                return (ITokenNode)FindChildByRole(103);
            }
        }
        /// <summary>
        /// Type and TypeNode return the same role-30 child, cast to the declaration-level and
        /// node-level interfaces respectively.
        /// </summary>
        public IReferenceName Type
        {
            get
            {
                return (IReferenceName)FindChildByRole(30);
            }
        }
        public IReferenceNameNode TypeNode
        {
            get
            {
                return (IReferenceNameNode)FindChildByRole(30);
            }
        }
        /// <summary>
        /// Role 27, the type parameter list that SetTypeParameterList places right after the name.
        /// </summary>
        public ITypeParameterListNode TypeParameterList
        {
            get
            {
                return (ITypeParameterListNode)FindChildByRole(27);
            }
        }
        /// <summary>
        /// All line terminator tokens under this node in one array (role 110). The shared empty
        /// ITokenNode array is passed with the role.
        /// </summary>
        public ITokenNode[] lineTerminator
        {
            get
            {
                return (ITokenNode[])FindChildrenByRole(110, EmptyArrays.EMPTY_ITokenNode);
            }
        }
        /// <summary>
        /// Looks two levels down: first the parameter list child (role 33) of this node, then that
        /// list's children with role 102. With no parameter list, the shared empty array is
        /// returned as is.
        /// </summary>
        public IParameterDeclaration[] ParameterDeclarations
        {
            get
            {
                CompositeElement current = this;
                IParameterDeclaration[] result = EmptyArrays.EMPTY_IParameterDeclaration;
                // The cast to CompositeElement lets the same role lookup run on the list. A null
                // result means this declaration has no parameter list.
                CompositeElement list = (CompositeElement)current.FindChildByRole(33);
                if (list != null)
                {
                    // Role 102 is asked of the parameter list's children, not of this node, so it
                    // does not pick up this node's MODIFIER_LIST child. The empty array is passed
                    // again as the second argument.
                    result = (IParameterDeclaration[])list.FindChildrenByRole(102, result);
                }
                return result;
            }
        }
        /// <summary>
        /// Same two-level lookup for type parameters: find the type parameter list (role 27), then
        /// ask it for children with role 103. The result is empty when the list is absent.
        /// </summary>
        public ITypeParameterDeclaration[] TypeParameterDeclarations
        {
            get
            {
                CompositeElement current = this;
                ITypeParameterDeclaration[] result = EmptyArrays.EMPTY_ITypeParameterDeclaration;
                CompositeElement list = (CompositeElement)current.FindChildByRole(27);
                if (list != null)
                {
                    // Role 103 is looked up among the list's children, so the Event keyword of
                    // this node, which also has role 103 here, is not returned.
                    result = (ITypeParameterDeclaration[])list.FindChildrenByRole(103, result);
                }
                return result;
            }
        }

        /// <summary>
        /// The attribute list is the first slot, so the walk begins from a null anchor and stops at
        /// the first child GetNextFilteredChild returns. Example: for children Event and name, the
        /// first child is the keyword, not an attribute list, so param is inserted before Event and
        /// returned. A null param with no attribute list present returns null and changes nothing.
        /// </summary>
        public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
        {
            IAttributeListNode result;
            // The using block disposes the write-lock cookie when the block is left, including
            // through the early returns. Every edit below therefore happens between Create and
            // that dispose.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // No child at all: only a non-null param changes the tree, by being added after
                // the null anchor.
                if (anchorAfter == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                }
                else if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    // An attribute list already fills the slot. A non-null param replaces it in
                    // place, and the replacement is what the method returns.
                    if (param != null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                    }
                    else
                    {
                        // The following child is read before the delete, while anchorAfter is
                        // still linked into the tree.
                        anchorBefore = GetNextFilteredChild(anchorAfter);
                        ModificationUtil.DeleteChild(anchorAfter);
                    }
                }
                else
                {
                    // The first child is some other kind, so there is no attribute list, and a
                    // null param has nothing to remove.
                    if (param == null)
                    {
                        return null;
                    }
                    // Inserting before the existing first child keeps the attribute list at the
                    // front of the declaration.
                    resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                    anchorBefore = anchorAfter;
                }
                // After a delete resultTree is still null, so removing the list returns null.
                result = (IAttributeListNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Steps past each child that may come before an implements clause, then edits the slot it
        /// stops at. Optional parts are skipped only when present; the Event keyword and the name
        /// are required. Example: for children Event, name, As and a reference name, the walk ends
        /// on the reference name, nothing follows, and param is appended after it.
        /// </summary>
        public virtual IImplementsClauseNode SetImplementsClause(IImplementsClauseNode param)
        {
            IImplementsClauseNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // Optional attribute list: the anchor moves onto it only when it is the first
                // child.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        // resultTree is still null at every early return, so these exits report
                        // null and leave the tree unchanged.
                        return (IImplementsClauseNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IImplementsClauseNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // Optional modifier list. It is checked after the attribute list, so either, both
                // or neither may be present.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IImplementsClauseNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IImplementsClauseNode)resultTree;
                    }
                }
                // The Event keyword is required; if it is not the next child, the method returns
                // null without an edit.
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IImplementsClauseNode)resultTree;
                }
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IImplementsClauseNode)resultTree;
                }
                // The name is required directly after the keyword, or the method stops here with
                // null.
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IImplementsClauseNode)resultTree;
                }
                if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IImplementsClauseNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // An optional type parameter list after the name is stepped over.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IImplementsClauseNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IImplementsClauseNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // A parameter list or an As clause may follow. Only one of the two is stepped over
                // before the walk goes on to the implements slot.
                if (anchorAfter != null && (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD) || ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST)))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    // The next child is re-read; it is the same child whose kind was just tested.
                    if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                    {
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                        if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                    }
                    else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        // After the As keyword is confirmed, the anchor moves onto it so the type
                        // can be checked next.
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                        if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                        // A REFERENCE_NAME must follow As. If anything else or nothing follows,
                        // the method returns null without an edit.
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                        if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            return (IImplementsClauseNode)resultTree;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                // Implements slot: append when nothing follows, replace or delete an existing
                // IMPLEMENTS_CLAUSE, or insert before the next child.
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    // No child follows and no clause is wanted, so there is nothing to do.
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                }
                else if (ReferenceEquals(anchorAfter.type, ElementType.IMPLEMENTS_CLAUSE))
                {
                    if (param != null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                    }
                    else
                    {
                        // Read the following child before deleting, while the clause is still
                        // linked.
                        anchorBefore = GetNextFilteredChild(anchorAfter);
                        ModificationUtil.DeleteChild(anchorAfter);
                    }
                }
                else
                {
                    // Some other child follows and there is no clause to remove, so a null param
                    // returns null.
                    if (param == null)
                    {
                        return null;
                    }
                    // param goes in front of the following child, so the clause sits directly
                    // after the anchor the walk stopped on.
                    resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                    anchorBefore = anchorAfter;
                }
                // resultTree is param after an append, insert or replace, and null after a delete.
                result = (IImplementsClauseNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Only an optional attribute list may come before the modifiers, so the walk skips it when
        /// present and then edits the next slot. Example: for children attribute list, Event and
        /// name, the child after the attributes is Event, not a MODIFIER_LIST, so param is inserted
        /// before Event.
        /// </summary>
        public virtual IModifierListNode SetModifierList(IModifierListNode param)
        {
            IModifierListNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // If the first child is an attribute list, the anchor moves onto it. Otherwise the
                // anchor stays null and the slot is the first child.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IModifierListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IModifierListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // The slot is handled as in SetAttributeList: append, replace or delete, or insert
                // before the next child.
                if (anchorAfter == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                }
                else if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    if (param != null)
                    {
                        // A present modifier list is replaced by param at the same position, and
                        // param is returned.
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                    }
                    else
                    {
                        // Read the child after the list before deleting it, while the list is
                        // still in the tree.
                        anchorBefore = GetNextFilteredChild(anchorAfter);
                        ModificationUtil.DeleteChild(anchorAfter);
                    }
                }
                else
                {
                    // No modifier list exists, so a null param has nothing to remove and returns
                    // null.
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                    anchorBefore = anchorAfter;
                }
                result = (IModifierListNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Walks past the optional attribute and modifier lists and the required Event keyword,
        /// then edits the name slot. A null param deletes the current identifier. A non-null one
        /// replaces it, or is inserted before the next child when that child is not an identifier.
        /// Example: for children attributes, Event and name, the identifier is replaced.
        /// </summary>
        public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
        {
            IVBIdentifierNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // The optional attribute list is skipped the same way as in the other setters.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IVBIdentifierNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IVBIdentifierNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // The optional modifier list is skipped next.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IVBIdentifierNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IVBIdentifierNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IVBIdentifierNode)resultTree;
                }
                // Without the Event keyword as the next child, the walk cannot place a name, so it
                // returns null.
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IVBIdentifierNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // Nothing after the keyword: the name is appended as the last child.
                if (anchorAfter == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                }
                else if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    if (param != null)
                    {
                        // The existing identifier is swapped for param in place, and param is
                        // returned.
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                    }
                    else
                    {
                        // Read the next child before deleting, while the identifier is still
                        // linked.
                        anchorBefore = GetNextFilteredChild(anchorAfter);
                        ModificationUtil.DeleteChild(anchorAfter);
                    }
                }
                else
                {
                    // Some other child follows the keyword, for example a type parameter list. A
                    // null param returns null here, since there is no name to remove.
                    if (param == null)
                    {
                        return null;
                    }
                    // A non-null name is inserted in front of that child, directly after the Event
                    // keyword.
                    resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                    anchorBefore = anchorAfter;
                }
                result = (IVBIdentifierNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Steps past attributes, modifiers, the Event keyword, the name and an optional type
        /// parameter list, then branches on the next child. If that is nothing or a parameter list,
        /// the usual append, replace or delete applies. If it is an As keyword, the As path runs
        /// instead. For any other child, param is inserted in front of it, or null is returned when
        /// param is null.
        /// </summary>
        public virtual IParameterListNode SetParameterList(IParameterListNode param)
        {
            IParameterListNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IParameterListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IParameterListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IParameterListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IParameterListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IParameterListNode)resultTree;
                }
                // The Event keyword is required; if it is missing, the method returns null
                // untouched.
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IParameterListNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IParameterListNode)resultTree;
                }
                // The name is required after the keyword.
                if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IParameterListNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // The optional type parameter list is stepped over, so a new parameter list lands
                // after it.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IParameterListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IParameterListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // A declaration that ends right after the name or the type parameters takes the
                // first branch, which appends param.
                if (anchorAfter == null || ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                {
                    // Re-reads the child found above. With no child, param is appended; otherwise
                    // only the replace-or-delete branch can run on this path.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                    {
                        if (param != null)
                        {
                            // Replacing keeps the list in the same position among its siblings,
                            // and param is returned.
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                        }
                        else
                        {
                            // Read the following child before the delete, while the list is still
                            // linked.
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                        anchorBefore = anchorAfter;
                    }
                }
                else
                {
                    // An As keyword follows the name, so this path works on the As keyword and the
                    // reference name after it.
                    if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            // When the re-read finds no child, an error element from
                            // TreeElementFactory is appended after the anchor.
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                        }
                        else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                        {
                            // With a non-null param, the As keyword stays and the anchor moves
                            // onto it. With a null param, the As keyword is deleted after its next
                            // child is read.
                            if (param != null)
                            {
                                anchorBefore = anchorAfter;
                            }
                            else
                            {
                                anchorBefore = GetNextFilteredChild(anchorAfter);
                                ModificationUtil.DeleteChild(anchorAfter);
                            }
                        }
                        else
                        {
                            // Any other child here returns null before anything is changed.
                            return (IParameterListNode)resultTree;
                        }
                        // The reference name after As comes next. It is kept with a non-null param
                        // and deleted with a null one, and an error element is appended if nothing
                        // follows.
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                        }
                        else if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                        {
                            if (param != null)
                            {
                                anchorBefore = anchorAfter;
                            }
                            else
                            {
                                anchorBefore = GetNextFilteredChild(anchorAfter);
                                ModificationUtil.DeleteChild(anchorAfter);
                            }
                        }
                        else
                        {
                            return (IParameterListNode)resultTree;
                        }
                    }
                    else
                    {
                        // The next child is neither a parameter list nor As, for example an
                        // implements clause or a line terminator.
                        anchorAfter = GetNextFilteredChild(anchorBefore);
                        if (anchorAfter == null)
                        {
                            if (param == null)
                            {
                                return null;
                            }
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                        }
                        else if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                        {
                            // A parameter list is replaced by param, or deleted when param is
                            // null.
                            if (param != null)
                            {
                                resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                            }
                            else
                            {
                                anchorBefore = GetNextFilteredChild(anchorAfter);
                                ModificationUtil.DeleteChild(anchorAfter);
                            }
                        }
                        else
                        {
                            // With no parameter list present, a null param has nothing to remove
                            // and returns null.
                            if (param == null)
                            {
                                return null;
                            }
                            // param is inserted before that child, so it lands right after the
                            // name or the type parameter list.
                            resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                            anchorBefore = anchorAfter;
                        }
                    }
                }
                // resultTree holds whatever this path set: param, an appended error element, or
                // null.
                result = (IParameterListNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Steps over attributes, modifiers, the Event keyword, the name and any type parameter
        /// list, then takes one of three paths by the next child: a parameter list, an As keyword,
        /// or anything else including nothing. Only the As path and the last path reach the
        /// REFERENCE_NAME slot. param is cast to ITreeNode before being passed to ModificationUtil.
        /// Example: for "Event E", nothing follows the name, so an error element is appended and
        /// then param after it.
        /// </summary>
        public virtual IReferenceName SetType(IReferenceName param)
        {
            IReferenceName result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceName)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceName)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceName)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceName)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IReferenceName)resultTree;
                }
                // The Event keyword is required, or the method returns null untouched.
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IReferenceName)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IReferenceName)resultTree;
                }
                // The name is required after the keyword.
                if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IReferenceName)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // An optional type parameter list is stepped over, so the type lands after it.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceName)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceName)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // A declaration that ends after the name or type parameters falls through to the
                // last branch, which for a type adds an error element in place of As, then the type.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                {
                    // Parameter list next: a non-null param only moves the anchor onto it, and a
                    // null param deletes it. The method then returns resultTree without reaching
                    // the type slot.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        return (IReferenceName)resultTree;
                    }
                }
                else if (anchorAfter != null && ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                {
                    // As keyword next: it stays when param is non-null and is deleted when param
                    // is null.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        return (IReferenceName)resultTree;
                    }
                    // The anchor is now the As keyword, or the child before a deleted As. The type
                    // slot comes next.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    // Type slot: when nothing follows the anchor, a non-null param is appended and
                    // returned.
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, (ITreeNode)param);
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                    {
                        // An existing reference name is replaced, or deleted when param is null,
                        // with the following child read first.
                        if (param != null)
                        {
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, (ITreeNode)param);
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        // Some other child follows; param is inserted in front of it, or null is
                        // returned when param is null.
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, (ITreeNode)param);
                        anchorBefore = anchorAfter;
                    }
                }
                else
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    // Nothing follows: a null param returns null. Otherwise an error element is
                    // appended first, and the type check below then finds nothing after it and
                    // appends param.
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        // Any other child, for example an implements clause, makes the method
                        // return null without an edit.
                        return (IReferenceName)resultTree;
                    }
                    // The type slot, checked from the error element, or from the As keyword when
                    // that path kept it.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, (ITreeNode)param);
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                    {
                        if (param != null)
                        {
                            // Replacing returns param as the new type child.
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, (ITreeNode)param);
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // param goes before the following child.
                        resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, (ITreeNode)param);
                        anchorBefore = anchorAfter;
                    }
                }
                // resultTree is param after an append, insert or replace, and null after a delete
                // or an early exit.
                result = (IReferenceName)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Takes the same walk and three paths as SetType, for the node-level IReferenceNameNode,
        /// and passes param to ModificationUtil without a cast. Both setters edit the role-30
        /// REFERENCE_NAME child that Type and TypeNode read.
        /// </summary>
        public virtual IReferenceNameNode SetTypeNode(IReferenceNameNode param)
        {
            IReferenceNameNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IReferenceNameNode)resultTree;
                }
                // The Event keyword is required here too; if it is missing, the method returns
                // null.
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IReferenceNameNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (IReferenceNameNode)resultTree;
                }
                // The name is required after the keyword.
                if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (IReferenceNameNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // A null anchorAfter falls through to the last branch, the same as in SetType.
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                {
                    // Parameter list next: it is kept with a non-null param and deleted with a
                    // null one, and the method then returns resultTree.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.PARAMETER_LIST))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                }
                else if (anchorAfter != null && ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                {
                    // As next: kept or deleted by the same rule. After a delete the anchor stays
                    // on the child before the As.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        return (IReferenceNameNode)resultTree;
                    }
                    // Type slot after the As keyword: append, replace, delete or insert before the
                    // next child.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                    {
                        if (param != null)
                        {
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                        anchorBefore = anchorAfter;
                    }
                }
                else
                {
                    // Nothing or an unlisted child is next. With nothing, a null param returns
                    // null, and a non-null one gets an appended error element before being
                    // appended itself.
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(anchorAfter.type, TokenType.AS_KEYWORD))
                    {
                        if (param != null)
                        {
                            anchorBefore = anchorAfter;
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        // An unlisted child, such as an implements clause, returns null and leaves
                        // the tree unchanged.
                        return (IReferenceNameNode)resultTree;
                    }
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                    }
                    else if (ReferenceEquals(anchorAfter.type, ElementType.REFERENCE_NAME))
                    {
                        if (param != null)
                        {
                            resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                        }
                        else
                        {
                            anchorBefore = GetNextFilteredChild(anchorAfter);
                            ModificationUtil.DeleteChild(anchorAfter);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                        anchorBefore = anchorAfter;
                    }
                }
                // resultTree is param or null, as in SetType.
                result = (IReferenceNameNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// The type parameter list sits right after the name, so the walk steps over the optional
        /// attribute and modifier lists and then needs the Event keyword and the name. If either is
        /// missing, it returns null. Example: for "Event E(x As Integer)" the child after the name
        /// is a parameter list, so a new list is inserted before it; a null param there returns
        /// null.
        /// </summary>
        public virtual ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param)
        {
            ITypeParameterListNode result;
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement anchorAfter = GetNextFilteredChild(anchorBefore);
                TreeElement resultTree = null;
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (ITypeParameterListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.ATTRIBUTE_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (ITypeParameterListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter != null && ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                {
                    anchorAfter = GetNextFilteredChild(anchorBefore);
                    if (anchorAfter == null)
                    {
                        return (ITypeParameterListNode)resultTree;
                    }
                    if (ReferenceEquals(anchorAfter.type, ElementType.MODIFIER_LIST))
                    {
                        anchorBefore = anchorAfter;
                    }
                    else
                    {
                        return (ITypeParameterListNode)resultTree;
                    }
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (ITypeParameterListNode)resultTree;
                }
                // The Event keyword is required before the name.
                if (ReferenceEquals(anchorAfter.type, TokenType.EVENT_KEYWORD))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (ITypeParameterListNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                if (anchorAfter == null)
                {
                    return (ITypeParameterListNode)resultTree;
                }
                // The name is required; the type parameter slot comes directly after it.
                if (ReferenceEquals(anchorAfter.type, ElementType.V_B_IDENTIFIER))
                {
                    anchorBefore = anchorAfter;
                }
                else
                {
                    return (ITypeParameterListNode)resultTree;
                }
                anchorAfter = GetNextFilteredChild(anchorBefore);
                // Nothing follows the name, so a non-null param is appended as the last child.
                if (anchorAfter == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    resultTree = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
                }
                else if (ReferenceEquals(anchorAfter.type, ElementType.TYPE_PARAMETER_LIST))
                {
                    if (param != null)
                    {
                        // An existing type parameter list is replaced in place, and param is
                        // returned.
                        resultTree = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(anchorAfter, param);
                    }
                    else
                    {
                        // Read the next child before deleting, while the list is still in the
                        // tree.
                        anchorBefore = GetNextFilteredChild(anchorAfter);
                        ModificationUtil.DeleteChild(anchorAfter);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // Some other child follows the name, such as a parameter list, so param goes
                    // before it.
                    resultTree = (TreeElement)ModificationUtil.AddChildBefore(anchorAfter, param);
                    anchorBefore = anchorAfter;
                }
                result = (ITypeParameterListNode)resultTree;
            }
            return result;
        }
        /// <summary>
        /// Returns the interface name as a fixed string, not the event's name or its source text.
        /// </summary>
        public override string ToString()
        {
            return "IEventDeclaration";
        }
    }
}
