/*
 * Declares a text editor used by live templates. It gets and sets plain text, raises text-changed
 * and mouse-move events, sets colour or underline per text range, and offers a BeginHighlight and
 * EndHighlight pair.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using TextRange = JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra.LiveTemplates
{
  public interface ITextEditor
  {
    event System.EventHandler TextChanged;
    event MouseEventHandler MouseMove;
    string GetText();
    void SetText(string text);
    void SetColor(TextRange textRange, Color color);
    void SetFlags(TextRange textRange, bool underline);
    void BeginHighlight();
    void EndHighlight();
  }
}
