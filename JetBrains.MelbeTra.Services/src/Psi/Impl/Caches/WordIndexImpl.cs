/*
 * Public word index that forwards queries and solution-component lifecycle calls to a
 * WordIndexComponent, which holds all the data and persistence.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class WordIndexImpl : Psi.Caches.WordIndex, IPersistableSolutionComponent
  {
    private WordIndexComponent myImpl;

    public WordIndexImpl(ISolution solution) {
      myImpl = new WordIndexComponent(solution);
    }

    /// <summary>
    /// Exposes the component to other code in this assembly.
    /// </summary>
    internal WordIndexComponent Impl
    {
      get { return myImpl; }
    }

    public string PersistenceDirectoryName
    {
        get
        {
            // Same directory name as the component, so both name one persisted store.
            return "WordIndex";
        }
    }

    public override IProjectItem[] GetFilesContainingWord(string word) {
      return myImpl.GetFilesContainingWord(word);
    }

    public override IProjectItem[] GetFilesContainingWords(string[] words) {
      return myImpl.GetFilesContainingWords(words);
    }

    public Hashtable GetPersistentData(out bool invalid) {
      return myImpl.GetPersistentData(out invalid);
    }

    public void SetPersistentData(Hashtable data) {
      myImpl.SetPersistentData(data);
    }

    public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor) {
      myImpl.SolutionBeforeOpened(solutionVisitor);
    }

    /// <summary>
    /// Unlike the other lifecycle calls, AfterSolutionOpened is not passed on.
    /// </summary>
    public void AfterSolutionOpened() {}

    public void BeforeSolutionClosed() {
      myImpl.BeforeSolutionClosed();
    }

    public void Init()
    {
      myImpl.Init();
    }

    public void Dispose()
    {
      myImpl.Dispose();
    }
  }
}
