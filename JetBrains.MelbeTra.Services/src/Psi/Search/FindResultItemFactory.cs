/*
 * Turns a raw search hit into a navigation item according to its runtime kind. References become
 * TextualFindResultItem with their resolved target, declarations and compiled elements become
 * ElementFindResultItem, and a LibraryUsageFindResultItem is returned unchanged. Anything else
 * gives null.
 */
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Search
{
  public class FindResultItemFactory {
    private static FindResultItemFactory ourInstance;
    /// <summary>
    /// A lazy singleton, created on first access.
    /// </summary>
    public static FindResultItemFactory Instance {
      get {
        if (ourInstance == null) {
          ourInstance = new FindResultItemFactory();
        }
        return ourInstance;
      }
    }
    private FindResultItemFactory() {}

    public object CreateFindResultItem(object element){
      IReference reference = element as IReference;
      IDeclaredElement declaredElement = null;
      if (reference != null){
        // The resolve result can be null; the textual item is built anyway, with a null target.
        declaredElement = reference.Resolve();
        return new TextualFindResultItem(reference, declaredElement);
      } 
      
      IDeclaration declaration = element as IDeclaration;
      if (declaration != null){
        declaredElement = declaration.DeclaredElement;
        return new ElementFindResultItem(declaredElement);
      }
      // The checks run in this order and the first match wins.
      ICompiledElement compiledElement = element as ICompiledElement;
      if (compiledElement != null){
        declaredElement = compiledElement;
        return new ElementFindResultItem(declaredElement);
      }
      LibraryUsageFindResultItem libraryUsageFindResultItem = element as LibraryUsageFindResultItem;
      if (libraryUsageFindResultItem != null) {
        return libraryUsageFindResultItem;
      }      
      
      return null;
    }
  }
}
