/*
 * Gets and sets named string variables kept for a session.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public interface ISessionPersistence
	{
		string GetVariableValue(string varName);		
		void SetVariableValue(string varName, string varValue);
	}
}
