/*
 * Declares the abstract contract each refactoring implements: availability and initialization
 * against an IDataContext, its conflict searcher, the documents it will modify, handling of a
 * context change, execution and a display name.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace JetBrains.MelbeTra.Services.Refactoring
{
  public abstract class RefactoringProcess
  {
    public abstract bool IsAvailable(IDataContext context);

    public abstract bool Initialize(IDataContext context);

    public abstract IConflictSearcher GetConflictSearcher();
    
    public abstract IDocument[] GetDocumentsToModify();

    public abstract bool HandleContextChange();

    public abstract void Execute();

    public abstract string PresentableName
    { get; }
  }
}
