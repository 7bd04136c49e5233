/*
 * Internal accessor for an object that holds an IDataContext.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	internal interface IDataContextHolder
	{
	  IDataContext DataContext { get; }
	}
}
