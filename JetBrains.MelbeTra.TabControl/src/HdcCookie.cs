/*
 * Takes a device context from a Graphics when constructed and releases it on Dispose, so a using
 * block bounds native drawing.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.TabControl
{
  public class HdcCookie : IDisposable
  {
    private IntPtr myHdc;
    Graphics myGraphics;
    public IntPtr Hdc { get { return myHdc; } }
    public HdcCookie(Graphics graphics)
    {
      myGraphics = graphics;
      myHdc = myGraphics.GetHdc();
    }

    public void Dispose()
    {
      myGraphics.ReleaseHdc(myHdc);
    }
  }
}
