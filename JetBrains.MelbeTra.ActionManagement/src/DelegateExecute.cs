/*
 * Parameterless void delegate, passed to IActionHandler.Execute as nextExecute.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	public delegate void DelegateExecute();
}
