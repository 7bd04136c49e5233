/*
 * A navigation result for a usage inside compiled library code. It pairs the compiled element with
 * the element presented to the user. Presentation and reference range are delegated to the
 * compiled element, which must be an Impl.Reflection.Element, or the casts throw. Equality and
 * navigation use only the compiled element.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Search {
  public class LibraryUsageFindResultItem : global::IDE.INavigationResult {
    private ICompiledElement myCompiledElement;
    private IDeclaredElement  myPresentedElement;
    
    public LibraryUsageFindResultItem(ICompiledElement compiledElement, IDeclaredElement presentedElement) {
      myCompiledElement = compiledElement;
      myPresentedElement = presentedElement;
    }

    public ICompiledElement CompiledElement {
      get { return myCompiledElement; }
    }
    public IDeclaredElement PresentedElement {
      get { return myPresentedElement; }
    }

    public string Presentation(DeclaredElementPresenter presenter) {
      return ((Impl.Reflection.Element) myCompiledElement).Presentation(presenter);
    }

    public TextRange ReferenceRange(DeclaredElementPresenter presenter) {
      return ((Impl.Reflection.Element) myCompiledElement).ReferenceRange(presenter);
    }
    

    #region INavigationResult Members

    public bool Equals(global::IDE.INavigationResult otherResult) {
      LibraryUsageFindResultItem result = otherResult as LibraryUsageFindResultItem;
      if (result == null) {
        return false;
      }
      // The presented element takes no part in equality, so two usages of one compiled element are
      // equal whatever they present.
      return myCompiledElement.Equals(result.CompiledElement);
    }

    public void Show() {
      global::IDE.NavigationUtil.NavigateToElement(myCompiledElement);
    }

    #endregion
  }
  
}
