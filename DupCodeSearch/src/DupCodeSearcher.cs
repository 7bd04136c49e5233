/*
 * Finds groups of structurally equal statement runs in two phases. ScanFile resolves the file's
 * unqualified references and then visits each block. For every starting statement it grows a
 * fragment through the shared hash calculator until the complexity reaches the minimum, then
 * records the fragment by hash: the first occurrence goes into myHashtable, and later ones go into
 * a candidate list in myCandidatesTable that is seeded with the first. FetchResults, called after
 * all scanning, splits each candidate list into groups that EqualsUtil considers equal, which
 * separates hash collisions, and then lengthens each group while all members still match.
 * FetchResults consumes the candidate lists by removing entries from them.
 */
using System.Collections;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;

namespace DupCodeSearch
{
  public class DupCodeSearcher
  {
    private int myMinComplexity;
    private CodeBlocksProcessor myBlocksProcessor;

    public DupCodeSearcher(int minComplexity)
    {
      myMinComplexity = minComplexity;
      myBlocksProcessor = new CodeBlocksProcessor(this);
    }

    public void ScanFile(IFile file)
    {
      AllNonQualifiedReferencesResolver resolver = new AllNonQualifiedReferencesResolver();
      resolver.ProcessFile(file);
      file.ProcessDescendants(myBlocksProcessor);
    }

    public CodeFragment[][] FetchResults(JetBrains.MelbeTra.Progress.IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(myCandidatesTable.Count);
      ArrayList result = new ArrayList();
      foreach (ArrayList candidates in myCandidatesTable.Values)
      {
        if (progressIndicator.IsCanceled)
        {
          throw new JetBrains.MelbeTra.Shell.ProcessCancelledException();
        }
        progressIndicator.Advance(1.0);

        // A candidate list is created only when a second fragment arrives with a known hash, so it
        // starts with two entries.
        JetBrains.MelbeTra.Util.Logger.Assert(candidates.Count >= 2);
        while (candidates.Count >= 2)
        {
          // The last fragment becomes the pattern and every equal fragment is moved out into its
          // group; for [A, B, C] where only A equals C, the group becomes [A, C] and the lone B
          // ends the loop without forming a group.
          CodeFragment pattern = (CodeFragment) candidates[candidates.Count - 1];
          candidates.RemoveAt(candidates.Count - 1);

          ArrayList group = new ArrayList();
          AddEqualFragments(group, candidates, pattern);
          if (group.Count > 0)
          {
            group.Add(pattern);
            TryToEnlargeFragments(group);
            result.Add((CodeFragment[])group.ToArray(typeof (CodeFragment)));
          }
        }
      }
      return (CodeFragment[][]) result.ToArray(typeof (CodeFragment[]));
    }

    private static void AddEqualFragments(ArrayList toList, ArrayList fromList, CodeFragment pattern)
    {
      // Stepping i back after RemoveAt keeps the index on the element that shifted into the freed
      // slot.
      for (int i = 0; i < fromList.Count; i++)
      {
        CodeFragment fragment = (CodeFragment) fromList[i];
        if (EqualsUtil.AreEquals(fragment, pattern))
        {
          toList.Add(fragment);
          fromList.RemoveAt(i);
          i--;
        }
      }
    }

    /// <summary>
    /// Repeatedly adds one statement to every member while all members can grow and all grown
    /// members equal the grown first member. Members are compared before any is changed, so a
    /// mismatch leaves the group at its last equal length, and all members stay the same length.
    /// </summary>
    private static void TryToEnlargeFragments(ArrayList list)
    {
      JetBrains.MelbeTra.Util.Logger.Assert(list.Count >= 2);
      while (true)
      {
        if (!CanEnlargeAll(list))
        {
          return;
        }
        CodeFragment fragment = (CodeFragment) list[0];
        fragment = fragment.AppendNextStatement();
        for (int i = 0; i < list.Count; i++)
        {
          CodeFragment fragment2 = (CodeFragment) list[i];
          fragment2 = fragment2.AppendNextStatement();
          if (!EqualsUtil.AreEquals(fragment, fragment2))
          {
            return;
          }
        }

        for (int i = 0; i < list.Count; i++)
        {
          CodeFragment fragment2 = (CodeFragment) list[i];
          list[i] = fragment2.AppendNextStatement();
        }
      }
    }

    private static bool CanEnlargeAll(ArrayList list)
    {
      foreach (CodeFragment fragment in list)
      {
        if (!fragment.HasNextStatement())
        {
          return false;
        }
      }
      return true;
    }

    private void ScanBlock(IBlock block)
    {
      IStatement[] statements = block.Statements;
      for (int i = 0; i < statements.Length; i++)
      {
        // The single calculator is reused for each start position i of the block.
        myHashCodeCalculator.Initialize(statements, i);
        while (true)
        {
          // Only the shortest run from each start that reaches the minimum complexity is recorded,
          // and the loop ends either way; if the block ends first, that start records nothing.
          if (myHashCodeCalculator.Complexity >= myMinComplexity)
          {
            int hashCode = myHashCodeCalculator.HashCode;
            CodeFragment fragment = myHashCodeCalculator.CodeFragment;
            // The first fragment with a hash stays in myHashtable; the second creates the
            // candidate list holding both, and any later ones are appended to it.
            if (myHashtable.ContainsKey(hashCode))
            {
              ArrayList candidates = (ArrayList) myCandidatesTable[hashCode];
              if (candidates == null)
              {
                candidates = new ArrayList();
                myCandidatesTable[hashCode] = candidates;
                candidates.Add(myHashtable[hashCode]);
              }
              candidates.Add(fragment);
              break;
            }
            else
            {
              myHashtable[hashCode] = fragment;
            }
            break;
          }

          if (!myHashCodeCalculator.AppendNextStatement())
          {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Maps a hash to the first fragment seen with it, across every file scanned so far.
    /// </summary>
    private Hashtable myHashtable = new Hashtable();
    /// <summary>
    /// Maps a hash to an ArrayList of at least two fragments that share it.
    /// </summary>
    private Hashtable myCandidatesTable = new Hashtable();
    /// <summary>
    /// Shared by all ScanBlock calls, so scans must not overlap.
    /// </summary>
    private HashCodeCalculator myHashCodeCalculator = new HashCodeCalculator();

    /// <summary>
    /// Forwards every block, nested ones included, to ScanBlock, since interiors are always
    /// processed.
    /// </summary>
    private class CodeBlocksProcessor : IRecursiveElementProcessor
    {
      private readonly DupCodeSearcher mySearcher;

      public CodeBlocksProcessor(DupCodeSearcher searcher)
      {
        this.mySearcher = searcher;
      }

      public void ProcessBeforeInterior(IElement element)
      {
        if (element is IBlock)
        {
          mySearcher.ScanBlock((IBlock) element);
        }
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
