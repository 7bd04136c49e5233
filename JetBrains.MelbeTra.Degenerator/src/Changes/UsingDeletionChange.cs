/*
 * Removes a using directive from whichever scope holds it: the file when the directive sits
 * outside any namespace, otherwise the nearest enclosing namespace declaration.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class UsingDeletionChange : Change<IUsingDirective>
    {
        public UsingDeletionChange(IUsingDirective element) : base(element)
        {
        }
        
        public override void Do()
        {
            ICSharpFile containingFile = (ICSharpFile)Element.GetContainingElement(typeof(ICSharpFile), false);
            // A file-level directive has a containing file but no enclosing namespace; it is
            // removed from the file and the method ends.
            if (containingFile != null && Element.GetContainingElement(typeof(INamespaceDeclaration), false) == null) {
                containingFile.RemoveImport(Element);
                return;
            }
            // Reached for a directive inside a namespace, which must be removed from that
            // namespace declaration, not from the file.
            INamespaceDeclaration namespaceDeclaration = (INamespaceDeclaration)Element.GetContainingElement(typeof(INamespaceDeclaration), false);
            if (namespaceDeclaration != null) {
                namespaceDeclaration.RemoveImport(Element);
                return;
            }

            // Reached only when the directive has neither a containing file nor an enclosing
            // namespace, which is reported through Logger.Assert.
            Logger.Assert(false , "Unknown using derictive usage case");
        }        
    }
}
