/*
 * A syntax tree leaf holding a token type and a non-empty span of a shared character buffer.
 */
#pragma warning disable 618

using System;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class Token: LeafElement, ITokenNode
  {
    public Token(short type, char[] buffer, int startOffset, int endOffset):
      base(type, buffer, startOffset, endOffset)
    {
      // A span whose start is at or past its end, such as start 10 and end 10, fails the
      // assertion, which reports the type and both offsets.
      if (startOffset >= endOffset)
        Logger.Assert(false, "Cannot create empty token. Type:" + type + " Start:" + startOffset + " End:" + endOffset);
    }

    public Lexing.TokenNodeType GetTokenType()
    {
      return (Lexing.TokenNodeType) type;
    }

    public override string ToString()
    {
      return base.ToString() + "(type:" + Lexing.TokenUtil.ToString(typeof(Lexing.CSharpTokenType), type) + ", text:" + new string(Buffer, Offset, Length) + ")";
    }
  }
}
