using System;
using System.Collections;
using System.IO;
using System.Text;

namespace JetBrains.MelbeTra.TestFramework
{
  /// <summary>
  /// Strips named position markers such as {caret}, {source1} or {on:Some:text} from test files:
  /// each file is copied without them to the temporary folder, and each marker's name keeps the
  /// positions (in the copy) where it stood. A brace that does not open a valid name stays text.
  /// </summary>
  public class NamedPositionsProcessor
  {
    private readonly Hashtable myPositions = new Hashtable();
    private readonly Hashtable myProcessedFiles = new Hashtable();

    /// <summary>
    /// A name is a letter or '_' followed by letters, digits, '_' and ':'.
    /// </summary>
    protected virtual bool IsValidNameChar(char c, bool first)
    {
      return Char.IsLetter(c) || c == '_' || (!first && (Char.IsDigit(c) || c == ':'));
    }

    public void Process(string file)
    {
      string text;
      using (StreamReader reader = new StreamReader(file))
        text = reader.ReadToEnd();
      string processedFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(file));
      StringBuilder result = new StringBuilder(text.Length);
      for (int i = 0; i < text.Length; i++)
      {
        int end = i + 1;
        if (text[i] == '{')
          while (end < text.Length && IsValidNameChar(text[end], end == i + 1))
            end++;
        if (end > i + 1 && end < text.Length && text[end] == '}')
        {
          string name = text.Substring(i + 1, end - i - 1);
          ArrayList positions = (ArrayList) myPositions[name];
          if (positions == null)
            myPositions[name] = positions = new ArrayList();
          positions.Add(new CaretPosition(processedFile, result.Length));
          i = end;
        }
        else
          result.Append(text[i]);
      }
      using (StreamWriter writer = new StreamWriter(processedFile))
        writer.Write(result.ToString());
      myProcessedFiles[file] = processedFile;
    }

    public ICollection PositionNames
    {
      get { return myPositions.Keys; }
    }

    /// <summary>
    /// The positions of the name, in the order of the files and of the text.
    /// </summary>
    public ICollection Positions(string name)
    {
      ArrayList positions = (ArrayList) myPositions[name];
      return positions == null ? new ArrayList() : positions;
    }

    public string GetProcessedFilePath(string file)
    {
      return (string) myProcessedFiles[file];
    }

    public ICollection GetProcessedFiles()
    {
      return myProcessedFiles.Values;
    }

    /// <summary>
    /// Deletes the copies.
    /// </summary>
    public void Shutdown()
    {
      foreach (string file in myProcessedFiles.Values)
        File.Delete(file);
      myProcessedFiles.Clear();
    }
  }
}
