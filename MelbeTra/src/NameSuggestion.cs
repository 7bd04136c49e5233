/*
 * Pairs a fixed original name with a rename flag: the constructor alone sets the name, while the
 * flag stays writable afterwards.
 */
using MelbeTra;

namespace MelbeTra
{
  public class NameSuggestion
  {
    private bool myRename;
    private string myOriginalName;

    public bool Rename
    {
      get { return myRename; }
      set { myRename = value; }
    }

    public string OriginalName
    {
      get { return myOriginalName; }
    }

    public NameSuggestion(bool rename, string originalName)
    {
      myRename = rename;
      myOriginalName = originalName;
    }
  }
}
