/*
 * Wraps a version-control system's name string. Two instances are equal when their strings are
 * equal, so separate objects act as the same hashtable key.
 */
namespace JetBrains.MelbeTra.Vcs.SCI
{
  public class VcsId
  {
    private string myId = null;

    public VcsId(string id)
    {
      myId = id;
    }
 
    public string Id { get { return myId; } } 

    public override bool Equals(object obj)
    {
      if (!(obj is VcsId))
        return false;
  
      return Id == ((VcsId) obj).Id;
    }
    
    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }
  }
}
