/*
 * Tree node that can resynchronize itself after a text edit, given a caching lexer, the changed
 * range and inserted text length, returning a chameleon node.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Summary description for IChameleonNode.
  /// </summary>
  public interface IChameleonNode: ITreeNode
  {
    IChameleonNode ReSync(CachingLexer cachingLexer, TextRange changedRange, int insertedTextLen);
    bool IsOpened{get;}
  }
}
