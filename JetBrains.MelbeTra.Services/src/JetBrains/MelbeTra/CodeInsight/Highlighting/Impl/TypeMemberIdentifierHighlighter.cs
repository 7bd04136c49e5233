/*
 * Highlights declaration names and resolved references inside one type member declaration at a
 * time, using the identifier colouring inherited from IdentifierHighlighter.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	/// <summary>
	/// Stage that rehighlights one type member at a time.
	/// </summary>
	public class TypeMemberIdentifierHighlighter : IdentifierHighlighter, ITypeMemberHighlightingStage
	{
		/// <summary>
		/// Every highlight from this stage is stored under this key, because Highlight passes the
		/// Key override's value to AddHighlightInfo.
		/// </summary>
		public static readonly Key KEY = new Key("type member identifier highlighter");

		public override Key Key
		{
			get
			{
				return KEY;
			}
		}

		public TypeMemberIdentifierHighlighter(IHighlighter highlighter) : base(highlighter)
		{
		}

		public void ProcessTypeMember(ITypeMemberDeclaration declaration)
		{
			ProcessElement(declaration);
		}
	}
}
