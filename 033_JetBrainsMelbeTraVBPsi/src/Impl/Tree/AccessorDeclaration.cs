namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Psi;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Tree;
    using JetBrains.MelbeTra.Psi.Impl.CodeInsight;
    using JetBrains.MelbeTra.Psi.Impl.CodeInsight.Live;
    using JetBrains.MelbeTra.Psi.Impl.CodeInsight.Live.Collections;
    using JetBrains.MelbeTra.Psi.Impl.Reflection;
    using JetBrains.MelbeTra.VB.Psi.Impl.CodeInsight;
    using JetBrains.MelbeTra.VB.Psi.Impl.CodeInsight.Highlightings;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI;
    using JetBrains.MelbeTra.Psi.Impl;
    using JetBrains.MelbeTra.VB.Psi.Impl.Resolve;
    using JetBrains.MelbeTra.ProjectModel;
    using System;
    using JetBrains.MelbeTra.ProjectModel.Properties;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.DataContext;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.Processing;
    using JetBrains.MelbeTra.Psi.Import;
    using JetBrains.MelbeTra.Psi.Impl.Import;
    using JetBrains.MelbeTra.Psi.Impl.Resolve.Managed;
    using JetBrains.MelbeTra.Psi.Reflection;
    using JetBrains.MelbeTra.Psi.Reflection.Impl.Export;
    using JetBrains.MelbeTra.Psi.Reflection.Impl.External.Managed;
    using JetBrains.MelbeTra.Psi.Reflection.Impl.External.Managed.Impl;
    using JetBrains.MelbeTra.Psi.Resolve;
    using JetBrains.MelbeTra.Psi.Tree.Generated;
    using JetBrains.MelbeTra.Psi.Util;
    using JetBrains.MelbeTra.VB.Psi.Impl.CodeInsight.Search;
    using JetBrains.MelbeTra.VB.Psi.Impl.CodeInsight.Search.Searchers;
    using JetBrains.MelbeTra.VB.Psi.Impl.Import;
    using JetBrains.MelbeTra.VB.Psi.Impl.Reflection;
    using JetBrains.MelbeTra.VB.Psi.Resolve;
    using JetBrains.MelbeTra.VB.Psi.Resolve.ConversionRules;
    using JetBrains.MelbeTra.VB.Psi.Search;
    using JetBrains.MelbeTra.VB.Psi.Tree;

    /// <summary>
    /// An accessor has no identifier of its own; its keyword serves as its name.
    /// </summary>
    internal class AccessorDeclaration : AccessorDeclarationStub, IResolveDeclaration {
        public override string DeclaredName {
            get {
                // Throws a NullReferenceException if the keyword child is missing.
                return Keyword.GetText();
            }
        }

        /// <summary>
        /// Renaming is rejected because the name is the keyword itself.
        /// </summary>
        public override void SetName(string name) {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The keyword's text range is used as the name range; without a keyword, InvalidRange is
        /// returned.
        /// </summary>
        public override TextRange GetNameRange() {
            ITokenNode o = Keyword;
            if (o != null) return o.GetTreeTextRange();
            return TextRange.InvalidRange;
        }
    }
}
