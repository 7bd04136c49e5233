/*
 * Declares a readable character buffer with length, text, indexed access and copying, plus an
 * editable extension adding insert, remove, replace and whole-text set operations.
 */
namespace JetBrains.MelbeTra.Util
{
  public interface IBuffer
  {
    int Length { get; }
    string GetText();
    string GetText(TextRange from);
    char this[int i] { get; }

    void CopyTo(int sourceIndex, char[] destinationArray,
                int destinationIndex, int length);
  }

  public interface IEditableBuffer: IBuffer
  {
    void Insert(int offset, string text);
    void Remove(int offset, int length);
    void Replace(int offset, int length, string newText);
    void Replace(int offset, int length, BufferRange newText);
    void SetText(string text);
  }
}
