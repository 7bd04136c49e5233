/*
 * One symbol table entry: its declared element, level, symbol type, element info and using
 * directive.
 */
namespace JetBrains.MelbeTra.Psi.Resolve
{
	/// <summary>
	/// Summary description for ISymbolInfo.
	/// </summary>
	public interface ISymbolInfo
	{
    IDeclaredElement GetDeclaredElement();
    int Level{get;}
    DeclaredElementType GetSymbolType();
    IDeclaredElementInfo DeclaredElementInfo{get;}
    IUsingDirective Using{get;}
	}
}
