/*
 * Describes where an access happens: the containing file and type element, the required
 * staticness, and the qualifier's kind and type element.
 */
namespace JetBrains.MelbeTra.Psi.Resolve
{
	/// <summary>
	/// Summary description for IAccessContext.
	/// </summary>
	public interface IAccessContext
	{
    IFile GetAccessContainingFile(); 
    ITypeElement GetAccessContainingTypeElement(); 
    Staticness GetStaticness();
    QualifierKind GetQualifierKind();
    ITypeElement GetQualifierTypeElement();
	}
}
