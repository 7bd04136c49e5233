/*
 * Describes a declared element by names, kind flags, module and project item, and can return the
 * element itself through GetDeclaredElement or the info of its containing type or namespace.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclaredElementInfo : IModifiersOwner
	{
		IDeclaredElement GetDeclaredElement();
		string ShortName { get; }
		string QualifiedName { get; }
		DeclaredElementType GetSymbolType();
		bool IsTypeMember { get; }
		bool IsTypeElement { get; }
		bool IsVariable { get; }
		bool IsInvocable { get; }
		IDeclaredElementInfo GetContainingTypeOrNamespaceInfo();
		IModule Module { get;}
		IProjectItem ProjectItem { get; }
		PsiManager GetManager();
	}
}
