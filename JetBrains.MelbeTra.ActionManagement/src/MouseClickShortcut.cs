/*
 * A shortcut bound to a mouse click plus a set of held keyboard modifiers. ShortcutManager indexes
 * it by its exact modifiers and tests the clicked button against Buttons with a bitwise AND. Parse
 * reads Modifier+...+Button text, where the button may also be Any or AnyX for combined masks.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  public class MouseClickShortcut : ActionShortcut
  {
    private KeyboardModifiers myModifiers;
    private MouseButtons myButtons;

    public KeyboardModifiers Modifiers
    {
      get { return myModifiers; }
    }

    public MouseButtons Buttons
    {
      get { return myButtons; }
    }

    public MouseClickShortcut(KeyboardModifiers modifiers, MouseButtons buttons)
    {
      // A None button set could never pass ShortcutManager's Buttons & button test.
      Logger.Assert(buttons != MouseButtons.None);

      myModifiers = modifiers;
      myButtons = buttons;
    }

    /// <summary>
    /// The static object.Equals calls below compare the boxed enum values.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (this == obj)
        return true;

      var mouseClickShortcut = obj as MouseClickShortcut;
      if (mouseClickShortcut == null)
        return false;

      return Equals(myModifiers, mouseClickShortcut.myModifiers) && Equals(myButtons, mouseClickShortcut.myButtons);
    }

    public override int GetHashCode()
    {
      // Mixes the two fields with a factor of 29, so swapped values usually hash differently.
      return myModifiers.GetHashCode() + 29*myButtons.GetHashCode();
    }

    /// <summary>
    /// Follows the same segment rule as KeyboardShortcut parsing, but unknown names raise
    /// InternalErrorException rather than KeyboardParseException.
    /// </summary>
    public static MouseClickShortcut Parse(string s)
    {
      KeyboardModifiers km = KeyboardModifiers.None;

      while (true)
      {
        int indexOfPlus = s.IndexOf('+');
        if (indexOfPlus == -1)
        {
          MouseButtons buttons = ParseButtons(s);
           return new MouseClickShortcut(km, buttons);
        }

        string modifierName = s.Substring(0, indexOfPlus);
        try
        {
          km |= (KeyboardModifiers) Enum.Parse(typeof (KeyboardModifiers), modifierName);
        }
        catch (ArgumentException)
        {
          throw new InternalErrorException(string.Format("Invalid keyboard modifier '{0}'", modifierName));
        }

        s = s.Substring(indexOfPlus + 1);
      }
    }

    /// <summary>
    /// Any covers the three main buttons and AnyX adds both extended buttons. Because matching uses
    /// a bitwise AND, such a shortcut fires for any button it includes.
    /// </summary>
    private static MouseButtons ParseButtons(string s)
    {
      // special values
      if (s == "Any")
        return MouseButtons.Left | MouseButtons.Right | MouseButtons.Middle;
      if (s == "AnyX")
        return MouseButtons.Left | MouseButtons.Right | MouseButtons.Middle | MouseButtons.XButton1 |
          MouseButtons.XButton2;

      MouseButtons result = MouseButtons.None;
      try
      {
        result = (MouseButtons) Enum.Parse(typeof (MouseButtons), s);
      }
      catch (ArgumentException)
      {
        throw new InternalErrorException(string.Format("Invalid keyboard modifier '{0}'", s));
      }
      return result;
    }

    public override string ToString()
    {
      // The modifiers value is written even when it is None.
      return myModifiers + "+" + myButtons;
    }

    /// <summary>
    /// Empty, since a click involves no keyboard chord.
    /// </summary>
    public override KeyboardShortcut[] KeyboardShortcuts
    {
      get { return EmptyArray<KeyboardShortcut>.Instance; }
    }
  }
}
