using System.Xml;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Common view of any declaration. SetName takes a plain string, and DeclaredElement links to
	/// the symbol.
	/// </summary>
	public interface IDeclaration : _IDeclaration, IElement
	{
		string DeclaredName { get; }
		void SetName(string name);
		IDeclaredElement DeclaredElement { get; }
		/// <summary>
		/// The range of the declared name in the tree's text.
		/// </summary>
		Util.TextRange GetNameRange();
		
		XmlNode GetXMLDoc(bool inherit);
		XmlNode GetXMLDescriptionSummary(bool inherit);
	}
}
