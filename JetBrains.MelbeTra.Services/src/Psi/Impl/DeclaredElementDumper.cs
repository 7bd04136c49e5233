/*
 * Renders a declared element as indented text, one line per element, and recurses into the members
 * of classes, enums, interfaces and structs. The constructor runs the whole visit, so GetText
 * returns the finished text right after construction.
 */
using System.Text;

namespace JetBrains.MelbeTra.Psi.Impl
{
    internal class DeclaredElementDumper : DeclaredElementVisitor
    {
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Indent, in spaces, for the next line written; it starts at 2.
        /// </summary>
        private int offset = 2;

        public DeclaredElementDumper(IDeclaredElement element)
        {
            element.Accept(this);
        }

        public string GetText()
        {
            return sb.ToString();
        }

        public override void VisitDeclaredElement(IDeclaredElement element)
        {
            sb.Append(new string(' ', offset));
            sb.Append(element.ToString());
            sb.Append('\n');
        }

        private void VisitTypeElement(ITypeElement typeElement)
        {
            VisitDeclaredElement(typeElement);
            // Members go two spaces deeper than their type, so a class at 2 puts its members at 4.
            // The indent is restored afterwards so that later siblings line up with the type.
            offset+=2;
            foreach (ITypeMember typeElement1 in typeElement.GetMembers())
            {
                // Each member dispatches through Accept to the matching Visit method of this
                // dumper.
                typeElement1.Accept(this);
            }
            offset-=2;
        }

        public override void VisitClass(IClass element)
        {
            VisitTypeElement(element);
        }

        public override void VisitEnum(IEnum element)
        {
            VisitTypeElement(element);
        }

        public override void VisitInterface(IInterface element)
        {
            VisitTypeElement(element);
        }

        public override void VisitStruct(IStruct element)
        {
            VisitTypeElement(element);
        }
    }
}
