/*
 * Holds two adjacent short constants, 161 and 162, bounding token and element numbering.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  public abstract class ElementTypeLinks
  {
    public const short CSHARP_TOKEN_LAST = 161;
    public const short CSHARP_ELEMENT_FIRST = 162;
  }
}
