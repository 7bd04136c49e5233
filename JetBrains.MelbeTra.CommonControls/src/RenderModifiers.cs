/*
 * Bit flags for text styling that can be combined, so Bold | Italic gives 5.
 */
using System;

namespace JetBrains.MelbeTra.CommonControls
{
  [Flags]
  public enum RenderModifiers
  {
    None = 0,
    Bold = 1,
    Ellipsis = 2,
    Italic = 4,
    Underline = 8,
    Strikeout = 16,
  }
}
