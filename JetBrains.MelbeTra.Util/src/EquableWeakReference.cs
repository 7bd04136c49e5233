/*
 * Weak reference whose equality and hash follow its target, so it can serve as a key or list
 * entry. The hash is taken at construction and stays fixed after the target is collected.
 */
using System;

namespace JetBrains.MelbeTra.Util
{
  public class EquableWeakReference : WeakReference
  {
    private readonly int myHashCode;

    public EquableWeakReference(object target) : base(target)
    {
      myHashCode = target == null ? 0 : target.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      EquableWeakReference wr = obj as EquableWeakReference;
      if(wr == null)
      {
        object target = GetTarget();
        if (target == null)
        {
          return myHashCode == 0;
        }
        if(obj == null)
        {
          return false;
        }
        return object.Equals(target, obj);
      }
      return myHashCode == wr.GetHashCode() && object.Equals(GetTarget(), wr.GetTarget());
    }

    public override int GetHashCode()
    {
      return myHashCode;
    }

    /// <summary>
    /// Reads the target as null when it is dead or when Target throws InvalidOperationException.
    /// </summary>
    private object GetTarget()
    {
      try
      {
        return IsAlive ? Target : null;
      }
      catch (InvalidOperationException)
      {
        return null;
      }
    }
  }
}
