namespace JetBrains.MelbeTra.Psi.Search
{
	/// <summary>
	/// Summary description for IFindResultConsumer.
	/// </summary>
	public interface IFindResultConsumer
	{
    /// <summary>
    /// Called once per found item; GetResults returns what the consumer kept.
    /// </summary>
    bool AddOccurrence(object item);
    object[] GetResults();
  }

}
