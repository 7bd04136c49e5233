/*
 * Declares index-based access to list elements and the selection, and a filter that validates
 * strings and tests element tags.
 */
namespace MelbeTra
{
  public interface IListView
  {
    void RefreshView();
    object ElementByIndex(int index);

    int SelectedIndex
    {  get; set;  }

    int ItemCount
    {  get;  }
    int VisibleSize
    {  get;  }
  }

  public interface IListFilter
  {
    bool IsFilterValid(string filter);

    bool TestElement(object tag, string filter);
  }
}
