/*
 * Declares a source of exported text that raises TextChanged when that text changes.
 */
using System;

namespace MelbeTra.FindResults.TextExport
{
  public interface ITextExporter
  {
    string Text { get; }
    event EventHandler TextChanged;
  }
}
