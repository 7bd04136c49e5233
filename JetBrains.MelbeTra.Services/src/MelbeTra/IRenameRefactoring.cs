/*
 * Contract for a rename that can run, supply its conflict searcher and list its documents.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace MelbeTra {
  public interface IRenameRefactoring  {
    void Execute();
    IConflictSearcher GetConflictSearcher();
    IDocument[] GetDocuments();
  }
}
