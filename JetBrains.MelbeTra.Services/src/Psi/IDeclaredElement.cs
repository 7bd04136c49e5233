using System.Xml;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// A declared symbol, independent of any single declaration. GetDeclarations returns an array.
	/// </summary>
	public interface IDeclaredElement
	{
		IDeclaration[] GetDeclarations();
		string ShortName { get; }
		/// <summary>
		/// The accessibility domain is an ISearchDomain.
		/// </summary>
		ISearchDomain GetAccessibilityDomain();
		DeclaredElementType GetElementType();
		PsiManager GetManager();
		void Accept(DeclaredElementVisitor visitor);
		ITypeElement GetContainingType();
		
		XmlNode GetXMLDoc(bool inherit);
		XmlNode GetXMLDescriptionSummary(bool inherit);
		
		/// <summary>
		/// Check IsValid before using an element that may no longer be current.
		/// </summary>
		bool IsValid();

		/// <summary>
		/// True for an element the compiler makes and the source does not declare (a default constructor, a
		/// delegate's methods, a predefined operator or indexer, a setter's value).
		/// </summary>
		bool IsSynthetic();
	}
}
