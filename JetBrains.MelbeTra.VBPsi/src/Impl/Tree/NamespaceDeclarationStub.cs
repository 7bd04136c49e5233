/*
 * Tree node for a VB namespace declaration: each child's node type is mapped to a role number, and
 * the typed accessors find children by those roles. GetChildRole gives every nested type or
 * namespace declaration the same member role, so the two member arrays return the same children
 * seen through different interfaces. The two setters keep the child order of keyword, optional
 * qualification, then identifier. They walk the filtered children from the start under a write
 * lock, then replace, insert or delete the target child. NamespaceDeclaration derives from this
 * class and supplies the name text and rename logic.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal abstract class NamespaceDeclarationStub :
        VBCachedDeclarationBase,
        INamespaceDeclarationNode, INamespaceDeclaration
    {
      public virtual INamespaceMemberDeclaration AddNamespacesAndTypeAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) {
        throw new System.NotImplementedException("AddNamespacesAndTypeAfter");
      }

      public virtual INamespaceMemberDeclaration AddNamespacesAndTypeBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) {
        throw new System.NotImplementedException("AddNamespacesAndTypeBefore");
      }

      public virtual void RemoveNamespacesAndType(INamespaceMemberDeclaration param) {
        throw new System.NotImplementedException("RemoveNamespacesAndType");
      }


      public virtual INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) {
        throw new System.NotImplementedException("AddNamespacesAndTypesNodeAfter");
      }

      public virtual INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) {
        throw new System.NotImplementedException("AddNamespacesAndTypesNodeBefore");
      }

      public virtual void RemoveNamespacesAndTypesNode(INamespaceMemberDeclarationNode param) {
        throw new System.NotImplementedException("RemoveNamespacesAndTypesNode");
      }


        #region RoleNames

        /// <summary>
        /// Role numbers produced by GetChildRole and passed to FindChildByRole/FindChildrenByRole;
        /// accessors pick children only by this number, so each role must stay distinct within this
        /// node.
        /// </summary>
        public const short NAMESPACE_KEYWORD = 101;
        public const short QUALIFIER = 102;
        public const short VB_NAME = 37;
        public const short LINE_TERMINATOR = 104;
        public const short NAMESPACE_MEMBER = 105;
        public const short VB_END_DECLARATION = 40;

        #endregion RoleNames

        #region Constructor

        public NamespaceDeclarationStub()
          : base(ElementType.NAMESPACE_DECLARATION)
        {
        }

        #endregion Constructor

        #region INamespaceDeclaration Members

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitNamespaceDeclaration(this);
        }

        #endregion

        #region ITreeNode Members

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitNamespaceDeclarationNode(this);
        }

        /// <summary>
        /// Plain chain of type comparisons: seven declaration kinds (structure, namespace, enum,
        /// interface, class, module, delegate) all map to NAMESPACE_MEMBER, so a nested namespace
        /// shows up in NamespacesAndTypes alongside types.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            NodeType childType = child.type;
            if (childType == ElementType.V_B_IDENTIFIER)
            {

                return NamespaceDeclarationStub.VB_NAME;

            }
            if (childType == ElementType.STRUCTURE_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == TokenType.NAMESPACE_KEYWORD)
            {

                return NamespaceDeclarationStub.NAMESPACE_KEYWORD;

            }
            if (childType == ElementType.NAMESPACE_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == TokenType.END_NAMESPACE)
            {

                return NamespaceDeclarationStub.VB_END_DECLARATION;

            }
            if (childType == ElementType.ENUM_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == ElementType.INTERFACE_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == ElementType.OWNER_QUALIFICATION)
            {

                return NamespaceDeclarationStub.QUALIFIER;

            }
            if (childType == ElementType.CLASS_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == ElementType.MODULE_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == ElementType.DELEGATE_DECLARATION)
            {

                return NamespaceDeclarationStub.NAMESPACE_MEMBER;

            }
            if (childType == TokenType.LINE_TERMINATOR)
            {

                return NamespaceDeclarationStub.LINE_TERMINATOR;
            }
            // Any child type not listed gets role 0, which no accessor here asks for, so such
            // children stay invisible to the typed properties.
            return (short)0;

        }

        #endregion ITreeNode Members

        #region IVBDeclaration Members

        public ITokenNode EndNamespace
        {
            get
            {
                // Only END_NAMESPACE tokens receive the VB_END_DECLARATION role, so the cast
                // matches the child GetChildRole tagged.
                return (ITokenNode)FindChildByRole(NamespaceDeclarationStub.VB_END_DECLARATION);
            }
        }

        public IVBIdentifierNode Name
        {
            get
            {
                // Only V_B_IDENTIFIER children get the VB_NAME role; NamespaceDeclaration reads
                // this for its name, rename and name range.
                return (IVBIdentifierNode)FindChildByRole(NamespaceDeclarationStub.VB_NAME);
            }
        }

        public ITokenNode NamespaceKeyword
        {
            get
            {
                return (ITokenNode)FindChildByRole(NamespaceDeclarationStub.NAMESPACE_KEYWORD);
            }
        }

        public IOwnerQualificationNode NamespaceQualification
        {
            get
            {
                // Only OWNER_QUALIFICATION children get the QUALIFIER role; this is the optional
                // dotted prefix before the name.
                return (IOwnerQualificationNode)FindChildByRole(NamespaceDeclarationStub.QUALIFIER);
            }
        }

        public INamespaceMemberDeclaration[] NamespacesAndTypes
        {
            get
            {
                // Both member arrays query the same role; each supplies an empty array of its own
                // element type, matching the array type it casts to.
                return (INamespaceMemberDeclaration[])FindChildrenByRole(
                    NamespaceDeclarationStub.NAMESPACE_MEMBER, EmptyArrays.EMPTY_INamespaceMemberDeclaration);
            }
        }

        public INamespaceMemberDeclarationNode[] NamespacesAndTypesNode
        {
            get
            {
                return (INamespaceMemberDeclarationNode[])FindChildrenByRole(
                    NamespaceDeclarationStub.NAMESPACE_MEMBER, EmptyArrays.EMPTY_INamespaceMemberDeclarationNode);
            }
        }

        public ITokenNode[] lineTerminator
        {
            get
            {
                return (ITokenNode[])FindChildrenByRole(NamespaceDeclarationStub.LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
            }
        }

        /// <summary>
        /// Sets, replaces or removes the identifier child and returns the node now in the tree, or
        /// null when param is null. If the first filtered child is not the Namespace keyword,
        /// nothing changes and null is returned. After the keyword and an optional qualification,
        /// the next child decides the case. If nothing follows, param is appended. If an identifier
        /// follows, it is replaced or deleted. If any other child follows, param is inserted before
        /// it. For example, SetName(x) on "Namespace A.B" replaces B with x.
        /// </summary>
        public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
        {
            // Every read of child positions and every edit below happens inside this lock scope.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement last = GetNextFilteredChild(anchorBefore);

                TreeElement result = null;


                {
                    // GetNextFilteredChild(null) yields the first filtered child; anchorBefore
                    // always holds the last child confirmed to come before the slot being edited.
                    last = GetNextFilteredChild(anchorBefore);

                    if (last == null) return (IVBIdentifierNode)result;

                    // The keyword must come first; otherwise the node is not in the expected shape
                    // and result is still null.
                    if (last.type == TokenType.NAMESPACE_KEYWORD)
                    { anchorBefore = last; }
                    else return ((IVBIdentifierNode)result);
                }

                {
                    last = GetNextFilteredChild(anchorBefore);

                    // The qualification is optional; when it is absent, anchorBefore stays on the
                    // keyword and the next step looks at the same child again.
                    if (last != null && last.type == ElementType.OWNER_QUALIFICATION)
                    {
                        {
                            last = GetNextFilteredChild(anchorBefore);

                            if (last == null) return (IVBIdentifierNode)result;

                            if (last.type == ElementType.OWNER_QUALIFICATION)
                            { anchorBefore = last; }
                            else return ((IVBIdentifierNode)result);
                        }
                    }
                }


                {
                    last = GetNextFilteredChild(anchorBefore);

                    if (last == null)
                        if (param == null) return null;
                        else
                        {
                            // No child follows the anchor, so param is appended after it; the
                            // returned node becomes both the result and the new anchor.
                            result = anchorBefore = ModificationUtil.AddChildAfter(this, anchorBefore, param);

                        }
                    else if (last.type == ElementType.V_B_IDENTIFIER)
                    {
                        if (param != null)
                        { result = anchorBefore = ModificationUtil.ReplaceChild(last, param); }
                        else
                        {
                            // The following child is taken before the identifier is deleted,
                            // because last is no longer usable afterwards; result stays null.
                            anchorBefore = GetNextFilteredChild(last);
                            ModificationUtil.DeleteChild(last);
                        }
                    }
                    else
                        if (param == null) return null;
                        else
                        {
                            // A different child, such as a line terminator or member, sits where
                            // the identifier belongs, so param goes in front of it and that child
                            // becomes the anchor.
                            result = ModificationUtil.AddChildBefore(last, param);
                            anchorBefore = last;
                        };

                }

                return (IVBIdentifierNode)result;
            }
        }

        /// <summary>
        /// Same walk as SetName with one step fewer: the child right after the Namespace keyword is
        /// the qualification slot. For example, on "Namespace Foo" the next child is the identifier
        /// Foo, so a new qualification is inserted before it, giving keyword, qualification, Foo.
        /// Passing null deletes an existing qualification and returns null. Passing null leaves the
        /// tree unchanged when no qualification exists.
        /// </summary>
        public virtual IOwnerQualificationNode SetNamespaceQualification(IOwnerQualificationNode param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchorBefore = null;
                TreeElement last = GetNextFilteredChild(anchorBefore);

                TreeElement result = null;

                {
                    last = GetNextFilteredChild(anchorBefore);

                    if (last == null) return (IOwnerQualificationNode)result;

                    if (last.type == TokenType.NAMESPACE_KEYWORD)
                    { anchorBefore = last; }
                    else return ((IOwnerQualificationNode)result);
                }

                {
                    // Null here means the keyword is the last filtered child, so a non-null param
                    // is appended after the keyword.
                    last = GetNextFilteredChild(anchorBefore);

                    if (last == null)
                        if (param == null) return null;
                        else
                        {
                            result = anchorBefore = ModificationUtil.AddChildAfter(this, anchorBefore, param);

                        }
                    else if (last.type == ElementType.OWNER_QUALIFICATION)
                    {
                        if (param != null)
                        { result = anchorBefore = ModificationUtil.ReplaceChild(last, param); }
                        else
                        {
                            // The successor is captured before the qualification is deleted; the
                            // identifier that followed it is left in place.
                            anchorBefore = GetNextFilteredChild(last);
                            ModificationUtil.DeleteChild(last);
                        }
                    }
                    else
                        if (param == null) return null;
                        else
                        {
                            // The child after the keyword is not a qualification, typically the
                            // identifier, so param is inserted in front of it to keep the
                            // qualifier-before-name order.
                            result = ModificationUtil.AddChildBefore(last, param);
                            anchorBefore = last;
                        };

                }

                return (IOwnerQualificationNode)result;
            }
        }

        #endregion IVBDeclaration Members

        #region Debug
        /// <summary>
        /// Returns a fixed label rather than the declared name, so it never reads child nodes.
        /// </summary>
        public override string ToString()
        {
            return "INamespaceDeclaration";
        }
        #endregion
    }
}
