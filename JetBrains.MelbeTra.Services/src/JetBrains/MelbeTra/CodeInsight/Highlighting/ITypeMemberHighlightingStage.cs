/*
 * Like a file stage, but run once per type member declaration, under a Key.
 */
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
	public interface ITypeMemberHighlightingStage
	{
		void ProcessTypeMember(ITypeMemberDeclaration typeMemberDeclaration);

		Key Key { get; }
	}
}
