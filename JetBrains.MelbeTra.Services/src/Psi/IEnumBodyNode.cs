/*
 * Syntax node of an enum's brace body: member declarations, the comma tokens, and a link to the
 * owning enum declaration node.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnumBodyNode : ITreeNode
	{
		ITokenNode[] Comma { get; }
		ITokenNode LBrace { get; }
		IEnumMemberDeclarationNode[] Members { get; }
		ITokenNode RBrace { get; }
		
		IEnumDeclarationNode Owner { get; }
		
		/// <summary>
		/// Members are placed against an existing member node; the commas are exposed apart from
		/// them, as their own array.
		/// </summary>
		IEnumMemberDeclarationNode AddMemberBefore(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor);
		IEnumMemberDeclarationNode AddMemberAfter(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor);
		
		void RemoveMember(IEnumMemberDeclarationNode param);
	}
}
