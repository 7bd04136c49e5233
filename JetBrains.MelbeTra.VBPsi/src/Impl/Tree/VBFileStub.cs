/*
 * Gives the root node of a Visual Basic file its child roles and its role-based accessors.
 * GetChildRole tags each child by its element or token type, and every accessor then looks up
 * children by those role numbers. A new child type therefore needs a role here before any accessor
 * can see it. SetImportsSection edits the tree under a write lock. It walks past leading empty
 * lines and the Option statements section to find where the imports section sits.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using System.Collections;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal abstract class VBFileStub : VBFileElement
    {
        #region Constants

        // Stub roles
        public const short LINE_TERMINATOR             = 101;
        /// <summary>
        /// FindChildrenByRole returns children that share a role together, so these constants must
        /// differ from each other. Any child outside them gets VBChildRole.NONE (0).
        /// </summary>
        public const short IMPORTS                     = 103;
        public const short GLOBAL_ATTRIBUTE            = 105;
        public const short NAMESPACE_MEMBER            = 107;

        #endregion

        public VBFileStub() : base(ElementType.V_B_FILE)
        {
        }

        /// <summary>
        /// Namespaces and every declaration kind listed here (structure, enum, interface, class,
        /// module, delegate) share NAMESPACE_MEMBER, so one lookup returns all of them. Any other
        /// child, including the Option statements section, gets NONE, and no accessor returns it.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == ElementType.STRUCTURE_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.ATTRIBUTE_LIST)
                return GLOBAL_ATTRIBUTE;
            if (child.type == ElementType.NAMESPACE_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.IMPORT_DIRECTIVES_SECTION)
                return IMPORTS;
            if (child.type == ElementType.ENUM_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.INTERFACE_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.CLASS_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.MODULE_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == ElementType.DELEGATE_DECLARATION)
                return NAMESPACE_MEMBER;
            if (child.type == TokenType.LINE_TERMINATOR)
                return LINE_TERMINATOR;
            return VBChildRole.NONE;
        }

        public IAttributeListNode[] GlobalAttributes
        {
            get
            {
                return (IAttributeListNode[]) base.FindChildrenByRole(GLOBAL_ATTRIBUTE, EmptyArrays.EMPTY_IAttributeListNode);
            }
        }

        public IImportDirectivesSectionNode ImportsSection
        {
            get
            {
                // Returns null when the file has no imports section. The cast holds because
                // GetChildRole gives IMPORTS only to IMPORT_DIRECTIVES_SECTION children.
                return (IImportDirectivesSectionNode) this.FindChildByRole(IMPORTS);
            }
        }

        public INamespaceMemberDeclaration[] NamespacesAndTypes
        {
            get
            {
                // This property and NamespacesAndTypesNode read the same NAMESPACE_MEMBER children
                // and differ only in the interface the array is typed as.
                return (INamespaceMemberDeclaration[]) base.FindChildrenByRole(NAMESPACE_MEMBER, EmptyArrays.EMPTY_INamespaceMemberDeclaration);
            }
        }

        public INamespaceMemberDeclarationNode[] NamespacesAndTypesNode
        {
            get
            {
                return (INamespaceMemberDeclarationNode[]) base.FindChildrenByRole(NAMESPACE_MEMBER, EmptyArrays.EMPTY_INamespaceMemberDeclarationNode);
            }
        }

        public ITokenNode[] lineTerminator
        {
            get
            {
                return (ITokenNode[]) base.FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
            }
        }

        public IImportClause[] Imports
        {
            get
            {
                CompositeElement el = this;

                ArrayList imports = new ArrayList();
                // Looks inside the imports section. It walks that section's children in the
                // line-terminator role and gathers their children with role 102. With no imports
                // section, the result is an empty array.
                CompositeElement opsNode = (CompositeElement) el.FindChildByRole(IMPORTS);
                if (opsNode != null)
                {
                    foreach (CompositeElement lineNode in opsNode.FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_IVBTreeNode))
                    {
                        foreach (TreeElement opNode in lineNode.FindChildrenByRole((short) 102, EmptyArrays.EMPTY_IVBTreeNode))
                        {
                            imports.Add(opNode);
                        }
                    }
                }

                // ToArray with an element type builds a typed IImportClause array, and it throws
                // if a gathered node cannot be cast to that interface.
                return (IImportClause[]) imports.ToArray(typeof(IImportClause));
            }
        }

        public virtual IImportDirectivesSectionNode SetImportsSection(IImportDirectivesSectionNode param)
        {
            // The write-lock cookie is created with whether this tree is physical. It is disposed
            // on leaving the block, on both returns and exceptions.
            using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null, firstChild, result;

                firstChild = GetNextFilteredChild(anchor);

                result = null;

                // Skip any empty lines
                firstChild = GetNextFilteredChild(anchor);
                // A leading run of empty lines is skipped, leaving the anchor on the last of them.
                if (firstChild != null && firstChild.type == TokenType.LINE_TERMINATOR)
                {
                    // Each pass moves the anchor onto the next line terminator. The loop stops at
                    // the first other child or at the end. The anchor is left on the last
                    // terminator, or stays null when the first child was not one.
                    while (true)
                    {
                        firstChild = GetNextFilteredChild(anchor);
                        if (firstChild == null || firstChild.type != TokenType.LINE_TERMINATOR)
                            break;
                        anchor = firstChild;
                    }
                }

                firstChild = GetNextFilteredChild(anchor);
                // Nothing is changed unless the child after the leading empty lines is the Option
                // statements section; otherwise the method returns null.
                if (firstChild == null || firstChild.type != ElementType.OPTION_STATEMENTS_SECTION)
                    return (IImportDirectivesSectionNode) result;
                anchor = firstChild;

                // Empty lines after the Option statements are skipped the same way. The anchor
                // ends on the Option section or on the last terminator after it.
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild != null && firstChild.type == TokenType.LINE_TERMINATOR)
                {
                    while (true)
                    {
                        firstChild = GetNextFilteredChild(anchor);
                        if (firstChild == null || firstChild.type != TokenType.LINE_TERMINATOR)
                            break;
                        anchor = firstChild;
                    }
                }

                firstChild = GetNextFilteredChild(anchor);

                // Three cases follow for the child after the anchor: no child left, an existing
                // imports section, or some other child. With a null param, the first and last
                // cases change nothing and return null, and the middle case deletes the section.
                if (firstChild == null)
                {
                    if (param == null)
                        return null;

                    // At the end of the file the new section is appended after the anchor.
                    result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
                }
                else if (firstChild.type == ElementType.IMPORT_DIRECTIVES_SECTION)
                {
                    if (param != null)
                        result = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
                    else
                    {
                        // The following sibling is read before the deletion. Result stays null, so
                        // a removal returns null.
                        anchor = GetNextFilteredChild(firstChild);
                        ModificationUtil.DeleteChild(firstChild);
                    }
                }
                else
                {
                    if (param == null)
                        return null;
                    
                    // Any other child means no imports section exists yet, so the new one goes
                    // right before that child, such as the first namespace or class.
                    result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
                    anchor = firstChild;
                }

                return (IImportDirectivesSectionNode) result;
            }
        }

        public virtual IAttributeListNode AddGlobalAttributeBefore(IAttributeListNode param, IAttributeListNode anchor)
        {
            throw new NotImplementedException("AddGlobalAttributeBefore");
        }

        public virtual IImportClause AddImportBefore(IImportClause param, IImportClause anchor)
        {
            throw new NotImplementedException("AddImportBefore");
        }

        public virtual INamespaceMemberDeclaration AddNamespacesAndTypeBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor)
        {
            throw new NotImplementedException("AddNamespacesAndTypeBefore");
        }

        public virtual INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor)
        {
            throw new NotImplementedException("AddNamespacesAndTypesNodeBefore");
        }

        public virtual IAttributeListNode AddGlobalAttributeAfter(IAttributeListNode param, IAttributeListNode anchor)
        {
            throw new NotImplementedException("AddGlobalAttributeAfter");
        }

        public virtual IImportClause AddImportAfter(IImportClause param, IImportClause anchor)
        {
            throw new NotImplementedException("AddImportAfter");
        }

        public virtual INamespaceMemberDeclaration AddNamespacesAndTypeAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor)
        {
            throw new NotImplementedException("AddNamespacesAndTypeAfter");
        }

        public virtual INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor)
        {
            throw new NotImplementedException("AddNamespacesAndTypesNodeAfter");
        }

        public virtual void RemoveGlobalAttribute(IAttributeListNode param)
        {
            throw new NotImplementedException("RemoveGlobalAttribute");
        }

        public virtual void RemoveImport(IImportClause param)
        {
            throw new NotImplementedException("RemoveImport");
        }

        public virtual void RemoveNamespacesAndType(INamespaceMemberDeclaration param)
        {
            throw new NotImplementedException("RemoveNamespacesAndType");
        }

        public virtual void RemoveNamespacesAndTypesNode(INamespaceMemberDeclarationNode param)
        {
            throw new NotImplementedException("RemoveNamespacesAndTypesNode");
        }

        public override string ToString()
        {
            return "IVBFile";
        }
    }
}
