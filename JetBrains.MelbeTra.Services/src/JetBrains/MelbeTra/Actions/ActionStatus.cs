/*
 * Three action states; INVALID is zero, so an unset value reads as INVALID.
 */
namespace JetBrains.MelbeTra.Actions
{
	public enum ActionStatus
	{
		INVALID     , 
		UNAVAILABLE , 
		AVAILABLE   
	}
}
