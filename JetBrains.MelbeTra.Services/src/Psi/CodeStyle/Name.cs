using System;
using System.Collections;
using System.Text;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// One word of an identifier: its text in lower case and the case it is written in.
  /// </summary>
  public class Word
  {
    private readonly string myText;
    private readonly WordCase myCase;

    public Word(string text) : this(text.ToLower(), CaseOf(text))
    {
    }

    private Word(string lowerText, WordCase wordCase)
    {
      myText = lowerText;
      myCase = wordCase;
    }

    public string Text
    {
      get { return myText; }
    }

    public WordCase Case
    {
      get { return myCase; }
    }

    public Word ChangeCase(WordCase wordCase)
    {
      return new Word(myText, wordCase);
    }

    /// <summary>
    /// The word in its case: "Name", "name" or "NAME".
    /// </summary>
    public string FormattedText
    {
      get { return ToString(); }
    }

    public Word ToPlural()
    {
      return new Word(NamingUtil.GetPlural(myText), myCase);
    }

    public Word ToSingular()
    {
      return new Word(NamingUtil.GetSingular(myText), myCase);
    }

    /// <summary>
    /// A one-letter capital is CamelCase ("I" of "IFormatter"); a longer all-capital word is
    /// UpperCase.
    /// </summary>
    private static WordCase CaseOf(string text)
    {
      if (text.Length == 0 || !char.IsUpper(text[0]))
        return WordCase.LowerCase;
      if (text.Length > 1 && text.ToUpper() == text && text.ToLower() != text)
        return WordCase.UpperCase;
      return WordCase.CamelCase;
    }

    public override string ToString()
    {
      switch (myCase)
      {
        case WordCase.UpperCase:
          return myText.ToUpper();
        case WordCase.CamelCase:
          return myText.Length == 0 ? myText : char.ToUpper(myText[0]) + myText.Substring(1);
        default:
          return myText;
      }
    }
  }

  /// <summary>
  /// An identifier split into words at case changes: "SimpleIdentifier" gives "simple" and
  /// "identifier", "IFormatter" gives "i" and "formatter", "DoubleWORD" gives "double" and "word".
  /// ToString writes the words back in their cases.
  /// </summary>
  public class Name
  {
    private Word[] myWords;

    public Name(string identifier)
    {
      myWords = Split(identifier);
    }

    public Name(Word[] words)
    {
      myWords = words;
    }

    public Word[] Words
    {
      get { return myWords; }
    }

    public Name CutFirstWord()
    {
      if (myWords.Length == 0)
        return this;
      Word[] words = new Word[myWords.Length - 1];
      System.Array.Copy(myWords, 1, words, 0, words.Length);
      return new Name(words);
    }

    /// <summary>
    /// The last word is made singular: "customerNames" gives "customerName".
    /// </summary>
    public Name ToSingular()
    {
      if (myWords.Length == 0)
        return this;
      Word[] words = (Word[]) myWords.Clone();
      words[words.Length - 1] = words[words.Length - 1].ToSingular();
      return new Name(words);
    }

    /// <summary>
    /// The last word is made plural: "customerName" gives "customerNames".
    /// </summary>
    public Name ToPlural()
    {
      if (myWords.Length == 0)
        return this;
      Word[] words = (Word[]) myWords.Clone();
      words[words.Length - 1] = words[words.Length - 1].ToPlural();
      return new Name(words);
    }

    /// <summary>
    /// Puts the prefix before the name as its first word, kept as written (so "m_" stays one
    /// word), in firstWordCase; the words after it take intermediateWordCase.
    /// </summary>
    public void AddPrefix(string prefix, WordCase firstWordCase, WordCase intermediateWordCase)
    {
      if (prefix == null || prefix.Length == 0)
        return;
      Word[] words = new Word[myWords.Length + 1];
      words[0] = new Word(prefix).ChangeCase(firstWordCase);
      for (int i = 0; i < myWords.Length; i++)
        words[i + 1] = myWords[i].ChangeCase(intermediateWordCase);
      myWords = words;
    }

    /// <summary>
    /// Puts the suffix after the name as its last word, in the given case.
    /// </summary>
    public void AddSuffix(string suffix, WordCase wordCase)
    {
      if (suffix == null || suffix.Length == 0)
        return;
      Word[] words = new Word[myWords.Length + 1];
      myWords.CopyTo(words, 0);
      words[myWords.Length] = new Word(suffix).ChangeCase(wordCase);
      myWords = words;
    }

    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();
      foreach (Word word in myWords)
        builder.Append(word.ToString());
      return builder.ToString();
    }

    /// <summary>
    /// A word starts at a capital that follows a lower-case letter or a digit, and at the last
    /// capital of a run of capitals that a lower-case letter follows. Characters that are no letter
    /// or digit (the underscore) separate words and are dropped.
    /// </summary>
    private static Word[] Split(string identifier)
    {
      ArrayList words = new ArrayList();
      int start = -1;
      for (int i = 0; i < identifier.Length; i++)
      {
        char c = identifier[i];
        if (!char.IsLetterOrDigit(c))
        {
          if (start >= 0)
            words.Add(new Word(identifier.Substring(start, i - start)));
          start = -1;
          continue;
        }
        if (start < 0)
        {
          start = i;
          continue;
        }
        char prev = identifier[i - 1];
        bool boundary = char.IsUpper(c) && (char.IsLower(prev) || char.IsDigit(prev));
        if (!boundary && char.IsUpper(c) && char.IsUpper(prev) && i + 1 < identifier.Length && char.IsLower(identifier[i + 1]))
          boundary = true;
        if (boundary)
        {
          words.Add(new Word(identifier.Substring(start, i - start)));
          start = i;
        }
      }
      if (start >= 0)
        words.Add(new Word(identifier.Substring(start)));
      return (Word[]) words.ToArray(typeof (Word));
    }
  }
  /// <summary>
  /// Order of suggested names: the more specific name (more words) first, then alphabetically by
  /// the formatted text, so "codeCompletionContext" comes before "completionContext" and "context".
  /// </summary>
  public class NameComparer : IComparer
  {
    public static readonly NameComparer INSTANCE = new NameComparer();

    private NameComparer()
    {
    }

    public int Compare(object x, object y)
    {
      Name name1 = (Name) x;
      Name name2 = (Name) y;
      if (name1.Words.Length != name2.Words.Length)
        return name2.Words.Length - name1.Words.Length;
      return String.CompareOrdinal(name1.ToString(), name2.ToString());
    }
  }
}
