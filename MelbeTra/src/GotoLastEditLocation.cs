using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker;
using JetBrains.MelbeTra.ProjectModel;
using IDE;
using JetBrains.MelbeTra.Tips;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	/// <summary>
	/// Navigates to the place of last edit in the editor. If no edits in the current solution are recorded,then action is not available.
	/// </summary>
	public class GotoLastEditLocation : Action
	{
		public override string Description
		{
			get { return Resources.ResourcesMessages.GetActionGotolasteditlocation(); }
		}

		public override bool IsAvailable(IDataContext context)
		{
			RecentEditsTracker editsTracker = RecentEditsTracker.Instance;
			return editsTracker.IsAvailable();
		}

		public override void Execute(IDataContext invocationContext)
		{
			ISolution solution = (ISolution) invocationContext.GetData("solution");
			// Availability depends only on the tracker, so the solution is checked again here.
			if (solution == null)
				return;
			
			TipsManager.Instance.FeatureIsUsed("GoToLastChange");
			RecentEditsTracker editsTracker = RecentEditsTracker.Instance;
			editsTracker.Restore(solution);
		}
	}
}
