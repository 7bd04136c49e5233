/*
 * Immutable token record: a type code plus start and end offsets, with Length as end minus start,
 * so (5, 4, 7) spans 3 characters.
 */
namespace JetBrains.MelbeTra.Lexing
{
  internal struct Token
  {
    public readonly short type;
    public readonly int start;
    public readonly int end;

    public Token(short tType, int tStart, int tEnd)
    {
      type = tType;
      start = tStart;
      end = tEnd;
    }

    public int Length { get { return end - start; } }

    public override string ToString()
    {
      return "(type:" + type + ",start:" + start + ",end:" + end + ")";
    }
  }
}
