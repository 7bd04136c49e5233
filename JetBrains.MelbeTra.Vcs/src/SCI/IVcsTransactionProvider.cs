/*
 * Transaction control without handles: start, then commit or roll back.
 */
namespace JetBrains.MelbeTra.Vcs.SCI
{
  public interface IVcsTransactionProvider
  {
    void StartTransaction();
    void CommitTransaction();
    void RollBackTransaction();
  }
}
