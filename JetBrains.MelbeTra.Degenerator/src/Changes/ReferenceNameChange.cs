/*
 * Replaces a reference name with a new one built from the short name of a target type element, so
 * for a type Foo in namespace A.B only Foo is written and no qualifier is kept.
 */
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class ReferenceNameChange : Change<IReferenceName>
    {
        public static Key USING_ADDED_KEY = new Key("Degenerator.UsingAddedKey");

        private readonly ITypeElement replaceElement;
        public ReferenceNameChange(IReferenceName element, ITypeElement replaceElement) : base(element)
        {
            this.replaceElement = replaceElement;
        }
        
        public override void Do()
        {
            Element.ReplaceBy(Element.GetManager().ElementFactory.CreateReferenceName(replaceElement.ShortName));
        }        
    }
}
