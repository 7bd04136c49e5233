/*
 * Stores a named group of find-results items along with the display mode they should be shown in.
 * The list reference is kept as given, not copied.
 */
using System.Collections;


namespace JetBrains.MelbeTra.FindResultsView
{
  public class FindResultsViewSection
  {
    private readonly string myName;
    private readonly FindResultsItemsDisplayMode myDisplayMode;
    private readonly IList myItems;

    public string Name
    {
      get { return myName; }
    }

    public FindResultsItemsDisplayMode DisplayMode
    {
      get { return myDisplayMode; }
    }

    public IList Items
    {
      get { return myItems; }
    }

    public FindResultsViewSection(string name, FindResultsItemsDisplayMode displayMode, IList items)
    {
      myName = name;
      myDisplayMode = displayMode;
      myItems = items;
    }
  }
}
