/*
 * Splits two character ranges into words and single delimiter characters, diffs the two word
 * sequences with the shared Diff.Calc routine, and maps the resulting word-index fragments back to
 * character offsets. Run calls ReIndex on both tokenizers first, because Count, the indexer and
 * WordToOffset read the word list that ReIndex fills. Diff.Calc calls back into Comparer with an
 * old word index and a new word index, and Comparer reads both tokenizers. Words match only when
 * every character is identical.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  internal class ByWordDiff
  {
    /// <summary>
    /// A word is only a character range into the tokenizer's text array. The characters themselves
    /// are not copied.
    /// </summary>
    private struct Word
    {
      private TextRange myRange;

      public TextRange Range
      {
        get
        {
          return myRange;
        }
      }

      public Word(TextRange range)
      {
        myRange = range;
      }
    }

    private class ByWordTokenizer
    {
      static private string ourDelimiters;
      /// <summary>
      /// Built once in the static constructor from the delimiter string, so ReIndex can test each
      /// character with a single lookup.
      /// </summary>
      static private HashSet ourDelimitersHash;

      private readonly char[] myText;
      private readonly TextRange myRange;
      private readonly IgnoreType myIgnoreType;

      static ByWordTokenizer()
      {
        ourDelimiters = "(){}[],./?`~!@#$%^&*-=+|\\;:'\"<>";

        ourDelimitersHash = new HashSet();
        for (int i = 0; i < ourDelimiters.Length; i++)
          ourDelimitersHash.Add(ourDelimiters[i]);
      }

      private ArrayList myWords = new ArrayList();

      public ByWordTokenizer(char[] text, TextRange range, IgnoreType ignoreType)
      {
        myText = text;
        myRange = range;
        myIgnoreType = ignoreType;
      }

      public int Count
      {
        get
        {
          return myWords.Count;
        }
      }

      public char[] Chars
      {
        get
        {
          return myText;
        }
      }

      public Word this[int iWord]
      {
        get
        {
          return (Word) myWords[iWord];
        }
      }

      /// <summary>
      /// Each maximal run of characters between separators becomes one word. Every delimiter
      /// becomes its own one-character word, and so does every whitespace character unless
      /// whitespace is ignored. Example: "a+ b" gives "a", "+", "b" with whitespace ignored, and
      /// "a", "+", " ", "b" otherwise.
      /// </summary>
      public void ReIndex()
      {
        int start = myRange.StartOffset;
        int next = myRange.StartOffset;
        char ch;
        bool isWS;
        while (next < myRange.EndOffset)
        {
          ch = myText[next];
          isWS = char.IsWhiteSpace(ch);
          if (isWS || ourDelimitersHash.Contains(ch))
          {
            if (start < next)
              myWords.Add(new Word(new TextRange(start, next)));
            if (!myIgnoreType.IgnoreWhiteSpaces || !isWS)
              myWords.Add(new Word(new TextRange(next, next + 1)));
            start = next + 1;
          }
          next++;
        }
        // Flushes the word that runs up to the end of the range when no separator follows it.
        if (start < myRange.EndOffset)
        {
          myWords.Add(new Word(new TextRange(start, myRange.EndOffset)));
        }
      }

      /// <summary>
      /// Converts a half-open word-index range into character offsets, from the start of its first
      /// word to the end of its last word. An empty range becomes an empty range at the end of the
      /// preceding word, or at the range start when it is at index 0. Example: words "a"[0,1),
      /// "+"[1,2), "b"[3,4) map [1,3) to [1,4) and map empty 2 to offset 2.
      /// </summary>
      public TextRange WordToOffset(TextRange range)
      {
        if (range.Length == 0)
        {
          if (range.StartOffset == 0)
            return new TextRange(myRange.StartOffset);
          return new TextRange(this[range.StartOffset - 1].Range.EndOffset);
        }
        return new TextRange(
          this[range.StartOffset].Range.StartOffset,
          this[range.EndOffset - 1].Range.EndOffset);
      }
    }

    private ByWordTokenizer myOldWords;
    private ByWordTokenizer myNewWords;

    public ByWordDiff(char[] textOld, TextRange rangeOld, char[] textNew, TextRange rangeNew, IgnoreType ignoreType)
    {
      myOldWords = new ByWordTokenizer(textOld, rangeOld, ignoreType);
      myNewWords = new ByWordTokenizer(textNew, rangeNew, ignoreType);
    }

    public WordDiffFragment[] Run()
    {
      myOldWords.ReIndex();
      myNewWords.ReIndex();

      DiffFragment[] fragments = JetBrains.MelbeTra.Vcs.Diff.Impl.Diff.Calc(myOldWords.Count, myNewWords.Count, new DiffComparer(Comparer));

      ArrayList wordFragments = new ArrayList();
      for (int i = 0; i < fragments.Length; i++)
      {
        DiffFragment df = fragments[i];
        WordDiffFragment wf = new WordDiffFragment(
          myOldWords.WordToOffset( df.Range(DiffSide.OLD) ),
          myNewWords.WordToOffset( df.Range(DiffSide.NEW) ),
          df.Type );
        wordFragments.Add(wf);
      }
      return (WordDiffFragment[]) wordFragments.ToArray(typeof(WordDiffFragment));
    }

    /// <summary>
    /// Checks the lengths first so the character loop below can never run past the shorter word.
    /// </summary>
    private bool Comparer(int x, int y)
    {
      Word wo = myOldWords[x];
      Word wn = myNewWords[y];

      if (wo.Range.Length != wn.Range.Length)
        return false;
      char[] otext = myOldWords.Chars;
      char[] ntext = myNewWords.Chars;
      int floop = wo.Range.StartOffset;
      int nloop = wn.Range.StartOffset;
      int i = 0;
      while (i < wo.Range.Length)
      {
        if (otext[floop++] != ntext[nloop++])
          return false;
        i++;
      }
      return true;
    }
  }
}
