/*
 * Converts between Windows Forms key data and KeyboardModifiers flags, and relates the generic
 * Alt, Control and Shift flags to their left and right variants. FetchModifiers splits a Keys
 * value into a bare key code plus modifier flags. Match tests a pattern that may hold generic
 * flags against concrete sided flags. GenericModifiers lists looser variants of a sided set, so a
 * lookup can fall back to shortcuts registered with generic modifiers. The four static arrays form
 * two pairs of parallel tables, so the order within each pair must stay aligned.
 */
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public sealed class KeyboardModifiersUtils
  {
    /// <summary>
    /// ModifierKeys[i] corresponds to Modifiers[i]; FetchModifiers relies on this index pairing.
    /// </summary>
    public static Keys[] ModifierKeys = {Keys.LMenu, Keys.RMenu, Keys.LShiftKey, Keys.RShiftKey, Keys.LControlKey, Keys.RControlKey};
    public static KeyboardModifiers[] Modifiers = {KeyboardModifiers.AltLeft, KeyboardModifiers.AltRight, KeyboardModifiers.ShiftLeft, KeyboardModifiers.ShiftRight,
      KeyboardModifiers.ControlLeft, KeyboardModifiers.ControlRight};
    /// <summary>
    /// ModifierKeysMasks[j] corresponds to ModifierMasks[j]; GenericModifiers walks ModifierMasks
    /// in this Alt, Control, Shift order.
    /// </summary>
    public static Keys[] ModifierKeysMasks = {Keys.Alt, Keys.Control, Keys.Shift};

    public static KeyboardModifiers[] ModifierMasks = {KeyboardModifiers.Alt, KeyboardModifiers.Control, KeyboardModifiers.Shift};

    /// <summary>
    /// Strips the modifier flags off keys, leaving only the key code, and returns them as generic
    /// flags. If the remaining key is itself a left or right modifier key, its sided flag is added
    /// and keys becomes None. For example, Keys.Control | Keys.K returns Control and leaves K,
    /// while Keys.LControlKey returns ControlLeft and leaves None.
    /// </summary>
    public static KeyboardModifiers FetchModifiers(ref Keys keys)
    {
      KeyboardModifiers result = KeyboardModifiers.None;

      Keys keyModifiers = keys & Keys.Modifiers;
      keys &= Keys.KeyCode;

      // Stops as soon as every set modifier bit has been consumed.
      for (int i = ModifierKeysMasks.Length, j = 0; keyModifiers != 0 && j<i; j++)
      {
        if ((keyModifiers & ModifierKeysMasks[j]) != 0)
        {
          keyModifiers &= ~ModifierKeysMasks[j];
          result |= ModifierMasks[j];
        }
      }

      for (int i = ModifierKeys.Length, j = 0; j < i; j++)
        if (keys == ModifierKeys[j])
        {
          result |= Modifiers[j];
          keys = Keys.None;
          break;
        }
      return result;
    }

    public static KeyboardModifiers FetchModifiersMask(Keys keys)
    {
      KeyboardModifiers result = KeyboardModifiers.None;
      if ((keys & Keys.Control) != 0)
        result |= KeyboardModifiers.ControlsMask;
      if ((keys & Keys.Shift) != 0)
        result |= KeyboardModifiers.ShiftMask;
      if ((keys & Keys.Alt) != 0)
        result |= KeyboardModifiers.AltMask;
      return result;
    }

    /// <summary>
    /// A generic flag in pattern is satisfied by either side of that family. That family's bits are
    /// then removed from both values, so whatever remains must match exactly. For example, pattern
    /// Control against ControlLeft passes, while pattern ControlLeft against ControlRight fails at
    /// the final comparison.
    /// </summary>
    public static bool Match(KeyboardModifiers pattern, KeyboardModifiers modifiers)
    {
      if ((pattern & KeyboardModifiers.Alt) != 0)
      {
        if ((modifiers & KeyboardModifiers.AltLeft) == 0 && (modifiers & KeyboardModifiers.AltRight) == 0)
          return false;
        pattern &= ~KeyboardModifiers.Alt;
        modifiers &= ~KeyboardModifiers.AltMask;
      }
      if ((pattern & KeyboardModifiers.Shift) != 0)
      {
        if ((modifiers & KeyboardModifiers.ShiftLeft) == 0 && (modifiers & KeyboardModifiers.ShiftRight) == 0)
          return false;
        pattern &= ~KeyboardModifiers.Shift;
        modifiers &= ~KeyboardModifiers.ShiftMask;
      }
      if ((pattern & KeyboardModifiers.Control) != 0)
      {
        if ((modifiers & KeyboardModifiers.ControlLeft) == 0 && (modifiers & KeyboardModifiers.ControlRight) == 0)
          return false;
        pattern &= ~KeyboardModifiers.Control;
        modifiers &= ~KeyboardModifiers.ControlsMask;
      }
      return pattern == modifiers;
    }

    /// <summary>
    /// Returns null for any value other than exactly Control, Shift or Alt.
    /// </summary>
    public static KeyboardModifiers[] DependentModifiers(KeyboardModifiers genericModifier)
    {
      switch (genericModifier)
      {
        case KeyboardModifiers.Control:
          return new KeyboardModifiers[] {KeyboardModifiers.ControlLeft, KeyboardModifiers.ControlRight};
        case KeyboardModifiers.Shift:
          return new KeyboardModifiers[] {KeyboardModifiers.ShiftLeft, KeyboardModifiers.ShiftRight};
        case KeyboardModifiers.Alt:
          return new KeyboardModifiers[] {KeyboardModifiers.AltLeft, KeyboardModifiers.AltRight};
      }
      return null;
    }

    /// <summary>
    /// Looks at each family whose generic flag is absent and of which exactly one side is held. For
    /// each such family it builds a copy with that side replaced by the generic flag, then recurses
    /// so several families get generalized. For example, ControlLeft|ShiftRight yields
    /// Control|ShiftRight, Control|Shift, ControlLeft|Shift and Control|Shift again, and the
    /// duplicate is kept. A family with both sides held produces no variant, and input with no
    /// sided flags gives an empty array, not null.
    /// </summary>
    public static KeyboardModifiers[] GenericModifiers(KeyboardModifiers modifiers)
    {
      var result = new ArrayList();

      for (int i = ModifierMasks.Length, j = 0; j < i; j++)
        if ((modifiers & ModifierMasks[j]) == 0)
        {
          KeyboardModifiers[] dependOn = DependentModifiers(ModifierMasks[j]);

          KeyboardModifiers dependOnSum = KeyboardModifiers.None;
          int count = 0;

          for (int k = dependOn.Length, m = 0; m < k; m++)
          {
            if ((modifiers & dependOn[m]) != 0)
              count++;
            dependOnSum |= dependOn[m];
          }

          if (count == 1)
          {
            KeyboardModifiers modifier = (KeyboardModifiers)(modifiers & ~dependOnSum | ModifierMasks[j]);
            result.Add(modifier);
            result.AddRange(GenericModifiers(modifier));
          }
        }

      return (KeyboardModifiers[])result.ToArray(typeof(KeyboardModifiers));
    }
  }
}
