/*
 * Reorders entities in place so that each one comes after every entity declaring an id it
 * references. It works like a selection sort. For each position, it scans forward for the first
 * entity whose references are all satisfied, swaps that entity in, and marks its ids as loaded. An
 * id no entity declares never blocks placement.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  public class DependentEntitiesSortUtil
  {
    public class Entity
    {
      public HashSet DeclaredIds = new HashSet();
      public ArrayList ReferencedIds = new ArrayList();
    }

    /// <summary>
    /// Returns false when no remaining entity can be placed, as with a cycle, and the list is then
    /// left partly reordered. For example, with [A, B] where A references id 2 declared by B, B is
    /// found at 1 and swapped in, giving [B, A].
    /// </summary>
    public static bool Sort(ArrayList entities)
    {

      HashSet allDeclaredIds = new HashSet();
      foreach (Entity entity in entities)
      {
        allDeclaredIds.AddAll(entity.DeclaredIds);
      }
      HashSet loadedIds = new HashSet();

      for (int i = 0; i < entities.Count; i++)
      {
        int found = FindEntityToLoad(entities, i, loadedIds, allDeclaredIds);
        if (found < 0)
          return false;
        Entity entity = (Entity) entities[found];
        entities[found] = entities[i];
        entities[i] = entity;
        loadedIds.AddAll(entity.DeclaredIds);
      }

      return true;
    }

    private static int FindEntityToLoad(ArrayList entities, int startIndex, HashSet loadedIds, HashSet allDeclaredIds)
    {
      for (int j = startIndex; j < entities.Count; j++)
      {
        Entity entity = (Entity) entities[j];
        if ( CanLoadEntity(entity, loadedIds, allDeclaredIds) )
          return j;
      }
      return -1;
    }

    private static bool CanLoadEntity(Entity entity, HashSet loadedIds, HashSet allDeclaredIds)
    {
      foreach (object id in entity.ReferencedIds)
      {
        if (loadedIds.Contains(id))
          continue;
        if (entity.DeclaredIds.Contains(id))
          continue;
        // Only an id some entity declares, but which is not yet loaded, blocks this entity.
        if (allDeclaredIds.Contains(id))
          return false;
      }
      return true;
    }
  }
}
