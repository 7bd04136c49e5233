/*
 * A value type for one keyboard chord: a bare key code plus KeyboardModifiers flags, normalized by
 * UpdateModifiers on construction. Accept matches a registered chord against a pressed one
 * leniently, while Equals and the operators compare both fields exactly. Parse reads the
 * Name+Name+Key form that ToString writes, including two chords separated by a space.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public struct KeyboardShortcut
  {
    /// <summary>
    /// Key None with no modifiers; Parse hands it back as the second chord when the text has none.
    /// </summary>
    public static KeyboardShortcut Invalid = new KeyboardShortcut(Keys.None);

    private Keys myKey;
    private KeyboardModifiers myModifiers;

    public Keys Key
    {
      get { return myKey; }
    }

    public KeyboardModifiers Modifiers
    {
      get { return myModifiers; }
    }

    /// <summary>
    /// Modifier bits in keys become flags, and a lone modifier key such as LShiftKey becomes a
    /// sided flag with key None.
    /// </summary>
    public KeyboardShortcut(Keys keys)
    {
      myModifiers = KeyboardModifiersUtils.FetchModifiers(ref keys);
      myKey = keys;
      UpdateModifiers();
    }

    /// <summary>
    /// The extra flags are merged after the key's own, and the result is normalized again because
    /// the merge may add a generic flag next to sided ones.
    /// </summary>
    public KeyboardShortcut(Keys keys, KeyboardModifiers keyboardModifiers)
      : this(keys)
    {
      myModifiers |= keyboardModifiers;
      UpdateModifiers();
    }

    private void UpdateModifiers()
    {
      if ((myModifiers & KeyboardModifiers.Alt) != 0)
        myModifiers &= ~KeyboardModifiers.AltMask;
      if ((myModifiers & KeyboardModifiers.Control) != 0)
        myModifiers &= ~KeyboardModifiers.ControlsMask;
      if ((myModifiers & KeyboardModifiers.Shift) != 0)
        myModifiers &= ~KeyboardModifiers.ShiftMask;
    }

    /// <summary>
    /// This chord is the pattern: keys must be equal, but a generic flag here accepts either side
    /// in the other chord, so Accept is not symmetric like Equals.
    /// </summary>
    public bool Accept(KeyboardShortcut keys)
    {
      return myKey == keys.Key && KeyboardModifiersUtils.Match(myModifiers, keys.Modifiers);
    }

    public override bool Equals(object obj)
    {
      if (!(obj is KeyboardShortcut))
        return false;
      KeyboardShortcut keyboardShortcut = (KeyboardShortcut)obj;
      return keyboardShortcut.Key == myKey && keyboardShortcut.Modifiers == myModifiers;
    }

    public override int GetHashCode()
    {
      // Adding one to each hash keeps a zero hash on one side from zeroing the product.
      return (myKey.GetHashCode() + 1) * (myModifiers.GetHashCode() + 1);
    }

    /// <summary>
    /// Walks the modifier bits from the lowest upward, naming each set one, then appends the key
    /// unless it is None; Invalid therefore prints as an empty string.
    /// </summary>
    public override string ToString()
    {
      string result = "";
      int mods = (int) myModifiers;
      int bit = 1;
      while(mods != 0)
      {
        if ((mods & bit) != 0)
        {
          result += (result == "" ? "" : "+") + ((KeyboardModifiers) bit).ToString();
          mods &= ~bit;
        }
        bit <<= 1;
      }
      if (myKey != 0)
        result += (result == "" ? "" : "+") + myKey.ToString();
      return result;
    }

    /// <summary>
    /// Only the first space splits. "Control+K Control+C" returns Control+K and puts Control+C in
    /// secondShortcut, and all text after that space goes to the second chord.
    /// </summary>
    public static KeyboardShortcut Parse(string shortcut, out KeyboardShortcut secondShortcut)
    {
      int indexOfSpace = shortcut.IndexOf(' ');
      if (indexOfSpace == -1)
      {
        secondShortcut = Invalid;
        return Parse(shortcut);
      }

      secondShortcut = Parse(shortcut.Substring(indexOfSpace + 1));
      return Parse(shortcut.Substring(0, indexOfSpace));
    }

    /// <summary>
    /// Each segment before a '+' is parsed as a modifier name and OR'ed in, and the text after the
    /// last '+' is the key. Enum.Parse is case-sensitive here.
    /// </summary>
    private static KeyboardShortcut Parse(string s)
    {
      KeyboardModifiers km = KeyboardModifiers.None;

      while (true)
      {
        int indexOfPlus = s.IndexOf('+');
        if (indexOfPlus == -1)
        {
          Keys k = ParseKeys(s);
          return new KeyboardShortcut(k, km);
        }

        km |= ParseModifiers(s.Substring(0, indexOfPlus));
        s = s.Substring(indexOfPlus + 1);
      }
    }

    private static Keys ParseKeys(string s)
    {
      try
      {
        return (Keys) Enum.Parse(typeof (Keys), s);
      }
      catch (ArgumentException e)
      {
        throw new KeyboardParseException(string.Format("Invalid key '{0}'", s), e);
      }
    }

    private static KeyboardModifiers ParseModifiers(string s)
    {
      try
      {
        return (KeyboardModifiers) Enum.Parse(typeof(KeyboardModifiers), s);
      }
      catch (ArgumentException e)
      {
        throw new KeyboardParseException(string.Format("Invalid keyboard modifier '{0}'", s), e);
      }
    }

    public static bool operator ==(KeyboardShortcut left, KeyboardShortcut right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(KeyboardShortcut left, KeyboardShortcut right)
    {
      return !(left == right);
    }
  }
}
