/*
 * An identifier token whose Name text is taken from the token once and kept for later reads.
 */
using JetBrains.MelbeTra;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class Identifier: Token, IIdentifierNode
  {
    public Identifier(char[] buffer, int startOffset, int endOffset):
      base(5, buffer, startOffset, endOffset)
    {
    }

    private string myCachedName = null;

    public string Name
    {
      get
      {
        // Null marks a name that has not been read yet.
        if (myCachedName == null)
        {
          myCachedName = GetText();
        }

        return myCachedName;
      }
    }
  }
}
