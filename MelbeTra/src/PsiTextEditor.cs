/*
 * Declares a disposable editor wrapper that reads text, gets or sets a selection range, and
 * signals text changes.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using TextRange = JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra
{
  public delegate void TextChangeHandler();

  internal interface IPsiTextEditor : IDisposable
  {
    string GetText();
    TextRange GetSelection();
    void Select(TextRange tr);

    event TextChangeHandler TextChanged;
  }
}
