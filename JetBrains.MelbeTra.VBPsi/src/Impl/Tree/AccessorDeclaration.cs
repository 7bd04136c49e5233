/*
 * Names a Visual Basic accessor declaration by the text of its accessor keyword child, and reports
 * that token's tree range as the name range.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Reflection;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI;
    using JetBrains.MelbeTra.Psi.Impl;
    using JetBrains.MelbeTra.ProjectModel;
    using System;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
    using JetBrains.MelbeTra.Psi.Resolve;
    using JetBrains.MelbeTra.VB.Psi;

    internal class AccessorDeclaration : AccessorDeclarationStub, IResolveDeclaration {
        public override string DeclaredName {
            get {
                return Keyword.GetText();
            }
        }

        public override void SetName(string name) {
            // The name is the keyword itself, so there is nothing a rename could change.
            throw new InvalidOperationException();
        }

        public override TextRange GetNameRange() {
            ITokenNode o = Keyword;
            // Without a keyword child the name range is TextRange.InvalidRange rather than a null
            // value.
            if (o != null) return o.GetTreeTextRange();
            return TextRange.InvalidRange;
        }
    }
}
