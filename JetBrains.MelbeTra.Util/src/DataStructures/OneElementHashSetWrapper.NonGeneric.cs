/*
 * Set of non-null objects that keeps the first element in a field and allocates a HashSet only
 * when a second, unequal element arrives; the first element is then copied into the set. Because
 * this is a struct, a copy taken before that point misses later additions, while copies taken
 * after it share the set.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public struct OneElementHashSetWrapper : IEnumerable
  {
	HashSet myHashSet;
    
	object  myOneElement;

	public void Add(object o) 
	{
	  Logger.Assert(o != null);
	  
      {
        // An element equal to the stored one is a duplicate and stays the single element.
        if (myOneElement == null || myOneElement.Equals(o))
        {
          myOneElement = o;
          return;
        }

        if (myHashSet == null) 
        {
          myHashSet = new HashSet();
          myHashSet.Add(myOneElement);
        }
        myHashSet.Add(o);
      }
	}

	public bool Contains(object o) 
	{
	  Logger.Assert (o != null);

	  // The single-element case compares with Equals, as the set does.
	  if (myHashSet == null) return myOneElement != null && myOneElement.Equals(o);
	  return myHashSet.Contains(o);
    }

	public IEnumerator GetEnumerator() 
	{
	  if (myHashSet == null) 
	  {
		if (myOneElement != null) return (new object[] {myOneElement}).GetEnumerator();
		return EmptyEnumerator.INSTANCE;
	  }
      return myHashSet.GetEnumerator();
	}
    
	public Array ToArray(Type t)
	{
		if (myHashSet == null) 
		{
			if (myOneElement != null) 
			{
				Array arr = Array.CreateInstance(t, 1);
				arr.SetValue(myOneElement, 0);
				return arr;
			}
			else return Array.CreateInstance(t, 0);
		}
		return myHashSet.ToArray(t);
	}

	public bool IsEmpty
	{
		get
		{
        return
				myHashSet == null 
				&& myOneElement == null;
		}
	}
  }
}
