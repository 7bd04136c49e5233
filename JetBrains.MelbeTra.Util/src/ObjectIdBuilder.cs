/*
 * Gives each object an id made of its type's full name, '@' and a per-type counter starting at 1,
 * and returns the cached id on repeat calls.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  sealed class ObjectIdBuilder
  {
    private Hashtable myObjectsToIds = new Hashtable();
    private Hashtable myTypesToNumbers = new Hashtable();

    public string GetObjectId(object o)
    {
      string objectId = (string) myObjectsToIds[o];
      if (objectId != null)
        return objectId;

      Type type  = o.GetType();

      object currNumObj = myTypesToNumbers[type];
      int currNum = currNumObj == null ? 0 : (int) currNumObj;
      // Example: the first two new objects of type T get T@1 and T@2.
      int nextNum = ++currNum;
      myTypesToNumbers[type] = nextNum;
      objectId = type.FullName + "@" + nextNum;
      myObjectsToIds[o] = objectId;

      return objectId;
    }
  }
}
