using System;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Represents an immutable piece of underlying buffer and a <see cref="TextRange"></see> in this piece of buffer.
  /// </summary>
  // keeping this values types as its immutable and reference to any memory consuming object (buffer) will prevent if from gc'ing
  public struct BufferRange
  {
    /// <summary>
    /// Holds only a reference to the buffer; the text itself is not copied.
    /// </summary>
    private IBuffer myBuffer;
    private TextRange myRange;

    /// <summary>
    /// This constructor prepares new instance of this class.
    /// </summary>
    /// <param name="myBuffer">Buffer to hold.</param>
    /// <param name="myRange">Range indicating the delimited part of the <paramref name="myBuffer">buffer</paramref>.</param>
    public BufferRange(IBuffer myBuffer, TextRange myRange)
    {
      this.myBuffer = myBuffer;
      this.myRange = myRange;
    }

    /// <summary>
    /// Copies the range contents to the specified char array at the specified offset.
    /// </summary>
    /// <param name="destinationArray">Char array to copy text to.</param>
    /// <param name="destinationIndex">Array index to copy text to.</param>
    public void CopyTo(char[] destinationArray, int destinationIndex)
    {
      // Copies exactly Range.Length characters, so the destination needs that much room from
      // destinationIndex.
      myBuffer.CopyTo(myRange.StartOffset, destinationArray, destinationIndex, myRange.Length);
    }

    /// <summary>
    /// Returns the text represented by this range.
    /// </summary>
    public string GetText()
    {
      return myBuffer.GetText(myRange);
    }

    /// <summary>
    /// Gets the buffer containing the text.
    /// </summary>
    public IBuffer Buffer
    {
      get
      {
        return myBuffer;
      }
    }

    /// <summary>
    /// Gets the range.
    /// </summary>
    public TextRange Range
    {
      get
      {
        return myRange;
      }
    }
  }
}
