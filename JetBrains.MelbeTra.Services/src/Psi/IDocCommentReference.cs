/*
 * A reference inside a doc comment, with a settable local range and comment node, plus a signature
 * range.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	public interface IDocCommentReference : IReference
	{
		TextRange LocalRange
		{
			get; set;
		}

		IDocCommentNode CommentNode
		{
			get; set;
		}

		TextRange GetSignatureRange();
	}
}
