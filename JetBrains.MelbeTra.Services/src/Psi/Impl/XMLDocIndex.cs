/*
 * Maps XML documentation member IDs to the byte ranges of their <member> elements in one doc file,
 * so a lookup re-reads and parses only that element instead of the whole file. ReIndex scans the
 * decoded text once with the XML lexer and turns character positions into byte positions through
 * the running offset calculator. It stores the ranges in a list chained by ID hash. GetXML first
 * calls CheckFile, which rebuilds the index whenever the file's last write time changes. It then
 * seeks each candidate range, decodes it with the encoding detected during indexing and compares
 * the name attribute with the requested ID.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using JetBrains.MelbeTra.Lexing;

using System.Text;

using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Psi.Impl
{
  public class XMLDocIndex
  {
    public XMLDocIndex(string fname)
    {
      myFileName = fname;
      CheckFile();
    }

    /// <summary>
    /// Returns the &lt;member&gt; node whose name attribute equals id, or null when the id is not
    /// indexed, no candidate matches, or reading or parsing fails. Several IDs can share a hash, so
    /// the chain from myHash is walked through item.next until -1, and each candidate's name is
    /// compared exactly.
    /// </summary>
    public XmlNode GetXML(string id)
    {
      CheckFile();

      int hash = id.GetHashCode();
      if (!myHash.ContainsKey(hash))
        return null;
      try
      {
        using (FileStream stream = new FileStream(myFileName, FileMode.Open, FileAccess.Read))
        {
          int index = myHash[hash];
          while (index >= 0)
          {
            IndexItem item = (IndexItem) myIndexItems[index];
            string text = GetText(stream, item.range);
            if (text != null)
            {
              XmlDocument doc = new XmlDocument();
              // Each range covers exactly one member element, so it loads as a standalone document
              // whose root is that member.
              doc.LoadXml(text);
              XmlNode node = doc.SelectSingleNode("member");
              if (node != null)
              {
                XmlAttribute attribute = node.Attributes["name"];
                if (attribute.Name != null)
                  if (attribute.Value == id)
                    return node;
              }
            }
            index = item.next;
          }
        }
      }
      catch
      {
        // can not read out index item for some reason
      }
      return null;
    }

    /// <summary>
    /// Reads exactly range.Length bytes at the recorded byte offset; a short read or a seek error
    /// yields null, and the caller moves on to the next chain item.
    /// </summary>
    private string GetText(FileStream stream, TextRange range)
    {
      byte[] bytes = new byte[range.Length];
      try
      {
        stream.Seek(range.StartOffset, SeekOrigin.Begin);
        int count = stream.Read(bytes, 0, (int)range.Length);
        if (count != range.Length)
          return null;
      }
      catch
      {
        return null;
      }
      // Decoded with the encoding found by DetermineEncoding; ranges begin after any BOM, so these
      // bytes hold no preamble.
      return new string(myEncoder.GetChars(bytes));
    }

    private void CheckFile()
    {
      if (File.Exists(myFileName))
      {
        try
        {
          // Reindexes only when the last write time differs from the one recorded, so an in-place
          // edit is picked up.
          if (myFileStamp != File.GetLastWriteTime(myFileName))
          {
            myHash.Clear();
            myIndexItems.Clear();
            try
            {
              ReIndex();
            }
            catch
            {
              Logger.Assert(false, "Cannot parse file " + myFileName);
            }
          }
          return;
        }
        catch (IOException)
        {
          // doesn't exist
        }
      }
      // Reached when the file is missing or its time cannot be read: the index is emptied and the
      // stamp reset, so a file that appears later gets indexed on the next check.
      myHash.Clear();
      myIndexItems.Clear();
      myFileStamp = DateTime.MinValue;
    }

    /// <summary>
    /// Takes the encoding the XML reader reports after reading the first node, then sets
    /// myPreambleLength to that encoding's BOM length only if the file really begins with those
    /// bytes, otherwise 0.
    /// </summary>
    private void DetermineEncoding(byte[] bytes)
    {
      XmlTextReader reader = new XmlTextReader(new MemoryStream(bytes));
      reader.XmlResolver = null;
      reader.Read();
      myEncoder = reader.Encoding;
      Logger.Assert(myEncoder != null);

      // compare BOM
      myPreambleLength = 0;
      byte[] preamble = myEncoder.GetPreamble();
      if (bytes.Length >= preamble.Length)
      {
        for (int i = 0; i < preamble.Length; i++)
          if (preamble[i] != bytes[i])
            return;
        myPreambleLength = preamble.Length;
      }
    }

    private void ResetByteOffsetCalculator()
    {
      myByteOffset = myPreambleLength;
      myCharOffset = 0;
    }

    /// <summary>
    /// Converts a char offset to a byte offset incrementally by adding the byte count of the chars
    /// since the previous call, so offsets must be requested in nondecreasing order after
    /// ResetByteOffsetCalculator. Example in UTF-8 with a 3-byte BOM and content starting
    /// "&lt;doc&gt;é": offset 6 gives 3 + 5 + 2 = 10, since é takes two bytes.
    /// </summary>
    private int GetByteOffset(char[] buffer, int offset)
    {
      myByteOffset += myEncoder.GetByteCount(buffer, myCharOffset, offset - myCharOffset);
      myCharOffset = offset;
      return myByteOffset;
    }

    private void ReIndex()
    {
      char[] content;
      try
      {
        using (FileStream stream = new FileStream(myFileName, FileMode.Open, FileAccess.Read))
        {
          byte[] bytes = new byte[stream.Length];
          stream.Read(bytes, 0, bytes.Length);
          DetermineEncoding(bytes);
          // The BOM is skipped so that char offset 0 lines up with byte offset myPreambleLength.
          content = myEncoder.GetChars(bytes, myPreambleLength, bytes.Length - myPreambleLength);
        }
      }
      catch
      {
        return;
      }

      XmlLexerGenerated lexer = new XmlLexerGenerated(content);

      // The stamp is recorded only after a successful read; a failed read returns earlier, so the
      // next CheckFile tries again.
      myFileStamp = File.GetLastWriteTime(myFileName);
      
      ResetByteOffsetCalculator();

      int elementStart = 0;
      int attributeOffset = 0;
      bool attributeClosed = false;
      bool isElement = false;
      XmlScannerToken elementTag = new XmlScannerToken();
      XmlScannerToken attributeName = new XmlScannerToken();
      string id = "";
      // A <member> opening tag remembers its ID and start offset, and the matching </member>
      // closing tag emits one index item spanning from the opening '<' to the closing '>'.
      // attributeClosed tells opening (true) from closing (false) tags, and isElement makes only
      // the first name after '<' or '</' count as the element name.
      while (lexer.TokenType >= 0)
      {
        switch (lexer.TokenType)
        {
          case TagStartToken:
            attributeOffset = lexer.TokenStart;
            attributeClosed = true;
            isElement = true;
            break;

          case EndTagStartToken:
            attributeOffset = lexer.TokenStart;
            attributeClosed = false;
            isElement = true;
            break;

          case TagEndToken:
            if (elementTag.Compare("member"))
            {
              if (attributeClosed)
              {
                // The last attribute value seen in the opening tag, with its quotes stripped, is
                // the member ID.
                id = attributeName.GetString();
                elementStart = attributeOffset;
              }
              else
              {
                int hash = id.GetHashCode();
                // Items are prepended: the new item stores the previous head (or -1) as next, and
                // the index returned by ArrayList.Add becomes the head. Two IDs with hash h give
                // item 0 with next -1, then item 1 with next 0, and myHash[h] = 1.
                if (!myHash.ContainsKey(hash))
                  myHash[hash] = -1;
                myHash[hash] = myIndexItems.Add(new IndexItem(new TextRange(
                  GetByteOffset(content, elementStart), GetByteOffset(content, lexer.TokenEnd)), myHash[hash]));
              }
            }
            isElement = false;
            break;

          case NameToken:
            if (isElement)
            {
              isElement = false;
              elementTag = new XmlScannerToken(lexer);
            }
            break;

          case AttributeValueToken:
            attributeName = new XmlScannerToken(lexer);
            break;

          case EmptyTagEndToken:
          case EqualsToken:
            break;
        }
        lexer.Advance();
      }
    }

    /// <summary>
    /// Token type values compared against lexer.TokenType in ReIndex.
    /// </summary>
    private const int TagStartToken = 5;
    private const int EndTagStartToken = 6;
    private const int EmptyTagEndToken = 7;
    private const int TagEndToken = 8;
    private const int AttributeValueToken = 12;
    private const int EqualsToken = 13;
    private const int NameToken = 14;

    private string myFileName;
    private int myByteOffset;
    private int myCharOffset;
    private DateTime myFileStamp = DateTime.MinValue;

    private IntHashTableOfInt myHash = new IntHashTableOfInt();
    private ArrayList myIndexItems = new ArrayList();
    private Encoding myEncoder = Encoding.Default;
    private int myPreambleLength = 0;

    /// <summary>
    /// One indexed member: its byte range in the file and the index of the next item with the same
    /// ID hash, with -1 ending the chain.
    /// </summary>
    struct IndexItem
    {
      public IndexItem(TextRange range, int next)
      {
        this.range = range;
        this.next = next;
      }

      public TextRange range;
      public int next;
    }

    /// <summary>
    /// A token's position in the lexer buffer, kept without building a string; Compare and
    /// GetString read that buffer later.
    /// </summary>
    struct XmlScannerToken
    {
      public XmlScannerToken(ILexer lexer)
      {
        buffer = lexer.Buffer;
        start = lexer.TokenStart;
        length = lexer.TokenEnd - start;
      }

      public void Reset()
      {
        buffer = null;
        length = 0;
      }

      public bool Compare(string value)
      {
        if (value.Length != length)
          return false;
        for (int i = 0; i < length; i++)
          if (value[i] != buffer[start + i])
            return false;
        return true;
      }

      public string GetString()
      {
        // Attribute values arrive with their double quotes, which are dropped here.
        Logger.Assert(length >= 2 && buffer[start] == '"' && buffer[start + length - 1] == '"');
        return new string(buffer, start + 1, length - 2);
      }

      private char[] buffer; 
      private int start;
      private int length;
    }
  }
}
