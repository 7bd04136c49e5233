/*
 * Acts as a resolve scope for a namespace body. It fills a symbol table with the project's
 * declarations in each namespace this body introduces, and with the symbols imported by its using
 * list. Each symbol is tagged with a level derived from the caller's level.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using System.Collections;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Caches;
    using JetBrains.MelbeTra.Psi.Impl.Resolve;

    internal class NamespaceBody : NamespaceBodyStub, IScope
    {
        #region IScope Members

        /// <summary>
        /// Walks from the declared namespace up to, but not including, the containing namespace,
        /// then adds each name's declarations with the outermost first. Example: namespace A.B.C
        /// inside A pushes A.B.C, then A.B. A.B is added at level-3 and A.B.C at level-2.
        /// </summary>
        public void AddGlobalDeclarations(IWritableSymbolTable table, Int32 level)
        {
            var project = GetContainingProject();
            // Without a containing project, no symbols are added.
            if (project == null)
                return;
            var cache = GetManager().GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, true));
            var ns = (INamespaceDeclaration) NamespaceDeclaration.ToElement();
            var parentNs = ns.ContainingNamespace;
            var parentNsQualifiedName = parentNs != null ? parentNs.QualifiedName : "";
            var stack = new Stack();
            var qualifiedName = ns.QualifiedName;
            while (!qualifiedName.Equals(parentNsQualifiedName))
            {
                stack.Push(qualifiedName);
                var pos = qualifiedName.LastIndexOf('.');
                if (pos == -1)
                    break;
                qualifiedName = qualifiedName.Substring(0, pos);
            }
            while (stack.Count != 0)
            {
                var name = (String) stack.Pop();
                foreach (var decl in cache.GetElementsAtQualifiedName(name))
                    table.AddSymbol(decl, this, level - stack.Count - 2);
            }
        }

        /// <summary>
        /// Adds no symbols.
        /// </summary>
        public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, Int32 level)
        {
        }

        public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, Int32 level)
        {
            // Only the using list brings in imports. Its directives are copied into an array and
            // passed on with the caller's level.
            var importsList = element.ToTreeNode() as IUsingListNode;
            if (importsList != null)
            {
                Logger.Assert(importsList == ImportsList);
                var importsNodes = ImportsList.Imports;
                var imports = new IUsingDirective[importsNodes.Length];
                importsNodes.CopyTo(imports, 0);
                ResolveUtil.AddImportedSymbols(table, this, imports, level);
            }
        }

        #endregion
    }
}
