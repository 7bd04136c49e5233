/*
 * Adds one using directive per namespace name to a namespace declaration, building each directive
 * from a template with the element factory of the declaration's manager.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class NamespaceUsingCreationChange : Change<INamespaceDeclaration>
    {
        private readonly string[] myNamespaces;
        public NamespaceUsingCreationChange(INamespaceDeclaration element, string[] namespaces) : base(element)
        {
            this.myNamespaces = namespaces;
        }
        
        public override void Do()
        {
            ICSharpElementFactory factory = Element.GetManager().ElementFactory;
            foreach(string nameSpace in myNamespaces){
                // Directives are created and added in array order, each with a null anchor; an
                // empty array adds nothing.
                Element.AddImportAfter(factory.CreateUsingDirective("$0", nameSpace), null);
            }
        }                
    }
}
