/*
 * Pairs a list of lookup items with the preference manager that goes with them; both are set once
 * by the constructor and read through properties.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class LookupItems
  {
    private IList myItems;
    private IPreferenceManager myPreferenceManager;

    public IList Items
    {
      get { return myItems; }
    }

    public IPreferenceManager PreferenceManager
    {
      get { return myPreferenceManager; }
    }

    public LookupItems( IList items, IPreferenceManager preferenceManager )
    {
      myItems = items;
      myPreferenceManager = preferenceManager;
    }
  }
}
