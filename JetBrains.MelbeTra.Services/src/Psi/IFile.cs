using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// A parsed file. ReParse takes the text range that changed and the new text, and returns an
	/// IFile.
	/// </summary>
	public interface IFile : _IFile, ITypeAndNamespaceHolder, _ITypeAndNamespaceHolder, IElement
	{
		IProjectItem ProjectItem { get;}
		IProject GetProject();
		IFile ReParse(TextRange modifiedRange, string text);
		
		Lexing.CachingLexer CachingLexer { get; }
		/// <summary>
		/// The range in the document of a range of the tree's text.
		/// </summary>
		TextRange GetDocumentRange(TextRange treeRange);

		ITokenNode FindTokenAt(int offset);
	}
}
