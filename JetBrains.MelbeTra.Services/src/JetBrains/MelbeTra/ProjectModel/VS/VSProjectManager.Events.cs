/*
 * Connects the project manager to the IDE. Init registers it for solution events and project
 * document events, keeping a cookie for each. It then subscribes to C# project item events and
 * build-done events, and takes in a solution that is already open. Dispose undoes each
 * subscription whose field is set and then clears the fields, so it skips any step Init never
 * reached.
 */
using EnvDTE;
using JetBrains.MelbeTra.Shell.VS;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
  internal partial class VSProjectManager
  {
    /// <summary>
    /// Listens to the IDE: solution and project events, file renames, items added, removed and
    /// renamed in C# projects, and finished project builds. A solution already open is taken in
    /// at once; OnShellStartup then announces it.
    /// </summary>
    public override void Init()
    {
      myVsSolution = (IVsSolution) VSConnectivity.GetService(typeof (SVsSolution));
      // The cookie returned here is what Dispose passes to UnadviseSolutionEvents; without it the
      // registration cannot be removed.
      myVsSolution.AdviseSolutionEvents(this, out mySolutionEventsCookie);
      myVsTrackProjectDocuments = (IVsTrackProjectDocuments2) VSConnectivity.GetService(typeof (SVsTrackProjectDocuments));
      myVsTrackProjectDocuments.AdviseTrackProjectDocumentsEvents(this, out myTrackProjectDocumentsEventsCookie);

      Events events = VSConnectivity.ApplicationObject.Events;
      // Item events are fetched by the C# kind name, so items of other project kinds raise no
      // events here.
      myProjectItemsEvents = (ProjectItemsEvents) events.GetObject("CSharpProjectItemsEvents");
      myProjectItemsEvents.ItemAdded += new _dispProjectItemsEvents_ItemAddedEventHandler(OnVsProjectItemAdded);
      myProjectItemsEvents.ItemRemoved += new _dispProjectItemsEvents_ItemRemovedEventHandler(OnVsProjectItemRemoved);
      myProjectItemsEvents.ItemRenamed += new _dispProjectItemsEvents_ItemRenamedEventHandler(OnVsProjectItemRenamed);
      myBuildEvents = events.BuildEvents;
      myBuildEvents.OnBuildProjConfigDone += new _dispBuildEvents_OnBuildProjConfigDoneEventHandler(OnBuildProjConfigDone);

      // The solution events advised above only report later changes, so a solution that is already
      // open is connected here.
      if (VSConnectivity.ApplicationObject.Solution.IsOpen)
        ConnectToVSSolution();
    }

    /// <summary>
    /// Stops listening to everything Init subscribed to.
    /// </summary>
    public override void Dispose()
    {
      if (myBuildEvents != null)
        myBuildEvents.OnBuildProjConfigDone -= new _dispBuildEvents_OnBuildProjConfigDoneEventHandler(OnBuildProjConfigDone);
      if (myProjectItemsEvents != null)
      {
        myProjectItemsEvents.ItemAdded -= new _dispProjectItemsEvents_ItemAddedEventHandler(OnVsProjectItemAdded);
        myProjectItemsEvents.ItemRemoved -= new _dispProjectItemsEvents_ItemRemovedEventHandler(OnVsProjectItemRemoved);
        myProjectItemsEvents.ItemRenamed -= new _dispProjectItemsEvents_ItemRenamedEventHandler(OnVsProjectItemRenamed);
      }
      if (myVsTrackProjectDocuments != null)
        myVsTrackProjectDocuments.UnadviseTrackProjectDocumentsEvents(myTrackProjectDocumentsEventsCookie);
      if (myVsSolution != null)
        myVsSolution.UnadviseSolutionEvents(mySolutionEventsCookie);
      // The fields are cleared after unsubscribing, so a second Dispose finds nothing to undo.
      myBuildEvents = null;
      myProjectItemsEvents = null;
      myVsTrackProjectDocuments = null;
      myVsSolution = null;
    }
  }
}
