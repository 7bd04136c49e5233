/*
 * Converts action shortcuts to and from user-facing binding strings and checks two shortcuts for
 * conflicts. GetBindingsString passes each keyboard shortcut's ToString through
 * ConvertToBindingString, which swaps key names for display names using the KEY_MATCH table, and
 * joins the results with a comma and a space. BindingsToShortcut reverses this: it turns each
 * comma-space into a space, maps display names back through the same table, and hands the text to
 * ParseKeyboardShortcut. That method yields a single or double shortcut, or null.
 */
#region Using Directives

using System;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Util;

#endregion

namespace JetBrains.MelbeTra.ActionManagement
{
  public class ShortcutUtil
  {
    /// <summary>
    /// Private constructor keeps this all-static helper from being instantiated.
    /// </summary>
    private ShortcutUtil() {}

    /// <summary>
    /// The first flag keeps a leading separator out of the result; a shortcut with no keyboard
    /// shortcuts gives string.Empty.
    /// </summary>
    public static string GetBindingsString(ActionShortcut shortcut)
    {
      bool first = true;
      string result = string.Empty;
      foreach (KeyboardShortcut keyboardShortcut in shortcut.KeyboardShortcuts)
      {
        string bindStr = ConvertToBindingString(keyboardShortcut.ToString());
        if (first)
        {
          result = bindStr;
          first = false;
        }
        else
          result += ", " + bindStr;
      }
      return result;
    }

    /// <summary>
    /// Pairs of key name and display text, applied in array order by both converters, each pair
    /// rewriting the string before the next is tried. Where display texts repeat, reverse
    /// conversion maps them to the earliest pair: "\" becomes OemPipe and not Oem5, and "Num -" and
    /// "-" both become Subtract.
    /// </summary>
    private static StringPair[] KEY_MATCH = new StringPair[]
      {
        new StringPair("Control", "Ctrl"),
        new StringPair("Insert", "Ins"),
        new StringPair("Back", "Bkspce"),
        new StringPair("Divide", "/"),
        new StringPair("Pause", "Break"),
        new StringPair("Return", "Enter"),
        new StringPair("Up", "Up Arrow"),
        new StringPair("Down", "Down Arrow"),
        new StringPair("Left", "Left Arrow"),
        new StringPair("Right", "Right Arrow"),
        new StringPair("Add", "Num +"),
        new StringPair("Subtract", "Num -"),
        new StringPair("Subtract", "-"),
        new StringPair("Multiply", "Num *"),
        new StringPair("PageUp", "PgUp"),
        new StringPair("PageDown", "PgDn"),
        new StringPair("Escape", "Esc"),
        new StringPair("Delete", "Del"),
        new StringPair("Oem1", ";"),
        new StringPair("OemPipe", @"\"),
        new StringPair("Oem5", @"\"),
        new StringPair("OemCloseBrackets", "]"),
        new StringPair("Oem6", "]"),
        new StringPair("Oem7", "'"),
        new StringPair("OemPeriod", "."),
        new StringPair("Oemplus", "="),
        new StringPair("Oemcomma", ","),
        new StringPair("Oemquestion", "?"),
        new StringPair("OemOpenBrackets", "["),
        new StringPair("D0", "0"),
        new StringPair("D1", "1"),
        new StringPair("D2", "2"),
        new StringPair("D3", "3"),
        new StringPair("D4", "4"),
        new StringPair("D5", "5"),
        new StringPair("D6", "6"),
        new StringPair("D7", "7"),
        new StringPair("D8", "8"),
        new StringPair("D9", "9")
      };

    /// <summary>
    /// Replaces a key name only where it follows '+' or a space or starts the string, keeping the
    /// separator and ignoring case; Regex.Escape is needed because '+' is a regex quantifier.
    /// Example: "Control+Return" becomes "Ctrl+Return" at the Control pair, then "Ctrl+Enter" at
    /// the Return pair.
    /// </summary>
    internal static string ConvertToBindingString(string shortcutString)
    {
      string bindStr = shortcutString;

      foreach (StringPair pair in KEY_MATCH)
      {
        // change separator
        bindStr = Regex.Replace(bindStr, Regex.Escape("+" + pair.First), "+" + pair.Second, RegexOptions.IgnoreCase);
        bindStr = Regex.Replace(bindStr, Regex.Escape(" " + pair.First), " " + pair.Second, RegexOptions.IgnoreCase);
        //  change first key
        bindStr = Regex.Replace(bindStr, "^" + Regex.Escape(pair.First), pair.Second, RegexOptions.IgnoreCase);
      }

      return bindStr;
    }

    /// <summary>
    /// Mirror of ConvertToBindingString that maps display text back to key names; ", " is turned
    /// into a space first so the second stroke of a sequence matches the space-preceded patterns.
    /// Example: "Ctrl+Num +" becomes "Control+Num +" and then "Control+Add".
    /// </summary>
    private static string ConvertToKeyboardShortcutString(string bindingsString)
    {
      string shortcutStr = bindingsString.Replace(", ", " ");

      foreach (StringPair pair in KEY_MATCH)
      {
        // change separator
        shortcutStr = Regex.Replace(shortcutStr, Regex.Escape("+" + pair.Second), "+" + pair.First, RegexOptions.IgnoreCase);
        shortcutStr = Regex.Replace(shortcutStr, Regex.Escape(" " + pair.Second), " " + pair.First, RegexOptions.IgnoreCase);
        //  change first key
        shortcutStr = Regex.Replace(shortcutStr, "^" + Regex.Escape(pair.Second), pair.First, RegexOptions.IgnoreCase);
      }

      return shortcutStr;
    }

    /// <summary>
    /// Inverse of GetBindingsString; a null argument throws at Replace, while text that parses to
    /// nothing gives null from ParseKeyboardShortcut.
    /// </summary>
    public static ActionShortcut BindingsToShortcut(string bindingsString)
    {
      string shortcutStr = ConvertToKeyboardShortcutString(bindingsString);

      return ParseKeyboardShortcut(shortcutStr);
    }

    /// <summary>
    /// Returns null for null or empty text or an invalid first stroke; a valid second stroke gives
    /// a DoubleShortcut, otherwise a SingleShortcut.
    /// </summary>
    public static ActionShortcut ParseKeyboardShortcut(string text)
    {
      if (text == null || text == string.Empty)
        return null;

      KeyboardShortcut second;
      KeyboardShortcut first = KeyboardShortcut.Parse(text, out second);
      if (first == KeyboardShortcut.Invalid)
        return null;

      if (second == KeyboardShortcut.Invalid)
        return new SingleShortcut(first);

      return new DoubleShortcut(first, second);
    }

    /// <summary>
    /// A mouse click shortcut conflicts only with another mouse click shortcut that is equal under
    /// ==, and never with a keyboard one. Keyboard shortcuts conflict when the shorter sequence is
    /// a prefix of the longer. Example: single Ctrl+K against double Ctrl+K, Ctrl+C compares one
    /// stroke, finds it equal and returns true. A sequence with zero strokes conflicts with
    /// anything, because the loop never runs.
    /// </summary>
    public static bool HasConflict(ActionShortcut a, ActionShortcut b)
    {
      MouseClickShortcut sa = a as MouseClickShortcut;
      MouseClickShortcut sb = b as MouseClickShortcut;
      if (sa != null)
      {
        if (sb == null)
          return false;

        return sa == sb;
      }

      if (sb != null)
        return false;

      KeyboardShortcut[] ka = a.KeyboardShortcuts;
      KeyboardShortcut[] kb = b.KeyboardShortcuts;

      int shortest = Math.Min(ka.Length, kb.Length);

      for (int i = 0; i < shortest; i++)
        if (ka[i] != kb[i])
          return false;

      return true;
    }
  }
}
