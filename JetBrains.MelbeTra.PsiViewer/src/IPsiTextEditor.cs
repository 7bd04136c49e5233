/*
 * Abstracts an editor that the PSI viewer reads text and selection from, selects ranges in, and
 * watches for changes.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PsiViewer
{
    public delegate void TextChangeHandler();

    interface IPsiTextEditor : IDisposable
    {
        string GetText();
        TextRange GetSelection();
        void Select(TextRange tr);
        event TextChangeHandler TextChanged;
    }
}
