/*
 * Doc comment block node giving its content as XML, its errors, and an XML token lookup by offset.
 */
using System.Xml;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi
{
	public interface IDocCommentBlockNode : ITreeNode
	{
		XmlNode GetXML();
		IDocCommentError[] GetErrors();
		short GetXMLTokenAt(int offset);
	}	
}
