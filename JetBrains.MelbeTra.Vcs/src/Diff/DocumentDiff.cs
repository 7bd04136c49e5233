/*
 * Computes a line-by-line diff of two documents and refines modified blocks word by word. Run
 * reindexes both DocumentModels, which snapshots the characters and builds one hashed record per
 * kept line. It then runs Diff.Calc over the record indices with a comparer chosen by IgnoreType.
 * Each index fragment becomes a LineDiffFragment that holds character offsets and document line
 * numbers, and for MODIFIED blocks also word fragments from ByWordDiff. A MODIFIED block in which
 * the word diff finds no change is reported as EQUAL.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  /// <summary>
  /// The base ranges are character offsets. OldLineRange and NewLineRange are document line numbers
  /// that stay InvalidRange until DocumentDiff.Run sets them. WordFragments is empty unless a
  /// modified block was refined.
  /// </summary>
  internal class LineDiffFragment : DiffFragment
  {
    private TextRange myOldLineRange;
    private TextRange myNewLineRange;
    private WordDiffFragment[] myWordFragments;

    public LineDiffFragment(TextRange rangeOld, TextRange rangeNew, DiffFragmentType fragmentType)
      : base(rangeOld, rangeNew, fragmentType)
    {
      myOldLineRange = TextRange.InvalidRange;
      myNewLineRange = TextRange.InvalidRange;

      myWordFragments = new WordDiffFragment[0];
    }

    public TextRange OldLineRange
    {
      get
      {
        return myOldLineRange;
      }
      set
      {
        myOldLineRange = value;
      }
    }

    public TextRange NewLineRange
    {
      get
      {
        return myNewLineRange;
      }
      set
      {
        myNewLineRange = value;
      }
    }

    public WordDiffFragment[] WordFragments
    {
      get
      {
        return myWordFragments;
      }
      set
      {
        myWordFragments = value;
      }
    }
  }

  internal class DocumentDiff
  {
    public static object DiffType = new object();
    /// <summary>
    /// Holds one kept line: its character range, its hash, and its line index in the document. That
    /// index differs from the record index once blank lines have been skipped.
    /// </summary>
    private struct DocumentLineRecord
    {
      private readonly TextRange myRange;
      private readonly uint myHash;
      private readonly int myActualLine;

      public TextRange Range
      {
        get
        {
          return myRange;
        }
      }

      public uint Hash
      {
        get
        {
          return myHash;
        }
      }

      public int ActualLine
      {
        get
        {
          return myActualLine;
        }
      }

      public DocumentLineRecord(TextRange range, uint hash, int actualLine)
      {
        myRange = range;
        myHash = hash;
        myActualLine = actualLine;
      }
    }

    private class DocumentModel
    {
      private readonly IDocument myDocument;
      private readonly IgnoreType myIgnoreType;
      private int myLineCount = 0;
      private char[] myChars = null;
      private ArrayList myRecords = null;

      public DocumentModel(IDocument document, IgnoreType ignoreType)
      {
        myDocument = document;
        myIgnoreType = ignoreType;
      }

      public IDocument Document
      {
        get
        {
          return myDocument;
        }
      }
      
      public char[] Chars
      {
        get
        {
          return myChars;
        }
      }

      public int LineCount
      {
        get
        {
          return myLineCount;
        }
      }

      public DocumentLineRecord this[int iLine]
      {
        get
        {
          return (DocumentLineRecord) myRecords[iLine];
        }
      }

      /// <summary>
      /// The hash shifts left one bit and adds each character code, and uint overflow simply wraps.
      /// Example: "ab" gives 97, then 194 + 98 = 292. When whitespace is ignored, whitespace
      /// characters are left out of the hash. Equal hashes do not prove equal lines, so the
      /// comparers still compare the characters.
      /// </summary>
      public void ReIndex()
      {
        myChars = myDocument.GetChars();

        myRecords = new ArrayList();
        for (int i = 0; i<myDocument.GetLineCount(); i++)
        {
          int start = myDocument.GetLineStartOffset(i);
          int end = myDocument.GetLineEndOffset(i);
          // Only truly empty lines are skipped here, so a line containing only spaces is kept.
          if (myIgnoreType.IgnoreBlankLine && start == end)
            continue;

          uint hash = 0;
          if (myIgnoreType.IgnoreWhiteSpaces)
          {
            for (int j = start; j < end; j++)
            {
              char ch = myChars[j];
              if (!char.IsWhiteSpace(ch))
                hash = (hash << 1) + Convert.ToUInt16(ch);
            }
          }
          else
          {
            for (int j = start; j < end; j++)
            {
              hash = (hash << 1) + Convert.ToUInt16(myChars[j]);
            }
          }
          myRecords.Add(new DocumentLineRecord(new TextRange(start, end), hash, i));
        }
        // LineCount counts records, not document lines, and it is the length handed to Diff.Calc.
        myLineCount = myRecords.Count;
      }

      /// <summary>
      /// Maps a record-index range to character offsets, from the start of the first record to the
      /// end of the last. An empty range past the last record becomes an empty range at the end of
      /// the text; otherwise it becomes an empty range at the start of that record.
      /// </summary>
      public TextRange LineToOffset(TextRange range)
      {
        if (range.Length == 0)
        {
          if (range.StartOffset >= myLineCount)
            return new TextRange(myChars.Length);
          return new TextRange(
            this[range.StartOffset].Range.StartOffset);
        }
        return new TextRange(
          this[range.StartOffset].Range.StartOffset,
          this[range.EndOffset - 1].Range.EndOffset);
      }

      /// <summary>
      /// Maps record indices to document line numbers. The end is the last record's line plus one,
      /// so skipped blank lines inside the range are included. An empty range past the end becomes
      /// the document's line count, which CalcCanvasRange treats as the position after the last
      /// line.
      /// </summary>
      public TextRange ActualLineRange(TextRange range)
      {
        if (range.Length == 0)
        { 
          if (range.StartOffset >= myLineCount)
            return new TextRange(myDocument.GetLineCount());
          return new TextRange(
            this[range.StartOffset].ActualLine);
        }
        return new TextRange(
          this[range.StartOffset].ActualLine,
          this[range.EndOffset - 1].ActualLine + 1);
      }
    }

    private readonly DocumentModel myOldModel;
    private readonly DocumentModel myNewModel;
    private readonly IgnoreType myIgnoreType;

    public DocumentDiff(IDocument docOld, IDocument docNew, IgnoreType ignoreType)
    {
      myOldModel = new DocumentModel(docOld, ignoreType);
      myNewModel = new DocumentModel(docNew, ignoreType);
      myIgnoreType = ignoreType;
    }

    public LineDiffFragment[] Run()
    {
      myOldModel.ReIndex();
      myNewModel.ReIndex();

      DiffFragment[] fragments = 
        JetBrains.MelbeTra.Vcs.Diff.Impl.Diff.Calc(myOldModel.LineCount, myNewModel.LineCount,
        myIgnoreType.IgnoreWhiteSpaces
        ? new DiffComparer(IgnoreSpaceComparer)
        : new DiffComparer(Comparer));

      ArrayList lineFragments = new ArrayList();
      for (int i = 0; i < fragments.Length; i++)
      {
        DiffFragment fragment = fragments[i];

        TextRange olr = fragment.Range(DiffSide.OLD);
        TextRange nlr = fragment.Range(DiffSide.NEW);
        // A fragment that is empty on both sides has nothing to show and is dropped.
        if (olr.Length == 0 && nlr.Length == 0)
        {
          Logger.Assert(fragment.Type == DiffFragmentType.EQUAL);
          continue;
        }

        TextRange or = myOldModel.LineToOffset(olr);
        TextRange nr = myNewModel.LineToOffset(nlr);

        LineDiffFragment lineFragment = new LineDiffFragment(or, nr, fragment.Type);

        if (fragment.Type == DiffFragmentType.MODIFIED)
        {
          // The word diff runs over the exact character ranges of the modified block, using the
          // same whitespace setting.
          ByWordDiff byWordDiff = new ByWordDiff(
            myOldModel.Chars, or,
            myNewModel.Chars, nr,
            myIgnoreType);
          WordDiffFragment[] wf = byWordDiff.Run();
          
          bool needModified = false;
          foreach (WordDiffFragment fra in wf) {
            if (fra.Type != DiffFragmentType.EQUAL) {
              needModified = true;
              break;
            }
          }

          if (needModified) {
            lineFragment.WordFragments = wf;
          } else {
            // The replacement fragment is EQUAL and keeps empty word fragments. Its line ranges
            // are still set below.
            lineFragment = new LineDiffFragment(or, nr, DiffFragmentType.EQUAL);
          }
        }

        lineFragment.OldLineRange = myOldModel.ActualLineRange(olr);
        lineFragment.NewLineRange = myNewModel.ActualLineRange(nlr);

        lineFragments.Add(lineFragment);
      }
      return (LineDiffFragment[]) lineFragments.ToArray(typeof(LineDiffFragment));
    }

    /// <summary>
    /// Compares the hash and the length first as a cheap filter, then compares the characters one
    /// by one.
    /// </summary>
    private bool Comparer(int x, int y)
    {
      DocumentLineRecord lo = myOldModel[x];
      DocumentLineRecord ln = myNewModel[y];

      if (lo.Hash != ln.Hash || lo.Range.Length != ln.Range.Length)
        return false;
      char[] otext = myOldModel.Chars;
      char[] ntext = myNewModel.Chars;
      int floop = lo.Range.StartOffset;
      int nloop = ln.Range.StartOffset;
      int i = 0;
      while (i < lo.Range.Length)
      {
        if (otext[floop++] != ntext[nloop++])
          return false;
        i++;
      }
      return true;
    }

    /// <summary>
    /// Compares the two lines' non-whitespace characters in order. NextChar returns '\0' at the end
    /// of a line, and the lines are equal only if both run out together. Example: "a b" against
    /// "ab" gives a/a, b/b, then \0/\0, which is true.
    /// </summary>
    private bool IgnoreSpaceComparer(int x, int y)
    {
      DocumentLineRecord lo = myOldModel[x];
      DocumentLineRecord ln = myNewModel[y];

      if (lo.Hash != ln.Hash)
        return false;
      char[] otext = myOldModel.Chars;
      char[] ntext = myNewModel.Chars;
      int floop = lo.Range.StartOffset;
      int nloop = ln.Range.StartOffset;
      char ochar, nchar;
      do
      {
        ochar = NextChar(otext, lo.Range.EndOffset, ref floop);
        nchar = NextChar(ntext, ln.Range.EndOffset, ref nloop);

        if (ochar != nchar)
          return false;
      } while (ochar != '\0' && nchar != '\0');

      return ochar == nchar;
    }

    /// <summary>
    /// Advances offset past any whitespace and past the character it returns. It returns '\0' once
    /// the limit is reached.
    /// </summary>
    private char NextChar(char[] chars, int limit, ref int offset)
    {
      while (offset < limit)
      {
        char ch = chars[offset++];
        if (!char.IsWhiteSpace(ch))
          return ch;
      }
      return '\0';
    }
  }

  /// <summary>
  /// Holds the two comparison options as an immutable pair. It is shared by line indexing, the line
  /// comparers and word tokenizing.
  /// </summary>
  public class IgnoreType
  {
    private readonly bool myIgnoreWhiteSpaces;
    private readonly bool myIgnoreBlankLine;

    public IgnoreType(bool ignoreWhiteSpaces, bool ignoreBlankLine)
    {
      myIgnoreWhiteSpaces = ignoreWhiteSpaces;
      myIgnoreBlankLine = ignoreBlankLine;
    }

    public bool IgnoreWhiteSpaces
    {
      get
      {
        return myIgnoreWhiteSpaces;
      }
    }

    public bool IgnoreBlankLine
    {
      get
      {
        return myIgnoreBlankLine;
      }
    }
  }
}
