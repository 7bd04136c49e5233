/*
 * Flags for modifier keys: separate left and right bits, generic Shift, Control and Alt bits, and
 * masks for each pair.
 */
using System;

namespace JetBrains.MelbeTra.ActionManagement
{
  [Flags]
  public enum KeyboardModifiers
  {
    None = 0,
    ShiftLeft = 0x0001,
    ShiftRight = 0x0002,
    ControlLeft = 0x0004,
    ControlRight = 0x0008,
    AltLeft = 0x0010,
    AltRight = 0x0020,
    Shift = 0x0040,
    Control = 0x0080,
    Alt = 0x0100,
    /// <summary>
    /// ShiftMask equals 0x0003, so it matches either shift side.
    /// </summary>
    ShiftMask = ShiftLeft | ShiftRight,
    ControlsMask = ControlLeft | ControlRight,
    AltMask = AltLeft | AltRight,
  }
}
