/*
 * Syntax-tree node classes for three kinds of construct: a qualifier followed by a dot, an array
 * creation expression (a New keyword, a type usage, an optional array modifiers list and an
 * optional element initializer), and a parenthesised, comma-separated list of array bounds. Each
 * class tags its children with a numeric role in GetChildRole, and its typed properties fetch
 * children by those roles. The Set methods edit the tree under a write lock. They walk the
 * filtered children in their expected order, and if the nodes that should come before the target
 * slot are not in place, they return null and change nothing.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Shell;

    /// <summary>
    /// Node whose children are a reference-name qualifier and a dot token. Only those two kinds of
    /// child get a non-zero role, so Dot and Qualifier come back null when the matching child is
    /// absent.
    /// </summary>
    internal class OwnerQualificationStub : VBCompositeElement, IOwnerQualificationNode, IVBTreeNode, ITreeNode, IElement
    {
        /// <summary>
        /// Role numbers returned by GetChildRole and passed to FindChildByRole; the literals in
        /// those methods must keep matching these constants.
        /// </summary>
        public const short VB_QUALIFIER = 0x15;
        public const short VB_DOT = 1;

        internal OwnerQualificationStub() : base(ElementType.OWNER_QUALIFICATION)
        {
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitOwnerQualificationNode(this);
        }

        /// <summary>
        /// Any child that is neither a reference name nor a dot gets role 0, which no property of
        /// this class looks up.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == ElementType.REFERENCE_NAME)
            {
                return 0x15;
            }
            if (child.type == TokenType.DOT)
            {
                return 1;
            }
            return 0;
        }

        public ITokenNode Dot
        {
            get
            {
                return (ITokenNode) this.FindChildByRole(1);
            }
        }

        public IReferenceNameNode Qualifier
        {
            get
            {
                return (IReferenceNameNode) this.FindChildByRole(0x15);
            }
        }

        /// <summary>
        /// Sets, replaces or removes the qualifier, which is expected as the first filtered child.
        /// A non-null result is the node returned by ModificationUtil, not necessarily the param
        /// instance. Passing null removes an existing qualifier and returns null.
        /// </summary>
        public virtual IReferenceNameNode SetQualifier(IReferenceNameNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement lastChild = null;
                // The walk starts with a null anchor, so first is the first filtered child of this
                // node.
                TreeElement first = this.GetNextFilteredChild(lastChild);
                TreeElement newElement = null;
                first = this.GetNextFilteredChild(lastChild);
                // With no children at all, a non-null param is appended with the null anchor; a
                // null param leaves the node empty.
                if (first == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, param);
                }
                else if (first.type == ElementType.REFERENCE_NAME)
                {
                    // An existing qualifier is replaced in place; if param is null, it is deleted
                    // instead and newElement stays null.
                    if (param != null)
                    {
                        newElement = lastChild = (TreeElement) ModificationUtil.ReplaceChild(first, param);
                    }
                    else
                    {
                        lastChild = this.GetNextFilteredChild(first);
                        ModificationUtil.DeleteChild(first);
                    }
                }
                else
                {
                    // The first child is something else, such as the dot, so a non-null param is
                    // inserted in front of it. For children [.], setting a qualifier gives
                    // [qualifier, .].
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
                    lastChild = first;
                }
                // Null on every path that removed a child or made no change.
                return (IReferenceNameNode) newElement;
            }
        }

        public override string ToString()
        {
            return "IOwnerQualification";
        }
    }

    /// <summary>
    /// Array creation node with children in the order: New keyword, declared type usage, optional
    /// array modifiers list, optional array element initializer. The Set methods depend on this
    /// order to find each slot.
    /// </summary>
    internal class ArrayCreationExpressionStub : VBExpressionBase, IArrayCreationExpressionNode, INewExpressionNode, IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IArrayCreationExpression, INewExpression, IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, IElement
    {
        /// <summary>
        /// Role numbers used by GetChildRole and the typed getters below; the literals there repeat
        /// these values.
        /// </summary>
        public const short VB_KEYWORD = 20;
        public const short VB_TYPE_USAGE = 30;
        public const short VB_ARRAY_MODIFIERS_LIST = 0x24;
        public const short VB_INITIALIZER = 0x22;
        /// <summary>
        /// Set of the two declared-type-usage node types (predefined and user), filled by the
        /// static constructor and used to give both kinds the type role.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_0;

        internal ArrayCreationExpressionStub() : base(ElementType.ARRAY_CREATION_EXPRESSION)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitArrayCreationExpression(this);
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitArrayCreationExpressionNode(this);
        }

        /// <summary>
        /// Both kinds of type usage share role 30, so the Type property returns whichever of them
        /// is present.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.NEW_KEYWORD)
            {
                return 20;
            }
            if (CHILD_ROLE_0[child.type])
            {
                return 30;
            }
            if (child.type == ElementType.ARRAY_ELEMENT_INITIALIZER)
            {
                return 0x22;
            }
            if (child.type == ElementType.ARRAY_MODIFIERS_LIST)
            {
                return 0x24;
            }
            return 0;
        }

        public IArrayElementInitializerNode ArrayInitializer
        {
            get
            {
                return (IArrayElementInitializerNode) this.FindChildByRole(0x22);
            }
        }

        public IArrayModifiersListNode ArrayModifiersList
        {
            get
            {
                return (IArrayModifiersListNode) this.FindChildByRole(0x24);
            }
        }

        public ITokenNode NewLeyword
        {
            get
            {
                return (ITokenNode) this.FindChildByRole(20);
            }
        }

        public IDeclaredTypeUsageNode Type
        {
            get
            {
                return (IDeclaredTypeUsageNode) this.FindChildByRole(30);
            }
        }

        /// <summary>
        /// Same test as the CHILD_ROLE_0 set, done as direct comparisons; the Set methods use it to
        /// recognise the type slot.
        /// </summary>
        private static bool IsTypeUsage(TreeElement element)
        {
            return element.type == ElementType.PREDEFINED_DECLARED_TYPE_USAGE || element.type == ElementType.USER_DECLARED_TYPE_USAGE;
        }

        /// <summary>
        /// Sets, replaces or removes the initializer after checking that New and a type usage come
        /// first. It returns null, leaving the tree unchanged, when either of those is missing.
        /// </summary>
        public virtual IArrayElementInitializerNode SetArrayInitializer(IArrayElementInitializerNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement lastChild = null;
                TreeElement first = this.GetNextFilteredChild(lastChild);
                TreeElement newElement = null;
                first = this.GetNextFilteredChild(lastChild);
                // The first filtered child must be the New keyword; otherwise the node does not
                // have the expected shape and nothing is edited.
                if (first == null || first.type != TokenType.NEW_KEYWORD)
                {
                    return null;
                }
                lastChild = first;
                first = this.GetNextFilteredChild(lastChild);
                // The child after New must be a predefined or user declared type usage.
                if (first == null || !IsTypeUsage(first))
                {
                    return null;
                }
                lastChild = first;
                first = this.GetNextFilteredChild(lastChild);
                // The modifiers list is optional: when it is present, the anchor moves past it so
                // the initializer slot comes after it; when it is absent, the anchor stays on the
                // type usage.
                if (first != null && first.type == ElementType.ARRAY_MODIFIERS_LIST)
                {
                    first = this.GetNextFilteredChild(lastChild);
                    if (first == null || first.type != ElementType.ARRAY_MODIFIERS_LIST)
                    {
                        return null;
                    }
                    lastChild = first;
                }
                // At this point first is the candidate initializer slot. For [New, Integer,
                // modifiers], the slot is empty, so a non-null param is added after the modifiers
                // list.
                first = this.GetNextFilteredChild(lastChild);
                if (first == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // The new initializer is placed after the last matched child (the type usage
                    // or the modifiers list), which keeps it at the end of the expected order.
                    newElement = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, param);
                }
                else if (first.type == ElementType.ARRAY_ELEMENT_INITIALIZER)
                {
                    if (param != null)
                    {
                        newElement = lastChild = (TreeElement) ModificationUtil.ReplaceChild(first, param);
                    }
                    else
                    {
                        // Removing the initializer with a null param returns null, the same value
                        // returned when nothing changed.
                        lastChild = this.GetNextFilteredChild(first);
                        ModificationUtil.DeleteChild(first);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // Some other child sits where the initializer is expected, so the new node is
                    // inserted ahead of it rather than replacing it.
                    newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
                    lastChild = first;
                }
                return (IArrayElementInitializerNode) newElement;
            }
        }

        /// <summary>
        /// Same walk as SetArrayInitializer, but the target slot comes right after the type usage.
        /// An existing modifiers list is replaced or deleted. Any other child in that slot, such as
        /// an initializer, gets the new list inserted before it, so the list still comes before the
        /// initializer.
        /// </summary>
        public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement lastChild = null;
                TreeElement first = this.GetNextFilteredChild(lastChild);
                TreeElement newElement = null;
                first = this.GetNextFilteredChild(lastChild);
                if (first == null || first.type != TokenType.NEW_KEYWORD)
                {
                    return null;
                }
                lastChild = first;
                first = this.GetNextFilteredChild(lastChild);
                if (first == null || !IsTypeUsage(first))
                {
                    return null;
                }
                lastChild = first;
                first = this.GetNextFilteredChild(lastChild);
                // With children [New, Integer] and a non-null param, the list is appended after
                // Integer.
                if (first == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, param);
                }
                else if (first.type == ElementType.ARRAY_MODIFIERS_LIST)
                {
                    if (param != null)
                    {
                        newElement = lastChild = (TreeElement) ModificationUtil.ReplaceChild(first, param);
                    }
                    else
                    {
                        lastChild = this.GetNextFilteredChild(first);
                        ModificationUtil.DeleteChild(first);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
                    lastChild = first;
                }
                return (IArrayModifiersListNode) newElement;
            }
        }

        /// <summary>
        /// Only the New keyword has to be present. The child after it is treated as the type slot
        /// if IsTypeUsage accepts it.
        /// </summary>
        public virtual IDeclaredTypeUsageNode SetType(IDeclaredTypeUsageNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement lastChild = null;
                TreeElement first = this.GetNextFilteredChild(lastChild);
                TreeElement newElement = null;
                first = this.GetNextFilteredChild(lastChild);
                if (first == null || first.type != TokenType.NEW_KEYWORD)
                {
                    return null;
                }
                lastChild = first;
                first = this.GetNextFilteredChild(lastChild);
                // With children [New] alone, a non-null type usage is appended after the keyword.
                if (first == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, param);
                }
                else if (IsTypeUsage(first))
                {
                    // Either kind of type usage is swapped for param, whatever kind param is; a
                    // null param deletes it.
                    if (param != null)
                    {
                        newElement = lastChild = (TreeElement) ModificationUtil.ReplaceChild(first, param);
                    }
                    else
                    {
                        lastChild = this.GetNextFilteredChild(first);
                        ModificationUtil.DeleteChild(first);
                    }
                }
                else
                {
                    // If New is followed directly by, say, the modifiers list, the type is
                    // inserted before it, which restores the New, type, modifiers order.
                    if (param == null)
                    {
                        return null;
                    }
                    newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
                    lastChild = first;
                }
                return (IDeclaredTypeUsageNode) newElement;
            }
        }

        public override string ToString()
        {
            return "IArrayCreationExpression";
        }

        /// <summary>
        /// Builds CHILD_ROLE_0 once, before GetChildRole can run on any instance.
        /// </summary>
        static ArrayCreationExpressionStub()
        {
            NodeType[] types = new NodeType[] { ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE };
            CHILD_ROLE_0 = new NodeTypeSet(types);
        }
    }

    /// <summary>
    /// Node for a parenthesised list of array bounds separated by commas, such as (10, 20). The
    /// role tagging and getters are separate from the three bound-editing methods at the top of the
    /// class.
    /// </summary>
    internal class ArraySizeModifierStub : VBCompositeElement, IArraySizeModifierNode, IArrayModifierNode, IVBTreeNode, ITreeNode, IElement
    {
      public virtual IArrayBoundNode AddArrayBoundAfter(IArrayBoundNode param, IArrayBoundNode anchor) {
        throw new System.NotImplementedException("AddArrayBoundAfter");
      }

      public virtual IArrayBoundNode AddArrayBoundBefore(IArrayBoundNode param, IArrayBoundNode anchor) {
        throw new System.NotImplementedException("AddArrayBoundBefore");
      }

      public virtual void RemoveArrayBound(IArrayBoundNode param) {
        throw new System.NotImplementedException("RemoveArrayBound");
      }


        /// <summary>
        /// Role numbers matched by GetChildRole; ARRAY_BOUND and VB_COMMA are roles that can occur
        /// many times.
        /// </summary>
        public const short VB_LPARENTH = 7;
        public const short ARRAY_BOUND = 0x66;
        public const short VB_COMMA = 5;
        public const short VB_RPARENTH = 8;

        internal ArraySizeModifierStub() : base(ElementType.ARRAY_SIZE_MODIFIER)
        {
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitArraySizeModifierNode(this);
        }

        /// <summary>
        /// The four checks cover distinct node types, so their order does not change the result;
        /// any other child gets role 0.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.RPARENTH)
            {
                return 8;
            }
            if (child.type == ElementType.ARRAY_BOUND)
            {
                return 0x66;
            }
            if (child.type == TokenType.COMMA)
            {
                return 5;
            }
            if (child.type == TokenType.LPARENTH)
            {
                return 7;
            }
            return 0;
        }

        /// <summary>
        /// Every child with the bound role, in tree order; EmptyArrays.EMPTY_IArrayBoundNode is the
        /// value passed for the case where there are no bounds. For (10, 20) this gives two bounds.
        /// </summary>
        public IArrayBoundNode[] ArrayBounds
        {
            get
            {
                return (IArrayBoundNode[]) this.FindChildrenByRole(0x66, EmptyArrays.EMPTY_IArrayBoundNode);
            }
        }

        /// <summary>
        /// Separator tokens between bounds; for (10, 20) this holds one comma, one fewer than the
        /// bounds.
        /// </summary>
        public ITokenNode[] Comma
        {
            get
            {
                return (ITokenNode[]) this.FindChildrenByRole(5, EmptyArrays.EMPTY_ITokenNode);
            }
        }

        public ITokenNode LPar
        {
            get
            {
                return (ITokenNode) this.FindChildByRole(7);
            }
        }

        public ITokenNode RPar
        {
            get
            {
                return (ITokenNode) this.FindChildByRole(8);
            }
        }

        public override string ToString()
        {
            return "IArraySizeModifier";
        }
    }
}
