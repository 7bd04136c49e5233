using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  public sealed partial class RenameUtil
  {
    /// <summary>
    /// Links a word of the old type name (SourceWord) to the word of the variable name it occurs at
    /// (DestinationWord); Plural marks a plural occurrence.
    /// </summary>
    private struct WordMatch
    {
      public int SourceWord;
      public int DestinationWord;
      public bool Plural;

      public WordMatch(int sourceWord, int destinationWord) : this(sourceWord, destinationWord, false)
      {
      }
 
      public WordMatch(int sourceWord, int destinationWord, bool plural)
      {
        this.SourceWord = sourceWord;
        this.DestinationWord = destinationWord;
        this.Plural = plural;
      }
    }

    /// <summary>
    /// Word is an index into the old type name's words; ChangedTo holds the words that replace it.
    /// </summary>
    public struct Change
    {
      public int Word;
      public Word[] ChangedTo;

      public Change(int word, Word[] changedTo)
      {
        this.Word = word;
        this.ChangedTo = changedTo;
      }
     }
  
    private RenameUtil()
    {
    }

    public static string SuggestName(string oldTypeName, string newTypeName, string oldName)
    {
      return SuggestName(NamingUtil.GetBaseNameFromTypeName(oldTypeName), NamingUtil.GetBaseNameFromTypeName(newTypeName), new Name(oldName)).ToString();
    }

    public static Name MakeNameFromFQName(string fqName)
    {
      string[] strings = StringUtil.FullySplitFQName(fqName);
      Word[] words = new Word[strings.Length];
      for (int i=0; i < strings.Length; i++)
      {
        string s = strings[i];
        words[i] = new Word(s);
      }
      return new Name(words);
    }

    public static string MakeFQNameFromWords(Word[] words)
    {
      string[] strings = new string[words.Length];
      for (int i = 0; i < words.Length; i++)
      {
        Word word = words[i];
        strings[i] = word.FormattedText;
      }
      return StringUtil.MakeFQName(strings);
    }

    /// <summary>
    /// Rewrites the words of oldName that came from the old type name using the changes between the
    /// type names; words with no match are copied unchanged.
    /// </summary>
    public static Name SuggestName(Name oldTypeName, Name newTypeName, Name oldName)
    {
      WordMatch[] matches = GetMatchingWords( oldTypeName, oldName);
      Change[] changes = GetChanges(oldTypeName, newTypeName);

      ArrayList newWords = new ArrayList();

      for (int name1Index = 0; name1Index < oldName.Words.Length; name1Index++)
      {
        bool copyWords = false;
        
        for (int i = 0; i < matches.Length; i++)
        {
          if (matches[i].DestinationWord == name1Index)
            for (int j = 0; j < changes.Length; j++)
            {
              if (changes[j].Word == matches[i].SourceWord)
              {
                Word[] words = (Word[]) changes[j].ChangedTo.Clone();
                if (words.Length > 0)
                {
                  // The first replacement word takes the case of the word it replaces, so a
                  // lower-case leading word stays lower case.
                  words[0] = words[0].ChangeCase(oldName.Words[name1Index].Case);
                  Name name = new Name(words);
                  if (matches[i].Plural)
                    name = name.ToPlural();
                  newWords.AddRange(name.Words);
                }
                // A match with an empty replacement still counts as handled, so that word is
                // deleted from the result.
                copyWords = true;
              }
            }
          }

          if (!copyWords)
            newWords.Add(oldName.Words[name1Index]);
      }
      return new Name( (Word[]) newWords.ToArray(typeof(Word)));
    }
    
    /// <summary>
    /// Word-level difference between two type names. The words both names share in order (longest
    /// common subsequence, compared by text) stay; each run of old words between them becomes one
    /// Change: its first word is replaced by the run of new words in the same gap, and any further
    /// old words in the run are replaced by nothing. New words inserted where no old word was
    /// removed are attached to the next kept old word (or to the last one at the end), so "Foo" to
    /// "BarFoo" gives the change Foo -> Bar Foo.
    /// </summary>
    private static Change[] GetChanges(Name oldName, Name newName)
    {
      Word[] oldWords = oldName.Words;
      Word[] newWords = newName.Words;
      int n = oldWords.Length;
      int m = newWords.Length;

      // lcs[i, j] is the length of the common subsequence of oldWords[i..] and newWords[j..].
      int[,] lcs = new int[n + 1, m + 1];
      for (int i = n - 1; i >= 0; i--)
        for (int j = m - 1; j >= 0; j--)
        {
          if (oldWords[i].Text == newWords[j].Text)
            lcs[i, j] = lcs[i + 1, j + 1] + 1;
          else
            lcs[i, j] = Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
        }

      ArrayList changes = new ArrayList();
      ArrayList removed = new ArrayList();
      ArrayList inserted = new ArrayList();
      int oi = 0;
      int ni = 0;
      while (oi < n || ni < m)
      {
        if (oi < n && ni < m && oldWords[oi].Text == newWords[ni].Text)
        {
          FlushGap(changes, removed, inserted, oldWords, oi, true);
          oi++;
          ni++;
        }
        else if (ni < m && (oi == n || lcs[oi, ni + 1] >= lcs[oi + 1, ni]))
          inserted.Add(newWords[ni++]);
        else
          removed.Add(oi++);
      }
      FlushGap(changes, removed, inserted, oldWords, n, false);
      return (Change[]) changes.ToArray(typeof(Change));
    }

    /// <summary>
    /// Turns the pending gap into changes; keptIndex is the old word that follows the gap (or n at
    /// the end of the name).
    /// </summary>
    private static void FlushGap(ArrayList changes, ArrayList removed, ArrayList inserted, Word[] oldWords, int keptIndex, bool beforeKept)
    {
      if (removed.Count > 0)
      {
        changes.Add(new Change((int) removed[0], (Word[]) inserted.ToArray(typeof(Word))));
        for (int i = 1; i < removed.Count; i++)
          changes.Add(new Change((int) removed[i], new Word[0]));
      }
      else if (inserted.Count > 0)
      {
        ArrayList words = new ArrayList();
        if (beforeKept)
        {
          words.AddRange(inserted);
          words.Add(oldWords[keptIndex]);
          changes.Add(new Change(keptIndex, (Word[]) words.ToArray(typeof(Word))));
        }
        else if (keptIndex > 0)
        {
          // Appended at the end: attach to the last old word, unless it already changed.
          int last = keptIndex - 1;
          bool lastChanged = false;
          foreach (Change change in changes)
            if (change.Word == last)
              lastChanged = true;
          if (!lastChanged)
          {
            words.Add(oldWords[last]);
            words.AddRange(inserted);
            changes.Add(new Change(last, (Word[]) words.ToArray(typeof(Word))));
          }
        }
      }
      removed.Clear();
      inserted.Clear();
    }

    /// <summary>
    /// Searches right to left, and each match narrows the search to words before it, so matches
    /// keep their order and no variable-name word is matched twice.
    /// </summary>
    private static WordMatch[] GetMatchingWords(Name name1, Name name2)
    {
      int wordStartIndex = name2.Words.Length;
      ArrayList matches = new ArrayList();
      for (int j = name1.Words.Length - 1; j >= 0; j--)
      {
        bool plural;
        int index = FindWordIn(name2, name1.Words[j], wordStartIndex, out plural);
        if (index >= 0)
        {
          matches.Add( new WordMatch(j, index, plural));
          wordStartIndex = index;
        }
      }

      return (WordMatch[]) matches.ToArray(typeof(WordMatch));
    }

    /// <summary>
    /// Checks only words below startIndex, from the right; an exact match is tried before the
    /// plural form at each position.
    /// </summary>
    private static int FindWordIn(Name name, Word word, int startIndex, out bool plural)
    {
      plural = false;
      for (int i = startIndex - 1; i >= 0; i--)
      {
        if (name.Words[i].Text.Equals(word.Text))
        {
          plural = false;
          return i;
        }
        else if (name.Words[i].Text.Equals(word.ToPlural().Text))
        {
          plural = true;
          return i;
        }
      }
      return -1;
    }
  }
}
