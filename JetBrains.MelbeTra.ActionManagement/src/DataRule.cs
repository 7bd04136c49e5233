/*
 * Delegate computing an object value from a given IDataContext.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public delegate object DataRule(IDataContext context);
}
