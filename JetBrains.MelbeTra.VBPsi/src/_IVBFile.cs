/*
 * Gives a VB file's imports and its namespace or type declarations as arrays. For each kind it
 * offers insertion before or after an anchor element, and removal.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _IVBFile : IVBElement, IElement
    {
        INamespaceMemberDeclaration[] NamespacesAndTypes { get; }
        IImportClause[] Imports { get; }
        /// <summary>
        /// Each Add method places param next to an anchor of the same kind and returns an element
        /// of that kind.
        /// </summary>
        IImportClause AddImportBefore(IImportClause param, IImportClause anchor);
        INamespaceMemberDeclaration AddNamespacesAndTypeBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        IImportClause AddImportAfter(IImportClause param, IImportClause anchor);
        INamespaceMemberDeclaration AddNamespacesAndTypeAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        void RemoveImport(IImportClause param);
        void RemoveNamespacesAndType(INamespaceMemberDeclaration param);
	}
}
