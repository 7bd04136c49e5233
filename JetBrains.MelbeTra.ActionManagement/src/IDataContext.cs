/*
 * Retrieves possibly null data by constant, either typed or untyped, and checks several constants
 * together.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IDataContext
  {
    [Nullable] T GetData<T>(DataConstant<T> dataConstant) where T : class;
    [Nullable] object GetData(IDataConstant dataConstant);
    bool CheckAllNotNull(params IDataConstant[] dataConstants);
  }
}
