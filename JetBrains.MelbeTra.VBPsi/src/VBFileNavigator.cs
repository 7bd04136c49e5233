using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using MessageId=System.String;

#pragma warning disable 0675

namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Helper class to navigate from tree to tree in 'simple' cases using CompositeElement's 
    /// parent chain structure. GetXXX method returns anchor element iff XXX is it's immediate parent and 
    /// has corresponding role and corresponds to composite pattern.
    /// 
    /// GetXXX can return null even when XXX is really parent of provided element in cases like:
    ///  1) XXX is optional for composition YYY, but was not specified. So element, provided as param is now
    ///     a child of another type composition.
    ///  2) There are more than one anchor element of the same type (grammar loop). GetXXX returns 
    ///     (the first) one, which contains given element as child with correct role.)
    /// 
    /// These cases work in opposite direction. i.e. GetXXXByChildren
    /// </summary>
    [SuppressMessage("Microsoft.Contracts", "CC1032")]
    public sealed class VBFileNavigator
    {
        /// <summary>
        /// The private constructor stops instances; all members are static.
        /// </summary>
        private VBFileNavigator()
        {
        }

        /// <summary>
        /// Navigates from an element {file/file's children/various compositions/reference name} to a file 
        /// using a node's parent hierarchy iff the node is really a file's descendant.
        /// </summary>
        /// <remarks>
        /// May return null in the following cases:
        ///  1) There are intermediate model elements, which haven't been stubbed yet. So, parent hierarchy is broken.
        ///  2) The node is not a descendant of an appropriate file.
        /// Use GetXXXByYYY instead.
        /// </remarks>
        /// <param name="param">A node to start search from.</param>
        /// <returns><see cref="IVBFile"/> instance if appropriate parent has been found using parent hierarchy and null otherwise.</returns>
        public static IVBFile GetByImport(IImportClause param)
        {
            // A null input gives null instead of throwing, so calls can be chained from other
            // navigators that themselves return null.
            if (param == null)
            {
                return null;
            }

            // This cast assumes every IImportClause is backed by a CompositeElement; any other
            // implementation throws InvalidCastException here rather than returning null.
            CompositeElement ce = (CompositeElement) param;

            // The walk climbs exactly three fixed levels: clause, then import directive, then
            // directives section, then file. Any other parent at any level ends the walk with
            // null, with no searching further up.
            if (ce.parent is ImportDirectiveStub)
            {
                // The role is compared against a literal number rather than a named VBElementRole
                // constant. Changing the role numbering without changing this value would silently
                // make this method return null.
                if ((short) ce.parent.GetChildRole(ce) !=  102)
                {
                    return null;
                }
                ce = ce.parent;
            }
            else
            {
                return null;
            }

            // Second level: the directive must sit in a directives section under the
            // IMPORT_DIRECTIVE role.
            if (ce.parent is ImportDirectivesSectionStub)
            {
                if ((short) ce.parent.GetChildRole(ce) !=  VBElementRole.IMPORT_DIRECTIVE)
                {
                    return null;
                }
                ce = ce.parent;
            }
            else
            {
                return null;
            }

            // Third level: the section must be the file's import-directives child. Only then is
            // the stub known to be the file.
            if (ce.parent is VBFileStub)
            {
                if ((short) ce.parent.GetChildRole(ce) !=  VBElementRole.VB_FILE_IMPORT_DIRECTIVES)
                {
                    return null;
                }
                ce = ce.parent;
            }
            else
            {
                return null;
            }

            // Reaching here means all three parent and role checks passed, so the cast targets the
            // VBFileStub found at the top.
            return (IVBFile) ce;
        }

        /// <summary>
        /// Navigates from an element {file/file's children/various compositions/reference name} to a file 
        /// using a node's parent hierarchy iff the node is really a file's descendant.
        /// </summary>
        /// <remarks>
        /// May return null in the following cases:
        ///  1) There are intermediate model elements, which haven't been stubbed yet. So, parent hierarchy is broken.
        ///  2) The node is not a descendant of an appropriate file.
        /// Use GetXXXByYYY instead.
        /// </remarks>
        /// <param name="param">A node to start search from.</param>
        /// <returns><see cref="IVBFile"/> instance if appropriate parent has been found using parent hierarchy and null otherwise.</returns>
        public static IVBFile GetByNamespacesAndType(INamespaceMemberDeclaration param)
        {
            if (param == null)
            {
                return null;
            }

            // The same CompositeElement cast assumption applies as in GetByImport.
            CompositeElement ce = (CompositeElement) param;

            // Only a declaration directly under the file is accepted. A type nested inside a
            // namespace has another parent and yields null.
            if (ce.parent is VBFileStub)
            {
                // The role check rejects children of the file that hold a different role, even
                // when the parent is the file.
                if ((short) ce.parent.GetChildRole(ce) !=  VBElementRole.NAMESPACES_AND_TYPES)
                {
                    return null;
                }
                ce = ce.parent;
            }
            else
            {
                return null;
            }

            return (IVBFile) ce;
        }
    }
}
