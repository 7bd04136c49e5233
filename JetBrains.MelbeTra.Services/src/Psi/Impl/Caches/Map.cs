/*
 * Lookup tables used to restore persisted entries. One maps a module to its own
 * location-to-element table, and the other maps a location to a module. MapFiller populates both
 * from the project tree, and WakeUp reads locations back through them.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class Map
  {
    private Hashtable myModuleToMapMap = new Hashtable();
    private Hashtable myLocationToModuleMap = new Hashtable();

    private class ItemMap
    {
      public void Add(string location, object element)
      {
        // Hashtable.Add throws on a location already present for this module, unlike the
        // location-to-module table, which overwrites.
        myLocationToEltMap.Add(location, element);
      }

      public object Get(string location)
      {
        return myLocationToEltMap[location];
      }

      private Hashtable myLocationToEltMap = new Hashtable();
    }

    public void Add(IModule module, string location, object element)
    {
      ItemMap map = (ItemMap) myModuleToMapMap[module];
      if (map==null)
      {
        map = new ItemMap();
        myModuleToMapMap[module] = map;
      }
      map.Add(location, element);
    }

    public object Get(IModule module, string location)
    {
      ItemMap map = (ItemMap) myModuleToMapMap[module];
      if (map!=null)
        return map.Get(location);
      // An unknown module and an unknown location both give null.
      return null;
    }

    public void Add(string location, IModule module)
    {
      myLocationToModuleMap[location] = module;
    }

    public IModule Get(string moduleName)
    {
      return (IModule) myLocationToModuleMap[moduleName];
    }

  }
}
