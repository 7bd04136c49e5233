/*
 * Describes a key event in one of two forms: a key code with a null character, or a character with
 * a zero key code. IsChar tells the forms apart by the zero key code, and ToString prints
 * whichever form applies. Handlers can set Handled to mark the event as consumed.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Event data for EditorKeyDown and EditorKeyUp events.
  /// </summary>
  public class KeyPressedEventArgs : EventArgs
  {
    //---------------------------------------------

    private IEditor myEditor;
    
    private bool myIsHandled;

    private Keys myKey;
    private char myKeyChar;

    //---------------------------------------------
    
    
    //--------------------------------------------- KEY CODE
    public Keys Key
    {
      get { return myKey; }
    }
    public char Char
    {
      get { return myKeyChar; }
    }

    public IEditor Editor
    {
      get { return myEditor; }
    }

    public bool Handled
    {
      get { return myIsHandled; }
      set { myIsHandled = value; }
    }

    public bool IsChar
    {
      // A zero key code is the only mark of the character form. The key constructor given
      // Keys.None, which is zero, would therefore also report IsChar.
      get { return myKey == 0; }
    }

    //-------------------------------------------------
    
    public KeyPressedEventArgs(IEditor editor, Keys key)
    {
      myEditor = editor;
      myKey = key;
      myKeyChar = '\0';
    }

    public KeyPressedEventArgs(IEditor editor, char ch)
    {
      myEditor = editor;
      myKey = 0;
      myKeyChar = ch;
    }

    public override string ToString()
    {
      if (IsChar)
        return "char:" + myKeyChar;
      return "key:" + myKey;
    }
  }
}
