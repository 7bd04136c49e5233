/*
 * Declares how code reports messages and errors for a solution; GetInstance fetches the solution's
 * component registered under this type.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public abstract class SolutionDiagnostics
	{
		public static SolutionDiagnostics GetInstance(ISolution solution)
		{
			return (SolutionDiagnostics) solution.GetComponent(typeof(SolutionDiagnostics));
		}

		public abstract void AddMessage(string message);
		public abstract void AddError(string message);
		public abstract void RemoveMessage(string message);
	}
}
