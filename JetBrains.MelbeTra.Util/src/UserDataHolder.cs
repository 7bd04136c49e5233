/*
 * Stores values keyed by Key<T> objects in a singly linked list guarded by a lock on the instance.
 * Keys match by reference, new entries go to the front, and storing null removes an entry. The
 * constructor and Clone both call the PreInit hook, and a clone starts empty; CopyUserData copies
 * entries instead.
 */
#region Using directives

using System;

#endregion

namespace JetBrains.MelbeTra.Util
{
  [Serializable]
  public class UserDataHolder : IUserDataHolder, ICloneable
  {
    private Bucket myHead;
    
    public UserDataHolder()
    {
      // Because PreInit is virtual, an override runs before any subclass constructor body.
      PreInit();
    }

    public virtual object Clone()
    {
      UserDataHolder result = (UserDataHolder) MemberwiseClone();
      result.myHead = null;
      result.PreInit();
      return result;
    }

    protected virtual void PreInit()
    {
    }
    
    public virtual void PutData<T>(Key<T> key, T val) where T: class
    {
      lock(this)
      {
        // Removing a key that is absent changes nothing.
        if (val == null)
        {
          // deletion
          Bucket prev = null;
          for(Bucket b0 = myHead; b0 != null; b0 = b0.Next)
          {
            if (b0.Key == key)
            {
              if (prev == null)
                myHead = b0.Next;
              else
                prev.Next = b0.Next;
              break;
            }
            prev = b0;
          }
        }
        else
        {
          for(Bucket b1 = myHead; b1 != null; b1 = b1.Next)
            if (b1.Key == key)
            {
              b1.Value = val;
              return;
            }
          Bucket b = new Bucket();
          b.Key = key;
          b.Value = val;
          b.Next = myHead;
          myHead = b;
        } 
      }
    }

    public virtual T GetData<T>(Key<T> key) where T: class
    {
      lock(this)
      {
        for(Bucket b1 = myHead; b1 != null; b1 = b1.Next)
          if (b1.Key == key)
            return (T)b1.Value;
        // An absent key gives null.
        return default(T);
      }
    }

    class Bucket
    {
      public object Key;
      public object Value;
      public Bucket Next;

      public Bucket()
      {
      }
    }

    protected static void CopyUserData(UserDataHolder from, UserDataHolder to)
    {
      to.myHead = null;
      // Prepending reverses the order of entries in the copy, and this copy takes no lock.
      for(Bucket b0 = from.myHead; b0 != null; b0 = b0.Next)
      {
        Bucket b = new Bucket();
        b.Key = b0.Key;
        b.Value = b0.Value;
        b.Next = to.myHead;
        to.myHead = b;
      }
    }
  }
}
