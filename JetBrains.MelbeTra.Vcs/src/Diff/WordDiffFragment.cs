/*
 * Adds nothing to DiffFragment. Because Equals casts with "as DiffFragment", a WordDiffFragment
 * equals a plain fragment that has the same ranges and type.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  internal class WordDiffFragment : DiffFragment
  {
    public WordDiffFragment(TextRange rangeOld, TextRange rangeNew, DiffFragmentType fragmentType) : base(rangeOld, rangeNew, fragmentType)
    {
    }
  }
}
