/*
 * Gives a VB file root the engine's file API while keeping VB child roles as plain short numbers.
 * The engine asks VBRoleFileElement for a child's role; that call goes to GetVBChildRole, which
 * VBFileElement seals so that it forwards to its own short GetChildRole, and subclasses such as
 * VBFileStub override that method. Children are stepped through with the same filter that
 * VBCompositeElement uses. ReParse builds a new tree from the full text and gives it this file's
 * manager and project item. The engine's C#-style views of imports, types and namespaces return
 * empty arrays or null, because VB declarations are reached through the VB interfaces.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using ITypeDeclaration = JetBrains.MelbeTra.Psi.ITypeDeclaration;
    using INamespaceDeclaration = JetBrains.MelbeTra.Psi.INamespaceDeclaration;
    using INamespaceDeclarationNode = JetBrains.MelbeTra.Psi.INamespaceDeclarationNode;
    using IAttributeSectionNode = JetBrains.MelbeTra.Psi.IAttributeSectionNode;

    /// <summary>
    /// Common base for VB file roots, passing the node type on to FileElementBase. The root is the
    /// engine's file (manager, token buffer, project item); the engine's views of a file's C#
    /// usings, types and namespaces are empty for VB, whose declarations the VB interfaces give.
    /// Children have VB roles and are filtered as in VBCompositeElement.
    /// </summary>
    internal abstract class VBFileElement : VBRoleFileElement, IFileNode
    {
        /// <summary>
        /// The node type goes unchanged through VBRoleFileElement to FileElementBase.
        /// </summary>
        public VBFileElement(CompositeNodeType elementType) : base(elementType)
        {
        }

        #region VB roles

        /// <summary>
        /// The 'new' hides the engine's ChildRole version, which is sealed in the base, so
        /// subclasses override this short method instead. The default of 0 is VBChildRole.NONE. For
        /// example, VBFileStub returns 103 (IMPORTS) for an IMPORT_DIRECTIVES_SECTION child.
        /// </summary>
        public new virtual short GetChildRole(TreeElement child)
        {
            return 0;
        }

        /// <summary>
        /// Sealing fixes the call chain: the engine's GetChildRole calls this method, this method
        /// calls the short GetChildRole, and the result is cast to ChildRole.
        /// </summary>
        protected sealed override short GetVBChildRole(TreeElement child)
        {
            return GetChildRole(child);
        }

        /// <summary>
        /// The filter is shared with the other VB composites, so role searches and the anchor walk
        /// in SetImportsSection see the same children.
        /// </summary>
        public override TreeElement GetNextFilteredChild(TreeElement child)
        {
            return VBCompositeElement.GetNextFilteredChild(this, child);
        }

        #endregion

        #region The engine's file

        public override IProjectItem ProjectItem
        {
            // The value is null until one is set; GetProject and ReParse both allow for this.
            get { return myProjectItem; }
        }

        public override IProject GetProject()
        {
            // With no project item the result is null rather than an exception.
            return myProjectItem == null ? null : myProjectItem.GetProject();
        }

        /// <summary>
        /// A VB file is parsed again whole.
        /// </summary>
        public override IFile ReParse(TextRange modifiedRange, string text)
        {
            // modifiedRange is not read. The whole new text is lexed again through a caching lexer
            // and parsed from the start.
            LanguageService service = LanguageService.GetLanguageService(LanguageType.VBASIC);
            FileElement file = (FileElement) service.CreateParser(service.CreateCachingLexer(text.ToCharArray())).ParseFile();
            // Without the manager and project item copied here, the new tree would have no manager
            // and its GetProject would return null. The cast on the next line expects the VB
            // parser to return a VBFileElement.
            file.SetManager(GetManager());
            ((VBFileElement) file).myProjectItem = myProjectItem;
            // The new root is returned, and this tree is left as it was.
            return file;
        }

        public override ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder
        {
            // Null means the file has no enclosing holder.
            get { return null; }
        }

        public override IUsingDirective[] Imports
        {
            // The result is always an empty array, never null. VB import clauses come from
            // IVBFile's Imports, which VBFileStub builds from the imports section.
            get { return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_IUsingDirective; }
        }

        public override ITypeDeclaration[] TypeDeclarations
        {
            get { return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_ITypeDeclaration; }
        }

        public override INamespaceDeclaration[] NamespaceDeclarations
        {
            get { return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_INamespaceDeclaration; }
        }

        public INamespaceDeclarationNode[] NamespaceDeclarationNodes
        {
            get { return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_INamespaceDeclarationNode; }
        }

        public IAttributeSectionNode[] Sections
        {
            get { return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_IAttributeSectionNode; }
        }

        public IElement FindElementByQualifiedName(string fullyQualifiedName)
        {
            // Qualified-name lookups on this root always find nothing: null here, and an empty
            // array in FindByQualifiedName.
            return null;
        }

        public INamespaceDeclaration[] FindByQualifiedName(string qualifiedName)
        {
            return JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_INamespaceDeclaration;
        }

        public override IUsingDirective AddImportBefore(IUsingDirective param, IUsingDirective anchor)
        {
            throw new NotImplementedException("AddImportBefore");
        }

        public override IUsingDirective AddImportAfter(IUsingDirective param, IUsingDirective anchor)
        {
            throw new NotImplementedException("AddImportAfter");
        }

        public override void RemoveImport(IUsingDirective param)
        {
            throw new NotImplementedException("RemoveImport");
        }

        public override ITypeDeclaration AddTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor)
        {
            throw new NotImplementedException("AddTypeDeclarationBefore");
        }

        public override ITypeDeclaration AddTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor)
        {
            throw new NotImplementedException("AddTypeDeclarationAfter");
        }

        public override void RemoveTypeDeclaration(ITypeDeclaration param)
        {
            throw new NotImplementedException("RemoveTypeDeclaration");
        }

        public override INamespaceDeclaration AddNamespaceDeclarationBefore(INamespaceDeclaration param, INamespaceDeclaration anchor)
        {
            throw new NotImplementedException("AddNamespaceDeclarationBefore");
        }

        public override INamespaceDeclaration AddNamespaceDeclarationAfter(INamespaceDeclaration param, INamespaceDeclaration anchor)
        {
            throw new NotImplementedException("AddNamespaceDeclarationAfter");
        }

        public override void RemoveNamespaceDeclaration(INamespaceDeclaration param)
        {
            throw new NotImplementedException("RemoveNamespaceDeclaration");
        }

        public override ITopLevelDeclarationsRange GetAllDeclarationsRange()
        {
            throw new NotImplementedException("GetAllDeclarationsRange");
        }

        public override ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange)
        {
            throw new NotImplementedException("GetDeclarationsRange");
        }

        public override ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last)
        {
            throw new NotImplementedException("GetDeclarationsRange");
        }

        public override void RemoveDeclarationsRange(ITopLevelDeclarationsRange range)
        {
            throw new NotImplementedException("RemoveDeclarationsRange");
        }

        public override ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor)
        {
            throw new NotImplementedException("AddDeclarationsRangeAfter");
        }

        public override ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor)
        {
            throw new NotImplementedException("AddDeclarationsRangeBefore");
        }

        public IUsingListNode SetImportsList(IUsingListNode param)
        {
            throw new NotImplementedException("SetImportsList");
        }

        public INamespaceDeclarationNode AddNamespaceDeclarationNodeBefore(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
        {
            throw new NotImplementedException("AddNamespaceDeclarationNodeBefore");
        }

        public INamespaceDeclarationNode AddNamespaceDeclarationNodeAfter(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
        {
            throw new NotImplementedException("AddNamespaceDeclarationNodeAfter");
        }

        public void RemoveNamespaceDeclarationNode(INamespaceDeclarationNode param)
        {
            throw new NotImplementedException("RemoveNamespaceDeclarationNode");
        }

        public IAttributeSectionNode AddSectionBefore(IAttributeSectionNode param, IAttributeSectionNode anchor)
        {
            throw new NotImplementedException("AddSectionBefore");
        }

        public IAttributeSectionNode AddSectionAfter(IAttributeSectionNode param, IAttributeSectionNode anchor)
        {
            throw new NotImplementedException("AddSectionAfter");
        }

        public void RemoveSection(IAttributeSectionNode param)
        {
            throw new NotImplementedException("RemoveSection");
        }

        #endregion
    }

    /// <summary>
    /// Answers the engine's question for a child's role with the VB role number, as
    /// VBRoleCompositeElement does for the other composites.
    /// </summary>
    internal abstract class VBRoleFileElement : FileElementBase
    {
        /// <summary>
        /// The constructor is protected because the class is only a base for VBFileElement.
        /// </summary>
        protected VBRoleFileElement(CompositeNodeType elementType) : base(elementType)
        {
        }

        /// <summary>
        /// Sealed so that no subclass can return a role other than the VB number. The short value
        /// is cast to ChildRole with its number unchanged, so VB roles share the engine's ChildRole
        /// number space.
        /// </summary>
        public sealed override ChildRole GetChildRole(TreeElement child)
        {
            return (ChildRole) GetVBChildRole(child);
        }

        /// <summary>
        /// Subclasses return the VB role number of child, or 0 when the child has no role.
        /// </summary>
        protected abstract short GetVBChildRole(TreeElement child);
    }
}
