/*
 * Creates leaf elements from the lexer's current token and adds to a parsed tree the tokens the
 * parser left out of it. InsertMissingTokens restarts the lexer and walks the tree in document
 * order alongside the token stream. Tokens that lie before each existing leaf are inserted ahead
 * of it, tokens that the leaf already covers are skipped, and tokens left after the last leaf are
 * appended to the root. A TokenCallback, if one is given, may claim a token and place it itself,
 * and it can change the parent and anchor used for insertion.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing
{
	internal class ParseUtil
	{
		public static LeafElement createTokenElement(ILexer lexer)
		{
			return TreeElementFactory.CreateLeafElement(lexer.TokenType, lexer.Buffer, lexer.TokenStart, lexer.TokenEnd);
		}

		public static TreeElement InsertMissingTokens(TreeElement tree, ILexer lexer, TokenCallback tokenCallback)
		{
			lexer.Start();
			new TokenInserter((CompositeElement) tree, lexer, tokenCallback).Run();
			return tree;
		}

		private class TokenInserter
		{
			private ILexer myLexer;
			private CompositeElement myRoot;
			private TokenCallback myTokenCallback;
			private TokenText myTokenText;

			public TokenInserter(CompositeElement root, ILexer lexer, TokenCallback tokenCallback)
			{
				myRoot = root;
				myLexer = lexer;
				myTokenCallback = tokenCallback;
				myTokenText = new TokenText(CurrentTokenText);
			}

			private string CurrentTokenText()
			{
				return LexingService.GetCurrTokenText(myLexer);
			}

			public void Run()
			{
				InsertMissingTokens(myRoot);
				TreeElement at = null;
				CompositeElement parent = myRoot;
				// A negative token type marks the end of input. Tokens left over go directly under
				// the root, and parent and at are only passed on to the callback.
				while (myLexer.TokenType >= 0)
				{
					if (!InsertPreprocessorElements(ref parent, ref at))
					{
						myRoot.AppendNewChild(createTokenElement(myLexer));
					}
					myLexer.Advance();
				}
				// This is called once more after the end of input, so the callback also sees the
				// terminating token.
				InsertPreprocessorElements(ref parent, ref at);
			}

			private bool InsertPreprocessorElements(ref CompositeElement parent, ref TreeElement at)
			{
				return myTokenCallback != null &&
				       myTokenCallback(new Lexing.Token(myLexer.TokenType, myLexer.TokenStart, myLexer.TokenEnd), myLexer.Buffer, myTokenText, ref parent, ref at);
			}

			private void InsertMissingTokens(CompositeElement tree)
			{
				for (TreeElement child = tree.firstChild; child != null; child = child.nextSibling)
				{
					LeafElement leaf = child as LeafElement;
					if (leaf != null)
					{
						int offset = leaf.Offset;
						// The lexer is behind this leaf, so the tokens between them are missing
						// from the tree and are inserted before it.
						if (myLexer.TokenStart < offset)
						{
							TreeElement anchor = child;
							CompositeElement parent = tree;
							// Climbs while the anchor is its parent's first child, so that the
							// missing tokens land before the outermost node that starts at this
							// leaf rather than inside it.
							while (anchor == parent.firstChild && parent.parent != null)
							{
								anchor = parent;
								parent = parent.parent;
							}

							DocCommentBlock docCommentBlock = null;
							bool isDocCommentOwner = anchor is IDocCommentBlockOwnerNode;
							TreeElement docCommentOwner = null;
							do
							{
								if (!InsertPreprocessorElements(ref parent, ref anchor))
								{
									LeafElement token = createTokenElement(myLexer);
									// The first doc-comment token in front of a doc-comment owner
									// opens a new DocCommentBlock. That token and the tokens after
									// it are added to the block, with a null anchor, instead of to
									// the owner's parent.
									if (docCommentBlock == null && isDocCommentOwner && token is IDocCommentNode)
									{
										docCommentBlock = new DocCommentBlock();
										docCommentOwner = anchor;
										parent = docCommentBlock;
										anchor = null;
									}
									parent.AddChildBefore(token, anchor);
								}
								myLexer.Advance();
							} while (myLexer.TokenType >= 0 && myLexer.TokenStart < offset);

							// The finished block becomes the owner's first child. Trailing
							// whitespace is moved out of the block, one element at a time, to sit
							// right after it, and the order of the whitespace is kept.
							if (docCommentBlock != null)
							{
								parent = (CompositeElement) docCommentOwner;
								anchor = parent.firstChild;
								parent.AddChildBefore(docCommentBlock, anchor);
								while (docCommentBlock.lastChild != null && docCommentBlock.lastChild is IWhitespaceNode)
								{
									TreeElement whitespace = docCommentBlock.lastChild;
									docCommentBlock.DeleteChildRange(whitespace, whitespace);
									parent.AddChildBefore(whitespace, docCommentBlock.nextSibling);
								}
							}
						}

						// Skips the tokens the leaf covers. For example, a leaf at offset 10 with
						// length 3 skips each token that starts before 13. The lexer always moves
						// at least once, because it is on the leaf's own token.
						int end = offset + leaf.Length;
						do
						{
							myLexer.Advance();
							if (myLexer.TokenType < 0)
							{
								break;
							}
						} while (myLexer.TokenStart < end);
					}
					else
					{
						// A child that is not a leaf is cast to CompositeElement and walked
						// recursively, so the lexer keeps advancing in document order.
						InsertMissingTokens((CompositeElement) child);
					}
				}
			}
		}
	}
}
