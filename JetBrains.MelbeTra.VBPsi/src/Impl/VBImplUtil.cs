/*
 * Static helpers for Visual Basic declarations: reading a declared name from an identifier node,
 * getting its name range, swapping its name token under a write lock, and flattening a type's
 * children into single member declarations.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl
{
    internal sealed class VBImplUtil
    {
        private VBImplUtil()
        {
        }

        public static string DeclaredName(IIdentifierNode identifier)
        {
            if (identifier == null)
                return SharedImplUtil.MISSING_DECLARATION_NAME;

            string name = identifier.Name;

            // Names written in brackets lose them: "[Sub]" becomes "Sub" and "[abc" becomes "abc".
            // Both "[" and "[]" become empty and so give the missing-name marker.
            if (name.StartsWith("["))
                name = name.Length > 1 && name.EndsWith("]") ? name.Substring(1, name.Length - 2) : name.Substring(1);

            return name.Length == 0 ? SharedImplUtil.MISSING_DECLARATION_NAME : name;
        }

        public static TextRange GetNameRange(IVBIdentifierNode identifier)
        {
            if (identifier == null)
                return TextRange.InvalidRange;

            ITokenNode nameToken = identifier.NameToken;
            // Only the name token's range is returned, so a trailing type character lies outside
            // it. A missing node or name token gives InvalidRange.
            return nameToken == null ? TextRange.InvalidRange : nameToken.GetTreeTextRange();
        }

        public static void ReplaceIdentifier(IVBIdentifierNode node, string name)
        {
            using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(node.IsPhysical()))
            {
                // The new leaf holds the whole string as one IDENTIFIER token. Only the name token
                // is replaced, and any type-character child stays in place.
                LeafElement elem = TreeElementFactory.CreateLeafElement(TokenType.IDENTIFIER, name.ToCharArray(), 0, name.Length);
                ModificationUtil.ReplaceChild(node.NameToken, elem);
            }
        }

        public static ITypeMemberDeclaration[] GetTypeMemberDeclarations(ITypeMemberOwnerDeclarationNode typeMemberDeclarationNode)
        {
            if (typeMemberDeclarationNode == null)
                return EmptyArrays.EMPTY_ITypeMemberDeclaration;

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // A child that is a declaration is added as it is. A multiple constant or variable
            // declaration adds each of its items instead, so a group of two variables gives two
            // entries.
            for (ITreeNode curChild = typeMemberDeclarationNode.FirstChild; curChild != null; curChild = curChild.NextSibling)
            {
                IDeclaration declaration = curChild as IDeclaration;
                if (declaration != null)
                    list.Add(declaration);
                else if (curChild is IMultipleConstantDeclarationNode)
                    list.AddRange(((IMultipleConstantDeclarationNode) curChild).ConstantDeclarations);
                else if (curChild is IMultipleVariableDeclarationNode)
                    list.AddRange(((IMultipleVariableDeclarationNode) curChild).VariableDeclarations);
            }

            return (ITypeMemberDeclaration[]) list.ToArray(typeof(ITypeMemberDeclaration));
        }
    }
}
