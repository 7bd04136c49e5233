/*
 * Returns an object for a requested data constant.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IDataProvider
  {
    object GetData(IDataConstant dataConstant);
  }
}
