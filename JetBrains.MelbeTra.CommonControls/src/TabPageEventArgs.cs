/*
 * Carries a tab page and its index. The one-argument constructor leaves Index at 0, the same as a
 * real first index.
 */
using System;

namespace JetBrains.MelbeTra.CommonControls
{
  public class TabPageEventArgs : EventArgs
  {
    private readonly int myIndex;
    private TabStripPage myPage;

    public TabPageEventArgs(TabStripPage page)
    {
      myPage = page;
    }

    public TabPageEventArgs(int index, TabStripPage page)
    {
      myIndex = index;
      myPage = page;
    }

    public int Index
    {
      get { return myIndex; }
    }

    public TabStripPage Page
    {
      get { return myPage; }
    }
  }
}
