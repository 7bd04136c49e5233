/*
 * Base for VB elements, letting an ElementVisitor visit an element through Accept.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVBElement : JetBrains.MelbeTra.Psi.IElement
    {
        void Accept(ElementVisitor visitor);
    }
}
