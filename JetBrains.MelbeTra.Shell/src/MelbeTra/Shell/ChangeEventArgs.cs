/*
 * Event arguments carrying an IChangeMap supplied at construction, exposed read-only.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;

  public class ChangeEventArgs : EventArgs
  {
    private IChangeMap myChangeMap;

    public ChangeEventArgs( IChangeMap changeMap )
    {
      myChangeMap = changeMap;
    }

    public IChangeMap ChangeMap
    {
      get { return myChangeMap; }
    }
  }
}
