/*
 * Bundles a finder, one declared element, a consumer and a search pattern. It searches the
 * element's accessibility domain while holding a read lock. Run does this synchronously without
 * progress reporting; Task wraps RunEx so that progress goes to the indicator the task supplies.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.Psi.Search {
  public class SearchAction {
    private readonly IFinder myFinder;
    private readonly IDeclaredElement myDeclaredElement;
    private readonly FindResultConsumer myConsumer;
    private readonly SearchPattern mySearchPattern;

    public SearchAction(IFinder finder, IDeclaredElement declaredElement, 
      FindResultConsumer consumer, SearchPattern searchPattern) {
      myFinder = finder;
      myDeclaredElement = declaredElement;
      myConsumer = consumer;
      mySearchPattern = searchPattern;
    }

    public void Run(){
      // The lock is held only for the duration of Find and is released by the using block even if
      // Find throws.
      using (ReadLockCookie.Create()){
        myFinder.Find(new IDeclaredElement[] {myDeclaredElement},
          myDeclaredElement.GetAccessibilityDomain(), myConsumer,
          mySearchPattern, NullProgressIndicator.INSTANCE);
      }
    }

    object RunEx(IProgressIndicator pi) {
      using (ReadLockCookie.Create()){
        myFinder.Find(new IDeclaredElement[] {myDeclaredElement},
          myDeclaredElement.GetAccessibilityDomain(), myConsumer,
          mySearchPattern, pi);
      }
      // The results go to the consumer, so the task itself returns null.
      return null;
    }

    public TaskWithProgress Task {
      get {
        return new TaskWithProgress(RunEx);
      }
    }
  }
}
