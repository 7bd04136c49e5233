/*
 * Keeps an editable text in one char array, where the first Length chars are the text and the rest
 * is spare room. Insert, Remove, SetText and both public Replace overloads turn their new text
 * into a char array and pass it to the private Replace. That method checks the range, grows the
 * array if needed, shifts the tail and writes the new chars.
 */
using System;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// An editable text held in one char array that grows as needed; the text always starts at index
  /// 0 of the array.
  /// </summary>
  public class ArrayBuffer : IEditableBuffer
  {
    /// <summary>
    /// Only the first myLength chars are text; chars past them are spare capacity and may still
    /// hold leftovers of earlier edits.
    /// </summary>
    private char[] myChars;
    private int myLength;

    public ArrayBuffer(int capacity)
    {
      myChars = new char[capacity];
    }

    public ArrayBuffer(string text) : this(text.ToCharArray())
    {
    }

    public ArrayBuffer(char[] text)
    {
      // Cloned so that later edits never write into the caller's array.
      myChars = (char[]) text.Clone();
      myLength = text.Length;
    }

    /// <summary>
    /// Sized exactly to the source, so the first edit that adds text has to grow the array.
    /// </summary>
    public ArrayBuffer(IBuffer buffer) : this(buffer.Length)
    {
      buffer.CopyTo(0, myChars, 0, buffer.Length);
      myLength = buffer.Length;
    }

    public int Length
    {
      get { return myLength; }
    }

    /// <summary>
    /// The text as an array of exactly Length chars. The buffer keeps using this array, so it
    /// changes with later edits.
    /// </summary>
    public char[] Buffer
    {
      get
      {
        if (myChars.Length != myLength)
        {
          char[] chars = new char[myLength];
          Array.Copy(myChars, chars, myLength);
          myChars = chars;
        }
        return myChars;
      }
    }

    public char this[int i]
    {
      get
      {
        // Checked against myLength rather than the array's size, since chars past the text are
        // spare room.
        if (i < 0 || i >= myLength)
          throw new IndexOutOfRangeException();
        return myChars[i];
      }
    }

    public string GetText()
    {
      return new string(myChars, 0, myLength);
    }

    public string GetText(TextRange from)
    {
      CheckRange(from.StartOffset, from.Length);
      return new string(myChars, from.StartOffset, from.Length);
    }

    public void CopyTo(int sourceIndex, char[] destinationArray, int destinationIndex, int length)
    {
      CheckRange(sourceIndex, length);
      Array.Copy(myChars, sourceIndex, destinationArray, destinationIndex, length);
    }

    public void Insert(int offset, string text)
    {
      Replace(offset, 0, text);
    }

    public void Remove(int offset, int length)
    {
      Replace(offset, length, "");
    }

    public void Replace(int offset, int length, string newText)
    {
      char[] chars = newText.ToCharArray();
      Replace(offset, length, chars, 0, chars.Length);
    }

    public void Replace(int offset, int length, BufferRange newText)
    {
      char[] chars = new char[newText.Range.Length];
      newText.CopyTo(chars, 0);
      Replace(offset, length, chars, 0, chars.Length);
    }

    public void SetText(string text)
    {
      Replace(0, myLength, text);
    }

    private void Replace(int offset, int length, char[] chars, int start, int count)
    {
      CheckRange(offset, length);
      int newLength = myLength - length + count;
      if (newLength > myChars.Length)
      {
        // Grows to at least double the size, so repeated appends copy rarely. For example, "abcd"
        // with capacity 4 and Replace(1, 2, "XYZ") gives newLength 5 and a new array of 8.
        char[] grown = new char[Math.Max(newLength, myChars.Length * 2)];
        Array.Copy(myChars, grown, myLength);
        myChars = grown;
      }
      // The tail moves before the new chars are written, else they would overwrite tail chars not
      // yet moved. In the example, "d" goes from index 3 to 4, then "XYZ" fills indexes 1 to 3,
      // giving "aXYZd".
      Array.Copy(myChars, offset + length, myChars, offset + count, myLength - offset - length);
      Array.Copy(chars, start, myChars, offset, count);
      myLength = newLength;
    }

    private void CheckRange(int offset, int length)
    {
      // An empty range at offset == myLength passes, which lets Insert append at the end.
      if (offset < 0 || length < 0 || offset + length > myLength)
        throw new ArgumentOutOfRangeException("offset", "(" + offset + "," + (offset + length) + ") is outside the text of length " + myLength);
    }
  }
}
