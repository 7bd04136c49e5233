/*
 * Declares console flash modes, a short-based flags enum of colors and text attributes, and a
 * coordinate pair.
 */
using System;

namespace JetBrains.MelbeTra.Util.Console
{
  public enum ConsoleFlashMode
  {
    NoFlashing = 0x00,
    FlashOnce = 0x01,
    FlashUntilResponse = 0x02
  }
  [Flags]
  public enum ConsoleColor: short
  {
    Black = 0x0000,
    /// <summary>
    /// Colors combine bits, e.g. Cyan 0x3 = Blue 0x1 | Green 0x2; background values repeat this
    /// four bits higher.
    /// </summary>
    Blue = 0x0001,
    Green = 0x0002,
    Cyan = 0x0003,
    Red = 0x0004,
    Violet = 0x0005,
    Yellow = 0x0006,
    White = 0x0007,
    Intensified = 0x0008,
    Normal = 0x0007,

    BlackBG = 0x0000,
    BlueBG = 0x0010,
    GreenBG = 0x0020,
    CyanBG = 0x0030,
    RedBG = 0x0040,
    VioletBG = 0x0050,
    YellowBG = 0x0060,
    WhiteBG = 0x0070,
    IntensifiedBG = 0x0080,

    Underline = 0x4000,
    /// <summary>
    /// 0x8000 exceeds short's maximum, so unchecked wraps it to -32768.
    /// </summary>
    ReverseVideo = unchecked((short) 0x8000)
  };

  public struct Coord
  {
    public short X;
    public short Y;
  }
}
